// Stand-in for the Unity engine: the frame loop with a host's hooks, time, input, camera, log and 2D physics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public static class Engine
{
    public static string[] layers;
    public static Dictionary<string, Action> scenes = new();
    public static List<GameObject> objects = new();
    public static HashSet<KeyCode> keys = new();
    public static Dictionary<string, float> axes = new();
    internal static HashSet<GameObject> doomed = new();
    internal static string scene, next;
    internal static bool quit;
    static List<(IEnumerator, MonoBehaviour, float)> routines = new();
    static float unstepped;

    // Clears the scene, time and input, then builds the scene registered under the name.
    public static void Load(string name)
    {
        // Unlike Unity, which keeps Time.timeScale and Time.fixedDeltaTime across scene loads,
        // loading here resets them to 1 and 0.02.
        objects.Clear(); doomed.Clear(); routines.Clear(); keys.Clear(); axes.Clear(); Physics2D.touching.Clear();
        (Time.timeScale, Time.fixedDeltaTime, unstepped, quit, next, scene) = (1, 0.02f, 0, false, null, name);
        scenes.GetValueOrDefault(name)?.Invoke();
    }

    // Frames of 1/60 s; false once Application.Quit has ended the loop.
    public static bool Run(float seconds)
    {
        for (int frame = 0; frame < MathF.Round(seconds * 60) && !quit; frame++)
        {
            for (unstepped += Time.timeScale / 60; unstepped >= Time.fixedDeltaTime; unstepped -= Time.fixedDeltaTime)
            {
                Time.deltaTime = Time.fixedDeltaTime;
                Send("FixedUpdate");
                Physics2D.Step();
            }
            Time.deltaTime = Time.timeScale / 60;
            Send("Update");
            var waiting = routines;
            routines = new();
            foreach (var (routine, owner, wait) in waiting.Where(r => objects.Contains(r.Item2.gameObject))) { Resume(routine, owner, wait - Time.deltaTime); }
            keys.Clear();
            objects.RemoveAll(Doomed);
            foreach (GameObject o in doomed) { o.transform.parent = null; }
            doomed.Clear();
            if (next != null) { Load(next); }
        }
        return !quit;
    }

    // A coroutine goes on after its WaitForSeconds in scaled time, else after a frame.
    internal static void Resume(IEnumerator routine, MonoBehaviour owner, float wait)
    {
        if (wait > 0) { routines.Add((routine, owner, wait)); }
        else if (routine.MoveNext()) { routines.Add((routine, owner, (routine.Current as WaitForSeconds)?.seconds ?? 0)); }
    }

    internal static IEnumerable<T> Active<T>() where T : Component => objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<T>()).Where(c => c != null);

    static bool Doomed(GameObject o) => doomed.Contains(o) || o.transform.parent != null && Doomed(o.transform.parent.gameObject);

    static void Send(string message)
    {
        foreach (GameObject o in objects.Where(o => o.activeInHierarchy).ToArray()) { o.Message(message); }
    }
}

public static class Time
{
    public static float deltaTime, fixedDeltaTime = 0.02f, timeScale = 1;
}

public enum KeyCode { Space, Mouse0 }

public static class Input
{
    public static Vector3 mousePosition;

    public static bool GetKeyDown(KeyCode key) => Engine.keys.Contains(key);
    public static float GetAxisRaw(string axisName) => Engine.axes.GetValueOrDefault(axisName);
}

public class Camera : Component
{
    public static Camera main => Engine.objects.Find(o => o.tag == "MainCamera")?.GetComponent<Camera>();

    // Orthographic, 10 units high on a 1920 by 1080 screen; z is the distance in front of the camera.
    public Vector3 ScreenToWorldPoint(Vector3 position) => transform.position + new Vector3((position.x - 960) / 108, (position.y - 540) / 108, position.z);
}

public static class Debug
{
    public static void Log(object message) { Console.Error.WriteLine(message); }
}

public static class Application
{
    public static void Quit() { Engine.quit = true; }
}

public static class Gizmos
{
    public static Color color;

    /// <summary>
    /// Draws nothing here; Unity draws the sphere in the editor's Scene view.
    /// </summary>
    public static void DrawSphere(Vector3 center, float radius) { }
}

