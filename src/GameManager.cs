/*
 * Keeps the player's best runs, net worth and people saved in PlayerPrefs, along with the mode
 * flags the menu sets before a level loads.
 */
using UnityEngine;

public class GameManager : SingletonMonobehaviour<GameManager>
{
    protected override string ManagerName { get { return "Game Manager"; } }

    public bool lowStressMode = false;

    public bool startFromBeginning = true;


    public void SaveRunsHighScore(int runs)
    {
        // Low-stress games never record scores. Otherwise a value is written only when it beats
        // the stored best, which defaults to 0, so zero or negative values are never stored.
        if (lowStressMode)
        {
            return;
        }
        int highScore = GetRunsHighScore();
        if (runs > highScore)
        {
            PlayerPrefs.SetInt("Runs", runs);
        }
        PlayerPrefs.Save();
    }

    public int GetRunsHighScore()
    {
        return PlayerPrefs.GetInt("Runs", 0);
    }

    public void SaveNetWorthHighScore(int money)
    {
        if (lowStressMode)
        {
            return;
        }
        int highScore = GetNetWorthHighScore();
        if (money > highScore)
        {
            PlayerPrefs.SetInt("Money", money);
        }
        PlayerPrefs.Save();
    }

    public int GetNetWorthHighScore()
    {
        return PlayerPrefs.GetInt("Money", 0);
    }

    public void SavePeopleSavedHighScore(int people)
    {
        if (lowStressMode)
        {
            return;
        }
        int highScore = GetPeopleSavedHighScore();
        if (people > highScore)
        {
            PlayerPrefs.SetInt("People", people);
        }
        PlayerPrefs.Save();
    }

    public int GetPeopleSavedHighScore()
    {
        return PlayerPrefs.GetInt("People", 0);
    }
}
