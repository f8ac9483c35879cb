/*
 * Wraps one AudioClip loaded from Resources under Sound/ when the object is constructed. If
 * nothing loads, the clip stays null and only a pack name plus the file name are recorded. For BGM
 * the pack name comes from the text before the first underscore, for example Town_Day gives
 * sound_pack_town.
 */
using UnityEngine;

/// <summary>
/// ソースデータ
/// </summary>
public class SoundData
{
    public AudioClip  data { get { return data_; } }

    AudioClip  data_;
    string     _path     = string.Empty;
    string     _filename = string.Empty;

    public SoundData(string path, eSoundType type)
    {
        try
        {
            Object objWk = Resources.Load("Sound/" + path);

            if (objWk)
            {
                data_ = objWk as AudioClip;
            }
            else if (type == eSoundType.BGM)
            {
                _path = "sound_pack_" + path.Split('_')[0].ToLower();
                _filename = path;
            }
            else
            {
                _path = "sound_pack";
                _filename = path;
            }
        }
        catch
        {
            // If loading throws, the buffer resource is used instead.
            data_ = Resources.Load("buffer") as AudioClip;
        }
    }
}
