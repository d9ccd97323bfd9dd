// Stand-in for Windows Explorer: prints the folder it was asked to open and what it holds.
using System;
using System.IO;

namespace Explorer
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            string folder = string.Join(" ", args).Trim('"');
            Console.WriteLine($"explorer: {folder}");
            foreach (var entry in Directory.GetFileSystemEntries(folder))
                Console.WriteLine($"  {Path.GetFileName(entry)}");
        }
    }
}
