/*
 * Owns the single in-memory save record. On Start it loads the record from the encrypted store
 * under "gameicon" and runs the default and upgrade step on it. Save writes the record back as
 * JSON, and DelaySave batches several change requests into one write five seconds later.
 */
using System;
using System.Collections;
using UnityEngine;

using UnityEngine.Networking;

public class PlayingDataSaveManager : MonoSingleton<PlayingDataSaveManager>
{



    public PlayingDataSave pData;


    private Coroutine co;
    SaveEncrypt saveEnc = new SaveEncrypt("Icon");
    void Start()
    {
        Load();
    }

    /// <summary>
    /// While a delayed save is pending, further calls do nothing, and the save that runs writes
    /// whatever pData holds after the five seconds.
    /// </summary>
    public void DelaySave()
    {
        if (co == null)
        {
            co = StartCoroutine(DoDelaySave());
        }
    }

    IEnumerator DoDelaySave()
    {
        yield return new WaitForSeconds(5);
        Save();
        co = null;
    }


    /// <summary>
    /// オブジェクトをJSON化する
    /// </summary>
    /// <param name="obj">JSON化するオブジェクトのインスタンス</param>
    /// <returns>JSON化された文字列</returns>
    private string ObjToJson(object obj)
    {
        return JsonUtility.ToJson(obj);
    }

    /// <summary>
    /// JSONをオブジェクトに変換する
    /// </summary>
    /// <typeparam name="T">オブジェクトの型</typeparam>
    /// <param name="json">JSON文字列</param>
    /// <returns>変換されたオブジェクト</returns>
    private T JsonToObj<T>(string json)
    {
        return JsonUtility.FromJson<T>(json);
    }


    void Load()
    {
      
        String data = saveEnc.Load("gameicon");
         // A missing or empty store yields a fresh record, and both branches go through
         // InitAddSaveData, so loaded data is upgraded too.
         if (string.IsNullOrEmpty(data))
        {
            pData = new PlayingDataSave();
            pData.InitAddSaveData();
        }
        else
        {
            pData = JsonToObj<PlayingDataSave>(data);
            pData.InitAddSaveData();
        }


    }
    public void Save()
    {
        saveEnc.Save(ObjToJson(pData), "gameicon");
    }


}
