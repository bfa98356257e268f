using UnityEngine;
using UnityEngine.Events;
using System;

/// <summary>
/// Sits on the vehicle's root and registers the vehicle with VehicleManager while it is enabled.
/// The gameplay that damages and boosts the vehicle raises the signals.
/// </summary>
public class VehiclePhysics : MonoBehaviour
{
    public UnityEvent<bool> sigDamageChanged = new UnityEvent<bool>();
    public Action sigBoostBegin;
    public Action sigBoostEnd;

    // Start covers a vehicle that was enabled before the VehicleManager existed.
    private void Start()
    {
        Register();
    }

    private void OnEnable()
    {
        Register();
    }

    private void OnDisable()
    {
        if (VehicleManager.Instance != null)
        {
            VehicleManager.Instance.RemoveVehicle(this);
        }
    }

    private void Register()
    {
        if (VehicleManager.Instance != null)
        {
            VehicleManager.Instance.AddVehicle(this);
        }
    }
}
