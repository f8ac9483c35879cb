/*
 * Boot sequence that stays alive across scenes. It adds the global manager components in a fixed
 * order and waits for internet status before adding the web API. It then starts the main BGM,
 * awaits login, and finally opens the shutter and loads the lobby.
 */
using System.Collections;
using UnityEngine;
public class SystemInit : MonoBehaviour {

    // Start is called before the first frame update
    IEnumerator Start() {
       
        DontDestroyOnLoad(this);
       
        gameObject.AddComponent<CorutineManager>();

        gameObject.AddComponent<UIObjectManager>();
        gameObject.AddComponent<InternetStatus>();
        yield return new WaitUntil(() => { return MonoSingleton<InternetStatus>.Instance.IsReady;  });
        gameObject.AddComponent<WebApiManager>();
        gameObject.AddComponent<AdsManager>();
        gameObject.AddComponent<Sound>();
        gameObject.AddComponent<PlayingDataSaveManager>();
        yield return new WaitForEndOfFrame();
        MonoSingleton<Sound>.Instance.PlayBgm(GlobalEnum.BGM.MAINBGM);
        gameObject.AddComponent<ChangeSceneManager>();
        gameObject.AddComponent<TaskRunner>();

        //login
        yield return MonoSingleton<WebApiManager>.Instance.Logins();

       
        // If GlobalUi is not ready yet, OpenShutter returns without running this callback, and the
        // lobby is not loaded.
        MonoSingleton<GlobalUi>.Instance.OpenShutter(()=> {
            MonoSingleton<ChangeSceneManager>.Instance.LoadScene(GlobalEnum.SCENE.Lobby);
        });

    }
}
