using System;

namespace Play
{
    /// <summary>
    /// Starts the game in the text host and reads commands, one a line, from standard input.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            var host = new Host();
            Console.Write(host.Screen());
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                Console.Write(host.Execute(line));
            }
        }
    }
}
