using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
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
        Assert.DoesNotContain("Exception:", Log);
        return said;
    }

    public static string Show() { return Host.Show(); }

    /// <summary>A new phone, the game started and the given game opened from the menu.</summary>
    public static void Open(string game)
    {
        NewPhone();
        Start();
        Do("click " + game, "wait 1");
    }

    public static float Balance { get { return Player.Instance.Balance; } }

    /// <summary>The slot reels as show reads them: the rows of five tiles, top to bottom.</summary>
    public static List<List<Symbol>> Grid()
    {
        var rows = Show().Split('\n').Select(l => l.Replace("*", "").Split("  "))
            .Where(r => r.Length == 5 && r.All(t => Regex.IsMatch(t, "^s[0-9]+$"))).ToList();
        return Enumerable.Range(0, 5).Select(col => rows.Select(r => SymbolMap.GetMap(0).Keys.First(k => k.ImageFile == r[col])).ToList()).ToList();
    }
}
