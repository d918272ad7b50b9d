/*
 * Checks the start and the main menu buttons through Play, and once through Program.Main fed a
 * script on standard input. The assembly attribute makes xUnit run the tests one at a time,
 * because every test class shares the static Engine, the singletons and the console.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Jobs 1 to 6: the start and the main menu.</summary>
public class MenuTests
{
    /// <summary>
    /// The manager singleton whose mode flags the menu buttons set.
    /// </summary>
    static GameManager Game => SingletonMonobehaviour<GameManager>.Instance;

    [Fact]
    public void TheStartLoadsTheMainMenu()
    {
        Play.Start();
        Assert.Equal((int)SceneIndices.MainMenu, Engine.ActiveScene);
        Assert.NotNull(Play.Line("Menu/EntryLevel"));
    }

    [Fact]
    public void EntryLevelStartsFromTheBeginningWithEveryPartPlain()
    {
        Play.Level();
        Assert.True(Game.startFromBeginning);
        Assert.False(Game.lowStressMode);
        Assert.Equal((int)SceneIndices.EntryLevel, Engine.ActiveScene);
        Assert.Contains("Missions:\t\t0", Play.Text("Chances/Record"));
        var hints = Play.Hints();
        Assert.Matches(@"^SECTOR_[A-Z]\d\d$", hints[0]);
        Assert.Matches(@"^S-\d{3}-\d{3}$", hints[1]);
        Assert.Matches(@"^<lat:\d+°//long:\d+°//alt:\d+km>$", hints[3]);
    }

    [Fact]
    public void SeniorLevelStartsPastTheIntroLevelsWithATimer()
    {
        Play.Level("SeniorLevel");
        Assert.False(Game.startFromBeginning);
        Assert.Contains("Missions:\t\t3", Play.Text("Chances/Record"));
        Assert.StartsWith("Time Until ", Play.Text("Timer/Calamity"));
        // A budget of 3 draws the location 1 or 2 layers, the sector 1, the system and planet none.
        var hints = Play.Hints();
        Assert.Contains(hints, h => System.Text.RegularExpressions.Regex.IsMatch(h, @"^S-\d{3}-\d{3}$"));
        Assert.DoesNotContain(hints, h => h.StartsWith("SECTOR_") || h.StartsWith("<lat:"));
        // Contains with a predicate passes when at least one of these clue panels is shown, not
        // all of them.
        Assert.Contains(new[] { "Radio", "Login", "Colors", "RandomNumber", "Triangulation", "Switches" }, Play.Shown);
    }

    [Fact]
    public void LowStressStartsFromTheBeginningWithoutATimer()
    {
        Play.Level("LowStress");
        Assert.True(Game.lowStressMode);
        Assert.True(Game.startFromBeginning);
        Assert.Contains("Missions:\t\t0", Play.Text("Chances/Record"));
        Assert.False(Play.Shown("Timer"));
    }

    [Fact]
    public void QuitEndsTheProgram()
    {
        var output = new StringWriter();
        // The script clicks Quit and then asks for a dump, and that dump must print no canvas.
        Console.SetIn(new StringReader("click Menu/Quit\nshow\n"));
        Console.SetOut(output);
        // Points the data path at the temp folder so that nothing is saved in the working folder.
        Engine.DataPath = Path.GetTempPath();
        Program.Main();
        // Restores the real standard output with auto-flush so that later output is not caught in
        // the discarded writer.
        Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
        Assert.True(Engine.QuitRequested);
        Assert.DoesNotContain("== canvas", output.ToString());
    }

    [Fact]
    public void MoreGamesOpensBothAddresses()
    {
        Play.Start();
        var output = new StringWriter();
        Console.SetOut(output);
        Play.Do("click Menu/MoreGames");
        Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
        // Splitting on the marker gives one more piece than there are markers, so 3 pieces means
        // the browser was opened twice.
        Assert.Equal(2, output.ToString().Split("[browser] https://").Length - 1);
    }
}
