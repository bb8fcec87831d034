// Stand-in for the Unity engine, which cannot run here: only the members that the game's scripts call,
// and a plain frame loop (Engine.Run) that the start and the tests drive. Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using N = System.Numerics;

#pragma warning disable CS0660, CS0661, CS9113
namespace UnityEngine;

public class HeaderAttribute(string header) : Attribute { }

public class SpaceAttribute(float height) : Attribute { }

public class RangeAttribute(float min, float max) : Attribute { }

public class HideInInspectorAttribute : Attribute { }

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

    public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
    {
        Vector3 d = target - current;
        float length = MathF.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        if (length <= maxDistanceDelta)
        {
            return target;
        }
        float k = maxDistanceDelta / length;
        return new Vector3(current.x + d.x * k, current.y + d.y * k, current.z + d.z * k);
    }
}

// z forward, y up, as in Unity.
public struct Quaternion
{
    public N.Quaternion value;

    public static Quaternion identity => new Quaternion { value = N.Quaternion.Identity };

    public static Quaternion LookRotation(Vector3 forward)
    {
        if (forward.x == 0 && forward.y == 0 && forward.z == 0)
        {
            return identity;
        }
        N.Matrix4x4 m = N.Matrix4x4.CreateWorld(N.Vector3.Zero, new N.Vector3(-forward.x, -forward.y, -forward.z), N.Vector3.UnitY);
        return new Quaternion { value = N.Quaternion.CreateFromRotationMatrix(m) };
    }

    public static Quaternion Slerp(Quaternion a, Quaternion b, float t) =>
        new Quaternion { value = N.Quaternion.Slerp(a.value, b.value, Math.Clamp(t, 0, 1)) };
}

public static class Time
{
    public static float deltaTime;
    public static float timeScale = 1;
}

public static class Application
{
    /// <summary>
    /// Unity gives a writable folder per application here. This stub uses the working folder, which
    /// the tests replace with a temporary one.
    /// </summary>
    public static string persistentDataPath = ".";
}

public class Object
{
    internal bool destroyed;

    // As in Unity, a destroyed object compares equal to null.
    public static bool operator ==(Object a, Object b) =>
        (a is null || a.destroyed) && (b is null || b.destroyed) || ReferenceEquals(a, b);

    public static bool operator !=(Object a, Object b) => !(a == b);

    public static void Destroy(Object obj, float t = 0) => Engine.Later(null, t, () => Engine.Kill(obj));

    public static T FindObjectOfType<T>() where T : Object => Engine.Live<T>().FirstOrDefault();
}

public class GameObject : Object
{
    public string name;
    public string tag = "Untagged";
    public Transform transform;
    internal List<Component> components = new List<Component>();
    private bool active = true;

    public GameObject(string name)
    {
        this.name = name;
        Engine.objects.Add(this);
        transform = AddComponent<Transform>();
    }

    public bool activeSelf => active;

    public bool CompareTag(string tag) => this.tag == tag;

    public void SetActive(bool value)
    {
        active = value;
        foreach (MonoBehaviour m in components.OfType<MonoBehaviour>().ToList())
        {
            Engine.Awake(m);
        }
    }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    public Component AddComponent(Type componentType)
    {
        Component component = (Component)Activator.CreateInstance(componentType);
        component.gameObject = this;
        components.Add(component);
        if (component is MonoBehaviour m)
        {
            Engine.Awake(m);
        }
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
}

public class Component : Object
{
    public GameObject gameObject;

    public Transform transform => gameObject.transform;

    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class Transform : Component
{
    public Vector3 position;
    public Quaternion rotation = Quaternion.identity;
}

public class Collider : Component { }

public class Animation : Component
{
    public string playing;

    public void CrossFade(string animation) => playing = animation;
}

public class Behaviour : Component { }

public class MonoBehaviour : Behaviour
{
    internal bool awoken, started;

