/*
 * Returns to the main menu 8 seconds after the credits scene starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CreditsManager : MonoBehaviour
{
    private ChangeSceneManager sceneManager;

    // Start is called before the first frame update
    void Start()
    {
        // WaitForSeconds runs on scaled time, so a timeScale of 0 carried over from another scene
        // would stall it.
        Time.timeScale = 1f;
        sceneManager = GetComponent<ChangeSceneManager>();
        StartCoroutine("ChangeScene");
    }

    IEnumerator ChangeScene()
    {
        yield return new WaitForSeconds(8f);
        sceneManager.MainMenu();
    }
}
