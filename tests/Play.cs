using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the game as a person would, on a fresh phone (an empty working folder).</summary>
public static class Play
{
    private static StringWriter log = new StringWriter();

    public static string Log { get { return log.ToString(); } }

    public static void NewPhone()
    {
        string dir = Path.Combine(Path.GetTempPath(), "program-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Directory.SetCurrentDirectory(dir);
    }

    /// <summary>Starts the game (as a new process would) and lets it reach the menu.</summary>
    public static void Start(bool facebook = false)
    {
        log = new StringWriter();
        Console.SetOut(log);
        Host.Start(facebook);
        Do("wait 3");
    }

    public static string Do(params string[] lines)
    {
        string said = "";
        foreach (string line in lines) said = Host.Command(line);
        return said;
    }

    public static string Show() { return Host.Show(); }
}
