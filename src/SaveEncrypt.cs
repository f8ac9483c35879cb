/*
 * Turns a JSON string into an encrypted file under the app's persistent data folder, and turns
 * that file back into JSON. Save encrypts the UTF-8 text with AES-256 in CBC mode under a fresh
 * random 16-character IV. It then Base64-encodes the ciphertext and writes the IV and the Base64
 * text as two length-prefixed blocks in a .ypp file. Load reads the two blocks in the same order
 * and runs the steps backwards. The key is fixed for the class, so only the IV differs between
 * saves, and the IV is stored in the file beside the data.
 */
using System.Security.Cryptography;
using System.IO;
using System.Text;
using UnityEngine;

public class SaveEncrypt
{
    private string saveFolder;
    /// <summary>
    /// Its UTF-8 bytes are used directly as the AES key, so the string must encode to exactly 32
    /// bytes to match the 256-bit key size set below.
    /// </summary>
    private readonly string EncryptKey = "YOUR_32_BYTE_AES_KEY_PLACEHOLDER"; // AES-256用。32byte
    /// <summary>
    /// Sixteen ASCII characters give 16 UTF-8 bytes, which matches the 128-bit block size that CBC
    /// needs for its IV.
    /// </summary>
    private readonly int EncryptPasswordCount = 16; // IVは16文字
    private readonly string PasswordChars = @"0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ"; // IVを作成するのに使用する文字
    private int PasswordCharsLength => PasswordChars.Length;

    /// <summary>
    /// 保存フォルダ指定
    /// </summary>
    /// <param name="folderName"></param>
    public SaveEncrypt(string folderName)
    {
        saveFolder = folderName;
    }

    public static string UiSaveFolder
    {
        get
        {
            // Static and independent of any instance folder: it is always the Icon subfolder of
            // persistent data.
            return Path.Combine(Application.persistentDataPath, "Icon");
        }
    }

    public string SaveFolder
    {
        get { return Path.Combine(Application.persistentDataPath, saveFolder); }
    }
    public void Delete()
    {
    }
    public void Save(string json, string filename)
    {
        string iv = null;
        string base64 = null;

        // AES
        EncryptAesBase64(json, out iv, out base64);

        // 保存先のフォルダがない場合は作成
        byte[] ivBuffer = System.Text.Encoding.UTF8.GetBytes(iv);
        byte[] jsonBuffer = System.Text.Encoding.UTF8.GetBytes(base64);
        Directory.CreateDirectory(SaveFolder);
        // File layout is a 4-byte IV length, the IV bytes, a 4-byte length for the Base64 text,
        // then the Base64 bytes. For example, 20 bytes of JSON pad to 32 cipher bytes and become
        // 44 Base64 characters. FileMode.Create overwrites an earlier save with the same name.
        using (FileStream fs = new FileStream(Path.Combine(SaveFolder, filename + ".ypp"), FileMode.Create, FileAccess.Write))
        {
            using (BinaryWriter bw = new BinaryWriter(fs))
            {
                bw.Write(ivBuffer.Length);
                bw.Write(ivBuffer);
                bw.Write(jsonBuffer.Length);
                bw.Write(jsonBuffer);
            }
        }
    }

    public string Load(string filename)
    {
        // A missing file gives an empty string instead of an exception, so callers can treat it as
        // no save yet.
        if (!File.Exists(Path.Combine(SaveFolder, filename + ".ypp")))
        {
            return string.Empty;
        }
        // パスを指定したりセーブのフォルダを指定したりする
        byte[] ivBuffer = null;
        byte[] jsonBuffer = null;
        using (FileStream fs = new FileStream(Path.Combine(SaveFolder, filename + ".ypp"), FileMode.Open, FileAccess.Read))
        {
            using (BinaryReader br = new BinaryReader(fs))
            {
                int length = br.ReadInt32();
                ivBuffer = br.ReadBytes(length);
                length = br.ReadInt32();
                jsonBuffer = br.ReadBytes(length);
            }
        }
        string json;

        string iv = System.Text.Encoding.UTF8.GetString(ivBuffer);
        string base64 = System.Text.Encoding.UTF8.GetString(jsonBuffer);

        // AES
        DecryptAesBase64(base64, iv, out json);

        return json;
    }


