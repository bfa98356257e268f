/*
 * Checks the car renderer through the values it sends to its MeshRenderer's property block: paint,
 * damage tint, invincibility emissive, outline and misc lights. It also checks the brake trails,
 * mesh swaps by level of detail, script reload and the conversion from HSL. Each test builds a new
 * scene and places its first car at distance 20, offset 2.5.
 */
using UnityEngine;
using Xunit;

public class VehicleTests
{
    private ExampleScene.Car _car;

    public VehicleTests()
    {
        _car = new ExampleScene().cars[0];
        _car.Place(20, 2.5f);
    }

    /// <summary>
    /// Reads back a copy of the block last set on the body's renderer, so later steps don't change
    /// a block a test already holds.
    /// </summary>
    private MaterialPropertyBlock Sent()
    {
        MaterialPropertyBlock block = new MaterialPropertyBlock();
        _car.renderer.GetComponent<MeshRenderer>().GetPropertyBlock(block);
        return block;
    }

    private static void Run(float seconds)
    {
        // One 0.1 s step per tenth of a second, so Run(3.0f) takes 30 steps.
        for (int i = 0; i < seconds * 10; ++i)
        {
            Host.Step(0.1f);
        }
    }

    [Fact]
    public void PaintIsRandomHslOrTheSetupsOwn()
    {
        Host.Step(0.1f);
        Color main = Sent().GetColor("_MainPaint");
        Color secondary = Sent().GetColor("_SecondaryPaint");
        // HSL lightness 0.7: the mean of the largest and smallest channel.
        Assert.Equal(0.7f, (Mathf.Max(main.r, Mathf.Max(main.g, main.b)) + Mathf.Min(main.r, Mathf.Min(main.g, main.b))) / 2, 4);
        Assert.True(secondary.r > main.r && secondary.g > main.g && secondary.b > main.b);

        VehicleSetup setup = ScriptableObject.CreateInstance<VehicleSetup>();
        setup.mainPaint = Color.blue;
        setup.secondaryPaint = Color.green;
        // Random paint is switched off so that the setup's own colours are sent.
        _car.renderer.useRandomPaintColours = false;
        _car.root.GetComponent<VehicleSetupInstance>().Setup = setup;
        Host.Step(0.1f);
        Assert.Equal(Color.blue, Sent().GetColor("_MainPaint"));
        Assert.Equal(Color.green, Sent().GetColor("_SecondaryPaint"));
    }

    [Fact]
    public void DamageFlashesTheTintThenFadesBackOrClearsWhenRepaired()
    {
        Host.Step(0.1f);
        VehiclePhysics physics = _car.root.GetComponent<VehiclePhysics>();
        physics.sigDamageChanged.Invoke(true);
        Host.Step(0.1f);
        Assert.Equal(Color.black, Sent().GetColor("_Tint"));
        Host.Step(0.6f);
        Assert.Equal(0.5f, Sent().GetColor("_Tint").r, 4);
        Run(1.0f);
        Assert.Equal(Color.white, Sent().GetColor("_Tint"));

        physics.sigDamageChanged.Invoke(true);
        Host.Step(0.1f);
        // A repair during the flash sets the tint straight to white on the next frame, with no
        // fade.
        physics.sigDamageChanged.Invoke(false);
        Host.Step(0.1f);
        Assert.Equal(Color.white, Sent().GetColor("_Tint"));
    }

    [Fact]
    public void ABodyWithoutTheVehicleRootStillSendsItsProperties()
    {
        _car.renderer.transform.parent = null;
        Host.Step(0.1f);
        Assert.Equal(1.0f, Sent().GetFloat("_Headlights"));
    }

