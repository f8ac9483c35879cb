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
        ExClass.Clear(parent.transform);
        if (MonoSingleton<WebApiManager>.Instance.ranking!=null && MonoSingleton<WebApiManager>.Instance.ranking.arrObject != null && MonoSingleton<WebApiManager>.Instance.ranking.arrObject.Any())
        {
            var ind = 1;
            var up = MonoSingleton<WebApiManager>.Instance.ranking.arrObject.OrderByDescending(x => x.score);
            foreach (var main in up)
            {
                var genObj = Instantiate(Get<RankingContent>("rankcontent"));
                genObj.transform.SetParent(parent, false);
                genObj.SetData(main, ind);
                ind++;
              genObj.gameObject.SetActive(true);
             
              
            }

        }

        var myparent = Get("mycontent").transform;
        ExClass.Clear(myparent.transform);
        var myGenObj = Instantiate(Get<RankingContent>("rankcontent"));
        myGenObj.transform.SetParent(myparent, false);
        myGenObj.SetData();
        RectTransform rect = myGenObj.gameObject.GetComponent<RectTransform>();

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
