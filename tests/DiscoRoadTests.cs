/*
 * Runs a shared example scene and checks three things: the road's mesh of lit cells, how the mesh
 * builder joins pieces, and the conversion between track and world positions. The stub's object
 * list and preferences are static, so the assembly setting below makes the tests run one at a
 * time.
 */
using System;
using System.Collections.Generic;
using Belvivia.MeshUtility;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class DiscoRoadTests
{
    [Fact]
    public void LightsTheCellsUnderEachCarAndDropsThemAfterDuration()
    {
        ExampleScene scene = new ExampleScene();
        scene.cars[0].Place(20, 2.5f);
        scene.cars[1].Place(40, -2.5f);
        Host.Step(0.1f);

        // Cells of 5 x 5 m, drawn at 0.9 of that: x = 1, y = 3..5 in lane; x = -1, y = 7..9 oncoming.
        Mesh mesh = scene.discoRoad.GetComponent<MeshFilter>().mesh;
        // Six cells are lit, three under each car, and each is one square of four vertices and two
        // triangles: 6 × 4 = 24 vertices and 6 × 6 = 36 indices.
        Assert.Equal(24, mesh.vertices.Length);
        Assert.Equal(36, mesh.triangles.Length);
        for (int i = 0; i < mesh.vertices.Length; ++i)
        {
            bool oncomingSide = mesh.vertices[i].x < 0;
            Assert.Equal(oncomingSide ? 1.0f : 0.0f, mesh.colors[i].r);
            // Cell y = 3 is centred at z = 15 and spans 12.5..17.5, or 12.75..17.25 at 0.9 size.
            // Cell y = 5 ends at 27.25, oncoming y = 7..9 covers 32.75..47.25, and x = ±1 gives
            // 2.75..7.25.
            Assert.InRange(mesh.vertices[i].z, oncomingSide ? 32.75f : 12.75f, oncomingSide ? 47.25f : 27.25f);
            Assert.InRange(Math.Abs(mesh.vertices[i].x), 2.75f, 7.25f);
        }

        // Moving each car 10 m lights y = 5..7 and 9..11 while the old cells are still lit: 6 + 6
        // − 2 = 10 cells.
        scene.cars[0].Place(30, 2.5f);
        scene.cars[1].Place(50, -2.5f);
        Host.Step(0.1f);
        Assert.Equal(40, mesh.vertices.Length); // cells 5 and 9 are shared
        for (int i = 0; i < 5; ++i)
        {
            Host.Step(0.1f);
        }
        Assert.Equal(24, mesh.vertices.Length);
        // Only the new cells remain: y = 5..7 spans 22.75..37.25, and oncoming 9..11 spans
        // 42.75..57.25.
        Assert.All(mesh.vertices, v => Assert.InRange(v.z, 22.75f, 57.25f));

        // The expired cells' squares go back to the pool and are taken again for new cells.
        scene.cars[0].Place(20, 2.5f);
        scene.cars[1].Place(40, -2.5f);
        Host.Step(0.1f);
        Assert.Equal(40, mesh.vertices.Length);
    }

    [Fact]
    public void MeshStuffShiftsEachPieceIndicesPastTheVerticesBeforeIt()
    {
        DiscoSquare square = new DiscoSquare();
        square.Vertices.AddRange(new Vector3[4]);
        List<Color32> colors = new List<Color32>(new Color32[4]);
        MeshStuff meshStuff = new MeshStuff();
        meshStuff.Append(square.Vertices, square.Uvs, colors, square.Indices);
        meshStuff.Append(square.Vertices, square.Uvs, colors, square.Indices);

        Mesh mesh = new Mesh();
        meshStuff.CopyToMesh(mesh);
        // The second square's indices 2, 1, 0, 3, 1, 2 are moved past the first square's four
        // vertices, to 6, 5, 4, 7, 5, 6.
        Assert.Equal(new[] { 2, 1, 0, 3, 1, 2, 6, 5, 4, 7, 5, 6 }, mesh.triangles);
        Assert.Equal(8, mesh.colors.Length);
    }

    [Fact]
    public void TrackInverseFindsThePositionOnTheBend()
    {
        new ExampleScene();
        TrackPosition position = new TrackPosition { distance = 90, offset = -3 };
        Vector3 world = Track.Instance.TrackToWorldPosition(position, 0.0f);
        // 30 m into the piece heading north-east, then 3 m to its left, to the north-west.
        Assert.Equal(19.092f, world.x, 2);
        Assert.Equal(83.335f, world.z, 2);

        TrackPosition back = Track.Instance.WorldToTrackPosition(world);
        Assert.Equal(90, back.distance, 3);
        Assert.Equal(-3, back.offset, 3);
    }
}
