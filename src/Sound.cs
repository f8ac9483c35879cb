/*
 * Game-side sound facade over SoundCore: InitSound registers every effect and ambience clip named
 * by the sound enums, and the PlaySe, PlayBgm, PlayAMB and StopSe overloads turn each enum into
 * its integer id for the core methods. Music is loaded only when a different track is requested.
 */
using UnityEngine;
using GlobalEnum;

public class Sound : SoundCore<Sound>
{
    public bool IsInitSound = false;
    void Start()
    {
        InitSound();
    }

    public void InitLocalSound()
    {

    }

    public void InitSound()
    {
        // IsInitSound is false while clips are loading and becomes true only after every group has
        // been registered.
        IsInitSound = false;
        UnloadResourceAll();
        foreach (var item in System.Enum.GetValues(typeof(SE_ATK)))
        {
            // Each clip is registered under its bare enum value, with a path made from the group's
            // folder and the lowercased member name; every group skips NONE.
            if ((SE_ATK)item != SE_ATK.NONE)
                LoadResource((int)item, @"se_atk/" + item.ToString().ToLower(), eSoundType.SE);
        }
        foreach (var item in System.Enum.GetValues(typeof(SE_GAME)))
        {
            if ((SE_GAME)item != SE_GAME.NONE)
                LoadResource((int)item, @"se_game/" + item.ToString().ToLower(), eSoundType.SE);
        }
        foreach (var item in System.Enum.GetValues(typeof(SE_OTHER)))
        {
            if ((SE_OTHER)item != SE_OTHER.NONE)
                LoadResource((int)item, @"se_other/" + item.ToString().ToLower(), eSoundType.SE);
        }
        foreach (var item in System.Enum.GetValues(typeof(SE_UI)))
        {
            if ((SE_UI)item != SE_UI.NONE)
                LoadResource((int)item, @"se_ui/" + item.ToString().ToLower(), eSoundType.SE);
        }
        foreach (var item in System.Enum.GetValues(typeof(AMBIENT)))
        {
            if ((AMBIENT)item != AMBIENT.NONE)
                LoadResource((int)item, @"ambient/" + item.ToString().ToLower(), eSoundType.AMB);
        }
        IsInitSound = true;
    }

    public void ReloadBgmVol()
    {
        // Reapplies the music volume stored in the saved player data.
        ChangeBGMVol(MonoSingleton<PlayingDataSaveManager>.Instance.pData.bgm);
    }

    System.Collections.IEnumerator PlaySeWithDelay(int se, float vol, float time, float pitch = 1)
    {
        yield return new WaitForSeconds(time);
        PlaySe_(se, vol, pitch);
    }

    public void PlaySe(GlobalEnum.SE_UI se, float vol = 1f, float delayTime = 0)
    {
        PlaySeCore((int)se, vol, delayTime);
    }

    public void PlaySe(GlobalEnum.SE_OTHER se, float vol = 1f, float delayTime = 0)
    {
        PlaySeCore((int)se, vol, delayTime);
    }

    public void PlaySe(GlobalEnum.SE_GAME se, float vol = 1f, float delayTime = 0)
    {
        PlaySeCore((int)se, vol, delayTime);
    }

    public void PlaySe(GlobalEnum.SE_ATK se, float vol = 1f, float delayTime = 0, float pitch = 1)
    {
        // An attack effect stops its earlier play before it starts again.
        StopSe(se);
        PlaySeCore((int)se, vol, delayTime, pitch);
    }

    void PlaySeCore(int se, float vol, float delayTime, float pitch = 1)
    {
        // Delayed plays wait with WaitForSeconds, which follows scaled time, and are dropped if
        // this object is disabled or destroyed first.
        if (delayTime > 0)
        {
            StartCoroutine(PlaySeWithDelay(se, vol, delayTime, pitch));
        }
        else
        {
            PlaySe_(se, vol, pitch);
        }
    }

    public void PlayBgm(GlobalEnum.BGM bgm, float vol = 1f)
    {
        if (!SameBGM(bgm))
        {
            // Drops every music entry from loadResources so only the requested track stays loaded;
            // that track is then loaded by its enum name with no folder prefix.
            foreach (var item in System.Enum.GetValues(typeof(GlobalEnum.BGM)))
            {
                if (loadResources.ContainsKey((int)item))
                    loadResources.Remove((int)item);
            }
            LoadResource((int)bgm, bgm.ToString(), eSoundType.BGM);
            PlayBgm_(bgm, vol);
        }
    }

    public void PlayAMB(GlobalEnum.AMBIENT se, float vol)
    {
        PlayAmb_((int)se, vol, 1f);
    }

    public void StopBgm(GlobalEnum.BGM bgm)
    {
        StopBgm_(bgm);
    }

    public void StopSe(GlobalEnum.SE_OTHER se)
    {
        StopSe_((int)se);
    }

    public void StopSe(GlobalEnum.SE_GAME se)
    {
        StopSe_((int)se);
    }

    public void StopSe(GlobalEnum.SE_ATK se)
    {
        StopSe_((int)se);
    }

    public void StopSe(GlobalEnum.SE_UI se)
    {
        StopSe_((int)se);
    }
}
