using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Keeps small text files (the unconsumed purchase receipts) encrypted on disk: AES, a new IV for each
/// save written in front of the data.
/// </summary>
public class EncryptionManager
{
	private const string PASSPHRASE = "receipt-store/v1";
	private const int IV_LENGTH = 16;

	private static EncryptionManager instance;

	private readonly byte[] key;

	public static EncryptionManager GetInstance()
	{
		if (instance == null) {
			instance = new EncryptionManager();
		}
		return instance;
	}

	private EncryptionManager()
	{
		key = SHA256.HashData(Encoding.UTF8.GetBytes(PASSPHRASE));
	}

	/// <summary>
	/// The decrypted text of the file, or null when there is no file.
	/// </summary>
	public string getData(string path)
	{
		if (!File.Exists(path)) {
			return null;
		}
		byte[] bytes = File.ReadAllBytes(path);
		byte[] iv = new byte[IV_LENGTH];
		Array.Copy(bytes, iv, IV_LENGTH);
		using (Aes aes = Aes.Create()) {
			aes.Key = key;
			return Encoding.UTF8.GetString(aes.DecryptCbc(new ReadOnlySpan<byte>(bytes, IV_LENGTH, bytes.Length - IV_LENGTH), iv));
		}
	}

	/// <summary>
	/// Encrypts the text and writes it to the file, replacing what was there.
	/// </summary>
	public void savaData(string data, string path)
	{
		using (Aes aes = Aes.Create()) {
			aes.Key = key;
			byte[] iv = RandomNumberGenerator.GetBytes(IV_LENGTH);
			byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(data), iv);
			using (FileStream file = File.Create(path)) {
				file.Write(iv, 0, iv.Length);
				file.Write(cipher, 0, cipher.Length);
			}
		}
	}
}
