/*
 * Lowers the player's health by damage on enemy contact, at most once per coolDown seconds, and
 * shows it on a slider shaded green to yellow to red. At zero the player object is deactivated.
 * SurvivalGameManager reads currentHealth to end the game, and SurvivalPlayerController raises it
 * when a heart is collected.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SurvivalPlayerHealthBar : MonoBehaviour
{
    public Slider healthBar;
    public Image healthBarImage;
    public float healthAmount;
    public float damage;
    public float coolDown;

    [HideInInspector]
    public float currentHealth;

    private bool onCoolDown;

    // Start is called before the first frame update
    void Start()
    {
        currentHealth = healthAmount;
        healthBar.maxValue = healthAmount;
        healthBar.value = healthAmount;
        onCoolDown = false;
    }

    // Update is called once per frame
    void Update()
    {
        // The slider is refreshed every frame, so heals made by other scripts show up without a
        // call.
        healthBar.value = currentHealth;

        if (currentHealth <= 0)
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Both Enter and Stay damage, so an enemy that stays in contact keeps hitting whenever the
    /// cooldown ends. onCoolDown keeps the two callbacks from both hitting in one window.
    /// </summary>
    void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.tag == "Enemy")
        {
            if (onCoolDown == false)
            {
                if (currentHealth > 0)
                {
                    StartCoroutine(CoolDownDamage());
                    currentHealth = currentHealth - damage;
                    HandleHealthColor();
                }
            }
        }
    }

    void OnCollisionStay2D(Collision2D other)
    {
        if (other.gameObject.tag == "Enemy")
        {
            if (onCoolDown == false)
            {
                if (currentHealth > 0)
                {
                    StartCoroutine(CoolDownDamage());
                    currentHealth = currentHealth - damage;
                    HandleHealthColor();
                }
            }
        }
    }

    /// <summary>
    /// Above half health, red falls from 255 to 0 as health rises, with green at 255. Otherwise
    /// green falls to 0 as health drops, with red at 255. With a total of 100, health 75 gives
    /// (127, 255, 0) and health 25 gives (255, 127, 0).
    /// </summary>
    public void HandleHealthColor()
    {
        if (currentHealth > healthAmount / 2)
        {
            healthBarImage.color = new Color32((byte)MapValues(currentHealth, healthAmount / 2, healthAmount, 255, 0), 255, 0, 255);
        }
        else
        {
            healthBarImage.color = new Color32(255, (byte)MapValues(currentHealth, 0, healthAmount / 2, 0, 255), 0, 255);
        }
    }

    /// <summary>
    /// Holds onCoolDown for coolDown seconds of scaled time, so while paused no further hits land.
    /// </summary>
    IEnumerator CoolDownDamage()
    {
        onCoolDown = true;
        yield return new WaitForSeconds(coolDown);
        onCoolDown = false;
    }

    /// <summary>
    /// Linear remap from inMin..inMax onto outMin..outMax. For example, 75 over 50..100 onto 255..0
    /// gives 127.5.
    /// </summary>
    float MapValues(float x, float inMin, float inMax, float outMin, float outMax)
    {
        return (x - inMin) * (outMax - outMin) / (inMax - inMin) + outMin;
    }
}
