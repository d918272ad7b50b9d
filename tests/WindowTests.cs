/*
 * Xunit tests that play the game through Play's start-command helpers and check the text screen
 * afterwards. Each test starts a fresh game with its own data folder, so files and notes do not
 * carry over between tests.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 20 to 22: the notes, the windows and the screenshot.</summary>
public class WindowTests
{
    /// <summary>
    /// Takes the last canvas header in the screen dump; the tests treat it as the frontmost panel.
    /// </summary>
    static string TopCanvas() => Play.Do("show").Split('\n').Last(l => l.StartsWith("== canvas"));

    [Fact]
    public void NotesTakeTypingABulletAtTheCaretAConfirmedClearAndAResize()
    {
        Play.Level();
        Play.Do("click Notes/Text", "type !");
        Assert.EndsWith("panel.!", Play.Text("Notes/Text"));
        // Caret 2 sits just after the leading "• ", so Return starts a new bullet there.
        Program.Find("Notes/Text").GetComponent<TMPro.TMP_InputField>().caretPosition = 2;
        Play.Do("key Return");
        Assert.StartsWith("• \\n• Welcome", Play.Text("Notes/Text"));
        Play.Do("click Notes/Clear");
        Assert.Equal("Cancel Clear", Play.Text("Notes/Clear/Label"));
        Play.Do("click Notes/Confirm");
        Assert.Equal("• ", Play.Text("Notes/Text"));
        Assert.False(Play.Shown("Notes/Confirm"));
        Play.Do("click Notes/Clear");
        Assert.True(Play.Shown("Notes/Confirm"));
        // The confirm button hides itself after about three seconds, so 3.1 waits just past that.
        Play.Do("wait 3.1");
        Assert.False(Play.Shown("Notes/Confirm"));
        Assert.Equal("Clear All Notes", Play.Text("Notes/Clear/Label"));
        Play.Do("click Notes/Clear", "click Notes/Clear");
        Assert.False(Play.Shown("Notes/Confirm"));
        var window = (RectTransform)Program.Find("Notes/Window").transform;
        // Moving the mouse down grows the window; the asserts expect it to stop at 450 high, and
        // at 90 when moved back up.
        Play.Do("press Notes/Resize", "axis Mouse Y -10", "wait 1");
        Assert.Equal(450, window.sizeDelta.y);
        Play.Do("axis Mouse Y 10", "wait 1", "release", "axis Mouse Y 0");
        Assert.Equal(90, window.sizeDelta.y);
    }

    [Fact]
    public void PanelsDragInsideTheCanvasComeToTheFrontWhenPressedAndOnlyTheFocusedMapSteers()
    {
        Play.Level();
        var start = Play.Position("Notes/Window");
        // Drags 100 pixels toward the middle of the screen, so the move stays inside the canvas.
        float dx = start.x > 960 ? -100 : 100;
        Play.Do("mouse 960 540", "press Notes/Header", $"mouse {960 + dx} 540", "wait 0.1", "release");
        Assert.Equal(start.x + dx, Play.Position("Notes/Window").x, 1);
        // Dragging far off screen shows the clamp: the window stops at (1720, 150).
        Play.Do("press Notes/Header", "mouse 5000 -5000", "wait 0.1", "release");
        Assert.Equal(new Vector2(1720, 150), Play.Position("Notes/Window"));
        Assert.StartsWith("== canvas Notes ", TopCanvas());
        // The map's button cannot be clicked while Notes is in front, so this press only focuses
        // the map.
        Assert.DoesNotContain("[click]", Play.Line("Map/Accelerate"));
        Play.Do("press Map/Accelerate", "wait 0.5", "release");
        Assert.Equal(Vector2.zero, Play.Position("Map/Ship"));
        Assert.StartsWith("== canvas Map ", TopCanvas());
        Assert.Contains("[click]", Play.Line("Map/Accelerate"));

        Play.Do("hover Notes/Resize");
        Assert.Contains("#D9D9FF", Play.Line("Notes/Resize"));
        Play.Do("press Notes/Resize");
        Assert.Contains("#9999CC", Play.Line("Notes/Resize"));
        Play.Do("release", "hover Notes/Header");
        Assert.Contains("#FFFFFF", Play.Line("Notes/Resize"));

        // Scrolling away from the feed leaves the ticker still.
        Play.Do("scroll 10");
        Assert.Equal(Vector2.zero, Play.Position("Ticker/Text"));
        Play.Do("hover Ticker/Feed", "scroll 10");
        Assert.Equal(40, Play.Position("Ticker/Text").y, 1);
    }

    [Fact]
    public void PeriodWritesTheScreenToAScreenshotInThePersistentDataFolder()
    {
        Play.Start();
        Play.Do("key Period");
        var file = Assert.Single(Directory.GetFiles(Play.DataPath, "*.png"));
        Assert.Matches(@"/screenshot_ 1920x1080_\d{4}-\d\d-\d\d_\d\d-\d\d-\d\d\.png$", file);
        // Reads the file as text and expects the screen dump's menu path inside it.
        Assert.Contains("Menu/EntryLevel", File.ReadAllText(file));
    }
}
