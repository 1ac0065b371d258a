/*
 * Runs one play session of a wave-based defence shooter. initGame builds the run, either fresh or
 * from the ES3 keys that saveGame writes, creates the object pools and calls nextWave. nextWave,
 * and then chooseN, advances waveNum, sets up the wave and the intro panel, and closeEnemyMessage
 * starts the fight by setting fightState. While fightState is true, Update fires the gun on a
 * timer, regenerates energy, spawns enemies and gifts, and counts down skill timers and wall
 * invulnerability. endWave stops the fight, clears the field, pays coins and opens a shop of three
 * cards from the top of buffAllPool. A purchase goes through getABuff, which raises the ratio
 * fields that getAttack combines into one damage number, and chooseN later removes the bought
 * cards from the pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using System;

/// <summary>
/// Holds all run state as public fields and passes itself to pooled bullets, enemies, circles and
/// damage numbers when it activates them.
/// </summary>
public class mainGame : MonoBehaviour
{
    /*
    * 数值部分
    */
    public int[] playerArray = new int[3] { -1, -1, -1 };//法杖数组，-1为没带
    /// <summary>
    /// Wall hit points, changed only through changeBlood, which clamps them at 0; getAttack scales
    /// with it through wallAttackRatio, and weapon 8 deals damage from it.
    /// </summary>
    public int bloodNow;//现在的血量
    public float angel;//蓄力的角度
    public RectTransform gun;
    public RectTransform innerRoker;
    public RectTransform outRoker;
    public Transform cannon;
    public Image playerImage;
    public int attack;
    /// <summary>
    /// Shots per second before ratios; initGame sets 10, so with no bonuses Update fires every 0.1
    /// s.
    /// </summary>
    public float attackSpeed = 1f;
    public float energyNow;
    /// <summary>
    /// initGame overrides this default with 200, so a full bar pays for two 100-energy skill uses.
    /// </summary>
    public float energyMax = 100f;
    public Tools tools;
    public Transform bulletFather;
    public Transform enemyGiftTipsFather;
    public Transform enemyFather;
    /// <summary>
    /// Reset by initGame, then raised by red element thresholds in getABuff and by buffs 21 and 22.
    /// </summary>
    public float critRatio = 0.1f;
    public float critDamageRatio = 1.0f;
    public int coinNum = 0;
    public GameObject playerNode;
    /// <summary>
    /// Gates all per-frame work in Update and skill use; set true by closeEnemyMessage and false by
    /// endWave, endGame and the quit dialog.
    /// </summary>
    public bool fightState = false;//战斗状态
    public int stepNum;//当前的层数
    /// <summary>
    /// Base HP handed to every enemy in setAEnemy; derived in initGame from stepNum.
    /// </summary>
    public int enemyBloodBase;//怪物基础血量
    /// <summary>
    /// Enemy buff ids in the order gained; the count also picks the next stepBuffText and
    /// stepBuffBack slot, and getAttack, changeEnergy and nextWave test for specific ids.
    /// </summary>
    public List<int> enemyBuff;//现在的敌人带有的状态

    public startGame sg;//持有的startGame类

    public Image[] stepBuffBack;
    public Text[] stepBuffText;

    public Transform seaFather;//海洋的父物体

    /*
     * 技能
     */
    public float attackAddRatio;//进入游戏带来的攻击力增益
    public float shinlaCD;//闪避的cd

    /*
    * 邪教徒部分
    */
    public GameObject evilNode;
    /// <summary>
    /// Count shown as "x" plus the number; each one lowers the damage multiplier by 0.15 through
    /// evilAttackRatio.
    /// </summary>
    public int evilNum;
    public float evilAttackRatio;

    public GameObject[] buffItemNode;

    /// <summary>
    /// Each entry is {buff id, colour}; endWave shows entries 0 to 2, buff 37 draws from randIndex
    /// onward, and chooseN removes bought entries and reshuffles.
    /// </summary>
    public List<int[]> buffAllPool = new List<int[]> { };//剩下的所有buff的数组
    public List<int[]> buffNow = new List<int[]> { };//目前拥有的buff，0为id，1为颜色

    public Button shinlaButton;

    public GameObject enemyBuffNode;//当前敌人被给予的buff
    public GameObject enemyBuffController;

    /// <summary>
    /// While true, useSkill does nothing even with enough energy.
    /// </summary>
    public bool exchangeState = false;//是否处于交换状态，可以换人替换法杖

    /// <summary>
    /// Added to the skill level of every weapon except id 13, and cleared after any skill other
    /// than id 13 is used.
    /// </summary>
    public int nextSkillLevelUp = 0;//为唤血准备的下一个武器升级

    public GameObject bigFireSeaNode;
    public GameObject bigIceSeaNode;
    public GameObject bigArmorSeaNode;
    public GameObject bigGasNode;

    /// <summary>
    /// Counts skill uses this wave; every even count adds useSkillLevelUp to useSkillLevelUpNum.
    /// </summary>
    public int waveUseSkillCount = 0;//本波使用技能的数量

    public Transform useMagic;//使用魔法书的动画
    /// <summary>
    /// Seconds since the last shot; Update compares it with the fire interval and resets it to 0 on
    /// each shot.
    /// </summary>
    public float attackSch;
    /// <summary>
    /// Seconds since the last enemy spawn, compared with rushEnemyTime / allEnemyNum.
    /// </summary>
    public float enemySch;
    /// <summary>
    /// Seconds since the last gift; a gift appears every 10 s of fighting.
    /// </summary>
    public float enemyGiftSch;
    /// <summary>
    /// Also takes 0, and the next gift's sign is rolled from this value so that +1 and -1 never
    /// come twice in a row.
    /// </summary>
    public int enemyGiftSetLast;//上一个刷出来的礼物增减，1为加，-1为减
    /// <summary>
    /// Kept so useMagicShow can stop a pending fade before restarting the animation.
    /// </summary>
    Coroutine useMagicCo;

    public bool shotState = false;//是否可以射击

    /// <summary>
    /// Shared by shinlatense and buildOnce, so using either one starts the same shinlaCD wait.
    /// </summary>
    public float shinlaCDNow = 0;//现在的闪避cd时间
    public Image shinlaCDBar;
    public Text skillLevelText;//显示的技能牌倍率

    /// <summary>
    /// Seconds of wall invulnerability left; while above 0, changeBlood ignores damage and a set to
    /// 0, and the wall's life image is tinted yellow.
    /// </summary>
    public float wallWudiSch;

    public int waveNum = 0;//当前是第几波
    /// <summary>
    /// Number spawned so far this wave; it also picks which spawns are bosses or elites.
    /// </summary>
    public int waveEnemyCount;//本波已经生成的敌人

    public GameObject fightController;
    public GameObject buffController;
    public int[] waveEnemySkill;
    /// <summary>
    /// Index of the next unseen card in buffAllPool; endWave sets it to 3 after showing three
    /// cards, buff 37 draws there and advances it, and chooseN resets it to 0.
    /// </summary>
    public int randIndex = 0;//纯随机的节点
    /// <summary>
    /// The elite weapon id that Update spawns every 15th enemy and that the wave panel shows;
    /// waveTheme1 to waveTheme3 are always distinct values in 0 to 7.
    /// </summary>
    public int waveTheme1;//被选中的要出现的敌人
    public int waveTheme2;
    public int waveTheme3;

    public GameObject waveMessageNode;
    /// <summary>
    /// Total spawns for this wave, set in nextWave's chooseN from waveNum and enemy buffs 1 and 6.
    /// </summary>
    public int allEnemyNum;
    /// <summary>
    /// Seconds over which the whole wave is spawned, so one spawn comes every rushEnemyTime /
    /// allEnemyNum seconds.
    /// </summary>
    public float rushEnemyTime;//小怪冲锋的用的时间
    public bool rushEnemyState = true;
    public Text enemyNumMessageText, stepMessageText, waveMessageText;
    public GameObject chooseSkillNode;
    public AudioSource bossBgm;
    public List<GameObject> enemyPoolNow = new List<GameObject>();
    public GameObject pauseButton, lookButton;//需要开始后才开放显示的内容

    public GameObject[] chooseSkill = new GameObject[3];

    /// <summary>
    /// skillLevel starts at 1 and enters the useSkill formula, where level 1 gives a weapon's base
    /// value; buff 1, buff 35 and twelve blue cards raise it.
    /// </summary>
    [Header("技能牌伤害增幅")]
    public int skillLevel = 1;//等级
    /*
     * 各种增益箱子 
     */
    //前三轮
    public float attackRatio;//全体伤害增幅
    /// <summary>
    /// Added to 1 in Update's fire rate along with the timed speed skill, so 0.3 here makes shots
    /// 1.3 times as frequent.
    /// </summary>
    public float attackSpeedRatio;//全体攻速增幅
    public float damageEnergy;//打怪回复能量
    public float critCircleRatio;//暴击范围内伤害增幅
    public float reboundRatio;//弹射增伤
    public float killAttack;//击杀伤害增幅
    /// <summary>
    /// Extra wall HP set at the start of each wave in chooseN, on top of the flat 10.
    /// </summary>
    public int startRecoverRatio;//回合开始额外回复
    /// <summary>
    /// chooseN adds this to attackRatio once per wave for good, so 0.05 held for 10 waves adds 0.5
    /// in total.
    /// </summary>
    public float startAttackRatio;//每回合开始伤害增幅
    public float killSmallRatio;//击杀小怪回血概率
    public float damageAreaDamageRatio;//受击范围伤害增幅
    public float critEnergy;//暴击回复能量
    public float deadDamageRatio;//中毒伤害倍率
    //5波和15波
    public float bossDamageRatio;//boss前伤害增伤
    /// <summary>
    /// getAttack adds this only while all three colour counts in elementBuffNum are equal, which
    /// includes all three being 0.
    /// </summary>
    public float sameTypeAttackRatio;//血球一样时增伤
    /// <summary>
    /// Scales the passive regen in Update: 0.8 turns 1% of energyMax per second into 1.8%.
    /// </summary>
    public float secondEnergy;//每秒恢复能量
    public float damageBackDis;//受击后位移距离
    public int endCoinNum;//胜利时额外金币

    public float energyRecoverRatio;
    public float hurtSlowTime;
    /// <summary>
    /// Counts buff-32 cards; only the third and later ones add to attackRatio.
    /// </summary>
    public int elementAttackNum;
    public int useSkillLevelUp;
    public float commonDamageRatio;
    /// <summary>
    /// Added to the 3-second invulnerability of shinlatense and buildOnce; buff 28 subtracts 1 each
    /// time, so the window can shrink to 0 or below.
    /// </summary>
    public float buildRatio;
    public float wallAttackRatio;
    /// <summary>
    /// When above 0, chooseN carries this fraction of the remaining wall HP into the next wave's
    /// wall.
    /// </summary>
    public float wallContainRatio;
    public float bulletDamageAddRatio;
    public float bulletDamageMinRatio;
    public float bulletDamageStartRatio;
    /// <summary>
    /// Chance from 0 to 1 that changeBlood type 0 ignores a hit.
    /// </summary>
    public float wallImmuneRatio;
    public float shinlaDamageRatio;
    public GameObject rewardNode;
    /// <summary>
    /// Purchases in the current shop; the first is free and each later one costs (buyCount + 1) * 5
    /// coins.
    /// </summary>
    public int buyCount;
    /// <summary>
    /// Per colour, multiplied by that colour's card count in getAttack.
    /// </summary>
    public float[] everyElementAttackRatio = new float[3];
    /// <summary>
    /// Per colour, added in getAttack while that colour has 4 or fewer cards.
    /// </summary>
    public float[] down4AttackRatio = new float[3];

    public GameObject[] buffNode = new GameObject[3];
    /// <summary>
    /// buffAllPool indices taken in this shop (0 to 2 bought, 3 and up from buff 37); chooseN
    /// removes them and clears the list.
    /// </summary>
    public List<int> buffTurnChoosed = new List<int>();
    /// <summary>
    /// Grows in endWave and is saved and loaded with the run.
    /// </summary>
    public float waveHardRatio = 0;

    /// <summary>
    /// Effect size per buff id, read by getABuff, where counts are cast to int. The length also
    /// sets the pool size (three colours per id) and the number of slots in the collection view.
    /// Card text shows the value as {0} and the value times 100 with "%" as {1}.
    /// </summary>
    public static float[] buffData = new float[42]
    {
        0.2f,
        1f,
        0.3f,
        0.005f,
        0.2f,
        2f,
        1f,
        2f,
        0.4f,
        0.01f,
        2f,
        0.05f,
        0,
        0.01f,
        0.1f,
        0.01f,
        2f,
        20f,
        0.5f,
        0.5f,
        0.8f,
        0.2f,
        0.8f,
        50f,
        0.2f,
        8f,
        2f,
        0.3f,
        0.3f,
        0.3f,
        2f,
        2f,
        1.5f,
        0.05f,
        0.4f,
        2f,
        1f,
        0,
        0.3f,
        0.3f,
        1f,
        1f
    };

    /*
    * 血量颜色的显示部分
    */
    public GameObject enemyBuffTipsNode;//提示当前加的buff
    public Text enemyBuffTipsText;

    public GameObject skillTipsNode;//提示当前加的buff
    public Text skillTipsText;

    public GameObject colorTipsNode;//提示当前技能无法放
    public Text colorTipsText;

    public GameObject showAllBuffButton;

    /// <summary>
    /// Added to the damage multiplier in getAttack and reset to 0 at each wave in chooseN.
    /// </summary>
    public float killAttackRatio = 0f;//临时计数
    /// <summary>
    /// Extra skill levels earned this wave from repeated skill use; reset in chooseN.
    /// </summary>
    public int useSkillLevelUpNum;//临时计数
    public Text coinNumText;
    public Image energyBar;
    /// <summary>
    /// One pip display per colour with rows "1" to "3" of pips "1" to "4"; getABuff lights them in
    /// order.
    /// </summary>
    public Transform[] colorArray = new Transform[3];
    /// <summary>
    /// Cards held per colour (0, 1, 2); exact counts of 4, 8 and 12 trigger one-time bonuses in
    /// getABuff.
    /// </summary>
    public int[] elementBuffNum = new int[3];//元素buff数
    public Text wallBlood;
    public GameObject wallNode;
    /// <summary>
    /// Element 0 lights at 50% energy or more and element 1 only at exactly full.
    /// </summary>
    public Image[] energyPoint = new Image[2];
    public GameObject armorNode;
    public Text armorText;
    public GameObject shinlaImageNode;
    public GameObject buildImageNode;
    /// <summary>
    /// Each pool pairs with the bool list of the same name below; tools.getAObjectFromPool returns
    /// an index valid in both, and recycleAObject takes the same index back.
    /// </summary>
    public List<GameObject> bulletPool = new List<GameObject> { };//子弹池
    public List<GameObject> enemyPool = new List<GameObject> { };//敌人池
    public List<GameObject> enemyBulletPool = new List<GameObject> { };//敌弹池
    public List<GameObject> circlePool = new List<GameObject> { };//伤害圈池
    public List<GameObject> damageTextPool = new List<GameObject> { };//伤害数池
    public List<GameObject> critTextPool = new List<GameObject> { };//暴击数
    public List<GameObject> ballPool = new List<GameObject> { };//球池
    public List<GameObject> seaPool = new List<GameObject> { };//小球池
    public List<GameObject> enemyGiftPool = new List<GameObject> { };//敌人的礼物池

    /// <summary>
    /// Must stay the same length and order as their object lists, because the two are always
    /// indexed together.
    /// </summary>
    public List<bool> bulletPoolUsed = new List<bool> { };//子弹池使用情况
    public List<bool> enemyPoolUsed = new List<bool> { };//敌人池使用情况
    public List<bool> enemyBulletPoolUsed = new List<bool> { };//敌弹池使用情况
    public List<bool> circlePoolUsed = new List<bool> { };//伤害圈池使用情况
    public List<bool> damageTextUsed = new List<bool> { };//伤害数池使用情况
    public List<bool> critTextUsed = new List<bool> { };//暴击数
    public List<bool> ballUsed = new List<bool> { };//球的池使用情况
    public List<bool> seaUsed = new List<bool> { };//小球的池的使用状况
    public List<bool> enemyGiftPoolUsed = new List<bool> { };//敌人的礼物池使用情况

    public GameObject[] lifeNode = new GameObject[3];//生命

    /// <summary>
    /// Only three life icons exist, so lifeNumMax of 3 matches lifeNode.
    /// </summary>
    public int lifeNumNow;//生命数
    public int lifeNumMax;//生命上限

    //胜利部分
    public GameObject winNode;
    public GameObject loseNode;

    //技能
    public GameObject[] magicEmptyIcon = new GameObject[3];
    public Image[] magicIcon = new Image[3];
    /// <summary>
    /// In each timed-skill array, [0] is seconds remaining and [1] the active effect; Update counts
    /// [0] down and zeroes [1] when it reaches 0, and endWave clears both.
    /// </summary>
    public float[] skillSansheData = new float[2] { 0, 0 };//第一位倒数，第二位三射数增幅
    public float[] skillAttackSpeedData = new float[2] { 0, 0 };//第一位倒数，第二位攻速增幅
    public float[] skillEnergyRecoverData = new float[2] { 0, 0 };//第一位倒数，第二位回复倍率
    public float[] skillAttackData = new float[2] { 0, 0 };//第一位倒数，第二位攻击倍率
    /// <summary>
    /// Per-wave additions to the damage multiplier and skill level, reset in chooseN.
    /// </summary>
    public float waveAttackRatio;//波的伤害倍率增强
    public int waveSkillLevel = 0;//波的技能等级
    public GameObject allDamageNode;

    /// <summary>
    /// Sets up a run. With isSave, state is restored from the keys saveGame writes; without it, a
    /// fresh state and a shuffled card pool are built. Both paths then set the common stats, build
    /// the pools and call nextWave(false). tools and sg are assigned first because every helper
    /// called below uses them.
    /// </summary>
    public void initGame(int _stepNum, startGame _sg, float _attackAddRatio, bool isSave)
    {
        tools = _sg.tools;
        sg = _sg;
        playerArray = new int[3] { -1, -1, -1 };
        // Set before the energy is restored so the bar fill is computed against 200.
        energyMax = 200f;
        if (isSave)//如果是读取进度
        {
            int[] temPlayerArray = ES3.Load<int[]>("playerArray");
            // Weapons are re-added through getAPlayer so their icons refresh; -1 entries are
            // skipped, so the kept ids move toward the low slots.
            for (int i = 0; i < temPlayerArray.Length; i++)
            {
                if (temPlayerArray[i] != -1)
                {
                    getAPlayer(temPlayerArray[i]);
                }
            }
            // Type 3 sets energy directly, bypassing the recovery multipliers that type 1 applies,
            // and type 2 of changeCoin likewise sets coins.
            changeEnergy(3, ES3.Load<float>("energyNow"));
            changeCoin(2, ES3.Load<int>("coinNum"));
            buffAllPool = ES3.Load<List<int[]>>("buffAllPool");

            List<int[]> temBuffNow = ES3.Load<List<int[]>>("buffNow");
            for (int i = 0; i < temBuffNow.Count; i++)
            {
                // pos -2 skips the card animation. load true skips the life and coin changes and
                // the extra-card grants, because lives, coins and the granted cards (stored as
                // their own buffNow entries) were already saved. Colour thresholds and stat
                // bonuses are rebuilt in full.
                getABuff(temBuffNow[i][0], temBuffNow[i][1], -2, true);
            }
            stepNum = ES3.Load<int>("stepNum");
            List<int> tembuff = ES3.Load<List<int>>("enemyBuff");
            for (int i = 0; i < tembuff.Count; i++)
            {
                // show false only fills the step buff labels, without opening the enemy buff
                // panel.
                enemyGetABuff(tembuff[i], false);
            }
            waveNum = ES3.Load<int>("waveNum");
            waveHardRatio = ES3.Load<float>("waveHardRatio");
            lifeNumNow = ES3.Load<int>("lifeNumNow");
            randIndex = ES3.Load<int>("randIndex");
            // The cards bought before the save leave the pool in chooseN.
            buffTurnChoosed = ES3.Load<List<int>>("buffTurnChoosed", new List<int>(), sg.settings);
            // Loaded before attack is derived from it further down.
            attackAddRatio = ES3.Load<float>("attackAddRatio");

        }
        else
        {
            // Fresh run: three lives, no coins, and the card draw index at the top of the pool.
            waveNum = 0;
            this.stepNum = _stepNum;
            this.attackAddRatio = _attackAddRatio;
            coinNum = 0;
            lifeNumNow = 3;
            randIndex = 0;
            //将buff的基础池建立
            for (int i = 0; i < buffData.Length; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    // Each buff id is added once in each colour 0 to 2, so 42 ids give 126 cards
                    // before the shuffle.
                    buffAllPool.Add(new int[2] { i, j });
                }
            }
            buffAllPool = tools.RandomSortList(buffAllPool);
            // Outside guide step 0, a two-button dialog is offered; the first button calls
            // sg.ShowRewardAd(1) and the second only closes it.
            if (sg.guideStep != 0)
            {
                sg.adsNodeNow = tools.setADialog(this.transform.parent, "看广告能获得10金币，是否要看广告？", new string[2] { "看！", "不看了" }, new Tools.dialogCallback[2] { () => {
                    sg.ShowRewardAd(1);
                }, () => {

                } },false);
            }
        }
        // Type 2 sets the count and refreshes the life icons.
        changeLife(2, lifeNumNow);
        // Truncated to int: an attackAddRatio of 0.25 gives (int)12.5 = 12.
        attack = (int)(10 * (1f + attackAddRatio));

        attackSpeed = 10f;
        // The gun is created under playerNode; its "cannon" child is the muzzle that shotOnce and
        // weapon 4 spawn from, and its z rotation sets the shot angle.
        gun = tools.setAObject(tools.loadPrefab("gun/gun0"), playerNode.transform, new Vector2(20f, -10f)).GetComponent<RectTransform>();
        gun.gameObject.SetActive(true);
        cannon = gun.Find("cannon");

        critRatio = 0.1f;
        critDamageRatio = 1.0f;
        // A stepNum of 3 gives (int)(65 * 1.3) = 84.
        enemyBloodBase = (int)(65 * (1f + stepNum * 0.1f));
        shinlaCD = 10f;

        attackSch = 0f;
        lifeNumMax = 3;

        if (stepNum == 0)
        {
            stepMessageText.text = "练习层";
        }
        else
        {
            stepMessageText.text = "第" + stepNum.ToString() + "层";
        }
        /*
         * 对池进行初始化
         */
        tools.createAPool(bulletPool, bulletPoolUsed, "bullet/bullet0", bulletFather, 30);
        // The last argument is the starting count passed to createAPool; enemies and gifts go
        // under enemyFather, the constant circles under seaFather, and the rest under
        // bulletFather.
        tools.createAPool(enemyPool, enemyPoolUsed, "enemy", enemyFather, 20);
        tools.createAPool(enemyBulletPool, enemyBulletPoolUsed, "bullet/enemyBullet", bulletFather, 10);
        tools.createAPool(circlePool, circlePoolUsed, "damageCircle", bulletFather, 30);
        tools.createAPool(damageTextPool, damageTextUsed, "damageNum", bulletFather, 30);
        tools.createAPool(critTextPool, critTextUsed, "critNum", bulletFather, 30);
        tools.createAPool(ballPool, ballUsed, "coverBall", bulletFather, 30);
        tools.createAPool(seaPool, seaUsed, "constantCircle", seaFather, 30);
        tools.createAPool(enemyGiftPool, enemyGiftPoolUsed, "enemyGift", enemyFather, 10);

        // Created looping and stopped at once, so nextWave and endWave only need to Play and Stop
        // it.
        bossBgm = tools.playAudio("bossBgm",true,1f);
        bossBgm.Stop();


        // Because saveGame runs at the top of nextWave(true), a loaded run replays the same
        // transition from the saved waveNum; on a fresh run waveNum 0 is a multiple of 5, so the
        // first wave always adds an enemy buff and offers a weapon.
        nextWave(false);
        // Content height gives 375 units per row of three: 42 / 3 = 14 rows, so 5250.
        allBuffNode.transform.Find("scroll/view/content").GetComponent<RectTransform>().sizeDelta = new Vector2(allBuffNode.transform.Find("scroll/view/content").GetComponent<RectTransform>().sizeDelta.x, 375 * (buffData.Length / 3));
        buffItemNode = new GameObject[buffData.Length];
        for (int i = 0; i < buffData.Length; i++)
        {
            // Grid of three columns at x -175, 0, 175 and rows 375 apart; item 4 lands at (0,
            // -570).
            buffItemNode[i] = tools.setAObject(tools.loadPrefab("buff"), allBuffNode.transform.Find("scroll/view/content"), new Vector2(-175 + (i % 3) * 175, -195 - 375 * (i / 3)));

        }

    }


    /*
     * 邪教徒的各种函数
     */
    public void changeEvil(int type, int num)
    {
        // Type 0 removes num, type 1 sets it, and any other type only refreshes the display;
        // useSkill removes one per use and enemy buff 8 sets two per wave.
        switch (type)
        {
            case 0:
                evilNum -= num;
                break;
            case 1:
                evilNum = num;
                break;

        }

        // Negative results are floored to 0 and hide the node; otherwise each one costs 0.15 of
        // multiplier, so 2 gives 0.3 subtracted in getAttack.
        if (evilNum > 0)
        {
            evilNode.SetActive(true);
            evilNode.transform.Find("num").GetComponent<Text>().text = "x" + evilNum.ToString();
            evilAttackRatio = evilNum * 0.15f;
        }
        else
        {
            evilNum = 0;
            evilNode.SetActive(false);
            evilAttackRatio = 0;
        }

    }
    /*
     * 玩家获得一个武器的函数
     */
    public void getAPlayer(int id)
    {
        // When all three slots are taken, the skill is dropped and a tip is shown.
        bool placed = false;
        // The icon sprite is "magic" plus the id, the same name useMagicShow and the weapon offer
        // use.
        for (int i = 0; i < 3; i++)
        {
            if (playerArray[i] == -1)
            {
                placed = true;
                playerArray[i] = id;
                magicEmptyIcon[i].SetActive(false);
                magicIcon[i].gameObject.SetActive(true);
                magicIcon[i].sprite = tools.cardImage.GetSprite("magic" + id);
                break;
            }
        }
        if (!placed)
        {
            Debug.Log("魔杖位置满员了");
            tools.showSmallTips(420, "没有技能位置了！");
        }
    }

    /*
     * 获取敌人的buff效果
     */

    public void enemyGetABuff(int id, bool show = true)
    {
        // The stepBuffText and stepBuffBack arrays need at least as many entries as enemy buffs
        // gained, since the slot is Count - 1.
        enemyBuff.Add(id);
        stepBuffText[enemyBuff.Count - 1].text = tools.getLocalString("enemyBuffName" + id);
        stepBuffBack[enemyBuff.Count - 1].color = new Color(1, 1, 1, 1);
        if (show)
        {
            enemyBuffNode.SetActive(true);
            enemyBuffNode.transform.Find("buff/name").GetComponent<Text>().text = tools.getLocalString("enemyBuffName" + id);
            enemyBuffNode.transform.Find("buff/des").GetComponent<Text>().text = tools.getLocalString("enemyBuffDes" + id);
            enemyBuffNode.transform.Find("buff/image").GetComponent<Image>().sprite = tools.buffImage.GetSprite("enemyBuff" + id);
            // Only the enemy buff controller stays active; closeEnemyGetBuff hides it again, which
            // leaves the weapon choice from nextWave on screen until chooseSkillFunction
            // re-enables the fight controller.
            enemyBuffController.SetActive(true);
            fightController.SetActive(false);
            buffController.SetActive(false);

        }

    }
    public void closeEnemyGetBuff()
    {
        enemyBuffNode.SetActive(false);
        enemyBuffController.SetActive(false);
        buffController.SetActive(false);
        fightController.SetActive(false);
        tools.playAudio("click");
    }
    public void useMagicShow(int id)
    {
        // Stopping the pending fade coroutine keeps an earlier use from fading out this new
        // animation.
        if (useMagicCo != null)

        {
            StopCoroutine(useMagicCo);
        }
        // Alpha goes back to 1 and the scale starts at 0, so each use replays a 0.3 s grow to 2.5
        // before useMagicAni fades it.
        useMagic.GetComponent<Image>().color = new Color(1, 1, 1, 1);
        useMagic.GetComponent<Image>().sprite = tools.cardImage.GetSprite("magic" + id);
        useMagic.localScale = new Vector2(0, 0);
        useMagic.DOScale(new Vector2(2.5f, 2.5f), 0.3f);
        useMagicCo = StartCoroutine(useMagicAni());
    }
    public void useSkill(int index)
    {
        // The order of checks matters: an empty slot only shows a tip, and energy is spent only
        // while fighting and not exchanging.
        if (playerArray[index] == -1)
        {
            Debug.Log("这里没有法杖");
            tools.showSmallTips(420, "这个位置还没有技能……");
        }
        else if (fightState && !exchangeState)
        {
            // Type 0 deducts 100 only if that much is stored, and shows its own tip on failure.
            if (changeEnergy(0, 100))
            {
                // Value = base + (level - 1) * step, where level is skillLevel plus the per-use,
                // per-wave and next-skill bonuses, except that id 13 ignores nextSkillLevelUp.
                // With skillData {2, 0.5} and a total level of 3, this gives 2 + 2 * 0.5 = 3.
                float skillUpData = sg.tools.playerConfig[playerArray[index]].skillData[0] + ((skillLevel + useSkillLevelUpNum + waveSkillLevel + (playerArray[index] == 13 ? 0 : nextSkillLevelUp)) - 1) * sg.tools.playerConfig[playerArray[index]].skillData[1];
                switch (playerArray[index])
                {
                    case 0://散射
                        // The duration adds onto any time left; setting [1] to 2 makes shotOnce
                        // fire 5 bullets while it lasts.
                        skillSansheData[0] += skillUpData;
                        skillSansheData[1] = 2;
                        tools.playAudio("addBuff");
                        useMagicShow(playerArray[index]);

                        break;
                    case 1://急速
                        // A flat 8 seconds is added, and the speed bonus is replaced rather than
                        // stacked.
                        skillAttackSpeedData[0] += 8;
                        skillAttackSpeedData[1] = skillUpData;
                        tools.playAudio("addBuff");
                        useMagicShow(playerArray[index]);
                        break;
                    case 2://毒气
                        List<int> playerGasBuff = new List<int>();
                        playerGasBuff.Add(-1);
                        // Index -1 marks the bullet as coming from no pool; damage is the current
                        // attack times the skill value.
                        bigGasNode.GetComponent<bullet>().activeBullet(-1, this, 0, playerGasBuff, (int)(getAttack() * skillUpData));
                        tools.playAudio("gas");
                        break;
                    case 3://毒杀
                        for (int i = 0; i < enemyPoolNow.Count; i++)
                        {
                            // Only enemies with isCheck set and a weapon other than -1 are hit, so
                            // plain spawns from setAEnemy(-1) are left out.
                            if (enemyPoolNow[i].GetComponent<enemy>().isCheck && enemyPoolNow[i].GetComponent<enemy>().weapon != -1)
                            {
                                enemyPoolNow[i].GetComponent<enemy>().useDeadMagic((int)(getAttack() * skillUpData));
                            }
                        }
                        break;
                    case 4:
                        // A new bullet is created off-screen, then moved to the muzzle and turned
                        // to the gun angle, so it starts where normal shots do.
                        GameObject playerFocus = tools.setAObject(tools.loadPrefab("bullet/bullet1"), bulletFather, new Vector2(10000, 10000));
                        List<int> temBuffArray = new List<int>();
                        temBuffArray.Add(-3);
                        playerFocus.GetComponent<bullet>().activeBullet(-1, this, gun.transform.localEulerAngles.z, temBuffArray, (int)(getAttack() * skillUpData));
                        playerFocus.transform.position = cannon.transform.position;
                        playerFocus.transform.rotation = Quaternion.Euler(0, 0, gun.transform.localEulerAngles.z);
                        tools.playAudio("light");
                        break;
                    case 5:
                        allDamageNode.GetComponent<allDamage>().initDamage(1, skillUpData, this, 1);
                        tools.playAudio("dizzy");
                        useMagicShow(playerArray[index]);
                        break;
                    case 6:
                        bigIceSeaNode.GetComponent<sea>().initDamage(-1, 1, 0.6f, skillUpData, this);
                        tools.playAudio("ice");
                        break;
                    case 7:
                        skillEnergyRecoverData[0] += skillUpData;
                        // Update then adds 3% of energyMax per second through changeEnergy while
                        // [0] lasts: 6 per second at 200 max, before recovery ratios.
                        skillEnergyRecoverData[1] = 0.03f;
                        tools.playAudio("addBuff");
                        useMagicShow(playerArray[index]);

                        break;
                    case 8:
                        // Damage scales with current wall HP: 50 HP with a value of 0.4 gives 20.
                        allDamageNode.GetComponent<allDamage>().initDamage(0, bloodNow * skillUpData, this, 1);
                        tools.playAudio("breakWall");
                        useMagicShow(playerArray[index]);
                        break;
                    case 9:
                        GameObject player9 = tools.setAObject(tools.loadPrefab("bullet/bullet9_pro"), bulletFather, new Vector2(10000, 10000));
                        player9.GetComponent<sea>().initDamage(-1, 3, (int)(skillUpData * getAttack()), -1, this);
                        // Placed at a random height from -100 to 499 at x 0, while the pro bullet
                        // of id 11 below gets a random x at height 120.
                        player9.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, UnityEngine.Random.Range(-100, 500));
                        tools.playAudio("lazer");
                        break;
                    case 10:
                        bigFireSeaNode.GetComponent<sea>().initDamage(-1, 0, (int)(skillUpData * getAttack()), 8, this);
                        tools.playAudio("fire");
                        break;
                    case 11:
                        GameObject player11 = tools.setAObject(tools.loadPrefab("bullet/bullet11_pro"), bulletFather, new Vector2(10000, 10000));
                        player11.GetComponent<sea>().initDamage(-1, 3, (int)(skillUpData * getAttack()), -1, this);
                        player11.GetComponent<RectTransform>().anchoredPosition = new Vector2(UnityEngine.Random.Range(-300, 300), 120);
                        tools.playAudio("lazer");
                        break;
                    case 12://增幅
                        skillAttackData[0] += 8;
                        skillAttackData[1] = skillUpData;
                        tools.playAudio("addBuff");
                        useMagicShow(playerArray[index]);

                        break;
                    case 13://唤血
                        tools.playAudio("addBuff");
                        // Truncated to int before being added as wall HP.
                        changeBlood(1, (int)skillUpData);
                        useMagicShow(playerArray[index]);
                        break;
                    case 14://破甲
                        bigArmorSeaNode.GetComponent<sea>().initDamage(-1, 2, skillUpData, 8, this);
                        tools.playAudio("breakArmor");
                        break;
                }
                waveUseSkillCount++;
                // Every second skill in a wave grants useSkillLevelUp levels, so with 1 per grant,
                // four uses give +2 for the rest of the wave.
                if (waveUseSkillCount % 2 == 0)
                {
                    useSkillLevelUpNum += useSkillLevelUp;
                }
                // Id 13 keeps the pending bonus, so it can still boost the next weapon's skill.
                if (playerArray[index] != 13)
                {
                    nextSkillLevelUp = 0;
                }
                changeEvil(0, 1);
            }
        }
    }

    /*
     * 闪避的函数
     */
    public void shinlatense()
    {
        // Both branches spend the shared cooldown. While the wall stands, this grants 3 +
        // buildRatio seconds of invulnerability and returns; the blast only happens once the wall
        // HP is 0.
        if (fightState && shinlaCDNow <= 0)
        {
            shinlaCDNow = shinlaCD;
            if (bloodNow > 0)
            {
                wallWudiSch = 3 + buildRatio;
                wallNode.transform.Find("life").GetComponent<Image>().color = new Color(1, 1, 0);
                return;
            }
            shinlaEffect();
        }
    }
    public void shinlaEffect()
    {
        tools.playAudio("boom");
        // A pooled circle at the player with damage shinlaDamageRatio * attack, which is 0 until
        // buff 7 raises the ratio.
        int circleIndex = tools.getAObjectFromPool(circlePool, circlePoolUsed, "damageCircle", bulletFather);
        GameObject newCircle = circlePool[circleIndex];
        newCircle.transform.position = playerNode.transform.position;
        newCircle.GetComponent<damageCircle>().activeBullet(circleIndex, this, (int)(shinlaDamageRatio * getAttack()), 400f, 3f, 0.3f, true, 1, true);
    }

    /// <summary>
    /// The skill level label refreshes every frame, even out of combat.
    /// </summary>
    private void Update()
    {
        /*
         * 刷新变量
         */
        skillLevelText.text = "技能LV" + (skillLevel + useSkillLevelUpNum + waveSkillLevel + nextSkillLevelUp);

        // The player follows the joystick: knob x divided by half the parent width gives -1 to 1,
        // which maps to 0 to 1 and then to x from -330 to 330, so a centred knob puts the player
        // at 0.
        if (fightState)
        {
            /*
             *摇杆的转动
             */
            playerNode.GetComponent<RectTransform>().anchoredPosition = new Vector2(-330 + 660f * ((outRoker.anchoredPosition.x / (outRoker.transform.parent.GetComponent<RectTransform>().sizeDelta.x / 2) + 1) / 2), playerNode.GetComponent<RectTransform>().anchoredPosition.y);
            attackSch += Time.deltaTime;
            float tem = 0f;
            tem = 1f + attackSpeedRatio + skillAttackSpeedData[1];
            // Ratios can push the multiplier to 0 or below; the tiny floor avoids dividing by zero
            // and gives a 10000 s interval at attackSpeed 10.
            if (tem <= 0f)
            {
                tem = 0.00001f;
            }
            // The timer is reset to 0 instead of reduced by the interval, so leftover frame time
            // is dropped and at most one volley is fired per frame.
            if (attackSch >= 1f / (attackSpeed * tem))//攻击记时，是否可以开火
            {
                attackSch = 0;
                shotOnce();
            }

            // Passive regen is 1% of energyMax per second times (1 + secondEnergy), so 2 per
            // second at 200 max, before the changes changeEnergy applies.
            changeEnergy(1, Time.deltaTime * 0.01f * energyMax * (1 + (secondEnergy)));//回复自己的能量

            /*
             * 生成本轮的敌人
             */
            if (waveEnemyCount < allEnemyNum)
            {
                enemySch += Time.deltaTime;
                // Wave 1 has rushEnemyTime 21.5 and 20 enemies, so one spawn every 1.075 s.
                if (enemySch >= rushEnemyTime / allEnemyNum)
                {
                    enemySch = 0;
                    // On waves that are multiples of 5, the spawn at 80% of the count is the boss:
                    // in wave 5, (int)(32 * 0.8) = 25, so the 26th spawn is weapon 8, and wave 15
                    // uses weapon 9.
                    if (waveEnemyCount == (int)(allEnemyNum * 0.8f) && waveNum % 5 == 0)
                    {
                        if (waveNum == 15)
                        {
                            setAEnemy(9);
                        }
                        else
                        {
                            setAEnemy(8);
                        }
                    }
                    else if (waveEnemyCount / 15 < (waveEnemyCount + 1) / 15)
                    {
                        // The integer division crosses a multiple of 15 when count + 1 is one, so
                        // the 15th, 30th and later spawns are elites with waveTheme1 and the rest
                        // are plain (-1).
                        setAEnemy(waveTheme1);
                    }
                    else
                    {
                        setAEnemy(-1);
                    }
                    waveEnemyCount++;
                    enemyNumMessageText.text = "剩余:" + (allEnemyNum - waveEnemyCount);
                    if (waveEnemyCount >= allEnemyNum)
                    {
                        // Set once every spawn of the wave has been made; chooseN sets it true
                        // again.
                        rushEnemyState = false;
                    }
                }
            }
            enemyGiftSch += Time.deltaTime;
            if (enemyGiftSch >= 10)
            {
                enemyGiftSch = 0;
                int index = tools.getAObjectFromPool(enemyGiftPool, enemyGiftPoolUsed, "enemyGift", enemyFather);
                GameObject newEnemyGift = enemyGiftPool[index];
                // After +1, the roll gives -1 or 0 at 50% each; after -1, it gives +1 or 0. After
                // 0, two separate rolls run: 33% for -1, then 34% of the rest for 0 (about 22.8%)
                // and about 44.2% for +1.
                if (enemyGiftSetLast > 0)
                {
                    if (UnityEngine.Random.Range(0, 100) >= 50)
                    {
                        enemyGiftSetLast = -1;
                    }
                    else
                    {
                        enemyGiftSetLast = 0;
                    }
                }
                else if (enemyGiftSetLast < 0)
                {
                    if (UnityEngine.Random.Range(0, 100) >= 50)
                    {
                        enemyGiftSetLast = 1;
                    }
                    else
                    {
                        enemyGiftSetLast = 0;
                    }
                }
                else
                {
                    if (UnityEngine.Random.Range(0, 100) < 33)
                    {
                        enemyGiftSetLast = -1;
                    }
                    else if (UnityEngine.Random.Range(0, 100) >= 66)
                    {
                        enemyGiftSetLast = 0;
                    }
                    else
                    {
                        enemyGiftSetLast = 1;
                    }
                }
                // The int Random.Range excludes its upper bound, so the third argument lies in 400
                // to 599 and the last one is a coin flip.
                newEnemyGift.GetComponent<enemyGift>().activeEnemy(index, this, enemyGiftSetLast, UnityEngine.Random.Range(400, 600), UnityEngine.Random.Range(0, 100) < 50 ? false : true);
            }
            /*
             * 处理各种技能
             */
            if (skillSansheData[0] > 0)
            {
                // Each timed skill counts down only while positive and clears its effect in the
                // frame its time runs out.
                skillSansheData[0] -= Time.deltaTime;
                if (skillSansheData[0] <= 0)
                {
                    skillSansheData[1] = 0;
                }
            }
            if (skillAttackSpeedData[0] > 0)
            {
                skillAttackSpeedData[0] -= Time.deltaTime;
                if (skillAttackSpeedData[0] <= 0)
                {
                    skillAttackSpeedData[1] = 0;
                }
            }
            if (skillEnergyRecoverData[0] > 0)
            {
                skillEnergyRecoverData[0] -= Time.deltaTime;
                // Energy is granted every frame of the skill, including the frame it expires,
                // through type 1 and its multipliers.
                changeEnergy(1, skillEnergyRecoverData[1] * energyMax * Time.deltaTime);
                if (skillEnergyRecoverData[0] <= 0)
                {
                    skillEnergyRecoverData[1] = 0;
                }
            }
            if (skillAttackData[0] > 0)
            {
                skillAttackData[0] -= Time.deltaTime;
                if (skillAttackData[0] <= 0)
                {
                    skillAttackData[1] = 0;
                }
            }
            if (shinlaCDNow > 0)
            {
                shinlaCDNow -= Time.deltaTime;
            }
            // Image.fillAmount is clamped to 0 to 1, so the bar goes from full after use to empty
            // when ready, even if the countdown dips below 0.
            shinlaCDBar.fillAmount = shinlaCDNow / shinlaCD;
            /*
             * 建筑的处理
             */
            if (wallWudiSch > 0)
            {
                // When the invulnerability ends, the life image's tint goes back to white.
                wallWudiSch -= Time.deltaTime;
                if (wallWudiSch <= 0)
                {
                    wallWudiSch = 0;
                    wallNode.transform.Find("life").GetComponent<Image>().color = new Color(1, 1, 1);
                }
            }
        }
    }

    /*
     * 建筑的函数
     */
    public void buildOnce()
    {
        // Works like the standing-wall branch of shinlatense but without checking wall HP, and it
        // never triggers the blast.
        if (fightState)
        {
            if (shinlaCDNow <= 0)
            {
                wallWudiSch = 3 + buildRatio;
                shinlaCDNow = shinlaCD;
                wallNode.transform.Find("life").GetComponent<Image>().color = new Color(1, 1, 0);
            }
        }
    }
    /*
     * 波的转换处理函数
     */
    public void nextWave(bool save)
    {
        // Saving first stores the state from before this transition, which initGame then replays
        // through nextWave(false).
        if (save)
        {
            saveGame();
        }
        /*
         * 第5，10，15波
         */
        if (waveNum % 5 == 0)
        {
            // Rolls until an enemy buff id from 0 to 14 that enemyBuff does not hold yet; this
            // needs at least one id still unused.
            int ra = 0;
            do
            {

                ra = UnityEngine.Random.Range(0, 15);
            } while (checkEnemyBuff(ra));
            enemyGetABuff(ra);
            chooseSkillNode.SetActive(true);
            // Three distinct weapon ids are picked, leaving out those in slots 0 and 1, so
            // tools.playerConfig needs enough entries for the loops to finish.
            int[] rand = new int[3];
            do
            {
                rand[0] = UnityEngine.Random.Range(0, tools.playerConfig.Count);
            } while (rand[0] == playerArray[0] || rand[0] == playerArray[1]);
            if (sg.guideStep == 0)
            {
                // The guide forces weapon 0 into the first card; the next two picks compare
                // against rand[0] after this, so they still differ from it.
                rand[0] = 0;
            }
            do
            {
                rand[1] = UnityEngine.Random.Range(0, tools.playerConfig.Count);
            } while (rand[0] == rand[1] || rand[1] == playerArray[0] || rand[1] == playerArray[1]);
            do
            {
                rand[2] = UnityEngine.Random.Range(0, tools.playerConfig.Count);
            } while (rand[2] == rand[0] || rand[2] == rand[1] || rand[2] == playerArray[0] || rand[2] == playerArray[1]);//选择三个技能

            for (int i = 0; i < 3; i++)
            {
                // The for loop shares one variable i across iterations, so each listener captures
                // its own copy; otherwise every button would see 3.
                int ind = i;
                chooseSkill[i].GetComponent<Button>().onClick.RemoveAllListeners();
                chooseSkill[i].transform.Find("name").GetComponent<Text>().text = tools.getLocalString("weaponName" + rand[i]);
                // Placeholders: {0} and {1} are the base value plain and times 100, {up0} and
                // {up1} the per-level step likewise, so a base of 0.2 shows "0.2" and "20".
                chooseSkill[i].transform.Find("des").GetComponent<Text>().text = tools.getLocalString("weaponSkill" + rand[i],new string [] {"{0}","{1}","{up0}","{up1}"},new string[] {sg.tools.playerConfig[rand[i]].skillData[0].ToString(), (sg.tools.playerConfig[rand[i]].skillData[0]*100).ToString(), sg.tools.playerConfig[rand[i]].skillData[1].ToString(), (sg.tools.playerConfig[rand[i]].skillData[1] * 100).ToString() });
                chooseSkill[i].transform.Find("image").GetComponent<Image>().sprite = tools.cardImage.GetSprite("magic" + rand[i]);
                // On these waves the rest of the setup in chooseN, including the waveNum
                // increment, waits for the player's pick.
                chooseSkill[i].GetComponent<Button>().onClick.AddListener(() =>
                {
                    chooseSkillFunction(rand[ind]);
                    chooseN();
                });
            }
        }
        else
        {
            chooseN();
        }
        // The guide hides the pause, look and dodge buttons until guideFight shows them again, and
        // starts guide 6 after one fixed update.
        if (sg.guideStep == 0)
        {
            pauseButton.SetActive(false);
            lookButton.SetActive(false);
            shinlaButton.gameObject.SetActive(false);
            StartCoroutine(guideWaveStart());
        }
    }

    IEnumerator guideWaveStart()
    {
        yield return new WaitForFixedUpdate();
        tools.goGuide(6);
    }

    /// <summary>
    /// Leaves enemy buff and shop controllers hidden and the fight controller active; chooseN runs
    /// right after from the same click.
    /// </summary>
    public void chooseSkillFunction(int ind)
    {
        tools.playAudio("click");
        getAPlayer(ind);
        chooseSkillNode.SetActive(false);
        fightController.SetActive(true);
        buffController.SetActive(false);
        enemyBuffController.SetActive(false);
    }


    public void chooseN()
    {
        // waveNum is advanced first so every wave check below sees the new wave.
        waveNum++;
        rewardNode.SetActive(false);
        // Sorting in descending order makes each RemoveAt leave the earlier indices in place: {0,
        // 2} removes 2, then 0.
        buffTurnChoosed.Sort((x, y) => -x.CompareTo(y));
        for (int i = 0; i < buffTurnChoosed.Count; i++)
        {
            buffAllPool.RemoveAt(buffTurnChoosed[i]);
        }
        buffTurnChoosed = new List<int> { };
        // The reshuffled pool gives the next shop new cards, and randIndex goes back to the top.
        buffAllPool = tools.RandomSortList(buffAllPool);
        randIndex = 0;
        // The wall is set, not added to: 10 plus startRecoverRatio plus the carried fraction, so
        // 40 HP left with a ratio of 0.3 and +2 gives 10 + 2 + 12 = 24.
        if (wallContainRatio > 0)
        {
            changeBlood(2, (10 + startRecoverRatio + (int)(bloodNow * wallContainRatio)));
        }
        else
        {
            changeBlood(2, (10 + startRecoverRatio));
        }
        // Applied for good each wave, so it compounds across waves.
        if (startAttackRatio > 0)
        {
            attackRatio = attackRatio + startAttackRatio;
        }
        // Per-wave counters and bonuses start over here.
        waveEnemyCount = 0;
        killAttackRatio = 0;
        useSkillLevelUpNum = 0;
        waveUseSkillCount = 0;


        waveAttackRatio = 0;
        waveSkillLevel = 0;

        rushEnemyState = true;
        shotState = false;
        fightController.SetActive(true);
        buffController.SetActive(false);
        enemyBuffController.SetActive(false);

        waveEnemySkill = new int[1] { UnityEngine.Random.Range(0, 15) };
        // Three distinct enemy themes from 0 to 7; the wave panel and elite spawns use them.
        waveTheme1 = UnityEngine.Random.Range(0, 8);
        do
        {
            waveTheme2 = UnityEngine.Random.Range(0, 8);
        } while (waveTheme2 == waveTheme1);
        do
        {
            waveTheme3 = UnityEngine.Random.Range(0, 8);
        } while (waveTheme3 == waveTheme1 || waveTheme3 == waveTheme2);
        waveMessageNode.SetActive(true);
        // All preview images are hidden, then one is shown: 8 for waves 5 and 10, 9 for wave 15,
        // and otherwise the elite's theme.
        for (int i = 0; i < waveMessageNode.transform.Find("enemy").GetComponent<enemy>().weaponImage.Length; i++)
        {
            waveMessageNode.transform.Find("enemy").GetComponent<enemy>().weaponImage[i].SetActive(false);
        }
        waveMessageNode.transform.Find("skill2").gameObject.SetActive(false);
        waveMessageNode.transform.Find("skill3").gameObject.SetActive(false);
        if (waveNum == 5 || waveNum == 10)
        {
            waveMessageNode.transform.Find("title").GetComponent<Text>().text = "小BOSS来袭！";
            waveMessageNode.transform.Find("enemy").GetComponent<enemy>().weaponImage[8].SetActive(true);
            waveMessageNode.transform.Find("skill2").gameObject.SetActive(true);
            waveMessageNode.transform.Find("name").GetComponent<Text>().text = tools.getLocalString("enemyName" + 8);
            waveMessageNode.transform.Find("skill1/des").GetComponent<Text>().text = tools.getLocalString("enemySkill" + waveTheme1);
            waveMessageNode.transform.Find("skill2/des").GetComponent<Text>().text = tools.getLocalString("enemySkill" + waveTheme2);
            bossBgm.Play();
            sg.bgm.Stop();

        }
        else if (waveNum == 15)
        {
            waveMessageNode.transform.Find("title").GetComponent<Text>().text = "大BOSS来袭！";
            waveMessageNode.transform.Find("enemy").GetComponent<enemy>().weaponImage[9].SetActive(true);
            waveMessageNode.transform.Find("skill2").gameObject.SetActive(true);
            waveMessageNode.transform.Find("skill3").gameObject.SetActive(true);
            waveMessageNode.transform.Find("name").GetComponent<Text>().text = tools.getLocalString("enemyName" + 9);
            waveMessageNode.transform.Find("skill1/des").GetComponent<Text>().text = tools.getLocalString("enemySkill" + waveTheme1);
            waveMessageNode.transform.Find("skill2/des").GetComponent<Text>().text = tools.getLocalString("enemySkill" + waveTheme2);
            waveMessageNode.transform.Find("skill3/des").GetComponent<Text>().text = tools.getLocalString("enemySkill" + waveTheme3);
            bossBgm.Play();
            sg.bgm.Stop();
        }
        else
        {
            waveMessageNode.transform.Find("title").GetComponent<Text>().text = "本波精英";
            waveMessageNode.transform.Find("enemy").GetComponent<enemy>().weaponImage[waveTheme1].SetActive(true);
            waveMessageNode.transform.Find("name").GetComponent<Text>().text = tools.getLocalString("enemyName" + waveTheme1);
            waveMessageNode.transform.Find("skill1/des").GetComponent<Text>().text = tools.getLocalString("enemySkill" + waveTheme1);
            // The music switches back one wave after a mini-boss; endWave also does this when
            // waves 5 and 10 end.
            if (waveNum == 6 || waveNum == 11)
            {
                bossBgm.Stop();
                sg.bgm.Play();

            }
        }
        // 20 plus 3 per wave after the first, so wave 15 gets 62; enemy buff 1 makes that
        // (int)77.5 = 77, or failing that, buff 6 makes it (int)46.5 = 46.
        allEnemyNum = 20 + (waveNum - 1) * 3;
        if (enemyBuff.Contains(1))
        {
            allEnemyNum = (int)(allEnemyNum * 1.25f);
        }
        else if (enemyBuff.Contains(6))
        {
            allEnemyNum = (int)(allEnemyNum * 0.75f);
        }
        // Enemy buff 8 sets the counter back to 2 at every wave.
        if (enemyBuff.Contains(8))
        {
            changeEvil(1, 2);
        }

        // Wave 10 spreads its spawns over 35 seconds.
        rushEnemyTime = 20f + waveNum * 1.5f;
        enemyNumMessageText.gameObject.SetActive(true);
        enemyNumMessageText.text = "剩余:" + allEnemyNum;
        waveMessageText.gameObject.SetActive(true);
        waveMessageText.text = "第" + waveNum + "/15波";

    }
    /// <summary>
    /// Closing this panel is what starts the fight; in guide step 0 it also queues guideFight.
    /// </summary>
    public void closeEnemyMessage()
    {
        waveMessageNode.SetActive(false);
        fightState = true;
        tools.playAudio("click");
        if (sg.guideStep == 0)
        {
            StartCoroutine(guideFight());
        }
    }
    public void endWave()//这个函数用来决定一波结束后发生的事情，这边人物已经先添加buff了
    {
        // Stops Update's combat work before the field is cleared and the shop opens.
        fightState = false;
        fightController.SetActive(false);
        buffController.SetActive(true);
        enemyBuffController.SetActive(false);
        skillSansheData = new float[2] { 0, 0 };//重置技能
        skillAttackSpeedData = new float[2] { 0, 0 };
        skillEnergyRecoverData = new float[2] { 0, 0 };
        skillAttackData = new float[2] { 0, 0 };
        nextSkillLevelUp = 0;


        // Coins are paid before checking for the last wave, so the final wave pays too.
        changeCoin(1, 5 + endCoinNum);

        for (int i = 0; i < enemyPoolNow.Count; i++)
        {
            // Each live enemy gets a blood value of 0 through its own changeBlood before the list
            // is replaced.
            enemyPoolNow[i].GetComponent<enemy>().changeBlood(2, 0);
        }
        enemyPoolNow = new List<GameObject> { };

        for (int i = 0; i < enemyBulletPool.Count; i++)
        {
            if (enemyBulletPoolUsed[i])
            {
                // The bullet is marked inactive before recycling, so it stops acting before its
                // slot is marked free.
                enemyBulletPool[i].GetComponent<bullet>().activeState = false;
                tools.recycleAObject(enemyBulletPool[i].GetComponent<bullet>().index, enemyBulletPool, enemyBulletPoolUsed);
            }
        }

        foreach (Transform child in enemyGiftTipsFather)
        {
            Destroy(child.gameObject);
        }

        // Wave 15 ends the run as a win and skips the shop.
        if (waveNum == 15)
        {
            endGame(true);
        }
        else
        {
            if (waveNum == 5 || waveNum == 10)
            {
                bossBgm.Stop();
                sg.bgm.Play();

            }
            rewardNode.SetActive(true);
            buyCount = 0;
            // The shop shows pool entries 0 to 2, so buff 37 starts drawing at 3.
            randIndex = 3;
            for (int i = 0; i < 3; i++)
            {
                buffNode[i].SetActive(true);
                int randId = buffAllPool[i][0];
                int randColor = buffAllPool[i][1];
                buffNode[i].transform.Find("name").GetComponent<Text>().text = tools.getLocalString("buffName" + randId);
                buffNode[i].transform.Find("des").GetComponent<Text>().text = tools.getLocalString("buffDes" + randId, new string[2] { "{0}", "{1}" }, new string[2] { buffData[randId].ToString(), (buffData[randId] * 100).ToString() + "%" });
                buffNode[i].transform.Find("image").GetComponent<Image>().sprite = tools.buffImage.GetSprite("buff" + randId);
                buffNode[i].transform.Find("hide").gameObject.SetActive(false);
                buffNode[i].transform.Find("price").gameObject.SetActive(false);
                buffNode[i].transform.Find("priceDes").gameObject.SetActive(true);
                buffNode[i].transform.Find("priceDes").GetComponent<Text>().text = "免费";
                tools.setElementIcon(buffNode[i].transform.Find("color"), randColor);
                buffNode[i].GetComponent<Button>().onClick.RemoveAllListeners();
                int ind = i;
                // The price is worked out at click time: free first, then (buyCount + 1) * 5, so
                // the second buy costs 10 and the third 15.
                buffNode[i].GetComponent<Button>().onClick.AddListener(() =>
                {
                    int price = 0;
                    if (buyCount == 0)
                    {
                        price = 0;
                    }
                    else
                    {
                        price = (buyCount + 1) * 5;
                    }
                    // A price of 0 always succeeds; a failed spend shows a tip and leaves the card
                    // for sale.
                    if (changeCoin(0, price))//购买
                    {
                        getABuff(randId, randColor, ind);
                        buyCount++;
                        // The listener is removed so the card can't be bought again, and its index
                        // is recorded for removal from the pool in chooseN.
                        buffNode[ind].GetComponent<Button>().onClick.RemoveAllListeners();
                        buffNode[ind].transform.Find("hide").gameObject.SetActive(true);
                        for (int j = 0; j < 3; j++)
                        {
                            if (j == ind)
                            {
                                buffNode[ind].transform.Find("priceDes").GetComponent<Text>().text = "已选择";
                                buffNode[ind].transform.Find("price").gameObject.SetActive(false);
                                buffNode[ind].transform.Find("priceDes").gameObject.SetActive(true);
                            }
                            else if (!buffTurnChoosed.Contains(j))
                            {
                                // The cards still for sale are relabelled with the next price,
                                // using the updated buyCount.
                                buffNode[j].transform.Find("price").gameObject.SetActive(true);
                                buffNode[j].transform.Find("priceDes").gameObject.SetActive(false);
                                buffNode[j].transform.Find("price").GetComponent<Text>().text = ((buyCount + 1) * 5).ToString();
                            }
                        }
                        buffTurnChoosed.Add(ind);
                    }
                });
                armorText.text = "0";
                armorNode.SetActive(false);
            }
            if (sg.guideStep == 1)
            {
                StartCoroutine(guideReward());
            }
        }

        // Difficulty grows 0.15 each wave, another 0.15 on even waves and another 0.15 on
        // multiples of 5, so ending wave 10 adds 0.45.
        waveHardRatio += 0.15f;
        if (waveNum % 2 == 0)
        {
            waveHardRatio += 0.15f;
        }
        if (waveNum % 5 == 0)
        {
            waveHardRatio += 0.15f;
        }

    }

    /*
     * 加buff的函数
     */
    public void getABuff(int id, int color, int pos, bool load = false)
    {
        // Every card, including the id -1 extras, is recorded with its colour; buffNow is saved
        // and replayed on load.
        buffNow.Add(new int[2] { id, color });
        tools.playAudio("showBuff");
        // Colours 0 to 2 each count cards. Only the first 12 light a pip, in row count / 4 + 1 and
        // pip count % 4 + 1 (the sixth card lights "2/2"). Exact counts of 4, 8 and 12 grant a
        // bonus once each. Any other colour value counts nothing.
        if (color == 0)
        {
            if (elementBuffNum[0] < 12)
            {
                colorArray[0].Find(((elementBuffNum[0] / 4) + 1) + "/" + ((elementBuffNum[0] % 4) + 1)).GetComponent<Image>().color = new Color(233f / 255, 0, 0);
            }
            elementBuffNum[0] += 1;
            if (elementBuffNum[0] == 4)
            {
                attackRatio += 0.2f;
            }
            if (elementBuffNum[0] == 8)
            {
                critRatio += 0.3f;
            }
            if (elementBuffNum[0] == 12)
            {
                critDamageRatio += 2.0f;
            }
        }
        else if (color == 1)
        {
            if (elementBuffNum[1] < 12)
            {
                colorArray[1].Find(((elementBuffNum[1] / 4) + 1) + "/" + ((elementBuffNum[1] % 4) + 1)).GetComponent<Image>().color = new Color(0, 195f / 255, 1);
            }
            elementBuffNum[1] += 1;
            if (elementBuffNum[1] == 4)
            {
                attackRatio += 0.2f;
            }
            if (elementBuffNum[1] == 8)
            {
                energyRecoverRatio += 1f;
            }
            if (elementBuffNum[1] == 12)
            {
                skillLevel += 2;
            }
        }
        else if (color == 2)
        {
            if (elementBuffNum[2] < 12)
            {
                colorArray[2].Find(((elementBuffNum[2] / 4) + 1) + "/" + ((elementBuffNum[2] % 4) + 1)).GetComponent<Image>().color = new Color(52f / 255, 1, 0);
            }
            elementBuffNum[2] += 1;
            if (elementBuffNum[2] == 4)
            {
                attackRatio += 0.2f;
            }
            if (elementBuffNum[2] == 8)
            {
                attackSpeedRatio += 0.45f;
            }
            if (elementBuffNum[2] == 12)
            {
                commonDamageRatio += 0.6f;
            }
        }
        // Amounts come from buffData[id]. Id -1 matches no case, so it only adds to the colour
        // count. Cases that change lives or coins or grant more cards do nothing when load is
        // true.
        switch (id)
        {
            case 0:
                attackRatio = attackRatio + buffData[0];
                break;
            case 1:
                skillLevel += (int)buffData[1];
                break;
            case 2:
                attackSpeedRatio += buffData[2];
                break;
            case 3:
                damageEnergy += buffData[3];
                break;
            case 4:
                critCircleRatio += buffData[4];
                break;
            case 5:
                reboundRatio += buffData[5];
                break;
            case 6:
                buildRatio += buffData[6];
                break;
            case 7:
                shinlaDamageRatio += buffData[7];
                break;
            case 8:
                // Trades one life for a damage bonus.
                if (!load)
                {
                    changeLife(0, 1);
                }
                attackRatio += buffData[8];

                break;
            case 9:
                killAttack += buffData[9];
                break;
            case 10:
                startRecoverRatio += (int)buffData[10];
                break;
            case 11:
                startAttackRatio += buffData[11];
                break;
            case 12:
                // Gives back one life, capped at lifeNumMax.
                if (!load)
                {
                    changeLife(1, 1);
                }
                break;
            case 13:
                killSmallRatio += buffData[13];
                break;
            case 14:
                damageAreaDamageRatio += buffData[14];
                break;
            case 15:
                critEnergy += buffData[15];
                break;
            case 16:
                deadDamageRatio += buffData[16];
                break;
            case 17:
                if (!load)
                {
                    // Costs a life and pays (int)buffData[17] coins.
                    changeLife(0, 1);
                    changeCoin(1, (int)buffData[17]);
                }
                break;
            case 18:
                bossDamageRatio += buffData[18];
                break;
            case 19:
                sameTypeAttackRatio += buffData[19];
                break;
            case 20:
                secondEnergy += buffData[20];
                break;
            case 21:
                critRatio += buffData[21];
                break;
            case 22:
                critDamageRatio += buffData[22];
                break;
            case 23:
                damageBackDis += buffData[23];
                break;
            case 24:
                wallImmuneRatio += buffData[24];
                break;
            case 25:
                if (!load)
                {
                    changeCoin(1, (int)buffData[25]);
                }
                break;
            case 26:
                endCoinNum += (int)buffData[26];
                break;
            case 27:
                wallAttackRatio += buffData[27];
                break;
            case 28:
                attackRatio += buffData[28];
                // The damage bonus also takes one second from every invulnerability window.
                buildRatio--;
                break;
            case 29:
                energyRecoverRatio += buffData[29];
                break;
            case 30:
                hurtSlowTime += buffData[30];
                break;
            case 31:
                if (!load)
                {
                    // Grants buffData[31] extra id -1 cards of the same colour, so 2 adds two
                    // pips; each one is recorded and animated from a random spot.
                    for (int i = 0; i < buffData[31]; i++)
                    {
                        getABuff(-1, color, -1);
                    }
                }
                break;
            case 32:
                // Ratio is added only from the third buff-32 card onward.
                elementAttackNum++;
                if (elementAttackNum >= 3)
                {
                    attackRatio += buffData[32];
                }
                break;
            case 33:
                // Both of these are per-colour bonuses, stored at this card's colour.
                everyElementAttackRatio[color] += buffData[33];
                break;
            case 34:
                down4AttackRatio[color] += buffData[34];
                break;
            case 35:
                if (!load)
                {
                    changeLife(0, 1);
                }
                skillLevel += (int)buffData[35];
                break;
            case 36:
                useSkillLevelUp += (int)buffData[36];
                break;
            case 37:
                if (!load)
                {
                    // Grants the next unseen pool card and marks its index for removal in chooseN;
                    // this needs randIndex to still be inside buffAllPool.
                    getABuff(buffAllPool[randIndex][0], buffAllPool[randIndex][1], -1);
                    buffTurnChoosed.Add(randIndex);
                    randIndex++;
                }

                break;
            case 38:
                commonDamageRatio += buffData[38];
                break;
            case 39:
                wallContainRatio += buffData[39];
                break;
            case 40:
                bulletDamageAddRatio += buffData[40];
                break;
            case 41:
                bulletDamageMinRatio += buffData[41];
                bulletDamageStartRatio += 0.4f;
                break;
        }
        // pos -2 is the load path with no animation; -1 starts the card at a random spot; 0 to 2
        // starts it at that shop card, which is hidden.
        if (pos == -2)
        {
            Debug.Log("不显示获得buff的表现");
            return;
        }
        GameObject showBuffNode;
        Vector2 tem = new Vector2(0, 0);
        if (pos == -1)
        {
            tem = new Vector2(UnityEngine.Random.Range(-300, 300), UnityEngine.Random.Range(-300, 300));
        }
        else
        {
            tem = buffNode[pos].GetComponent<RectTransform>().anchoredPosition;
            buffNode[pos].SetActive(false);
        }
        // The flying card is parented with the shop cards, moves to showAllBuffButton while
        // shrinking to 0 over 0.5 s, and the local coroutine destroys it when the tween ends.
        showBuffNode = tools.setAObject(tools.loadPrefab("buff"), buffNode[0].transform.parent, tem);
        showBuffNode.transform.Find("name").GetComponent<Text>().text = tools.getLocalString("buffName" + id);
        // Negative ids have no buffData entry, so their description is shown without values.
        if (id >= 0)
        {
            showBuffNode.transform.Find("des").GetComponent<Text>().text = tools.getLocalString("buffDes" + id, new string[2] { "{0}", "{1}" }, new string[2] { buffData[id].ToString(), (buffData[id] * 100).ToString() + "%" });
        }
        else
        {
            showBuffNode.transform.Find("des").GetComponent<Text>().text = tools.getLocalString("buffDes" + id);
        }

        showBuffNode.transform.Find("image").GetComponent<Image>().sprite = tools.buffImage.GetSprite("buff" + id);
        showBuffNode.transform.Find("hide").gameObject.SetActive(false);
        showBuffNode.transform.Find("price").gameObject.SetActive(false);
        showBuffNode.transform.Find("priceDes").gameObject.SetActive(false);
        tools.setElementIcon(showBuffNode.transform.Find("color"), color);
        showBuffNode.transform.DOMove(showAllBuffButton.transform.position, 0.5f);
        showBuffNode.transform.DOScale(new Vector2(0, 0), 0.5f);
        StartCoroutine(destroyBuffShow());
        IEnumerator destroyBuffShow()
        {
            yield return new WaitForSeconds(0.5f);
            Destroy(showBuffNode);
        }

    }

    public GameObject setAEnemy(int weapon)
    {
        // The int overload excludes 120, so the angle is a whole number from 60 to 119.
        float angle = UnityEngine.Random.Range(60, 120);
        int index = tools.getAObjectFromPool(enemyPool, enemyPoolUsed, "enemy", enemyFather);
        GameObject newEnemy = enemyPool[index];
        // enemyPoolNow.Count is passed before the Add below, so it is this enemy's position in the
        // current wave list.
        newEnemy.GetComponent<enemy>().activeEnemy(index, this, weapon, enemyPoolNow.Count, enemyBloodBase, angle);
        // Spawns at height 900 at one of 100 x positions from -330 to 323.4.
        newEnemy.GetComponent<RectTransform>().anchoredPosition = new Vector2(-330 + UnityEngine.Random.Range(0, 100) * 6.6f, 900);
        enemyPoolNow.Add(newEnemy);
        return newEnemy;
    }



    public void shotOnce()
    {
        // posType 0 places the bullet in world space, and any other value uses the anchored UI
        // position.
        void shot(float rotate, Vector2 sPos, int posType)
        {
            int index = tools.getAObjectFromPool(bulletPool, bulletPoolUsed, "bullet/bullet0", bulletFather);
            GameObject newBullet = bulletPool[index];
            List<int> temBuffArray = new List<int>();
            temBuffArray.Add(0);
            newBullet.GetComponent<bullet>().activeBullet(index, this, rotate, temBuffArray);
            if (posType == 0)
            {
                newBullet.transform.position = sPos;
            }
            else
            {
                newBullet.GetComponent<RectTransform>().anchoredPosition = sPos;
            }
            newBullet.transform.rotation = Quaternion.Euler(0, 0, rotate);
        }
        tools.playAudio("shot", false, 0.5f);
        // Fires 2 * s + 1 bullets spread 25 degrees apart around the gun angle: s = 2 gives
        // offsets +50, +25, 0, -25, -50.
        for (int i = 0; i < (skillSansheData[1] * 2 + 1); i++)
        {
            shot(gun.transform.localEulerAngles.z + 25 * (skillSansheData[1] - i), cannon.transform.position, 0);
        }
    }
    /*
     * 获取现在的伤害
     */
    public int getAttack()
    {
        // Starts from attackRatio and sums the conditional bonuses into one additive multiplier.
        float temA = attackRatio;
        if (elementBuffNum[0] == elementBuffNum[1] && elementBuffNum[1] == elementBuffNum[2])
        {
            if (sameTypeAttackRatio > 0)
            {
                temA += sameTypeAttackRatio;
            }
        }
        temA += killAttackRatio;
        for (int i = 0; i < 3; i++)
        {
            if (elementBuffNum[i] <= 4)
            {
                if (down4AttackRatio[i] > 0)
                {
                    temA += down4AttackRatio[i];
                }
            }
        }
        temA += waveAttackRatio;
        temA += skillAttackData[1];
        // The boss bonus applies while waveNum is a multiple of 5, which covers the whole of waves
        // 5, 10 and 15.
        if (waveNum % 5 == 0)
        {
            temA += bossDamageRatio;
        }
        temA -= evilAttackRatio;
        for (int i = 0; i < 3; i++)
        {
            if (everyElementAttackRatio[i] > 0)
            {
                temA += everyElementAttackRatio[i] * elementBuffNum[i];
            }
        }

        // With attack 10, wallAttackRatio 0.3 and 20 wall HP, the base is 16, and a multiplier of
        // 0.5 gives (int)24. The sum has no floor, so below -1 the result is negative.
        return (int)((attack + wallAttackRatio * bloodNow) * (1 + temA));
    }
    /*
     * 游戏里金币变化
     */
    public bool changeCoin(int type, int num)
    {
        // Type 0 spends and returns true only when it succeeds, with a price of 0 always
        // succeeding; type 1 adds; type 2 sets silently. Only a successful spend returns true.
        bool done = false;
        switch (type)
        {
            case 0://扣金币
                if (num == 0)
                {
                    done = true;
                    tools.playAudio("gold");
                }
                else if (num <= coinNum)
                {
                    coinNum -= num;
                    done = true;
                    tools.playAudio("gold");
                }
                else
                {
                    Debug.Log("金币不足");
                    tools.showSmallTips(420, "金币不足！");
                }
                break;
            case 1://加金币
                coinNum += num;
                tools.playAudio("gold");
                break;
            case 2://改金币
                coinNum = num;
                break;
        }
        coinNumText.text = coinNum.ToString();
        return done;
    }


    public bool changeEnergy(int type, float num)
    {
        // Type 0 spends only if enough is stored and reports success; type 1 adds and caps at
        // energyMax; type 2 drains and floors at 0; type 3 sets the raw value without clamping.
        bool done = false;
        float tem = num;
        switch (type)
        {
            case 0://减能量
                if (num <= energyNow)
                {
                    energyNow -= tem;
                    done = true;
                }
                else
                {
                    Debug.Log("能量不足");
                    tools.showSmallTips(420, "能量不足！");
                }
                break;
            case 1://加能量
                // Gains are multiplied by (1 + energyRecoverRatio) and halved under enemy buff 3:
                // 2 with a ratio of 1 under the debuff stays 2.
                tem = tem * (1f + energyRecoverRatio) * (1f - (enemyBuff.Contains(3) ? 0.5f : 0f));
                energyNow += tem;
                if (energyNow >= energyMax)
                {
                    energyNow = energyMax;
                }
                break;
            case 2://扣能量
                energyNow -= tem;
                if (energyNow < 0)
                {
                    energyNow = 0;
                }
                break;
            case 3://改能量
                energyNow = tem;
                break;
        }

        energyBar.fillAmount = energyNow / energyMax;
        if (energyNow / energyMax >= 0.5f)
        {
            energyPoint[0].color = new Color(1, 1, 0);
        }
        else
        {
            energyPoint[0].color = new Color(1, 1, 1);
        }
        // The exact comparison works because type 1 assigns energyMax itself when it caps.
        if (energyNow / energyMax == 1)
        {
            energyPoint[1].color = new Color(1, 1, 0);
        }
        else
        {
            energyPoint[1].color = new Color(1, 1, 1);
        }
        return done;

    }

    /*
     * 返回值是真正加血或扣血的值
     */
    public int changeBlood(int type, int num)
    {
        // Returns the amount applied: type 0 returns 0 when the hit is blocked, type 1 returns
        // num, and type 2 always returns 0.
        int tem = 0;
        switch (type)
        {
            case 0:
                // wallImmuneRatio is a fraction, so 0.2 blocks a hit 20% of the time.
                // Invulnerability also blocks all damage.
                if (UnityEngine.Random.Range(0, 100) < wallImmuneRatio * 100 || wallWudiSch>0)
                {
                    Debug.Log("免疫");
                }
                else
                {
                    // Damage can push HP below 0; the check below clamps it and shows a "-" popup
                    // at the wall label.
                    tem += num;
                    bloodNow -= tem;
                    int damTextIndex = tools.getAObjectFromPool(damageTextPool, damageTextUsed, "damageNum", bulletFather);
                    GameObject newDamText = damageTextPool[damTextIndex];
                    newDamText.transform.position = wallBlood.transform.position;
                    newDamText.GetComponent<damageNum>().activeDamageNum(damTextIndex, this, "-" + tem);
                }
                break;
            case 1:
                tem = num;
                bloodNow += num;
                tools.playAudio("addWall");
                int damTextIndex1 = tools.getAObjectFromPool(damageTextPool, damageTextUsed, "damageNum", bulletFather);
                GameObject newDamText1 = damageTextPool[damTextIndex1];
                newDamText1.transform.position = wallBlood.transform.position;
                newDamText1.GetComponent<damageNum>().activeDamageNum(damTextIndex1, this, "+" + num);
                break;
            case 2:
                // A set to 0 is ignored during invulnerability; any other value is applied.
                if (num == 0 && wallWudiSch > 0)
                {
                    Debug.Log("免疫");
                }
                else
                {
                    bloodNow = num;
                }
                break;

        }
        // At 0 HP the wall is hidden and the dodge icon replaces the build icon, which matches
        // shinlatense using the blast only when there is no wall.
        if (bloodNow <= 0)
        {
            bloodNow = 0;
            shinlaImageNode.SetActive(true);
            buildImageNode.SetActive(false);
        }
        else
        {
            shinlaImageNode.SetActive(false);
            buildImageNode.SetActive(true);
        }
        wallBlood.text = bloodNow.ToString();
        armorNode.SetActive(false);
        if (bloodNow <= 0)
        {
            wallNode.SetActive(false);
        }
        else
        {
            wallNode.SetActive(true);
        }
        return tem;
    }
    /*
     * 改变自己的生命数
     */
    public void changeLife(int type, int num)
    {
        // Type 0 subtracts, type 1 adds up to lifeNumMax, and type 2 sets. The first lifeNumNow of
        // the three icons are then shown.
        switch (type)
        {
            case 0:
                lifeNumNow-=num;
                tools.playAudio("selfHurt");
                break;
            case 1:
                tools.playAudio("recover");
                lifeNumNow+=num;
                if(lifeNumNow > lifeNumMax)
                {
                    lifeNumNow = lifeNumMax;
                }
                break;
            case 2:
                lifeNumNow = num;
                break;
        }
        for(int i = 0; i < 3; i++)
        {
            if(i < lifeNumNow)
            {
                lifeNode[i].SetActive(true);
            }
            else
            {
                lifeNode[i].SetActive(false);
            }    
        }
        // At 0 lives, if sg.haveReborn is set the run is lost at once; otherwise a dialog offers
        // sg.ShowRewardAd(2), which first stops the fight, or ends the run.
        if(lifeNumNow <= 0)
        {
            lifeNumNow = 0;
            if(sg.haveReborn){
                endGame(false);
            }
            else{
                sg.adsNodeNow = tools.setADialog(this.transform.parent, "命悬一线！！是否观看广告回复全部生命？？", new string[2] { "看！", "不看了" }, new Tools.dialogCallback[2] { () => {
                    fightState = false;
                    sg.ShowRewardAd(2);
                }, () => {
                    endGame(false);
                } },false);
            }
        }
    }

    /*
     * 结束游戏（胜利，失败）
     */
    public void endGame(bool win)
    {
        fightState = false;
        if (win)
        {
            // Only a win on the step equal to sg.stepNumHigh raises it, saves it and calls
            // sg.changeStep; any finished run then stores false for both haveSaveData and
            // haveReborn.
            if (stepNum == sg.stepNumHigh)//打赢
            {
                sg.stepNumHigh++;
                ES3.Save<int>("stepNumHigh", sg.stepNumHigh, sg.settings);
                sg.stepNumNow = 0;
                sg.changeStep(sg.stepNumHigh);
            }
            winNode.SetActive(true);
            tools.playAudio("win");
        }
        else
        {
            loseNode.SetActive(true);
            tools.playAudio("loss");
        }
        sg.haveSaveData = false;
        ES3.Save<bool>("haveSaveData", false, sg.settings);
        sg.haveReborn = false;
        ES3.Save<bool>("haveReborn", false, sg.settings);
    }
    /*
     * 销毁游戏
     */
    public void destroyThis()
    {
        // The work runs inside the loadBlack callback. Statements after Destroy still run, because
        // Unity removes the object at the end of the frame.
        tools.loadBlack(() =>
        {
            winNode.SetActive(false);
            loseNode.SetActive(false);
            Destroy(this.gameObject);
            sg.bgm.Play();
            bossBgm.Stop();
            sg.gameObject.SetActive(true);
            for (int i = 0; i < sg.showEnemyAnim.Length; i++)
            {
                sg.showEnemyAnim[i].SetBool("walk", true);
            }
            if (sg.guideStep == 2)
            {
                sg.guide200();
            }
        });
    }

    public void saveGame()
    {
        // Each key here is read back by the isSave branch of initGame, so names and types must
        // stay matched between the two.
        sg.haveSaveData = true;
        ES3.Save<bool>("haveSaveData", true, sg.settings);
        ES3.Save<int[]>("playerArray", playerArray, sg.settings);
        ES3.Save<float>("energyNow", energyNow, sg.settings);
        ES3.Save<int>("coinNum", coinNum, sg.settings);
        ES3.Save<List<int[]>>("buffAllPool", buffAllPool, sg.settings);
        ES3.Save<int>("randIndex", randIndex, sg.settings);
        ES3.Save<List<int>>("buffTurnChoosed", buffTurnChoosed, sg.settings);
        ES3.Save<List<int[]>>("buffNow", buffNow, sg.settings);
        ES3.Save<int>("stepNum", stepNum, sg.settings);
        ES3.Save<List<int>>("enemyBuff", enemyBuff, sg.settings);
        ES3.Save<int>("waveNum", waveNum, sg.settings);
        ES3.Save<float>("waveHardRatio", waveHardRatio, sg.settings);
        ES3.Save<int>("lifeNumNow", lifeNumNow, sg.settings);
        ES3.Save<float>("attackAddRatio", attackAddRatio, sg.settings);
    }

    public GameObject allBuffNode;
    public Button[] screenButton = new Button[4];
    /// <summary>
    /// Calls changeTimeScale(true), which closeAllBuff undoes with false, and opens on the
    /// all-colours filter.
    /// </summary>
    public void showAllBuff()
    {
        allBuffNode.SetActive(true);
        tools.playAudio("click");
        tools.changeTimeScale(true);
        screenBuff(0);
    }
    public void closeAllBuff()
    {
        allBuffNode.SetActive(false);
        tools.playAudio("click");
        tools.changeTimeScale(false);
    }
    /// <summary>
    /// index 0 shows all held cards, and 1 to 3 show only colour index - 1; the button for the
    /// active filter is disabled.
    /// </summary>
    public void screenBuff(int index)
    {
        allBuffNode.SetActive(true);
        List<List<int>> colorNow = new List<List<int>> { };
        colorNow.Add(new List<int> { });
        colorNow.Add(new List<int> { });
        colorNow.Add(new List<int> { });
        for (int i = 0; i < buffNow.Count; i++)
        {
            // Groups buffNow positions by colour, so every stored colour must be 0, 1 or 2.
            colorNow[buffNow[i][1]].Add(i);
        }
        for (int i = 0; i < buffItemNode.Length; i++)
        {
            buffItemNode[i].SetActive(false);
        }
        int showCount = 0;
        int allShowCount = 0;
        if (index == 0)
        {
            allShowCount = buffNow.Count;
        }
        else
        {
            allShowCount = colorNow[index - 1].Count;
        }
        // Height of 380 plus 375 per full row of three: 7 cards give 380 + 750 = 1130.
        allBuffNode.transform.Find("scroll/view/content").GetComponent<RectTransform>().sizeDelta = new Vector2(allBuffNode.transform.Find("scroll/view/content").GetComponent<RectTransform>().sizeDelta.x, 380 + 375 * (allShowCount / 3));

        // Fills the next free slot in order, so no more cards can be shown than buffItemNode has
        // slots (one per buff id).
        void show(int id)
        {
            buffItemNode[showCount].SetActive(true);
            buffItemNode[showCount].transform.Find("name").GetComponent<Text>().text = tools.getLocalString("buffName" + buffNow[id][0]);
            if (buffNow[id][0] >= 0)
            {
                buffItemNode[showCount].transform.Find("des").GetComponent<Text>().text = tools.getLocalString("buffDes" + buffNow[id][0], new string[2] { "{0}", "{1}" }, new string[2] { buffData[buffNow[id][0]].ToString(), (buffData[buffNow[id][0]] * 100).ToString() + "%" });
            }
            else
            {
                buffItemNode[showCount].transform.Find("des").GetComponent<Text>().text = tools.getLocalString("buffDes" + buffNow[id][0]);
            }
            buffItemNode[showCount].transform.Find("image").GetComponent<Image>().sprite = tools.buffImage.GetSprite("buff" + buffNow[id][0]);
            buffItemNode[showCount].transform.localScale = new Vector2(0.75f, 0.75f);
            buffItemNode[showCount].transform.Find("price").gameObject.SetActive(false);
            buffItemNode[showCount].transform.Find("priceDes").gameObject.SetActive(false);
            tools.setElementIcon(buffItemNode[showCount].transform.Find("color"), buffNow[id][1]);
            showCount++;
        }
        for (int i = 0; i < allShowCount; i++)
        {
            if (index == 0)
            {
                show(i);
            }
            else
            {
                if (buffNow[colorNow[index - 1][i]][1] == (index - 1))
                {
                    show(colorNow[index - 1][i]);
                }
            }
        }
        for (int i = 0; i < 4; i++)
        {
            if (index == i)
            {
                screenButton[i].interactable = false;
            }
            else
            {
                screenButton[i].interactable = true;
            }
        }
    }

    public void pauseGame()
    {
        // Confirming stops the fight before the session is torn down; cancelling does nothing.
        tools.setADialog(this.transform, "确定退出游戏吗？", new string[] { "退了", "算了" }, new Tools.dialogCallback[] { () => {
            fightState = false;
            destroyThis();
        }, () => { } },true);
    }
    IEnumerator useMagicAni()
    {
        // The fade starts once the 0.3 s grow from useMagicShow has finished.
        yield return new WaitForSeconds(0.3f);
        useMagic.GetComponent<Image>().DOFade(0, 0.3f);
    }

    IEnumerator guideFight()
    {
        // Five seconds into the guided fight, guide 17 starts and the buttons hidden in nextWave
        // come back.
        yield return new WaitForSeconds(5f);
        tools.goGuide(17);
        pauseButton.SetActive(true);
        lookButton.SetActive(true);
        shinlaButton.gameObject.SetActive(true);
    }
    IEnumerator guideReward()
    {
        yield return new WaitForFixedUpdate();
        tools.goGuide(100);
    }
    /// <summary>
    /// True when ra is already in enemyBuff; nextWave keeps rolling until this returns false, so
    /// each enemy buff is gained at most once.
    /// </summary>
    bool checkEnemyBuff(int ra)
    {
        bool done = false;
        for (int i = 0; i < enemyBuff.Count; i++)
        {
            if (ra == enemyBuff[i])
            {
                done = true;
            }
        }
        return done;
    }
}
