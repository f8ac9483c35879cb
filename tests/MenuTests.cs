/*
 * Drives the in-game config menu by taps and checks the encrypted save, the audio log and the
 * scene. The sound test switches sound off and on, reading the save back from disk each time. The
 * retry/exit test checks that both actions ask first, that declining keeps the round, that retry
 * resets it and that exit ends in the Lobby.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : PlayerTest
{
    /// <summary>
    /// Reads the file on every access, so each check sees what was written to disk and not the
    /// in-memory data.
    /// </summary>
    static PlayingDataSave Saved { get { return JsonUtility.FromJson<PlayingDataSave>(new SaveEncrypt("Icon").Load("gameicon")); } }
    static string Buttons { get { return Player.Show().Split('\n').First(l => l.StartsWith("buttons:")); } }

    [Fact]
    public void J13_config_shows_the_sound_switch_and_sound_off_saves_zero_stops_music_and_silences_effects()
    {
        StartGame();
        Do("tap config");
        Assert.Contains("soundon, retry, exit", Buttons);
        Do("tap config");
        Assert.DoesNotContain("retry", Buttons);

        Do("tap config", "tap soundon", "wait 0.2");
        Assert.Equal((0f, 0f), (Saved.bgm, Saved.se));
        Assert.Contains("[audio] stop pud_field4", Output);
        Assert.Contains("music: none", Player.Show());
        Assert.Contains("soundoff", Buttons);
        int heard = Output.Length;
        DeployAndSettle();
        // Only log lines written after the switch are checked; a select effect logged at volume 0
        // is removed first, so any other effect line fails the test.
        Assert.DoesNotContain("[audio] se", Output.Substring(heard).Replace("[audio] se ui_select vol 0", ""));

        Do("wait 1.1", "tap soundoff");
        Assert.Equal((1f, 1f), (Saved.bgm, Saved.se));
        Assert.Contains("music: pud_field4", Player.Show());
    }

    [Fact]
    public void J14_retry_and_exit_ask_first_then_reset_the_round_or_go_to_the_Lobby()
    {
        StartGame();
        DeployAndSettle();
        Do("tap config", "tap retry", "wait 0.5");
        Assert.Contains("Do you want to retry?", Player.Show());
        Do("tap no", "wait 1.1");
        // The three starting pieces plus the one deployed earlier, so declining left the round as
        // it was.
        Assert.Equal(4, Pieces.Length);

        Do("tap retry", "wait 0.5", "tap yes", "wait 1.1");
        // An alert can be up after the reset; it is dismissed so the round can prepare.
        if (Panels.Contains("alert_menu")) Do("tap no", "wait 1.1");
        Until(Prepared);
        Assert.Equal(3, Pieces.Count(p => p.gameObject.activeInHierarchy));

        Do("wait 1.1", "tap exit", "wait 0.5");
        Assert.Contains("Do you want to ext?", Player.Show());
        Do("tap yes", "wait 1.1");
        Assert.Contains("text title: ADS.", Player.Show());
        Do("tap no");
        Until(() => Engine.ActiveScene == "Lobby");
    }
}