    [Fact]
    public void InvincibilityCyclesTheEmissiveAndFadesItIn()
    {
        Host.Step(0.1f);
        VehicleDamage damage = _car.root.GetComponent<VehicleDamage>();
        damage.sigIsInvincibleChanged(true);
        // Two colours a second through yellow, blue, green; the alpha is the time so far.
        Host.Step(0.5f);
        // At 0.5 s one colour step has passed, so yellow has turned fully to blue. At 0.75 s the
        // colour is halfway from blue to green, which is (0, 0.5, 0.5).
        Assert.Equal(new Color(0, 0, 1, 0.5f), Sent().GetColor("_Emissive"));
        Host.Step(0.25f);
        Assert.Equal(new Color(0, 0.5f, 0.5f, 0.75f), Sent().GetColor("_Emissive"));

        damage.sigIsInvincibleChanged(false);
        Host.Step(0.1f);
        Assert.Equal(Color.black, Sent().GetColor("_Emissive"));
    }

    [Fact]
    public void BoostWidensTheBrakeTrailsAndTheyNarrowAfter()
    {
        VehicleSetupInstance setupInstance = _car.root.GetComponent<VehicleSetupInstance>();
        Host.Step(0.1f);
        Assert.Equal(0.0f, setupInstance.leftBrakeLightTrail.startWidth);

        _car.root.GetComponent<VehiclePhysics>().sigBoostBegin();
        Run(3.0f);
        Assert.InRange(setupInstance.leftBrakeLightTrail.startWidth, 0.149f, 0.15f);
        Assert.InRange(setupInstance.rightBrakeLightTrail.endWidth, 0.099f, 0.1f);

        _car.root.GetComponent<VehiclePhysics>().sigBoostEnd();
        Run(3.0f);
        Assert.InRange(setupInstance.rightBrakeLightTrail.time, 0.0f, 0.001f);
    }

    [Fact]
    public void MiscLightsAnimateEachFrame()
    {
        Run(0.3f);
        float sine = (Mathf.Sin(15.0f * Time.time) * 0.5f) + 0.5f;
        Assert.Equal(sine, Sent().GetFloat("_MiscLight1"), 5);
        Assert.Equal(1.0f - sine, Sent().GetFloat("_MiscLight2"), 5);
        Assert.Equal(1.0f, Sent().GetFloat("_Headlights"));
    }

    [Fact]
    public void TheLodManagerSwapsTheMeshByCameraDistance()
    {
        Host.Step(0.1f);
        Assert.Equal("LOD0", _car.renderer.GetComponent<MeshFilter>().sharedMesh.name);
        // At distance 60 the car is far enough from the camera to get the second mesh.
        _car.Place(60, 2.5f);
        Host.Step(0.1f);
        Assert.Equal("LOD1", _car.renderer.GetComponent<MeshFilter>().sharedMesh.name);
    }

    [Fact]
    public void ScriptReloadInitialisesTheRendererAgain()
    {
        // Before any step or reload, the renderer has no property block yet.
        Assert.Null(_car.renderer.MatPropBlock);
        Host.ReloadScripts();
        Assert.NotNull(_car.renderer.MatPropBlock);
        Assert.NotNull(_car.renderer.MeshRenderer);
    }

    [Fact]
    public void OutlinePulsesWhileOncomingAndEasesBackAfter()
    {
        // Offset −2.5 puts the car on the oncoming side, as with the scene's second car. After
        // three seconds the outline should have a red channel near 1 and a blue channel no higher
        // than yellow's.
        _car.Place(20, -2.5f);
        Run(3.0f);
        Color outline = Sent().GetColor("_OutlineColor");
        Assert.InRange(outline.r, 0.99f, 1.0f);
        Assert.InRange(outline.b, 0.0f, Color.yellow.b);

        _car.Place(20, 2.5f);
        Run(3.0f);
        Assert.InRange(Sent().GetColor("_OutlineColor").b, 0.99f, 1.0f);
    }

    [Fact]
    public void ColorHslTurnsIntoRgb()
    {
        // L = 0.4 and S = 0.5 give chroma (1 − |2L − 1|) × S = 0.4 and m = L − 0.2 = 0.2. Hue 0.6
        // is 216°, between cyan and blue, so RGB = (m, m + 0.16, m + 0.4) = (0.2, 0.36, 0.6).
        Color color = new ColorHSL(0.6f, 0.5f, 0.4f, 1.0f);
        Assert.Equal(0.2f, color.r, 4);
        Assert.Equal(0.36f, color.g, 4);
        Assert.Equal(0.6f, color.b, 4);
    }
}
