/*
 * Checks each clue panel through Play.Clue, which is given the panel, the answer to hide and the
 * panel to link, and returns the hint the player would see: a string, or an array for Login and
 * Triangulation. Most tests first try a wrong input, then solve the panel from the hint with a
 * Play helper and check that the answer appears and the linked panel opens.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>Jobs 9 to 14: each clue panel, wrapping an answer and linked to the panel it opens.</summary>
public class PanelTests
{
    /// <summary>
    /// The text that each panel must reveal once it is solved.
    /// </summary>
    const string Answer = "SECTOR_Q42";

    [Fact]
    public void TheRadioTunedToTheHintedFrequencyFindsTheBroadcastAndOpensTheLinkedPanel()
    {
        string hint = (string)Play.Clue("Radio", Answer, "Switches");
        // Frequency 69 is tried as the wrong one only when the hint points elsewhere.
        if (Play.Frequency(hint) != 69)
        {
            Play.Do("slide Radio/Frequency 69");
            Play.Analyze();
            Assert.Equal("... nice... but wrong frequency sorry.", Play.Text("Radio/Output/Text"));
        }
        Assert.False(Play.Shown("Switches"));
        Play.Radio(hint);
        Assert.Contains($"[slider {Play.Frequency(hint)}]", Play.Line("Radio/Frequency"));
        Assert.Equal($"{Play.Frequency(hint)}hz", Play.Text("Radio/Hz"));
        Assert.Equal("<size=120%>... ANOMOLOUS BROADCAST FOUND: " + Answer, Play.Text("Radio/Output/Text"));
        Assert.True(Play.Shown("Switches"));
    }

    [Fact]
    public void TheHintedLoginShowsTheSecretAndTheSameProfileEachTime()
    {
        var hint = (string[])Play.Clue("Login", Answer, "Switches");
        Play.Do("click Login/Username", "type " + hint[0], "click Login/LogIn");
        Assert.False(Play.Shown("Login/SecretInfo"));
        Play.Do("click Login/Username", "key Tab", "type " + hint[1], "click Login/LogIn");
        Assert.Equal(Answer, Play.Text("Login/SecretInfo"));
        string[] Profile() => new[] { "Name", "Age", "Species", "Job", "Home" }.Select(f => Play.Text("Login/" + f)).ToArray();
        var profile = Profile();
        Assert.All(profile, field => Assert.NotEqual("", field));
        Assert.True(Play.Shown("Switches"));
        Play.Do("click Login/LogOut");
        Assert.Contains("[input \"\"", Play.Line("Login/Username"));
        Play.Login(hint[0], hint[1]);
        Assert.Equal(profile, Profile());
    }

    [Fact]
    public void TheHintedColourSequenceShowsTheOutputOtherPressesAddFillerAndResetClears()
    {
        string hint = (string)Play.Clue("Colors", Answer, "Switches");
        // The character after "sequence: " is the initial of the first hinted colour, so pressing
        // a colour with another initial never starts the hinted sequence. For example, a hint
        // starting "sequence: R" picks Green.
        string other = new[] { "Red", "Green", "Blue", "Yellow" }.First(n => n[0] != hint["sequence: ".Length]);
        for (int i = 0; i < 12; i++) Play.Do("click Colors/" + other);
        // Twelve presses leave nine entries, so the sequence shows nine entries at most.
        Assert.Equal(9, Play.Do("show").Split('\n').Count(l => l.StartsWith("Colors/Window/Sequence/Entry")));
        Assert.NotEqual("", Play.Text("Colors/Output"));
        Play.Do("click Colors/Reset", "wait 0.02");
        Assert.Equal("", Play.Text("Colors/Output"));
        Assert.False(Play.Shown("Colors/Entry"));
        Play.Colors(hint);
        Assert.Equal(Answer, Play.Text("Colors/Output"));
        Assert.True(Play.Shown("Switches"));
    }

    [Fact]
    public void GenerateMatchesTheRegisteredTokenWithinElevenDraws()
    {
        string hint = (string)Play.Clue("RandomNumber", Answer, "Switches");
        // Allows up to eleven draws, and every draw that does not match must answer "No Match!".
        for (int i = 0; i < 11; i++)
        {
            Play.Do("click RandomNumber/Generate");
            if (Play.Text("RandomNumber/Output/Text").StartsWith("Match Found!")) break;
            Assert.Equal("No Match!", Play.Text("RandomNumber/Output/Text"));
        }
        Assert.Equal("Match Found! " + Answer, Play.Text("RandomNumber/Output/Text"));
        // The token shown is the hint without its "TOKEN " prefix.
        Assert.Equal(hint.Substring("TOKEN ".Length), Play.Text("RandomNumber/Token"));
        Assert.True(Play.Shown("Switches"));
    }

    [Fact]
    public void CatchingTheHintedAnglesShowsTheOutputWrongOnesFailAndAMissClearsTheCatches()
    {
        var hint = (string[])Play.Clue("Triangulation", Answer, "Switches");
        // Each hint is a five-character prefix and a three-digit angle, and the angle is turned 90
        // degrees modulo 360 with its three digits kept, so 300 becomes 030.
        var wrong = hint.Select(h => h.Substring(0, 5) + ((int.Parse(h.Substring(5)) + 90) % 360).ToString("000")).ToArray();
        Play.Triangulation(wrong);
        Assert.Equal("Triangulation failed! Bad Coordinates!", Play.Text("Triangulation/Output/Text"));
        Assert.Contains("#", Play.Line("Triangulation/Ping1/Star/Circle"));
        var angles = wrong.Select(w => int.Parse(w.Substring(5))).ToArray();
        // Orders the 72 angles from 0 to 355 in steps of five by their distance to the nearest
        // wrong angle, and sweeps to the last one, the farthest from every catch, so clicking the
        // radar there is a miss.
        Play.Sweep(Enumerable.Range(0, 72).Select(i => i * 5).OrderBy(a => angles.Min(p => Math.Abs(UnityEngine.Mathf.DeltaAngle(a, p)))).Last());
        Play.Do("click Triangulation/Radar");
        Assert.DoesNotContain("#", Play.Line("Triangulation/Ping1/Star/Circle"));
        Assert.False(Play.Shown("Switches"));
        Play.Triangulation(hint);
        Assert.Equal(Answer, Play.Text("Triangulation/Output/Text"));
        Assert.True(Play.Shown("Switches"));
    }

    [Fact]
    public void AnglesSnapToTheNearestFiveDegrees()
    {
        Play.Clue("Triangulation", Answer, "Switches");
        // Angles round to steps of five: 10.4 gives 10, 13 gives 15, and 12.5, which is 2.5 steps,
        // gives 10 because halves round to the even step.
        Play.Do("slide Triangulation/T1 10.4", "slide Triangulation/T2 12.5", "slide Triangulation/T3 13");
        Assert.Equal("T1 = 010°", Play.Text("Triangulation/T1Label"));
        Assert.Equal("T2 = 010°", Play.Text("Triangulation/T2Label"));
        Assert.Equal("T3 = 015°", Play.Text("Triangulation/T3Label"));
    }

    [Fact]
    public void TheHintedSwitchesFindTheFileAndAWrongSequenceAlwaysGetsTheSameReply()
    {
        string hint = (string)Play.Clue("Switches", Answer, "Radio");
        // The bits between the mspace tags, where '?' marks a position the hint does not give.
        string bits = Regex.Match(hint, "<mspace=7>(.*)</mspace>").Groups[1].Value;
        int known = bits.IndexOfAny(new[] { '0', '1' });
        // Flips the first known bit ('0' + '1' - b swaps 0 and 1) and sets every unknown to 0, so
        // the sequence is surely wrong: "1?0" becomes "000".
        Play.SetSwitches(new string(bits.Select((b, i) => i == known ? (char)('0' + '1' - b) : b == '?' ? '0' : b).ToArray()));
        Play.Do("click Switches/Check");
        string reply = Play.Text("Switches/Output");
        Assert.Matches("^(No file found at address!|Irrelevant File Found: .+)$", reply);
        // A second check of the same wrong sequence must give the same reply.
        Play.Do("click Switches/Check");
        Assert.Equal(reply, Play.Text("Switches/Output"));
        Assert.False(Play.Shown("Radio"));
        Play.Switches(hint);
        Assert.Equal("RELEVANT INFORMATION FOUND: " + Answer, Play.Text("Switches/Output"));
        Assert.True(Play.Shown("Radio"));
    }
}
