// Stand-in for SecuredPlayerPrefs: PlayerPrefs with keys hashed and values AES-encrypted under a key derived from the secret key.
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class SecuredPlayerPrefs
{
    private static string secret = string.Empty;
    private static byte[] aesKey = DeriveKey(string.Empty);

    /// <summary>Sets the secret that keys and values are encoded with; values written under another secret no longer read.</summary>
    public static void SetSecretKey(string secretKey)
    {
        secret = secretKey ?? string.Empty;
        aesKey = DeriveKey(secret);
    }

    public static void SetInt(string key, int value)
    {
        Write(key, 'i', value.ToString(CultureInfo.InvariantCulture));
    }

    public static void SetFloat(string key, float value)
    {
        Write(key, 'f', value.ToString("R", CultureInfo.InvariantCulture));
    }

    public static void SetString(string key, string value)
    {
        Write(key, 's', value ?? string.Empty);
    }

    public static int GetInt(string key, int defaultValue)
    {
        string text = Read(key, 'i');
        int value;
        return text != null && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
    }

    public static string GetString(string key, string defaultValue)
    {
        return Read(key, 's') ?? defaultValue;
    }

    public static void DeleteAll()
    {
        PlayerPrefs.DeleteAll();
    }

    public static void Save()
    {
        PlayerPrefs.Save();
    }

    private static byte[] DeriveKey(string secretKey)
    {
        using (SHA256 sha = SHA256.Create())
            return sha.ComputeHash(Encoding.UTF8.GetBytes("SecuredPlayerPrefs:" + secretKey));
    }

    // The name stored in PlayerPrefs: a hash of the secret and the key, so the key itself does not show.
    private static string StoredKey(string key)
    {
        using (SHA256 sha = SHA256.Create())
            return "sp_" + Convert.ToHexString(sha.ComputeHash(Encoding.UTF8.GetBytes(secret + "\n" + key)));
    }

    // Stores base64(IV + AES-CBC(type tag + text)).
    private static void Write(string key, char type, string text)
    {
        using (Aes aes = Aes.Create())
        {
            aes.Key = aesKey;
            aes.GenerateIV();
            byte[] plain = Encoding.UTF8.GetBytes(type + text);
            byte[] cipher = aes.EncryptCbc(plain, aes.IV);
            byte[] stored = new byte[aes.IV.Length + cipher.Length];
            Buffer.BlockCopy(aes.IV, 0, stored, 0, aes.IV.Length);
            Buffer.BlockCopy(cipher, 0, stored, aes.IV.Length, cipher.Length);
            PlayerPrefs.SetString(StoredKey(key), Convert.ToBase64String(stored));
        }
    }

    // The text stored under key with the given type, or null when there is none (or it does not decode).
    private static string Read(string key, char type)
    {
        string stored = PlayerPrefs.GetString(StoredKey(key), string.Empty);
        if (stored.Length == 0)
            return null;
        try
        {
            byte[] bytes = Convert.FromBase64String(stored);
            using (Aes aes = Aes.Create())
            {
                aes.Key = aesKey;
                byte[] iv = new byte[16];
                Buffer.BlockCopy(bytes, 0, iv, 0, 16);
                byte[] plain = aes.DecryptCbc(new ReadOnlySpan<byte>(bytes, 16, bytes.Length - 16), iv);
                string text = Encoding.UTF8.GetString(plain);
                return text.Length > 0 && text[0] == type ? text.Substring(1) : null;
            }
        }
        catch (Exception e) when (e is FormatException || e is CryptographicException || e is ArgumentException)
        {
            return null;
        }
    }
}
