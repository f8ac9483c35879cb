using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FadeTests : EngineTest
{
    [Fact]
    public void J26_UIObjectManager_fades_the_fadebg_and_lerps_groups_and_fills()
    {
        UIObjectManager manager = null;
        GameObject fadebg = null;
        Engine.Build(() => // as a scene: the parts are in place before Awake
        {
            manager = Add<UIObjectManager>();
            fadebg = new GameObject("fadebg", typeof(CanvasGroup));
            fadebg.transform.SetParent(manager.transform);
            fadebg.SetActive(false);
            fadebg.GetComponent<CanvasGroup>().alpha = 0;
            manager.gameObject.AddComponent<ObjectPart>().parts = new List<ObjectPart.MyDictionaryEntry> { new ObjectPart.MyDictionaryEntry { key = "fadebg", value = fadebg } };
        });
        Engine.Step();

        bool black = false;
        manager.Fade(0.5f, () => black = true);
        Engine.Run(0.25f);
        Assert.True(fadebg.activeSelf);
        Assert.InRange(fadebg.GetComponent<CanvasGroup>().alpha, 0.3f, 0.7f);
        Engine.Run(0.3f);
        Assert.True(black);
        Engine.Run(0.6f);
        Assert.Equal(0f, fadebg.GetComponent<CanvasGroup>().alpha);
        Assert.False(fadebg.activeSelf);

        var fill = Add<Image>("gauge");
        manager.StartCoroutine(manager.LerpImgFill(fill, 0, 0.8f, 0.5f));
        Engine.Run(0.6f);
        Assert.Equal(0.8f, fill.fillAmount);

        var group = new GameObject("group", typeof(SpriteSheetGroupPlayer));
        manager.StartCoroutine(manager.AniOut(group.GetComponent<SpriteSheetGroupPlayer>(), true));
        Engine.Run(0.1f);
        Assert.False(group);
    }

    [Fact]
    public void J26_WindowsManager_scales_and_fades_with_name_based_limits()
    {
        var windows = Add<WindowsManager>();
        Engine.Step();
        var window = new GameObject("window");
        window.SetActive(false);
        windows.StartCoroutine(windows.DoScaleIn(window));
        Engine.Run(0.08f);
        Assert.True(window.activeSelf);
        Assert.InRange(window.transform.localScale.y, 0.2f, 0.8f);
        Engine.Run(0.1f);
        Assert.Equal(Vector3.one, window.transform.localScale);
        windows.StartCoroutine(windows.DoScaleOut(window, deleteAfterEnd: false, IsY: false));
        Engine.Run(0.2f);
        Assert.Equal(0f, window.transform.localScale.x);
        Assert.False(window.activeSelf);

        var dialog = new GameObject("dialog", typeof(Image));
        var half = new GameObject("fade50", typeof(Image));
        var full = new GameObject("nofadeBg", typeof(Image));
        var label = new GameObject("label", typeof(Text), typeof(Outline));
        foreach (var child in new[] { half, full, label }) child.transform.SetParent(dialog.transform);
        bool shown = false;
        windows.FadeIn(dialog, 0.25f, () => shown = true);
        Engine.Run(0.3f);
        Assert.True(shown);
        Assert.Equal(1f, dialog.GetComponent<Image>().color.a);
        Assert.Equal(0.5f, half.GetComponent<Image>().color.a);
        Assert.Equal(1f, full.GetComponent<Image>().color.a);
        Assert.Equal(1f, label.GetComponent<Text>().color.a);
        Assert.Equal(1f, label.GetComponent<Outline>().effectColor.a);
        windows.FadeOut(dialog, 0.25f);
        Engine.Run(0.3f);
        Assert.False(dialog.activeSelf);
        Assert.Equal(0f, label.GetComponent<Text>().color.a, 3);

        var sprite = new GameObject("monster", typeof(SpriteRenderer));
        new GameObject("shadow", typeof(SpriteRenderer)).transform.SetParent(sprite.transform);
        windows.FadeInSpriteRenderer(sprite);
        Engine.Run(0.5f);
        Assert.True(sprite.GetComponent<SpriteRenderer>().color.a >= 1f);
        Assert.Equal(0.5f, sprite.transform.Find("shadow").GetComponent<SpriteRenderer>().color.a);

        var canvas = Add<CanvasGroup>("canvas");
        windows.StartCoroutine(windows.LerpCanvasGroup(canvas, 1, 0.2f, 0.3f));
        Engine.Run(0.4f);
        Assert.Equal(0.2f, canvas.alpha);
    }
}
