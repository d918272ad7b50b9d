using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The start: the host's part that Unity's player would do. It builds the scenes, starts at build
/// index 0, runs frames and takes typed commands from standard input, one a line; `show` prints the
/// text screen that stands in for the renderer.
/// </summary>
public static class Program
{
    public static int Main()
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        Start();
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null) Console.Write(Run(line));
        return 0;
    }

    public static void Start()
    {
        Scenes.Register();
        Engine.Screen = Render;
        Engine.Boot();
        // Bootstrap's Start asks for the main menu, which loads on the next frame.
        Engine.Frame();
        Engine.Frame();
    }

    /// <summary>Carries out one command and returns what it prints; a mistyped one is said and skipped.</summary>
    public static string Run(string line)
    {
        var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        string rest = line.Trim().Substring(words[0].Length).Trim();
        string Middle() => string.Join(" ", words.Skip(1).Take(words.Length - 2));
        float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);
        var events = EventSystem.current;
        try
        {
            switch (words[0])
            {
                case "show": return Render();
                case "wait":
                    for (int frames = (int)Math.Round(Number(rest) / Engine.Step); frames > 0 && !Engine.QuitRequested; frames--) Engine.Frame();
                    return "";
                case "click": return Hit(rest, go => { events.Press(go); events.Release(); });
                case "press": return Hit(rest, events.Press);
                case "release": events.Release(); return "";
                case "hover": return Hit(rest, events.Hover);
                case "key":
                    if (!Enum.TryParse<KeyCode>(rest, out var key) || key == KeyCode.None) return "no such key: " + rest + "\n";
                    Engine.KeysDown.Add(key);
                    if (key == KeyCode.Return) events.Submit();
                    if (key == KeyCode.Backspace) events.Erase();
                    Engine.Frame();
                    return "";
                case "type": return events.Type(rest) ? "" : "no input field is selected\n";
                case "axis": Engine.Axes[Middle()] = Number(words[^1]); return "";
                case "mouse": Engine.MousePosition = new Vector3(Number(words[1]), Number(words[2]), 0); return "";
                case "scroll":
                    Engine.ScrollDelta = new Vector2(0, Number(rest));
                    Engine.Frame();
                    return "";
                case "slide":
                    var slider = Find(Middle())?.GetComponent<Slider>();
                    if (slider == null) return "no slider at " + Middle() + "\n";
                    Engine.Guard(() => slider.value = Number(words[^1]));
                    return "";
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
        {
        }
        return "not understood: " + line + "\n";
    }

    static string Hit(string path, Action<GameObject> action)
    {
        var go = Find(path);
        if (go == null) return "no object at " + path + "\n";
        if (!EventSystem.CanHit(go)) return "cannot be hit: " + path + "\n";
        action(go);
        return "";
    }

    /// <summary>
    /// Each name of the path is looked for among the descendants of the one before it, nearest
    /// first, so a path such as Login/Username need not name every level; Name#2 is the second of
    /// siblings with one name.
    /// </summary>
    public static GameObject Find(string path)
    {
        IEnumerable<GameObject> scope = Engine.Roots;
        GameObject found = null;
        foreach (var part in path.Split('/'))
        {
            var pieces = part.Split('#');
            int nth = pieces.Length > 1 && int.TryParse(pieces[1], out var n) ? n : 1;
            found = null;
            var queue = new Queue<GameObject>(scope);
            while (queue.Count > 0 && found == null)
            {
                var go = queue.Dequeue();
                if (go.name == pieces[0])
                    found = go.transform.parent == null ? go : Siblings(go).ElementAtOrDefault(nth - 1);
                foreach (Transform child in Children(go)) queue.Enqueue(child.gameObject);
            }
            if (found == null) return null;
            scope = Children(found).Select(t => t.gameObject);
        }
        return found;
    }

    static IEnumerable<Transform> Children(GameObject go) => Enumerable.Range(0, go.transform.childCount).Select(go.transform.GetChild);

    static IEnumerable<GameObject> Siblings(GameObject go) => Children(go.transform.parent.gameObject).Select(t => t.gameObject).Where(g => g.name == go.name);

    public static string Path(GameObject go)
    {
        int index = go.transform.parent == null ? 0 : Siblings(go).ToList().IndexOf(go);
        string name = index > 0 ? go.name + "#" + (index + 1) : go.name;
        return go.transform.parent == null ? name : Path(go.transform.parent.gameObject) + "/" + name;
    }

    /// <summary>The renderer: each enabled canvas in draw order, then each active object under it.</summary>
    public static string Render()
    {
        var text = new StringBuilder();
        var canvases = Engine.Roots.Select(go => go.GetComponent<Canvas>())
            .Where(c => c != null && c.isActiveAndEnabled).OrderBy(c => c.sortingOrder);
        foreach (var canvas in canvases)
        {
            text.Append("== canvas ").Append(canvas.gameObject.name).Append(" (order ").Append(canvas.sortingOrder).Append(")\n");
            Describe(canvas.gameObject, text);
        }
        return text.ToString();
    }

    static void Describe(GameObject go, StringBuilder text)
    {
        if (!go.activeInHierarchy) return;
        text.Append(Path(go));
        var label = go.GetComponent<TextMeshProUGUI>();
        if (label != null) text.Append(" \"").Append(label.text.Replace("\n", "\\n")).Append('"');
        var field = go.GetComponent<TMP_InputField>();
        if (field != null) text.Append(" [input \"").Append(field.text.Replace("\n", "\\n")).Append("\"")
            .Append(EventSystem.current.currentSelectedGameObject == go ? " selected" : "").Append(']');
        var slider = go.GetComponent<Slider>();
        if (slider != null) text.Append(" [slider ").Append(slider.value.ToString("0.##", CultureInfo.InvariantCulture)).Append(']');
        var image = go.GetComponent<Image>();
        if (image != null && image.enabled)
        {
            text.Append(' ').Append(image.color);
            if (image.fillAmount < 1) text.Append(" fill ").Append(image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
        }
        var rect = (RectTransform)go.transform;
        if (rect.anchoredPosition.x != 0 || rect.anchoredPosition.y != 0)
            text.Append(" @(").Append(rect.anchoredPosition.x.ToString("0.0", CultureInfo.InvariantCulture)).Append(", ")
                .Append(rect.anchoredPosition.y.ToString("0.0", CultureInfo.InvariantCulture)).Append(')');
        if (rect.localEulerAngles.z != 0) text.Append(" rot ").Append(rect.localEulerAngles.z.ToString("0.0", CultureInfo.InvariantCulture));
        bool clickable = new object[] { go.GetComponent<IPointerDownHandler>(), go.GetComponent<IPointerUpHandler>(), go.GetComponent<IPointerClickHandler>() }
            .Any(handler => handler is Behaviour b && b.isActiveAndEnabled);
        if (clickable && EventSystem.CanHit(go)) text.Append(" [click]");
        text.Append('\n');
        foreach (var child in Children(go)) Describe(child.gameObject, text);
    }
}
