/*
 * Builds one pooled player: a new child of the given root carrying an AudioSource and the player
 * component that matches the type. BGM and AMB sources are set to loop. owner is set to the new
 * object, which the player methods use to reach the AudioSource.
 */
using UnityEngine;

/// <summary>
/// SoundPalyer作成用
/// </summary>
public class SoundPlayerFactory {
	public static SoundPlayer Create(GameObject root,eSoundType type)
	{
        SoundPlayer p = null;
        GameObject worker = new GameObject();
        worker.transform.parent       = root.transform;
        worker.transform.position     = Vector3.zero;
        worker.transform.localScale   = Vector3.one;

        // Each player gets its own AudioSource, so players in a pool do not share one.
        worker.AddComponent<AudioSource>();

        switch(type)
        {
        case eSoundType.SE:
            worker.name= "SoundPlayerSe";
            p = worker.AddComponent<SoundPlayerSe>();
            break;
        case eSoundType.BGM:
            worker.name= "SoundPlayerBgm";
            p = worker.AddComponent<SoundPlayerBgm>();
            worker.GetComponent<AudioSource>().loop = true;
            break;
        case eSoundType.AMB:
            worker.name= "SoundPlayerAmb";
            p = worker.AddComponent<SoundPlayerAMB>();
            worker.GetComponent<AudioSource>().loop = true;
            break;
        }

        // Set after AddComponent, since player methods look up the AudioSource through owner.
        p.owner = worker;

		return p;
	}

}
