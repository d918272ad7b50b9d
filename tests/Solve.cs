using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>How a player solves each clue panel from its hint, with the start command's commands.</summary>
static partial class Play
{
    /// <summary>A level whose panel wraps the answer and opens the linked panel, joined as ClueManager joins them.</summary>
    public static object Clue(string panel, string answer, string linked)
    {
        Level();
        var cluePanel = Program.Find(panel).GetComponent<CluePanel>();
        var hint = cluePanel.Init(Program.Find(linked).GetComponent<CluePanel>(), answer);
        SingletonMonobehaviour<PanelManager>.Instance.Ticker.Init(cluePanel, hint);
        return hint;
    }

    /// <summary>Turns the dial to the hinted frequency (the hint may give a range around it) and analyzes it.</summary>
    public static void Radio(string hint)
    {
        int frequency = Frequency(hint);
        // With the mouse at 5 the dial moves the frequency one hertz a frame.
        Do("slide Radio/Frequency 0", "press Radio/Dial", "axis Mouse X 5", "wait " + Seconds(frequency * 0.02), "release", "axis Mouse X 0");
        Analyze();
    }

    /// <summary>The hinted frequency: a range's upper end is one above it.</summary>
    public static int Frequency(string hint)
    {
        var numbers = Regex.Matches(hint, @"\d+").Select(m => int.Parse(m.Value)).ToArray();
        return numbers.Length > 1 ? numbers[1] - 1 : numbers[0];
    }

    public static void Analyze() => Do("press Radio/Analyze", "wait 1.1", "release");

    public static void Login(string username, string password)
    {
        if (Shown("Login/LogOut")) Do("click Login/LogOut");
        Do("click Login/Username", "type " + username, "key Tab", "type " + password, "click Login/LogIn");
    }

    public static void Colors(string hint)
    {
        Do("click Colors/Reset");
        foreach (char c in hint.Substring("sequence: ".Length)) Do("click Colors/" + new[] { "Red", "Green", "Blue", "Yellow" }.First(n => n[0] == c));
    }

    /// <summary>Generates until the hinted token comes up, which ten misses in a row make sure of.</summary>
    public static void RandomNumber(string hint)
    {
        for (int i = 0; i < 100 && Text("RandomNumber/Token") != hint.Substring("TOKEN ".Length); i++) Do("click RandomNumber/Generate");
    }

    /// <summary>Sets the three angles, then presses the radar as the scanner passes each ping.</summary>
    public static void Triangulation(params string[] hint)
    {
        var angles = hint.Select(h => int.Parse(h.Substring(5))).ToArray();
        for (int i = 0; i < 3; i++) Do($"slide Triangulation/T{i + 1} {angles[i]}");
        var left = angles.Distinct().ToList();
        while (left.Count > 0)
        {
            float scanner = Rotation("Triangulation/Scanner");
            int next = left.OrderBy(a => Ahead(scanner, a)).First();
            Sweep(next);
            Do("click Triangulation/Radar");
            left.RemoveAll(a => Math.Abs(Mathf.DeltaAngle(a, next)) < 5);
        }
    }

    /// <summary>How far the scanner turns to reach the angle, a ping just passed counting as reached.</summary>
    static float Ahead(float scanner, float angle) => (angle - scanner + 3 + 720) % 360 - 3;

    /// <summary>Waits until the scanner, turning 40° a second, points at the angle.</summary>
    public static void Sweep(float angle) => Do("wait " + Seconds(Math.Max(0, Ahead(Rotation("Triangulation/Scanner"), angle)) / 40));

    /// <summary>Tries each reading of the hint's masked bits until the check finds the file.</summary>
    public static void Switches(string hint)
    {
        string bits = Regex.Match(hint, "<mspace=7>(.*)</mspace>").Groups[1].Value;
        int masked = bits.Count(b => b == '?');
        for (int guess = 0; guess < 1 << masked; guess++)
        {
            int m = 0;
            SetSwitches(new string(bits.Select(b => b != '?' ? b : (guess >> m++ & 1) == 1 ? '1' : '0').ToArray()));
            if (Do("click Switches/Check") == "" && Text("Switches/Output").StartsWith("RELEVANT")) return;
        }
    }

    /// <summary>Flips each switch whose graphic (white when on) differs from the wanted bit.</summary>
    public static void SetSwitches(string bits)
    {
        for (int i = 0; i < bits.Length; i++)
            if (Line($"Switches/Switch{i + 1}/Graphic").Contains("#FFFFFF") != (bits[i] == '1')) Do($"click Switches/Switch{i + 1}");
    }

    /// <summary>Solves whichever panel the hint is for, told by its form, and reads the part it shows.</summary>
    public static string Decode(string[] hints)
    {
        string hint = hints[0];
        if (hint.StartsWith("TOKEN ")) { RandomNumber(hint); return Text("RandomNumber/Output/Text").Substring("Match Found! ".Length); }
        if (hint.StartsWith("sequence: ")) { Colors(hint); return Text("Colors/Output"); }
        if (hint.StartsWith("<mspace=7>")) { Switches(hint); return Text("Switches/Output").Substring("RELEVANT INFORMATION FOUND: ".Length); }
        if (hint.StartsWith("user")) { Login(hints[0], hints[1]); return Text("Login/SecretInfo"); }
        if (hint.StartsWith("T1 = ")) { Triangulation(hints); return Text("Triangulation/Output/Text"); }
        Radio(hint);
        return Regex.Match(Text("Radio/Output/Text"), "FOUND: (.*)").Groups[1].Value;
    }
}
