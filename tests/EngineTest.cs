/*
 * Gives every test a fresh engine world, its own temporary persistent-data folder and a list of
 * the log messages raised while it runs. The constructor resets the static EngineHost, points it
 * at the folder and subscribes to its log; Dispose unhooks, resets again and deletes the folder.
 * Tests run one at a time because EngineHost is static and shared.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Base of the tests that run the engine stand-in: a fresh world, a temporary persistent folder and the log.</summary>
public abstract class EngineTest : IDisposable
{
    protected readonly List<string> Logs = new List<string>();
    protected readonly string DataPath = Directory.CreateTempSubdirectory("synevo-test-").FullName;

    protected EngineTest()
    {
        EngineHost.Reset();
        EngineHost.SetPersistentDataPath(DataPath);
        EngineHost.Logged += OnLogged;
    }

    void OnLogged(LogType type, string message) { Logs.Add(type + ": " + message); }

    public virtual void Dispose()
    {
        EngineHost.Logged -= OnLogged;
        EngineHost.Reset();
        // An IOException on deleting is ignored, so a file still in use does not fail the test.
        try { Directory.Delete(DataPath, true); } catch (IOException) { }
    }

    protected static T Add<T>(string name) where T : Component { return new GameObject(name).AddComponent<T>(); }

    /// <summary>A layer mask as a scene sets it: Unity's serializer writes its m_Mask.</summary>
    protected static LayerMask Mask(int bits)
    {
        // The struct is boxed first so SetValue writes the boxed copy's field, which the cast then
        // returns; on an unboxed local only a temporary copy would change.
        object mask = new LayerMask();
        typeof(LayerMask).GetField("m_Mask", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(mask, bits);
        return (LayerMask)mask;
    }

    protected static void Frames(int count, float delta = 1f / 30f)
    {
        // With the default delta, 30 frames advance the world by one second.
        for (int i = 0; i < count; i++) EngineHost.Step(delta);
    }

    protected static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f)
    {
        Assert.True(Vector3.Distance(expected, actual) < tolerance, "expected " + expected + " but was " + actual);
    }
}
