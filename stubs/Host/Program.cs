// The phone's host program: reads commands from standard input and prints the shown page after each.
using System;
using System.IO;

namespace Solmeza.Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string data = Environment.GetEnvironmentVariable("SOLMEZA_DATA");
            if (string.IsNullOrEmpty(data))
            {
                data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Solmeza");
            }
            using (var session = HostSession.Start(data))
            {
                Console.Write(session.Show());
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#", StringComparison.Ordinal))
                    {
                        continue;
                    }
                    Console.WriteLine("> " + line.Trim());
                    Console.Write(session.Run(line));
                    if (line.Trim().Equals("quit", StringComparison.OrdinalIgnoreCase))
                    {
                        return 0;
                    }
                }
                session.Run("quit");
            }
            return 0;
        }
    }
}
