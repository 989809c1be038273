// Stands in for the phone platform: starts the app on a data folder and reads typed lines until
// the last page is closed or the input ends.
using System;
using System.IO;
using Citable.Core;

namespace ConsolePlatform
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string dataFolder = args.Length > 0
                ? args[0]
                : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), Constants.APP_NAME);
            var terminal = new Terminal(new Setup(dataFolder, Console.Out), Console.Out);
            while (true)
            {
                terminal.PrintScreen();
                Console.Write("> ");
                string line = Console.ReadLine();
                if (line == null)
                {
                    Console.WriteLine();
                    break;
                }
                if (Console.IsInputRedirected)
                    Console.WriteLine(line);
                if (!terminal.Execute(line))
                    break;
            }
        }
    }
}
