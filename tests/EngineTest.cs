/*
 * Gives each test a cleared engine world, its own temporary data folder and a GameTime object, and
 * undoes all three on disposal. The constructor clears the world before it sets the folder and
 * creates the clock, then steps one frame so the new objects run their first update. Helpers step
 * frames at a fixed delta, build a ValuesManager inside an engine build call, and make bare UI
 * objects that carry a RectTransform.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty world and a fresh data folder; the engine's world is static, so tests run one at a time.</summary>
public abstract class EngineTest : IDisposable
{
    protected readonly string dataPath;
    /// <summary>
    /// Culture captured at construction so Dispose can put it back after a test that changes
    /// CurrentCulture.
    /// </summary>
    readonly System.Globalization.CultureInfo _culture = System.Globalization.CultureInfo.CurrentCulture;

    protected EngineTest()
    {
        EngineHost.clear();
        EngineHost.printLogs = false;
        // A new GUID per test keeps data folders apart, so saves written by one test never reach
        // the next.
        dataPath = Path.Combine(Path.GetTempPath(), "program-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dataPath);
        EngineHost.setDataPath(dataPath);
        new GameObject("game_time").AddComponent<GameTime>();
        frames(1);
    }

    public virtual void Dispose()
    {
        EngineHost.clear();
        System.Globalization.CultureInfo.CurrentCulture = _culture;
        // An IOException while deleting is swallowed, so disposal still finishes and the folder is
        // left in the temp directory.
        try
        {
            Directory.Delete(dataPath, true);
        }
        catch (IOException)
        {
        }
    }

    protected static void frames(int count, float deltaTime = 0.1f)
    {
        for (int i = 0; i < count; i++)
        {
            EngineHost.step(deltaTime);
        }
    }

    protected static ValuesManager values()
    {
        ValuesManager values = null;
        EngineHost.build(() =>
        {
            values = new GameObject("values").AddComponent<ValuesManager>();
            values.settings = ScriptableObject.CreateInstance<ValuesManagerSettings>();
        });
        return values;
    }

    protected static GameObject ui(string name, Transform parent = null)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent);
        return go;
    }
}

/// <summary>Records the messages a tween sends on completion.</summary>
public class Probe : MonoBehaviour
{
    public System.Collections.Generic.List<object> received = new System.Collections.Generic.List<object>();
    public int poolEnables;

    public void done(object value)
    {
        received.Add(value);
    }

    void onPoolEnable()
    {
        poolEnables++;
    }
}