    private void EncryptAesBase64(string json, out string iv, out string base64)
    {
        byte[] bufJson = System.Text.Encoding.UTF8.GetBytes(json);
        byte[] bufBase64;
        EncryptAes(bufJson, out iv, out bufBase64);
        base64 = System.Convert.ToBase64String(bufBase64);
    }

    private void DecryptAesBase64(string base64, string iv, out string json)
    {
        byte[] bufBase64 = System.Convert.FromBase64String(base64);
        byte[] bufJson;
        DecryptAes(bufBase64, iv, out bufJson);
        json = System.Text.Encoding.UTF8.GetString(bufJson).Trim('\0'); // 末尾にnull文字ちらほら
    }

    private void EncryptAes(byte[] src, out string iv, out byte[] dst)
    {
        // Because every call makes a new IV, saving the same JSON twice produces different
        // ciphertext.
        iv = CreatePassword(EncryptPasswordCount);
        dst = null;

        using (var aes = new RijndaelManaged())
        {
            aes.Padding = PaddingMode.PKCS7;
            aes.Mode = CipherMode.CBC;
            aes.KeySize = 256;
            aes.BlockSize = 128;

            byte[] keyBuf = System.Text.Encoding.UTF8.GetBytes(EncryptKey);
            byte[] ivBuf = System.Text.Encoding.UTF8.GetBytes(iv);

            using (var encryptor = aes.CreateEncryptor(keyBuf, ivBuf))
            {
                using (var ms = new System.IO.MemoryStream())
                {
                    using (var cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
                    {
                        cs.Write(src, 0, src.Length);
                        // FlushFinalBlock writes the PKCS7 padding block, so the stream is
                        // complete before ms is copied out.
                        cs.FlushFinalBlock();
                        dst = ms.ToArray();
                    }
                }
            }
        }
    }

    private void DecryptAes(byte[] src, string iv, out byte[] dst)
    {
        // The buffer is as long as the ciphertext, which is never shorter than the plaintext, so
        // any bytes past the decrypted text stay zero and are later trimmed as null characters.
        dst = new byte[src.Length];

        using (var aes = new RijndaelManaged())
        {
            aes.Padding = PaddingMode.PKCS7;
            aes.Mode = CipherMode.CBC;
            aes.KeySize = 256;
            aes.BlockSize = 128;

            byte[] keyBuf = System.Text.Encoding.UTF8.GetBytes(EncryptKey);
            byte[] ivBuf = System.Text.Encoding.UTF8.GetBytes(iv);

            using (var decryptor = aes.CreateDecryptor(keyBuf, ivBuf))
            {
                using (var ms = new System.IO.MemoryStream(src))
                {
                    using (var cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Read))
                    {
                        cs.Read(dst, 0, dst.Length);
                    }
                }
            }
        }
    }

    /// <summary>
    /// ランダムでパスワードを作成する
    /// </summary>
    /// <param name="count">パスワードの長さ</param>
    /// <returns></returns>
    private string CreatePassword(int count)
    {
        StringBuilder sb = new StringBuilder(count);
        byte[] buf = new byte[4];
        using (var rng = RandomNumberGenerator.Create())
        {
            for (int i = count - 1; i >= 0; --i)
            {
                rng.GetBytes(buf);
                // Four random bytes form a uint, which is taken modulo the 62 allowed characters,
                // so every character is a digit or an ASCII letter.
                char c = PasswordChars[(int)(System.BitConverter.ToUInt32(buf, 0) % (uint)PasswordCharsLength)];
                sb.Append(c);
            }
        }
        return sb.ToString();
    }


}
