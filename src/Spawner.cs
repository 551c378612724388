/*
 * Waits until its start counter passes 2 seconds, then spawns enemies at random points within this
 * object's x/z scale. The wait between spawns shrinks as the UI timer grows.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Spawner : MonoBehaviour
{
    public GameObject enemy;

    public float interval;
    public float start;

    private bool started;
    void Update()
    {
        start += Time.deltaTime;
        if (start > 2 && !started) {
            started = true;
            StartCoroutine(Spawn());
        }
    }

    IEnumerator Spawn()
    {
        // Scatters the enemy within the object's footprint, 0.5 units up.
        Instantiate(enemy, transform.position + new Vector3(Random.Range(-transform.lossyScale.x / 2, transform.lossyScale.x / 2), 0.5f, Random.Range(-transform.lossyScale.z / 2, transform.lossyScale.z / 2)), Quaternion.identity);
        // The divisor is timer/30 clamped to 1..5. Example: timer 90 and interval 6 give a
        // 2-second wait.
        yield return new WaitForSeconds(interval / Mathf.Clamp(GameObject.Find("UI").GetComponent<UIController>().time / 30, 1f, 5f));
        StartCoroutine(Spawn());
    }
}
