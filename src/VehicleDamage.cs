using UnityEngine;
using System;

/// <summary>
/// Sits on the vehicle's root. The gameplay that makes the vehicle invincible raises the signal.
/// </summary>
public class VehicleDamage : MonoBehaviour
{
    public Action<bool> sigIsInvincibleChanged;
}
