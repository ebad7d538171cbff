using System;
using UnityEngine;

public static class Program
{
    /// <summary>Starts the game scene (or, given "Entry", the Entry scene) and reads commands, one a line.</summary>
    public static void Main(string[] args)
    {
        Application.logMessageReceived += message => Console.WriteLine(message);
        Host.Start(args.Length > 0 && args[0] == "Entry");
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
            Console.Write(Host.Execute(line));
    }
}
