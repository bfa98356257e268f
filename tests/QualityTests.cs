/*
 * Checks the quality manager against the stub settings: what start records, the high-quality
 * preference, render scale and fog driven by frame time, and the events sent when quality changes.
 */
using System;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Xunit;

public class QualityTests
{
    /// <summary>
    /// xUnit makes a new instance of the class for each test, so each test starts with a fresh
    /// scene.
    /// </summary>
    private ExampleScene _scene = new ExampleScene();

    [Fact]
    public void StartRecordsTheMachineAndPicksQualityTwo()
    {
        Host.Step(0.1f);
        Assert.Equal(Environment.ProcessorCount, Transient.Get("SYS_PROCESSOR_COUNT"));
        Assert.Equal(SystemInfo.systemMemorySize, Transient.Get("SYS_SYSTEM_MEMORY_SIZE"));
        Assert.Equal(false, Transient.Get("DEVELOPMENT_BUILD"));
        Assert.Equal(2, Transient.Get("GRAPHICS_QUALITY"));
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        Assert.False(_scene.highQualityOnly.activeSelf);
    }

    [Fact]
    public void HighQualityModeIsAppliedAtStartAndOnEachChange()
    {
        PrefsManager.SetBool("HighQualityMode", true);
        Host.Step(0.1f);
        Assert.True(_scene.uberPostProcess.enabled);
        Assert.Equal(DepthOfFieldDeprecated.DofBlurriness.High, _scene.depthOfField.bluriness);
        Assert.Equal(2.0f, _scene.depthOfField.smoothness);
        Assert.Equal(4.0f, _scene.depthOfField.maxBlurSpread);
        Assert.Equal(1, QualitySettings.vSyncCount);
        Assert.Equal(60, Application.targetFrameRate);

        PrefsManager.SetBool("HighQualityMode", false);
        // No step follows, so the change must take effect as soon as the preference is set.
        Assert.False(_scene.uberPostProcess.enabled);
        Assert.Equal(DepthOfFieldDeprecated.DofBlurriness.Low, _scene.depthOfField.bluriness);
        Assert.Equal(0, QualitySettings.vSyncCount);
        Assert.Equal(30, Application.targetFrameRate);
    }

    [Fact]
    public void SlowFramesLowerRenderScaleAndFogFastFramesRaiseThem()
    {
        RenderSettings.fog = true;
        // Fifty steps of 0.1 s are 10 frames a second, which should drop render scale to 0.5 and
        // turn fog off.
        for (int i = 0; i < 50; ++i)
        {
            Host.Step(0.1f);
        }
        Assert.Equal(0.5f, _scene.uberPostProcess.RenderScale);
        Assert.Equal(0.5f, Transient.Get("SYS_RENDERSCALE"));
        Assert.Equal(10, Transient.Get("SYS_FPS"));
        Assert.False(RenderSettings.fog);

        // 960 steps of 1/120 s are eight seconds at 120 frames a second.
        for (int i = 0; i < 960; ++i)
        {
            Host.Step(1.0f / 120.0f);
        }
        Assert.Equal(1.0f, _scene.uberPostProcess.RenderScale);
        Assert.True(RenderSettings.fog);
    }

    [Fact]
    public void SetQualityTellsOnlyOfAChangeAndHighQualityOnlyFollows()
    {
        Host.Step(0.1f);
        int changes = 0;
        Action<int> countChange = quality => ++changes;
        QualityManager.sigQualityChanged += countChange;
        _scene.qualityManager.SetQuality(0);
        // Setting the same level a second time must not raise the event, so only one change is
        // counted.
        _scene.qualityManager.SetQuality(0);
        QualityManager.sigQualityChanged -= countChange;

        Assert.Equal(1, changes);
        Assert.True(_scene.highQualityOnly.activeSelf);
    }
}
