// Base of the tests: a fresh player (no objects, time 0) with its own PlayerPrefs folder, and the example's
// host to place and wire components the way the start does.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected readonly string DataPath;
    protected readonly StringWriter Output = new StringWriter();
    protected readonly Host Host;

    protected GameTest()
    {
        DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataPath);
        Engine.Reset();
        Host = new Host(Output);
    }

    /// <summary>Runs example commands, one a line.</summary>
    protected string Do(params string[] lines)
    {
        foreach (var line in lines) Host.Execute(line);
        return Output.ToString();
    }

    protected static GameObject Obj(string path) { return Host.FindAny(path); }

    /// <summary>The lines Debug logs while the action runs.</summary>
    protected static List<string> LogsOf(Action act)
    {
        var logs = new List<string>();
        Action<LogType, string> onLog = (type, text) => logs.Add(text);
        Debug.Logged += onLog;
        try { act(); }
        finally { Debug.Logged -= onLog; }
        return logs;
    }

    public virtual void Dispose()
    {
        Engine.Reset();
        if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
    }
}
