/*
 * Drives a first-person player: it reads Input System actions each frame, moves a Rigidbody in
 * FixedUpdate, drains health over time and shows the death screen when health reaches zero. The
 * Parry coroutine halves the time scale, turns on the force-field collider and marks projectiles
 * inside it as stopped. ProjectileController then polls isParrying and the looking point to freeze
 * and relaunch those projectiles. Health and score changes are pushed to UIController, which also
 * runs the battery recharge after each parry. canParry is cleared when a parry starts and set
 * again only after both the window and the cooldown have passed.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

public class PlayerController : MonoBehaviour
{
    public GameObject head;
    public GameObject forceField;
    public GameObject ffMesh;
    public GameObject UI;
    public GameObject Death;
    public GameObject warning;

    public Rigidbody rb;

    public Material activeFF;
    public Material inactiveFF;
    public AudioSource audioSrc;
    public AudioSource audioWalk;

    /// <summary>
    /// Clamped to 0..100 on every Update, so an amount pushed above 100 by ChangeHealth falls back
    /// on the next frame.
    /// </summary>
    [Range(0, 100)] public float health = 100;
    [Header("Settings")]
    [HideInInspector] public bool isInvulnerable;
    public float speed = 2;
    [Range(0.1f, 10)] public float sens = 1;
    public float jumpForce = 5;
    public int score = 0;
    public float parryWindow = 1;
    public float parryCooldown = 1;

    [HideInInspector] public bool isParrying = false;
    [HideInInspector] public Vector3 looking;
    private bool canParry = true;


    private Vector2 move; 
    private Vector2 look; 

    private float xAngle;
    private float yAngle;
    private bool isGrounded;

    private bool jumpReq;

    public AudioClip walk;

    public AudioClip activate;
    public AudioClip deactivate;
    public AudioClip shot;
    public AudioClip turrethit;

    [HideInInspector] public bool IsDead = false;



    void Start()
    {
        Cursor.lockState = CursorLockMode.Locked;

        UI.GetComponent<UIController>().UpdateScoreNumber(score);
    }
    void Update()
    {
        move = InputSystem.actions["Move"].ReadValue<Vector2>();
        // Volume follows the input magnitude, so the walk audio goes silent when there is no
        // movement input.
        audioWalk.volume = Mathf.Abs(move.magnitude);
        float y = head.transform.eulerAngles.y;
        // Only the head's yaw is copied to the body, so looking up or down never tilts the
        // movement frame used in FixedUpdate.
        transform.rotation = Quaternion.Euler(0, y, 0);

        if (InputSystem.actions["Parry"].triggered && canParry)
        {
            canParry = false;

            StartCoroutine(Parry());
        }

        // Releasing early ends the visuals, collider and slow motion at once. The Parry coroutine
        // still runs its own end steps when the window expires, including halving sens.
        if (InputSystem.actions["Release"].triggered && isParrying)
        {
            isParrying = false;
            ffMesh.GetComponent<Renderer>().material = inactiveFF;
            Time.timeScale = 1f;
            forceField.GetComponent<Collider>().enabled = false;
            audioSrc.PlayOneShot(deactivate);
        }

        LayerMask ignoreMask = LayerMask.GetMask("Ignore Raycast"); 
        Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0f));

        // Aims from the screen centre and skips the Ignore Raycast layer. When nothing is hit, the
        // point 10 units along the ray is used, so looking always has a target for projectiles
        // that are relaunched on release.
        if (Physics.Raycast(ray, out var hit, Mathf.Infinity, ~ignoreMask))
        {
            looking = hit.point;
        }
        else
        {
            looking = ray.GetPoint(10f);
        }

        health = Mathf.Clamp(health, 0, 100);
        // IsDead makes the death sequence run once. The UI object is hidden only after its timer
        // text is read, and disabling this component stops both Update and FixedUpdate.
        if (health <= 0 && !IsDead)
        {
            Cursor.lockState = CursorLockMode.None;
            IsDead = true;
            foreach (Spawner s in FindObjectsByType<Spawner>(FindObjectsSortMode.None)) { 
                s.gameObject.SetActive(false);
            }
            Death.SetActive(true);
            Death.GetComponent<UIDController>().ShowDeathScreen(UI.GetComponent<UIController>().timer.text);
            UI.SetActive(false);
            enabled = false;
        }

        if (!IsDead)
        {
            float radius = 10f;
            // Finds the closest projectile clone within 10 units. For example, clones at 1.5 and 4
            // units give nearestDist 1.5, which turns the warning on because it is at most 2.
            Collider[] hits = Physics.OverlapSphere(transform.position, radius);

            float nearestDist = radius;

            foreach (var col in hits)
            {
                if (col.gameObject.name == "Projectile(Clone)")
                {
                    float dist = Vector3.Distance(transform.position, col.transform.position);
                    if (dist < nearestDist)
                    {
                        nearestDist = dist;
                    }
                }
            }

            if (nearestDist <= 2)
            {
                GameObject.Find("UI").GetComponent<UIController>().warning.enabled = true;
            }
            else
            {
                GameObject.Find("UI").GetComponent<UIController>().warning.enabled = false;
            }

            if (!isInvulnerable)
            {
                // Drains 2 health per scaled second, so a full bar empties in 50 seconds when
                // nothing else changes it, and drains at half that rate while a parry slows time.
                health -= 2f * Time.deltaTime;

                GameObject.Find("UI").GetComponent<UIController>().UpdateHealthNumber(health);
            }
        }
    }

    void FixedUpdate()
    {
        if (health > 0)
        {
            // Normalizing keeps diagonal input from exceeding speed. The y velocity is kept so
            // that gravity and jumps are not overwritten.
            Vector3 local = new Vector3(move.x, 0, move.y).normalized;
            Vector3 worldMove = transform.TransformDirection(local) * speed;

            rb.linearVelocity = new Vector3(worldMove.x, rb.linearVelocity.y, worldMove.z);

            // The player counts as grounded when something outside Ignore Raycast lies within 1
            // unit below the transform's position.
            isGrounded = Physics.Raycast(transform.position, Vector3.down, 1f, ~LayerMask.GetMask("Ignore Raycast"));

            if (InputSystem.actions["Jump"].IsPressed() && isGrounded)
            {
                // Zeroing vertical velocity first gives every jump impulse the same height
                // whatever the falling speed. Because IsPressed is checked, holding jump repeats
                // the jump whenever the player is grounded.
                rb.linearVelocity = new Vector3(rb.linearVelocity.x, 0f, rb.linearVelocity.z);
                rb.AddForce(Vector3.up * jumpForce, ForceMode.Impulse);
            }
        }
    }
    public void IncreaseScore(int adding)
    {
        score += adding;

        UI.GetComponent<UIController>().UpdateScoreNumber(score);
    }

    public void ChangeHealth(float amount) {
        health += amount;
        UI.GetComponent<UIController>().UpdateHealthNumber(health);

    }

    IEnumerator Parry()
    {
        isParrying = true;
        ffMesh.GetComponent<Renderer>().material = activeFF;
        // The real-time waits below keep the window and cooldown lengths unaffected by this halved
        // time scale.
        Time.timeScale = 0.5f;
        sens *= 2;
        forceField.GetComponent<Collider>().enabled = true;

        // Freezing happens once, when the parry starts, for projectile clones that overlap a box
        // of the collider's size placed at the force field.
        Vector3 halfExtents = forceField.GetComponent<BoxCollider>().size / 2;
        Collider[] nearbyObjects = Physics.OverlapBox(forceField.transform.position, halfExtents, forceField.transform.rotation);
        foreach (var col in nearbyObjects)
        {
            if (col.gameObject.name == "Projectile(Clone)")
            {
                col.GetComponent<ProjectileController>().stopped = true;
            }
        }
        audioSrc.PlayOneShot(activate);

        yield return new WaitForSecondsRealtime(parryWindow);
        // The UI object is inactive after death and GameObject.Find only returns active objects,
        // so the recharge display is skipped.
        if (!IsDead)
        {
            GameObject.Find("UI").GetComponent<UIController>().BatteryCharge(parryCooldown);
        }
        isParrying = false;
        ffMesh.GetComponent<Renderer>().material = inactiveFF;
        Time.timeScale = 1f;
        sens /= 2;
        forceField.GetComponent<Collider>().enabled = false;

        // Skips a second deactivate sound when Release fires on the same frame the window ends.
        if (!InputSystem.actions["Release"].triggered)
        {
            audioSrc.PlayOneShot(deactivate);
        }

        yield return new WaitForSecondsRealtime(parryCooldown);
        canParry = true;
    }
}
