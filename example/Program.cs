using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The host's part: registers a builder for each scene and runs the commands of the file named on
/// the command line, or of standard input. When the input ends, the game quits as on the engine.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        SceneBuilders.RegisterAll();
        using (var input = args.Length > 0 ? new StreamReader(args[0]) : Console.In)
        {
            if (!Commands.Run(input)) return 1;
            Host.Quit();
            return 0;
        }
    }
}
