// Stand-in for EPlayerPrefs (encrypted PlayerPrefs): ints kept in PlayerPrefs under a hashed key, AES-encrypted with a built-in key.
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class EPlayerPrefs
{
    private static readonly byte[] aesKey = Hash("EPlayerPrefs");

    public static void SetInt(string key, int value)
    {
        using (Aes aes = Aes.Create())
        {
            aes.Key = aesKey;
            aes.GenerateIV();
            byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(value.ToString(CultureInfo.InvariantCulture)), aes.IV);
            PlayerPrefs.SetString(StoredKey(key), Convert.ToBase64String(aes.IV) + ":" + Convert.ToBase64String(cipher));
        }
    }

    public static int GetInt(string key, int defaultValue)
    {
        string stored = PlayerPrefs.GetString(StoredKey(key), string.Empty);
        string[] parts = stored.Split(':');
        if (parts.Length != 2)
            return defaultValue;
        try
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = aesKey;
                byte[] plain = aes.DecryptCbc(Convert.FromBase64String(parts[1]), Convert.FromBase64String(parts[0]));
                int value;
                return int.TryParse(Encoding.UTF8.GetString(plain), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
            }
        }
        catch (Exception e) when (e is FormatException || e is CryptographicException || e is ArgumentException)
        {
            return defaultValue;
        }
    }

    public static void Save()
    {
        PlayerPrefs.Save();
    }

    private static string StoredKey(string key)
    {
        return "ep_" + Convert.ToHexString(Hash("EPlayerPrefs\n" + key));
    }

    private static byte[] Hash(string text)
    {
        using (SHA256 sha = SHA256.Create())
            return sha.ComputeHash(Encoding.UTF8.GetBytes(text));
    }
}
