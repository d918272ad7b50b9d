/*
 * Drives a level through Play's command strings (click, wait, press, release, key, show) and
 * checks its panels by reading their texts and the canvas dump that "show" returns. Tests open a
 * level with Play.Level, or by clicking a menu entry after Play.Start, and share two helpers: Win,
 * which dispatches the plain hints, and ClueData, which reads answers from the clue manager when
 * the hints are encoded. High scores are checked through the PlayerPrefs.txt file under
 * Play.DataPath.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>Jobs 7, 8, 16 to 19 and 23: the level, its runs, dispatches, timer, pause and high scores.</summary>
public class LevelTests
{
    /// <summary>
    /// Canvases that must be listed in the dump right after the entry level opens.
    /// </summary>
    static readonly string[] StartingPanels = { "Ticker", "Map", "Notes", "Chances" };
    /// <summary>
    /// Canvases that must exist in the scene but must not be listed in the dump at the start.
    /// </summary>
    static readonly string[] HiddenPanels = { "Timer", "GameOver", "Success", "NetWorth", "Radio", "Login", "Colors", "RandomNumber", "Triangulation", "Switches" };

    /// <summary>
    /// Dispatches the first four hints as sector, system, planet and location, which wins only on a
    /// run whose hints are those plain answers, such as the first run of the entry level.
    /// </summary>
    static void Win()
    {
        var hints = Play.Hints();
        Play.Dispatch(hints[0], hints[1], hints[2], hints[3]);
    }

    /// <summary>
    /// Reads the true answer from the clue manager, for runs where the hints are hidden behind
    /// panels or no longer matter.
    /// </summary>
    static string ClueData(Clue.ClueType type) => SingletonMonobehaviour<ClueManager>.Instance.GetClueData(type);

    [Fact]
    public void TheLevelSpawnsEveryPanelAndShowsTheStartingOnesWithTheTickerOnTop()
    {
        Play.Start();
        string screen = Play.Do("click Menu/EntryLevel", "wait 0.1", "show");
        foreach (var panel in StartingPanels) Assert.Contains("== canvas " + panel + " ", screen);
        foreach (var panel in HiddenPanels)
        {
            Assert.NotNull(Program.Find(panel));
            Assert.DoesNotContain("== canvas " + panel + " ", screen);
        }
        Assert.Matches(@"Welcome valued employee #\d{4}!", Play.Line("Notes/Text"));
        // The last canvas line in the dump is taken as the one drawn on top.
        Assert.StartsWith("== canvas Ticker ", screen.Split('\n').Last(line => line.StartsWith("== canvas")));
    }

    [Fact]
    public void TheSecondIntroRunHidesTheSectorAndLocationBehindPanelsThatDecodeThem()
    {
        Play.Level();
        Win();
        Play.Do("click Success/Continue", "wait 2.6");
        var hints = Play.Hints().ToList();
        // The system hint is the one in S-ddd-ddd form. The hints before it decode to the sector,
        // and the hints after the planet at system+1 decode to the location: for hints [a, b,
        // S-123-456, planet, c, d], a and b give the sector and c and d give the location.
        int system = hints.FindIndex(h => Regex.IsMatch(h, @"^S-\d{3}-\d{3}$"));
        Assert.DoesNotContain(hints, h => h.StartsWith("SECTOR_") || h.StartsWith("<lat:"));
        Assert.False(Play.Shown("Timer"));
        string sector = Play.Decode(hints.Take(system).ToArray());
        string location = Play.Decode(hints.Skip(system + 2).ToArray());
        Play.Dispatch(sector, hints[system], hints[system + 1], location);
        Assert.StartsWith("Rescue Successful!", Play.Text("Success/Report"));
    }

    [Fact]
    public void ARightDispatchPaysTheRescueAndContinueStartsTheNextRun()
    {
        Play.Level();
        var first = Play.Hints();
        Win();
        string report = Play.Text("Success/Report");
        Assert.StartsWith("Rescue Successful!", report);
        string rescued = Regex.Match(report, @"Employees Rescued: (\d+)").Groups[1].Value;
        string payout = Regex.Match(report, @"Total Payout: \$(\d+)").Groups[1].Value;
        Play.Do("click Success/Continue", "wait 1.1");
        Assert.False(Play.Shown("Success"));
        Assert.Equal("$" + payout, Play.Text("NetWorth/Money"));
        Play.Do("wait 2");
        // The "\\n" in the expected text is a literal backslash and n inside the record text, not
        // a newline, while the tabs are real tab characters.
        Assert.Contains("Lives Saved:\t\t" + rescued + "\\nMissions:\t\t1", Play.Text("Chances/Record"));
        Assert.NotEqual(first, Play.Hints());
    }

    [Fact]
    public void TheThirdWrongDispatchLocksThePanelsInAGameOverThatRetriesOrQuits()
    {
        Play.Level();
        Play.Lose(1);
        Assert.Contains("Penalties:\t\t<color=red>1/3", Play.Text("Chances/Record"));
        Assert.Contains("#FF0000", Play.Line("Chances/Window"));
        // Two more wrong dispatches bring the penalties from 1/3 to 3/3, which opens the game
        // over.
        Play.Do("click Map/Dispatch", "click Map/Dispatch");
        Assert.True(Play.Shown("GameOver"));
        Assert.Contains("3/3", Play.Text("Chances/Record"));
        string order = Play.Do("show").Split('\n').Last(l => l.StartsWith("== "));
        var position = Play.Position("Map/Window");
        // Trying to drag the Map window by its header must change neither the canvas order nor the
        // window's position while the game over is up.
        Play.Do("press Map/Header", "mouse 0 0", "wait 0.1", "release");
        Assert.Equal(order, Play.Do("show").Split('\n').Last(l => l.StartsWith("== ")));
        Assert.Equal(position, Play.Position("Map/Window"));

        Play.Do("click GameOver/Retry", "wait 3");
        Assert.False(Play.Shown("GameOver"));
        Assert.Contains("Penalties:\t\t0/3", Play.Text("Chances/Record"));
        Play.Lose();
        Play.Do("click GameOver/Quit", "wait 0.1");
        Assert.Equal((int)SceneIndices.MainMenu, Engine.ActiveScene);
    }

    [Fact]
    public void ATimerRunOutIsAPenaltyAndTheRunsWinPaysAssetsOnly()
    {
        Play.Level("SeniorLevel");
        string time = Play.Text("Timer/Time");
        Play.Do("wait 1");
        Assert.NotEqual(time, Play.Text("Timer/Time"));
        // Waits at most 60 × 10 = 600 seconds of game time, stopping as soon as the timer reads
        // 00:00.00.
        for (int i = 0; i < 60 && Play.Text("Timer/Time") != "00:00.00"; i++) Play.Do("wait 10");
        Assert.Contains("Penalties:\t\t<color=red>1/3", Play.Text("Chances/Record"));
        // Even the true answers give only the "Lives Lost" report once the timer has run out.
        Play.Dispatch(ClueData(Clue.ClueType.Sector), ClueData(Clue.ClueType.System), ClueData(Clue.ClueType.Planet), ClueData(Clue.ClueType.Location));
        Assert.StartsWith("<color=red>Lives Lost!</color>\\n<size=40%>Only Assets Recovered", Play.Text("Success/Report"));
    }

    [Fact]
    public void EscapePausesGameTimeUntilResumedAndThePauseMenuRestartsLeavesOrQuits()
    {
        Play.Level("SeniorLevel");
        Play.Do("key Escape");
        string time = Play.Text("Timer/Time");
        // The timer stays frozen while paused, and the 1.5 seconds spent paused show up as the
        // pause menu's time wasted.
        Play.Do("wait 1.5");
        Assert.Equal(time, Play.Text("Timer/Time"));
        string missions = Regex.Match(Play.Text("Chances/Record"), @"Missions:\t\t(\d+)").Groups[1].Value;
        // The pause menu's record has three tabs after Missions, where the Chances panel has two.
        Assert.StartsWith("CURRENT TRACK RECORD:\\n<size=75%>Lives Saved:\t\t0\\nMissions:\t\t\t" + missions + "\\n", Play.Text("Pause/TrackRecord"));
        Assert.StartsWith("Inspirational Quote: ", Play.Text("Pause/Quote"));
        Assert.StartsWith("00:01.5", Play.Text("Pause/TimeWasted"));
        // A second Escape resumes, and the timer moves again within half a second.
        Play.Do("key Escape", "wait 0.5");
        Assert.False(Play.Shown("Pause"));
        Assert.NotEqual(time, Play.Text("Timer/Time"));

        Play.Do("key Escape", "click Pause/Resume");
        Assert.False(Play.Shown("Pause"));
        Play.Do("key Escape", "click Pause/Restart", "wait 0.1");
        Assert.False(PauseManager.IsPaused);
        Assert.False(Play.Shown("Timer"));
        Play.Do("key Escape", "click Pause/MainMenu", "wait 0.1");
        Assert.Equal((int)SceneIndices.MainMenu, Engine.ActiveScene);
        Play.Do("click Menu/EntryLevel", "wait 0.1", "key Escape", "click Pause/Quit");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void AGameOverKeepsOnlyHigherScoresAcrossStartsAndNoneInLowStress()
    {
        Play.Level();
        Win();
        string report = Play.Text("Success/Report");
        Play.Do("click Success/Continue", "wait 3");
        Play.Lose();
        string prefs = Path.Combine(Play.DataPath, "PlayerPrefs.txt");
        // The lines are sorted so that the comparison does not depend on the order in which the
        // keys were written.
        var kept = File.ReadAllLines(prefs).OrderBy(l => l).ToArray();
        Assert.Equal(new[]
        {
            "Money=" + Regex.Match(report, @"Total Payout: \$(\d+)").Groups[1].Value,
            "People=" + Regex.Match(report, @"Employees Rescued: (\d+)").Groups[1].Value,
            "Runs=1"
        }, kept);

        // Starting again with the data kept and losing with no rescues must leave the saved scores
        // as they were, because they are not higher.
        Play.Start(keepData: true);
        Play.Do("click Menu/EntryLevel", "wait 3");
        Play.Lose();
        Assert.Equal(kept, File.ReadAllLines(prefs).OrderBy(l => l));

        Play.Level("LowStress");
        Win();
        Play.Do("click Success/Continue", "wait 3");
        Play.Lose();
        // A low-stress run writes no score file, even after a win and a game over.
        Assert.False(File.Exists(Path.Combine(Play.DataPath, "PlayerPrefs.txt")));
    }
}
