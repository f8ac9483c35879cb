/*
 * Defines JSON shapes for JsonUtility: a base whose date strings are parsed on demand, a response
 * base whose Status decides success, and the ranking list with its nested row.
 */
using System;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Security.Policy;
using UnityEngine;


/// <summary>
/// Common Class
/// </summary>

[Serializable]
public class CommonModelBase
{
    public string createDate;
    public DateTime? CreateDate()
    {
        // Only non-null results are cached, so a string that fails to parse is parsed again on
        // each call.
        if (_createDate == null)
        {
            _createDate = GetDate(createDate);
        }
        return _createDate;
    }
    private DateTime? _createDate;

    public string updateDate;
    public DateTime? UpdateDate()
    {
        if (_updateDate == null)
        {
            _updateDate = GetDate(updateDate);
        }
        return _updateDate;
    }
    private DateTime? _updateDate;
    private DateTime? GetDate(string dateString)
    {
        DateTime? _date = null;
        try
        {
            _date = Convert.ToDateTime(dateString);
            // Parsed with the current culture, then shifted by seven hours; any failure returns
            // null.
            _date = _date.Value.AddHours(7);

        }
        catch { }
        return _date;
    }

}
[Serializable]
public class HttpRespModelBase
{
    public string Status;
    public bool IsComplete()
    {
        return !Status.Equals("fail");
    }

}

[Serializable]

public class TRankingsList : HttpRespModelBase
{
    /// <summary>
    /// Its name must equal the list type's name minus List, because Query builds resultparam from
    /// that lookup.
    /// </summary>
    [Serializable]
    public class TRankings : CommonModelBase
    {
        public int id;
        public int score;
        public string userName;
        public string userKey;
    }
    public TRankings[] arrObject;
}
