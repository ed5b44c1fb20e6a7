using System;

namespace Example
{
    /// <summary>Starts the game at its title and plays it by the commands typed on the standard input.</summary>
    public static class Program
    {
        /// <summary>--no-gyro: the phone has no gyro sensor.</summary>
        public static void Main(string[] args)
        {
            if (Array.IndexOf(args, "--no-gyro") >= 0) UnityEngine.AndroidJavaObject.DeviceSensors.Clear();
            new Commands(Console.Out).Run(Console.In);
        }
    }
}
