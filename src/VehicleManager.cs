using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the vehicles active now, each with the VehicleProxy the rest of the game reads it through.
/// Vehicles add and remove themselves.
/// </summary>
public class VehicleManager : SingletonBehaviour<VehicleManager>
{
    private List<VehiclePhysics> _activePhysics = new List<VehiclePhysics>();
    private Dictionary<VehiclePhysics, VehicleProxy> _proxies = new Dictionary<VehiclePhysics, VehicleProxy>();

    public List<VehiclePhysics> ActivePhysics
    {
        get { return _activePhysics; }
    }

    public VehicleProxy GetVehicleProxy(VehiclePhysics vehiclePhysics)
    {
        VehicleProxy proxy = null;
        _proxies.TryGetValue(vehiclePhysics, out proxy);
        return proxy;
    }

    public void AddVehicle(VehiclePhysics vehiclePhysics)
    {
        if (!_proxies.ContainsKey(vehiclePhysics))
        {
            _proxies[vehiclePhysics] = new VehicleProxy(vehiclePhysics);
            _activePhysics.Add(vehiclePhysics);
        }
    }

    public void RemoveVehicle(VehiclePhysics vehiclePhysics)
    {
        if (_proxies.Remove(vehiclePhysics))
        {
            _activePhysics.Remove(vehiclePhysics);
        }
    }
}
