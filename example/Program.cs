// The start: runs the game headless from its first scene, with the engine's part done by Game.
using System;
using System.Globalization;
using System.IO;

namespace Example
{
    public static class Program
    {
        /// <summary>Usage: [--data folder] [--seconds n]. The folder is the persistent data path (default: a new temporary one).</summary>
        public static int Main(string[] args)
        {
            string data = null;
            float seconds = float.PositiveInfinity;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--data") data = args[i + 1];
                else if (args[i] == "--seconds") seconds = float.Parse(args[i + 1], CultureInfo.InvariantCulture);
                else
                {
                    System.Console.Error.WriteLine("Usage: Example [--data folder] [--seconds n]");
                    return 2;
                }
            }
            data ??= Directory.CreateTempSubdirectory("synevo-").FullName;
            System.Console.WriteLine("Persistent data: " + data);
            using (Game game = Game.Start(data))
            {
                game.Run(seconds);
                System.Console.WriteLine(game.Describe());
            }
            return 0;
        }
    }
}
