/*
 * Tests the fight itself: hero shots and kills, enemy shots and melee hits on the wall and hero,
 * every skill id and its levels, the dodge and the wall, the ten gift-enemy effects, and damage
 * zones. Contacts are sent with scene's contact and collider helpers, much as the physics would
 * send them. aShot advances one frame so the hero fires, and press stands in for a short tap. Crit
 * is off (from firstWave) unless a test sets it, so damage figures are exact.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class theFight : scene
{
    /// <summary>
    /// After one 0.1 s frame, the bullet in the highest used pool slot is the newest shot.
    /// </summary>
    bullet aShot()
    {
        EngineLoop.Frame(0.1f);
        return mg.bulletPool[mg.bulletPoolUsed.LastIndexOf(true)].GetComponent<bullet>();
    }

    /// <summary>
    /// Down and then up with no frames between, which is shorter than the 0.4 s hold that shows a
    /// tip.
    /// </summary>
    static void press(MonoBehaviour button)
    {
        ((IPointerDownHandler)button).OnPointerDown(new PointerEventData());
        ((IPointerUpHandler)button).OnPointerUp(new PointerEventData());
    }

    [Fact]
    public void hitsAndKills()
    {
        fight();
        enemy target = spawn(-1);
        int blood = target.bloodNow;
        bullet shot = aShot();
        contact(shot, target.GetComponent<Collider2D>());
        // Attack 10 with no crit takes 10 blood. The bullet returns to its pool, and the damage
        // text reads "-10".
        Assert.Equal(blood - 10, target.bloodNow);
        Assert.False(mg.bulletPoolUsed[shot.index]);
        Assert.Equal("-10", mg.damageTextPool[mg.damageTextUsed.LastIndexOf(true)].GetComponent<damageNum>().num.text);

        // With critRatio 1 every hit crits. The hit takes 20, so 30 in all, and the crit text
        // shows "20" with no minus.
        mg.critRatio = 1;
        contact(aShot(), target.GetComponent<Collider2D>());
        Assert.Equal(blood - 30, target.bloodNow);
        Assert.Equal("20", mg.critTextPool[mg.critTextUsed.IndexOf(true)].GetComponent<critNum>().num.text);
        mg.critRatio = -1;

        // A kill drops an energy bottle that flies to the hero; the wave goes on while spawning does.
        target.bloodNow = 5;
        contact(aShot(), target.GetComponent<Collider2D>());
        Assert.False(target.activeState);
        Assert.True(mg.fightState);
        coverBall bottle = mg.ballPool[mg.ballUsed.IndexOf(true)].GetComponent<coverBall>();
        float distance = Vector2.Distance(bottle.transform.position, mg.playerNode.transform.position);
        // One 0.1 s frame brings the bottle closer to the hero. Touching the hero's collider then
        // adds 5 energy.
        EngineLoop.Frame(0.1f);
        Assert.True(Vector2.Distance(bottle.transform.position, mg.playerNode.transform.position) < distance);
        float energy = mg.energyNow;
        contact(bottle, collider("self"));
        Assert.Equal(energy + 5, mg.energyNow, 3);

        // Buff 7's heal leaves a killed enemy dead, and each kill counts once.
        mg.enemyBuff[0] = 7;
        // The saved dayKillCount drops by one for each kill, so ten kills lower it by 10.
        int kills = ES3.Load<int>("dayKillCount");
        for (int i = 0; i < 10; i++)
        {
            enemy doomed = spawn(-1);
            doomed.bloodNow = 1;
            contact(aShot(), doomed.GetComponent<Collider2D>());
            Assert.False(doomed.activeState);
        }
        Assert.Equal(kills - 10, ES3.Load<int>("dayKillCount"));

        // Three instant-kill cards, 1% each, kill a melee enemy on 3% of hits.
        for (int color = 0; color < 3; color++)
        {
            // One instant-kill card for each of the three elements.
            mg.getABuff(13, color, -2);
        }
        enemy melee = spawn(-1);
        int instant = 0;
        for (int i = 0; i < 300; i++)
        {
            // Blood is reset to 1000 each round, so a 1-damage hit can end the enemy only through
            // an instant kill. 300 hits at 3% expect 9 kills.
            melee.bloodNow = 1000;
            melee.changeBlood(0, 1);
            if (!melee.activeState)
            {
                instant++;
                melee = spawn(-1);
            }
        }
        Assert.InRange(instant, 5, 15);

        clearWave();
        Assert.False(mg.fightState);
        Assert.True(mg.rewardNode.activeSelf);
    }

    [Fact]
    public void enemyAttacks()
    {
        fight();
        enemy shooter = spawn(0);
        enemy elite = spawn(1);
        run(3f);
        // After 3 s the shooter stops at y = 550 and starts shooting.
        Assert.Equal(550, shooter.GetComponent<RectTransform>().anchoredPosition.y);
        Assert.True(shooter.shotState);
        run(5f);
        bullet[] shots = mg.enemyBulletPool.Where((b, i) => mg.enemyBulletPoolUsed[i]).Select(b => b.GetComponent<bullet>()).ToArray();
        // Single shots carry -100 in their player list, and double shots carry -101.
        bullet single = shots.First(b => b.player.Contains(-100));
        bullet doubled = shots.First(b => b.player.Contains(-101));

        // A single shot at the wall costs 1 blood (10 to 9) and a double costs 2 (9 to 7). A shot
        // at the hero costs a life (3 to 2).
        contact(single, collider("outWall"));
        Assert.Equal(9, mg.bloodNow);
        contact(doubled, collider("outWall"));
        Assert.Equal(7, mg.bloodNow);
        contact(shots.Last(b => b.activeState && b.player.Contains(-100)), collider("self"));
        Assert.Equal(2, mg.lifeNumNow);

        // A melee enemy at the wall costs 1 HP and bounces back up; at the hero it costs a life.
        enemy walker = spawn(-1);
        float y = walker.GetComponent<RectTransform>().anchoredPosition.y;
        contact(walker, collider("outWall"));
        Assert.Equal(6, mg.bloodNow);
        EngineLoop.Frame(0.1f);
        // The bounce moves it more than 250 units up within 0.1 s.
        Assert.True(walker.GetComponent<RectTransform>().anchoredPosition.y > y + 250);
        contact(walker, collider("self"));
        Assert.Equal(1, mg.lifeNumNow);
    }

    [Fact]
    public void skills()
    {
        fight();
        showSkillTips slot = mg.magicIcon[0].GetComponent<showSkillTips>();
        slot.mg = mg;
        enemy target = spawn(3);
        // The target touches the check collider before any cast.
        contact(target, collider("check"));
        int attack = mg.getAttack();
        void cast(int id)
        {
            mg.playerArray[0] = id;
            // Mode 3 sets energy, as the 50 below shows. A cast costs 100, so 200 drops to 100.
            mg.changeEnergy(3, 200);
            press(slot);
            Assert.Equal(100, mg.energyNow);
        }
        cast(0);
        Assert.Equal(new[] { 5f, 2f }, mg.skillSansheData);
        cast(1);
        Assert.Equal(new[] { 8f, 0.5f }, mg.skillAttackSpeedData);
        cast(2);
        Assert.True(mg.bigGasNode.GetComponent<bullet>().activeState);
        Assert.Equal(3 * attack, mg.bigGasNode.GetComponent<bullet>().fakeDamage);
        int blood = target.bloodNow;
        cast(3);
        // Skill 3 takes 5 × attack straight from the target.
        Assert.Equal(blood - 5 * attack, target.bloodNow);
        cast(4);
        bullet light = mg.bulletFather.Find("bullet1(Clone)").GetComponent<bullet>();
        Assert.Equal(10 * attack, light.fakeDamage);
        Assert.Contains(-3, light.player);
        cast(5);
        contact(mg.allDamageNode.GetComponent<allDamage>(), target.GetComponent<Collider2D>());
        Assert.Equal(2, target.dizzyTime);
        cast(6);
        sea ice = mg.bigIceSeaNode.GetComponent<sea>();
        Assert.Equal(new[] { 1f, 0.6f, 5f }, new[] { ice.type, ice.data, ice.timeCount });
        cast(7);
        Assert.Equal(new[] { 5f, 0.03f }, mg.skillEnergyRecoverData);
        cast(8);
        Assert.Equal(2 * mg.bloodNow, mg.allDamageNode.GetComponent<allDamage>().damage);
        Assert.Equal(0, mg.allDamageNode.GetComponent<allDamage>().type);
        cast(9);
        sea laser = mg.bulletFather.Find("bullet9_pro(Clone)").GetComponent<sea>();
        // A timeCount of -1 here is what the laser zone is set to.
        Assert.Equal(new[] { 3f, attack / 2, -1f }, new[] { laser.type, laser.data, laser.timeCount });
        cast(10);
        sea fire = mg.bigFireSeaNode.GetComponent<sea>();
        Assert.Equal(new[] { 0f, attack, 8f }, new[] { fire.type, fire.data, fire.timeCount });
        cast(11);
        Assert.Equal(3, mg.bulletFather.Find("bullet11_pro(Clone)").GetComponent<sea>().type);
        cast(12);
        Assert.Equal(new[] { 8f, 0.5f }, mg.skillAttackData);
        int wall = mg.bloodNow;
        cast(13);
        Assert.Equal(wall + 10, mg.bloodNow);
        cast(14);
        sea armor = mg.bigArmorSeaNode.GetComponent<sea>();
        Assert.Equal(new[] { 2f, 0.4f, 8f }, new[] { armor.type, armor.data, armor.timeCount });

        // Each level above 1 adds skillData[1]; the heal leaves out the pending level and keeps it.
        mg.skillLevel = 2;
        mg.nextSkillLevelUp = 1;
        wall = mg.bloodNow;
        cast(13);
        Assert.Equal(wall + 15, mg.bloodNow);
        Assert.Equal(1, mg.nextSkillLevelUp);
        float recover = mg.skillEnergyRecoverData[0];
        cast(7);
        Assert.Equal(recover + 7, mg.skillEnergyRecoverData[0], 3);
        Assert.Equal(0, mg.nextSkillLevelUp);

        // A hold of 0.4 s shows the tip instead; too little energy, or an empty slot, shows why not.
        slot.OnPointerDown(new PointerEventData());
        // Half a second of holding shows the tip. Letting go then casts nothing, so energy is
        // unchanged.
        run(0.5f);
        Assert.True(mg.skillTipsNode.activeSelf);
        // The tip text fills its placeholders with base values 5 and 500 and level steps 1 and
        // 100.
        Assert.Equal(tools.getLocalString("weaponSkill7", new[] { "{0}", "{1}", "{up0}", "{up1}" }, new[] { "5", "500", "1", "100" }), mg.skillTipsText.text);
        float energy = mg.energyNow;
        slot.OnPointerUp(new PointerEventData());
        Assert.False(mg.skillTipsNode.activeSelf);
        Assert.Equal(energy, mg.energyNow);
        // 50 energy is less than the 100 a cast costs, so nothing is cast and energy stays 50.
        mg.changeEnergy(3, 50);
        press(slot);
        Assert.Equal("能量不足！", smallTip());
        Assert.Equal(50, mg.energyNow);
        showSkillTips empty = mg.magicIcon[1].GetComponent<showSkillTips>();
        empty.mg = mg;
        // Slot 1 holds no skill.
        empty.index = 1;
        press(empty);
        Assert.Equal("这个位置还没有技能……", smallTip());
    }

    [Fact]
    public void dodgeAndWall()
    {
        fight();
        showSkillTips dodge = mg.shinlaButton.GetComponent<showSkillTips>();
        dodge.mg = mg;
        dodge.index = -1;
        showSkillTips wallButton = mg.buildImageNode.GetComponent<showSkillTips>();
        wallButton.mg = mg;
        wallButton.index = -2;

        // With the wall up the dodge makes it invulnerable for 3 s.
        press(dodge);
        mg.changeBlood(0, 4);
        Assert.Equal(10, mg.bloodNow);
        run(3.1f);
        mg.changeBlood(0, 4);
        Assert.Equal(6, mg.bloodNow);
        press(wallButton);
        // Pressed right after, the wall button leaves wallWudiSch at 0. Seven seconds on, a press
        // sets it to 3.
        Assert.Equal(0, mg.wallWudiSch);
        run(7f);
        press(wallButton);
        Assert.Equal(3, mg.wallWudiSch);

        // With the wall down the dodge fires the shockwave, once a cooldown.
        run(3.1f);
        // A 100-damage hit takes the wall down.
        mg.changeBlood(0, 100);
        Assert.False(mg.wallNode.activeSelf);
        run(7f);
        press(dodge);
        // The second press falls inside the cooldown, so only one shockwave starts, centred on the
        // hero.
        press(dodge);
        damageCircle[] waves = mg.circlePool.Where((c, i) => mg.circlePoolUsed[i]).Select(c => c.GetComponent<damageCircle>()).ToArray();
        Assert.Single(waves);
        Assert.True(waves[0].isShinla);
        Assert.Equal(mg.playerNode.transform.position, waves[0].transform.position);

        // The sturdy-wall card blocks a fifth of the hits.
        mg.getABuff(24, 0, -2);
        // Mode 2 with 1000 is applied before 100 one-damage hits. A return of 0 marks a blocked
        // hit, and about 20 are expected.
        mg.changeBlood(2, 1000);
        Assert.InRange(Enumerable.Range(0, 100).Count(i => mg.changeBlood(0, 1) == 0), 10, 30);
    }

    [Fact]
    public void giftEnemies()
    {
        fight();
        // Ten seconds brings a gift enemy. The melee enemy is hurt by 20 so a heal can be seen.
        run(10f);
        int index = mg.enemyGiftPoolUsed.IndexOf(true);
        enemyGift gift = mg.enemyGiftPool[index].GetComponent<enemyGift>();
        gift.gameObject.tag = "enemyGift";
        enemy melee = spawn(-1);
        melee.changeBlood(0, 20);
        string[] tips = { "散射子弹！", "召唤僵尸！", "敌人回血！", "敌人减伤！", "敌人加速！", "火焰区域！", "敌人减速！", "敌人破甲！", "回复能量！", "群体伤害！" };
        // Effects -5 to 4 map to tips[effect + 5], for example -5 to index 0 and 4 to index 9.
        for (int effect = -5; effect <= 4; effect++)
        {
            // The gift enemy is revived at (0, 500) for each effect. Two hits leave it alive and
            // the third kills it.
            gift.activeEnemy(index, mg, 0, 500, true);
            gift.gift = effect;
            int enemies = mg.enemyPoolNow.Count;
            int enemyShots = mg.enemyBulletPoolUsed.Count(u => u);
            contact(aShot(), gift.GetComponent<Collider2D>());
            contact(aShot(), gift.GetComponent<Collider2D>());
            Assert.True(gift.activeState);
            int blood = melee.bloodNow;
            contact(aShot(), gift.GetComponent<Collider2D>());
            Assert.False(gift.activeState);
            Transform tip = mg.enemyGiftTipsFather.Find("enemyGiftTip(Clone)");
            Assert.Equal(tips[effect + 5], tip.GetComponent<Text>().text);
            switch (effect)
            {
                case -1:
                case -2:
                case 0:
                case 1:
                case 2:
                    // Zone effects give type and value pairs: -1 is (4, -0.5), -2 is (5, -0.3), 0
                    // is (0, attack), 1 is (1, 0.5) and 2 is (2, 0.3).
                    float[] expected = effect == -1 ? new[] { 4f, -0.5f } : effect == -2 ? new[] { 5f, -0.3f } : effect == 0 ? new[] { 0f, mg.getAttack() } : effect == 1 ? new[] { 1f, 0.5f } : new[] { 2f, 0.3f };
                    sea zone = mg.seaPool[mg.seaUsed.LastIndexOf(true)].GetComponent<sea>();
                    Assert.Equal(expected, new[] { zone.type, zone.data });
                    break;
                case -3:
                    Assert.True(melee.bloodNow > blood);
                    break;
                case -4:
                    Assert.Equal(enemies + 2, mg.enemyPoolNow.Count);
                    break;
                case -5:
                    Assert.Equal(enemyShots + 3, mg.enemyBulletPoolUsed.Count(u => u));
                    break;
                case 3:
                    Assert.Equal(4, mg.ballPool.Where((b, i) => mg.ballUsed[i]).Count(b => b.GetComponent<coverBall>().activeState && b.GetComponent<coverBall>().num == 5));
                    break;
                case 4:
                    Assert.Equal(2 * mg.getAttack(), mg.circlePool[mg.circlePoolUsed.LastIndexOf(true)].GetComponent<damageCircle>().damage);
                    break;
            }
            // The tip is removed so the next round's Find gets the new one. Then 0.6 s frees the
            // gift's pool slot.
            Object.Destroy(tip.gameObject);
            run(0.6f);
            Assert.False(mg.enemyGiftPoolUsed[index]);
        }
    }

    [Fact]
    public void zonesAndAreas()
    {
        fight();
        enemy target = spawn(-1);
        Collider2D body = target.GetComponent<Collider2D>();
        int blood = target.bloodNow;
        // getAObjectFromPool returns the index of the pool slot it takes.
        sea zone = mg.seaPool[tools.getAObjectFromPool(mg.seaPool, mg.seaUsed, "constantCircle", mg.seaFather)].GetComponent<sea>();
        zone.initDamage(0, 0, 20, 8, mg);
        contact(zone, body);
        Assert.Equal(blood - 20, target.bloodNow);
        // timeCount is reset before each new initDamage on the same zone.
        zone.timeCount = 0;
        zone.initDamage(0, 1, 0.5f, 8, mg);
        contact(zone, body);
        // The ice zone sets a -0.5 speed ratio and the armor zone a 0.3 armor ratio. Leaving a
        // zone sets the ratio back to 0.
        Assert.Equal(-0.5f, target.iceSeaRatio);
        zone.gameObject.SendMessage("OnTriggerExit2D", body);
        Assert.Equal(0, target.iceSeaRatio);
        zone.timeCount = 0;
        zone.initDamage(0, 2, 0.3f, 8, mg);
        contact(zone, body);
        Assert.Equal(0.3f, target.armorSeaRatio);
        zone.gameObject.SendMessage("OnTriggerExit2D", body);
        Assert.Equal(0, target.armorSeaRatio);

        // The whole-field hit lasts one step.
        allDamage all = mg.allDamageNode.GetComponent<allDamage>();
        all.initDamage(0, 30, mg, 1);
        blood = target.bloodNow;
        contact(all, body);
        Assert.Equal(blood - 30, target.bloodNow);
        // One 0.01 s frame turns the whole-field hit off.
        EngineLoop.Frame(0.01f);
        Assert.False(mg.allDamageNode.activeSelf);

        // A gas cloud under an enemy, once active, hurts the wall or takes a life.
        bigGas gas = target.transform.Find("gas").GetComponent<bigGas>();
        gas.damage = 3;
        EngineLoop.Frame(0.01f);
        contact(gas, collider("outWall"));
        // Before activeState is set, the gas leaves the wall's 10 blood alone. Once it is set, the
        // wall loses 3 (to 7), and touching the hero costs a life (3 to 2).
        Assert.Equal(10, mg.bloodNow);
        gas.activeState = true;
        contact(gas, collider("outWall"));
        Assert.Equal(7, mg.bloodNow);
        contact(gas, collider("self"));
        Assert.Equal(2, mg.lifeNumNow);
    }
}
