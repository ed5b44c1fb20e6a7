using System;

namespace Example
{
    /// <summary>Starts the game at its title and plays it by the commands typed on the standard input.</summary>
    public static class Program
    {
        public static void Main()
        {
            new Commands(Console.Out).Run(Console.In);
        }
    }
}
