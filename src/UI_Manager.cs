using UnityEngine;
using UnityEngine.UI;

public class UI_Manager : MonoSingleton<UI_Manager>
{

    public bool isReady { get; private set; }

    [HideInInspector]
    public UI_GameStatusMenu game_status;
    [HideInInspector]
    public UI_GameOver game_over;


    // Start is called before the first frame update
    void Start()
    {
        //init ui elem
        game_status = ExClass.Parts(gameObject).Get<UI_GameStatusMenu>("game_status");
        game_over = ExClass.Parts(gameObject).Get<UI_GameOver>("game_over");

        isReady = true;

    }

    /// <summary>
    /// open game status menu
    /// </summary>
    public void OpenGameStatus()
    {
        //if not ready
        if (!isReady)
        {
            return;
        }

        //if not open yet
        if (!game_status.gameObject.activeSelf)
        {
            //start open game status
            game_status.gameObject.SetActive(true);
            game_status.Open();
        }

    }

    public void OpenGameOver()
    {
        //if not ready
        if (!isReady)
        {
            return;
        }

        //if not open yet
        if (!game_over.gameObject.activeSelf)
        {
            //start open game over
            game_over.gameObject.SetActive(true);
            game_over.Open();
        }

    }

}
