using System;

/// <summary>
/// The start: builds the scene and reads commands, one a line, until quit or the end of input.
/// Usage: Player [--save FILE] (the save file; save.txt in the current folder by default).
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        int at = Array.IndexOf(args, "--save");
        Player player = new Player(at >= 0 && at + 1 < args.Length ? args[at + 1] : "save.txt");
        string line;
        while ((line = Console.ReadLine()) != null && player.Run(line))
        {
        }
    }
}
