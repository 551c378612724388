/*
 * Whenever the music source stops, such as after a first clip ends, it switches to the loop clip
 * and plays it repeatedly.
 */
using UnityEngine;
using UnityEngine.UI;

public class MusicController : MonoBehaviour
{
    public AudioSource music;
    public AudioClip loop;
    void Update()
    {
        if (!music.isPlaying)
        {
            music.clip = loop;
            music.loop = true;
            music.Play();
        }
    }
}
