/*
 * Runs a survival round with a countdown before play, pausing, and game over once the player's
 * SurvivalPlayerHealthBar reaches zero health. The best wave from SurvivalZombieSpawner is stored
 * in PlayerPrefs under its own "SurvivalHighestWave" key, separate from the other mode's record,
 * and shown at the start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SurvivalGameManager : MonoBehaviour
{
    public GameObject player;
    public GameObject gameOverCanvas;
    public GameObject pauseCanvas;
    public GameObject countdownCanvas;
    public Text highestWaveNumber;
    public Text countdownText;

    [HideInInspector]
    public bool countdownDone;
    private SurvivalPlayerHealthBar playerHealthBar;
    private SurvivalZombieSpawner zombieSpawner;
    
    private bool paused;
    private bool gameOver;
    private int highestWave;

    // Start is called before the first frame update
    void Start()
    {
        // timeScale is global and persists across scene loads, so a replay after a pause or game
        // over would otherwise begin frozen.
        Time.timeScale = 1f;
        // GetInt gives 0 until a record is saved.
        highestWave = PlayerPrefs.GetInt("SurvivalHighestWave");
        playerHealthBar = player.GetComponent<SurvivalPlayerHealthBar>();
        zombieSpawner = GetComponent<SurvivalZombieSpawner>();
        countdownDone = false;
        paused = false;
        gameOver = false;
        highestWaveNumber.text = highestWave.ToString();
        gameOverCanvas.SetActive(false);
        pauseCanvas.SetActive(false);
        countdownCanvas.SetActive(false);
        StartCoroutine("StartCountdown");
    }

    // Update is called once per frame
    void Update()
    {
        // The player object is deactivated at zero health, but its component can still be read
        // here. This runs every frame while health stays at or below zero.
        if (playerHealthBar.currentHealth <= 0)
        {
            gameOver = true;
            SetHighestWave();
            Time.timeScale = 0f;
            gameOverCanvas.SetActive(true);
        }
    }

    /// <summary>
    /// The countdown runs on scaled time, so pausing holds it. After 1 second it shows 3, 2, 1 and
    /// "Zombies" a second apart, and play starts 2 seconds later.
    /// </summary>
    IEnumerator StartCountdown()
    {
        yield return new WaitForSeconds(1f);
        countdownCanvas.SetActive(true);
        countdownText.text = "3";
        yield return new WaitForSeconds(1f);
        countdownText.text = "2";
        yield return new WaitForSeconds(1f);
        countdownText.text = "1";
        yield return new WaitForSeconds(1f);
        countdownText.text = "Zombies";
        yield return new WaitForSeconds(2f);
        countdownDone = true;
        countdownCanvas.SetActive(false);
    }

    public void SetHighestWave()
    {
        // The record is written in both branches, so the stored value always equals highestWave
        // after the call.
        if (zombieSpawner.zombieWave > highestWave)
        {
            highestWave = zombieSpawner.zombieWave;
            PlayerPrefs.SetInt("SurvivalHighestWave", highestWave);
        }
        else
        {
            PlayerPrefs.SetInt("SurvivalHighestWave", highestWave);
        }
    }

    /// <summary>
    /// Each call flips pause, setting timeScale to 0 and back to 1. Once gameOver is set, calls are
    /// ignored so the game-over freeze holds.
    /// </summary>
    public void Paused()
    {
        if (gameOver == false)
        {
            if (paused == false)
            {
                paused = true;
                Time.timeScale = 0f;
                pauseCanvas.SetActive(true);
            }
            else if (paused == true)
            {
                paused = false;
                Time.timeScale = 1f;
                pauseCanvas.SetActive(false);
            }
        }
    }
}
