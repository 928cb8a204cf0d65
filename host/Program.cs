using System;

/// <summary>
/// The start: `dotnet run --project host -- [WIDTH HEIGHT]` builds the scene for that screen size
/// (default 1024 x 768) and reads one command a line until quit, end of input or Application.Quit().
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        GameHost host = new GameHost(args.Length > 1 ? int.Parse(args[0]) : 1024, args.Length > 1 ? int.Parse(args[1]) : 768);
        string line;
        while ((line = Console.ReadLine()) != null && host.Execute(line)) { }
    }
}
