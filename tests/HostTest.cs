// What every test starts from: a new run of the engine, an empty data folder (a first install), Android, English.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class HostTest : IDisposable
{
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "tfr-test-" + Guid.NewGuid().ToString("N"));

    protected HostTest()
    {
        Engine.Reset();
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataPath);
        Application.platform = RuntimePlatform.Android;
        Application.systemLanguage = SystemLanguage.English;
        UnityEngine.Random.InitState(7);
    }

    public void Dispose()
    {
        Engine.Reset();
        if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
    }

    // Runs frames and returns what the scripts logged meanwhile.
    protected static string Frames(int n)
    {
        return Logged(() => Host.Frames(n));
    }

    protected static string Logged(Action action)
    {
        TextWriter old = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try { action(); }
        finally { Console.SetOut(old); }
        return log.ToString();
    }
}
