/*
 * Shows the death screen. It writes the player's score and the given timer into the death text,
 * then fades an image's alpha from 0 to 1 over fadeDuration.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIDController : MonoBehaviour
{

    public TextMeshProUGUI deathText;
    public Image fadeImage;

    public float fadeDuration = 3f;
    
    void Start()
    {
    }

    public void FadeToBlack()
    {
        StartCoroutine(FadeIn());
    }
    private IEnumerator FadeIn()
    {
        float time = 0f;
        // Keeps the image's RGB and changes only its alpha.
        Color original = fadeImage.color;

        while (time < fadeDuration)
        {
            time += Time.deltaTime;
            // Example: with fadeDuration 3, alpha is 0.5 after 1.5 seconds.
            float alpha = Mathf.Clamp01(time / fadeDuration);
            fadeImage.color = new Color(original.r, original.g, original.b, alpha);
            yield return null;
        }
    }

    public void ShowDeathScreen(string timer) {
        if (deathText == null)
        {
            // If no text was assigned, it looks one up by name.
            deathText = GameObject.Find("DeathText").GetComponent<TextMeshProUGUI>();
        }
        deathText.text = "Test Concluded.\nData: " + GameObject.Find("Player").GetComponent<PlayerController>().score + " Kb\n" + "in " + timer;
        FadeToBlack();
    }
}
