/*
 * Modal alert panel driven by GlobalUi: callers set title, desc, yesA and noA, then open it. Its
 * buttons are disarmed while it fades in and armed after the fade. The No button appears only when
 * a no-callback was given, and each answer closes the panel first and runs its callback from the
 * close callback.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

using System;
using UnityEngine.SceneManagement;

public class UI_Alert : UI_ManagerCore
{

    [HideInInspector]
    public Action yesA=null,noA=null;

    private CommonButton yes, no;
    private TextMeshProUGUI titletext, desctext;

    [HideInInspector]
    public string title = string.Empty;
    [HideInInspector]
    public string desc = string.Empty;

    /// <summary>
    /// Caches the four child parts once; Awake and InitFn both call it behind the IsInitPart flag.
    /// </summary>
    void InitParts()
    {
        titletext = ExClass.Parts(gameObject).Get<TextMeshProUGUI>("title");
        desctext = ExClass.Parts(gameObject).Get<TextMeshProUGUI>("desc");
        yes = ExClass.Parts(gameObject).Get<CommonButton>("yes");
        no = ExClass.Parts(gameObject).Get<CommonButton>("no");
        IsInitPart = true;
    }
    // Start is called before the first frame update
    void Start()
    {
        minAliveTime = 0.2f;
        Init();
        no.gameObject.SetActive(false);
    }

    private void Awake()
    {
        minAliveTime = 0f;// because canvas not enable yet
        if (!IsInitPart)
        {
            InitParts();
        }
    }

    protected override IEnumerator InitFn()
    {
        //reset button
        yes.ResetAction();
        no.ResetAction();

        if (!IsInitPart)
        {
            InitParts();
        }
        titletext.text = title;
        desctext.text = desc;

        // Clearing both actions here means taps during the fade-in do nothing until AfterFadeInFn
        // wires them again.
        yes.pointerUpAction = null;
        no.pointerUpAction = null;

        yield return null;
    }

    protected override IEnumerator AfterFadeInFn()
    {
        

        yes.pointerUpAction = () => {
            Close(()=> {
                if (yesA != null)
                {
                    yesA();
                }
            });
         
        };

        // A no-callback, even an empty lambda, is what makes the No button visible.
        if (noA != null)
        {
            no.gameObject.SetActive(true);
            no.pointerUpAction = () => {
                Close(() => {
                    if (noA != null)
                    {
                        noA();
                    }
                });
            };
        }

        yield return null;
    }

    protected override IEnumerator EndFn()
    {
        yield return null;
    }

    /// <summary>
    /// Hiding No before deactivating keeps a later alert without a no-callback from showing it.
    /// </summary>
    protected override IEnumerator BeforeDeactive()
    {
        // reset button
        no.gameObject.SetActive(false);
        yield return null;
    }
}
