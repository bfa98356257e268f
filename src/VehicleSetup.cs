using UnityEngine;

/// <summary>
/// A vehicle's fixed description: its collision box and its own paints.
/// </summary>
public class VehicleSetup : ScriptableObject
{
    public Bounds collisionBounds;
    public Color mainPaint;
    public Color secondaryPaint;
}
