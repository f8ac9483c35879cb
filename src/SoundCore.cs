/*
 * Keeps fixed pools of audio players under one persistent root object and plays registered clips
 * through them by integer key. Awake builds the pools once: 24 SE, 2 BGM and 5 ambient players,
 * each made by SoundPlayerFactory on its own child object with an AudioSource. LoadResource stores
 * clips in loadResources. The play methods take a free player of the requested type, scale the
 * volume by the saved settings read from PlayingDataSaveManager, and start it. Stops, pitch
 * changes and volume changes reach players by key or by whole type, and CurrentBGM records the BGM
 * key last requested so that a repeat request can be skipped.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

/// <summary>
/// ネイティブのCore
/// UnitySoundObject呼出し用のクラスと
/// UnitySound側を呼び出すためのインターフェタ
/// UnitySoundは操作を隠蔽するためにあるため、ここでの処理は最低限に。
/// </summary>
public class SoundCore<T> : MonoSingleton<T> where T : MonoBehaviour
{
    /// <summary>
    /// Clips by caller-chosen integer key. The play methods return null when a key is absent or
    /// maps to null.
    /// </summary>
    protected Dictionary<int, SoundData>     loadResources; //リソースを保有しておくとこ

    /// <summary>
    /// Parent of every player object. It is kept across scene loads so the pools survive.
    /// </summary>
    private GameObject    soundPlayerRoot;   //これをrootにし全てのプレイヤーを管理
    /// <summary>
    /// Indexed by (int)eSoundType. Each slot holds the player list for that type, filled once in
    /// Awake.
    /// </summary>
    private List<SoundPlayer>[]   soundTrack;        //全てのサウンドラックを配列にして入れておくとこ

    /// <summary>
    /// Pool sizes read by Awake. One player object is created per count.
    /// </summary>
    public static readonly int SOUND_TRACK_NUM_BGM = 2;// BGM,AMBトラック数
    public static readonly int SOUND_TRACK_NUM_AMB = 5;//環境音から鳴るやつ、音調整の問題から、通常の再生ルートと分ける
    public static readonly int SOUND_TRACK_NUM_SE  = 24; // SE

    public static readonly bool SOUND_VOL_ON       = true;
    public static readonly bool SOUND_VOL_OFF      = false;

    /// <summary>
    /// Static fields of a generic class exist once per closed type. SoundPlayerBgm reads
    /// SoundCore&lt;Sound&gt;.soundBgmSwitch, so the Sound instantiation is the one that affects
    /// BGM start volume.
    /// </summary>
    public static bool soundSeSwitch   = SOUND_VOL_ON;  /// falseにすると音量上げても音出なくなる
    /// <summary>
    /// Read by PlayFadeInBgm_ and SoundPlayerBgm, and written by VolBGM. When off, PlayFadeInBgm_
    /// refuses, and SoundPlayerBgm starts at volume 0.
    /// </summary>
    public static bool soundBgmSwitch  = SOUND_VOL_ON;  /// falseにすると音量上げても音出なくなる


    /// <summary>
    /// Set true by PlayAmb_ only when the sound must be started on a newly taken free player,
    /// rather than adjusted on the player already playing the key.
    /// </summary>
    private bool isAmbNew; //環境音が前の同じものですか
    /// <summary>
    /// Scratch result shared by PlayAmb_ and Play. Each call overwrites it.
    /// </summary>
    private SoundPlayer playerSP;

    /// <summary>
    /// BGM key last requested through PlayBgm_. StopAllBgm resets it to NONE, and so does a failed
    /// PlayBgm_.
    /// </summary>
    private GlobalEnum.BGM CurrentBGM;

    //--------------------------------------------------------------------------------
    // override
    //--------------------------------------------------------------------------------

    /// <summary>
    /// 基本データ作成処理
    /// </summary>
    void Awake()
    {
        // Keeps this component across scene loads. The players live under a separate root that is
        // also kept.
        DontDestroyOnLoad (this);

        // リソース配列
        loadResources = new Dictionary<int,SoundData>();

        // サウンドプレイヤーを入れておくとこ
        soundPlayerRoot = new GameObject();
        soundPlayerRoot.transform.position   = Vector3.zero;
        soundPlayerRoot.transform.localScale = Vector3.one;
        soundPlayerRoot.name = "SoundPlayerRoot";
        DontDestroyOnLoad(soundPlayerRoot);

        //今すでに他にオーディオリスナーの存在を確認
        bool addAudioListener = true;
        // Only an object named Main Camera is checked for an existing AudioListener.
        GameObject cam = GameObject.Find("Main Camera");
        if (cam != null)
        {
            Camera cameraComponent = cam.GetComponent<Camera>();
            if (cameraComponent != null)
            {
                AudioListener a = cameraComponent.GetComponent<AudioListener>();
                if(a != null)
                    addAudioListener = false;
            }
        }
        
        // サウンドがデフォルトでAudioListener持つことになっているので、AudioListenerを追加したら警告がでるので、
        // 今すでに他にオーディオリスナーの存在を確認
        if(addAudioListener)
            soundPlayerRoot.AddComponent<AudioListener>();//オーディオリスナーを追加


        // Reused below to fill each type's list in turn.
        List<SoundPlayer> tmp = null;

        //初期設定
        soundTrack = new List<SoundPlayer>[(int)eSoundType.MAX];
        // The array is sized by eSoundType.MAX, but only the SE, BGM and AMB slots get lists here.
        soundTrack[(byte)eSoundType.SE]  = new List<SoundPlayer>();
        soundTrack[(byte)eSoundType.BGM] = new List<SoundPlayer>();
        soundTrack[(byte)eSoundType.AMB] = new List<SoundPlayer>();

        //SEの分
        tmp = soundTrack[(int)eSoundType.SE];
        // All players are created up front, so playback later only searches the pools.
        for ( int i = 0; i < SOUND_TRACK_NUM_SE; ++i)
        {
            //SoundPlayerSE作成
            SoundPlayer p = SoundPlayerFactory.Create(soundPlayerRoot, eSoundType.SE);
            tmp.Add(p);
        }

        //BGMの分
        tmp = soundTrack[(int)eSoundType.BGM];
        for (int i = 0; i < SOUND_TRACK_NUM_BGM; ++i)
        {
            //作成
            SoundPlayer p = SoundPlayerFactory.Create(soundPlayerRoot, eSoundType.BGM);
            tmp.Add(p);
        }
        //ambの分
        tmp = soundTrack[(int)eSoundType.AMB];
        for (int i = 0; i < SOUND_TRACK_NUM_AMB; ++i)
        {
            //作成
            SoundPlayer p = SoundPlayerFactory.Create(soundPlayerRoot, eSoundType.AMB);
            tmp.Add(p);
        }
        
    }


    //--------------------------------------------------------------------------------
    //  base field / property
    //--------------------------------------------------------------------------------
    /// <summary>
    /// 空きプレイヤー
    /// </summary>
    SoundPlayer FindFreePlayer(eSoundType type)
    {
        // Returns the first player in pool order whose IsFree is true, or null. SoundPlayerSe
        // always reports free, so for SE this is always the first list entry.
        return soundTrack[(int)type].Where(x => x.IsFree()).FirstOrDefault();
    }

    SoundPlayer FindPlayer(eSoundType type, int key)
    {
        // Matches only a player that still reports IsPlaying. A stopped player that kept the same
        // key is not returned.
        return soundTrack[(int)type].Where(x => (x.key == key) && (x.IsPlaying())).FirstOrDefault();
    }
    SoundPlayer FindByKey(eSoundType type, int key)
    {
        // Matches by key whatever the playback state. Stop does not clear key, so a stopped player
        // can still be found here.
        return soundTrack[(int)type].Where(x => x.key == key).FirstOrDefault();
    }
    List<SoundPlayer> FindByType(eSoundType type)
    {
        return soundTrack[(int)type];
    }

    public int FindSoundKeyByName(string fileName)
    {
        // Scans all registered clips and compares each clip's asset name. Returns the first
        // matching key in dictionary order, or -1 when none matches.
        foreach(var entry in loadResources)
        {
            SoundData data = entry.Value;
            if(data != null)
            {
                if(data.data.name == fileName)
                {
                    return entry.Key;
                }
            }
        }

        return -1;
    }


    //--------------------------------------------------------------------------------
    //  method
    //--------------------------------------------------------------------------------

    //Playerの停止

    protected void Stop_(eSoundType type, int key)
    {
        // Only the first player holding this key in the type's pool is stopped.
        SoundPlayer player = FindByKey(type, key);
        if (player != null)
        {
            player.Stop();
        }
    }
    protected void StopSe_(int key)    { Stop_(eSoundType.SE,  key); }
    protected void StopBgm_(GlobalEnum.BGM key) { Stop_(eSoundType.BGM, (int)key); }
    protected void StopAmb_(GlobalEnum.AMBIENT key) { Stop_(eSoundType.AMB, (int)key); }

    protected void FadeOutBgm_(GlobalEnum.BGM key, Action callback = null) {
        // Runs as a coroutine on this component, so the callback fires after the fade, not when
        // this returns.
        StartCoroutine(DoFadeOut(key, callback));
    }

    IEnumerator DoFadeOut(GlobalEnum.BGM key, Action callback)
    {
        SoundPlayer player = FindByKey(eSoundType.BGM, (int)key);
        // The speed value is 0.2, so for SoundPlayerBgm t grows by deltaTime/0.2 and the fade
        // lasts about 0.2 seconds. The player is only faded, not stopped.
        if(player != null){yield return player.fadeout(0.2f);}
        // The callback still runs when no player has the key.
        if(callback != null){callback();}
    }

    protected void Stop_(int key)
    {
        // The same int is tried as an SE key and, cast, as a BGM key. Ambient players are not
        // touched.
        StopSe_(key);
        StopBgm_((GlobalEnum.BGM)key);
    }



    //全ての音を止める
    private void StopGroup(eSoundType type)
    {
        List<SoundPlayer> soundTrack_tmp = soundTrack[(int)type];
        // Every player in the pool is stopped, whether it is playing or not.
        for (int i = 0; i < soundTrack_tmp.Count; ++i)
        {
            SoundPlayer player = soundTrack_tmp[i];
            player.Stop();
        }
    }
    public void StopAllSe()  { StopGroup(eSoundType.SE);  }
    public void StopAllBgm() { 
        StopGroup(eSoundType.BGM);
        // Clearing CurrentBGM lets the next PlayBgm_ with the same key start instead of being
        // skipped.
        CurrentBGM = GlobalEnum.BGM.NONE;
    }

    public void StopAllAmb() { StopGroup(eSoundType.AMB);  }

    public void StopAllSound()
    {
        // Ambient players keep running. StopAllAmb stops them separately.
        StopAllSe();
        StopAllBgm();
    }




    //リソースの登録
    protected void LoadResource(int key, string path, eSoundType type)
    {
        // SoundData loads the clip in its constructor, so the Resources load happens at
        // registration.
        SoundData data = new SoundData(path,type);
        // Dictionary.Add throws if the key is already registered.
        loadResources.Add(key, data);
    }
    protected bool UnloadResource(int key)
    {
        // Stops SE and BGM players holding this key before the entry is dropped. The method
        // returns true whether or not the key existed.
        Stop_(key);
        loadResources.Remove(key);
        return true;
    }
    protected bool UnloadResourceAll()
    {
        // Players are not stopped here. GC.Collect then forces a collection after the references
        // are dropped.
        loadResources.Clear();
        System.GC.Collect();
        return true;
    }




    // <summary>
    // 以下個別呼出しインターフェース郡
    // </summary>

    //環境音の再生
    protected SoundPlayer PlayAmb_(int key, float volume = 1.0f, float pitch = 1.0f)
    {
        // Reset on each call. It is set true below only when a new player has to be started.
        isAmbNew = false;
        // Ambient volume is scaled by the saved SE setting. Example: volume 0.5 with a setting of
        // 0.8 gives 0.4.
        calSound = MonoSingleton<PlayingDataSaveManager>.Instance.pData.se;

        playerSP = this.FindPlayer(eSoundType.AMB,key);

        //止める場合
        if(playerSP == null && (volume * calSound) <= 0.0f)
        {
            // A zero or negative scaled volume is a stop request. With no player on this key there
            // is nothing to stop.
            return null;
        }
        if(playerSP != null && (volume * calSound) <= 0.0f)
        {
            // The key is playing, so a stop request stops it. Both stop cases return null.
            playerSP.Stop();
            return null;
        }

        //これは初めて鳴らし始める時
        if(playerSP == null || (playerSP.IsPlaying() == false))
        {
            // The key is not playing, so a free ambient player is taken; it will be started with
            // Play below.
            isAmbNew = true;
            playerSP = this.FindFreePlayer(eSoundType.AMB);
        }

        if(playerSP != null)
        {
            // The same key is already playing at exactly this scaled volume, so nothing changes.
            // Null therefore does not always mean failure.
            if(!isAmbNew && playerSP.vol == (volume * calSound))
            {
                return null;
            }
        }else
        {
            // All ambient players are in use.
            return null;
        }

        //キーの範囲内にあるかどうか
        if (playerSP == null || !loadResources.ContainsKey(key))
        {
            // The key is not registered. The free player that was picked is left untouched.
            return null;
        }
        else 
        {
            SoundData data = loadResources[key];
            if (data == null)
            {
                return null;
            }
            else {
                // Key, vol and pitch are stored before starting, so later FindPlayer lookups and
                // the volume comparison above see the new values.
                playerSP.key  = key;
                playerSP.vol  = (volume * calSound);
                playerSP.pitch = pitch;

                //初めて鳴らすというか新規発生ならPlayメソッド呼ぶ	
                if(isAmbNew == true)
                {
                    playerSP.Play(data, (volume * calSound), pitch);
                }
                else
                {
                    //ボリューム調整をやる
                    (playerSP as SoundPlayerAMB).SetVol(volume * calSound);
                }
            }
        }
        // Returns the player both when it was started and when only its volume was changed.
        return playerSP;
    }

    /// <summary>
    /// Scaling factor from the saved settings. PlayAmb_ and Play overwrite it on each call, so it
    /// holds whatever the last call read.
    /// </summary>
    float calSound = 1.0f;

    private SoundPlayer Play(eSoundType type, int key, float volume = 1.0f, float defVolume = 1.0f, float pitch = 1.0f)
    {
        // Returns null when the pool has no free player, or when the key is unregistered or maps
        // to null.
        playerSP = this.FindFreePlayer(type);
        if (playerSP == null || !loadResources.ContainsKey(key))
        {
            return null;
        }
        else if (loadResources[key] == null)
        {
            return null;
        }
        else {
            playerSP.key   = key;
            // vol keeps the caller's unscaled default volume. VolBGMCore writes it back to the
            // AudioSource when BGM is switched on.
            playerSP.vol   = defVolume;
            playerSP.pitch = pitch;

            calSound = 1.0f;

            // BGM is scaled by the saved BGM setting, while SE and AMB both use the SE setting.
            // Example: volume 1.0 with a BGM setting of 0.6 starts at 0.6.
            switch(type)
            {
                case eSoundType.BGM:
                    calSound = MonoSingleton<PlayingDataSaveManager>.Instance.pData.bgm;
                    break;
                case eSoundType.SE:
                case eSoundType.AMB:
                    calSound = MonoSingleton<PlayingDataSaveManager>.Instance.pData.se;
                    break;
            }

            // For SE, the player's Play then overwrites vol with this scaled value.
            playerSP.Play(loadResources[key], volume * calSound, pitch);
        }
        return playerSP;
    }

    private bool PlayAudioClip(eSoundType type, AudioClip audioClip, float volume = 1.0f, float defVolume = 1.0f, float pitch = 1.0f)
    {
        // Plays a clip object directly instead of a registered key. Returns false when there is no
        // free player or the clip is null.
        SoundPlayer player = this.FindFreePlayer(type);
        if (player == null)
        {
            return false;
        }
        else if (audioClip == null)
        {
            return false;
        }
        else
        {
            // The clip has no registered key, so the player gets -1.
            player.key   = -1;
            player.vol   = defVolume;
            player.ChangePitch(pitch);

            player.PlayAudioClip(audioClip, volume);
        }
        return true;
    }

    protected bool PlaySe_(int key, float volume = 1.0f, float pitch = 1.0f)
    {
		// Nothing plays, and false is returned, when the saved SE setting is zero or less. Every
		// other path returns true, even if the deferred Play later finds no player or key.
		if (MonoSingleton<PlayingDataSaveManager>.Instance.pData.se <= 0.0f) return false;
        
        float setVol = volume;

        // With the SE switch off, the sound still goes through Play, at volume 0, rather than
        // being skipped.
        if (SoundCore<T>.soundSeSwitch == SOUND_VOL_OFF) setVol = 0;

        // Play is handed to TaskRunner.ThrottleFirstTask with 0.04 and an id of 1000000 plus the
        // key, so each SE key has its own id. Example: key 5 uses 1000005.
        MonoSingleton<TaskRunner>.Instance.ThrottleFirstTask(
            () =>
            {
                Play(eSoundType.SE, key, setVol, volume, pitch);
            },
            0.04f,1000000 + key);

        return true;
    }

    //BGMの再生
    protected bool SameBGM(GlobalEnum.BGM key)
    {
        // Compares only with CurrentBGM, not with what any player is actually playing.
        return CurrentBGM == key;
    }

    protected SoundPlayer PlayBgm_(GlobalEnum.BGM key, float volume = 1.0f)
    {
        SoundPlayer result = null;

        // A repeat request for the current key returns null without restarting.
        if(CurrentBGM == key) return null;
        
        // All BGM players are stopped first. StopAllBgm clears CurrentBGM, which is why the key is
        // assigned afterwards.
        StopAllBgm ();
        CurrentBGM = key;
        
        result = Play(eSoundType.BGM, (int)key, volume, volume);
        // On failure the key is cleared so the same key can be retried.
        if (result == null) CurrentBGM = GlobalEnum.BGM.NONE;

        return result;
    }

    protected bool PlayFadeInBgm_(int key, float volume = 1.0f)
    {
        // Starts BGM by int key without stopping other BGM players or updating CurrentBGM. Returns
        // false when the BGM switch is off or Play finds no player or clip.
        bool result    = false ;
        if (SoundCore<T>.soundBgmSwitch == SOUND_VOL_OFF)
        {
            return result;
        }
        result = Play(eSoundType.BGM, key, volume, volume) != null;

        if (result)
        {
            FadeInBgm(key);
        }
        return result;
    }
   void FadeInBgm(int key)
   {
       SoundPlayer bgmPlayer = FindByKey(eSoundType.BGM,key);
       if(bgmPlayer != null)
       {
           // For SoundPlayerBgm this only sets the AudioSource volume to 0. Raising it again takes
           // a separate call such as FadeInBgm().
           bgmPlayer.fadeIn();
       }
   }

    public bool ChangePitch(eSoundType type, int key, float pitch=1.0f)
    {
        // Applies the pitch to the first player holding the key, playing or not. Returns false
        // when no player has it.
        SoundPlayer player = FindByKey(type, key);
        if (player == null) return false;
        player.ChangePitch(pitch);

        return true;
    }

    public bool ChangeBgmPitch(int key, float pitch) { return ChangePitch(eSoundType.BGM, key, pitch); }
    public bool ChangeAMBPitch(int key, float pitch) { return ChangePitch(eSoundType.AMB, key, pitch); }
    public bool ChangeSePitch (int key, float pitch) { return ChangePitch(eSoundType.SE,  key, pitch); }

    /// <summary>
    /// The reset wrappers rely on the default pitch argument of 1.0.
    /// </summary>
    public bool ResetBgmPitch(int key)  { return ChangePitch(eSoundType.BGM, key); }
    public bool ResetSePitch (int key)  { return ChangePitch(eSoundType.SE,  key); }


    //--------------------------------------------------------------------------------
    // セッターから直接呼び出したい場合
    //--------------------------------------------------------------------------------
    /// <summary>
    /// Sound_SEボリュームをＯＮに
    /// </summary>
    public void VolSeOn()    { soundSeSwitch    = SOUND_VOL_ON; }
    
    /// <summary>
    /// Sound_SEボリュームをＯＦＦに
    /// </summary>
    public void VolSeOff()   { soundSeSwitch    = SOUND_VOL_OFF; }

    /// <summary>
    /// Sound_BGMボリュームをＯＮに
    /// </summary>
    public void VolBgmOn()   { VolBGM(SOUND_VOL_ON); }

    /// <summary>
    /// Sound_BGMボリュームをＯＦＦに
    /// </summary>
    public void VolBgmOff()  { VolBGM(SOUND_VOL_OFF); }

    void VolBGM(bool volSwitch)
    {
        // Stores the switch, then applies it at once to every BGM AudioSource.
        soundBgmSwitch = volSwitch;
        VolBGMCore(volSwitch);
    }

    public void RepairVolBGM() {
        // Re-applies the stored switch, undoing a VolBGMTmp change.
        VolBGMCore(soundBgmSwitch);
    }

    public void VolBGMTmp(bool volSwitch) {
        // Applies a switch state to the AudioSources without storing it.
        VolBGMCore(volSwitch);
    }

    void VolBGMCore(bool volSwitch)
    {
        // vol is declared outside the loop and set only when the switch is on, so off leaves 0 for
        // every player.
        float vol = 0.0f;
        List<SoundPlayer> soundTrack_tmp=soundTrack[(int)eSoundType.BGM];
        for(int i=0; i<soundTrack_tmp.Count; i++)
        {
            SoundPlayer p = soundTrack_tmp[i];
            if(volSwitch)
            {
                // When on, each source gets back the player's stored vol. That value is the
                // unscaled default from Play: for example 1.0, even if the BGM setting started it
                // at 0.6.
                vol = p.vol;//SOUND_VOL_ON:
            }
            AudioSource ac    = p.owner.GetComponent<AudioSource>();
            ac.volume = vol;
        }
    }

    public void ChangeBGMVol(float vol)
    {
        // Sets one volume on every BGM AudioSource directly, leaving each player's vol unchanged.
        List<SoundPlayer> soundTrack_tmp=soundTrack[(int)eSoundType.BGM];
        for(int i=0; i<soundTrack_tmp.Count; i++)
        {
            SoundPlayer p = soundTrack_tmp[i];
            AudioSource ac    = p.owner.GetComponent<AudioSource>();
            ac.volume = vol;
        }
    }

    public void FadeInBgm()
    {
        StartCoroutine(DoFadeInBgm());
    }

    public void FadeOutBgm()
    {
        StartCoroutine(DoFadeOutBgm());
    }

    IEnumerator DoFadeInBgm()
    {
        // Fades every BGM source from 0 up to the saved BGM setting.
        float currentBgm = MonoSingleton<PlayingDataSaveManager>.Instance.pData.bgm;
        float t = 0;
        float fadeSpeed = 1f;
        while(t < 1)
        {
            // t grows by frame time over fadeSpeed, so with fadeSpeed 1 the loop runs about one
            // second. At 60 fps each step adds about 0.017.
            t += Time.deltaTime / fadeSpeed;
            // Mathf.Lerp clamps t to 1, so the last step lands exactly on the target. The change
            // goes through Sound.Instance, not this instance.
            Sound.Instance.ChangeBGMVol(Mathf.Lerp(0, currentBgm, t));
            yield return null;
        }
        Sound.Instance.ReloadBgmVol();
    }

    IEnumerator DoFadeOutBgm()
    {
        // Mirror of the fade in, from the saved BGM setting down to 0 over about one second.
        float currentBgm = MonoSingleton<PlayingDataSaveManager>.Instance.pData.bgm;
        float t = 0;
        float fadeSpeed = 1f;
        while(t < 1)
        {
            t+= Time.deltaTime / fadeSpeed;
            // The last step sets exactly 0 because Lerp clamps t. Players keep playing silently,
            // and they stay busy.
            Sound.Instance.ChangeBGMVol(Mathf.Lerp(currentBgm, 0,t));
            yield return null;
        }
    }
}
