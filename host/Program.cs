using System;
using UnityEngine;

/// <summary>The start: builds the scene, runs it, and reads the player's commands, one a line,
/// from standard input.</summary>
public static class Program
{
    public static void Main()
    {
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        Console.WriteLine("Save folder: " + Application.persistentDataPath);
        Console.WriteLine(Player.Help);
        Scene.Build();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            if (!Player.Do(line)) return;
        }
        Player.Do("quit");
    }
}