    public void Invoke(string methodName, float time) => Engine.Later(this, time, () => Engine.Send(this, methodName));

    public void StartCoroutine(IEnumerator routine) => Engine.Step(this, routine);
}

public class WaitForSeconds(float seconds)
{
    internal float seconds = seconds;
}

public class AsyncOperation
{
    public bool isDone;
}

// The frame loop: frames of 0.02 s scaled by Time.timeScale.
public static class Engine
{
    internal static List<GameObject> objects = new List<GameObject>();
    private static List<(MonoBehaviour owner, float due, Action action)> pending = new List<(MonoBehaviour, float, Action)>();
    private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
    private static float time;

    public static void Run(float seconds)
    {
        for (int i = (int)MathF.Round(seconds * 50); i > 0; i--)
        {
            Frame();
        }
    }

    public static void Frame()
    {
        // Unity measures deltaTime from real frame time. This stub makes every frame exactly 0.02
        // s scaled by timeScale, so at timeScale 0 no time passes.
        Time.deltaTime = 0.02f * Time.timeScale;
        time += Time.deltaTime;
        foreach (MonoBehaviour m in Live<MonoBehaviour>().Where(m => !m.started))
        {
            m.started = true;
            Send(m, "Start");
        }
        if (Time.timeScale > 0)
        {
            // Unity runs FixedUpdate as many times per frame as fixed steps have accumulated,
            // which can be none or several. This stub runs it once per frame, and never while
            // timeScale is 0.
            Live<MonoBehaviour>().ForEach(m => Send(m, "FixedUpdate"));
        }
        Triggers();
        Live<MonoBehaviour>().ForEach(m => Send(m, "Update"));
        foreach (var p in pending.Where(p => p.due <= time).ToList())
        {
            pending.Remove(p);
            if (p.owner is null || !p.owner.destroyed)
            {
                p.action();
            }
        }
    }

    internal static void Later(MonoBehaviour owner, float delay, Action action) => pending.Add((owner, time + delay, action));

    internal static void Kill(Object obj)
    {
        obj.destroyed = true;
        if (obj is GameObject g)
        {
            objects.Remove(g);
            g.components.ForEach(c => c.destroyed = true);
        }
    }

    internal static void Clear() => objects.ToList().ForEach(Kill);

    internal static void Awake(MonoBehaviour m)
    {
        if (m.gameObject.activeSelf && !m.awoken)
        {
            m.awoken = true;
            Send(m, "Awake");
        }
    }

    internal static void Step(MonoBehaviour owner, IEnumerator routine)
    {
        if (routine.MoveNext())
        {
            Later(owner, routine.Current is WaitForSeconds w ? w.seconds : 0, () => Step(owner, routine));
        }
    }

    // Unity's messages are private: the most derived declaration is called.
    internal static void Send(MonoBehaviour m, string name, params object[] args) =>
        m.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(m, args);

    internal static List<T> Live<T>() => objects.Where(g => g.activeSelf).SelectMany(g => g.components).OfType<T>().ToList();

    // OnTriggerEnter, once, when two colliders come within 0.01 of each other.
    private static void Triggers()
    {
        List<Collider> colliders = Live<Collider>();
        foreach (Collider a in colliders)
        {
            foreach (Collider b in colliders.Where(b => b != a))
            {
                Vector3 d = a.transform.position - b.transform.position;
                // Unity raises trigger messages when collider volumes overlap and one object has a
                // Rigidbody. This stub has neither shapes nor Rigidbody and goes by the distance
                // between positions alone.
                if (d.x * d.x + d.y * d.y + d.z * d.z > 1e-4f)
                {
                    touching.Remove((a, b));
                }
                else if (touching.Add((a, b)))
                {
                    a.gameObject.components.OfType<MonoBehaviour>().ToList().ForEach(m => Send(m, "OnTriggerEnter", b));
                }
            }
        }
    }
}
