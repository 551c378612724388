/*
 * Tilts the object with the Look input: vertical input pitches it and horizontal input yaws it.
 * Each frame it eases toward that pose, so with no input it settles back to its rest rotation.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class Sway : MonoBehaviour
{
    [SerializeField] private float smooth;

    [SerializeField] private float swayMultiplier;

    void Update()
    {
        float mouseX = InputSystem.actions["Look"].ReadValue<Vector2>().x * swayMultiplier;
        float mouseY = InputSystem.actions["Look"].ReadValue<Vector2>().y * swayMultiplier;

        Quaternion xRot = Quaternion.AngleAxis(-mouseY, Vector3.right);
        Quaternion yRot = Quaternion.AngleAxis(mouseX, Vector3.up);
        Quaternion targetRot = xRot * yRot;

        // The blend fraction is deltaTime * smooth, so a larger smooth makes it follow faster.
        transform.localRotation = Quaternion.Slerp(transform.localRotation, targetRot, Time.deltaTime * smooth);
    }
}
