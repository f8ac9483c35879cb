using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Boots the game through the Player's scene builders and frame loop, as a player starts it.</summary>
public abstract class PlayerTest : EngineTest
{
    protected PlayerTest()
    {
        Scenes.Register();
        Engine.LoadScene("Launch");
    }

    protected static void Do(params string[] lines)
    {
        foreach (var line in lines) Player.Do(line);
    }

    protected static PlayingDataSave Save { get { return MonoSingleton<PlayingDataSaveManager>.Instance.pData; } }
    protected static DeployMonsterManager Manager { get { return MonoSingleton<DeployMonsterManager>.Instance; } }
    protected static Monster[] Pieces { get { return Engine.LiveObjects().Select(g => g.GetComponent<Monster>()).Where(m => m != null).ToArray(); } }
    protected static string Panels { get { return Player.Show().Split('\n')[1]; } }

    protected static void Until(System.Func<bool> condition, float seconds = 30f)
    {
        Assert.True(Engine.RunUntil(condition, seconds), "timed out; the player sees:\n" + Player.Show());
    }

    /// <summary>Runs the launch up to the loaded save, sets what the test needs, then goes on to the Lobby.</summary>
    protected static void ToLobby(bool registered = true, int tutorialStep = 1)
    {
        Until(() => MonoSingleton<PlayingDataSaveManager>.Instance && Save != null);
        if (registered) { Save.userName = "Kuma"; Save.userKey = new string('a', 32); }
        Save.tutorialStep = tutorialStep;
        Until(() => Engine.ActiveScene == "Lobby");
        Engine.Run(2.5f); // the Lobby closes the shutter after a second; a close within a second of the last is dropped
    }

    /// <summary>From the Lobby into a round whose three first pieces have settled.</summary>
    protected static void StartGame(bool registered = true, int tutorialStep = 1)
    {
        ToLobby(registered, tutorialStep);
        Do("tap start");
        Until(() => Engine.ActiveScene == "Game");
        Until(Prepared);
    }

    protected static bool Prepared()
    {
        return Manager.isDeploAble && Manager.btnImg.gameObject.activeSelf && Manager.btnImg.sprite != null
            && Pieces.Count(p => p.tag == "stackobj") >= 3;
    }

    /// <summary>Presses the deploy button, drags the piece to screen point (x, y) and lets go.</summary>
    protected static void Deploy(float x = 540, float y = 1600)
    {
        Do("down deploy_btn 150 1700", "wait 0.2", "move " + x + " " + y, "up");
    }

    protected static void DeployAndSettle(float x = 540, float y = 1600)
    {
        Deploy(x, y);
        Until(Prepared);
    }
}
