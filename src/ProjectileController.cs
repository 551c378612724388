/*
 * Moves a projectile along its forward axis each frame and reacts to the player's parry. While
 * stopped it holds still, and on Release it turns toward the player's looking point and flies at
 * ten times maxSpeed. Collisions damage the player, damage enemies only after a parry, and reflect
 * off Map-tagged surfaces until a bounce limit is reached.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class ProjectileController : MonoBehaviour
{
    private float speed;
    public float maxSpeed;

    public bool stopped;
    private bool parried;
    private int bounces;

    public GameObject particleHit;

    void Update()
    {
        // Moves with the speed set on the previous frame, so a speed change below takes effect on
        // the next frame. A new projectile starts at 0 and gets maxSpeed on its first Update.
        transform.Translate(Vector3.forward * speed * Time.deltaTime);

        if (stopped)
        {
            speed = 0;
            if (InputSystem.actions["Release"].triggered)
            {
                stopped = false;
                Vector3 direction = GameObject.Find("Player").GetComponent<PlayerController>().looking - transform.position;
                transform.rotation = Quaternion.LookRotation(direction.normalized);
                speed = maxSpeed * 10;

                parried = true;
            }
        }
        else if (speed == 0) {
            speed = maxSpeed;
        }

        // Once the parry ends, stopped is cleared and the zero-speed branch restarts the
        // projectile at maxSpeed on its old heading.
        if (!GameObject.Find("Player").GetComponent<PlayerController>().isParrying)
        {
            stopped = false;
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        Instantiate(particleHit, transform.position, Quaternion.identity);
        if (collision.gameObject.name == "Player")
        {
            GameObject.Find("Player").GetComponent<PlayerController>().ChangeHealth(-25f);
            Destroy(gameObject);
        }

        if (collision.gameObject.CompareTag("Enemy"))
        {
            if (parried)
            {
                GameObject.Find("Player").GetComponent<PlayerController>().audioSrc.PlayOneShot(GameObject.Find("Player").GetComponent<PlayerController>().turrethit);
                collision.gameObject.GetComponent<EnemyController>().health -= 1;
                collision.gameObject.GetComponent<EnemyController>().parried = parried;
            }
            Destroy(gameObject);
        }

        if (collision.gameObject.CompareTag("Map")) {


            Vector3 normal = collision.GetContact(0).normal;
            Vector3 reflected = Vector3.Reflect(transform.forward, normal);        
            transform.rotation = Quaternion.LookRotation(reflected.normalized);
            // Every bounce sets speed to 5, so a relaunched shot loses its tenfold speed at the
            // first wall.
            speed = 5;
            bounces++;
            if (parried && GameObject.Find("Player").GetComponent<PlayerController>().health > 0)
            {
                GameObject.Find("Player").GetComponent<PlayerController>().score += 25;
            }
            // Parried shots are destroyed on their third Map hit, other shots on their second.
            if (parried && bounces >= 3 || !parried && bounces >= 2)
            {
                Destroy(gameObject);
            }
        }
    }
}
