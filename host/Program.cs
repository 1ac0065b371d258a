// The host: it does the engine's part for the game's scripts. It makes the scene's root (the canvas
// with Tools and, under it, the title with startGame), runs the player loop at 1/60 s a frame for N
// seconds (argument, default 30) and taps for the player with the fewest taps that get a run going.
// It feeds no collisions: there is no physics here.
using System;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        int seconds = args.Length > 0 ? int.Parse(args[0]) : 30;
        startGame sg = buildScene();
        Tools tools = sg.tools;
        for (int frame = 1; frame <= seconds * 60; frame++)
        {
            tap(tools, sg);
            EngineLoop.Frame(1f / 60);
            if (frame % 60 == 0)
            {
                report(frame / 60, sg);
            }
        }
        if (sg.mg)
        {
            sg.mg.pauseGame();
            sg.mg.transform.Find("ask(Clone)/yes").GetComponent<Button>().onClick.Invoke();
            for (int frame = 0; frame < 600 && (!sg.gameObject.activeSelf || tools.black.activeSelf); frame++)
            {
                EngineLoop.Frame(1f / 60);
            }
        }
        Console.WriteLine("title: " + sg.transform.Find("step").GetComponent<Text>().text);
    }

    // The scene's root, as Unity would load it: the canvas with Tools, the title with startGame under
    // it, the two wired to each other, the fade and the guide hidden until the game shows them, and no
    // ad dialog asking yet.
    public static startGame buildScene()
    {
        GameObject canvas = new GameObject("canvas");
        Tools tools = canvas.AddComponent<Tools>();
        tools.black.SetActive(false);
        tools.guideNode.SetActive(false);
        GameObject title = new GameObject("title");
        title.transform.SetParent(canvas.transform, false);
        startGame sg = title.AddComponent<startGame>();
        tools.sg = sg;
        sg.tools = tools;
        sg.adsNodeNow = null;
        return sg;
    }

    // One tap a frame: the button the guide waits on, else what the screen asks for.
    static void tap(Tools tools, startGame sg)
    {
        mainGame mg = sg.mg;
        if (tools.guideNode.activeSelf)
        {
            GameObject button = tools.guideTalkButton.activeSelf ? tools.guideTalkButton : tools.guideButton;
            button.GetComponent<Button>().onClick.Invoke();
        }
        else if (sg.adsNodeNow)
        {
            // The offer pauses the game, and with it the fade under it.
            sg.adsNodeNow.transform.Find("no").GetComponent<Button>().onClick.Invoke();
        }
        else if (sg.guideStep == 0 || tools.black.activeSelf)
        {
            // The guide leads the first run; nothing is tapped while the screen fades.
        }
        else if (sg.gameObject.activeSelf)
        {
            sg.initGame();
        }
        else if (mg.fightState)
        {
        }
        else if (mg.waveNum % 5 == 0)
        {
            // Before waves 1, 6 and 11 the enemies get a buff and a skill card is picked. The prefab's
            // nodes are blank and shown from the start, so the run's own state says what is asked.
            if (mg.enemyBuffNode.activeSelf)
            {
                mg.closeEnemyGetBuff();
            }
            else
            {
                mg.chooseSkill[0].GetComponent<Button>().onClick.Invoke();
            }
        }
        else if (!mg.rewardNode.activeSelf)
        {
            mg.closeEnemyMessage();
        }
    }

    static void report(int second, startGame sg)
    {
        mainGame mg = sg.mg;
        if (!mg)
        {
            Console.WriteLine(second + "s: title");
            return;
        }
        int enemies = mg.enemyPoolNow.FindAll(e => e.GetComponent<enemy>().activeState).Count;
        Console.WriteLine(second + "s: wave " + mg.waveNum + ", enemies " + enemies + ", coins " + mg.coinNum + ", energy " + mg.energyNow.ToString("0.0") + ", wall " + mg.bloodNow + ", lives " + mg.lifeNumNow);
    }
}
