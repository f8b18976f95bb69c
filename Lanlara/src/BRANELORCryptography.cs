/*
 * Wraps UTF-8 Base64 helpers and symmetric encryption with RijndaelManaged, using a static key and
 * IV read from DorroRixSettings.config when the class is first used. Encrypt turns text into
 * Base64 ciphertext with '+' swapped for '!', and Decrypt reverses those steps, so both sides must
 * hold the same Key and IV. Setting Key or IV changes every later call. A null value makes Encrypt
 * generate a fresh random one, while Decrypt refuses to run.
 */
using UnityEngine;
using System;
using System.IO;
using System.Security.Cryptography;

public static class BRANELORCryptography
{

    /// <summary>
    /// The key is the UTF-8 bytes of the configured text, so its byte length must be one AES
    /// accepts (16, 24 or 32), or CreateEncryptor throws.
    /// </summary>
    private static byte[] savedKey = System.Text.Encoding.UTF8.GetBytes(DorroRixSettings.config.encrypt_key);

    /// <summary>
    /// The IV must be 16 bytes to match RijndaelManaged's default 128-bit block.
    /// </summary>
    private static byte[] savedIV = System.Text.Encoding.UTF8.GetBytes(DorroRixSettings.config.encrypt_iv);

    /// <summary>
    /// 서버에서 사용하는 Base64Decode와 동일
    /// </summary>
    /// <param name="base64EncodedData">Base64Encode된 스트링</param>
    /// <returns></returns>
    public static string Base64Decode(string base64EncodedData)
    {
        byte[] base64EncodedBytes = System.Convert.FromBase64String(base64EncodedData);
        return System.Text.Encoding.UTF8.GetString(base64EncodedBytes);
    }

    /// <summary>
    /// 서버에서 사용하는 Base64Encode와 동일
    /// </summary>
    /// <param name="plainText"></param>
    /// <returns></returns>
    public static string Base64Encode(string plainText)
    {
        var plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
        return System.Convert.ToBase64String(plainTextBytes);
    }

    #region Rijndael
    public static byte[] Key
    {
        get
        {
            return savedKey;
        }
        set
        {
            savedKey = value;
        }
    }
    public static byte[] IV
    {
        get
        {
            return savedIV;
        }
        set
        {
            savedIV = value;
        }
    }

    /// <summary>
    /// key를 생성한다.
    /// </summary>
    /// <param name="rdProvider"></param>
    private static void RdGenerateSecretKey(System.Security.Cryptography.RijndaelManaged rdProvider)
    {

        // Only fills a missing key; the generated 256-bit key is stored statically and reused by
        // every later call.
        if (savedKey == null)
        {
            rdProvider.KeySize = 256;
            rdProvider.GenerateKey();
            savedKey = rdProvider.Key;
        }
    }


    /// <summary>
    /// 초기화 벡터를 생성한다.
    /// </summary>
    /// <param name="rdProvider"></param>
    private static void RdGenerateSecretInitVector(System.Security.Cryptography.RijndaelManaged rdProvider)
    {
        if (savedIV == null)
        {
            rdProvider.GenerateIV();
            savedIV = rdProvider.IV;
        }
    }

    /// <summary>
    /// AES 암호화 함수
    /// </summary>
    /// <param name="originalStr"></param>
    /// <returns></returns>
    public static string Encrypt(string originalStr)
    {
        byte[] toEncryptArray = System.Text.Encoding.UTF8.GetBytes(originalStr);
        byte[] encrypted = new byte[0];

        using (MemoryStream msEncrypt = new MemoryStream(toEncryptArray.Length))
        {
            using (RijndaelManaged aesProvider = new RijndaelManaged())
            {
                RdGenerateSecretKey(aesProvider);
                RdGenerateSecretInitVector(aesProvider);

                if (savedKey == null || savedIV == null)
                {
                    throw new System.NullReferenceException("savedKey and savedIV must be non-null.");
                }

                // The provider keeps its defaults, CBC mode with PKCS7 padding, so ciphertext
                // grows to the next 16-byte multiple: 2 bytes of text give 16 bytes, which is 24
                // Base64 characters.
                using (ICryptoTransform aesEncryptor = aesProvider.CreateEncryptor((byte[])savedKey.Clone(), (byte[])savedIV.Clone()))
                {
                    using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, aesEncryptor, CryptoStreamMode.Write))
                    {
                        //모두 Write 한 후에 Flush 해 준다.
                        csEncrypt.Write(toEncryptArray, 0, toEncryptArray.Length);
                        csEncrypt.FlushFinalBlock();
                        // Read only after FlushFinalBlock, so the padded final block is in the
                        // buffer.
                        encrypted = msEncrypt.ToArray();
                    }
                }
            }
        }

        // CryptoString은 Base64방식으로 인코딩된 스트링이다.
        string cryptoString = Convert.ToBase64String(encrypted);

        // 웹에서 전송시 특수문자(+)가 깨지는 것을 방지하기 위해 치환 한다.
        return cryptoString.Replace("+", "!");
    }


    /// <summary>
    /// AES 복호화 함수
    /// </summary>
    /// <param name="encryptedStr"></param>
    /// <returns></returns>
    public static string Decrypt(string encryptedStr, bool unescape = true)
    {
        // Unescaping first undoes URL encoding applied in transit; pass false when the string was
        // never escaped.
        if (unescape)
        {
            encryptedStr = WWW.UnEscapeURL(encryptedStr);
        }

        if (encryptedStr == null || encryptedStr.Equals(string.Empty))
        {
            Debug.LogError("encryptedStr is null");
            return string.Empty;
        }

        try
        {
            // Base64방식으로 인코딩된 유니코드 스트링을 바이트 배열로 변환한다
            byte[] encryptedArray = Convert.FromBase64String(encryptedStr.Replace("!", "+"));
            // The buffer is sized to the ciphertext, which is never shorter than the plaintext.
            // Unused tail bytes stay zero and are trimmed below; for example, 16 bytes may hold 2
            // characters.
            byte[] decryptedBytes = new byte[encryptedArray.Length];
            using (RijndaelManaged aesProvider = new RijndaelManaged())
            {
                using (MemoryStream msDecrypt = new MemoryStream(encryptedArray))
                {
                    if (savedKey == null || savedIV == null)
                    {
                        throw new System.NullReferenceException("savedKey and savedIV must be non-null.");
                    }

                    using (ICryptoTransform aesDecryptor = aesProvider.CreateDecryptor((byte[])savedKey.Clone(), (byte[])savedIV.Clone()))
                    {
                        using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, aesDecryptor, CryptoStreamMode.Read))
                        {
                            csDecrypt.Read(decryptedBytes, 0, decryptedBytes.Length);
                        }
                    }
                }
            }

            string returnStr = System.Text.Encoding.UTF8.GetString(decryptedBytes);
            return returnStr.TrimEnd(char.MinValue);
        }
        catch (System.Exception e)
        {
            Debug.LogError("Decrypt error:" + e.ToString());
            return string.Empty;
        }
    }

    #endregion
}
