/*
 * Looping BGM player that keeps its own isPlaying flag, so IsFree becomes true only after Stop.
 * When the static SoundCore<Sound>.soundBgmSwitch is off, playback starts at volume 0 instead of
 * being refused. fadeout lowers the AudioSource volume over time, while fadeIn only drops it to
 * zero.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// BGM再生用音源発生器
/// </summary>
public class SoundPlayerBgm : SoundPlayer {

    //--------------------------------------------------------------------------------

    /// <summary>
    /// 再生
    /// </summary>
    public override bool Play(SoundData data, float volume = 1.0f, float pitch = 1.0f)
    {
        if (owner == null)
        {
            return false;
        }

        // AudioSource 作成
        AudioSource ac    = owner.GetComponent<AudioSource>();
        // Switch off means start silent. VolBGMCore can raise the volume later from vol.
        if (!SoundCore<Sound>.soundBgmSwitch)
        {
            volume = 0;
        }

        ac.volume = volume;
        ac.pitch  = pitch;
        ac.clip   = data.data;
        ac.loop   = true;

		ac.Play (0);

		isPlaying = true;

        return true;
    }

    /// <summary>
    /// 再生 AudioClip
    /// </summary>
    public override bool PlayAudioClip(AudioClip data, float volume = 1.0f)
    {
        if (owner == null)
        {
            return false;
        }

        // AudioSource 作成
        AudioSource ac = owner.GetComponent<AudioSource>();
        if (!SoundCore<Sound>.soundBgmSwitch)
        {
            volume = 0;
        }
        ac.volume = volume;
        ac.clip = data;
        ac.loop = true;
        ac.Play(0);

        isPlaying = true;

        return true;
    }

    /// <summary>
    /// 停止
    /// </summary>
    public override bool Stop()
    {
        if (base.Stop())
        {
            isPlaying = false;
            return true;
        }
        else
        {
            return false;
        }
    }


    /// <summary>
    /// 空き
    /// </summary>
    public override bool IsFree()
    {
        return !isPlaying;
    }


    /// <summary>
    /// フェードアウト
    /// </summary>
    public override IEnumerator fadeout(float fadeSpeedRate = 2.0f)
    {
        // Lerps from the volume at the start to 0, with t growing by deltaTime / fadeSpeedRate.
        // The default 2.0 takes about two seconds and 0.2 about a fifth. The source keeps playing
        // at 0 and the player stays busy.
        AudioSource audio = owner.GetComponent<AudioSource>();
        float t = 0;
        float currentVol = audio.volume;
        
        while(t < 1.0f)
        {
            t+= Time.deltaTime / fadeSpeedRate;
            audio.volume = Mathf.Lerp(currentVol, 0, t);
   
            yield return null;
        }
    }



    /// <summary>
    /// フェードイン
    /// </summary>
    public override void fadeIn(float fadeSpeedRate = 2.0f)
    {
        if(owner == null)
        {
            return ;
        }

        AudioSource audio = owner.GetComponent<AudioSource>();
        // Only zeroes the volume. Raising it is done elsewhere, such as by SoundCore's fade
        // coroutine.
        audio.volume = 0.0f;
    }



    /// <summary>
    /// Set by Play and PlayAudioClip, and cleared only by Stop.
    /// </summary>
    private     bool    isPlaying;


    //コンストラクタ
    public SoundPlayerBgm()
    {
        isPlaying = false;
    }
}
