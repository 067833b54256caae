// Starts the game as Unity would and runs a script of touches: dotnet run --project example -- SCRIPT
using System;
using System.IO;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string script = args.Length > 0 ? args[0] : "start.txt";
            string scripts = Path.Combine(AppContext.BaseDirectory, "scripts");
            string path = new[] { script, Path.Combine(scripts, script), Path.Combine(scripts, script + ".txt") }.FirstOrDefaultFile();
            if (path == null)
            {
                Console.Error.WriteLine("no script " + script + " here or in " + scripts);
                return 1;
            }
            string data = Path.Combine(Path.GetTempPath(), "hairsalon2-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Directory.CreateDirectory(data);
            Console.WriteLine("script: " + path);
            Console.WriteLine("data folder: " + data);
            new GameHost(data, Console.Out).Run(File.ReadAllLines(path));
            return 0;
        }

        static string FirstOrDefaultFile(this string[] paths) => Array.Find(paths, File.Exists);
    }
}
