/*
 * Generates each round's four clue types and wraps them in layers of randomly chosen panels.
 * GetBaseClue makes the readable contents for a type and records them, so later types and the
 * answer check can read them. GetClueRecursive then adds panels level by level, each panel turning
 * the previous value into a new one. ResetClueTypes must run between rounds so every type can be
 * generated again.
 */
using System.Collections.Generic;
using UnityEngine;

public class ClueManager : SingletonMonobehaviour<ClueManager>
{
    public List<Clue.ClueType> availableClueTypes = new List<Clue.ClueType>();
    private Dictionary<Clue.ClueType, Clue> allCluesDict = new Dictionary<Clue.ClueType, Clue>();
    protected override string ManagerName { get { return "Clue Manager"; } }
    // Start is called before the first frame update
    void Start()
    {
        ResetClueTypes();
    }

    public Clue GetClue(int abstractions, Clue.ClueType clueType)
    {
        Clue newClue = null;
        // Zero abstractions gives a bare base clue with no panel. For n above 0 the recursion gets
        // n - 1, and its bottom level already adds a panel, so n gives n panel layers.
        if (abstractions > 0)
        {
            newClue = GetClueRecursive(abstractions - 1, clueType);
        }
        else
        {
            newClue = GetBaseClue(clueType);
        }
        return newClue;
    }

    public Clue GetClueRecursive(int abstractions, Clue.ClueType clueType)
    {
        Clue newClue = null;
        if (abstractions > 0)
        {
            newClue = GetClueRecursive(abstractions - 1, clueType);
            if (newClue.clueInput is System.Object[] currentClues)
            {
                List<object> rawOutputs = new List<object>();
                List<CluePanel> cluePanels = new List<CluePanel>();
                for (int i = 0; i < currentClues.Length; i++)
                {
                    CluePanel cluePanel = SingletonMonobehaviour<PanelManager>.Instance.GetRandomPanel();
                    object rawOutput = cluePanel.Init(newClue.GetPanel(i), currentClues[i]);
                    if (rawOutput is object[] panelOutputs)
                    {
                        foreach (var p in panelOutputs)
                        {
                            rawOutputs.Add(p);
                        }
                    }
                    else
                    {
                        rawOutputs.Add(rawOutput);
                    }
                    cluePanels.Add(cluePanel);
                }
                newClue.clueInput = rawOutputs.ToArray();
                newClue.SetCluePanels(cluePanels);
            }
            else
            {
                CluePanel cluePanel = SingletonMonobehaviour<PanelManager>.Instance.GetRandomPanel();
                object rawOutput = cluePanel.Init(newClue.GetPanel(0), newClue.clueInput);
                // A single value keeps one panel, which replaces the old one in slot 0.
                newClue.SetPanel(0, cluePanel);
                newClue.clueInput = rawOutput;
            }
        }
        else
        {
            CluePanel cluePanel = SingletonMonobehaviour<PanelManager>.Instance.GetRandomPanel();
            newClue = GetBaseClue(clueType);
            object rawOutput = cluePanel.InitWithBaseClue(newClue);
            newClue.AddCluePanel(cluePanel);
            newClue.clueInput = rawOutput;
        }
        return newClue;
    }

    public Clue GetBaseClue(Clue.ClueType clueType)
    {
        Clue newClue = null;
        // Returns null when no types remain. Requesting a type that was already generated makes
        // Dictionary.Add throw, so each type is generated once per reset.
        if (availableClueTypes.Count > 0)
        {
            string randomClueContents = null;
            switch (clueType)
            {
                case Clue.ClueType.Sector:
                    randomClueContents = "SECTOR_" + MapPanel.SectorSelector.GenerateSector();
                    break;
                case Clue.ClueType.System:
                    // System names come from the stored sector and planet names from the stored
                    // system, so Sector, System and Planet must be generated in that order.
                    randomClueContents = MapPanel.SystemSelector.GenerateSystemName(allCluesDict[Clue.ClueType.Sector].clueContents);
                    break;
                case Clue.ClueType.Planet:
                    randomClueContents = MapPanel.PlanetSelector.GenerateRandomPlanet(allCluesDict[Clue.ClueType.System].clueContents);
                    break;
                case Clue.ClueType.Location:
                    // Latitude and longitude are multiples of 10 from 0 to 350, and altitude is a
                    // multiple of 10 from 0 to 590 km, since the integer Random.Range excludes its
                    // upper bound.
                    randomClueContents = "<lat:" + (Random.Range(0, 36) * 10).ToString("0") +
                        "°//long:" + (Random.Range(0, 36) * 10).ToString("0") +
                        "°//alt:" + Random.Range(0, 60) * 10 + "km>";
                    break;
            }
            newClue = new Clue()
            {
                clueType = clueType,
                clueContents = randomClueContents
            };
            allCluesDict.Add(clueType, newClue);
            availableClueTypes.Remove(newClue.clueType);
        }
        return newClue;
    }

    public void ResetClueTypes()
    {
        availableClueTypes.Clear();
        for (int i = 0; i < (int)Clue.ClueType.NumClues; i++)
        {
            availableClueTypes.Add((Clue.ClueType)i);
        }
        allCluesDict.Clear();
    }

    public string GetClueData(Clue.ClueType type)
    {
        Clue clue = null;
        allCluesDict.TryGetValue(type, out clue);
        if (clue != null)
        {
            return clue.clueContents;
        }
        return string.Empty;
    }
}
