using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Plays the game from standard input: one command a line (click, key, type, hover, leave, wait,
/// quit). The optional argument is the folder for saves.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        var folder = args.Length > 0 ? args[0] : Path.Combine(Directory.GetCurrentDirectory(), "saves");
        Console.Write(Session.Start(folder));
        string line;
        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Console.WriteLine("> " + line);
            Console.Write(Session.Do(line));
        }
        Session.Do("quit");
    }
}
