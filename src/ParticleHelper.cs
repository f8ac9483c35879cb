/*
 * Spawns particle effects loaded from Resources and picked by EFFECT value. The resource path
 * comes from ExClass.GetEnumDescription, and each member carries a Description attribute with its
 * path. Only one weather effect is kept: ShowWeather destroys the previous instance before
 * spawning the new one.
 */
using System.ComponentModel;
using UnityEngine;

/// <summary>
/// パーティクル出す
/// </summary>
public class ParticleHelper : Singleton<ParticleHelper>
{
    private ParticleSystem currentWeather;
    /// <summary>
    /// Holds the last name passed to ShowWeather, recorded before it is parsed.
    /// </summary>
    private string lastWeather = string.Empty;
    /// <summary>
    /// エフェクト名
    /// </summary>
    public enum EFFECT
    {
        [Description("effect/Util/snow_weather")]
        snow_weather,
        [Description("effect/Util/sakura_weather")]
        sakura_weather,
        [Description("effect/Util/autumn_weather")]
        autumn_weather,
        [Description("effect/Util/autumn_spring_weather")]
        autumn_spring_weather,
        [Description("effect/Util/spring_weather")]
        spring_weather,
        [Description("effect/Util/mystic_weather")]
        mystic_weather,
        [Description("effect/Util/desert_weather")]
        desert_weather,
		[Description("effect/Util/beach_weather")]
        beach_weather,
    }

    public void ShowWeather(string weather_name)
    {
        // A null or empty name leaves the current weather running.
        if (string.IsNullOrEmpty(weather_name))
        {
            return;
        }
        lastWeather = weather_name;
        StopWeather(); // stop past

        // Matching ignores case. An unknown name throws here, after the old weather has already
        // been destroyed.
        EFFECT eff = (EFFECT)System.Enum.Parse(typeof(EFFECT), weather_name, true);
        // Weather always spawns at the fixed position (50, 50, 1).
        currentWeather = StartParticle(eff, new Vector3(50, 50, 1));
    }
    public void StopWeather()
    {
        if (currentWeather != null)
        {
            Object.Destroy(currentWeather.gameObject);
        }
        currentWeather = null;
    }

    /// <summary>
    /// パーティクついてるオブジェクト
    /// </summary>
    /// <param name="e">エフェクト</param>
    /// <param name="v">位置</param>
    /// <returns>パーティクついてるオブジェクト</returns>
    public ParticleSystem StartParticle(EFFECT e, Vector3 v)
    {
        // The clone is activated even if the prefab was saved inactive. The caller owns the
        // returned instance and must destroy it.
        var obj = Object.Instantiate(GetParticleRaw(e));
        var ret = obj.GetComponent<ParticleSystem>();
        ret.gameObject.SetActive(true);
        ret.transform.position = v;
        ret.Play();
        return ret;
    }

    /// <summary>
    /// パーティクついてるオブジェクト
    /// </summary>
    /// <param name="e">エフェクト</param>
    /// <returns>パーティクついてるオブジェクト</returns>
    public GameObject GetParticleRaw(EFFECT e)
    {
        // Loads from Resources again on every call; nothing is cached here.
        return Resources.Load<GameObject>(ExClass.GetEnumDescription(e));
    }
}
