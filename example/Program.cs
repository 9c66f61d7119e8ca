// The start: Unity loads the scripts and their scenes; this does the host's part and no more. It
// lays out the scenes, loads "DRM", runs frames and reads commands (see README.md).
//   dotnet run --project example -- [--data FOLDER]
using System;
using System.Globalization;
using System.Text;
using SelbeRio.Interface;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Console.OutputEncoding = Encoding.UTF8;
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        int data = Array.IndexOf(args, "--data");
        if (data >= 0)
            Host.DataPath = args[data + 1];

        Scenes.Register();
        Host.Start("DRM", typeof(MainInterface).Assembly);
        Host.Run(0.5f);
        string line;
        while (!Host.Quit && (line = Console.ReadLine()) != null)
            Commands.Run(line);
    }
}
