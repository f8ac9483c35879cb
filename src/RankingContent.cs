using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the ranking list. It gets either a server entry with its rank or, through the
/// parameterless SetData, the local player's name and best score. Its Start waits for that data
/// before filling the texts and highlights.
/// </summary>
public class RankingContent : ObjectPart
{

    private TRankingsList.TRankings data_;
    private int rank_;
    public void SetData()
    {
        var score = new TRankingsList.TRankings();
        score.userName = MonoSingleton<PlayingDataSaveManager>.Instance.pData.userName;
        score.score = MonoSingleton<PlayingDataSaveManager>.Instance.pData.maxScore;
        data_ = score;
    }


    public void SetData(TRankingsList.TRankings data, int rank)
    {
        data_ = data;
        rank_ = rank;
    }

    IEnumerator Start()
    {
        // Start is a coroutine, so SetData may be called after instantiation and the texts still
        // fill once data_ is set.
        yield return new WaitUntil(() => { return data_ != null;  });

        // Rank 0, left by the parameterless SetData, shows "YOU", and ranks 1 to 3 also switch on
        // the matching icon.
        Get<TextMeshProUGUI>("rank").text = rank_==0  ? "YOU": rank_ + "";
        Get<Text>("name").text = data_.userName;
        // The background highlight marks the row whose key matches the saved player key.
        if (MonoSingleton<PlayingDataSaveManager>.Instance.pData.userKey.Equals(data_.userKey))
        {
            Get("mybg").SetActive(true);
        }
        Get<TextMeshProUGUI>("score").text = $"{data_.score}";

        Get("icon1").SetActive(rank_ == 1);
        Get("icon2").SetActive(rank_ == 2);
        Get("icon3").SetActive(rank_ == 3);

    }


}
