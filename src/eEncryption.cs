using System;
using System.Security.Cryptography;
using System.Text;

namespace SudokuPRO
{
	/// <summary>
	/// eEncryption encrypts the text of the registration file with AES, keyed by a SHA-256 hash of the key string.
	/// The encrypted text is the random IV followed by the ciphertext, as Base64.
	/// </summary>
	internal class eEncryption
	{
		//ENCRYPT THE TEXT WITH THE KEY, RETURN BASE64
		public static string EncryptString(string sText, string sKey)
		{
			using (Aes aes = Aes.Create())
			{
				aes.Key = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(sKey));
				byte[] bText = Encoding.UTF8.GetBytes(sText);
				byte[] bCipher = aes.CreateEncryptor().TransformFinalBlock(bText, 0, bText.Length);
				byte[] bOut = new byte[aes.IV.Length + bCipher.Length];
				aes.IV.CopyTo(bOut, 0);
				bCipher.CopyTo(bOut, aes.IV.Length);
				return Convert.ToBase64String(bOut);
			}
		}

		//DECRYPT BASE64 TEXT MADE BY EncryptString WITH THE SAME KEY
		public static string DecryptString(string sText, string sKey)
		{
			byte[] bIn = Convert.FromBase64String(sText);
			using (Aes aes = Aes.Create())
			{
				aes.Key = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(sKey));
				byte[] bIV = new byte[aes.BlockSize / 8];
				Array.Copy(bIn, bIV, bIV.Length);
				aes.IV = bIV;
				byte[] bText = aes.CreateDecryptor().TransformFinalBlock(bIn, bIV.Length, bIn.Length - bIV.Length);
				return Encoding.UTF8.GetString(bText);
			}
		}
	}
}
