using System;

// The start: plays Unity's part for the game's scripts.
public static class Program
{
    public static int Main(string[] args)
    {
        Console.WriteLine("No scene is built yet: the engine stand-in is not there.");
        return 0;
    }
}
