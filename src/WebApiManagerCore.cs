/*
 * Sends SQL text to one fixed endpoint and hands the reply to a callback. Each Query encrypts the
 * text with a shared key and a fresh 32-character IV, posts both, waits under a timeout that
 * restarts on progress, then decrypts the reply with the same IV and reads it as JSON. Failures
 * reach the callback as default(T) or false instead of exceptions. FetchData builds a select from
 * a list type's name and runs it through Query<T>.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Security.Policy;
using System.Text;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

public class WebApiManagerCore<TY> : MonoSingleton<TY> where TY : MonoBehaviour {
    private string EncryptKey = "REPLACE_WITH_32_CHARACTER_KEY___";

    protected IEnumerator Query<T>(string q, Action<T> callback) {
        var url = "http://ranking.example/cattower.php";

        // When NetworkDefine.IsRootDevice is true, the callback gets the failure value and no
        // request is made.
        if (NetworkDefine.IsRootDevice) {
            callback(default(T));
            yield break;
        }

        WWW ww = null;

        // The first 32 characters of a hyphenated GUID string are ASCII, giving the 32 bytes a
        // 256-bit block needs as IV.
        var ivKey = RandomString();
        var isend = false;
        try {
            WWWForm form = new WWWForm();
            form.AddField("ivkey", ivKey);

            form.AddField("query", EncryptRJ256(EncryptKey, ivKey, q));
            // For TRankingsList this resolves TRankingsList+TRankings and sends its public fields,
            // inherited ones included, comma-joined; if the type does not resolve, the null
            // reaches GetFields and the exception lands in the catch.
            form.AddField("resultparam", string.Join(",", PropertiesFromType(Type.GetType(typeof(T).Name + "+" + typeof(T).Name.Replace("List", string.Empty)))));

            ww = new WWW(url, form.data);
        }
        catch {
            callback(default(T));
            isend = true;
        }
        if (isend) {
            yield break;
        }

        string res = string.Empty;
        // The 10-second limit restarts whenever progress changes, so only a stall ends the wait:
        // progress stuck from 3 s gives up after 13 s.
        var timeOut = Time.time + 10f;
        float lastProgress = -1;
        while (!ww.isDone) {
            if (lastProgress != ww.progress) {
                timeOut = Time.time + 10f;
                lastProgress = ww.progress;
            }
            if (Time.time > timeOut) {
                GlobalUi.Instance.ShowAlert("Network Error.\nTimeout", string.Empty, null, null);
                callback(default(T));
                yield break;
            }
            yield return null;
        }
        res = ww.text;

        try {



            var result = JsonUtility.FromJson<T>(DecryptRJ256(EncryptKey, ivKey, res));
            // A reply whose Status is "fail" yields default(T); decrypt or parse errors also land
            // in the catch.
            if (!(result as HttpRespModelBase).IsComplete()) {
                callback(default(T));
            } else {
                callback(result);
            }
        }
        catch {
            callback(default(T));
        }

    }

    /// <summary>
    /// Same flow for statements without rows: resultparam is empty and the callback receives the
    /// reply's IsComplete value.
    /// </summary>
    protected IEnumerator Query(string q, Action<bool> callback) {

        var url = "http://ranking.example/cattower.php";

        if (NetworkDefine.IsRootDevice) {
            callback(false);
            yield break;
        }

        WWW ww = null;
        var isend = false;
        var ivKey = RandomString();
        try {
            WWWForm form = new WWWForm();
            form.AddField("ivkey", ivKey);
            form.AddField("query", EncryptRJ256(EncryptKey, ivKey, q));
            form.AddField("resultparam", string.Empty);
            ww = new WWW(url, form.data);
        }
        catch {
            callback(false);
            isend = true;
        }
        if (isend) {
            yield break;
        }
        var timeOut = Time.time + 10f;
        float lastProgress = -1;
        while (!ww.isDone) {
            if (lastProgress != ww.progress) {
                timeOut = Time.time + 10f;
                lastProgress = ww.progress;
            }
            if (Time.time > timeOut) {
                GlobalUi.Instance.ShowAlert("Network Error.\nTimeout", string.Empty, null, null);

                callback(false);
                yield break;
            }
            yield return null;
        }
        try {
            var jsonResult = JsonUtility.FromJson<HttpRespModelBase>(DecryptRJ256(EncryptKey, ivKey, ww.text));
            callback(jsonResult.IsComplete());
        }
        catch {
            callback(false);
        }
    }

    protected IEnumerator FetchData<T>(Action<T> callback) {
        // For TRankingsList this selects from TRankings.
        var innerClass = typeof(T).Name.Replace("List", string.Empty);
        var tryfetch = "Select * from " + innerClass;
        yield return Query<T>(tryfetch, (e) => {
            if (e == null || !(e as HttpRespModelBase).IsComplete()) {
                callback(default(T));
                return;
            }
            callback(e);
        });
        yield return null;
    }


    public string[] PropertiesFromType(System.Type type) {
        return type.GetFields().Select(f => f.Name).ToArray();
    }

    public string DecryptRJ256(string prm_key, string prm_iv, string prm_text_to_decrypt) {
        // Settings must match EncryptRJ256: 256-bit block, CBC and PKCS7, with key and IV each 32
        // UTF-8 bytes.
        RijndaelManaged myRijndael = new RijndaelManaged() { Padding = PaddingMode.PKCS7, Mode = CipherMode.CBC, KeySize = 256, BlockSize = 256 };
        byte[] key = System.Text.Encoding.UTF8.GetBytes(prm_key);
        byte[] IV = System.Text.Encoding.UTF8.GetBytes(prm_iv);

        ICryptoTransform decryptor = myRijndael.CreateDecryptor(key, IV);

        byte[] sEncrypted = System.Convert.FromBase64String(prm_text_to_decrypt);

        MemoryStream msDecrypt = new MemoryStream(sEncrypted);
        CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read);

        return new StreamReader(csDecrypt, System.Text.Encoding.UTF8).ReadToEnd();
    }

    public static string EncryptRJ256(string prm_key, string prm_iv, string prm_text_to_encrypt) {
        RijndaelManaged myRijndael = new RijndaelManaged() { Padding = PaddingMode.PKCS7, Mode = CipherMode.CBC, KeySize = 256, BlockSize = 256 };
        byte[] key = System.Text.Encoding.UTF8.GetBytes(prm_key);
        byte[] IV = System.Text.Encoding.UTF8.GetBytes(prm_iv);

        ICryptoTransform encryptor = myRijndael.CreateEncryptor(key, IV);

        byte[] toEncrypt;

        MemoryStream msEncrypt = new MemoryStream();
        CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write);

        toEncrypt = System.Text.Encoding.UTF8.GetBytes(prm_text_to_encrypt);

        csEncrypt.Write(toEncrypt, 0, toEncrypt.Length);
        // Writes the final padded block; without it ToArray would miss the tail of the ciphertext.
        csEncrypt.FlushFinalBlock();

        byte[] encrypted = msEncrypt.ToArray();

        return System.Convert.ToBase64String(encrypted);
    }
    public string RandomString() {
        return Guid.NewGuid().ToString().Substring(0, 32);
    }
}
