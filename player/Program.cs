// Starts the game and reads the player's commands from standard input, one a line.
using System;
using UnityEngine;

static class Program
{
    static void Main()
    {
        GamePlayer.Start();
        Console.WriteLine("Started. Type 'screen' to see what is shown.");
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            string output = GamePlayer.Execute(line);
            if (output.Length > 0) Console.WriteLine(output.TrimEnd('\n'));
        }
    }
}
