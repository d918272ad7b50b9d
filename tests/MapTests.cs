/*
 * Exercises the map panel through Play: entering a sector code, flying the ship to a system,
 * anchoring to list its planets, turning the dials and dispatching. ShownSystems and ListedPlanets
 * read the four system label slots and the seven planet label slots, dropping the empty ones. One
 * test checks that SystemSelector and PlanetSelector generate names found in these lists, so the
 * names a clue draws can be found on the map.
 */
using System.Linq;
using System.Text.RegularExpressions;
using MapPanel;
using Xunit;

/// <summary>Job 15 and the rules the map rests on: the seeded replays and the dispatch's judgement.</summary>
public class MapTests
{
    static string[] ShownSystems() => Enumerable.Range(1, 4).Select(i => Play.Text($"Map/System{i}/Label")).Where(n => n != "").ToArray();

    static string[] ListedPlanets() => Enumerable.Range(1, 7).Select(i => Play.Text($"Map/List/Planet#{i}/Label")).Where(n => n != "").ToArray();

    [Fact]
    public void TheSectorCodeShowsSystemsWhereTheAnchoredShipListsPlanetsAndTheDialsSetTheLocation()
    {
        Play.Level();
        Assert.Empty(ShownSystems());
        Play.EnterSector("SECTOR_K07");
        Assert.Equal("Sector SECTOR_K07", Play.Text("Map/SectorName"));
        var systems = ShownSystems();
        Assert.InRange(systems.Length, 3, 4);
        Assert.False(Play.Shown("Map/Anchor"));
        Play.FlyTo(systems[0]);
        Play.Do("click Map/Anchor");
        Assert.False(Play.Shown("Map/Accelerate"));
        Assert.Equal("System " + systems[0], Play.Text("Map/SystemName"));
        Assert.Equal("ERROR: No planet selected!", Play.Text("Map/Dispatch/Label"));
        string planet = ListedPlanets()[0];
        // Without an index the click goes to the first planet entry, whose name was read just
        // above.
        Play.Do("click Map/List/Planet");
        Assert.StartsWith($"<b>{planet}</b>: ", Play.Text("Map/Description"));
        Play.Dial("Latitude", 120);
        Assert.Equal("120°", Play.Text("Map/Latitude/Value"));
        // The label lists the sector, system, planet, latitude, longitude and altitude in that
        // order, and dials left untouched read 0.
        Assert.EndsWith($"SECTOR_K07 // {systems[0]} // {planet} // 120° // 0° // 0km", Play.Text("Map/Dispatch/Label"));
        Play.Do("click Map/Anchor");
        Assert.True(Play.Shown("Map/Accelerate"));
        Assert.True(Play.Shown("Map/NoData"));
        Assert.Equal("ERROR: Not anchored at any system!", Play.Text("Map/Dispatch/Label"));
        // Holding Accelerate for 10 seconds must still leave the ship within ±90 across and ±70 up
        // and down.
        Play.Do("press Map/Accelerate", "wait 10", "release");
        var ship = Play.Position("Map/Ship");
        Assert.InRange(ship.x, -90, 90);
        Assert.InRange(ship.y, -70, 70);
    }

    [Fact]
    public void TheNamesTheCluesDrawAreOnesTheMapShows()
    {
        Play.Level();
        // For each of these eight codes, the map must show the system name generated from that
        // same code.
        foreach (var code in new[] { "A00", "B17", "C42", "D99", "E05", "F63", "G28", "H71" })
        {
            Play.EnterSector("SECTOR_" + code);
            Assert.Contains(SystemSelector.GenerateSystemName("SECTOR_" + code), ShownSystems());
        }
        // Only the systems of the last sector entered are on the map here. The second Anchor click
        // lifts the anchor so the ship can fly on to the next system.
        foreach (var system in ShownSystems())
        {
            Play.FlyTo(system);
            Play.Do("click Map/Anchor");
            Assert.Contains(PlanetSelector.GenerateRandomPlanet(system), ListedPlanets());
            Play.Do("click Map/Anchor");
        }
    }

    [Fact]
    public void ADispatchWithTheWrongLocationOrPlanetIsAPenaltyAndWithAllFourRightAWin()
    {
        Play.Level();
        var hints = Play.Hints();
        int latitude = int.Parse(Regex.Match(hints[3], @"lat:(\d+)").Groups[1].Value);
        // Shifts the latitude by 10 modulo 360 (355 becomes 5), so only the location is wrong.
        Play.Dispatch(hints[0], hints[1], hints[2], hints[3].Replace($"lat:{latitude}°", $"lat:{(latitude + 10) % 360}°"));
        Assert.Contains("1/3", Play.Text("Chances/Record"));
        // Turns the dial back to the right latitude so that only the planet is wrong on the next
        // dispatch, then picks the right planet for the win.
        Play.Dial("Latitude", latitude);
        string other = ListedPlanets().First(p => p != hints[2]);
        Play.Do($"click Map/List/Planet#{ListedPlanets().ToList().IndexOf(other) + 1}", "click Map/Dispatch");
        Assert.Contains("2/3", Play.Text("Chances/Record"));
        Play.Do($"click Map/List/Planet#{ListedPlanets().ToList().IndexOf(hints[2]) + 1}", "click Map/Dispatch");
        Assert.StartsWith("Rescue Successful!", Play.Text("Success/Report"));
    }
}
