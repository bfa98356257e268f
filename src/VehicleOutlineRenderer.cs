/*
 * Eases the vehicle's outline colour toward a target each frame and writes it as _OutlineColor
 * into the sibling VehicleRenderer's property block, which VehicleRenderer applies to its
 * renderer. The target is _defaultColor, or, while the proxy reports the oncoming lane, a pulse
 * between the two oncoming colours.
 */
using UnityEngine;

public class VehicleOutlineRenderer : MonoBehaviour {

    private VehicleRenderer _vehicleRenderer;
    private VehiclePhysics _vehiclePhysics;
    private VehicleProxy _vehicleProxy;

    private Color _color;

    [SerializeField]
    private Color _defaultColor;

    [SerializeField]
    private Color _oncomingColor1;

    [SerializeField]
    private Color _oncomingColor2;

    [SerializeField]
    private Color _boostingColor;

    [SerializeField]
    private float _flashSpeed = 10.0f;

    [SerializeField]
    private float _interpSpeed = 4.0f;

    private void Start()
    {
        InitProperties();

        _color = _defaultColor;
    }

    private void InitProperties()
    {
        if (_vehicleRenderer == null)
        {
            _vehicleRenderer = GetComponent<VehicleRenderer>();
        }

        if (_vehiclePhysics == null)
        {
            _vehiclePhysics = GetComponentInParent<VehiclePhysics>();
        }

        if (_vehicleProxy == null && _vehiclePhysics != null)
        {
            _vehicleProxy = VehicleManager.Instance.GetVehicleProxy(_vehiclePhysics);
        }
    }

    private void Update()
    {
        InitProperties();

        if (_vehicleRenderer == null || _vehicleProxy == null)
        {
            return;
        }

        MaterialPropertyBlock matPropBlock = _vehicleRenderer.MatPropBlock;
        if (matPropBlock == null)
        {
            return;
        }

        Color desiredColor = _defaultColor;
        if (_vehicleProxy.InOncomingLane)
        {
            // The sine is mapped from -1..1 to 0..1; with _flashSpeed 10 one full pulse takes
            // about 0.63 seconds.
            desiredColor = Color.Lerp(_oncomingColor1, _oncomingColor2, (Mathf.Sin(Time.time * _flashSpeed) * 0.5f) + 0.5f);
        }
        // Moves Time.deltaTime * _interpSpeed of the way each frame: about 6.7% per frame at 60
        // fps with speed 4.
        _color = Color.Lerp(_color, desiredColor, Time.deltaTime * _interpSpeed);

        matPropBlock.SetColor("_OutlineColor", _color);
    }
}
