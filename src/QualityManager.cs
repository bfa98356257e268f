/*
 * Picks a graphics quality level at startup and keeps the frame rate up at runtime. Start records
 * hardware info into Transient, sets quality 2 (firing sigQualityChanged) and maps it to a Unity
 * quality level. It then applies the "HighQualityMode" preference to post-processing and
 * frame-rate settings and re-applies it whenever that preference changes. Update smooths the
 * measured FPS and, every _renderScaleCheckDelay seconds, steps the uber post-process render scale
 * and toggles fog.
 */
using UnityEngine;
using System;
using UnityStandardAssets.ImageEffects;

public class QualityManager : SingletonBehaviour<QualityManager>
{
    [SerializeField]
    private int _quality = 0;

    [SerializeField]
    private int _imageEffectsThreshold;

    [SerializeField]
    private SimpleUberPostProcess _uberPostProcess;

    [SerializeField]
    private float _fps = 60.0f;

    [SerializeField]
    private float _minRenderScale = 0.5f;

    [SerializeField]
    private float _renderScaleCheckDelay = 0.5f;

    private int _systemMemorySize;
    private int _processorCount;
    private int _processorFrequency;
    private int _graphicsShaderLevel;
    private int _graphicsMemorySize;

    private float _timeTillNextResCheck;

    /// <summary>
    /// Raised by SetQuality only when the value actually changes; HighQualityOnly listens here.
    /// </summary>
    public static Action<int> sigQualityChanged;

    private DepthOfFieldDeprecated m_depthOfFieldDeprecated;
    private SimpleUberPostProcess m_simpleUberPostProcess;

    private string m_qualityKey = "HighQualityMode";

    public int Quality
    {
        get
        {
            return _quality;
        }
    }

    // Use this for initialization
    private void Start()
    {
        InitQualityAttributes();

        // Maps _quality onto Unity levels with clamping: quality 2 gives lerpValue 0 and level 2,
        // quality 1 gives 0.5 and level 1, quality 0 or below gives level 0.
        float lerpValue = Mathf.Clamp01(1.0f - (_quality / 2.0f));
        int qualityLevel = (int)Mathf.Lerp(2.0f, 0.0f, lerpValue);

        QualitySettings.SetQualityLevel(qualityLevel);

        // Defaults of no vsync at 30 fps; the OnPrefsChanged call below replaces them when the
        // preference is on.
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 30;
        Transient.SetBool("DEVELOPMENT_BUILD", false);

        if (_uberPostProcess != null)
        {
            _uberPostProcess.RenderScale = 1.0f;
        }
        

        m_depthOfFieldDeprecated = FindObjectOfType<DepthOfFieldDeprecated>();
        m_simpleUberPostProcess = FindObjectOfType<SimpleUberPostProcess>();
        OnPrefsChanged(m_qualityKey);
        PrefsManager.AddChangedSignal(m_qualityKey, OnPrefsChanged);
    }

    /// <summary>
    /// Handles only the "HighQualityMode" key. On: post-process enabled, high depth-of-field blur,
    /// vsync every frame, 60 fps target. Off: low blur with no smoothing or spread, no vsync, 30
    /// fps.
    /// </summary>
    private void OnPrefsChanged(string key)
    {
        if (key == m_qualityKey)
        {
            var enableUberPostProcess = PrefsManager.GetBool(m_qualityKey, false);
            m_simpleUberPostProcess.enabled = enableUberPostProcess;
            if (enableUberPostProcess)
            {
                m_depthOfFieldDeprecated.bluriness = DepthOfFieldDeprecated.DofBlurriness.High;
                m_depthOfFieldDeprecated.smoothness = 2f;
                m_depthOfFieldDeprecated.maxBlurSpread = 4f;
                QualitySettings.vSyncCount = 1;
                Application.targetFrameRate = 60;
            }
            else
            {
                m_depthOfFieldDeprecated.bluriness = DepthOfFieldDeprecated.DofBlurriness.Low;
                m_depthOfFieldDeprecated.smoothness = 0f;
                m_depthOfFieldDeprecated.maxBlurSpread = 0f;
                QualitySettings.vSyncCount = 0;
                Application.targetFrameRate = 30;
            }
        }
    }
    

    // Update is called once per frame
    private void Update()
    {
        float currentFps = 1.0f / Time.unscaledDeltaTime;
        // Exponential smoothing weighted by frame time: at 60 fps each frame moves the average
        // about 1.7% toward the instant value, so short spikes barely shift it.
        _fps = Mathf.Lerp(_fps, currentFps, Time.unscaledDeltaTime);

        Transient.SetInt("SYS_FPS", (int)_fps);
        if (_uberPostProcess != null)
        {
            Transient.SetFloat("SYS_RENDERSCALE", _uberPostProcess.RenderScale);
        }

        _timeTillNextResCheck -= Time.unscaledDeltaTime;
        if (_timeTillNextResCheck < 0.0f)
        {
            _timeTillNextResCheck = _renderScaleCheckDelay;
            if (_uberPostProcess != null)
            {
                float renderScale = _uberPostProcess.RenderScale;
                // Between 30 and 40 fps the scale holds, and fog changes only below 20 or above
                // 50. Example: scale 0.7 at 25 fps becomes 0.6 after one check; the clamp stops
                // the fall at _minRenderScale and the rise at 1.
                if (_fps < 30.0f)
                {
                    renderScale -= 0.1f;

                    if (_fps < 20.0f)
                    {
                        RenderSettings.fog = false;
                    }
                }
                else if (_fps > 40.0f)
                {
                    renderScale += 0.05f;

                    if (_fps > 50.0f)
                    {
                        RenderSettings.fog = true;
                    }
                }
                renderScale = Mathf.Clamp(renderScale, _minRenderScale, 1.0f);

                if (_uberPostProcess != null)
                {
                    _uberPostProcess.RenderScale = renderScale;
                }
            }
        }
    }

    private void InitQualityAttributes()
    {
        _processorCount = SystemInfo.processorCount;
        Transient.SetInt("SYS_PROCESSOR_COUNT", _processorCount);

        _processorFrequency = SystemInfo.processorFrequency;
        Transient.SetInt("SYS_PROCESSOR_FREQUENCY", _processorFrequency);

        _graphicsShaderLevel = SystemInfo.graphicsShaderLevel;
        Transient.SetInt("SYS_SHADER_LEVEL", _graphicsShaderLevel);

        _systemMemorySize = SystemInfo.systemMemorySize;
        Transient.SetInt("SYS_SYSTEM_MEMORY_SIZE", _systemMemorySize);

        _graphicsMemorySize = SystemInfo.graphicsMemorySize;
        Transient.SetInt("SYS_GRAPHICS_MEMORY_SIZE", _graphicsMemorySize);

        Transient.SetInt("SYS_SCREEN_WIDTH", Screen.width);
        Transient.SetInt("SYS_SCREEN_HEIGHT", Screen.height);

        // Setting -1 first makes the change check in SetQuality pass, so listeners hear about
        // quality 2 even when the serialized value is already 2.
        _quality = -1;
        SetQuality(2);
    }

    public void SetQuality(int quality)
    {
        if (_quality != quality)
        {
            _quality = quality;

            Transient.SetInt("GRAPHICS_QUALITY", _quality);

            if (sigQualityChanged != null)
            {
                sigQualityChanged(_quality);
            }
        }
    }
}
