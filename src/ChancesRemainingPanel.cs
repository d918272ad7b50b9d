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
    private Color startColor;
    public void ReduceChances()
    {
        remainingChances--;
        UpdateText();
        // Stops any running flash first and restores its start colour, so two coroutines never
        // fight over panelBG.color and the next flash captures the real one, not a red frame.
        if (flashAnim != null) { StopCoroutine(flashAnim); panelBG.color = startColor; }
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
        startColor = panelBG.color;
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
