/*
 * Runs a round in which baseGates must survive, covering a countdown before play, pausing, and
 * game over once the gates' health reaches zero. The best wave from ZombieSpawner is kept in
 * PlayerPrefs under "highestWave" and shown at the start. countdownDone tells BombSpawner that
 * play has begun.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    public GameObject baseGates;
    public GameObject gameOverCanvas;
    public GameObject pauseCanvas;
    public GameObject countdownCanvas;
    public Text highestWaveNumber;
    public Text countdownText;

    [HideInInspector]
    public bool countdownDone;

    private ObjectsHealthBar objHealth;
    private ZombieSpawner zombieSpawner;
    
    private bool paused;
    private bool gameOver;
    private int highestWave;

    // Start is called before the first frame update
    void Start()
    {
        // Time.timeScale is global and survives scene loads, so a reload after a pause or game
        // over would otherwise start frozen.
        Time.timeScale = 1f;
        // GetInt returns 0 while no record has been saved.
        highestWave = PlayerPrefs.GetInt("highestWave");
        objHealth = baseGates.GetComponent<ObjectsHealthBar>();
        zombieSpawner = GetComponent<ZombieSpawner>();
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
        // This check repeats every frame while health is at or below zero. SetHighestWave keeps
        // rewriting the same value, and gameOver blocks the pause toggle.
        if (objHealth.currentHealth <= 0)
        {
            gameOver = true;
            SetHighestWave();
            Time.timeScale = 0f;
            gameOverCanvas.SetActive(true);
        }
    }

    /// <summary>
    /// The countdown uses scaled time, so pausing also holds it. After 1 second it shows 3, 2, 1
    /// and "Zombies" a second apart, then play starts 2 seconds later, about 6 seconds in all.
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
        // The record is written in both branches, so the stored value matches highestWave after
        // every call.
        if (zombieSpawner.zombieWave > highestWave)
        {
            highestWave = zombieSpawner.zombieWave;
            PlayerPrefs.SetInt("highestWave", highestWave);
        }
        else
        {
            PlayerPrefs.SetInt("highestWave", highestWave);
        }
    }

    /// <summary>
    /// Each call flips pause, setting timeScale to 0 and back to 1. After game over the call does
    /// nothing, so the frozen game-over screen cannot be resumed.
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
