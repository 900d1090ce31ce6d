/*
 * Builds a two-sided game scene in code, then turns console lines into engine frames. Main hooks
 * the quit event and loads build scene 0, whose builder is BuildScene. It then reads lines until
 * end of input or quit. Each line is keyed by its first word and word count. The key leads to one
 * frame with the matching keys held, a run of empty frames, or a printout of the scene. BuildScene
 * makes each side's tower and main building, gives them a shared barracks with a soldier prefab,
 * and then points each side's buildings at the enemy barracks.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Does the engine's part: builds the game's scene in code, then plays frames from typed commands.
public static class Program
{
    public static void Main()
    {
        bool running = true;
        // A quit inside a frame clears the flag, so the loop stops before it reads the next line.
        Application.quitting += () => running = false;
        Load();
        string line;
        while (running && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // The key is the first word plus the word count, so "click 3 4 ctrl" gives "click/4",
            // and a blank line gives "", which falls through to the help text.
            string command = words.Length > 0 ? words[0] + "/" + words.Length : "";
            // && binds tighter than ||, so words[3] is read only when there are four words.
            if ((command == "click/3" || command == "click/4" && words[3] == "ctrl")
                && float.TryParse(words[1], out float x) && float.TryParse(words[2], out float y))
            {
                Input.mousePosition = new Vector3(x, y, 0);
                // With three words this is a plain left click; a fourth word "ctrl" also holds
                // left control.
                Engine.Frame(words.Length == 3 ? new[] { KeyCode.Mouse0 } : new[] { KeyCode.Mouse0, KeyCode.LeftControl });
            }
            else if (command == "rclick/1")
                Engine.Frame(KeyCode.Mouse1);
            else if (command == "key/2" && Enum.TryParse(words[1], out KeyCode key))
                Engine.Frame(key);
            else if (command == "wait/2" && int.TryParse(words[1], out int frames))
                for (int i = 0; i < frames; i++)
                    Engine.Frame();
            else if (command == "look/1")
                Look();
            else
                Console.WriteLine("commands: click X Y [ctrl] | rclick | key R | key Escape | wait N | look");
        }
    }

    // Plays a frame that loads the scene.
    public static void Load()
    {
        // The builder must be registered first, because LoadScene only marks the index, and the
        // frame that follows is what runs BuildScene.
        Engine.scenesInBuild = new Action[] { BuildScene };
        SceneManager.LoadScene(0);
        Engine.Frame();
    }

    /// <summary>
    /// Prints one line per live object; a Footmen object is assumed to carry an Animator as well,
    /// as Soldier gives it.
    /// </summary>
    static void Look()
    {
        foreach (GameObject o in Engine.scene)
        {
            Vector3 p = o.transform.position;
            Footmen unit = o.GetComponent<Footmen>();
            SpriteRenderer renderer = o.GetComponent<SpriteRenderer>();
            Text text = o.GetComponent<Text>();
            // "0.##" drops trailing zeros: -7 prints as "-7" and 0.05 as "0.05".
            Console.WriteLine(o.name + " " + o.tag + " (" + p.x.ToString("0.##") + ", " + p.y.ToString("0.##") + ")"
                + (unit != null ? " Direction " + o.GetComponent<Animator>().GetInteger("Direction") + (unit.isDead ? " dead" : " alive") : "")
                + (renderer != null ? " sprite " + renderer.sprite.name : "") + (text?.text != null ? " text " + text.text : ""));
        }
    }

    public static void BuildScene()
    {
        GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        camera.AddComponent<ControlUnit>().victoryText = new GameObject("Victory Text").AddComponent<Text>();
        // Human buildings are tagged "Ally" and human units "select"; both take damage from
        // "unselect", the orc units' tag, and the orcs mirror this with 6 life per unit against 5.
        Build[] human = Side("Human", -1, new Vector3(-7, 4, 0), "Ally", "select", "unselect", 5);
        Build[] orc = Side("Orc", 1, new Vector3(9, -5, 0), "Untagged", "unselect", "select", 6);
        // Index 1 is each side's main building, so both human buildings point at the orc barracks,
        // and the reverse on the next line.
        human[0].scriptCaserneAdverse = human[1].scriptCaserneAdverse = orc[1].scriptCaserne;
        orc[0].scriptCaserneAdverse = orc[1].scriptCaserneAdverse = human[1].scriptCaserne;
    }

    // A tower, then the main building and barracks: the barracks protects the last Build to start.
    static Build[] Side(string side, int east, Vector3 towerAt, string tag, string unitTag, string enemyTag, float unitLife)
    {
        Build tower = Building(side + "Tower", towerAt, tag, enemyTag, 15);
        // The main building stands at x = 10 * east (-10 for humans, 10 for orcs), and its flag is
        // halfway, at ±5.
        Build main = Building(side + "Barracks", new Vector3(10 * east, 0, 0), tag, enemyTag, 30);
        Caserne barracks = main.gameObject.AddComponent<Caserne>();
        barracks.timeToRespawn = 5;
        barracks.flag = new GameObject(side + "Flag");
        barracks.flag.transform.position = new Vector3(5 * east, 0, 0);
        // Only the orc side (east > 0) gets computer-driven soldiers.
        barracks.soldat = Soldier(east < 0 ? "Footman" : "Grunt", unitTag, enemyTag, unitLife, east > 0);
        tower.scriptCaserne = main.scriptCaserne = barracks;
        tower.isHuman = main.isHuman = east < 0;
        main.isMainBuilding = true;
        return new[] { tower, main };
    }

    static Build Building(string name, Vector3 position, string tag, string enemyTag, float life)
    {
        GameObject building = new GameObject(name) { tag = tag };
        building.transform.position = position;
        building.AddComponent<CircleCollider2D>().radius = 1.5f;
        // The names run from worst to best: the building starts on "intact", and spriteEvo keeps
        // only the first three in that order.
        Sprite[] sprites = new[] { "ruin", "burning", "damaged", "intact" }.Select(s => new Sprite { name = s }).ToArray();
        building.AddComponent<SpriteRenderer>().sprite = sprites[3];
        building.AddComponent<AudioSource>();
        building.AddComponent<AudioSource>();
        // Buildings and soldiers name a different method for the sound event, so each script's own
        // method is the one messaged.
        DeathClip(building, "PlayDeadAudio");
        Build build = building.AddComponent<Build>();
        build.life = life;
        build.tagWhoMakesDamages = enemyTag;
        build.spriteEvo = sprites.Take(3).ToArray();
        return build;
    }

    static GameObject Soldier(string name, string tag, string enemyTag, float life, bool computer)
    {
        GameObject soldier = new GameObject(name) { tag = tag };
        soldier.AddComponent<CircleCollider2D>();
        Footmen footmen = soldier.AddComponent<Footmen>();
        footmen.speed = 0.05f;
        footmen.life = life;
        footmen.tagWhoMakesDamages = enemyTag;
        footmen.selectionAudio = new[] { soldier.AddComponent<AudioSource>(), soldier.AddComponent<AudioSource>() };
        footmen.deadAudio = soldier.AddComponent<AudioSource>();
        DeathClip(soldier, "PlayingDeadAudio");
        if (computer)
        {
            // The sensor is a child with a radius of 3; the engine pairs colliders only across
            // different roots, so it never touches its own soldier.
            GameObject sensor = new GameObject("ColliderIA");
            sensor.transform.parent = soldier.transform;
            sensor.AddComponent<IA>();
            sensor.AddComponent<CircleCollider2D>().radius = 3;
        }
        // A prefab is an asset, not a live object of the scene.
        Engine.scene.RemoveAll(o => o.transform.root == soldier.transform);
        return soldier;
    }

    // The death clip sounds as it starts and removes the object a second later.
    static void DeathClip(GameObject o, string deadAudio)
    {
        // Events fire when clip time passes them at 0.02 s per frame: the first one at once, and
        // "Death" after about 50 frames.
        AnimationEvent[] events = { new AnimationEvent { functionName = deadAudio }, new AnimationEvent { functionName = "Death", time = 1 } };
        // The clip is named "isDead", so setting that animator parameter is what starts it.
        o.AddComponent<Animator>().animationClips = new[] { new AnimationClip { name = "isDead", events = events } };
    }
}
