using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EffectTests : EngineTest
{
    [Fact]
    public void J22_share_captures_the_screen_then_hands_text_url_and_image_on()
    {
        var local = Add<LocalData>();
        local.commonData = ScriptableObject.CreateInstance<CommonData>();
        local.commonData.commonButtonCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
        local.commonData.commonButtonCurveTime = 0.1f;
        var panel = new GameObject("panel");
        var share = new GameObject("share", typeof(Image)).AddComponent<ShareButton>();
        share.transform.SetParent(panel.transform);
        Engine.Run(0.3f);

        Engine.PointerDown(100, 100, share.gameObject);
        Engine.Run(0.2f);
        Engine.PointerUp();
        Engine.Run(0.2f);
        var image = Path.Combine(SaveFolder, "screnshot.png");
        Assert.True(File.Exists(image));
        Assert.Contains("[share] 2DRPG ゲーム", Output);
        Assert.Contains("| https://twitter.com/ExampleGameAccount | " + SaveFolder + "/screnshot.png", Output);
    }

    [Fact]
    public void J29_weather_replaces_the_last_one_and_auto_destroy_ends_systems()
    {
        Scenes.Register();
        Add<CorutineManager>();
        var helper = Singleton<ParticleHelper>.Instance;
        helper.ShowWeather("snow_weather");
        var snow = GameObject.Find("snow_weather(Clone)");
        Assert.Equal(new Vector3(50, 50, 1), snow.transform.position);
        helper.ShowWeather("SAKURA_weather");
        Engine.Step();
        Assert.False(snow);
        Assert.NotNull(GameObject.Find("sakura_weather(Clone)"));
        helper.StopWeather();
        Engine.Step();
        Assert.Null(GameObject.Find("sakura_weather(Clone)"));

        var timed = new GameObject("timed", typeof(ParticleSystem));
        timed.GetComponent<ParticleSystem>().looping = true;
        timed.AddComponent<ParticleSystemAutoDestroy>().DestroyAfterSec = 0.5f;
        var looping = new GameObject("looping", typeof(ParticleSystem));
        looping.GetComponent<ParticleSystem>().looping = true;
        var ends = looping.AddComponent<ParticleSystemAutoDestroy>();
        Engine.Run(0.4f);
        Assert.True(timed);
        Engine.Run(0.2f);
        Assert.False(timed);
        Engine.Run(2f);
        Assert.True(looping);
        ends.ForceEnd();
        Engine.Step();
        Assert.False(looping);
    }

    [Fact]
    public void J29_water_scrolls_and_sprites_face_the_camera_in_distance_order()
    {
        var water = new GameObject("water", typeof(SpriteRenderer)).AddComponent<WaterEf>();
        Engine.Run(0.5f);
        Assert.Equal(Time.time * 0.1f, water.rend.material.GetTextureOffset("_MainTex").x, 3);

        var cam = new GameObject("cam", typeof(Camera)) { tag = "MainCamera" };
        cam.transform.position = new Vector3(0, 0, -10);
        var monster = new GameObject("monster", typeof(Lookatcamera));
        monster.transform.position = new Vector3(10, 0, 0);
        foreach (var part in new[] { "shadow", "body", "eye", "top" })
            new GameObject(part, typeof(SpriteRenderer)).transform.SetParent(monster.transform, false);
        Engine.Step();
        Assert.Equal(225f, monster.transform.eulerAngles.y, 1);
        int baseOrder = (int)((200f - Vector3.Distance(cam.transform.position, monster.transform.position)) * 100);
        Assert.Equal(baseOrder - 2, monster.transform.Find("shadow").GetComponent<SpriteRenderer>().sortingOrder);
        Assert.Equal(baseOrder, monster.transform.Find("body").GetComponent<SpriteRenderer>().sortingOrder);
        Assert.Equal(baseOrder + 2, monster.transform.Find("eye").GetComponent<SpriteRenderer>().sortingOrder);
        Assert.InRange(monster.transform.Find("top").localScale.x, 1f, 1.4f);
    }
}
