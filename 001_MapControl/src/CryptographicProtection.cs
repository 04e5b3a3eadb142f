using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Keeps the player identity given by the server, encrypted, in PlayerPrefs (so deleting every
/// PlayerPrefs key starts a new player).
/// </summary>
public static class CryptographicProtection
{
	private const string KEY_USER_ID = "cat_protected_user_id";
	private const string KEY_CRYPTED_USER_ID = "cat_protected_crypted_user_id";

	private static readonly byte[] s_Key = SHA256.HashData(Encoding.UTF8.GetBytes("CryptographicProtection"));

	public static bool IsUserCreated()
	{
		return PlayerPrefs.HasKey(KEY_USER_ID);
	}

	public static void CreateUser(string user_id, string crypted_user_id)
	{
		PlayerPrefs.SetString(KEY_USER_ID, Encrypt(user_id));
		PlayerPrefs.SetString(KEY_CRYPTED_USER_ID, Encrypt(crypted_user_id));
	}

	/// <summary>The stored user_id; empty when no player was created.</summary>
	public static string UserId
	{
		get { return Decrypt(PlayerPrefs.GetString(KEY_USER_ID, string.Empty)); }
	}

	/// <summary>Base64 of a fresh IV followed by the AES-CBC cipher text.</summary>
	private static string Encrypt(string text)
	{
		using (Aes aes = Aes.Create())
		{
			aes.Key = s_Key;
			byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(text ?? string.Empty), aes.IV);
			return Convert.ToBase64String(aes.IV.Concat(cipher).ToArray());
		}
	}

	private static string Decrypt(string stored)
	{
		if (string.IsNullOrEmpty(stored))
		{
			return string.Empty;
		}
		byte[] data = Convert.FromBase64String(stored);
		using (Aes aes = Aes.Create())
		{
			aes.Key = s_Key;
			int ivLength = aes.BlockSize / 8;
			return Encoding.UTF8.GetString(aes.DecryptCbc(data.AsSpan(ivLength), data.AsSpan(0, ivLength)));
		}
	}
}
