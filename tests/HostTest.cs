// What every test starts from: a new run of the engine, an empty data folder (a first install), Android, English.
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class HostTest : IDisposable
{
    // No test reaches past this machine: the game's requests go to a loopback port where nothing listens, unless a test serves them.
    static readonly HttpClient offline = new HttpClient(new HttpClientHandler { Proxy = new WebProxy("http://127.0.0.1:9") });

    /// <summary>
    /// Each test instance gets a folder of its own, so no test sees another's saves; Dispose
    /// deletes it.
    /// </summary>
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "tfr-test-" + Guid.NewGuid().ToString("N"));

    protected HostTest()
    {
        // Starts from a fresh engine, whatever an earlier test left running.
        Engine.Reset();
        WWW.client = offline;
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataPath);
        Application.platform = RuntimePlatform.Android;
        Application.systemLanguage = SystemLanguage.English;
        // A fixed seed, so random choices repeat from run to run.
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
        return Logged(log => action());
    }

    // The action may read what has been logged so far.
    protected static string Logged(Action<StringWriter> action)
    {
        // Console.Out is put back even if the action throws, so a failed assert leaves no later
        // output captured.
        TextWriter old = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try { action(log); }
        finally { Console.SetOut(old); }
        return log.ToString();
    }
}
