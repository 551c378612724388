/*
 * Drives one enemy. It starts firing two real-time seconds after spawn, keeps its body turned
 * toward the object named "Player", and removes itself once health reaches zero. Before it goes,
 * it gives the player a bonus if it was parried and, on a tutorial enemy, ends the tutorial.
 */
using System.Collections;
using UnityEngine;

public class EnemyController : MonoBehaviour
{
    public GameObject projectile;
    public GameObject body;

    public float health;
    public float moveSpeed;
    public float atkSpeed;
    public bool parried = false;
    public bool isTutorial;

    void Start()
    {
        StartCoroutine(TutorialWait());
    }
    void Update()
    {
        if (health <= 0)
        {
            // Destroy only takes effect at the end of the frame, so the reward and tutorial steps
            // below still run this frame.
            Destroy(gameObject);
            if (parried)
            {
                GameObject.Find("Player").GetComponent<PlayerController>().IncreaseScore(200);
                GameObject.Find("Player").GetComponent<PlayerController>().ChangeHealth(+20);
            }
            if (isTutorial)
            {
                GameObject.Find("Misc").GetComponent<Tutorial>().EndTutorial();
            }
        }

        // Recomputed every frame so the body keeps facing the player.
        body.transform.rotation = Quaternion.LookRotation((GameObject.Find("Player").transform.position - transform.position).normalized);
    }
    IEnumerator Attack()
    {
        var waitTime = new WaitForSeconds(atkSpeed);
        // Loops until the object is destroyed, firing once every atkSpeed seconds.
        while (true)
        {
            GameObject.Find("Player").GetComponent<PlayerController>().audioSrc.PlayOneShot(GameObject.Find("Player").GetComponent<PlayerController>().shot);
            Vector3 direction = GameObject.Find("Player").transform.position - transform.position;
            // Spawns the shot 1.5 units toward the player so it starts outside the enemy.
            Instantiate(projectile, transform.position + direction.normalized * 1.5f, Quaternion.LookRotation(direction.normalized));
            yield return waitTime;
        }
    }

    IEnumerator TutorialWait()
    {
        yield return new WaitForSecondsRealtime(2);

        StartCoroutine(Attack());
    }
}
