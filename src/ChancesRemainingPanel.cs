using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
#nullable enable

/// <summary>
/// Penalty counter panel; remainingChances starts at 3 and each ReduceChances call adds one penalty
/// to the "n/3" readout.
/// </summary>
public class ChancesRemainingPanel : BasePanel
{
    public int remainingChances;
    public Image panelBG;
    public TextMeshProUGUI displayText;

    private Coroutine? flashAnim;
    public void ReduceChances()
    {
        remainingChances--;
        UpdateText();
        // Stops any running flash first so two coroutines never fight over panelBG.color and the
        // captured start colour stays the real one.
        if (flashAnim != null) StopCoroutine(flashAnim);
        flashAnim = StartCoroutine(FlashPanel());
    }
    public void UpdateText()
    {
        // The red tag is opened only once a penalty exists and is never closed, so it colours the
        // rest of the string.
        displayText.text = "Lives Saved:\t\t" + LevelManager.Instance.PeopleSaved + "\n" +
        "Missions:\t\t" + (LevelManager.Instance.CurrentRun - 1) + "\n" +
        "Penalties:\t\t" + (remainingChances == 3 ? "" : "<color=red>") + (3 - remainingChances) + "/3";
    }
    IEnumerator FlashPanel()
    {
        var startColor = panelBG.color;
        var timer = 0f;
        while (timer < 1f)
        {
            timer += Time.deltaTime;
            // Toggles every 0.05 s: timer*20 changes integer every twentieth of a second, giving
            // ten red blinks over the one-second loop.
            if ((int)(timer * 20) % 2 == 0)
                panelBG.color = Color.red;
            else panelBG.color = startColor;
            yield return null;
        }
        // Restores the original colour, since the loop may end on a red frame.
        panelBG.color = startColor;
    }
}
