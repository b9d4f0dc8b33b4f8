// Stand-in for the Unity engine (not rebuilt): time, input, saved settings, assets, sound,
// physics and attributes. No sound device, renderer or collision detection: sounds, ads and
// screenshots are printed, and the host delivers collisions.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine;

public static class Time
{
    public static float deltaTime => 0.02f;
    public static float timeSinceLevelLoad { get; internal set; }
}

public enum KeyCode { None, G }

public static class Input
{
    internal static bool down, held;
    internal static float mouseX;
    internal static KeyCode key;

    public static bool GetMouseButtonDown(int button) => button == 0 && down;
    public static bool GetMouseButton(int button) => button == 0 && held;
    public static float GetAxis(string axisName) => axisName == "Mouse X" ? mouseX : 0;
    public static bool GetKeyDown(KeyCode k) => k != KeyCode.None && k == key;
    internal static void Clear() => (down, held, mouseX, key) = (false, false, 0, KeyCode.None);
}

/// <summary>Kept in memory for the run.</summary>
public static class PlayerPrefs
{
    internal static readonly Dictionary<string, object> saved = new();

    public static int GetInt(string key, int defaultValue = 0) => saved.GetValueOrDefault(key) is int i ? i : defaultValue;
    public static void SetInt(string key, int value) => saved[key] = value;
    public static string GetString(string key) => saved.GetValueOrDefault(key) as string ?? "";
    public static void SetString(string key, string value) => saved[key] = value;
}

public static class Screen
{
    public static int width => 1920;
    public static int height => 1080;
}

public static class Application
{
    public static string productName => typeof(Application).Assembly.GetName().Name;
}

public static class ScreenCapture
{
    /// <summary>There is no renderer: writes a blank placeholder file of that name.</summary>
    public static void CaptureScreenshot(string filename, int superSize)
    {
        File.WriteAllBytes(filename, []);
        Console.WriteLine("Screenshot saved: " + filename);
    }
}

public static class Debug
{
    public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
}

public class WaitForSeconds
{
    internal readonly float seconds;
    public WaitForSeconds(float seconds) => this.seconds = seconds;
}

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public class RequireComponent : Attribute
{
    internal readonly Type[] types;
    public RequireComponent(params Type[] types) => this.types = types;
}

public class SerializeField : Attribute { }
public class HideInInspector : Attribute { }
public class ExecuteInEditMode : Attribute { }

public class Texture : Object { }

public class Material : Object
{
    public Texture mainTexture;
    public Color color;
    public override string ToString() => $"{name} (texture {mainTexture}, color {color})";
}

public class AudioClip : Object { }

public class AudioSource : Component
{
    public void PlayOneShot(AudioClip clip) => Console.WriteLine("Sound: " + clip.name);
}

public class ParticleSystem : Component { }

/// <summary>A body that is not kinematic falls under Physics.gravity and moves by its velocity each frame.</summary>
public class Rigidbody : Component
{
    public Vector3 velocity;
    public bool isKinematic;
}

/// <summary>A box of the object's world scale about its position.</summary>
public class Collider : Component
{
    internal bool Hit(Vector3 origin, Vector3 direction, out float distance)
    {
        Vector3 centre = transform.position, half = transform.lossyScale * 0.5f;
        float near = float.NegativeInfinity, far = float.PositiveInfinity;
        bool inside = true;
        for (var i = 0; i < 3; i++)
        {
            float low = centre[i] - Math.Abs(half[i]), high = centre[i] + Math.Abs(half[i]);
            inside &= origin[i] >= low && origin[i] <= high;
            if (direction[i] == 0)
            {
                if (origin[i] < low || origin[i] > high) far = -1;
                continue;
            }
            float t1 = (low - origin[i]) / direction[i], t2 = (high - origin[i]) / direction[i];
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
        }
        distance = near;
        return !inside && near <= far && near >= 0;
    }
}

public class SphereCollider : Collider { }

public class Collision
{
    public GameObject gameObject;
}

public struct RaycastHit
{
    public Collider collider;
    public float distance;
}

public static class Physics
{
    public static Vector3 gravity = new(0, -9.81f, 0);

    /// <summary>The nearest active collider the ray enters, skipping one that holds the origin.</summary>
    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
    {
        hitInfo = default;
        foreach (var c in Engine.FindAll<Collider>())
            if (c.Hit(origin, direction.normalized, out var d) && d <= maxDistance && (hitInfo.collider == null || d < hitInfo.distance))
                hitInfo = new RaycastHit { collider = c, distance = d };
        return hitInfo.collider != null;
    }
}
