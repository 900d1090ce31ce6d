// Stand-in for the Unity engine: its objects, components and scripts, and Instantiate.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    internal bool destroyed;

    public virtual string name { get; set; }

    // As in Unity, a destroyed object equals null.
    public static bool operator ==(Object x, Object y)
    {
        bool xNull = x is null || x.destroyed, yNull = y is null || y.destroyed;
        return xNull || yNull ? xNull && yNull : ReferenceEquals(x, y);
    }

    public static bool operator !=(Object x, Object y) { return !(x == y); }

    public override bool Equals(object other) { return other is Object o && this == o; }

    public override int GetHashCode() { return base.GetHashCode(); }

    /// <summary>
    /// In this stub, only a GameObject can be cloned and the rotation is ignored. Unity also
    /// accepts a component, cloning its object and returning the matching component.
    /// </summary>
    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
    {
        Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
        GameObject copy = Copy(original as GameObject, null, copies);
        copy.name += "(Clone)";
        copy.transform.position = position;
        // A script's references to parts of the original point to their copies.
        foreach (MonoBehaviour script in copies.Values.OfType<MonoBehaviour>())
            foreach (FieldInfo field in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                object value = field.GetValue(script);
                if (value is Object part && copies.ContainsKey(part))
                    field.SetValue(script, copies[part]);
                if (value is Object[] array)
                {
                    array = (Object[])array.Clone();
                    for (int i = 0; i < array.Length; i++)
                        if (array[i] != null && copies.ContainsKey(array[i]))
                            array[i] = copies[array[i]];
                    field.SetValue(script, array);
                }
            }
        foreach (MonoBehaviour script in copies.Values.OfType<MonoBehaviour>())
            script.Call("Awake");
        return copy as T;
    }

    static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> copies)
    {
        GameObject copy = new GameObject(original.name) { tag = original.tag };
        copy.transform.parent = parent;
        copy.transform.localPosition = original.transform.localPosition;
        // Its Transform, the first component, is made with the new object.
        foreach (Component component in original.components.Skip(1))
        {
            Component clone = (Component)component.MemberwiseClone();
            clone.gameObject = copy;
            copy.components.Add(clone);
            copies[component] = clone;
        }
        copies[original] = copy;
        copies[original.transform] = copy.transform;
        foreach (Transform child in original.transform.children)
            Copy(child.gameObject, copy.transform, copies);
        return copy;
    }

    // The object goes, with its children, at the end of the frame.
    public static void Destroy(Object obj) { Engine.doomed.Add((GameObject)obj); }
}

public class GameObject : Object
{
    public string tag = "Untagged";
    internal readonly List<Component> components = new List<Component>();

    public Transform transform { get; private set; }

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        Engine.scene.Add(this);
    }

    public T AddComponent<T>() where T : Component
    {
        T component = Activator.CreateInstance<T>();
        component.gameObject = this;
        components.Add(component);
        (component as MonoBehaviour)?.Call("Awake");
        return component;
    }

    public bool CompareTag(string tag) { return this.tag == tag; }

    // Throws once destroyed, as in Unity.
    public T GetComponent<T>() { return destroyed ? throw new MissingReferenceException() : components.OfType<T>().FirstOrDefault(); }

    public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

    public T GetComponentInChildren<T>()
    {
        return transform.children.Select(child => child.gameObject.GetComponentInChildren<T>()).Prepend(GetComponent<T>()).FirstOrDefault(c => c != null);
    }

    public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.scene.Where(o => o.CompareTag(tag)).ToArray(); }

    // Calls the method of that name on every script of the object.
    public void SendMessage(string methodName, object value = null)
    {
        foreach (MonoBehaviour script in GetComponents<MonoBehaviour>())
            script.Call(methodName, value);
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }

    public Transform transform { get { return gameObject.transform; } }

    public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

    public bool CompareTag(string tag) { return gameObject.CompareTag(tag); }

    public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

    public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }

    public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }

    public T GetComponentInParent<T>()
    {
        T component = GetComponent<T>();
        return component != null || transform.parent == null ? component : transform.parent.GetComponentInParent<T>();
    }
}

public class Behaviour : Component
{
    public bool enabled { get; set; } = true;
}

public class MonoBehaviour : Behaviour
{
    internal bool started;

    internal void Call(string methodName, object value = null)
    {
        MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : new[] { value }, null);
    }
}

public class Transform : Component
{
    Transform parentTransform;
    internal readonly List<Transform> children = new List<Transform>();

    public Vector3 localPosition { get; set; }

    public Vector3 position
    {
        get { return parent == null ? localPosition : parent.position + localPosition; }
        set { localPosition = parent == null ? value : value - parent.position; }
    }

    /// <summary>
    /// Always world up in this stub; Unity's up follows the object's rotation, which this Transform
    /// does not have.
    /// </summary>
    public Vector3 up { get { return new Vector3(0, 1, 0); } }

    public Transform root { get { return parent == null ? this : parent.root; } }

    // As in Unity, the object keeps its place in the world.
    public Transform parent
    {
        get { return parentTransform; }
        set
        {
            Vector3 world = position;
            parentTransform = value;
            value?.children.Add(this);
            position = world;
        }
    }
}

public sealed class RequireComponent : Attribute
{
    /// <summary>
    /// The required type is ignored here; in Unity, adding the script also adds that component.
    /// </summary>
    public RequireComponent(Type requiredComponent) { }
}

public class MissingReferenceException : Exception
{
}
