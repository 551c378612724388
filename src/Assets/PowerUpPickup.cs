/*
 * When the player touches this pickup, it shows the pickup's type in a UI label and waits two
 * seconds. It then adds the duration to the label, calls the matching PowerUpManager effect on the
 * player and hides the pickup. Start must run first so that the label reference is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class PowerUpPickup : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Get reference to the UI text
        PowerUpText = GameObject.Find("PowerUpText").GetComponent<TextMeshProUGUI>();
    }

    /// <summary>
    /// Unity runs this trigger handler as a coroutine, so the effect is applied only after the wait
    /// below finishes.
    /// </summary>
    IEnumerator OnTriggerEnter(Collider other) {
        

        if (other.CompareTag("Player")) {
            PowerUpManager state = other.GetComponent<PowerUpManager>();

            PowerUpText.text = "Power Up: " + type.ToString();
            // Waiting on the nested coroutine keeps the first message on screen for two seconds
            // before it is replaced.
            yield return StartCoroutine(WaitAndPrint(2.0f));
            PowerUpText.text = "Power Up: " + type.ToString() + " for " + duration.ToString() + " seconds!";

            // Apply the effect of this power-up type to the Player
            switch (type) {
                case PowerType.Heal:
                    state.Heal(value);
                    break;
                case PowerType.Speed:
                    state.SpeedBoost(value, duration);
                    break;
                case PowerType.Invulnerability:
                    state.Invulnerability(duration);
                    break;
                case PowerType.ParryBoost:
                    state.ReduceParryCooldown(value, duration);
                    break;
                case PowerType.ForceFieldScale:
                    // Scale is uniform: a value of 1.5 becomes (1.5, 1.5, 1.5).
                    state.ForceFieldScale(Vector3.one * value, duration);
                    break;
                case PowerType.ForceFieldScaleDebuff:
                    state.ForceFieldScaleDebuff(Vector3.one * value, duration);
                    break;
                case PowerType.InvertedMovement:
                    state.InvertedMovement(value, duration);
                    break;
            }
            // Deactivating the object stops further trigger calls on this pickup.
            gameObject.SetActive(false); // Deactivate power-up after use
            
        }
    }

    private IEnumerator WaitAndPrint(float waitTime)
    {
        
        yield return new WaitForSeconds(waitTime);
        print("WaitAndPrint " + Time.time);
    }

    public TextMeshProUGUI PowerUpText;  // Reference to the UI text component

    private float timer;



    private IEnumerator coroutine;

    public enum PowerType {
        Heal,
        Speed,
        Invulnerability,
        ParryBoost,
        ForceFieldScale,
        ForceFieldScaleDebuff,
        InvertedMovement,
    }

    /// <summary>
    /// Heal uses only value, and Invulnerability uses only duration; the other types use both.
    /// </summary>
    public PowerType type = PowerType.Heal;

    // Magnitudes of different kinds
    public float value;

    // Duration (in seconds) of the effect
    public float duration;
}
