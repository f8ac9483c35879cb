/*
 * Drives rounds of the stacking game through simulated pointer input and frame steps. It then
 * checks the scene, UI, audio log and save against what a player would see. Each test begins with
 * StartGame, which reaches the Lobby and waits until the three first pieces have settled and the
 * deploy button is ready. Prepared is reused as the wait condition after each later deploy. Checks
 * read state through the shared Manager, Pieces, Panels and Output properties, so each one
 * reflects the frame reached by the preceding Do, Until or Engine call.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests : PlayerTest
{
    /// <summary>
    /// Looks up the ObjectPart on the UI_Manager singleton on every access, so the ice ring and
    /// counter are read from the instance the current scene holds.
    /// </summary>
    static ObjectPart Ui { get { return MonoSingleton<UI_Manager>.Instance.GetComponent<ObjectPart>(); } }

    [Fact]
    public void J06_game_start_plays_field_music_closes_the_shutter_and_the_score_follows()
    {
        StartGame();
        Assert.Contains("[audio] play pud_field4", Output);
        Assert.DoesNotContain("shutterMenu", Panels);
        Assert.Contains("game_status", Panels);
        // A short wait lets the score text catch up with CurrentScore before the two are compared
        // as strings.
        Do("wait 0.1");
        Assert.Equal(Manager.CurrentScore.ToString(), MonoSingleton<UI_Manager>.Instance.game_status.Get<TextMeshProUGUI>("scoreText").text);
    }

    [Fact]
    public void J07_reset_drops_three_settled_pieces_and_prepares_the_next_on_the_button()
    {
        StartGame();
        DeployAndSettle();
        var old = Pieces;
        Manager.ResetGame();
        // One Engine.Step starts the reset, so the deploy call on the next line lands while the
        // three new pieces are falling.
        Engine.Step();
        Manager.DeployMonster(); // refused while the three pieces drop
        // Unity's bool conversion is false for destroyed objects, so every piece from before the
        // reset must be gone.
        Assert.All(old, p => Assert.False(p));
        Until(Prepared);
        Assert.Equal(3, Pieces.Count(p => p.gameObject.activeInHierarchy));
        Assert.Contains(Manager.btnImg.sprite.name, new[] { "cat", "dog", "pig" });
        // After the reset the ice ring starts empty.
        Assert.Equal(0f, Ui.Get<Image>("icecount").fillAmount);
    }

    [Fact]
    public void J08_deploy_follows_the_pointer_inside_the_box_then_lands_on_the_pile()
    {
        StartGame();
        var sprite = Manager.btnImg.sprite.name;
        // Pressing the button spawns one drag piece named after the button sprite and hides the
        // button.
        Do("down deploy_btn 150 1700", "wait 0.2");
        var piece = Pieces.Single(p => p.tag == "dragobj");
        Assert.Equal(sprite, piece.name.Replace("(Clone)", ""));
        Assert.False(Manager.btnImg.gameObject.activeSelf);
        // Moving to the top-right corner is clamped to the box edge at x 5.3 and y 4.2, with z
        // kept at 15.
        Do("move 1080 0", "wait 0.1");
        Assert.Equal(new Vector3(5.3f, 4.2f, 15f), piece.transform.position);
        // Going past the left edge clamps x to the mirrored -5.3.
        Do("move -200 1000", "wait 0.1");
        Assert.Equal(-5.3f, piece.transform.position.x);
        Do("move 540 1600", "up");
        // A second deploy during the drop is refused, so exactly one drag piece still exists.
        Manager.DeployMonster();
        Assert.Single(Pieces, p => p.tag == "dragobj");

        Until(Prepared);
        Assert.Equal("stackobj", piece.tag);
        Assert.True(piece.transform.position.y > 0 && piece.transform.position.y < 4);
        // Counts log lines for this piece's drop sound and subtracts the other pieces sharing it.
        // For example, 3 lines with 2 matching pieces leaves 1.
        Assert.Equal(1, Output.Split('\n').Count(l => l.StartsWith("[audio] se " + piece.GetComponent<Monster>().dropSound)) - DropSoundsBefore(piece));

        Deploy();
        // Holding the pointer at x 640 for 1.5 seconds should leave the drag piece between 1 and
        // 2.5 world units.
        Do("wait 0.3", "down 540 1600", "move 640 1600", "wait 1.5", "up");
        Assert.InRange(Pieces.Single(p => p.tag == "dragobj").transform.position.x, 1f, 2.5f);
        Until(Prepared);
        // The single inactive child under the manager is the hidden next piece.
        Assert.Single(Manager.transform.Cast<Transform>(), c => !c.gameObject.activeSelf); // one next piece
    }

    /// <summary>
    /// Assumes each other piece with the same drop sound already logged one line, so J08 can
    /// isolate this piece's own line.
    /// </summary>
    static int DropSoundsBefore(Monster piece)
    {
        return Pieces.Count(p => p != piece && p.dropSound == piece.dropSound);
    }

    [Fact]
    public void J09_score_is_twice_the_best_settled_height_and_a_new_best_is_saved_at_once()
    {
        StartGame();
        DeployAndSettle();
        DeployAndSettle();
        // Takes the highest settled y. The score is twice that, truncated by the int cast, so y
        // 3.7 gives 7.
        var best = Pieces.Where(p => p.tag == "stackobj").Max(p => p.transform.position.y);
        Do("wait 0.3");
        Assert.Equal((int)(best * 2), Manager.CurrentScore);
        // Reads the save straight from encrypted storage to show the new best is written at once.
        var saved = JsonUtility.FromJson<PlayingDataSave>(new SaveEncrypt("Icon").Load("gameicon"));
        Assert.Equal(Manager.CurrentScore, saved.maxScore);
        // The level-up sound plays once for the new best.
        Assert.Single(Output.Split('\n'), l => l.StartsWith("[audio] se playerlevelup"));

        // Exits through the config menu, says yes to the exit and no to the follow-up alert, which
        // returns to the Lobby.
        Do("tap config", "tap exit", "wait 1.1", "tap yes", "wait 1.1", "tap no");
        Until(() => Engine.ActiveScene == "Lobby");
        // Waits out the Lobby shutter timing before tapping start, as ToLobby does.
        Engine.Run(2.5f);
        Do("tap start");
        Until(() => Engine.ActiveScene == "Game");
        Until(Prepared);
        Assert.Equal("Highscore " + saved.maxScore, MonoSingleton<UI_Manager>.Instance.game_status.Get<TextMeshProUGUI>("highScore").text);
    }

    [Fact]
    public void J10_six_deploys_fill_the_ring_then_the_next_piece_is_glue_pinned_in_blue()
    {
        StartGame();
        // Each release lands 40 pixels further right so the pieces spread out. Five deploys fill
        // five sixths of the ring.
        for (int i = 0; i < 5; i++) DeployAndSettle(440 + 40 * i);
        Assert.Equal(5 / 6f, Ui.Get<Image>("icecount").fillAmount, 3);
        Assert.Equal(Color.white, Manager.btnImg.color);
        // The sixth deploy fills the ring, turns the button blue and shows the ice marker.
        DeployAndSettle(560);
        Assert.Equal(1f, Ui.Get<Image>("icecount").fillAmount);
        Assert.Equal(new Color(0, 0, 1), Manager.btnImg.color);
        Assert.True(Ui.Get("ice").activeSelf);

        Deploy(580);
        var glue = Pieces.Single(p => p.tag == "dragobj");
        Assert.True(glue.isGlue);
        Assert.Equal(new Color(0, 0, 1), glue.GetComponent<SpriteRenderer>().color);
        Until(Prepared);
        // A settled glue piece is frozen in position and rotation. The ring then drops back to one
        // sixth and the button returns to white.
        Assert.Equal(RigidbodyConstraints2D.FreezePosition | RigidbodyConstraints2D.FreezeRotation, glue.GetComponent<Rigidbody2D>().constraints);
        Assert.Equal(1 / 6f, Ui.Get<Image>("icecount").fillAmount, 3);
        Assert.Equal(Color.white, Manager.btnImg.color);
    }

    [Fact]
    public void J11_ice_plus_asks_then_a_finished_ad_gives_sixty_ice_and_a_skipped_one_nothing()
    {
        StartGame();
        try
        {
            // The ad result is static, so the finally block restores Finished for later tests.
            UnityEngine.Advertisements.Advertisement.HostResult = UnityEngine.Advertisements.ShowResult.Skipped;
            Do("tap iceplus", "wait 0.5");
            Assert.Contains("Do you want to watch ads", Player.Show());
            Do("tap yes", "wait 1");
            // A skipped ad grants no ice.
            Assert.Equal(0f, Ui.Get<Image>("icecount").fillAmount);

            UnityEngine.Advertisements.Advertisement.HostResult = UnityEngine.Advertisements.ShowResult.Finished;
            Do("tap iceplus", "wait 0.5", "tap yes", "wait 1");
            // Sixty ice at six per glue piece shows a full ring and a counter of 10.
            Assert.Equal(1f, Ui.Get<Image>("icecount").fillAmount);
            Assert.Equal("10", Ui.Get<TextMeshProUGUI>("icetext").text);
            Assert.True(Ui.Get("icetext").activeSelf);
        }
        finally { UnityEngine.Advertisements.Advertisement.HostResult = UnityEngine.Advertisements.ShowResult.Finished; }
    }

    [Fact]
    public void Deploys_do_not_raise_ad_ice_and_each_glue_piece_spends_six()
    {
        StartGame();
        Do("tap iceplus", "wait 0.5", "tap yes", "wait 1");
        DeployAndSettle();
        // With ad ice in stock, the first deploy leaves the counter at 10 and the button blue.
        Assert.Equal("10", Ui.Get<TextMeshProUGUI>("icetext").text);
        Assert.Equal(new Color(0, 0, 1), Manager.btnImg.color);
        DeployAndSettle();
        // The next deploy is a glue piece that spends six, so 60 becomes 54 and the counter reads
        // 9.
        Assert.Equal("9", Ui.Get<TextMeshProUGUI>("icetext").text);
    }

    [Fact]
    public void J12_a_piece_off_the_platform_ends_the_game_then_retry_resets_and_main_menu_goes_to_the_Lobby()
    {
        StartGame();
        // Releasing at screen point (40, 1000) drops the piece off the platform, which should end
        // the round within five seconds.
        Deploy(40, 1000);
        Until(() => Panels.Contains("game_over"), 5);
        var over = MonoSingleton<UI_Manager>.Instance.game_over;
        Assert.Equal("SCORE " + Manager.CurrentScore, over.Get<TextMeshProUGUI>("scoretext").text);

        Do("wait 1", "tap game_over/retry", "wait 1.1");
        // Retry may raise an alert. Declining it keeps the retry going.
        if (Panels.Contains("alert_menu")) Do("tap no", "wait 1.1");
        Assert.DoesNotContain("game_over", Panels);
        Until(Prepared);
        Assert.Equal(3, Pieces.Count(p => p.gameObject.activeInHierarchy));

        Deploy(40, 1000);
        Until(() => Panels.Contains("game_over"), 5);
        Do("wait 1", "tap mainmenu", "wait 1.1");
        // Main menu first raises the store promotion. Yes opens a market URL and the scene returns
        // to the Lobby.
        Assert.Contains("text title: ADS.", Player.Show());
        Do("tap yes");
        Until(() => Engine.ActiveScene == "Lobby");
        Assert.Contains("[url] market://", Output);
    }
}
