/*
 * Bobs the camera while there is Move input by adding a small offset to its local position each
 * frame. Every frame it also eases the position back toward where it started.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class ViewBobbing : MonoBehaviour
{
    public float amount;
    public float frequency;
    public float smooth;
    private Vector3 init;

    void Start()
    {
        init = transform.localPosition;
    }

    void Update()
    {
        if (InputSystem.actions["Move"].ReadValue<Vector2>().magnitude > 0)
        {
            StartVB();
        }
        StopVB();
    }

    private Vector3 StartVB()
    {
        Vector3 pos = Vector3.zero;
        // Since pos starts at zero, each Lerp returns target * smooth * deltaTime. The x wave runs
        // at half the y frequency, so the path traces a figure-eight.
        pos.x += Mathf.Lerp(pos.x, Mathf.Cos(Time.time * frequency / 2) * amount * 1.6f, smooth * Time.deltaTime);
        pos.y += Mathf.Lerp(pos.y, Mathf.Sin(Time.time * frequency) * amount * 1.4f, smooth * Time.deltaTime);
        transform.localPosition += pos;

        return pos;
    }
    private void StopVB()
    {
        if (transform.localPosition == init) return;
        // Moves a deltaTime fraction of the remaining distance each frame, so it slows as it nears
        // the start position.
        transform.localPosition = Vector3.Lerp(transform.localPosition, init, 1 * Time.deltaTime);
    }
}
