using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One world at a time: the engine's stand-in is global.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh world and an empty save, and builds the scene as the host does; the
/// taps and contacts are what the EventSystem and the physics would deliver.
/// </summary>
public abstract class scene
{
    protected startGame sg;
    protected Tools tools => sg.tools;
    protected mainGame mg => sg.mg;

    protected scene()
    {
        EngineLoop.Reset();
        File.Delete(new ES3Settings().path);
        UnityEngine.Random.InitState(7);
    }

    // The title, after its first frame (Start).
    protected void start()
    {
        sg = Program.buildScene();
        EngineLoop.Frame(1f / 60);
    }

    // A new world on the same save, as when the program starts again.
    protected void restart()
    {
        EngineLoop.Reset();
        start();
    }

    protected static void run(float seconds, float frame = 1f / 60)
    {
        for (int i = 0; i < System.Math.Round(seconds / frame); i++)
        {
            EngineLoop.Frame(frame);
        }
    }

    protected static void tap(GameObject button)
    {
        button.GetComponent<Button>().onClick.Invoke();
    }

    protected static void answer(GameObject dialog, string button)
    {
        tap(dialog.transform.Find(button).gameObject);
    }

    // A run past the guide at its first wave: start, no ad, the enemy buff closed, the first card picked.
    protected void firstWave()
    {
        ES3.Save("guideStep", 3, new ES3Settings());
        start();
        // This seed draws enemy buff 11 (speed), which leaves damage, counts and energy alone.
        UnityEngine.Random.InitState(23);
        sg.initGame();
        run(0.6f);
        answer(sg.adsNodeNow, "no");
        run(1f);
        mg.closeEnemyGetBuff();
        tap(mg.chooseSkill[0]);
        // No crit unless a test asks for one, so damage is exact.
        mg.critRatio = -1;
    }

    // The first wave's fight.
    protected void fight()
    {
        firstWave();
        mg.closeEnemyMessage();
    }

    // What touches what: a collider with the tag the scripts test, on a child of the run.
    protected Collider2D collider(string tag)
    {
        GameObject node = mg.transform.Find("contact/" + tag).gameObject;
        node.tag = tag;
        return node.GetComponent<Collider2D>();
    }

    protected static void contact(Component who, Collider2D other)
    {
        who.gameObject.SendMessage("OnTriggerEnter2D", other);
    }

    // An enemy of the run, tagged as the prefab tags it.
    protected enemy spawn(int weapon)
    {
        GameObject node = mg.setAEnemy(weapon);
        node.tag = "enemy";
        return node.GetComponent<enemy>();
    }

    // Spawning runs to its end and every enemy is killed, which ends the wave.
    protected void clearWave()
    {
        while (mg.rushEnemyState)
        {
            EngineLoop.Frame(0.1f);
        }
        foreach (GameObject e in mg.enemyPoolNow.ToArray())
        {
            e.GetComponent<enemy>().changeBlood(4, 0);
        }
        run(0.1f);
    }

    // The newest small tip's text.
    protected string smallTip()
    {
        string text = null;
        foreach (Transform child in tools.transform)
        {
            if (child.gameObject.name == "smallTips(Clone)")
            {
                text = child.Find("text").GetComponent<Text>().text;
            }
        }
        return text;
    }
}
