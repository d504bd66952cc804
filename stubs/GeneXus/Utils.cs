/* Stands in for the GeneXus .NET runtime: the helpers that the procedures call. */
using System;
using System.IO;
using GeneXus.Application;

namespace GeneXus.Utils
{
	public static class GXUtil
	{
		/// <summary>
		/// This stub prints to standard error, while the GeneXus runtime writes the exception to
		/// its own log.
		/// </summary>
		public static void SaveToEventLog(string source, Exception e)
		{
			Console.Error.WriteLine(source + ": " + e);
		}
	}

	public static class StringUtil
	{
		public static int StrCmp(string left, string right)
		{
			return String.CompareOrdinal(left, right);
		}

		public static string RTrim(string text)
		{
			return text.TrimEnd(' ');
		}

		public static int Len(string text)
		{
			return text.Length;
		}
	}

	public static class DateTimeUtil
	{
		public static int Day(DateTime date)
		{
			return date.Day;
		}

		public static DateTime Today(IGxContext context)
		{
			return DateTime.Today;
		}
	}

	public class GxFile
	{
		private string baseFolder;

		public GxFile(string baseFolder)
		{
			this.baseFolder = baseFolder;
		}

		/* Absolute, or relative to the base folder. */
		public string Source { get; set; }

		public bool Exists()
		{
			return File.Exists(Path.Combine(baseFolder, Source));
		}

		public void Delete()
		{
			File.Delete(Path.Combine(baseFolder, Source));
		}
	}
}
