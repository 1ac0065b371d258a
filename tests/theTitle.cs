/*
 * Drives the title and a run through the scene base class and checks what sg, mg, tools and the
 * ES3 save show afterwards. Tests that are not about the guide save guideStep 3 before start(),
 * the value theTutorial ends with. Several tests save ES3 keys, call restart() and read the
 * result, so the save is the state carried from one launch to the next. The private helpers wrap
 * the sequences that repeat: reading a label, quitting a run and advancing the guide.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class theTitle : scene
{
    /// <summary>
    /// Find takes a slash-separated child path such as "mission/day"; a missing path gives null,
    /// and GetComponent then throws.
    /// </summary>
    string text(string path)
    {
        return sg.transform.Find(path).GetComponent<Text>().text;
    }

    /// <summary>
    /// Answers "yes" on the ask dialog cloned under mg, then runs 1.6 seconds so the return to the
    /// title is done before the caller checks it.
    /// </summary>
    void quit()
    {
        mg.pauseGame();
        answer(mg.transform.Find("ask(Clone)").gameObject, "yes");
        run(1.6f);
    }

    /// <summary>
    /// Taps whichever guide button is showing, so a test need not know which one the current guide
    /// step uses.
    /// </summary>
    void nextGuideStep()
    {
        tap(tools.guideTalkButton.activeSelf ? tools.guideTalkButton : tools.guideButton);
    }

    [Fact]
    public void choosingTheStep()
    {
        ES3.Save("stepNumHigh", 3, new ES3Settings());
        ES3.Save("guideStep", 3, new ES3Settings());
        start();
        Assert.Equal("第3层", text("step"));
        // Changes are held to 0..stepNumHigh: +1 from 3 stays at 3, and -5 from 2 stops at 0,
        // which shows the practice label.
        sg.changeStep(1);
        Assert.Equal(3, sg.stepNumNow);
        sg.changeStep(-1);
        Assert.Equal("第2层", text("step"));
        sg.changeStep(-5);
        Assert.Equal(0, sg.stepNumNow);
        Assert.Equal("练习层", text("step"));
        sg.changeStep(2);
        // The chosen step is passed into the run, where step 2 gives enemyBloodBase 78.
        sg.initGame();
        run(0.6f);
        Assert.Equal(2, mg.stepNum);
        Assert.Equal(78, mg.enemyBloodBase);
        Assert.Equal("第2层", mg.stepMessageText.text);
    }

    [Fact]
    public void theTutorial()
    {
        start();
        // At guide key 0 only guideButton is active, so nextGuideStep taps that one.
        Assert.False(tools.guideTalkButton.activeSelf);
        nextGuideStep();
        Assert.False(tools.guideNode.activeSelf);
        run(0.6f);
        // UnityEngine.Object converts to bool, so Assert.True(mg) means mg exists and is not
        // destroyed, and Assert.False on an object means it has been destroyed.
        Assert.True(mg);
        // No ad offer opens during the tutorial, unlike rewardedAds where guideStep is 3.
        Assert.False(sg.adsNodeNow);
        run(0.1f);
        Assert.Equal(tools.guideConfig[6].dialog, tools.guideTalkText.text);
        nextGuideStep();
        Assert.False(mg.enemyBuffNode.activeSelf);
        Assert.Equal(tools.guideConfig[7].dialog, tools.guideTalkText.text);
        nextGuideStep();
        Assert.Equal(0, mg.playerArray[0]);
        Assert.Equal(1, mg.waveNum);
        nextGuideStep();
        Assert.True(mg.fightState);
        Assert.False(tools.guideNode.activeSelf);

        run(5.1f);
        Assert.Equal(tools.guideConfig[17].dialog, tools.guideTalkText.text);
        // The second tap in each pair passes a guide dialog this test does not check; guideStep is
        // saved as 1, 2 and 3 at the end of each phase.
        nextGuideStep();
        nextGuideStep();
        Assert.Equal(1, ES3.Load<int>("guideStep"));
        Assert.False(tools.guideNode.activeSelf);

        clearWave();
        Assert.Equal(tools.guideConfig[100].dialog, tools.guideTalkText.text);
        nextGuideStep();
        nextGuideStep();
        Assert.Equal(2, ES3.Load<int>("guideStep"));
        Assert.True(sg.missionButton.interactable);

        quit();
        Assert.True(sg.gameObject.activeSelf);
        Assert.Equal(tools.guideConfig[200].dialog, tools.guideTalkText.text);
        nextGuideStep();
        Assert.True(sg.transform.Find("mission").gameObject.activeSelf);
        nextGuideStep();
        Assert.Equal(3, ES3.Load<int>("guideStep"));

        // After restart the saved guideStep 3 is read back into sg, the guide stays hidden and the
        // mission button stays usable.
        restart();
        Assert.Equal(3, sg.guideStep);
        Assert.False(tools.guideNode.activeSelf);
        Assert.True(sg.missionButton.interactable);
    }

    [Fact]
    public void killMissions()
    {
        fight();
        // One kill leaves 99 of the daily 100 and 999 of the weekly 1000, and restart keeps both
        // counts.
        spawn(-1).changeBlood(4, 0);
        sg.openMission();
        Assert.Equal("今日任务：还需击杀99个敌人", text("mission/day"));
        Assert.Equal("本周任务：还需击杀999个敌人", text("mission/week"));
        restart();
        sg.openMission();
        Assert.Equal("今日任务：还需击杀99个敌人", text("mission/day"));

        // A new day starts today's count again, and this week's too when the week is new.
        DateTime yesterday = DateTime.Now.AddDays(-1);
        // Setting killCountTime back one day resets the daily count; the weekly one resets only
        // when InSameWeek puts yesterday in another week, as it does when today is Monday.
        ES3.Save("killCountTime", yesterday, new ES3Settings());
        restart();
        sg.openMission();
        Assert.Equal("今日任务：还需击杀100个敌人", text("mission/day"));
        Assert.Equal(Tools.InSameWeek(yesterday, DateTime.Now) ? "本周任务：还需击杀999个敌人" : "本周任务：还需击杀1000个敌人", text("mission/week"));
        ES3.Save("weekKillCount", 500, new ES3Settings());
        // Eight days back can never fall in the same Monday-to-Sunday week, so the weekly count
        // resets to 1000 even though 500 was saved.
        ES3.Save("killCountTime", DateTime.Now.AddDays(-8), new ES3Settings());
        restart();
        sg.openMission();
        Assert.Equal("本周任务：还需击杀1000个敌人", text("mission/week"));
    }

    [Fact]
    public void rewardedAds()
    {
        ES3.Save("guideStep", 3, new ES3Settings());
        start();
        sg.initGame();
        run(0.6f);
        GameObject offer = sg.adsNodeNow;
        // Accepting the start-of-run offer gives 10 coins, destroys the offer and sets timeScale
        // back to 1.
        answer(offer, "yes");
        run(0.1f);
        Assert.Equal(10, mg.coinNum);
        Assert.False(offer);
        Assert.Equal(1, Time.timeScale);

        mg.closeEnemyGetBuff();
        tap(mg.chooseSkill[0]);
        mg.closeEnemyMessage();
        // Losing all lives with the revive unused opens the revive offer with time stopped;
        // accepting returns 3 lives, resumes the fight and saves haveReborn as true.
        mg.changeLife(0, 3);
        offer = sg.adsNodeNow;
        Assert.Equal("命悬一线！！是否观看广告回复全部生命？？", offer.transform.Find("des").GetComponent<Text>().text);
        Assert.Equal(0, Time.timeScale);
        answer(offer, "yes");
        run(0.1f);
        Assert.False(offer);
        Assert.Equal(3, mg.lifeNumNow);
        Assert.True(mg.fightState);
        Assert.Equal(1, Time.timeScale);
        Assert.True(ES3.Load<bool>("haveReborn"));

        // Once a run: the next time the lives run out, the run ends at once.
        mg.loseNode.SetActive(false);
        mg.changeLife(0, 3);
        Assert.False(sg.adsNodeNow);
        Assert.True(mg.loseNode.activeSelf);
        Assert.False(mg.fightState);
        Assert.False(sg.haveReborn);
    }

    [Fact]
    public void saveAndContinue()
    {
        fight();
        clearWave();
        tap(mg.buffNode[0]);
        mg.changeLife(0, 1);
        mg.nextWave(true);
        // Clone and ToArray copy the collections before quit, so the expected values keep the
        // state at this point.
        int[] skills = (int[])mg.playerArray.Clone();
        int[][] buffs = mg.buffNow.ToArray();
        int[] enemyBuffs = mg.enemyBuff.ToArray();
        int coins = mg.coinNum;
        int lives = mg.lifeNumNow;
        quit();

        restart();
        sg.initGame();
        run(0.6f);
        // Continuing a saved run opens no ad offer, and the wave, coins, skills, buffs, enemy
        // buffs and lives come back as they were.
        Assert.False(sg.adsNodeNow);
        Assert.Equal(2, mg.waveNum);
        Assert.Equal(coins, mg.coinNum);
        Assert.Equal(skills, mg.playerArray);
        Assert.Equal(buffs, mg.buffNow);
        Assert.Equal(enemyBuffs, mg.enemyBuff);
        Assert.Equal(lives, mg.lifeNumNow);
    }

    [Fact]
    public void winning()
    {
        fight();
        mg.winNode.SetActive(false);
        // saveGame and haveReborn are set beforehand, so the asserts show the win clearing them;
        // with waveNum 14, clearing the wave wins and stepNumHigh becomes 1.
        mg.saveGame();
        sg.haveReborn = true;
        mg.waveNum = 14;
        mg.chooseN();
        mg.closeEnemyMessage();
        clearWave();
        Assert.True(mg.winNode.activeSelf);
        Assert.Equal(1, ES3.Load<int>("stepNumHigh"));
        Assert.False(ES3.Load<bool>("haveSaveData"));
        Assert.False(sg.haveReborn);

        // The ended run is kept so its boss music can still be checked once the title is back
        // after destroyThis.
        mainGame ended = mg;
        mg.destroyThis();
        run(1.6f);
        Assert.True(sg.gameObject.activeSelf);
        Assert.Equal("第1层", text("step"));
        Assert.True(sg.bgm.isPlaying);
        Assert.False(ended.bossBgm.isPlaying);
        Assert.All(sg.showEnemyAnim, a => Assert.True(a.GetBool("walk")));
    }

    [Fact]
    public void losing()
    {
        fight();
        mg.saveGame();
        mg.loseNode.SetActive(false);
        mg.changeLife(0, 3);
        // Declining the revive ends the run and clears the haveSaveData flag that saveGame set.
        answer(sg.adsNodeNow, "no");
        Assert.True(mg.loseNode.activeSelf);
        Assert.False(mg.fightState);
        Assert.False(ES3.Load<bool>("haveSaveData"));
    }

    [Fact]
    public void localisedText()
    {
        start();
        // Placeholders are replaced by the given values, and an unknown key comes back unchanged.
        Assert.Equal("攻击力+20%", tools.getLocalString("buffDes0", new[] { "{0}", "{1}" }, new[] { "0.2", "20%" }));
        Assert.Equal("noSuchKey", tools.getLocalString("noSuchKey"));
        GameObject label = new GameObject("label");
        label.AddComponent<localTextMeshPro>().key = "weaponName0";
        // The label text is set only after a frame has passed.
        EngineLoop.Frame(0.01f);
        Assert.Equal("散射", label.GetComponent<TextMeshProUGUI>().text);
    }

    [Fact]
    public void dialogsTipsAndSound()
    {
        ES3.Save("guideStep", 3, new ES3Settings());
        start();
        Tools.dialogCallback[] nothing = { () => { }, () => { } };
        GameObject first = tools.setADialog(tools.transform, "一", new[] { "是", "否" }, nothing, true);
        GameObject second = tools.setADialog(tools.transform, "二", new[] { "是", "否" }, nothing, false);
        answer(second, "yes");
        answer(first, "no");
        // After a frame the first dialog is destroyed and the second remains; time stays at 0
        // until the second is answered "no".
        EngineLoop.Frame(0.01f);
        Assert.False(first);
        Assert.True(second);
        Assert.Equal(0, Time.timeScale);
        answer(second, "no");
        Assert.Equal(1, Time.timeScale);

        tools.showTips("提示", tools.transform);
        tools.showSmallTips(420, "小提示");
        GameObject tip = tools.transform.Find("tips(Clone)").gameObject;
        GameObject small = tools.transform.Find("smallTips(Clone)").gameObject;
        Assert.Equal("提示", tip.GetComponentInChildren<Text>().text);
        Assert.Equal("小提示", small.transform.Find("text").GetComponent<Text>().text);
        // Both tips are half faded at 1.5 seconds and destroyed by 2.1.
        run(1.5f);
        Assert.InRange(tip.GetComponent<CanvasGroup>().alpha, 0.3f, 0.7f);
        Assert.InRange(small.GetComponent<CanvasGroup>().alpha, 0.3f, 0.7f);
        run(0.6f);
        Assert.False(tip);
        Assert.False(small);

        AudioSource music = tools.playAudio("bossBgm", true, 0.5f);
        AudioSource effect = tools.playAudio("hit");
        Assert.True(music.loop && music.isPlaying);
        Assert.Equal(0.5f, music.volume);
        Assert.False(effect.loop);
        // One 0.01 s frame later the looping source is still there and the one-shot source has
        // been destroyed.
        EngineLoop.Frame(0.01f);
        Assert.True(music);
        Assert.False(effect);
    }

    [Fact]
    public void titleEnemies()
    {
        ES3.Save("guideStep", 3, new ES3Settings());
        start();
        showEnemy walker = sg.showEnemyAnim[0].GetComponent<showEnemy>();
        // Speed scales inversely with localScale.x: a scale of 0.85 gives 100 per second, so after
        // 1 second the walker is moveSpeed closer than the 300 it started at.
        Assert.Equal(100 * 0.85f / walker.transform.localScale.x, walker.moveSpeed, 2);
        walker.transform.position = sg.showSelf.transform.position + new Vector3(300, 0);
        run(1f);
        Assert.Equal(300 - walker.moveSpeed, walker.transform.position.x - sg.showSelf.transform.position.x, 1);
        float x = walker.transform.position.x;
        sg.showSelf.tag = "self";
        // Touching showSelf once it is tagged "self" moves the walker 300 to the right within one
        // frame.
        contact(walker, sg.showSelf.GetComponent<Collider2D>());
        EngineLoop.Frame(0.1f);
        Assert.Equal(x + 300, walker.transform.position.x, 1);
    }
}
