/*
 * Game-over buttons: quit loads the main menu scene and retry reloads the active scene by its
 * build index, with listeners added in Start and removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameOverPanel : BasePanel
{
    public Button quitButton, retryButton;

    protected override void Start()
    {
        base.Start();
        quitButton.onClick.AddListener(HandleQuitClicked);
        retryButton.onClick.AddListener(HandleRetryClicked);
    }

    private void OnDestroy()
    {
        quitButton.onClick.RemoveListener(HandleQuitClicked);
        retryButton.onClick.RemoveListener(HandleRetryClicked);
    }

    void HandleQuitClicked()
    {
        SceneManager.LoadScene((int)SceneIndices.MainMenu);
    }

    void HandleRetryClicked()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
}
