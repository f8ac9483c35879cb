/*
 * One-shot SE player. Play and PlayAudioClip use PlayOneShot, so several clips can overlap on one
 * source. IsFree always returns true, so SoundCore's free search always picks the first SE player.
 * Stop and pitch handling come from the base class.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// SE用音発生オブジェクト
/// </summary>
public class SoundPlayerSe : SoundPlayer {

    //--------------------------------------------------------------------------------
    // override
    //--------------------------------------------------------------------------------

    /// <summary>
    /// 再生
    /// </summary>
    public override bool Play(SoundData data, float volume=1.0f , float pitch=1.0f)
    {
        AudioSource ac = owner.GetComponent<AudioSource>();
        // Pitch is set on the shared source before the one-shot starts.
        ac.pitch = pitch;
        ac.PlayOneShot(data.data,volume);
        // Records the scaled volume, overwriting the default volume that SoundCore.Play stored.
        vol = volume;
		return true;
    }

    /// <summary>
    /// 再生 AudioClip
    /// </summary>
    public override bool PlayAudioClip(AudioClip data, float volume = 1.0f)
    {
        AudioSource ac = owner.GetComponent<AudioSource>();
        // Pitch is not set here. SoundCore.PlayAudioClip sets it beforehand through ChangePitch.
        ac.PlayOneShot(data, volume);
        return true;
    }

    /// <summary>
    /// 空き
    /// </summary>
    public override bool IsFree()
    {
        return true;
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
}
