// Stand-in for the Unity engine: vectors, rotations about z and random numbers.
using System;

namespace UnityEngine;

public struct Vector2
{
    public float x, y;

    public Vector2(float x, float y) { this.x = x; this.y = y; }

    public static Vector2 zero => new Vector2();
    float magnitude => MathF.Sqrt(x * x + y * y);
    /// <summary>
    /// Only an exactly zero vector gives zero here; Unity also returns zero for very short vectors.
    /// </summary>
    public Vector2 normalized => magnitude == 0 ? zero : this / magnitude;

    public static Vector2 ClampMagnitude(Vector2 vector, float maxLength) => vector.magnitude > maxLength ? vector.normalized * maxLength : vector;
    public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;

    // In degrees, 0 to 180; 0 where either vector is zero.
    public static float Angle(Vector2 from, Vector2 to)
    {
        float lengths = from.magnitude * to.magnitude;
        return lengths == 0 ? 0 : MathF.Acos(Math.Clamp((from.x * to.x + from.y * to.y) / lengths, -1f, 1f)) * Mathf.Rad2Deg;
    }

    public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
    public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
    public static Vector2 operator -(Vector2 a) => new Vector2(-a.x, -a.y);
    public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
    public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

    public static Vector3 zero => new Vector3();
    float magnitude => MathF.Sqrt(x * x + y * y + z * z);
    public Vector3 normalized => magnitude == 0 ? zero : new Vector3(x / magnitude, y / magnitude, z / magnitude);

    public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
    {
        t = Math.Clamp(t, 0f, 1f);
        return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
    }

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
}

// A 2D game turns only about z: a rotation is that angle in degrees.
public struct Quaternion
{
    internal float angle;

    public static Quaternion identity => new Quaternion();
    /// <summary>
    /// Only z is kept; Unity's Euler turns about all three axes.
    /// </summary>
    public static Quaternion Euler(float x, float y, float z) => new Quaternion { angle = z };
}

public static class Mathf
{
    public const float Rad2Deg = 180 / MathF.PI;

    public static float Atan2(float y, float x) => MathF.Atan2(y, x);
}

public static class Random
{
    static System.Random random = new System.Random();

    /// <summary>
    /// The same seed gives different numbers from the ones Unity's generator would give.
    /// </summary>
    public static void InitState(int seed) { random = new System.Random(seed); }
    public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);

    public static Vector2 insideUnitCircle
    {
        get
        {
            float r = MathF.Sqrt(random.NextSingle()), a = 2 * MathF.PI * random.NextSingle();
            return new Vector2(r * MathF.Cos(a), r * MathF.Sin(a));
        }
    }
}
