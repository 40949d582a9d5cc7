using System;

// dotnet run --project host [-- <Scene>]: starts a scene and reads the player's commands, one a line
public static class Program
{
    public static int Main(string[] args)
    {
        Host.Start(args.Length > 0 ? args[0] : "Title", Console.WriteLine);
        string line;
        while (!Host.quit && (line = Console.ReadLine()) != null)
        {
            Host.Run(line);
        }
        return 0;
    }
}
