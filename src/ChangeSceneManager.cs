/*
 * Loads scenes by name for menu and game-mode navigation, so each name here has to match a scene
 * included in the build.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ChangeSceneManager : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void MainMenu()
    {
        SceneManager.LoadScene("MainMenu");
    }

    public void GameModeSelection()
    {
        SceneManager.LoadScene("GameMode");
    }
    
    public void DefendBaseModeInstructions()
    {
        SceneManager.LoadScene("DefendBaseInst");
    }

    public void DefendBaseMode()
    {
        SceneManager.LoadScene("DefendBase");
    }

    public void SurvivalModeInstructions()
    {
        SceneManager.LoadScene("SurvivalInst");
    }

    public void SurvivalMode()
    {
        SceneManager.LoadScene("Survival");
    }

    public void ReloadCurrentScene()
    {
        // Loading the active scene's own name gives a fresh copy of it, with every object's Start
        // run again.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void CreditsScene()
    {
        SceneManager.LoadScene("Credits");
    }
}
