using System;
using System.IO;

/// <summary>
/// The host's part: registers a builder for each scene and runs the commands of the file named on
/// the command line, or of standard input.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        SceneBuilders.RegisterAll();
        using (var input = args.Length > 0 ? new StreamReader(args[0]) : Console.In)
        {
            return Commands.Run(input) ? 0 : 1;
        }
    }
}
