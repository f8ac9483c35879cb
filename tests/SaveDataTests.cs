/*
 * Tests the save manager alone: first-run defaults, an encrypted round trip of every field across
 * a restart, the five-second delayed save, and texts that follow the language.
 */
using System.IO;
using GlobalEnum;
using UnityEngine;
using Xunit;

public class SaveDataTests : EngineTest
{
    /// <summary>
    /// Adds the manager and steps one frame so its data is ready before pData is read.
    /// </summary>
    static PlayingDataSaveManager Load()
    {
        var manager = Add<PlayingDataSaveManager>();
        Engine.Step();
        return manager;
    }

    [Fact]
    public void First_run_defaults_then_a_restart_restores_every_field_from_the_encrypted_file()
    {
        var first = Load();
        Assert.Equal(1f, first.pData.bgm);
        Assert.Equal(1f, first.pData.se);
        Assert.Equal(2, first.pData.saveVersion);
        Assert.Equal(0, first.pData.tutorialStep);

        var d = first.pData;
        d.userName = "kuma"; d.userKey = new string('k', 32); d.maxScore = 42; d.bgm = 0; d.se = 0; d.tutorialStep = 1; d.isAppReviewed = true;
        first.Save();
        var file = Path.Combine(SaveFolder, "Icon", "gameicon.ypp");
        Assert.DoesNotContain("kuma", File.ReadAllText(file));
        // Destroying the first manager makes the second read the file instead of reusing a live
        // instance.
        Object.DestroyImmediate(first.gameObject);

        var again = Load().pData;
        Assert.Equal(("kuma", new string('k', 32), 42, 0f, 0f, 1, true, 2),
            (again.userName, again.userKey, again.maxScore, again.bgm, again.se, again.tutorialStep, again.isAppReviewed, again.saveVersion));
    }

    [Fact]
    public void DelaySave_writes_after_five_seconds_once()
    {
        var manager = Load();
        manager.pData.maxScore = 7;
        manager.DelaySave();
        manager.DelaySave();
        // At 4.9 seconds nothing has been written, so Load still returns an empty string; by 5.1
        // the value is on disk.
        Engine.Run(4.9f);
        Assert.Equal(string.Empty, new SaveEncrypt("Icon").Load("gameicon"));
        Engine.Run(0.2f);
        Assert.Equal(7, JsonUtility.FromJson<PlayingDataSave>(new SaveEncrypt("Icon").Load("gameicon")).maxScore);
    }

    [Fact]
    public void Texts_follow_the_saved_language_which_follows_the_system_language()
    {
        Application.systemLanguage = SystemLanguage.Japanese;
        var first = Load();
        Assert.Equal("スタート。", TextKey.start.Text());
        Assert.Equal("名前を入力してください。", TextKey.enter_your_name.Text());
        first.Save();
        Object.DestroyImmediate(first.gameObject);

        // Texts turn English even though the save was written under Japanese, so on load the
        // language follows the system language.
        Application.systemLanguage = SystemLanguage.English;
        Load();
        Assert.Equal("Start", TextKey.start.Text());
    }
}
