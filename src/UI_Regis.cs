/*
 * Name registration panel. Confirming with an empty field turns the placeholder into a red prompt.
 * Otherwise it stores the name and a new random user key, saves and closes.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UI_Regis : UI_ManagerCore
{
    private InputField inp;


    private void InitParts()
    {
        if (!IsInitPart)
        {
            inp = Get<InputField>("InputField");

            IsInitPart = true;
        }

    }

    // Start is called before the first frame update
    void Start()
    {
        Init();
        InitParts();
    }

    protected override IEnumerator InitFn()
    {
        Get<CommonButton>("confirm").pointerUpAction = () =>
        {
            if (string.IsNullOrEmpty(inp.text))
            {
                Get<Text>("Placeholder").text = "<color=red>" + ExClass.Text(GlobalEnum.TextKey.enter_your_name) + "</color>";
            }
            else
            {
                MonoSingleton<PlayingDataSaveManager>.Instance.pData.userName = inp.text;
                // A non-empty userKey is what stops LobbyMenu from opening this panel again.
                MonoSingleton<PlayingDataSaveManager>.Instance.pData.userKey = RandomString();
                MonoSingleton<PlayingDataSaveManager>.Instance.Save();
                Close();
            }
        };


        yield return null;
    }

    protected override IEnumerator EndFn()
    {
        yield return null;
    }

    /// <summary>
    /// Takes the first length characters of a GUID's 36-character hyphenated text, so the default
    /// of 32 keeps the hyphens; a length above 36 would throw.
    /// </summary>
    private string RandomString(int length = 32)
    {
        return Guid.NewGuid().ToString().Substring(0,length);
    }
}
