/*
 * Starts the player and runs each input line as a Host command until input or the player ends.
 */
using System;

public static class Program
{
    public static int Main(string[] args)
    {
        Host.Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!Host.Execute(line)) break;
        }
        return 0;
    }
}
