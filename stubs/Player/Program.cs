// Stands in for the host program: reads commands from standard input, one a line.
using System;
using UnityEngine;

namespace Player
{
    public static class Program
    {
        public static void Main()
        {
            var host = new Host();
            host.Start();
            Console.WriteLine("ready");
            string line;
            while (!Application.QuitRequested && (line = Console.ReadLine()) != null)
            {
                if (line.Trim() == "quit") break;
                Console.Write(host.Execute(line));
            }
        }
    }
}
