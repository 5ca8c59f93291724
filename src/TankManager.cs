using UnityEngine;

/// <summary>
/// Turns the car's player control (its TankMovement and TankShooting) on and off for TankHealth.
/// </summary>
public class TankManager : MonoBehaviour
{
    public void EnableControl()
    {
        SetControl(true);
    }

    public void DisableControl()
    {
        SetControl(false);
    }

    void SetControl(bool x)
    {
        TankMovement movement = GetComponent<TankMovement>();
        TankShooting shooting = GetComponent<TankShooting>();
        if (movement != null)
            movement.enabled = x;
        if (shooting != null)
            shooting.enabled = x;
    }
}
