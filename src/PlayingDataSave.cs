using UnityEngine;

/// <summary>
/// Save record holding the player's settings, scores, identity and tutorial progress.
/// InitAddSaveData fills defaults and upgrades old records step by step by saveVersion.
/// </summary>
public class PlayingDataSave
{
    //Global setting
    [SerializeField]
    public bool isAppReviewed;
    [SerializeField]
    public int saveVersion;
    [SerializeField]
    public int maxScore;
    [SerializeField]
    public string userName;
    [SerializeField]
    public string userKey;
    [SerializeField]
    public float bgm;
    [SerializeField]
    public float se;

    [SerializeField]
    public int tutorialStep;
    [SerializeField]
    public GlobalEnum.LANGUAGE currentLang;



    /// <summary>
    /// Runs after every load as well as for new records, so currentLang is picked again from the
    /// system language each time.
    /// </summary>
    public void InitAddSaveData()
    {
        //DEFAULT LANG
        if (Application.systemLanguage == SystemLanguage.Japanese)
        {
            currentLang = GlobalEnum.LANGUAGE.JPN;
        }
        else
        {
            currentLang = GlobalEnum.LANGUAGE.ENG;
        }


        // Each block runs only while the stored version is below it: a fresh record (0) gets
        // defaults and ends at 2, and a version-1 record only moves to 2.
        if (saveVersion < 1)
        {
            saveVersion = 1;
            tutorialStep = 0;
            bgm = 1;
            se = 1;
            isAppReviewed = false;
        }

        if (saveVersion < 2)
        {
            saveVersion = 2;
        }
    }

}
