/*
 * Runs the HUD: an elapsed-time clock, a crosshair shown only during a parry, the score text, a
 * health bar scaled to the player's health, and a battery slider that refills after each parry.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using TMPro;
using System;
using System.Collections;

public class UIController : MonoBehaviour
{
    public TextMeshProUGUI timer;
    public TextMeshProUGUI score;

    public Slider battery;
    public Image fullCharge;
    public Image crosshair;
    public Image hp;
    public Image warning;

    public float time;
    void Update()
    {
        // Unscaled time keeps the clock at real rate through parry slow motion. For example, 75
        // seconds shows as 01:15.
        time += Time.unscaledDeltaTime;
        TimeSpan t = TimeSpan.FromSeconds(time);  
        timer.text = t.ToString(@"mm\:ss");

        if (GameObject.Find("Player").GetComponent<PlayerController>().isParrying)
        {
            crosshair.enabled = true;
        }
        else
        {
            crosshair.enabled = false;
        }
    }

    public void UpdateScoreNumber(int newScore) { 
        score.GetComponent<ScrambleText>().SetText(newScore.ToString());
    }

    public void UpdateHealthNumber(float newHealth) { 
        // The x scale is the player's health divided by 100 and clamped to 0..1, so 40 health
        // gives 0.4.
        hp.transform.localScale = new Vector3(Mathf.Clamp(GameObject.Find("Player").GetComponent<PlayerController>().health / 100, 0, 1), hp.transform.localScale.y, hp.transform.localScale.z);
    }

    public void BatteryCharge(float coolLength) {
        battery.value = 0;
        fullCharge.gameObject.SetActive(false);
        StartCoroutine(ChargeRoutine(coolLength));
    }

    private IEnumerator ChargeRoutine(float duration)
    {
        float start = battery.value;
        float target = 1;
        float time = 0;

        // A duration of 0 or less skips the loop and fills the bar at once. The refill uses scaled
        // time, so it slows whenever the time scale is reduced.
        while (time < duration)
        {
            time += Time.deltaTime;
            battery.value = Mathf.Lerp(start, target, time / duration);
            yield return null;
        }

        battery.value = target;
        fullCharge.gameObject.SetActive(true);
    }
}
