using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The start: loads the first scene and reads typed commands, one a line, until the input ends or
/// the game quits. Prefs are kept in "save" beside the program.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        Host.Start(Path.Combine(AppContext.BaseDirectory, "save"));
        string line;
        while (!Application.hasQuit && (line = Console.ReadLine()) != null)
        {
            Host.Execute(line);
        }
        PlayerPrefs.Save();
        return 0;
    }
}
