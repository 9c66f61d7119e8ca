using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;

/// <summary>The example started as a user starts it, with a data folder of its own.</summary>
public sealed class Example
{
    public readonly string Data = Directory.CreateTempSubdirectory("program-").FullName;
    public string Updates;

    /// <summary>Runs the commands, then quit; what the program printed.</summary>
    public string Run(params string[] commands)
    {
        var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, StandardOutputEncoding = Encoding.UTF8 };
        start.ArgumentList.Add(System.IO.Path.Combine(AppContext.BaseDirectory, "Example.dll"));
        start.ArgumentList.Add("--data");
        start.ArgumentList.Add(Data);
        if (Updates != null)
            start.Environment["UPDATE_SERVICE_FILE"] = Updates;
        using var process = Process.Start(start);
        process.StandardInput.Write(string.Join("\n", commands.Append("quit")) + "\n");
        process.StandardInput.Close();
        var output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        return output;
    }

    /// <summary>What each show printed, in order.</summary>
    public static string[] Shows(string output) => output.Split("Scene: ").Skip(1).ToArray();

    public string Path(string name) => System.IO.Path.Combine(Data, name);
}
