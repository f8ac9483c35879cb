using System.Collections;
using UnityEngine;
public class Tutorial : MonoBehaviour
{
    // Start is called before the first frame update
    IEnumerator Start()
    {
        //play first time
        if (MonoSingleton<PlayingDataSaveManager>.Instance.pData.tutorialStep == 0)
        {
            //wait for ui ready
            yield return new WaitUntil(() => MonoSingleton<GlobalUi>.Instance.isReady);
            //show alert
            MonoSingleton<GlobalUi>.Instance.ShowAlert(ExClass.Text(GlobalEnum.TextKey.tutorial1), string.Empty, () => {
                //show alert
                MonoSingleton<GlobalUi>.Instance.ShowAlert(ExClass.Text(GlobalEnum.TextKey.tutorial2), string.Empty, () => {
                    //goto next step
                    StartCoroutine(Step2());
                });
            });
        }
    }

    IEnumerator Step2()
    {
        //wait until deploy at least 4
        yield return new WaitUntil(() => MonoSingleton<DeployMonsterManager>.Instance.CurrentStack >= 4);
        //show alert
        MonoSingleton<GlobalUi>.Instance.ShowAlert(ExClass.Text(GlobalEnum.TextKey.tutorial3), string.Empty, () => {
            //show alert
            MonoSingleton<GlobalUi>.Instance.ShowAlert(ExClass.Text(GlobalEnum.TextKey.tutorial4), string.Empty, () => {
                //goto next step
                StartCoroutine(Step3());
            });
        });

    }
    IEnumerator Step3()
    {
        //wait until deploy at least 5
        yield return new WaitUntil(() => MonoSingleton<DeployMonsterManager>.Instance.CurrentStack >= 5);
        //finish tutorial
        MonoSingleton<PlayingDataSaveManager>.Instance.pData.tutorialStep = 1;
        MonoSingleton<PlayingDataSaveManager>.Instance.Save();
        MonoSingleton<GlobalUi>.Instance.ShowAlert(ExClass.Text(GlobalEnum.TextKey.tutorial5), string.Empty);
        MonoSingleton<UI_Manager>.Instance.game_status.SetVRBTN();
    }

}
