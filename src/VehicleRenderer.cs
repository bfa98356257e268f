/*
 * Drives a vehicle mesh's shader properties from gameplay events and swaps its mesh for level of
 * detail. Start caches components and subscribes to setup, damage, boost and invincibility events
 * on parent objects; the handlers only set fields and timers. Update turns those into a damage
 * tint, an invincibility emissive colour, alternating misc lights and boost trail widths, then
 * writes all of them into one MaterialPropertyBlock and applies it. The block is exposed so
 * VehicleOutlineRenderer can add its outline colour. Runs in edit mode and stays registered with
 * VehicleLODManager while enabled.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(MeshRenderer))]
[ExecuteInEditMode]
public class VehicleRenderer : MonoBehaviour, IScriptReloadListener
{
    public Color mainPaint = Color.red;
    public Color secondaryPaint = Color.white;
    public Color undamagedColor = Color.white;
    public Color damagedColor = Color.black;
    public List<Color> invincibleColors = new List<Color>();
    public float _invincibleColorChangeSpeed = 2.0f;

    private float _invincibleTimer;
    private bool _isInvincible;

    private float _damageTimer;
    private Color _tint = new Color(1.0f, 1.0f, 1.0f, 0.0f);
    private Color _emissive = new Color(0.0f, 0.0f, 0.0f, 0.0f);

    
    
    public float damageDelay = 0.2f;
    public float damageDuration = 1.0f;

    [SerializeField]
    private MeshLODGroup _meshLODGroup;

    [Range(0.0f, 1.0f)]
    public float miscLight1 = 0.0f;

    [Range(0.0f, 1.0f)]
    public float miscLight2 = 0.0f;

    [Range(0.0f, 1.0f)]
    public float headlights = 1.0f;

    [Range(0.0f, 1.0f)]
    public float brakes = 0.5f;

    [Range(0.0f, 1.0f)]
    public float indicators = 0.5f;

    private float sineSpeed = 15.0f;

    public bool useRandomPaintColours = true;

    private VehicleDamage _vehicleDamage;
    private VehicleSetupInstance _setupInstance;

    private MeshFilter _meshFilter;
    private MeshRenderer _meshRenderer;
    private MaterialPropertyBlock _matPropBlock;

    private bool _dirty;

    private bool _brakeTrailsEnabled;
    private float _brakeTrailAlpha;

    [SerializeField]
    private float _brakeTrailStartWidth = 0.15f;

    [SerializeField]
    private float _brakeTrailEndWidth = 0.1f;

    [SerializeField]
    private float _brakeTrailTime = 0.3f;

    [SerializeField]
    private float _brakeTrailChangeSpeed = 2.0f;

    public MeshLODGroup MeshLODGroup
    {
        get { return _meshLODGroup; }
        set { _meshLODGroup = value; }
    }

    public MeshRenderer MeshRenderer
    {
        get
        {
            return _meshRenderer;
        }
    }

    public MaterialPropertyBlock MatPropBlock
    {
        get
        {
            return _matPropBlock;
        }
    }

    private void OnEnable()
    {
        VehicleLODManager.AddVehicleRender(this);
    }

    private void OnDisable()
    {
        VehicleLODManager.RemoveVehicleRender(this);
    }

    private void Start()
    {
        InitProperties();

        VehicleSetupInstance vehicleSetupInstance = transform.GetComponentInParent<VehicleSetupInstance>();
        if (vehicleSetupInstance != null)
        {
            vehicleSetupInstance.sigSetupChanged += OnSetupChanged;
            // Applied once right away so the paint is set before any change event arrives.
            OnSetupChanged(vehicleSetupInstance.Setup);
        }

        VehiclePhysics vehiclePhysics = transform.GetComponentInParent<VehiclePhysics>();
        if (vehiclePhysics != null)
        {
            vehiclePhysics.sigDamageChanged.AddListener(OnDamaged);
            vehiclePhysics.sigBoostBegin += OnBoostBegin;
            vehiclePhysics.sigBoostEnd += OnBoostEnd;
        }

        if (_vehicleDamage != null)
        {
            _vehicleDamage.sigIsInvincibleChanged += OnInvincibilityChanged;
        }
    }

    /// <summary>
    /// An edit-mode script reload clears the cached non-serialized references; this refills them.
    /// </summary>
    public void OnScriptReload()
    {
        InitProperties();
    }

    public void InitProperties()
    {
        if (_meshFilter == null)
        {
            _meshFilter = GetComponent<MeshFilter>();
        }

        if (_meshRenderer == null)
        {
            _meshRenderer = GetComponent<MeshRenderer>();
        }

        if (_matPropBlock == null)
        {
            _matPropBlock = new MaterialPropertyBlock();
        }

        if (_vehicleDamage == null)
        {
            _vehicleDamage = GetComponentInParent<VehicleDamage>();
        }

        if (_setupInstance == null)
        {
            _setupInstance = GetComponentInParent<VehicleSetupInstance>();
        }
    }

    private void Update()
    {
        // With sineSpeed 15 one pulse takes about 0.42 seconds; miscLight1 and miscLight2 always
        // sum to 1, so the two lights alternate.
        float sine = Mathf.Sin(sineSpeed * Time.time) * 0.5f + 0.5f;

        miscLight1 = sine;
        miscLight2 = 1.0f - sine;

        if (_damageTimer > 0.0f)
        {
            _damageTimer -= Time.deltaTime;
            if (_damageTimer <= 0.0f)
            {
                _damageTimer = 0.0f;
            }

            // The timer starts at damageDuration + damageDelay, so damageLerp begins above 1 and
            // Color.Lerp clamps it. Example: duration 1.0, delay 0.2 holds full damagedColor for
            // 0.2 seconds, then fades to undamagedColor over 1 second.
            float damageLerp = _damageTimer / damageDuration;
            _tint = Color.Lerp(undamagedColor, damagedColor, damageLerp);
        }

        // Reset every frame so the emissive drops to black on the first frame invincibility is
        // off.
        _emissive = Color.black;
        UpdateInvincibleEffect(Time.deltaTime);
        UpdateBrakeTrails(Time.deltaTime);

        _dirty = true;

        if (_dirty)
        {
            UpdateMeshMaterialProperties();
            _dirty = false;
        }
    }

    private void UpdateInvincibleEffect(float timeDelta)
    {
        if (_isInvincible && invincibleColors.Count > 0)
        {
            _invincibleTimer += timeDelta;
            // Cycles through the list at _invincibleColorChangeSpeed colours per second. Example:
            // 3 colours, speed 2, timer 1.25 gives 2.5, so index 2 blends halfway toward index 0.
            // The alpha fades in over the first second, since OnInvincibilityChanged resets the
            // timer.
            float lerp = ((_invincibleTimer * _invincibleColorChangeSpeed) % invincibleColors.Count);
            int fromIndex = (int)lerp;
            int toIndex = (fromIndex + 1) % invincibleColors.Count;
            float subLerp = lerp - fromIndex;

            _emissive = Color.Lerp(invincibleColors[fromIndex], invincibleColors[toIndex], subLerp);
            _emissive.a *= Mathf.Clamp01(_invincibleTimer);
        }
    }

    private void OnDamaged(bool damaged)
    {
        // On recovery the tint is reset here, because Update only recomputes it while the timer is
        // above 0.
        _damageTimer = damaged ? (damageDuration + damageDelay) : 0.0f;
        if (!damaged)
        {
            _tint = undamagedColor;
        }
    }

    private void OnBoostBegin()
    {
        _brakeTrailsEnabled = true;
    }

    private void OnBoostEnd()
    {
        _brakeTrailsEnabled = false;
    }

    private void UpdateBrakeTrails(float deltaTime)
    {
        // Boost events set the target; the alpha eases toward it, and widths and lifetime scale
        // with it, so at 0 the trails have zero width and zero time.
        float desiredState = _brakeTrailsEnabled ? 1 : 0;
        _brakeTrailAlpha = Mathf.Lerp(_brakeTrailAlpha, desiredState, deltaTime * _brakeTrailChangeSpeed);

        if (_setupInstance != null)
        {
            UpdateBrakeTrailRenderer(_setupInstance.leftBrakeLightTrail);
            UpdateBrakeTrailRenderer(_setupInstance.rightBrakeLightTrail);
        }
    }

    private void UpdateBrakeTrailRenderer(TrailRenderer trail)
    {
        if (trail == null)
        {
            return;
        }

        trail.startWidth = Mathf.Lerp(0.0f, _brakeTrailStartWidth, _brakeTrailAlpha);
        trail.endWidth = Mathf.Lerp(0.0f, _brakeTrailEndWidth, _brakeTrailAlpha);
        trail.time = Mathf.Lerp(0.0f, _brakeTrailTime, _brakeTrailAlpha);
    }

    private void OnSetupChanged(VehicleSetup setup)
    {
        // Random paint is used when the flag is set or no setup exists; both colours share one
        // random hue and differ only in the third component (0.7 vs 0.9). Mathf.Repeat leaves a
        // hue in [0,1) unchanged.
        if (useRandomPaintColours || setup == null)
        {
            float hue = Random.value;
            mainPaint = new ColorHSL(hue, 0.8f, 0.7f, 1.0f);
            secondaryPaint = new ColorHSL(Mathf.Repeat(hue, 1.0f), 0.8f, 0.9f, 1.0f);
        }
        else if (setup != null)
        {
            mainPaint = setup.mainPaint;
            secondaryPaint = setup.secondaryPaint;
        }
    }

    private void OnInvincibilityChanged(bool isInvincible)
    {
        _isInvincible = isInvincible;
        _invincibleTimer = 0.0f;
    }

    /// <summary>
    /// Rebuilds the block through InitProperties if it is missing, then pushes every value each
    /// frame, including ones other components set on the same block.
    /// </summary>
    private void UpdateMeshMaterialProperties()
    {
        if (_matPropBlock == null)
        {
            InitProperties();
        }

        _matPropBlock.SetColor("_Tint", _tint);
        _matPropBlock.SetColor("_Emissive", _emissive);
        _matPropBlock.SetColor("_MainPaint", mainPaint);
        _matPropBlock.SetColor("_SecondaryPaint", secondaryPaint);
        _matPropBlock.SetFloat("_Headlights", headlights);
        _matPropBlock.SetFloat("_Brakes", brakes);
        _matPropBlock.SetFloat("_Indicators", indicators);
        _matPropBlock.SetFloat("_MiscLight1", miscLight1);
        _matPropBlock.SetFloat("_MiscLight2", miscLight2);

        _meshRenderer.SetPropertyBlock(_matPropBlock);
    }

    /// <summary>
    /// Needs _meshLODGroup assigned and _meshFilter cached by InitProperties before it is called.
    /// </summary>
    public void SetLOD(int lod)
    {
        _meshFilter.sharedMesh = _meshLODGroup.GetMeshLOD(lod);
    }
}
