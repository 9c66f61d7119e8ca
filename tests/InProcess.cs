using System;
using System.IO;
using System.Reflection;
using SelbeRio.Interface;
using SelbeRio.Interface.Data;
using UnityEngine;
using Xunit;

/// <summary>
/// Runs the program in this process, as the example joins it, with a data folder of its own, a
/// new settings store and the printed output captured. These tests share the host, so they run
/// one at a time.
/// </summary>
[Collection("host")]
public abstract class InProcess : IDisposable
{
    protected readonly StringWriter Output = new StringWriter();
    protected readonly string Data = Directory.CreateTempSubdirectory("program-").FullName;
    private readonly TextWriter console = Console.Out;

    protected InProcess()
    {
        Console.SetOut(Output);
        Host.DataPath = Data;
        typeof(SaveDataManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Scenes.Register();
    }

    /// <summary>Starts at the scene, past the intro, and runs its first frame.</summary>
    protected void Start(string scene)
    {
        SaveDataManager.getInstance().playedIntro = true;
        Host.Start(scene, typeof(MainInterface).Assembly);
        Host.Frame();
    }

    /// <summary>Runs frames until the condition holds, for ten seconds at most: an answer from a
    /// background thread waits for a free thread of the pool, which these tests keep busy.</summary>
    protected static void RunUntil(Func<bool> condition)
    {
        for (int i = 0; i < 100 && !condition(); i++)
            Host.Run(0.1f);
    }

    public void Dispose() => Console.SetOut(console);
}
