// Stand-in for the Unity engine: its components. Art and sound are blank placeholders.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Collider2D : Behaviour
{
}

public class CircleCollider2D : Collider2D
{
    public float radius = 0.5f;
}

public class AudioSource : Behaviour
{
    public bool isPlaying { get; private set; }

    public void Play() { isPlaying = true; }

    public void Stop() { isPlaying = false; }
}

public class Sprite : Object
{
}

public class SpriteRenderer : Component
{
    public Sprite sprite { get; set; }
}

public class Camera : Behaviour
{
    public static Camera main { get { return GameObject.FindGameObjectsWithTag("MainCamera").FirstOrDefault()?.GetComponent<Camera>(); } }

    // The plainest mapping: a screen point is the world point of the same x and y.
    public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
}

public class AnimationEvent
{
    public string functionName;
    public float time;
}

public class AnimationClip : Object
{
    public AnimationEvent[] events = new AnimationEvent[0];
}

public class Animator : Behaviour
{
    // The clips of its controller: setting a parameter starts the clip of that name.
    public AnimationClip[] animationClips = new AnimationClip[0];
    Dictionary<string, int> integers;
    AnimationClip clip;
    float clipTime;

    public int GetInteger(string name) { return integers != null && integers.ContainsKey(name) ? integers[name] : 0; }

    public void SetInteger(string name, int value)
    {
        integers = integers ?? new Dictionary<string, int>();
        integers[name] = value;
        Play(name);
    }

    public void SetBool(string name, bool value)
    {
        if (value)
            Play(name);
    }

    public void SetTrigger(string name) { Play(name); }

    void Play(string name)
    {
        foreach (AnimationClip c in animationClips)
            if (c.name == name)
            {
                clip = c;
                clipTime = 0;
            }
    }

    // Plays the clip on by a frame, firing the animation events that it passes.
    internal void Update()
    {
        if (clip == null)
            return;
        float from = clipTime;
        clipTime += Time.deltaTime;
        foreach (AnimationEvent e in clip.events)
            if (e.time >= from && e.time < clipTime)
                gameObject.SendMessage(e.functionName);
    }
}
