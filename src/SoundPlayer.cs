/*
 * Base for the per-type players that SoundCore pools. Each player drives the AudioSource on its
 * owner object, which SoundPlayerFactory sets. key, vol and pitch are bookkeeping that SoundCore
 * writes and reads. The defaults here stop by clearing the clip and report never free, and
 * subclasses supply play, free-state and fades.
 */
using UnityEngine;
using System.Collections;

public abstract class SoundPlayer : MonoBehaviour {

    public const float BGM_FADE_SPEED_RATE_HIGH = 2.0f;
    public const float BGM_FADE_SPEED_RATE_LOW  = 0.3f;

    public float pitch { get; set;}

    public float vol { get; set;}

    public int key            { get; set; }
    public GameObject owner   { get; set; }

    /// <summary>
    /// 再生
    /// </summary>
    public abstract bool Play(SoundData data, float volume=1.0f , float pitch=1.0f);

    public abstract bool PlayAudioClip(AudioClip data, float volume = 1.0f);

    /// <summary>
    /// 停止
    /// </summary>
    public virtual bool Stop()
    {
        // With no owner nothing happens, yet true is still returned. Subclasses that clear their
        // playing flag on true therefore clear it either way.
        if (owner != null)
        {
            AudioSource ac = owner.GetComponent<AudioSource>();
            ac.Stop();
            // Clearing the clip means a later play must set one again.
            ac.clip = null;
        }
        return true;
    }

    //既に鳴っているサウンドのPitch調整
    public virtual void ChangePitch(float pitch)
    {
        if(owner != null)
        {
            owner.GetComponent<AudioSource>().pitch = pitch;
        }
    }
    //Pitchを元に戻す
    public virtual void ResetPitch()
    {
        if(owner != null)
        {
            owner.GetComponent<AudioSource>().pitch = 1.0f;
        }
    }

    /// <summary>
    /// 再生中
    /// </summary>
    public virtual bool IsPlaying()
    {
        if (owner != null)
        {
            AudioSource ac = owner.GetComponent<AudioSource>();
            if (ac != null)
            {
                // Reads the AudioSource itself, unlike the flags the BGM and AMB subclasses keep.
                return ac.isPlaying;
            }
        }
        return false;
    }
    /// <summary>
    /// 空き
    /// </summary>
    public virtual bool IsFree()
    {
        // The default is never free, so FindFreePlayer skips any subclass that does not override
        // this.
        return false;
    }


    /// <summary>
    /// フェードアウト
    /// </summary>
    public abstract IEnumerator fadeout(float fadeSpeedRate = 2.0f);



    /// <summary>
    /// フェードイン
    /// </summary>
    public abstract void fadeIn(float fadeSpeedRate = 2.0f);
}
