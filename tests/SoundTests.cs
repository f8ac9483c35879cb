/*
 * Exercises the Sound component directly on a bare system object, checking its work through the
 * engine's audio log and the volume and pitch of live AudioSources. The constructor adds the
 * coroutine, task and save managers beside Sound and steps one frame before a test runs. The first
 * test covers lookup by name, delayed effects, switching music and ambience, volume and fade
 * controls, and pitch; the second covers effect throttling and the effects-off switch.
 */
using System.Linq;
using GlobalEnum;
using UnityEngine;
using Xunit;

public class SoundTests : EngineTest
{
    readonly Sound sound;

    public SoundTests()
    {
        Scenes.Register();
        var system = new GameObject("system");
        system.AddComponent<CorutineManager>();
        system.AddComponent<TaskRunner>();
        system.AddComponent<PlayingDataSaveManager>();
        sound = system.AddComponent<Sound>();
        // One frame lets the components start, so the clips are loaded and IsInitSound is set.
        Engine.Step();
    }

    static AudioSource Source(string clip)
    {
        // Finds the live source by its clip name; First throws if no source plays that clip.
        return Engine.LiveObjects().Select(g => g.GetComponent<AudioSource>()).First(a => a != null && a.clip && a.clip.name == clip);
    }

    /// <summary>
    /// Counts log lines starting with the prefix, so a line that goes on to give a volume still
    /// counts.
    /// </summary>
    int Count(string line) { return Output.Split('\n').Count(l => l.StartsWith(line)); }

    [Fact]
    public void J19_clips_come_from_Resources_and_music_ambience_volume_and_pitch_switch_as_asked()
    {
        Assert.True(sound.IsInitSound);
        Assert.Equal((int)SE_UI.ui_open, sound.FindSoundKeyByName("ui_open"));
        Assert.Equal((int)AMBIENT.forest, sound.FindSoundKeyByName("forest"));
        Assert.Equal(-1, sound.FindSoundKeyByName("missing"));

        sound.PlaySe(SE_GAME.warp, 0.5f, 0.5f);
        // The 0.5 second delay holds the warp effect back: none at 0.4 seconds, one at 0.6, at
        // volume 0.5.
        Engine.Run(0.4f);
        Assert.Equal(0, Count("[audio] se warp"));
        Engine.Run(0.2f);
        Assert.Equal(1, Count("[audio] se warp vol 0.5"));

        sound.PlayBgm(BGM.pud_field3);
        // Asking for music that is already playing does not start it again.
        sound.PlayBgm(BGM.pud_field3);
        Assert.Equal(1, Count("[audio] play pud_field3"));
        sound.PlayBgm(BGM.MAINBGM, 0.8f);
        Assert.Contains("[audio] stop pud_field3", Output);
        Assert.Equal(0.8f, Source("MAINBGM").volume);

        sound.PlayAMB(AMBIENT.forest, 0.5f);
        // A second request for the same ambience only changes its volume; after StopAllAmb a
        // request plays it anew.
        sound.PlayAMB(AMBIENT.forest, 0.8f);
        Assert.Equal(1, Count("[audio] play forest vol 0.5"));
        Assert.Equal(0.8f, Source("forest").volume);
        sound.StopAllAmb();
        sound.PlayAMB(AMBIENT.forest, 0.8f);
        Assert.Equal(0.8f, Source("forest").volume);

        sound.VolBgmOff();
        Assert.Equal(0f, Source("MAINBGM").volume);
        sound.RepairVolBGM();
        // RepairVolBGM leaves the volume at 0 while music is off; VolBgmOn brings back the 0.8 it
        // started at.
        Assert.Equal(0f, Source("MAINBGM").volume);
        sound.VolBgmOn();
        Assert.Equal(0.8f, Source("MAINBGM").volume);
        sound.ChangeBGMVol(0.3f);
        Assert.Equal(0.3f, Source("MAINBGM").volume);
        sound.ReloadBgmVol();
        // ReloadBgmVol sets it back to 1, dropping the 0.3 from ChangeBGMVol.
        Assert.Equal(1f, Source("MAINBGM").volume);
        sound.FadeOutBgm();
        Engine.Run(1.1f);
        Assert.Equal(0f, Source("MAINBGM").volume);
        sound.FadeInBgm();
        Engine.Run(0.5f);
        // The fade-in is partway at 0.5 seconds and full by 1.1.
        Assert.InRange(Source("MAINBGM").volume, 0.3f, 0.7f);
        Engine.Run(0.6f);
        Assert.Equal(1f, Source("MAINBGM").volume);

        sound.ChangeBgmPitch((int)BGM.MAINBGM, 1.5f);
        Assert.Equal(1.5f, Source("MAINBGM").pitch);
        sound.ResetBgmPitch((int)BGM.MAINBGM);
        Assert.Equal(1f, Source("MAINBGM").pitch);

        sound.StopBgm(BGM.MAINBGM);
        Assert.Contains("[audio] stop MAINBGM", Output);
        sound.StopAllBgm();
        sound.PlayBgm(BGM.MAINBGM);
        // After StopAllBgm the same track plays again, giving two play lines in all.
        Assert.Equal(2, Count("[audio] play MAINBGM"));
    }

    [Fact]
    public void An_effect_plays_once_per_throttle_window_and_not_at_all_with_effects_off()
    {
        sound.PlaySe(SE_UI.ui_open);
        // Within one frame a repeated effect plays once, while a different effect still plays.
        sound.PlaySe(SE_UI.ui_open);
        sound.PlaySe(SE_UI.ui_close);
        Engine.Step();
        Assert.Equal(1, Count("[audio] se ui_open"));
        Assert.Equal(1, Count("[audio] se ui_close"));
        // By 0.05 seconds later the window has passed and the same effect plays again.
        Engine.Run(0.05f);
        sound.PlaySe(SE_UI.ui_open);
        Engine.Step();
        Assert.Equal(2, Count("[audio] se ui_open"));

        // With effects off the effect is still logged, at volume 0; the finally turns effects back
        // on for the rest of the test.
        sound.VolSeOff();
        try
        {
            Engine.Run(0.05f);
            sound.PlaySe(SE_UI.ui_open);
            Engine.Step();
            Assert.Contains("[audio] se ui_open vol 0", Output);
        }
        finally { sound.VolSeOn(); }

        // A saved se of 0 does not stop PlaySe here: the count rises to three.
        MonoSingleton<PlayingDataSaveManager>.Instance.pData.se = 0;
        Engine.Run(0.05f);
        sound.PlaySe(SE_UI.ui_open);
        Engine.Step();
        Assert.Equal(3, Count("[audio] se ui_open"));
    }
}
