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
            string output;
            try { output = GamePlayer.Execute(line); }
            catch (Exception e) { output = "Bad command: " + e.Message; }
            if (output.Length > 0) Console.WriteLine(output.TrimEnd('\n'));
        }
    }
}
