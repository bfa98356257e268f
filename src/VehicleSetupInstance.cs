using UnityEngine;
using System;

/// <summary>
/// Sits on the vehicle's root: the setup it runs with now, and its brake-light trails.
/// </summary>
public class VehicleSetupInstance : MonoBehaviour
{
    [SerializeField]
    private VehicleSetup _setup;

    public TrailRenderer leftBrakeLightTrail;
    public TrailRenderer rightBrakeLightTrail;

    public Action<VehicleSetup> sigSetupChanged;

    public VehicleSetup Setup
    {
        get { return _setup; }
        set
        {
            _setup = value;
            if (sigSetupChanged != null)
            {
                sigSetupChanged(_setup);
            }
        }
    }
}
