/*
 * Applies timed power-ups and debuffs to the PlayerController on the same object and to the scene
 * object named ForceField, and each effect undoes itself after a wait. Effects are grouped into
 * slots for speed, invulnerability, parry cooldown and force-field scale, each holding at most one
 * coroutine. Starting an effect stops the running coroutine in its slot, so that coroutine's
 * restore step never runs and the new effect replaces the old one instead of stacking. All waits
 * use scaled time, so durations stretch while a parry halves the time scale.
 */
using System.Collections;
using UnityEngine;

public class PowerUpManager : MonoBehaviour
{
    private PlayerController player;
    private GameObject barrier;
    private Collider barrierCollider;

    private Vector3 barrierOriginalPosition;
    private Vector3 barrierOriginalScale;
    private float originalSpeed;

    private Coroutine speedRoutine;
    private Coroutine invulRoutine;
    private Coroutine parryRoutine;
    private Coroutine forceFieldRoutine;

    /// <summary>
    /// Baselines are captured once here. ForceField must be active when this runs, because
    /// GameObject.Find only returns active objects.
    /// </summary>
    void Awake()
    {
        player = GetComponent<PlayerController>();
        barrier = GameObject.Find("ForceField");
        barrierCollider = barrier.GetComponent<Collider>();
        barrierOriginalPosition = barrier.transform.position;
        barrierOriginalScale = barrier.transform.localScale;
        originalSpeed = player.speed;
    }
    public void ForceFieldScale(Vector3 amount, float duration)
    {
        if (forceFieldRoutine != null)
            StopCoroutine(forceFieldRoutine);

        forceFieldRoutine = StartCoroutine(ForceFieldScaleRoutine(amount, duration));
    }
    IEnumerator ForceFieldScaleRoutine(Vector3 amount, float duration)
    {
        // The scale is set outright, so any change left by a stopped routine is simply
        // overwritten.
        barrier.transform.localScale = amount;

        barrierCollider.enabled = true;

        yield return new WaitForSeconds(duration);

        barrier.transform.localScale = barrierOriginalScale;
    }
    public void ForceFieldScaleDebuff(Vector3 amount, float duration)
    {
        if (forceFieldRoutine != null)
            StopCoroutine(forceFieldRoutine);

        forceFieldRoutine = StartCoroutine(ForceFieldScaleDebuffRoutine(amount, duration));
    }
    IEnumerator ForceFieldScaleDebuffRoutine(Vector3 amount, float duration)
    {
        // Shrinks from the original scale, not the current one, and floors each axis at 0.1. An
        // original of (1,1,1) with an amount of (0.5,2,0.5) gives (0.5,0.1,0.5).
        Vector3 target = barrierOriginalScale - amount;
        target = new Vector3(
            Mathf.Max(target.x, 0.1f),
            Mathf.Max(target.y, 0.1f),
            Mathf.Max(target.z, 0.1f)
        );

        barrier.transform.localScale = target;

        barrierCollider.enabled = true;

        yield return new WaitForSeconds(duration);

        barrier.transform.localScale = barrierOriginalScale;
    }

    /// <summary>
    /// Goes through ChangeHealth so the health bar refreshes along with the value.
    /// </summary>
    public void Heal(float amount)
    {
        player.ChangeHealth(amount);
    }
    public void SpeedBoost(float amount, float duration)
    {
        if (speedRoutine != null)
            StopCoroutine(speedRoutine);
        // Resetting to the baseline stands in for the stopped routine's undo. At base speed 2, two
        // +3 boosts in a row give 5, not 8.
        player.speed = originalSpeed;

        speedRoutine = StartCoroutine(SpeedRoutine(amount, duration));
    }
    public void InvertedMovement(float amount, float duration)
    {
        if (speedRoutine != null)
            StopCoroutine(speedRoutine);
        player.speed = originalSpeed;

        speedRoutine = StartCoroutine(InvertedMovementRoutine(amount, duration));
    }
    IEnumerator InvertedMovementRoutine(float amount, float duration)
    {
        player.speed += amount;
        yield return new WaitForSeconds(duration);
        player.speed -= amount;
    }
    IEnumerator SpeedRoutine(float amount, float duration)
    {
        player.speed += amount;
        yield return new WaitForSeconds(duration);
        player.speed -= amount;
    }
    public void Invulnerability(float duration)
    {
        // The fresh routine clears the flag only after the new duration, so repeated pickups
        // extend invulnerability instead of adding it up.
        if (invulRoutine != null)
            StopCoroutine(invulRoutine);

        invulRoutine = StartCoroutine(InvulRoutine(duration));
    }

    IEnumerator InvulRoutine(float duration)
    {
        player.isInvulnerable = true;
        yield return new WaitForSeconds(duration);
        player.isInvulnerable = false;
    }
    public void ReduceParryCooldown(float multiplier, float duration)
    {
        if (parryRoutine != null)
            StopCoroutine(parryRoutine);

        parryRoutine = StartCoroutine(ParryRoutine(multiplier, duration));
    }

    IEnumerator ParryRoutine(float multiplier, float duration)
    {
        player.parryCooldown = multiplier;
        yield return new WaitForSeconds(duration);
        player.parryCooldown /= multiplier;
    }
}
