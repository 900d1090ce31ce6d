// Stand-in for the Unity engine: time, input, picking, logging, random numbers and the application.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public static class Time
{
    public static float time { get; internal set; }

    public static float deltaTime { get { return 0.02f; } }
}

public enum KeyCode
{
    Escape,
    R,
    LeftControl,
    Mouse0,
    Mouse1
}

// What the player pressed holds for one frame; the mouse stays where it was put.
public static class Input
{
    internal static HashSet<KeyCode> pressed = new HashSet<KeyCode>();

    public static Vector3 mousePosition { get; set; }

    public static bool GetMouseButtonDown(int button) { return pressed.Contains(KeyCode.Mouse0 + button); }

    public static bool GetKey(KeyCode key) { return pressed.Contains(key); }

    public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key); }
}

public struct RaycastHit2D
{
    public Collider2D collider { get; internal set; }
}

public static class Physics2D
{
    // Only the point query, with a zero direction: the smallest enabled collider that holds the point.
    public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
    {
        CircleCollider2D hit = Engine.Components<CircleCollider2D>().Where(c => c.enabled && Vector3.Distance(c.transform.position, origin) <= c.radius)
            .OrderBy(c => c.radius).FirstOrDefault();
        return new RaycastHit2D { collider = hit };
    }
}

public static class Debug
{
    public static void Log(object message) { Console.WriteLine(message); }
}

public static class Random
{
    static readonly System.Random generator = new System.Random();

    public static int Range(int minInclusive, int maxExclusive) { return generator.Next(minInclusive, maxExclusive); }
}

public static class Application
{
    public static event Action quitting;

    public static void Quit() { quitting?.Invoke(); }
}
