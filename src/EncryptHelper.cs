/*
 * Converts strings to and from Base64 AES ciphertext: text is UTF-8 encoded, encrypted in CBC mode
 * with PKCS7 padding under the key and IV fields, then Base64 encoded, and decryption reverses
 * those steps. Both public methods return an empty string on any exception, so bad Base64, a wrong
 * key or corrupt padding look the same as an empty result.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class EncryptHelper : Singleton<EncryptHelper>
{
    /// <summary>
    /// Key and IV come from these strings' UTF-8 bytes, so data only round-trips when both sides
    /// use the same values; the IV's byte count has to match the 128-bit block, 16 bytes.
    /// </summary>
    readonly string EncryptKey = "YOUR_32_BYTE_ENCRYPTION_KEY_HERE";
    readonly string EncryptIv = "YOUR_16_BYTE_IV_";

    public string EncryptAesBase64(string json)
    {
        try
        {
            var src = Encoding.UTF8.GetBytes(json);
            byte[] dst;
            EncryptAes(src, out dst);
            return System.Convert.ToBase64String(dst);
        }
        catch
        {
            return string.Empty;
        }
    }

    public string DecryptAesBase64(string base64)
    {
        try
        {
            var src = System.Convert.FromBase64String(base64);
            byte[] dst;
            DecryptAes(src, out dst);
            return Encoding.UTF8.GetString(dst).Trim('\0');
        }
        catch
        {
            return string.Empty;
        }
    }

    void EncryptAes(byte[] src, out byte[] dst)
    {
        dst = null;
        using (var crypto = new RijndaelManaged())
        {
            crypto.Padding = PaddingMode.PKCS7;
            crypto.Mode = CipherMode.CBC;
            crypto.KeySize = 256;
            crypto.BlockSize = 128;

            var keyBytes = Encoding.UTF8.GetBytes(EncryptKey);
            var ivBytes = Encoding.UTF8.GetBytes(EncryptIv);
            using (var encryptor = crypto.CreateEncryptor(keyBytes, ivBytes))
            {
                using (var ms = new MemoryStream())
                {
                    using (var cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
                    {
                        cs.Write(src, 0, src.Length);
                        // FlushFinalBlock writes the padded last block before the buffer is
                        // copied; without it the tail of the plaintext would be missing from dst.
                        cs.FlushFinalBlock();
                        dst = ms.ToArray();
                    }
                }
            }
        }
    }

    void DecryptAes(byte[] src, out byte[] dst)
    {
        // The ciphertext length bounds the plaintext, so this buffer is large enough; bytes past
        // the decrypted text stay zero, which is why DecryptAesBase64 trims '\0'.
        dst = new byte[src.Length];
        using (var crypto = new RijndaelManaged())
        {
            crypto.Padding = PaddingMode.PKCS7;
            crypto.Mode = CipherMode.CBC;
            crypto.KeySize = 256;
            crypto.BlockSize = 128;

            var keyBytes = Encoding.UTF8.GetBytes(EncryptKey);
            var ivBytes = Encoding.UTF8.GetBytes(EncryptIv);
            using (var decryptor = crypto.CreateDecryptor(keyBytes, ivBytes))
            {
                using (var ms = new MemoryStream(src))
                {
                    using (var cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Read))
                    {
                        cs.Read(dst, 0, dst.Length);
                    }
                }
            }
        }
    }
}
