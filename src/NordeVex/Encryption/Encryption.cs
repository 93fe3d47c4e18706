using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

using UnityEngine;


namespace NordeVex.Encryption {
    public class Encryption {
		// Base64 Encoded
		private static string ENC_KEY = "4hfLj9VsbFCgq6LBGvZokubwpOIZ7bGvSJsfDbXTiVM=";
		private static string ENC_IV = "kMzlVIwSbLP4xGBbhm5yPQ==";

		private static RijndaelManaged m_rij;
		private static bool m_gen_get = false;
		private static bool m_genuine;

		private static string m_game_specific_token = "EltaFen::";

		static Encryption() {
			try {
				m_rij = new RijndaelManaged ();


				m_rij.Key = StringToByteArray (ENC_KEY);
				m_rij.IV = StringToByteArray (ENC_IV);


			} catch (System.Exception) {
				m_rij = null;
				Debug.LogError("Encryption algorithm could not be created.");
			}

			isGenuine();
		}

		public static void SetToken(string token) {
			if (token == null) {
				token = string.Empty;
			}
			m_game_specific_token = token;
			m_game_specific_token = "EltaFen:" + m_game_specific_token + ":";
		}

		public static bool isGenuine() {
			if (m_gen_get) {
				return m_genuine;
			}

			m_gen_get = true;

			// Documentation states that this is not true when the app is launched from a device
			// and without the use of development settings. It's false to assume an ideal environment.
			// https://docs.unity3d.com/ScriptReference/Application-genuineCheckAvailable.html
			if ( Application.genuineCheckAvailable ) {
				m_genuine = Application.genuine;
			} else {
				m_genuine = true;
			}

			return m_genuine;
		}

		protected static string getStringKey(string value) {
			return GetSHA1toBase64Hash(m_game_specific_token + value);
		}


		protected static string GetSHA1toBase64Hash(string stringToHash) {
			// Get the bytes of the string
			var bytesToHash = Encoding.UTF8.GetBytes(stringToHash);
			var hasher = new SHA1CryptoServiceProvider();
			var hash = hasher.ComputeHash(bytesToHash);

			return Convert.ToBase64String(hash);
		}

		public static T ReadEncrypted<T>(string key, T default_value = default(T)) where T : IConvertible {

			string EncryptedValue = PlayerPrefs.GetString(getStringKey(key), null);

			string DecryptedValue = null;

			try {
				if ( EncryptedValue != null ) {

					DecryptedValue = DecryptStringFromBytes(StringToByteArray(EncryptedValue), m_rij.Key, m_rij.IV);
				}
			} catch {
				if (Debug.isDebugBuild) {
					Debug.LogError("Decryption Failure. Could not decrypt key '" + key + "'");
				}
			}

			if ( DecryptedValue == null) {
				return default_value;
			}

			try {
				return (T)Convert.ChangeType(DecryptedValue, typeof(T));
			} catch {
				if (Debug.isDebugBuild) {
					Debug.LogError("Could not convert value for key '" + key + "'");
				}
			}
			return default_value;
		}




		public static void WriteEncrypted(string key, string value) {
			byte[] EncryptedValue = null;

			try {
				EncryptedValue = EncryptStringToBytes(value, m_rij.Key, m_rij.IV);
			} catch (System.Exception) {
				if (Debug.isDebugBuild) {
					Debug.LogError("Encryption Failure. Could not encrypt key '" + key + "'");
				}
				return;
			}

			value = ByteArrayToString(EncryptedValue);

			PlayerPrefs.SetString(getStringKey(key), value);
		}

		private static byte[] StringToByteArray(string base64) {
			return Convert.FromBase64String(base64);
		}

		private static string ByteArrayToString(byte[] ba) {
			return Convert.ToBase64String(ba);
		}

		private static byte[] EncryptStringToBytes(string plainText, byte[] Key, byte[] IV){

			byte[] encrypted;

			using (RijndaelManaged rijAlg = new RijndaelManaged())
			{
				rijAlg.Key = Key;
				rijAlg.IV = IV;

				// Create an encryptor to perform the stream transform.
				ICryptoTransform encryptor = rijAlg.CreateEncryptor(rijAlg.Key, rijAlg.IV);

				// Create the streams used for encryption.
				using (MemoryStream msEncrypt = new MemoryStream())
				{
					using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
					{
						using (StreamWriter swEncrypt = new StreamWriter(csEncrypt))
						{
							//Write all data to the stream.
							swEncrypt.Write(plainText);
						}
						encrypted = msEncrypt.ToArray();
					}
				}
				encryptor = null;
			}
			// Return the encrypted bytes from the memory stream.
			return encrypted;
		}

		private static string DecryptStringFromBytes(byte[] cipherText, byte[] Key, byte[] IV) {
			string plaintext = null;

			using (RijndaelManaged rijAlg = new RijndaelManaged())
			{
				rijAlg.Key = Key;
				rijAlg.IV = IV;

				// Create a decrytor to perform the stream transform.
				ICryptoTransform decryptor = rijAlg.CreateDecryptor(rijAlg.Key, rijAlg.IV);

				// Create the streams used for decryption.
				using (MemoryStream msDecrypt = new MemoryStream(cipherText))
				{
					using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
					{
						using (StreamReader srDecrypt = new StreamReader(csDecrypt))
						{

							// Read the decrypted bytes from the decrypting stream and
							// place them in a string.
							plaintext = srDecrypt.ReadToEnd();
						}
					}
				}
				decryptor = null;
			}

			return plaintext;
		}
	}
}
