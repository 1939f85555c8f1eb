using System;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RunnerTests;

using Assert = Xunit.Assert;

// Starts the game as the player program does, with saved data in a folder of the test's own, and
// drives it with the player's commands.
public static class Game
{
    public static string NewPrefsFolder()
    {
        var folder = Path.Combine(Path.GetTempPath(), "runner-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        return folder;
    }

    // A fresh start of the program on the saved data of that folder (a new one when null).
    public static string Start(string prefsFolder = null)
    {
        prefsFolder = prefsFolder ?? NewPrefsFolder();
        PlayerPrefs.Load(prefsFolder);
        Screen.SetResolution(1080, 1920, true);
        Scene.Build();
        EngineLoop.Run(0.5f);
        return prefsFolder;
    }

    // Runs player commands, one a line; gives what `show` printed. A bad command fails the test.
    public static string Run(string commands)
    {
        var shown = new StringBuilder();
        var output = Console.Out;
        var capture = new StringWriter(shown);
        Console.SetOut(capture);
        try
        {
            foreach (var line in commands.Split('\n'))
            {
                if (line.Trim().Length == 0) continue;
                var error = Program.Command(line.Trim());
                Assert.True(error == null, error);
            }
        }
        finally
        {
            Console.SetOut(output);
        }
        return shown.ToString();
    }
}
