// Part of the plain stand-in for the game host (see Verse.cs).
namespace UnityEngine;

public struct Vector3
{
    public float x, y, z;
}
