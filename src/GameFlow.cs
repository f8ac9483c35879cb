/*
 * Starts the game scene and keeps the score display current. Start waits until UI_Manager is
 * ready, plays the field music and closes the shutter, then opens the status menu. UpdateMe pushes
 * the current score to that menu on every tick while the component is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class GameFlow : MonoBehaviour, IUpdatable
{
    // Start is called before the first frame update
    IEnumerator Start()
    {
        yield return new WaitUntil(() => MonoSingleton<UI_Manager>.Instance.isReady);
        MonoSingleton<Sound>.Instance.PlayBgm(GlobalEnum.BGM.pud_field4, 1f);
        MonoSingleton<GlobalUi>.Instance.CloseShutter(() =>
        {
            UI_GameStatusMenu.OpenMenu();
        });
    }

    void OnEnable()
    {
        CorutineManager.AddUpdatable(this);
    }

    void OnDisable()
    {
        CorutineManager.RemoveUpdatable(this);
    }

    public void UpdateMe()
    {
        UI_GameStatusMenu.SetScore(MonoSingleton<DeployMonsterManager>.Instance.CurrentScore);
    }
}
