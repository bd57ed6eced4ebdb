// Starts the game as the engine would: loads scene 0, then takes one command a line until the input ends.
using System;

public static class Program
{
    public static void Main()
    {
        Scenes.Start();
        string line;
        while ((line = Console.ReadLine()) != null) Commands.Run(line);
    }
}
