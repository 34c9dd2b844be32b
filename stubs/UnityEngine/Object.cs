// Stand-in for the Unity engine: objects, the live scene and the player loop.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine;

public class Object
{
    public string name;
    internal bool destroyed;
    internal static readonly HashSet<GameObject> pending = new();

    // a destroyed object equals null and converts to false
    public static implicit operator bool(Object o) => (object)o != null && !o.destroyed;
    public static bool operator ==(Object a, Object b) => a ? (object)a == b : !b;
    public static bool operator !=(Object a, Object b) => !(a == b);

    // a live copy of the prefab, with copies of its components' fields
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        var copy = new GameObject(original.name + "(Clone)") { layer = original.layer };
        copy.transform.position = position;
        foreach (var c in original.components)
        {
            // Fields are copied shallowly, so arrays and referenced objects stay shared, unlike
            // Unity, which clones them.
            var component = (Component)c.MemberwiseClone();
            component.gameObject = copy;
            copy.components.Add(component);
        }
        return copy;
    }

    // takes effect at the end of the frame
    public static void Destroy(Object obj)
    {
        // A component passed here is ignored, unlike Unity, which removes it from its object.
        if (obj is GameObject g && g)
            pending.Add(g);
    }

    public static T[] FindObjectsOfType<T>() where T : Object => GameObject.scene.SelectMany(g => g.components).OfType<T>().ToArray();
    public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
}

public class GameObject : Object
{
    internal static readonly List<GameObject> scene = new();
    internal readonly List<Component> components = new();
    public Transform transform = new Transform();
    public int layer;

    // an asset (a prefab) stays out of the scene
    public GameObject(string name, bool asset = false)
    {
        this.name = name;
        if (!asset)
            scene.Add(this);
    }

    public T AddComponent<T>() where T : Component, new()
    {
        var c = new T { gameObject = this };
        components.Add(c);
        return c;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public static GameObject Find(string name) => scene.FirstOrDefault(g => g.name == name);
}

public class Transform
{
    public Vector3 position;
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class MonoBehaviour : Component
{
    internal bool started;

    // the script's own Start, FixedUpdate or Update; what it throws is logged and the frame goes on
    internal void Call(string method)
    {
        try
        {
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
        }
        catch (TargetInvocationException e)
        {
            System.Console.Error.WriteLine(e.InnerException);
        }
    }
}

// the host steps the player loop one frame at a time
public static class PlayerLoop
{
    public static void Frame()
    {
        SceneManager.LoadNext();
        Run("FixedUpdate");
        Run("Update");
        Run(null);
        foreach (var g in Object.pending)
        {
            g.destroyed = true;
            GameObject.scene.Remove(g);
        }
        Object.pending.Clear();
    }

    static void Run(string method)
    {
        MonoBehaviour[] fresh;
        while ((fresh = Object.FindObjectsOfType<MonoBehaviour>().Where(b => !b.started).ToArray()).Length > 0)
            foreach (var b in fresh)
            {
                b.started = true;
                b.Call("Start");
            }
        if (method != null)
            foreach (var b in Object.FindObjectsOfType<MonoBehaviour>())
                b.Call(method);
    }
}
