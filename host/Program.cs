using System;

/// <summary>Starts the game and reads the host's commands from standard input, one a line.</summary>
public static class Program
{
    public static int Main(string[] args)
    {
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        GameHost host = new GameHost(true, Console.Out);
        host.Start();
        string line;
        while ((line = Console.ReadLine()) != null) {
            try {
                if (!host.Execute(line)) {
                    break;
                }
            } catch (Exception e) {
                Console.Out.WriteLine("command failed: " + e.Message);
            }
        }
        host.Quit();
        return 0;
    }
}
