// The example's one scene, built from the project's classes and wired as a Unity scene would hold
// them. The tests load it too.
using UnityEngine;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Each construction rebuilds the whole scene after Host.Reset; cars holds the in-lane car first
/// and the oncoming one second.
/// </summary>
public class ExampleScene
{
    public class Car
    {
        public GameObject root;
        public VehicleRenderer renderer;
        /// <summary>
        /// Where Place last put the car; Program advances the cars from it each frame.
        /// </summary>
        public float distance;
        public float offset;
        /// <summary>
        /// A negative speed turns the car to face against the track heading.
        /// </summary>
        public float speed;

        /// <summary>Puts the car on the road, facing the way it drives.</summary>
        public void Place(float distance, float offset)
        {
            this.distance = distance;
            this.offset = offset;
            TrackPosition position = new TrackPosition { distance = distance, offset = offset };
            Vector3 heading = Track.Instance.TrackToWorldForward(position, 0.0f);
            root.transform.position = Track.Instance.TrackToWorldPosition(position, 0.0f);
            root.transform.rotation = Quaternion.FromToRotation(Vector3.forward, speed < 0 ? -heading : heading);
        }
    }

    public QualityManager qualityManager;
    public SimpleUberPostProcess uberPostProcess;
    public DepthOfFieldDeprecated depthOfField;
    public GameObject highQualityOnly;
    public DiscoRoad discoRoad;
    public Car[] cars;

    /// <summary>Loads the scene in place of any before it.</summary>
    public ExampleScene()
    {
        Host.Reset();
        new GameObject("Main Camera").AddComponent<Camera>();
        Track track = new GameObject("Track").AddComponent<Track>();
        // 60 m north, about 56.6 m north-east to (40, 100), then 100 m north: some 216.6 m in all;
        // distance 90 is 30 m into the second piece.
        Host.SetField(track, "_points", new[] { new Vector3(0, 0, 0), new Vector3(0, 0, 60), new Vector3(40, 0, 100), new Vector3(40, 0, 200) });
        new GameObject("VehicleManager").AddComponent<VehicleManager>();
        VehicleLODManager lodManager = new GameObject("VehicleLODManager").AddComponent<VehicleLODManager>();
        Host.SetField(lodManager, "_lodDistances", new[] { 40.0f, 80.0f });

        GameObject postProcess = new GameObject("PostProcess");
        uberPostProcess = postProcess.AddComponent<SimpleUberPostProcess>();
        depthOfField = postProcess.AddComponent<DepthOfFieldDeprecated>();
        qualityManager = new GameObject("QualityManager").AddComponent<QualityManager>();
        Host.SetField(qualityManager, "_uberPostProcess", uberPostProcess);
        highQualityOnly = new GameObject("HighQualityOnly");
        highQualityOnly.AddComponent<HighQualityOnly>();

        discoRoad = new GameObject("DiscoRoad").AddComponent<DiscoRoad>();
        Host.SetField(discoRoad, "_colorGradient", TwoColors(Color.blue, Color.green));
        Host.SetField(discoRoad, "_oncomingGradient", TwoColors(Color.red, Color.yellow));

        // In lane from 10 m at 20 m/s; oncoming from 150 m, 33.4 m into the last piece, driving
        // back at 25 m/s.
        cars = new[] { MakeCar(10, 2.5f, 20), MakeCar(150, -2.5f, -25) };
    }

    private static Gradient TwoColors(Color from, Color to)
    {
        return new Gradient { colorKeys = new[] { new GradientColorKey(from, 0.0f), new GradientColorKey(to, 1.0f) } };
    }

    /// <summary>A root with VehiclePhysics, VehicleSetupInstance and VehicleDamage, and a body child
    /// with the renderers, as the vehicle prefab holds them.</summary>
    private static Car MakeCar(float distance, float offset, float speed)
    {
        GameObject root = new GameObject("Car");
        root.AddComponent<VehiclePhysics>();
        VehicleSetup setup = ScriptableObject.CreateInstance<VehicleSetup>();
        setup.collisionBounds = new Bounds(Vector3.zero, new Vector3(2, 1.5f, 4));
        VehicleSetupInstance setupInstance = root.AddComponent<VehicleSetupInstance>();
        Host.SetField(setupInstance, "_setup", setup);
        setupInstance.leftBrakeLightTrail = new GameObject("Left brake light").AddComponent<TrailRenderer>();
        setupInstance.rightBrakeLightTrail = new GameObject("Right brake light").AddComponent<TrailRenderer>();
        root.AddComponent<VehicleDamage>();

        GameObject body = new GameObject("Body");
        // Parented while the root sits at the origin, so the body keeps a zero local offset and
        // follows the root once Place moves it.
        body.transform.parent = root.transform;
        body.AddComponent<MeshFilter>();
        VehicleRenderer vehicleRenderer = body.AddComponent<VehicleRenderer>();
        vehicleRenderer.invincibleColors.AddRange(new[] { Color.yellow, Color.blue, Color.green });
        MeshLODGroup lodGroup = ScriptableObject.CreateInstance<MeshLODGroup>();
        // Blank placeholder meshes in place of the art.
        Host.SetField(lodGroup, "_meshes", new[] { new Mesh { name = "LOD0" }, new Mesh { name = "LOD1" }, new Mesh { name = "LOD2" } });
        vehicleRenderer.MeshLODGroup = lodGroup;
        VehicleOutlineRenderer outline = body.AddComponent<VehicleOutlineRenderer>();
        Host.SetField(outline, "_defaultColor", Color.white);
        Host.SetField(outline, "_oncomingColor1", Color.red);
        Host.SetField(outline, "_oncomingColor2", Color.yellow);

        // Speed goes in through the initializer because Place, called next, reads its sign.
        Car car = new Car { root = root, renderer = vehicleRenderer, speed = speed };
        car.Place(distance, offset);
        return car;
    }
}
