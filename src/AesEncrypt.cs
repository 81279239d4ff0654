/*
 * Turns a string into AES ciphertext bytes and back with one key and IV fixed in the instance,
 * which is reached through a lazily created shared Instance. Both methods use the same key, IV and
 * Aes.Create defaults, so EncryptStringToBytes_Aes output decrypts with
 * DecryptStringFromBytes_Aes.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Encrypts the save file with AES under the key and IV held here.
/// </summary>
public class AesEncrypt
{
	private static AesEncrypt m_Instance;

	/// <summary>
	/// AES takes only 16, 24 or 32 key bytes, so other text makes CreateEncryptor throw. Any change
	/// leaves earlier saves undecryptable.
	/// </summary>
	private readonly byte[] key = Encoding.UTF8.GetBytes("s4v3-f1l3-k3y-0f-th3-puzzl3-g4m3");
	private readonly byte[] iv = Encoding.UTF8.GetBytes("puzzl3-s4v3-1v-0");

	public static AesEncrypt Instance
	{
		get
		{
			if (m_Instance == null)
			{
				m_Instance = new AesEncrypt();
			}
			return m_Instance;
		}
	}

	public byte[] EncryptStringToBytes_Aes(string plainText)
	{
		using (Aes aes = Aes.Create())
		using (ICryptoTransform encryptor = aes.CreateEncryptor(key, iv))
		using (MemoryStream ms = new MemoryStream())
		{
			using (CryptoStream cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
			using (StreamWriter sw = new StreamWriter(cs))
			{
				// Disposing the writer closes the CryptoStream, which writes the final padded
				// block. That is why ToArray comes after this block.
				sw.Write(plainText);
			}
			return ms.ToArray();
		}
	}

	public string DecryptStringFromBytes_Aes(byte[] cipherText)
	{
		using (Aes aes = Aes.Create())
		using (ICryptoTransform decryptor = aes.CreateDecryptor(key, iv))
		using (MemoryStream ms = new MemoryStream(cipherText))
		using (CryptoStream cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Read))
		using (StreamReader sr = new StreamReader(cs))
		{
			return sr.ReadToEnd();
		}
	}
}
