/*
 * Ranking panel rebuilt on every open. It clears the list and creates one row per server entry in
 * descending score order, numbered from 1. It then creates a separate row for the local player
 * under mycontent. The close button is wired once.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UI_Ranking : UI_ManagerCore
{



    private void InitParts()
    {
        if (!IsInitPart)
        {
            Get<CommonButton>("closebtn").pointerUpAction = () =>
            {
                Close();
            };

          

            IsInitPart = true;
        }



    }

    private void Start()
    {
        Init();
        InitParts();
    }

    protected override IEnumerator InitFn()
    {
       

        var parent = Get("content").transform;
        ExClass.Clear(parent);
        // With no ranking data or an empty list, the list stays empty, but the player's own row is
        // still built.
        if (MonoSingleton<WebApiManager>.Instance.ranking!=null && MonoSingleton<WebApiManager>.Instance.ranking.arrObject != null && MonoSingleton<WebApiManager>.Instance.ranking.arrObject.Any())
        {
            var rank = 1;
            // Example: scores 50, 80, 20 become rows 80 (rank 1), 50 (rank 2), 20 (rank 3); equal
            // scores get consecutive ranks.
            var sorted = MonoSingleton<WebApiManager>.Instance.ranking.arrObject.OrderByDescending(x => x.score);
            foreach (var row in sorted)
            {
                // The rankcontent part is the template, and each copy is activated only after its
                // data is set.
                var genObj = Instantiate(Get<RankingContent>("rankcontent"));
                genObj.transform.SetParent(parent, false);
                genObj.SetData(row, rank);
                rank++;
              genObj.gameObject.SetActive(true);
             
              
            }

        }

        var myparent = Get("mycontent").transform;
        ExClass.Clear(myparent);
        var myGenObj = Instantiate(Get<RankingContent>("rankcontent"));
        myGenObj.transform.SetParent(myparent, false);
        myGenObj.SetData();
        RectTransform rect = myGenObj.gameObject.GetComponent<RectTransform>();

        // Anchors 0 to 1 with zero offsets stretch the row to fill mycontent exactly.
        rect.anchorMin = new Vector2(0, 0);
        rect.anchorMax = new Vector2(1, 1);

        rect.offsetMin = new Vector2(0, 0);
        rect.offsetMax = new Vector2(0, 0);
        myGenObj.gameObject.SetActive(true);


        yield return null;
    }

    protected override IEnumerator EndFn()
    {
        yield return null;
    }
}
