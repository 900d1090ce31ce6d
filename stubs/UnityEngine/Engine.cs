// Stand-in for the Unity engine, not in its API: the scene, the scenes of the build, the player loop.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public static class Engine
{
    // Every live object, children included; the code that makes a prefab takes it out.
    public static readonly List<GameObject> scene = new List<GameObject>();
    // The code that builds each scene, by build index.
    public static Action[] scenesInBuild = new Action[0];
    internal static int activeScene, sceneToLoad = -1;
    internal static readonly List<GameObject> doomed = new List<GameObject>();
    static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

    // One frame, at a fixed Time.deltaTime, with these keys and mouse buttons pressed.
    public static void Frame(params KeyCode[] keys)
    {
        Input.pressed = new HashSet<KeyCode>(keys);
        Time.time += Time.deltaTime;
        foreach (MonoBehaviour script in Components<MonoBehaviour>().Where(s => s.enabled && !s.started))
        {
            script.started = true;
            script.Call("Start");
        }
        Triggers();
        foreach (MonoBehaviour script in Components<MonoBehaviour>().Where(s => s.started && s.enabled))
            script.Call("Update");
        foreach (Animator animator in Components<Animator>().Where(a => a.enabled))
            animator.Update();
        doomed.ForEach(Remove);
        doomed.Clear();
        if (sceneToLoad >= 0)
        {
            contacts.Clear();
            scene.ToList().ForEach(Remove);
            activeScene = sceneToLoad;
            sceneToLoad = -1;
            scenesInBuild[activeScene]();
        }
    }

    internal static List<T> Components<T>() { return scene.SelectMany(o => o.GetComponents<T>()).ToList(); }

    // Stay for each pair of enabled colliders of two object trees that overlap; exit for a pair that stops.
    static void Triggers()
    {
        List<CircleCollider2D> colliders = Components<CircleCollider2D>().Where(c => c.enabled).ToList();
        HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        for (int i = 0; i < colliders.Count; i++)
            for (int j = i + 1; j < colliders.Count; j++)
                if (colliders[i].transform.root != colliders[j].transform.root
                    && Vector3.Distance(colliders[i].transform.position, colliders[j].transform.position) < colliders[i].radius + colliders[j].radius)
                    touching.Add((colliders[i], colliders[j]));
        foreach ((Collider2D, Collider2D) pair in contacts.Except(touching))
            Exit(pair);
        contacts = touching;
        foreach ((Collider2D a, Collider2D b) in touching)
        {
            a.gameObject.SendMessage("OnTriggerStay2D", b);
            b.gameObject.SendMessage("OnTriggerStay2D", a);
        }
    }

    static void Exit((Collider2D a, Collider2D b) pair)
    {
        pair.a.gameObject.SendMessage("OnTriggerExit2D", pair.b);
        pair.b.gameObject.SendMessage("OnTriggerExit2D", pair.a);
    }

    // Its contacts get their exit while it still stands; then it goes, with its children.
    static void Remove(GameObject o)
    {
        foreach ((Collider2D, Collider2D) pair in contacts.Where(p => p.Item1.gameObject == o || p.Item2.gameObject == o).ToList())
        {
            contacts.Remove(pair);
            Exit(pair);
        }
        foreach (Transform child in o.transform.children)
            Remove(child.gameObject);
        o.destroyed = true;
        o.components.ForEach(c => c.destroyed = true);
        scene.Remove(o);
    }
}
