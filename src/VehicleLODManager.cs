using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Each frame gives every enabled VehicleRenderer the level of detail of its distance to the main
/// camera.
/// </summary>
public class VehicleLODManager : MonoBehaviour
{
    private static List<VehicleRenderer> _vehicleRenderers = new List<VehicleRenderer>();

    // The distance at which each level after the first begins, rising.
    [SerializeField]
    private float[] _lodDistances = new float[0];

    public static void AddVehicleRender(VehicleRenderer vehicleRenderer)
    {
        _vehicleRenderers.Add(vehicleRenderer);
    }

    public static void RemoveVehicleRender(VehicleRenderer vehicleRenderer)
    {
        _vehicleRenderers.Remove(vehicleRenderer);
    }

    private void Update()
    {
        Camera camera = Camera.main;
        if (camera == null)
        {
            return;
        }

        for (int i = 0; i < _vehicleRenderers.Count; ++i)
        {
            float distance = Vector3.Distance(camera.transform.position, _vehicleRenderers[i].transform.position);
            int lod = 0;
            while (lod < _lodDistances.Length && distance > _lodDistances[lod])
            {
                ++lod;
            }
            _vehicleRenderers[i].SetLOD(lod);
        }
    }
}
