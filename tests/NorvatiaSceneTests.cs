/*
 * Tests Norvatia's scene behaviours: a timer that switches a component, trigger zones that switch
 * targets or load a level when a named body enters, and level loads after a time or on a click. It
 * also covers the quit button and DontDestroyOnLoad. The constructor records each loaded level
 * name through EngineHost.LevelLoaded, and Dispose unsubscribes so no handler outlives its test.
 * Frames steps the engine, mostly with a 0.25 step so elapsed time can be counted.
 */
using System;
using System.Collections.Generic;
using Norvatia;
using Norvatia.Canvas;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>D16–D18, D21: timers and trigger zones that switch components, load levels or quit, and objects kept across loads.</summary>
public class NorvatiaSceneTests : EngineTest
{
    /// <summary>
    /// Level names in load order; tests compare the whole sequence.
    /// </summary>
    readonly List<string> loaded = new List<string>();

    public NorvatiaSceneTests() { EngineHost.LevelLoaded += OnLevelLoaded; }

    void OnLevelLoaded(string level) { loaded.Add(level); }

    public override void Dispose()
    {
        EngineHost.LevelLoaded -= OnLevelLoaded;
        base.Dispose();
    }

    /// <summary>A zone at the origin, and a body named name that the test moves into it.</summary>
    static T Zone<T>(out GameObject body, string name) where T : TriggerBehaviour
    {
        GameObject zone = new GameObject("zone");
        // Only the zone's collider is a trigger. The body also gets a Rigidbody because trigger
        // events need a rigidbody on one side.
        zone.AddComponent<BoxCollider>().isTrigger = true;
        T trigger = zone.AddComponent<T>();
        // With GameObjectName the zone filters entering objects by name: in these tests Player1
        // gets in and Stranger does not.
        trigger.type = TriggerBehaviour.TriggerType.GameObjectName;
        body = new GameObject(name);
        // The body starts 5 units off, outside the zone, so nothing fires until a test moves it to
        // the origin.
        body.transform.position = new Vector3(5, 0, 0);
        body.AddComponent<BoxCollider>();
        body.AddComponent<Rigidbody>();
        return trigger;
    }

    [Fact]
    public void EnableAfterTimeSwitchesItsBehaviourUnlessDisabledFirst()
    {
        Text target = Add<Text>("target");
        GameObject go = new GameObject("timer");
        // The object stays inactive while the fields are set, so the timer starts on activation
        // with its behaviour and type already in place.
        go.SetActive(false);
        EnableAfterTime timer = go.AddComponent<EnableAfterTime>();
        timer.behaviour = target;
        timer.type = EnableAfterTime.EnableType.Disable;
        go.SetActive(true);
        // Three frames (0.75) leave the target on and the fourth (1.0) turns it off, so the switch
        // falls between 0.75 and 1.0.
        Frames(3, 0.25f);
        Assert.True(target.enabled);
        Frames(1, 0.25f);
        Assert.False(target.enabled);

        timer.type = EnableAfterTime.EnableType.Enable;
        // The enable and disable toggles end disabled, so five more frames leave the target off
        // even though the type is now Enable.
        timer.enabled = false;
        timer.enabled = true;
        timer.enabled = false;
        Frames(5, 0.25f);
        Assert.False(target.enabled);
    }

    [Fact]
    public void TriggerZoneSwitchesItsTargetsForTheGrantedObjectOnly()
    {
        GameObject body;
        TriggerEnableComponents trigger = Zone<TriggerEnableComponents>(out body, "Player1");
        GameObject lamp = new GameObject("lamp");
        lamp.SetActive(false);
        Text label = Add<Text>("label");
        label.enabled = false;
        trigger.gameObject = lamp;
        trigger.behaviour = label;
        GameObject stranger = new GameObject("Stranger");
        stranger.AddComponent<BoxCollider>();
        stranger.AddComponent<Rigidbody>();
        // The stranger sits at the origin inside the zone from the start, yet the lamp stays off.
        Frames(2);
        Assert.False(lamp.activeSelf);

        body.transform.position = Vector3.zero;
        Frames(2);
        Assert.True(lamp.activeSelf);
        Assert.True(label.enabled);
        // Exactly one entry log over two frames shows the zone reports the body once.
        Assert.Equal(1, Logs.FindAll(l => l == "Log: Player1 entered zone's trigger zone.").Count);
        Assert.DoesNotContain(Logs, l => l.Contains("Stranger entered"));
    }

    [Fact]
    public void LevelsLoadAfterATimeOnATriggerAndOnAClick()
    {
        SceneChangeAfterTime timed = Add<SceneChangeAfterTime>("timed");
        // With time 1, four 0.25 frames (1.0) load nothing and the fifth does. The load destroys
        // the timer's object, so Unity's == reports timed as null.
        timed.time = 1f;
        timed.sceneName = "Menu";
        Frames(4, 0.25f);
        Assert.Empty(loaded);
        Frames(1, 0.25f);
        Assert.Equal(new[] { "Menu" }, loaded);
        Assert.Equal("Menu", Application.loadedLevelName);
        Assert.True(timed == null);

        GameObject body;
        TriggerLoadScene trigger = Zone<TriggerLoadScene>(out body, "Player1");
        trigger.sceneName = "Race";
        body.transform.position = Vector3.zero;
        Frames(1);
        Assert.Equal("Race", Application.loadedLevelName);

        GameObject keep = new GameObject("keep");
        UIChangeSceneOnClick click = Add<UIChangeSceneOnClick>("button");
        Button button = click.gameObject.AddComponent<Button>();
        click.sceneName = "Extras";
        // AsyncAdditive adds Extras without replacing Race: the current level name stays Race and
        // keep, made in Race, survives.
        click.mode = UIChangeSceneOnClick.SceneLoadMode.AsyncAdditive;
        Frames(1);
        button.onClick.Invoke();
        Frames(1);
        Assert.Equal(new[] { "Menu", "Race", "Extras" }, loaded);
        Assert.Equal("Race", Application.loadedLevelName);
        Assert.False(keep == null);

        click.mode = UIChangeSceneOnClick.SceneLoadMode.None;
        // The None mode makes the click throw a plain Exception with this message.
        Assert.Equal("Not supported loading mode!", Assert.Throws<Exception>(() => button.onClick.Invoke()).Message);
    }

    [Fact]
    public void QuitButtonQuitsTheApplication()
    {
        UIButtonQuitApplication quit = Add<UIButtonQuitApplication>("quit");
        Button button = quit.gameObject.AddComponent<Button>();
        Frames(1);
        Assert.False(EngineHost.QuitRequested);
        button.onClick.Invoke();
        // The host records the quit instead of exiting, and the press is logged at error level.
        Assert.True(EngineHost.QuitRequested);
        Assert.Contains("Error: Quitting due to button press", Logs);
    }

    [Fact]
    public void DontDestroyOnLoadKeepsItsObjectAcrossLoads()
    {
        GameObject kept = new GameObject("kept");
        kept.AddComponent<Norvatia.DontDestroyOnLoad>();
        GameObject child = new GameObject("child");
        child.transform.parent = kept.transform;
        GameObject dropped = new GameObject("dropped");
        Frames(1);
        // dropped is a root without the component and is destroyed by the load. The child survives
        // together with its kept parent.
        Application.LoadLevel("Next");
        Frames(1);
        Assert.True(dropped == null);
        Assert.False(kept == null || child == null);
        Assert.Equal(new[] { "Next" }, loaded);
    }
}
