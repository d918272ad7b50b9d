/*
 * Base for puzzle panels that map a generated input to a clue output. Init asks the subclass's
 * GenerateInput for a fresh input. It records which panel that input unlocks and returns the clue
 * to the caller. When the player later enters that input, Complete shows the linked panel. Reset
 * empties both maps.
 */
using System.Collections.Generic;
using UnityEngine;

public class CluePanel : BasePanel
{
    public enum PanelType { Radio, LoginWindow, ColorSequence, RandomNumber, Triangulation, BinarySwitches, NumPanels }
    public PanelType panelType;

    //panel that we are linked with and the input for the password
    Dictionary<object, CluePanel> linkedPanels;

    protected Dictionary<object, object> inputOutputDict;

    /// <summary>
    /// Overrides store the input-to-output pair, set rawInput to the key the player must enter, and
    /// return the clue; this default does neither and returns null.
    /// </summary>
    protected virtual object GenerateInput(object output, out object rawInput) { rawInput = null; return null; }


    public override object Init(CluePanel panel, object output)
    {
        if (linkedPanels == null) linkedPanels = new Dictionary<object, CluePanel>();
        base.Init(panel, output);
        if (inputOutputDict == null)
            inputOutputDict = new Dictionary<object, object>();
        var answer = GenerateInput(output, out var raw);

        Debug.Log($"{raw} - {panel}");
        linkedPanels.Add(raw, panel);
        return answer;
    }

    public override object InitWithBaseClue(Clue clue)
    {
        base.InitWithBaseClue(clue);

        if (inputOutputDict == null)
            inputOutputDict = new Dictionary<object, object>();

        Debug.Log($"init with base clue: {clue.clueContents}");
        return GenerateInput(clue.clueContents, out var raw);
    }

    public virtual void Complete(object input)
    {
        Debug.Log($"Complete - {input}");
        if (linkedPanels != null)
        {
            // An input with no linked panel, such as one generated through InitWithBaseClue,
            // leaves panel null, so nothing is shown.
            linkedPanels.TryGetValue(input, out var panel);
            if (panel != null) panel.Show();
        }
    }

    public override void Reset()
    {
        base.Reset();
        linkedPanels?.Clear();
        inputOutputDict = new Dictionary<object, object>();
    }
}
