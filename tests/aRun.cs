/*
 * Tests the opening of a run on top of the scene helpers, reading the run only through sg and mg.
 * initRun and scene's firstWave and fight build on one another, so each test starts from a known
 * point with a fixed random seed. The tests cover the first state after initGame, the ad offer
 * that pauses play, the enemy buff and its tips, picking a skill card, the wave intros and boss
 * waves, and the fight loop of moving, shooting, energy and gift enemies.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class aRun : scene
{
    // Starts a run past the guide and leaves the ad offer open.
    void initRun()
    {
        // The guide step is saved before start(), so it is already in the save when the scene is
        // built.
        ES3.Save("guideStep", 3, new ES3Settings());
        start();
        sg.initGame();
        // At the default 1/60 s frame this is 36 frames, enough for the ad offer and the first
        // panels to appear.
        run(0.6f);
    }

    [Fact]
    public void startingARun()
    {
        initRun();
        Assert.False(sg.gameObject.activeSelf);
        Assert.Equal(10, mg.attack);
        Assert.Equal(65, mg.enemyBloodBase);
        // Each card is keyed as id × 3 + element, so {41, 2} gives 125. Sorted keys equal to
        // 0..125 mean 42 ids, each in all three elements exactly once. The unsorted check shows
        // the pool was shuffled.
        int[] pool = mg.buffAllPool.Select(b => b[0] * 3 + b[1]).ToArray();
        Assert.Equal(Enumerable.Range(0, 126), pool.OrderBy(i => i));
        Assert.NotEqual(Enumerable.Range(0, 126), pool);
        Assert.Equal(30, mg.bulletPool.Count);
        // bulletPoolUsed keeps one flag for each pooled bullet, so the two lists stay the same
        // length.
        Assert.Equal(mg.bulletPoolUsed.Count, mg.bulletPool.Count);

        Assert.True(mg.enemyBuffNode.activeSelf);
        Assert.Single(mg.enemyBuff);
        Assert.Equal(tools.getLocalString("enemyBuffName" + mg.enemyBuff[0]), mg.stepBuffText[0].text);
        Assert.True(mg.chooseSkillNode.activeSelf);
        // Three distinct sprite names mean three different cards are offered.
        Assert.Equal(3, mg.chooseSkill.Select(c => c.transform.Find("image").GetComponent<Image>().sprite.name).Distinct().Count());

        // The 10-coin offer pauses the game, and the fade under it, until it is answered.
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("看广告能获得10金币，是否要看广告？", sg.adsNodeNow.transform.Find("des").GetComponent<Text>().text);
        // A second of frames with timeScale at 0 leaves the offer and the fade under it in place.
        run(1f);
        Assert.True(tools.black.activeSelf);
        answer(sg.adsNodeNow, "no");
        run(1.1f);
        Assert.Equal(1, Time.timeScale);
        // The offer's object reads as false once it is gone.
        Assert.False(sg.adsNodeNow);
        Assert.False(tools.black.activeSelf);
        // Saying no gives no coins.
        Assert.Equal(0, mg.coinNum);
    }

    [Fact]
    public void enemyBuffs()
    {
        initRun();
        int id = mg.enemyBuff[0];
        // The buff panel's text is the localized description of the drawn buff.
        Assert.Equal(tools.getLocalString("enemyBuffDes" + id), mg.enemyBuffNode.transform.Find("buff/des").GetComponent<Text>().text);
        mg.closeEnemyGetBuff();
        Assert.False(mg.enemyBuffNode.activeSelf);

        // The icon is linked to the run by hand before its pointer handlers are called directly.
        showEnemyBuffTips icon = mg.stepBuffBack[0].GetComponent<showEnemyBuffTips>();
        icon.mg = mg;
        icon.OnPointerDown(new PointerEventData());
        Assert.True(mg.enemyBuffTipsNode.activeSelf);
        Assert.Equal(tools.getLocalString("enemyBuffDes" + id), mg.enemyBuffTipsText.text);
        icon.OnPointerUp(new PointerEventData());
        Assert.False(mg.enemyBuffTipsNode.activeSelf);
        // enemyBuff holds a single entry, so index 1 has no buff and pressing it shows no tip.
        icon.index = 1;
        icon.OnPointerDown(new PointerEventData());
        Assert.False(mg.enemyBuffTipsNode.activeSelf);

        // Buff 1 brings 25% more enemies, buff 6 25% fewer.
        mg.enemyBuff[0] = 1;
        // The first wave has 20 enemies (see pickingASkillCard), so buff 1 gives 20 × 1.25 = 25.
        tap(mg.chooseSkill[0]);
        Assert.Equal(25, mg.allEnemyNum);
        mg.enemyBuff[0] = 6;
        // waveNum goes back to 0, so chooseN sets up the first wave again and recounts it: 20 ×
        // 0.75 = 15.
        mg.waveNum = 0;
        mg.chooseN();
        Assert.Equal(15, mg.allEnemyNum);
    }

    [Fact]
    public void pickingASkillCard()
    {
        initRun();
        answer(sg.adsNodeNow, "no");
        mg.closeEnemyGetBuff();
        // An enemy buff that leaves the count alone.
        mg.enemyBuff[0] = 0;
        // The card's sprite is read before the tap, so it can be matched to the skill the tap
        // adds.
        string card = mg.chooseSkill[1].transform.Find("image").GetComponent<Image>().sprite.name;
        tap(mg.chooseSkill[1]);
        // The picked skill takes slot 0, and its sprite name is "magic" followed by the skill id.
        int id = mg.playerArray[0];
        Assert.Equal("magic" + id, card);
        Assert.Equal(card, mg.magicIcon[0].sprite.name);
        Assert.False(mg.magicEmptyIcon[0].activeSelf);
        Assert.False(mg.chooseSkillNode.activeSelf);
        Assert.Equal(1, mg.waveNum);
        Assert.Equal(20, mg.allEnemyNum);
        Assert.True(mg.waveMessageNode.activeSelf);
        Assert.Equal("本波精英", mg.waveMessageNode.transform.Find("title").GetComponent<Text>().text);

        mg.getAPlayer(5);
        mg.getAPlayer(6);
        mg.getAPlayer(7);
        // Only three slots exist. Ids 5 and 6 fill the last two, and id 7 is turned away with a
        // tip.
        Assert.Equal(new[] { id, 5, 6 }, mg.playerArray);
        Assert.Equal("没有技能位置了！", smallTip());
    }

    [Fact]
    public void waveIntroAndBosses()
    {
        firstWave();
        run(1f);
        // No enemy spawns while the wave intro is open. Closing it starts the fight.
        Assert.Equal(0, mg.waveEnemyCount);
        mg.closeEnemyMessage();
        Assert.True(mg.fightState);
        Assert.False(mg.waveMessageNode.activeSelf);

        foreach (int wave in new[] { 5, 10, 15 })
        {
            // waveNum is set one short, so chooseN moves on to the boss wave itself.
            mg.waveNum = wave - 1;
            mg.chooseN();
            Assert.Equal(wave == 15 ? "大BOSS来袭！" : "小BOSS来袭！", mg.waveMessageNode.transform.Find("title").GetComponent<Text>().text);
            Assert.True(mg.bossBgm.isPlaying);
            Assert.False(sg.bgm.isPlaying);
            // The boss takes the spawn at 80% of the count: 8 on waves 5 and 10, 9 on wave 15.
            mg.closeEnemyMessage();
            int before = mg.enemyPoolNow.Count;
            // Frames advance until an enemy with weapon 8 or more appears among those spawned
            // after closing the intro.
            while (!mg.enemyPoolNow.Skip(before).Any(e => e.GetComponent<enemy>().weapon >= 8))
            {
                EngineLoop.Frame(0.05f);
            }
            // With 25 enemies, (int)(25 × 0.8) = 20, so the boss arrives as the 21st spawn.
            Assert.Equal((int)(mg.allEnemyNum * 0.8f) + 1, mg.waveEnemyCount);
            Assert.Equal(wave == 15 ? 9 : 8, mg.enemyPoolNow.Last().GetComponent<enemy>().weapon);
        }
        // chooseN moves on to wave 11, which is not a boss wave, so the usual music plays again.
        mg.waveNum = 10;
        mg.chooseN();
        Assert.False(mg.bossBgm.isPlaying);
        Assert.True(sg.bgm.isPlaying);
    }

    [Fact]
    public void theFightLoop()
    {
        fight();
        dragRoker slider = mg.outRoker.GetComponent<dragRoker>();
        slider.mg = mg;
        // Pressing the slider turns shooting on. A drag far past either edge stops the hero at x =
        // ±330.
        slider.OnPointerDown(new PointerEventData());
        Assert.True(mg.shotState);
        slider.OnDrag(new PointerEventData { position = new Vector2(10000, 0) });
        EngineLoop.Frame(0.01f);
        Assert.Equal(330, mg.playerNode.GetComponent<RectTransform>().anchoredPosition.x, 3);
        slider.OnDrag(new PointerEventData { position = new Vector2(-10000, 0) });
        EngineLoop.Frame(0.01f);
        Assert.Equal(-330, mg.playerNode.GetComponent<RectTransform>().anchoredPosition.x, 3);
        slider.OnPointerUp(new PointerEventData());
        Assert.False(mg.shotState);

        // Over 2 s the count of used bullets grows by 19 to 21, about ten shots a second, and
        // energy rises by 2 a second.
        int shots = mg.bulletPoolUsed.Count(u => u);
        float energy = mg.energyNow;
        run(2f);
        Assert.InRange(mg.bulletPoolUsed.Count(u => u) - shots, 19, 21);
        Assert.Equal(energy + 4f, mg.energyNow, 1);
        // The upper bound is the spawn rate over 2.1 s plus one. With 20 enemies and a
        // rushEnemyTime of 10, that is (int)4.2 + 1 = 5.
        Assert.InRange(mg.waveEnemyCount, 1, (int)(2.1f * mg.allEnemyNum / mg.rushEnemyTime) + 1);
        // The counter shows the enemies still to spawn in the wave.
        Assert.Equal("剩余:" + (mg.allEnemyNum - mg.waveEnemyCount), mg.enemyNumMessageText.text);

        Assert.DoesNotContain(true, mg.enemyGiftPoolUsed);
        // No gift enemy exists at first. After 8 more seconds one is active, and it then moves 200
        // units sideways in a second.
        run(8f);
        enemyGift gift = mg.enemyGiftPool[mg.enemyGiftPoolUsed.IndexOf(true)].GetComponent<enemyGift>();
        float x = gift.GetComponent<RectTransform>().anchoredPosition.x;
        run(1f);
        Assert.Equal(200, System.Math.Abs(gift.GetComponent<RectTransform>().anchoredPosition.x - x), 0);
    }
}
