using System;
using UnityEngine;

namespace GameHost
{
    /// <summary>The start: loads Main, then turns each typed line into input until quit or the end of input.</summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            Boot.Start();
            UnityEngine.Random.InitState(System.Random.Shared.Next()); // the engine seeds Random anew on each launch
            Engine.Step(); // the first frame: Start runs and the menu is on screen
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim() == "quit")
                    break;
                string result = Commands.Run(line);
                if (!string.IsNullOrEmpty(result))
                    Console.WriteLine(result);
                if (Engine.QuitRequested)
                    break;
            }
        }
    }
}