public struct Color
{
    /// <summary>
    /// Gives all-zero channels, unlike Unity, whose blue is (0, 0, 1, 1).
    /// </summary>
    public static Color blue => new Color();
}

/// <summary>
/// Bodies here feel no gravity, unlike Unity's Rigidbody2D, whose default gravity scale of 1 makes
/// it fall; Physics2D.Step adds only velocity.
/// </summary>
public class Rigidbody2D : Component
{
    public Vector2 velocity;

    public Vector2 position => transform.position;

    /// <summary>
    /// Moves the body at once, unlike Unity, which moves it during the next physics step.
    /// </summary>
    public void MovePosition(Vector2 position) { transform.position = position; }
    public void SetRotation(float angle) { transform.SetPositionAndRotation(transform.position, Quaternion.Euler(0, 0, angle)); }
}

public class Collider2D : Component { }

public class CircleCollider2D : Collider2D
{
    public float radius = 0.5f;
}

public struct RaycastHit2D
{
    public Collider2D collider;
}

public struct LayerMask
{
    int value;

    public static implicit operator int(LayerMask mask) => mask.value;
    public static implicit operator LayerMask(int value) => new LayerMask { value = value };

    public static int NameToLayer(string layerName) => Array.IndexOf(Engine.layers, layerName);
}

// 2D physics of circles only, with no collision response.
public static class Physics2D
{
    internal static HashSet<(Collider2D, Collider2D)> touching = new();

    public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = -1) =>
        Engine.Active<CircleCollider2D>().Where(c => (layerMask & 1 << c.gameObject.layer) != 0 && Vector2.Distance(point, c.transform.position) <= radius + c.radius).ToArray();

    // The nearest circle on the mask's layers that the ray meets within distance.
    public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
    {
        var hit = new RaycastHit2D();
        Vector2 d = direction.normalized;
        foreach (CircleCollider2D c in OverlapCircleAll(origin, distance, layerMask))
        {
            Vector2 f = origin - (Vector2)c.transform.position;
            float b = f.x * d.x + f.y * d.y, outside = f.x * f.x + f.y * f.y - c.radius * c.radius;
            float t = outside <= 0 ? 0 : -b - MathF.Sqrt(b * b - outside);
            if (t >= 0 && t <= distance) { (distance, hit.collider) = (t, c); }
        }
        return hit;
    }

    // Moves the bodies, then tells each new overlap to the scripts of both colliders and their bodies.
    internal static void Step()
    {
        // Unlike Unity, every overlap counts as a trigger whether or not a collider is set as one:
        // colliders never push apart, and OnTriggerStay2D and OnTriggerExit2D are never sent.
        foreach (Rigidbody2D body in Engine.Active<Rigidbody2D>()) { body.MovePosition(body.position + body.velocity * Time.fixedDeltaTime); }
        CircleCollider2D[] all = Engine.Active<CircleCollider2D>().ToArray();
        Rigidbody2D[] bodies = all.Select(c => Body(c.transform)).ToArray();
        var now = new HashSet<(Collider2D, Collider2D)>();
        for (int i = 0; i < all.Length; i++)
        {
            for (int j = 0; bodies[i] != null && j < all.Length; j++)
            {
                if (bodies[j] != bodies[i] && (bodies[j] == null || i < j) && Vector2.Distance(all[i].transform.position, all[j].transform.position) <= all[i].radius + all[j].radius
                    && now.Add((all[i], all[j])) && !touching.Contains((all[i], all[j])))
                {
                    Enter(all[i], bodies[i], all[j]);
                    Enter(all[j], bodies[j], all[i]);
                }
            }
        }
        touching = now;
    }

    static Rigidbody2D Body(Transform t) => t == null ? null : t.GetComponent<Rigidbody2D>() ?? Body(t.parent);

    static void Enter(Collider2D c, Rigidbody2D body, Collider2D other)
    {
        c.gameObject.Message("OnTriggerEnter2D", other);
        if (body != null && body.gameObject != c.gameObject) { body.gameObject.Message("OnTriggerEnter2D", other); }
    }
}
