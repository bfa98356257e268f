// Plays the host's part for the game's scripts: loads the example scene, runs six seconds of frames
// through the engine's stand-in while the cars drive and events come, and prints once a second
// what the scripts made.
using System;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// 30 frames a second: 180 frames make the six seconds, and printing every 30th frame gives one
    /// line a second.
    /// </summary>
    private const float FrameTime = 1.0f / 30.0f;

    public static void Main()
    {
        ExampleScene scene = new ExampleScene();
        ExampleScene.Car inLane = scene.cars[0];
        ExampleScene.Car oncoming = scene.cars[1];

        for (int frame = 1; frame <= 180; ++frame)
        {
            foreach (ExampleScene.Car car in scene.cars)
            {
                // Cars move before Host.Step so the scripts see this frame's positions; over six
                // seconds the first goes from 10 to 130 m, the second from 150 to 0 m.
                car.Place(car.distance + (car.speed * FrameTime), car.offset);
            }

            // At 30 frames a second these events fall at 1, 2, 3.5 and 4 s, each raised before
            // that frame's Host.Step.
            switch (frame)
            {
                case 30:
                    Console.WriteLine("-- damage to the car in lane");
                    inLane.root.GetComponent<VehiclePhysics>().sigDamageChanged.Invoke(true);
                    break;
                case 60:
                    Console.WriteLine("-- boost begins for the car in lane; the oncoming car is invincible");
                    inLane.root.GetComponent<VehiclePhysics>().sigBoostBegin();
                    oncoming.root.GetComponent<VehicleDamage>().sigIsInvincibleChanged(true);
                    break;
                case 105:
                    Console.WriteLine("-- boost ends");
                    inLane.root.GetComponent<VehiclePhysics>().sigBoostEnd();
                    break;
                case 120:
                    Console.WriteLine("-- HighQualityMode preference on");
                    PrefsManager.SetBool("HighQualityMode", true);
                    break;
            }

            Host.Step(FrameTime);
            if (frame % 30 == 0)
            {
                Print(scene);
            }
        }
    }

    private static void Print(ExampleScene scene)
    {
        Mesh roadMesh = scene.discoRoad.GetComponent<MeshFilter>().mesh;
        // Each lit cell is a four-vertex square of two triangles, hence the vertex count over 4.
        Console.WriteLine("t={0:F1}s road: {1} lit cells, {2} vertices, {3} triangles", Time.time, roadMesh.vertices.Length / 4, roadMesh.vertices.Length, roadMesh.triangles.Length / 3);
        foreach (ExampleScene.Car car in scene.cars)
        {
            // A fresh block each time; GetPropertyBlock copies the renderer's values into it.
            MaterialPropertyBlock block = new MaterialPropertyBlock();
            car.renderer.MeshRenderer.GetPropertyBlock(block);
            Console.WriteLine("  car at {0:F0} m, offset {1}: paints {2} {3}, tint {4}, emissive {5}, outline {6}, trail width {7:F3}, mesh {8}",
                car.distance, car.offset, block.GetColor("_MainPaint"), block.GetColor("_SecondaryPaint"), block.GetColor("_Tint"), block.GetColor("_Emissive"),
                block.GetColor("_OutlineColor"), car.root.GetComponent<VehicleSetupInstance>().leftBrakeLightTrail.startWidth, car.renderer.GetComponent<MeshFilter>().sharedMesh.name);
        }
        Console.WriteLine("  quality {0} (level {1}), render scale {2:F2}, fog {3}, vSync {4}, target {5} fps, HighQualityOnly active {6}",
            scene.qualityManager.Quality, QualitySettings.GetQualityLevel(), scene.uberPostProcess.RenderScale, RenderSettings.fog,
            QualitySettings.vSyncCount, Application.targetFrameRate, scene.highQualityOnly.activeSelf);
    }
}
