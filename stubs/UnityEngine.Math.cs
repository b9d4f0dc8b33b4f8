// Stand-in for the Unity engine (not rebuilt): transforms and the maths types, with rotations
// handed to System.Numerics.
using System;
using System.Collections;
using System.Collections.Generic;
using N = System.Numerics;

namespace UnityEngine;

public enum Space { World, Self }

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

    public static Vector3 up => new(0, 1, 0);
    public static Vector3 down => new(0, -1, 0);
    public static Vector3 forward => new(0, 0, 1);
    public static Vector3 zero => new(0, 0, 0);
    public static Vector3 one => new(1, 1, 1);

    public float this[int i]
    {
        get => i == 0 ? x : i == 1 ? y : z;
        set { if (i == 0) x = value; else if (i == 1) y = value; else z = value; }
    }

    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator -(Vector3 a) => new(-a.x, -a.y, -a.z);
    public static Vector3 operator *(Vector3 a, float f) => new(a.x * f, a.y * f, a.z * f);
    public static Vector3 operator *(float f, Vector3 a) => a * f;

    public Vector3 normalized => From(N.Vector3.Normalize(Num));
    public void Scale(Vector3 s) => (x, y, z) = (x * s.x, y * s.y, z * s.z);

    internal N.Vector3 Num => new(x, y, z);
    internal static Vector3 From(N.Vector3 v) => new(v.X, v.Y, v.Z);
    public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
}

public struct Quaternion
{
    public float x, y, z, w;
    const float Rad = MathF.PI / 180;

    public static Quaternion identity => new() { w = 1 };

    public static Quaternion Euler(Vector3 e) => From(N.Quaternion.CreateFromYawPitchRoll(e.y * Rad, e.x * Rad, e.z * Rad));

    internal static Quaternion AngleAxis(float angle, Vector3 axis) => From(N.Quaternion.CreateFromAxisAngle(axis.normalized.Num, angle * Rad));

    /// <summary>Degrees in 0..360, applied z, then x, then y, as Euler builds them.</summary>
    public Vector3 eulerAngles
    {
        get
        {
            static float Deg(float r) => ((r / Rad) % 360 + 360) % 360;
            return new Vector3(Deg(MathF.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1))),
                Deg(MathF.Atan2(2 * (w * y + x * z), 1 - 2 * (x * x + y * y))),
                Deg(MathF.Atan2(2 * (w * z + x * y), 1 - 2 * (x * x + z * z))));
        }
    }

    internal Quaternion inverse => From(N.Quaternion.Inverse(Num));
    public static Quaternion operator *(Quaternion a, Quaternion b) => From(a.Num * b.Num);
    public static Vector3 operator *(Quaternion q, Vector3 v) => Vector3.From(N.Vector3.Transform(v.Num, q.Num));

    N.Quaternion Num => new(x, y, z, w);
    static Quaternion From(N.Quaternion q) => new() { x = q.X, y = q.Y, z = q.Z, w = q.W };
    public override string ToString() => eulerAngles.ToString();
}

public class Transform : Component, IEnumerable
{
    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;
    public Vector3 localScale = Vector3.one;
    internal Transform p;
    internal readonly List<Transform> kids = new();

    /// <summary>Setting the parent keeps the world position, rotation and scale.</summary>
    public Transform parent
    {
        get => p;
        set
        {
            var (pos, rot, scale) = (position, rotation, lossyScale);
            p?.kids.Remove(this);
            p = value;
            p?.kids.Add(this);
            (position, rotation) = (pos, rot);
            localScale = Divide(scale, p == null ? Vector3.one : p.lossyScale);
        }
    }

    public int childCount => kids.Count;
    public Transform GetChild(int i) => kids[i];
    public IEnumerator GetEnumerator() => kids.ToArray().GetEnumerator();

    internal Vector3 lossyScale => p == null ? localScale : Multiply(p.lossyScale, localScale);

    public Vector3 position
    {
        get => p == null ? localPosition : p.position + p.rotation * Multiply(p.lossyScale, localPosition);
        set => localPosition = p == null ? value : Divide(p.rotation.inverse * (value - p.position), p.lossyScale);
    }

    public Quaternion rotation
    {
        get => p == null ? localRotation : p.rotation * localRotation;
        set => localRotation = p == null ? value : p.rotation.inverse * value;
    }

    public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
    public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }

    public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
    {
        if (relativeTo == Space.Self) localRotation *= Quaternion.Euler(eulers);
        else rotation = Quaternion.Euler(eulers) * rotation;
    }

    public void Translate(Vector3 translation) => position += TransformDirection(translation);

    public void RotateAround(Vector3 point, Vector3 axis, float angle)
    {
        var q = Quaternion.AngleAxis(angle, axis);
        position = point + q * (position - point);
        rotation = q * rotation;
    }

    public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

    static Vector3 Multiply(Vector3 a, Vector3 b) => new(a.x * b.x, a.y * b.y, a.z * b.z);
    static Vector3 Divide(Vector3 a, Vector3 b) => new(a.x / b.x, a.y / b.y, a.z / b.z);
}

public struct Color
{
    public float r, g, b, a;

    public Color(float r, float g, float b, float a = 1) => (this.r, this.g, this.b, this.a) = (r, g, b, a);

    public static Color yellow => new(1, 0.92f, 0.016f);
    public static Color white => new(1, 1, 1);
    public override string ToString() => $"RGBA({r:0.##}, {g:0.##}, {b:0.##}, {a:0.##})";
}

public static class Mathf
{
    public const float Infinity = float.PositiveInfinity;

    /// <summary>The shortest turn from a to b, in -180..180.</summary>
    public static float DeltaAngle(float a, float b) => ((b - a) % 360 + 540) % 360 - 180;

    /// <summary>Smooth noise in 0..1, computed from its arguments.</summary>
    public static float PerlinNoise(float x, float y) => (MathF.Sin(x * 1.3f + MathF.Sin(y * 0.7f) * 2) + 1) / 2;
}

public static class Random
{
    static readonly System.Random random = new();
    public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    public static int Range(int min, int max) => random.Next(min, max);
}
