using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Plays the game as a player does: the start command's own commands, reading the text screen.
/// </summary>
static partial class Play
{
    public static string DataPath;

    /// <summary>A fresh start with its own persistent data folder, unless a later start keeps it.</summary>
    public static void Start(bool keepData = false)
    {
        if (!keepData) DataPath = Directory.CreateTempSubdirectory("dispatch").FullName;
        Engine.DataPath = DataPath;
        Program.Start();
    }

    public static void Level(string button = "EntryLevel")
    {
        Start();
        Do("click Menu/" + button, "wait 3");
    }

    public static string Do(params string[] commands) => string.Concat(commands.Select(Program.Run));

    /// <summary>The screen's line for the object at the path, or null when it is not on screen.</summary>
    public static string Line(string path)
    {
        var go = Program.Find(path);
        if (go == null) return null;
        string full = Program.Path(go);
        return Do("show").Split('\n').FirstOrDefault(l => l == full || l.StartsWith(full + " "));
    }

    public static string Text(string path) => Regex.Match(Line(path) ?? "", "^[^\"]*\"(.*)\"").Groups[1].Value;

    public static bool Shown(string panel) => Line(panel) != null;

    /// <summary>The highlighted hints in the ticker.</summary>
    public static string[] Hints() => Regex.Matches(Text("Ticker/Text"), "<color=#fAf>(.*?)</color>").Select(m => m.Groups[1].Value).ToArray();

    public static Vector2 Position(string path)
    {
        var m = Regex.Match(Line(path), @"@\((-?[\d.]+), (-?[\d.]+)\)");
        return m.Success ? new Vector2(float.Parse(m.Groups[1].Value), float.Parse(m.Groups[2].Value)) : Vector2.zero;
    }

    public static float Rotation(string path)
    {
        var m = Regex.Match(Line(path), @" rot (-?[\d.]+)");
        return m.Success ? float.Parse(m.Groups[1].Value) : 0;
    }

    static string Seconds(double seconds) => seconds.ToString("0.00");

    /// <summary>Types the sector's code into the map, which shows that sector's systems.</summary>
    public static void EnterSector(string sector)
    {
        Do("click Map/Header", "click Map/Code");
        foreach (char _ in Regex.Match(Line("Map/Code"), "\\[input \"(.*?)\"").Groups[1].Value) Do("key Backspace");
        Do("type " + sector.Substring("SECTOR_".Length), "key Return");
    }

    /// <summary>Steers the ship to the system shown with that name: turn to face it, then thrust.</summary>
    public static void FlyTo(string system)
    {
        string slot = Enumerable.Range(1, 4).Select(i => "Map/System" + i).First(s => Text(s + "/Label") == system);
        var target = Position(slot);
        for (int i = 0; i < 40; i++)
        {
            var ship = Position("Map/Ship");
            var way = target - ship;
            if (way.magnitude < 2.5f) return;
            float turn = Mathf.DeltaAngle(Rotation("Map/Ship"), (float)(Math.Atan2(-way.x, way.y) * 180 / Math.PI));
            if (Math.Abs(turn) > 3)
            {
                // Turning tops out at 90°/s after a short ramp, which a short press never leaves.
                double hold = Math.Abs(turn) >= 11 ? Math.Abs(turn) / 90 : Math.Sqrt(Math.Abs(turn) / 720);
                Do("press Map/" + (turn > 0 ? "TurnLeft" : "TurnRight"), "wait " + Seconds(hold), "release", "wait 0.3");
                continue;
            }
            double thrust = way.magnitude >= 10 ? way.magnitude / 20 : Math.Sqrt(way.magnitude / 40);
            Do("press Map/Accelerate", "wait " + Seconds(thrust), "release", "wait 0.6");
        }
    }

    /// <summary>
    /// Holds a dial with the mouse moving until its shown ten is the one wanted: a hold of n frames
    /// at 0.4 moves it 0.024·n·(n+1). A long way stops a ten short, then steps of about 3 close in,
    /// so the dial never skips the wanted ten nor wraps below 0.
    /// </summary>
    public static void Dial(string dial, int value)
    {
        for (int i = 0; i < 20; i++)
        {
            int way = value - int.Parse(Regex.Match(Text($"Map/{dial}/Value"), @"\d+").Value);
            if (way == 0) return;
            double move = Math.Abs(way) > 10 ? way - Math.Sign(way) * 10 : Math.Sign(way) * 3;
            int frames = 0;
            while (0.024 * frames * (frames + 1) < Math.Abs(move)) frames++;
            Do("press Map/" + dial, "axis Mouse X " + (move > 0 ? "0.4" : "-0.4"), "wait " + Seconds(frames * 0.02), "release", "axis Mouse X 0");
        }
    }

    /// <summary>Anchors at a system of another sector and dispatches there the given number of times.</summary>
    public static void Lose(int times = 3)
    {
        EnterSector("SECTOR_Z99");
        FlyTo(Enumerable.Range(1, 4).Select(i => Text($"Map/System{i}/Label")).First(name => name != ""));
        Do("click Map/Anchor", "click Map/List/Planet");
        for (int i = 0; i < times; i++) Do("click Map/Dispatch");
    }

    /// <summary>Enters the whole destination on the map and dispatches the rescue.</summary>
    public static void Dispatch(string sector, string system, string planet, string location)
    {
        EnterSector(sector);
        FlyTo(system);
        Do("click Map/Anchor");
        string button = Enumerable.Range(1, 7).Select(i => "Map/List/Planet#" + i).First(b => Text(b + "/Label") == planet);
        Do("click " + button);
        var m = Regex.Match(location, @"<lat:(\d+)°//long:(\d+)°//alt:(\d+)km>");
        Dial("Latitude", int.Parse(m.Groups[1].Value));
        Dial("Longitude", int.Parse(m.Groups[2].Value));
        Dial("Altitude", int.Parse(m.Groups[3].Value));
        Do("click Map/Dispatch");
    }
}
