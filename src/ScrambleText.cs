/*
 * Shows text with a scramble effect: characters lock into place left to right over the duration
 * while the rest show random characters each frame.
 */
using System.Collections;
using UnityEngine;
using TMPro;

public class ScrambleText : MonoBehaviour
{
    public TextMeshProUGUI textComponent;
    public float duration = 1f;
    public string characters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";

    private Coroutine currentRoutine;

    public void SetText(string newText)
    {
        // Stops any animation still running so two animations never write to the same text.
        if (currentRoutine != null)
            StopCoroutine(currentRoutine);

        currentRoutine = StartCoroutine(AnimateText(newText));
    }

    private IEnumerator AnimateText(string target)
    {
        float time = 0f;
        int length = target.Length;
        char[] result = new char[length];

        while (time < duration)
        {
            time += Time.deltaTime;
            // Example: with duration 1, length 10 and time 0.35, locked is 3, so the first 3
            // characters are final.
            int locked = Mathf.FloorToInt((time / duration) * length);

            for (int i = 0; i < length; i++)
            {
                if (i < locked)
                    result[i] = target[i];
                else
                    result[i] = characters[Random.Range(0, characters.Length)];
            }

            textComponent.text = new string(result);
            yield return null;
        }

        // Sets the exact target once the loop ends, since the last frame may still show random
        // characters.
        textComponent.text = target;
    }
}
