/*
 * Counts down the run's time limit and reports when it hits zero. SetTime starts the countdown and
 * picks a random calamity title from the two word lists; StopTime freezes it. While active, Update
 * shows minutes and seconds to two decimals and calls LevelManager.TimerExpire once at zero.
 */
using UnityEngine;
using TMPro;

public class TimerPanel : BasePanel
{
    public TextMeshProUGUI timeText;

    public TextMeshProUGUI calamityType;

    /// <summary>
    /// Only read while timerActive is true, so this starting value never appears on screen.
    /// </summary>
    private float remainingTime = float.PositiveInfinity;

    public static string[] calamityPrefix = new string[]
    {
        "Temperature Control",
        "Singularity",
        "Life Support",
        "System",
        "Ship",
        "Oxygen",
        "Life",
        "Livestock",
        "Food Supply",
        "Resources"
    };

    public static string[] calamitySuffix = new string[]
    {
        "Collapse",
        "Explosion",
        "Implosion",
        "Deletion",
        "Disintegration",
        "Incineration",
        "Calamity",
        "Devaluation",
        "Derezzing",
        "Spaghettification"
    };

    bool timerActive = false;

    public void SetTime(float seconds)
    {
        timerActive = true;
        remainingTime = seconds;
        calamityType.text = "Time Until " + calamityPrefix[Random.Range(0, calamityPrefix.Length)] + " " + calamitySuffix[Random.Range(0, calamitySuffix.Length)] + ":";
    }

    public void StopTime()
    {
        timerActive = false;
    }

    protected void Update()
    {
        base.Update();
        if(!timerActive)
        {
            return;
        }
        // Example: 75.5 seconds shows "01:15.50"; the text is written before subtracting this
        // frame's time.
        int mins = Mathf.FloorToInt(remainingTime / 60);
        float secs = remainingTime % 60;

        timeText.text = mins.ToString("00") + ":" + secs.ToString("00.00");
        remainingTime -= Time.deltaTime;

        if (remainingTime <= 0)
        {
            // Turning the timer off first makes TimerExpire run only once per SetTime.
            timerActive = false;
            timeText.text = "00:00.00";
            SingletonMonobehaviour<LevelManager>.Instance.TimerExpire();
        }
    }
}
