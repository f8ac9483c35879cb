using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GlobalUi : MonoSingleton<GlobalUi>
{
    [HideInInspector]
    public bool isReady;
    UI_Alert alert_menu;
    // Start is called before the first frame update
    void Start()
    {
        //init all menus
       
        alert_menu = ExClass.Parts(gameObject).Get<UI_Alert>("alert_menu");

        isReady = true;
  

    }


    /// <summary>
    /// Open shutter
    /// </summary>
    /// <param name="callback"></param>
    public void OpenShutter(Action callback = null)
    {
        //if not ready
        if (!isReady)
        {
            return;
        }
        

        UI_Shutter menu = ExClass.Parts(gameObject).Get<UI_Shutter>("shutterMenu");
        //if not open yet
        if (!menu.gameObject.activeSelf)
        {
            //start open
            menu.gameObject.SetActive(true);
            menu.Open(callback);
        }

    }

    public void CloseShutter(Action callback = null)
    {
        //if not ready
        if (!isReady)
        {
            return;
        }


        UI_Shutter menu = ExClass.Parts(gameObject).Get<UI_Shutter>("shutterMenu");
        //if currently open
        if (menu.gameObject.activeSelf)
        {
            //start close
            menu.Close(callback);
        }

    }


    /// <summary>
    /// Is alert showing
    /// </summary>
    public bool IsAlerting()
    {
       return alert_menu.gameObject.activeSelf;
    }

    /// <summary>
    /// Alert message
    /// </summary>
    /// <param name="desc"></param>
    /// <param name="title"></param>
    /// <param name="yes"></param>
    /// <param name="no"></param>
    public void ShowAlert(string desc, string title = "",  Action yes=null, Action no=null)
    {
        //if not ready
        if (!isReady)
        {
            return;
        }
        StartCoroutine(BufferShowAlert(desc,title,yes,no));
    }

    private IEnumerator BufferShowAlert(string desc, string title = "", Action yes = null, Action no = null)
    {

        //wait until current alert closed
        yield return new WaitUntil(() => { return !alert_menu.gameObject.activeSelf; });


        //set alert content
        alert_menu.gameObject.SetActive(true);
        alert_menu.title = title;
        alert_menu.desc = desc;
        alert_menu.yesA = yes;
        alert_menu.noA = no;
        alert_menu.Open();
    }

    public IEnumerator ShowAlertIE(string desc, string title = "", Sprite img = null, Action yes = null, Action no = null)
    {
        alert_menu.gameObject.SetActive(true);
        //set alert content
        alert_menu.title = title;
        alert_menu.desc = desc;
        alert_menu.yesA = yes;
        alert_menu.noA = no;
        yield return  alert_menu.Open_();
    }

}
