/*
 * On start, loads the launch scene asynchronously whenever no UIObjectManager singleton instance
 * exists yet; otherwise does nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class InitMePlease : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        if (!MonoSingleton<UIObjectManager>.Instance)
        {
            SceneManager.LoadSceneAsync(GlobalEnum.SCENE.Launch.ToString());
        }
    }
}
