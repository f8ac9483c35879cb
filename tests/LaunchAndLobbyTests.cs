/*
 * Checks the startup chain from the Launch scene, then registration, the Lobby start flow, alert
 * queueing, scene loading and the store promotion. The PlayerTest constructor loads Launch, so
 * each test either waits for the Lobby or calls ToLobby. ToLobby sets the saved name and tutorial
 * step before the Lobby reads them. Input goes through Do and Engine calls, and results are read
 * from Player.Show, the Panels line and the logged Output.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LaunchAndLobbyTests : PlayerTest
{
    [Fact]
    public void J01_launch_adds_the_managers_in_order_then_opens_the_shutter_and_loads_the_Lobby()
    {
        Until(() => Engine.ActiveScene == "Lobby");
        var system = Object.FindObjectOfType<SystemInit>().gameObject;
        // SkipWhile drops components that sit before CorutineManager, so only the added managers
        // are compared, in order.
        var added = system.GetComponents<MonoBehaviour>().Select(c => c.GetType()).SkipWhile(t => t != typeof(CorutineManager)).ToArray();
        Assert.Equal(new[] { typeof(CorutineManager), typeof(UIObjectManager), typeof(InternetStatus), typeof(WebApiManager), typeof(AdsManager),
            typeof(Sound), typeof(PlayingDataSaveManager), typeof(ChangeSceneManager), typeof(TaskRunner) }, added);
        Assert.True(MonoSingleton<InternetStatus>.Instance.IsReady);
        Assert.NotNull(Save);
        Assert.Contains("shutterMenu", Panels);
        Assert.Contains("[audio] play MAINBGM", Output);
    }

    [Fact]
    public void J01_a_Lobby_or_Game_started_without_managers_loads_Launch_first()
    {
        foreach (var scene in new[] { "Lobby", "Game" })
        {
            // Engine.Reset clears the running managers. Loading Lobby or Game directly must then
            // pass through Launch before reaching the Lobby.
            Engine.Reset();
            Engine.LoadScene(scene);
            Until(() => Engine.ActiveScene == "Launch");
            Until(() => Engine.ActiveScene == "Lobby");
            Assert.NotNull(MonoSingleton<SystemInit>.Instance);
        }
    }

    [Fact]
    public void J02_registration_asks_for_a_name_then_saves_it_with_a_key_and_is_not_shown_again()
    {
        // Unregistered, so the registration panel opens.
        ToLobby(registered: false);
        Assert.Contains("regis", Panels);
        // Confirming with an empty name keeps the panel open and turns the placeholder into a red
        // prompt.
        Do("tap confirm", "wait 0.5");
        Assert.Equal("<color=red>Please enter your name.</color>", Object.FindObjectOfType<UI_Regis>().Get<Text>("Placeholder").text);
        Assert.Contains("regis", Panels);

        Do("wait 1", "type Kuma", "tap confirm", "wait 1");
        Assert.DoesNotContain("regis", Panels);
        Assert.Equal("Kuma", Save.userName);
        // The saved key is 32 characters long.
        Assert.Equal(32, Save.userKey.Length);

        // A relaunch checks that the stored name persists and the panel stays hidden.
        Engine.Reset();
        Engine.LoadScene("Launch");
        Until(() => Engine.ActiveScene == "Lobby");
        Engine.Run(1.5f);
        Assert.Equal("Kuma", Save.userName);
        Assert.DoesNotContain("regis", Panels);
    }

    [Fact]
    public void J03_the_start_group_shows_after_a_second_and_start_loads_the_Game()
    {
        Until(() => Engine.ActiveScene == "Lobby");
        Engine.Run(0.5f);
        // At 0.5 seconds the start group is still hidden; by 1.2 seconds it shows.
        Assert.DoesNotContain("text start_text", Player.Show());
        Engine.Run(0.7f);
        Assert.Contains("text start_text: Start", Player.Show());
        Assert.Contains("text score_text: Ranking", Player.Show());

        Engine.Run(1f);
        Do("tap start");
        Assert.Contains("shutterMenu", Panels);
        Until(() => Engine.ActiveScene == "Game");
    }

    [Fact]
    public void J23_a_second_alert_waits_for_the_first_and_no_shows_only_with_a_no_action()
    {
        ToLobby();
        var ui = MonoSingleton<GlobalUi>.Instance;
        string said = "";
        // The first alert carries a no action and the second does not. The second alert waits
        // until the first one closes.
        ui.ShowAlert("first", "one", () => said += "yes1", () => said += "no1");
        ui.ShowAlert("second", "two", () => said += "yes2");
        Engine.Run(0.3f);
        Assert.Contains("text desc: first", Player.Show());
        Assert.Contains("yes, no", Player.Show());
        Do("tap no", "wait 0.3");
        Assert.Equal("no1", said);
        Assert.Contains("text desc: second", Player.Show());
        // With no no-action, the second alert offers only yes.
        Assert.DoesNotContain("yes, no", Player.Show());
        Do("wait 1", "tap yes", "wait 0.3");
        Assert.Equal("no1yes2", said);
        Assert.False(ui.IsAlerting());
    }

    [Fact]
    public void J27_IsLoading_holds_until_the_scene_is_loaded()
    {
        ToLobby();
        var scenes = MonoSingleton<ChangeSceneManager>.Instance;
        scenes.LoadScene(GlobalEnum.SCENE.Game);
        // LoadScene sets IsLoading at once, but the scene switches only on the next Engine.Step,
        // which also clears the flag.
        Assert.True(scenes.IsLoading);
        Assert.Equal("Lobby", Engine.ActiveScene);
        Engine.Step();
        Assert.Equal("Game", Engine.ActiveScene);
        Assert.False(scenes.IsLoading);
    }

    [Fact]
    public void J05_mumu_shows_the_store_promotion_and_yes_opens_the_store()
    {
        ToLobby();
        Do("tap mumu", "wait 0.5");
        Assert.Contains("text title: ADS.", Player.Show());
        // Tapping mumu raises an ADS alert. Yes opens the store URL and closes the alert.
        Assert.Contains("Do you want to sneak peek", Player.Show());
        Do("tap yes", "wait 0.5");
        Assert.Contains("[url] market://details?id=com.norbefen.manekipug", Output);
        Assert.DoesNotContain("alert_menu", Panels);
    }
}
