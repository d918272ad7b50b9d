/*
 * Holds one generated clue: its type, readable contents, current input value and the panels it is
 * spread across.
 */
using System.Collections.Generic;
using UnityEngine;

public class Clue
{
    public enum ClueType
    {
        Sector, System, Planet, Location, NumClues
    }

    public ClueType clueType;
    public System.Object clueInput;
    private List<CluePanel> linkedPanels;
    public string clueContents;

    public void AddCluePanel(CluePanel cluePanel)
    {
        if(linkedPanels == null) { linkedPanels = new List<CluePanel>(); }
        linkedPanels.Add(cluePanel);
    }

    public void SetCluePanels(List<CluePanel> newPanels)
    {
        linkedPanels = newPanels;
    }

    /// <summary>
    /// Clamps the index to the last panel, so index 3 on a two-panel list returns the second panel;
    /// returns null when no panel was added.
    /// </summary>
    public CluePanel GetPanel(int index)
    {
        if (linkedPanels == null) { return null; }
        index = Mathf.Min(index, linkedPanels.Count - 1);
        return linkedPanels[index];
    }

    public void SetPanel(int index, CluePanel panel)
    {
        if(linkedPanels == null) { Debug.LogError("Shuoldn't be here??"); }
        linkedPanels[index] = panel;
    }

    public CluePanel[] GetCluePanels()
    {
        return linkedPanels.ToArray();
    }
}
