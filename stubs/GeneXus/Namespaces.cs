/* Stands in for the GeneXus .NET runtime: the namespaces that the procedures import and use nothing from. */
namespace GeneXus.Controller { }
namespace GeneXus.Data.NTier.ADO { }
namespace GeneXus.Data.Types { }
namespace GeneXus.Export { }
namespace GeneXus.Mail { }
namespace GeneXus.Metadata { }
namespace GeneXus.Resources { }
namespace GeneXus.Security { }
namespace GeneXus.Web { }
namespace GeneXus.Web.Security { }
