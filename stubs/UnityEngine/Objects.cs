// Stand-in for the Unity engine: game objects, components, transforms and copies of prefabs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    internal const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    public virtual string name { get; set; }

    // With children and components; references into the original point into the copy.
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        var copies = new Dictionary<Object, Object>();
        GameObject copy = Copy(original, null, copies);
        foreach (Component c in copies.Values.OfType<Component>())
        {
            foreach (FieldInfo f in c.GetType().GetFields(Members))
            {
                if (f.GetValue(c) is Object o && copies.TryGetValue(o, out Object mine)) { f.SetValue(c, mine); }
            }
        }
        // Every copy is switched on, so inactive templates give active copies; in Unity a copy
        // keeps the original's active state.
        copy.SetActive(true);
        copy.transform.SetPositionAndRotation(position, rotation);
        return copy;
    }

    static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> copies)
    {
        var copy = new GameObject(original.name) { tag = original.tag, layer = original.layer };
        copy.SetActive(original.activeSelf);
        Transform from = original.transform, to = copy.transform;
        to.SetPositionAndRotation(from.position, Quaternion.Euler(0, 0, from.angle));
        to.parent = parent;
        copies[original] = copy;
        copies[from] = to;
        foreach (Component c in original.components.Skip(1))
        {
            var mine = (Component)c.MemberwiseClone();
            mine.gameObject = copy;
            copy.components.Add(mine);
            copies[c] = mine;
        }
        foreach (Transform child in from.children) { Copy(child.gameObject, to, copies); }
        return copy;
    }

    // The object and its children leave the scene at the end of the frame.
    public static void Destroy(GameObject obj) { Engine.doomed.Add(obj); }
}

public class GameObject : Object
{
    public int layer;
    public string tag = "Untagged";
    internal List<Component> components = new();

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        Engine.objects.Add(this);
    }

    public Transform transform { get; }
    public bool activeSelf { get; private set; } = true;
    internal bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    /// <summary>
    /// Only sets the flag; OnEnable and OnDisable are not called, as they would be in Unity.
    /// </summary>
    public void SetActive(bool value) { activeSelf = value; }

    public T AddComponent<T>() where T : Component, new()
    {
        var component = new T { gameObject = this };
        components.Add(component);
        return component;
    }

    public T GetComponent<T>()
    {
        foreach (Component c in components)
        {
            if (c is T found) { return found; }
        }
        return default;
    }

    // Calls each script's method by name, private or public, after its Start.
    internal void Message(string message, params object[] args)
    {
        foreach (MonoBehaviour script in components.OfType<MonoBehaviour>().ToArray())
        {
            // Start runs just before a script's first message of any kind, and Awake and OnEnable
            // are never called, unlike in Unity.
            if (!script.started) { script.started = true; Message(script, "Start"); }
            Message(script, message, args);
        }
    }

    static void Message(MonoBehaviour script, string method, params object[] args) { script.GetType().GetMethod(method, Members)?.Invoke(script, args); }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public string tag => gameObject.tag;
    public override string name => gameObject.name;

    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class MonoBehaviour : Component
{
    internal bool started;

    public void StartCoroutine(IEnumerator routine) { Engine.Resume(routine, this, 0); }
}

// A child moves and turns with its parent.
public class Transform : Component
{
    Vector3 local;
    float localAngle;
    Transform p;
    internal List<Transform> children = new();

    internal float angle => localAngle + (p?.angle ?? 0);
    public Vector3 right => Turn(new Vector3(1, 0, 0), angle);
    public Vector3 up => Turn(new Vector3(0, 1, 0), angle);

    public Vector3 position
    {
        get => p == null ? local : p.position + Turn(local, p.angle);
        set => local = p == null ? value : Turn(value - p.position, -p.angle);
    }

    // Keeps the world position and rotation.
    public Transform parent
    {
        get => p;
        set
        {
            Vector3 world = position;
            float turned = angle;
            p?.children.Remove(this);
            p = value;
            p?.children.Add(this);
            SetPositionAndRotation(world, Quaternion.Euler(0, 0, turned));
        }
    }

    public Transform GetChild(int index) => children[index];

    public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
    {
        this.position = position;
        localAngle = rotation.angle - (p?.angle ?? 0);
    }

    static Vector3 Turn(Vector3 v, float degrees)
    {
        float c = MathF.Cos(degrees / Mathf.Rad2Deg), s = MathF.Sin(degrees / Mathf.Rad2Deg);
        return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
    }
}

public class SerializeField : Attribute { }

public class WaitForSeconds
{
    internal float seconds;

    public WaitForSeconds(float seconds) { this.seconds = seconds; }
}
