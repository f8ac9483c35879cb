/*
 * Uploads the saved player's name, key and best score to a ranking table, then loads the top 50
 * rows into ranking. With a user key both steps need server time in use; without one, only the
 * ranking loads.
 */
using System.Collections;
using UnityEngine;

public class WebApiManager : WebApiManagerCore<WebApiManager> {
    public TRankingsList ranking;

    public IEnumerator Logins() {
        if (!string.IsNullOrEmpty(PlayingDataSaveManager.Instance.pData.userKey)) {
            if (InternetStatus.Instance.IsUseInternetTime) {
                var insertUser = "INSERT INTO `TRankings`(`userName`,`userKey`,`score`, `createDate`, `updateDate`)";
                insertUser += "VALUES (\"{0}\",\"{1}\",{2},NOW(),NOW())";
                // On an existing key the stored score is replaced by the current maxScore, even a
                // lower one.
                insertUser += "ON DUPLICATE KEY UPDATE updateDate=NOW(),score ={2}";
                yield return Query(string.Format(insertUser, EscapeSql(PlayingDataSaveManager.Instance.pData.userName), EscapeSql(PlayingDataSaveManager.Instance.pData.userKey), PlayingDataSaveManager.Instance.pData.maxScore), (queryResult) => {

                });
                yield return GetRanking();
            }
        } else {
            yield return GetRanking();
        }
    }

    IEnumerator GetRanking() {
        var getRankings = "SELECT * from `TRankings` ORDER by score DESC LIMIT 50";

        yield return Query<TRankingsList>(getRankings, (queryResult) => {
            ranking = queryResult;
        });
    }

    static string EscapeSql(string value) {
        if (value == null) {
            return string.Empty;
        }
        // Backslashes are doubled first so those added before quotes stay single: a"b becomes
        // a\"b.
        return value.Replace("\\", "\\\\").Replace("\"", "\\\"");
    }
}
