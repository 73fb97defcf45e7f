using System;
using System.Globalization;
using UnityEngine;

namespace Adv5.Start
{
    /// <summary>
    /// Starts the game as Unity would and runs the player loop for the game seconds given (10 by
    /// default); the log goes to the console.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 10f;
            Console.WriteLine("Adv5: persistent data in " + Application.persistentDataPath + ", data in " + Application.DataRoot);
            GameStart.Boot();
            EngineLoop.Run(seconds);
            Console.WriteLine("Adv5: ran " + Time.frameCount + " frames, " + Time.time.ToString("F1", CultureInfo.InvariantCulture) + " game seconds");
            return 0;
        }
    }
}
