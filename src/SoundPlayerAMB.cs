/*
 * Looping ambient player. It keeps its own isPlaying flag: set by Play and PlayAudioClip, cleared
 * by Stop. IsFree reads that flag rather than the AudioSource, so a player counts as busy until it
 * is stopped. SetVol lets SoundCore.PlayAmb_ change a running sound's volume. The fades do
 * nothing.
 */
using UnityEngine;
using System.Collections;

public class SoundPlayerAMB : SoundPlayer {

    //--------------------------------------------------------------------------------
    // override
    //--------------------------------------------------------------------------------

    AudioSource audio_;
    /// <summary>
    /// Caches the owner's AudioSource on first use, so owner must already be set.
    /// </summary>
    AudioSource audioSource
    {
        get {
                if (audio_ == null)
                    audio_ = owner.GetComponent<AudioSource>();
                return audio_;
        }
    }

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
        audioSource.volume = volume;
        audioSource.pitch  = pitch;
        audioSource.clip   = data.data;
        // A looping clip never ends by itself, which is why busy state is tracked by the flag.
        audioSource.loop   = true;

        // A zero delay starts playback immediately.
        audioSource.Play(0);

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

    public void SetVol(float vol)
    {
        audioSource.volume = vol;
        // Zero or below also stops the sound, which frees the player for FindFreePlayer.
        if (vol <= 0.0f)
        {
            Stop();
        }
    }

    /// <summary>
    /// フェードアウト
    /// </summary>
    public override IEnumerator fadeout(float fadeSpeedRate = 2.0f)
    {
        // Yields one frame and changes nothing.
        yield return null;
    }

    /// <summary>
    /// フェードイン
    /// </summary>
    public override void fadeIn(float fadeSpeedRate = 2.0f)
    {
    }



    /// <summary>
    /// Touched only by Play, PlayAudioClip and Stop, not by the AudioSource's own state.
    /// </summary>
    private     bool    isPlaying;


    //コンストラクタ
    public SoundPlayerAMB()
    {
        isPlaying = false;
    }
}
