/*
 * Wires up the main menu. Three buttons start the level scene with different GameManager flags,
 * one quits, and a pointer-up handler opens external pages in the browser. Listeners are added in
 * OnEnable and removed in OnDisable, so they aren't duplicated when the menu is re-enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainMenuManager : MonoBehaviour
{
    public Button entryLevel;
    public Button seniorLevel;

    public Button lowStress;

    public Button quit;

    public UIEventHandler moreGames;

    void OnEnable()
    {
        entryLevel.onClick.AddListener(HandleEntryLevel);
        seniorLevel.onClick.AddListener(HandleSeniorLevel);
        lowStress.onClick.AddListener(HandleLowStress);
        quit.onClick.AddListener(HandleQuit);
        moreGames.OnPointerUpEvent += HandleMoreGames;
    }

    void OnDisable()
    {
        entryLevel.onClick.RemoveListener(HandleEntryLevel);
        seniorLevel.onClick.RemoveListener(HandleSeniorLevel);
        lowStress.onClick.RemoveListener(HandleLowStress);
        quit.onClick.RemoveListener(HandleQuit);
        moreGames.OnPointerUpEvent -= HandleMoreGames;
    }

    void HandleQuit()
    {
        Application.Quit();
    }

    void HandleEntryLevel()
    {
        // Entry level starts at the first intro level, with timers and high scores active.
        SingletonMonobehaviour<GameManager>.Instance.startFromBeginning = true;
        SingletonMonobehaviour<GameManager>.Instance.lowStressMode = false;
        SceneManager.LoadScene((int)SceneIndices.EntryLevel);
    }

    void HandleSeniorLevel()
    {
        // Senior level skips the intro levels, because LevelManager.Start then sets the first run
        // past them.
        SingletonMonobehaviour<GameManager>.Instance.startFromBeginning = false;
        SingletonMonobehaviour<GameManager>.Instance.lowStressMode = false;
        SceneManager.LoadScene((int)SceneIndices.EntryLevel);
    }

    void HandleLowStress()
    {
        // Low stress starts from the first level, hides the timers and skips saving high scores.
        SingletonMonobehaviour<GameManager>.Instance.startFromBeginning = true;
        SingletonMonobehaviour<GameManager>.Instance.lowStressMode = true;
        SceneManager.LoadScene((int)SceneIndices.EntryLevel);
    }

    void HandleMoreGames()
    {
        Application.OpenURL("https://studio.example/");
        Application.OpenURL("https://store.steampowered.com/search/?developer=Example%20Studio");
    }

}
