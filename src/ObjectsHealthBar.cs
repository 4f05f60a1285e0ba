/*
 * Drains an object's health by damage when an enemy touches it, at most once per coolDown seconds,
 * and mirrors it on a slider colored from green through yellow to red. At zero the object is
 * deactivated, and GameManager still reads currentHealth to end the game.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ObjectsHealthBar : MonoBehaviour
{
    public Slider healthBar;
    public Image healthBarImage;
    public float healthAmount;
    public float damage;
    public float coolDown;

    [HideInInspector]
    public float currentHealth;
    [HideInInspector]
    public float healthNeeded;
    
    private bool onCoolDown;

    // Start is called before the first frame update
    void Start()
    {
        currentHealth = healthAmount;
        healthBar.maxValue = healthAmount;
        healthBar.value = healthAmount;
        onCoolDown = false;
        healthNeeded = 0;
    }

    // Update is called once per frame
    void Update()
    {
        healthBar.value = currentHealth;

        if (currentHealth <= 0)
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Enter and Stay apply the same step, so an enemy that stays in contact hits again each time
    /// the cooldown ends. onCoolDown keeps both callbacks from hitting within one window.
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
                    // healthNeeded is the missing amount. For example, a total of 100 with 70
                    // current gives 30.
                    healthNeeded = healthAmount - currentHealth;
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
                    healthNeeded = healthAmount - currentHealth;
                    HandleHealthColor();
                }
            }
        }
    }

    /// <summary>
    /// Above half health, red falls from 255 to 0 as health rises while green stays 255. At or
    /// below half, green falls to 0 as health drops while red stays 255. With a total of 100,
    /// health 75 gives (127, 255, 0) and health 25 gives (255, 127, 0), because the byte cast drops
    /// the .5.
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

    IEnumerator CoolDownDamage()
    {
        onCoolDown = true;
        yield return new WaitForSeconds(coolDown);
        onCoolDown = false;
    }

    /// <summary>
    /// Linearly maps x from inMin..inMax onto outMin..outMax. Reversed output bounds such as 255 to
    /// 0 invert the direction.
    /// </summary>
    float MapValues(float x, float inMin, float inMax, float outMin, float outMax)
    {
        return (x - inMin) * (outMax - outMin) / (inMax - inMin) + outMin;
    }

    /// <summary>
    /// Puts the bar back to full and clears the cooldown without touching the color.
    /// </summary>
    public void ReloadObject()
    {
        currentHealth = healthAmount;
        healthBar.maxValue = healthAmount;
        healthBar.value = healthAmount;
        healthNeeded = 0f;
        onCoolDown = false;
    }
}
