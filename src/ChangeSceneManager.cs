/*
 * Loads scenes asynchronously by the SCENE enum member's name, so enum names must match scene
 * names in the build.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ChangeSceneManager : MonoSingleton<ChangeSceneManager>
{
    Coroutine co;
    bool loadingScene = false;

    public void LoadScene(GlobalEnum.SCENE scene)
    {
        StartCoroutine(DoLoadScene(scene));
    }

    public bool IsLoading { get { return loadingScene; } }

    IEnumerator DoLoadScene(GlobalEnum.SCENE scene)
    {
        // IsLoading stays true from here until the load finishes, and unused assets are released
        // both before and after the switch.
        loadingScene = true;
        Resources.UnloadUnusedAssets();
        yield return SceneManager.LoadSceneAsync(scene.ToString());
        Resources.UnloadUnusedAssets();
        co = null;
        loadingScene = false;
    }
}
