using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The title screen and the program's start: it reads the save, lets the player pick a step, starts
/// and resumes runs, keeps the daily and weekly kill missions, and shows the rewarded ads.
/// </summary>
public class startGame : MonoBehaviour
{
    public Tools tools;
    public mainGame mg;//当前的一局
    public AudioSource bgm;//背景音乐
    public float bgmVolume = 1f;
    public float sfxVolume = 1f;
    public ES3Settings settings;
    public int guideStep;//新手引导的进度
    public int stepNumHigh;//解锁的最高层数
    public int stepNumNow;//选中的层数
    public bool haveSaveData;//是否有可以继续的存档
    public bool haveReborn;//本局是否已经看广告复活过
    public Button missionButton;
    public GameObject adsNodeNow;//正在询问看广告的对话框
    public GameObject showSelf;//标题上的主角
    public Animator[] showEnemyAnim;//标题上走来的敌人

    int dayKillCount;//今日任务还要击杀的数量
    int weekKillCount;//本周任务还要击杀的数量
    DateTime killCountTime;//上次计数的时间

    void Start()
    {
        settings = new ES3Settings();
        stepNumHigh = ES3.Load<int>("stepNumHigh", 0, settings);
        guideStep = ES3.Load<int>("guideStep", 0, settings);
        haveSaveData = ES3.Load<bool>("haveSaveData", false, settings);
        haveReborn = ES3.Load<bool>("haveReborn", false, settings);
        dayKillCount = ES3.Load<int>("dayKillCount", 100, settings);
        weekKillCount = ES3.Load<int>("weekKillCount", 1000, settings);
        killCountTime = ES3.Load<DateTime>("killCountTime", DateTime.Now, settings);
        Pangle.InitializeSDK((bool success, string message) =>
        {
            Debug.Log("广告初始化：" + success + " " + message);
        });
        bgm = tools.playAudio("bgm", true, 1f);
        // The mission button opens once the guide's step2 has been reached.
        missionButton.interactable = guideStep >= 2;
        changeStep(stepNumHigh);
        for (int i = 0; i < showEnemyAnim.Length; i++)
        {
            showEnemyAnim[i].GetComponent<showEnemy>().activeEnemy(this, 0);
        }
        if (guideStep == 0)
        {
            tools.goGuide(0);
        }
    }

    /// <summary>
    /// Hides the title behind the black fade and starts a run at the chosen step; a saved run resumes.
    /// </summary>
    public void initGame()
    {
        tools.loadBlack(() =>
        {
            gameObject.SetActive(false);
            mg = tools.setAObject(tools.loadPrefab("mainGame"), transform.parent, new Vector2(0, 0)).GetComponent<mainGame>();
            mg.initGame(stepNumNow, this, 0, haveSaveData);
        });
    }

    /// <summary>
    /// Adds num to the chosen step, kept within 0..stepNumHigh.
    /// </summary>
    public void changeStep(int num)
    {
        stepNumNow += num;
        if (stepNumNow < 0)
        {
            stepNumNow = 0;
        }
        if (stepNumNow > stepNumHigh)
        {
            stepNumNow = stepNumHigh;
        }
        if (stepNumNow == 0)
        {
            transform.Find("step").GetComponent<Text>().text = "练习层";
        }
        else
        {
            transform.Find("step").GetComponent<Text>().text = "第" + stepNumNow.ToString() + "层";
        }
    }

    public void openMission()
    {
        // Taking 0 starts a new day's or week's count before the panel shows it.
        changeKillCount(0, true, 0);
        transform.Find("mission").gameObject.SetActive(true);
        transform.Find("mission/day").GetComponent<Text>().text = "今日任务：还需击杀" + dayKillCount.ToString() + "个敌人";
        transform.Find("mission/week").GetComponent<Text>().text = "本周任务：还需击杀" + weekKillCount.ToString() + "个敌人";
    }

    public void guide200()
    {
        tools.goGuide(200);
    }

    /// <summary>
    /// The dialog that asked stays open and paused until the ad reports the video watched: type 1 gives
    /// 10 coins, type 2 brings all lives back once a run.
    /// </summary>
    public void ShowRewardAd(int type)
    {
        Pangle.ShowRewardVideo((bool watched) =>
        {
            if (watched)
            {
                Destroy(adsNodeNow);
                tools.changeTimeScale(false);
                switch (type)
                {
                    case 1:
                        mg.changeCoin(1, 10);
                        break;
                    case 2:
                        haveReborn = true;
                        ES3.Save<bool>("haveReborn", true, settings);
                        mg.changeLife(2, mg.lifeNumMax);
                        mg.fightState = true;
                        break;
                }
            }
        });
    }

    /// <summary>
    /// type 0 takes num off what is left to kill today (isDay) or this week; other types set it. A new
    /// day, or a new week, starts the count again from 100 or 1000.
    /// </summary>
    public void changeKillCount(int type, bool isDay, int num)
    {
        if (killCountTime.Date != DateTime.Now.Date)
        {
            dayKillCount = 100;
        }
        if (!Tools.InSameWeek(killCountTime, DateTime.Now))
        {
            weekKillCount = 1000;
        }
        killCountTime = DateTime.Now;
        switch (type)
        {
            case 0:
                if (isDay)
                {
                    dayKillCount -= num;
                }
                else
                {
                    weekKillCount -= num;
                }
                break;
            default:
                if (isDay)
                {
                    dayKillCount = num;
                }
                else
                {
                    weekKillCount = num;
                }
                break;
        }
        if (dayKillCount < 0)
        {
            dayKillCount = 0;
        }
        if (weekKillCount < 0)
        {
            weekKillCount = 0;
        }
        ES3.Save<int>("dayKillCount", dayKillCount, settings);
        ES3.Save<int>("weekKillCount", weekKillCount, settings);
        ES3.Save<DateTime>("killCountTime", killCountTime, settings);
    }
}
