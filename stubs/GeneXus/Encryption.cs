/* Stands in for the GeneXus .NET runtime: AES-128 over keys of 32 hex digits, Base64 text. */
using System;
using System.Security.Cryptography;
using System.Text;

namespace GeneXus.Encryption
{
	public static class Crypto
	{
		public static string GetEncryptionKey()
		{
			return Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
		}

		/// <summary>
		/// This stub uses AES in ECB mode, while the GeneXus runtime uses Twofish, so neither can
		/// read the other's Base64 text.
		/// </summary>
		public static string Encrypt64(string text, string key)
		{
			if (String.IsNullOrEmpty(text))
			{
				return "";
			}
			using (Aes aes = Aes.Create())
			{
				aes.Key = Convert.FromHexString(key);
				return Convert.ToBase64String(aes.EncryptEcb(Encoding.UTF8.GetBytes(text), PaddingMode.PKCS7));
			}
		}

		public static string Decrypt64(string text, string key)
		{
			if (String.IsNullOrEmpty(text))
			{
				return "";
			}
			using (Aes aes = Aes.Create())
			{
				aes.Key = Convert.FromHexString(key);
				return Encoding.UTF8.GetString(aes.DecryptEcb(Convert.FromBase64String(text), PaddingMode.PKCS7));
			}
		}
	}
}
