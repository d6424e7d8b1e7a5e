/*
 * Reversible encryption of text, used to pack the device data into the support mail so that only
 * the studio reads it. AES-256 (CBC, PKCS7) with a key made from the class's passphrase; every
 * Encrypt draws a new IV, which leads the Base64 result. Decrypt turns such a text back. Both
 * return the given default when the input is empty or cannot be handled.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Welrinor {
	public static class WelrinorCrypter {
		private const string PASSPHRASE = "Welrinor.Support.DeviceData";
		private const int IV_SIZE = 16;

		private static byte[] key;

		/// <summary>
		/// Makes the key. Encrypt and Decrypt call it themselves when it has not run yet.
		/// </summary>
		public static void Initialize() {
			if (key != null) {
				return;
			}
			using (SHA256 sha = SHA256.Create()) {
				key = sha.ComputeHash(Encoding.UTF8.GetBytes(PASSPHRASE));
			}
		}

		public static string Encrypt(string plainText, string defaultValue = null) {
			if (string.IsNullOrEmpty(plainText)) {
				return defaultValue;
			}
			Initialize();
			try {
				using (Aes aes = Aes.Create()) {
					aes.Key = key;
					aes.GenerateIV();
					using (MemoryStream output = new MemoryStream()) {
						output.Write(aes.IV, 0, IV_SIZE);
						using (CryptoStream crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write)) {
							byte[] plain = Encoding.UTF8.GetBytes(plainText);
							crypto.Write(plain, 0, plain.Length);
						}
						return Convert.ToBase64String(output.ToArray());
					}
				}
			} catch (Exception e) {
				WelrinorLog.Error("WelrinorCrypter.Encrypt: " + e.Message);
				return defaultValue;
			}
		}

		public static string Decrypt(string cipherText, string defaultValue = null) {
			if (string.IsNullOrEmpty(cipherText)) {
				return defaultValue;
			}
			Initialize();
			try {
				byte[] data = Convert.FromBase64String(cipherText.Trim());
				using (Aes aes = Aes.Create()) {
					aes.Key = key;
					byte[] iv = new byte[IV_SIZE];
					Array.Copy(data, iv, IV_SIZE);
					aes.IV = iv;
					using (ICryptoTransform decryptor = aes.CreateDecryptor()) {
						byte[] plain = decryptor.TransformFinalBlock(data, IV_SIZE, data.Length - IV_SIZE);
						return Encoding.UTF8.GetString(plain);
					}
				}
			} catch (Exception e) {
				WelrinorLog.Error("WelrinorCrypter.Decrypt: " + e.Message);
				return defaultValue;
			}
		}
	}
}
