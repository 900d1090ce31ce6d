/*
 * Plays the game in xUnit tests through Engine.Frame at 0.02 s per frame. Each test gets a fresh
 * scene from the constructor: the load frame removes whatever the last test left and builds again.
 * Console output is captured so the game's messages can be asserted. Tests run one at a time
 * because the engine, input and time are static. The helpers find objects by name, click with
 * extra keys held, stand a soldier at a point, and wait for two human footmen.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    readonly StringWriter log = new StringWriter();

    public GameTests()
    {
        // Output is redirected before loading, so all messages of this test land in log.
        Console.SetOut(log);
        Program.Load();
    }

    static GameObject Find(string name) { return Engine.scene.FirstOrDefault(o => o.name == name); }

    static Vector3 At(float x, float y) { return new Vector3(x, y, 0); }

    static void Play(int frames) { for (int i = 0; i < frames; i++) Engine.Frame(); }

    static void Click(Vector3 point, params KeyCode[] keys)
    {
        Input.mousePosition = point;
        // Left mouse is added to whatever keys are passed, so a ctrl-click is Click(p,
        // KeyCode.LeftControl).
        Engine.Frame(keys.Append(KeyCode.Mouse0).ToArray());
    }

    // Puts a soldier there, standing.
    static Footmen Place(GameObject soldier, float x, float y)
    {
        soldier.transform.position = At(x, y);
        // Aiming the soldier's ray at its own spot leaves it standing where it was put.
        soldier.GetComponent<Footmen>().SetRay(At(x, y));
        return soldier.GetComponent<Footmen>();
    }

    static GameObject[] TwoFootmen()
    {
        // With the orc barracks off, no grunts appear; 520 frames is 10.4 s, two of the 5 s
        // respawn periods.
        Find("OrcBarracks").GetComponent<Caserne>().enabled = false;
        Play(520);
        GameObject[] footmen = Engine.scene.Where(o => o.name == "Footman(Clone)").ToArray();
        // The two soldiers are 4 apart, far beyond their 0.5 collider radii, so they never touch.
        Place(footmen[0], -5, 2);
        Place(footmen[1], -5, -2);
        return footmen;
    }

    [Fact]
    public void BarracksTrainSoldiersUntilDisabled()
    {
        Play(360);
        GameObject footman = Find("Footman(Clone)");
        // A freshly trained footman stands on the human flag at (-5, 0).
        Assert.Equal(At(-5, 0), footman.transform.position);
        Assert.Contains(footman.GetComponent<Footmen>().selectionAudio, a => a.isPlaying);
        IA ia = Find("Grunt(Clone)").GetComponentInChildren<IA>();
        Assert.Same(Find("HumanBarracks").transform, ia.objectifMain);
        Assert.Same(Find("OrcBarracks").transform, ia.protectBase);
        Find("HumanBarracks").GetComponent<Caserne>().enabled = false;
        Play(300);
        // After the human barracks is disabled, 6 s later there is still only the first footman.
        Assert.Single(Engine.scene, o => o.name == "Footman(Clone)");
    }

    [Fact]
    public void ClicksSelectReplaceAddAndClear()
    {
        GameObject[] f = TwoFootmen();
        AudioSource[] sounds = f[0].GetComponent<Footmen>().selectionAudio;
        Array.ForEach(sounds, s => s.Stop());
        Click(f[0].transform.position);
        Assert.Contains(sounds, s => s.isPlaying);
        // Clicking the second footman replaces the selection, so only it goes to (0, -2) and f[0]
        // stays put.
        Click(f[1].transform.position);
        Click(At(0, -2));
        Play(120);
        Assert.Equal(At(-5, 2), f[0].transform.position);
        // Ctrl adds f[0] to the selection, so both take the next move order.
        Click(f[0].transform.position, KeyCode.LeftControl);
        Click(At(0, 2));
        Play(150);
        // The right click clears the selection, so the click at (0, -4) moves nobody.
        Engine.Frame(KeyCode.Mouse1);
        Click(At(0, -4));
        Play(50);
        Assert.All(f, o => Assert.Equal(At(0, 2), o.transform.position));
    }

    [Fact]
    public void MoveOrderDropsDeadUnits()
    {
        GameObject[] f = TwoFootmen();
        Click(f[0].transform.position);
        Click(f[1].transform.position, KeyCode.LeftControl);
        // 60 frames let the death clip's Death event at about 50 frames remove f[0] before the
        // order is given.
        f[0].GetComponent<Footmen>().life = -1;
        Play(60);
        Click(At(0, 1));
        Play(130);
        Assert.Equal(At(0, 1), f[1].transform.position);
    }

    [Fact]
    public void AttackOrderFollowsTheTarget()
    {
        Play(300);
        GameObject footman = Find("Footman(Clone)"), grunt = Find("Grunt(Clone)");
        Click(footman.transform.position);
        // Clicking an enemy with a unit selected is an attack order; the target is then moved and
        // must be followed.
        Click(grunt.transform.position);
        grunt.transform.position = At(0, 4);
        Play(100);
        Assert.True(footman.transform.position.y > 1);
    }

    [Fact]
    public void SoldiersInContactFightUntilOneDiesAndIsRemoved()
    {
        Play(260);
        GameObject footman = Find("Footman(Clone)");
        // Both soldiers are stacked at one point so their colliders overlap and they fight.
        Footmen script = Place(footman, 0, -5);
        Place(Find("Grunt(Clone)"), 0, -5);
        Play(260);
        // The log line shows life over maximum after a hit, 4 of the footman's 5.
        Assert.Contains("Footman(Clone)[4/5]HP has been attacked.", log.ToString());
        Assert.True(script.isDead && script.deadAudio.isPlaying);
        Assert.False(footman.GetComponent<CircleCollider2D>().enabled);
        Assert.Equal(-1, footman.GetComponent<Animator>().GetInteger("Direction"));
        Play(60);
        // The destroyed footman compares equal to null through the engine's == operator.
        Assert.True(footman == null && Find("Grunt(Clone)") != null);
    }

    [Fact]
    public void DirectionFollowsHeadingWalkingStandingAndAttacking()
    {
        GameObject footman = TwoFootmen()[0];
        Footmen script = footman.GetComponent<Footmen>();
        Animator animator = footman.GetComponent<Animator>();
        Vector3[] headings = { At(0, 1), At(1, 0), At(0, -1), At(-1, 0) };
        for (int k = 0; k < 4; k++)
        {
            script.SetRay(footman.transform.position + headings[k]);
            // Walking gives 8 + 2k for heading k (up, right, down, left), standing gives 2k, and
            // attacking gives 16 + 2k; for right that is 10, 2 and 18.
            Assert.Equal(8 + 2 * k, animator.GetInteger("Direction"));
            Play(25);
            Assert.Equal(2 * k, animator.GetInteger("Direction"));
            script.isAttack = true;
            Play(1);
            Assert.Equal(16 + 2 * k, animator.GetInteger("Direction"));
            script.isAttack = false;
        }
    }

    [Fact]
    public void ComputerSoldierChasesDefendsAndResumesItsMarch()
    {
        Play(400);
        GameObject footman = Find("Footman(Clone)"), grunt = Find("Grunt(Clone)");
        Place(footman, grunt.transform.position.x - 2, 2);
        Play(40);
        // The grunt leaves its march to chase a footman placed 2 units to its left.
        Assert.True(grunt.transform.position.y > 0.5f);
        // The footman now stands by the orc barracks at (10, 0), and the grunt turns back east to
        // defend it.
        Place(footman, 8.6f, 0);
        float x = grunt.transform.position.x;
        Play(20);
        Assert.True(grunt.transform.position.x > x + 0.5f);
        Place(grunt, 9.4f, 0);
        Play(3);
        // 22 is 16 + 2·3, attacking while facing left, toward the footman at 8.6.
        Assert.Equal(22, grunt.GetComponent<Animator>().GetInteger("Direction"));
        footman.GetComponent<Footmen>().life = -1;
        Play(2);
        x = grunt.transform.position.x;
        Play(20);
        Assert.True(grunt.transform.position.x < x - 0.5f);
    }

    [Fact]
    public void BuildingLosesLifeChangesSpriteAndSlowsItsBarracks()
    {
        Find("OrcBarracks").GetComponent<Caserne>().enabled = false;
        Play(260);
        Place(Find("Footman(Clone)"), 9, -5);
        GameObject tower = Find("OrcTower");
        foreach (string sprite in new[] { "damaged", "burning", "ruin" })
        {
            // Every 200 frames the tower drops one sprite: damaged, then burning, then ruin.
            Play(200);
            Assert.Equal(sprite, tower.GetComponent<SpriteRenderer>().sprite.name);
        }
        Assert.Contains("OrcTower[14/15]HP has been attacked.", log.ToString());
        Assert.True(tower.GetComponent<AudioSource>().isPlaying);
        Play(220);
        // Losing the tower raises the orc barracks' respawn time from 5 to 7.5.
        Assert.Equal(7.5f, Find("OrcBarracks").GetComponent<Caserne>().timeToRespawn);
        Assert.True(tower == null);
        Assert.DoesNotContain("OrcTower[-1/15]", log.ToString());
    }

    [Fact]
    public void DestroyedMainBuildingEndsTheGameUntilR()
    {
        Play(260);
        GameObject footman = Find("Footman(Clone)");
        Place(footman, 10, 0);
        Click(footman.transform.position);
        // Half a point of life lets the selected footman bring the orc main building down within
        // 30 frames.
        Find("OrcBarracks").GetComponent<Build>().life = 0.5f;
        Play(30);
        Assert.Contains("The Human Team wins.", log.ToString());
        Assert.True(Find("Grunt(Clone)").GetComponent<Footmen>().isDead);
        Assert.False(Find("HumanBarracks").GetComponent<Caserne>().enabled);
        Assert.Equal("The Human Team wins.\n<size=15> Press R to retry </size>", Find("Victory Text").GetComponent<Text>().text);
        // After the win, a move order no longer moves the footman from (10, 0).
        Click(At(0, 5));
        Play(50);
        Assert.Equal(At(10, 0), footman.transform.position);
        // R reloads the scene within this same frame, so the old footman is already gone.
        Engine.Frame(KeyCode.R);
        Assert.Null(Find("Footman(Clone)"));
        bool quit = false;
        Application.quitting += () => quit = true;
        Engine.Frame(KeyCode.Escape);
        Assert.True(quit);
    }
}
