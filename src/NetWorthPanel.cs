using System.Collections;
using TMPro;
using UnityEngine;

/// <summary>
/// Money counter that counts the displayed figure up toward the new total.
/// </summary>
public class NetWorthPanel : BasePanel
{
    private float totalMoney;
    private float displayedMoney;
    private Coroutine moneyAnim;
    public TextMeshProUGUI displayText;

    public float Money => totalMoney;

    public void AddMoney(float money)
    {
        totalMoney += money;
        Show();
        // A new add during an animation stops the running count, so only one coroutine writes the
        // text; the new one counts on from the shown value.
        if (moneyAnim != null) StopCoroutine(moneyAnim);
        moneyAnim = StartCoroutine(AnimateMoney());
        PanelManager.Instance.PanelClicked(this);
    }

    IEnumerator AnimateMoney()
    {
        float start = displayedMoney;
        var timer = 0f;
        while (timer < 1f)
        {
            timer += Time.deltaTime;
            // Lerp from the shown value, not the old total, so an interrupted count continues
            // smoothly.
            displayedMoney = Mathf.Lerp(start, totalMoney, timer);
            displayText.text = "$" + displayedMoney.ToString("0");
            yield return null;
        }
        displayedMoney = totalMoney;
        // Final text uses the exact total after the rounded display during counting.
        displayText.text = "$" + totalMoney.ToString();
    }
}
