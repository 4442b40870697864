// The start: plays the engine's part for the game's scripts. It loads the menu, then reads one
// command a line from standard input (see Commands.Help) until quit, Application.Quit() or the end
// of input.
using System;
using System.IO;

namespace Play
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string data = args.Length > 0 ? args[0]
                : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".ballgame");
            Game.Start(data);
            var commands = new Commands(Console.Out);
            Console.WriteLine("ready: " + Commands.Help);
            string line;
            while ((line = Console.ReadLine()) != null && commands.Execute(line)) { }
        }
    }
}
