using System.Collections.Generic;
using GlobalEnum;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ButtonTests : EngineTest
{
    readonly GameObject panel;
    readonly Color on = new Color(1, 0, 0), off = new Color(0, 0, 1);

    public ButtonTests()
    {
        Scenes.Register();
        var system = new GameObject("system");
        var local = system.AddComponent<LocalData>();
        local.commonData = ScriptableObject.CreateInstance<CommonData>();
        local.commonData.commonButtonCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
        local.commonData.commonButtonCurveTime = 0.1f;
        local.commonData.commonButtonCurveToScale = 0.9f;
        system.AddComponent<CorutineManager>();
        system.AddComponent<TaskRunner>();
        system.AddComponent<PlayingDataSaveManager>();
        system.AddComponent<Sound>();
        panel = new GameObject("panel");
        Engine.Step();
    }

    CommonButton Button(string name, params System.Type[] before)
    {
        var go = new GameObject(name, before);
        go.AddComponent<Image>();
        go.transform.SetParent(panel.transform);
        var button = go.AddComponent<CommonButton>();
        button.clickGameObjectColorList = new List<UIColorObject> { new UIColorObject { gameObject = go, onColor = on, offColor = off } };
        return button;
    }

    static void Press(CommonButton b) { Engine.PointerDown(0, 0, b.gameObject); }

    [Fact]
    public void J24_press_shrinks_and_colours_the_button_release_clicks_and_restores_it()
    {
        var button = Button("ok");
        int clicks = 0;
        button.pointerUpAction = () => clicks++;
        Engine.Run(0.3f);
        Press(button);
        Engine.Run(0.2f);
        Assert.Equal(0.9f, button.transform.localScale.x, 3);
        Assert.Equal(on, button.GetComponent<Image>().color);
        Engine.PointerUp();
        Engine.Run(0.3f);
        Assert.Equal(1, clicks);
        Assert.Equal(Vector3.one, button.transform.localScale);
        Assert.Equal(off, button.GetComponent<Image>().color);
        Assert.Contains("[audio] se ui_select", Output);

        CommonButton.Delay(1f);
        Press(button);
        Engine.PointerUp();
        Engine.Run(0.3f);
        Assert.Equal(1, clicks);
        Engine.Run(1f);
        Press(button);
        Engine.Step();
        Engine.PointerUp();
        Engine.Run(0.3f);
        Assert.Equal(2, clicks);
    }

    [Fact]
    public void J24_a_group_keeps_one_button_selected_and_blink_runs_the_action_after_blinking()
    {
        panel.AddComponent<ButtonGroup>();
        var a = Button("a");
        var b = Button("b");
        a.clickGameObjectColorList.Add(new UIColorObject()); // an entry left unassigned
        Engine.Run(0.3f);
        Press(a);
        Engine.Step();
        Engine.PointerUp();
        Engine.Run(0.5f);
        Assert.True(a.isClick_buttonGroup);
        Assert.Equal(on, a.GetComponent<Image>().color);
        Assert.Equal(off, b.GetComponent<Image>().color);
        Assert.True(a.ControlByGroup);
        panel.GetComponent<ButtonGroup>().Reset();
        Engine.Run(0.5f);
        Assert.Equal(off, a.GetComponent<Image>().color);

        b.isClick_buttonGroup = true;
        panel.GetComponent<ButtonGroup>().ForceReloadButtonGroup(b);
        Assert.False(a.isClick_buttonGroup);
        Assert.Equal((off, on), (a.GetComponent<Image>().color, b.GetComponent<Image>().color));

        bool done = false;
        b.pointerUpAction = () => done = true;
        b.pointerUpActionWithBlink();
        Engine.Run(0.1f);
        Assert.False(done);
        Assert.True(b.GetComponent<Image>().color.a < 0.5f);
        Engine.Run(0.6f);
        Assert.True(done);
        Assert.Equal(on, b.GetComponent<Image>().color);
    }

    [Fact]
    public void J24_button_animation_plays_its_frames_forward_then_back()
    {
        var button = Button("anim", typeof(ButtonAnimation));
        var frames = new[] { new Sprite { name = "f0" }, new Sprite { name = "f1" }, new Sprite { name = "f2" } };
        button.GetComponent<ButtonAnimation>().spriteSheet = frames;
        Engine.Step();
        var anim = button.GetComponent<ButtonAnimation>();
        anim.StartAnimation();
        Assert.Equal("f0", button.GetComponent<Image>().sprite.name);
        Engine.Run(0.12f);
        Assert.Equal("f2", button.GetComponent<Image>().sprite.name);
        Assert.True(button.IsBtnAnimationOn);
        bool back = false;
        anim.StartAnimation(() => back = true);
        Assert.Equal("f2", button.GetComponent<Image>().sprite.name);
        Engine.Run(0.2f);
        Assert.Equal("f0", button.GetComponent<Image>().sprite.name);
        Assert.True(back);
        Assert.False(button.IsBtnAnimationOn);
    }
}
