using System;

/// <summary>
/// dotnet run --project host -- [--prefs FILE]: plays the game from typed commands, one a line,
/// printing the view after each, until quit or the end of the input.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        string prefs = "game.prefs";
        for (int i = 0; i < args.Length - 1; i++)
        {
            if (args[i] == "--prefs")
            {
                prefs = args[i + 1];
            }
        }
        Session session = new Session(prefs);
        Console.Write(session.View());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0)
            {
                continue;
            }
            Console.WriteLine("> " + line.Trim());
            Console.Write(session.Run(line));
            if (session.Quit)
            {
                break;
            }
        }
    }
}
