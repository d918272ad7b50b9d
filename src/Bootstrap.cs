/*
 * Loads the main menu scene asynchronously on start unless loadedInEditor is set.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Bootstrap : MonoBehaviour
{
    public bool loadedInEditor = false;
    private void Start()
    {
        if (!loadedInEditor)
        {
          SceneManager.LoadSceneAsync((int)SceneIndices.MainMenu);  
        }
        
    }
}
