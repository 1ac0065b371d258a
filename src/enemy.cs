/*
 * Runs one pooled enemy on a UI canvas. activeEnemy resets its leftover state and derives health,
 * speed, firing settings and energy reward from the weapon code and the shared mainGame's
 * enemyBuff list. Update then walks it down the screen: melee enemies go on to chase
 * mg.playerNode, while armed ones halt, strafe and fire timed volleys through shot(). changeBlood
 * is the single path for damage, healing and kills; at zero health it either starts a 2-second
 * reborn countdown or calls dead(). dead() drops energy balls, fades the enemy and hands its slot
 * back to mg's enemy pool after 0.5 s. activeEnemy must run before anything else, since it assigns
 * mg.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

public class enemy : MonoBehaviour
{
    /// <summary>
    /// -1 is a melee enemy with no gun; 0–7 is an armed enemy whose only buff is that number; 8 and
    /// 9 take their buffs from the wave themes. The value is also used directly as an index into
    /// weaponImage.
    /// </summary>
    public int weapon;

    public bool key;
    /// <summary>
    /// Slot of this object in mg.enemyPool, passed back to recycleAObject when the enemy is
    /// returned to the pool.
    /// </summary>
    public int index;
    public float attackRatio;
    /// <summary>
    /// Radians. Update recomputes it toward mg.playerNode while chasing, and the knockback on
    /// touching the "self" trigger reads it.
    /// </summary>
    public float angle;

    public float moveSpeed;

    public int bloodMax;
    public int bloodNow;

    public mainGame mg;

    public Image face;
    public GameObject[] weaponImage;

    /// <summary>
    /// Per-life buff codes, rebuilt on each activation. 0 doubles the fire rate, 2 spawns two melee
    /// enemies after each volley, 3 gives a two-bullet spread, 6 fixes the base speed at 320, and 7
    /// fires three shots per volley.
    /// </summary>
    public List<int> buff;

    public Image bloodProgress;
    public Image energyProgress;

    public Animator anim;

    public GameObject buffNode;
    public TextMeshProUGUI buffText;

    public GameObject gemNode;
    public GameObject playerNode;

    float scaleOri;//怪物缩放倍数

    public bool activeState;
    /// <summary>
    /// Seconds left of slowing; while it is positive, Update takes 0.3 off the speed scale and
    /// counts it down.
    /// </summary>
    public float iceTime;

    public int giveEnergyNum;//击杀怪物获得能量数量
    public int energyBottleCount;//怪物爆出几个能量瓶（原数量平分）

    public GameObject shotLine;

    public GameObject energyNode;
    public Image energyImage;

    /// <summary>
    /// Ranges from 0 to -0.5 and is applied as (1 + value) to every type-0 hit.
    /// </summary>
    public float indexGetDamageRatio;

    public Transform deadMagic;

    float sch2;
    float sch5;
    float sch10;

    /// <summary>
    /// iceSeaRatio is added to the movement speed scale and armorSeaRatio to the damage multiplier.
    /// Both are zeroed on activation.
    /// </summary>
    public float iceSeaRatio;
    public float armorSeaRatio;
    /// <summary>
    /// Countdown in seconds. While positive, the speed scale is forced to 10 and type-0 damage is
    /// ignored.
    /// </summary>
    public float nvChargeCount;

    /// <summary>
    /// 0 fires one straight bullet; 1 fires two bullets at +15° and -15°.
    /// </summary>
    public int shotSansheNum;
    public GameObject gun;
    public GameObject cannon;

    /// <summary>
    /// A rate, not an interval: the time between volleys is 1 / (shotSpeed × modifiers) seconds.
    /// </summary>
    public float shotSpeed;
    /// <summary>
    /// Seconds elapsed in the current firing cycle, and the basis for the energy bar fill.
    /// </summary>
    public float shotSch;

    public bool moveState;
    /// <summary>
    /// True only while an armed enemy holds its firing line at anchored y 550.
    /// </summary>
    public bool shotState;

    public int shotTimes;

    public float dizzyTime;//怪物眩晕时间

    /// <summary>
    /// Grows by 0.1 after every volley and scales both movement speed and fire rate, so an enemy
    /// that keeps firing keeps speeding up.
    /// </summary>
    float speedAddRatio;//射击增加的移速比例，射击前摇后的后摇

    /// <summary>
    /// While positive, changeBlood ignores all changes; Update counts it down and then calls
    /// dead().
    /// </summary>
    public float rebornTime;//重生倒计时

    public bool canClone = true;
    /// <summary>
    /// Strafe direction, +1 or -1, flipped at anchored x ±300.
    /// </summary>
    int side = 1;

    /// <summary>
    /// Added to mg.commonDamageRatio, and only for damageType 0.
    /// </summary>
    public float selfGetCommonDamageRatio;

    /// <summary>
    /// While replaceState is true, type-0 damage goes to this enemy instead.
    /// </summary>
    enemy hurtReplace;//替代受伤角色
    bool replaceState;//是否被替代状态

    /// <summary>
    /// True while inside an "innerWall" trigger; outWall hits are ignored during that time.
    /// </summary>
    public bool innerState;
    public bool isCheck;//是否处于check中

    //激活一只怪物
    public void activeEnemy(int _index, mainGame m, int _weapon, int _poolIndex, int _blood, float _angle, bool _key = false)
    {
        //最开始先清空所有的特殊状态
        attackRatio = 0;
        // Pooled objects keep their old values, so every per-life modifier, timer and display node
        // is reset here before the new configuration is computed.
        iceTime = 0;
        selfGetCommonDamageRatio = 0;

        indexGetDamageRatio = 0;

        rebornTime = 0;

        dizzyTime = 0;

        giveEnergyNum = 0;
        iceSeaRatio = 0;
        armorSeaRatio = 0;
        speedAddRatio = 0;
        shotSch = 0;

        buffNode.SetActive(false);
        energyNode.SetActive(false);

        face.transform.localScale = new Vector2(1, 1);
        canClone = true;

        moveState = true;
        shotState = false;

        innerState = false;
        isCheck = false;

        deadMagic.localScale = new Vector2(0, 0);

        GetComponent<CanvasGroup>().alpha = 1;

        // Stored so that recycleAfterFade and the inactive type-2 branch of changeBlood return the
        // correct pool slot.
        index = _index;

        for (int loop = 0; loop < weaponImage.Length; loop++)
        {
            weaponImage[loop].SetActive(false);
        }

        gemNode.SetActive(false);
        playerNode.SetActive(true);
        //先把所有的武器图片隐藏，后面再显示

        shotLine.SetActive(false);//先关掉射击线段

        mg = m;

        weapon = _weapon;//确认当前怪物的武器

        // Base movement speed: 80 for melee, raised to 160 for armed enemies below.
        float speed = 80;//当前怪物速度

        // For weapons 8 and 9 this also turns on weaponImage[8] or weaponImage[9], as well as the
        // wave-theme images set below.
        if (weapon != -1)
        {
            //如果有武器，显示对应的武器图片
            weaponImage[weapon].SetActive(true);

            gun.SetActive(true);

            energyNode.SetActive(true);

            speed = 160;//远程怪物稍微快一些
        }
        else
        {
            gun.SetActive(false);
            energyNode.SetActive(false);

            // Buff 2 is checked first, so when both 2 and 7 are present the reward is 4.
            if (mg.enemyBuff.Contains(2))
            {
                //如果有2号buff，近战怪物的能量降为4点
                giveEnergyNum = 4;
            }
            else if (mg.enemyBuff.Contains(7))
            {
                //如果有噬魂状态，近战怪物的能量提升为6点
                giveEnergyNum = 6;
            }
            else
            {
                giveEnergyNum = 5;
            }

            // One bottle carries the whole reward. A weapon-9 enemy never sets giveEnergyNum, so
            // it stays 0 from the reset and dead() drops nothing.
            energyBottleCount = 1;
        }

        buff = new List<int>();
        //当前怪物的特殊buff列表初始化

        if (weapon <= 7 && weapon != -1)
        {
            //buff
            buff.Add(weapon);

            // The reward is split across bottles by integer division in dead(): 25 / 3 gives 8 per
            // bottle, 24 in total.
            giveEnergyNum = 25;
            energyBottleCount = 3;
        }

        if (weapon == 8)
        {
            //精英怪
            buff.Add(mg.waveTheme1);
            // Wave themes act both as buff codes and as weaponImage indices, so they must be valid
            // array positions.
            buff.Add(mg.waveTheme2);
            weaponImage[mg.waveTheme1].SetActive(true);
            weaponImage[mg.waveTheme2].SetActive(true);

            // 50 split over 5 bottles gives 10 each.
            giveEnergyNum = 50;
            energyBottleCount = 5;
        }

        if (weapon == 9)
        {
            //精英怪
            buff.Add(mg.waveTheme1);
            buff.Add(mg.waveTheme2);
            buff.Add(mg.waveTheme3);
            weaponImage[mg.waveTheme1].SetActive(true);
            weaponImage[mg.waveTheme2].SetActive(true);
            weaponImage[mg.waveTheme3].SetActive(true);
        }

        if (mg.enemyBuff.Contains(5))
        {
            //越靠后的怪物受到的伤害越少，最多减少50%
            indexGetDamageRatio = -0.5f * ((float)_poolIndex / mg.allEnemyNum);
            // Clamps cases where _poolIndex exceeds allEnemyNum. Example: pool index 30 of 60
            // gives -0.25, i.e. 25% less damage taken.
            if(indexGetDamageRatio < -0.5f)
            {
                indexGetDamageRatio = -0.5f;
            }
        }

        // Example: base 100 with buffs 6, 10 and 12 on an armed enemy gives (int)(100 × 2.25) =
        // 225.
        int bloodValue = _blood;

        //生命计算：6号buff加50%，10号buff加25%，12号buff远程怪物加50%
        bloodValue = (int)(_blood * (1 + (mg.enemyBuff.Contains(6) ? 0.5f : 0) + (mg.enemyBuff.Contains(10) ? 0.25f : 0) + (mg.enemyBuff.Contains(12) && weapon != -1 ? 0.5f : 0)));

        switch (weapon)
        {
            // scaleOri falls in 0.70–0.99, since the integer Random.Range excludes 100. scaleBlood
            // maps 0.70 to 0.4 and 0.99 to 1.56, so bigger melee enemies get more health and move
            // slower (80/0.4 = 200 versus 80/1.56 ≈ 51). The face uses swapped scale factors, so
            // its combined x and y scale are both scaleOri × (1.7 - scaleOri) and it keeps its
            // proportions.
            case -1:
                //近战怪物：
                scaleOri = Random.Range(70, 100) / 100f;
                float scaleBlood = (scaleOri - 0.85f) * 4 + 1;//大小系统等效血量

                transform.localScale = new Vector2(scaleOri, 1.7f - scaleOri);//加上近战怪物缩放系统
                face.transform.localScale = new Vector2(1.7f - scaleOri, scaleOri);//加上近战怪物缩放系统

                moveSpeed = speed / scaleBlood;//近战怪物的移动速度不同
                bloodMax = bloodNow = (int)(bloodValue * scaleBlood);

                break;

            case 0:
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
            case 6:
            case 7:
                //常规怪物血量保持为基准值的5倍
                moveSpeed = speed;
                // Health multipliers by tier: ×5 for weapons 0–7, ×10 for 8 and ×20 for 9.
                bloodMax = bloodNow = bloodValue * 5;

                transform.localScale = new Vector2(1.2f, 1.2f);

                break;

            case 8:
                //精英怪、血量保持为基准值的10倍
                moveSpeed = speed;
                bloodMax = bloodNow = bloodValue * 10;

                transform.localScale = new Vector2(1.5f, 1.5f);

                break;

            case 9:
                moveSpeed = speed;
                bloodMax = bloodNow = bloodValue * 20;

                transform.localScale = new Vector2(1.8f, 1.8f);
                break;
        }

        // 0.2 means a 5-second cycle between volleys; buff 0 halves that to 2.5 s.
        shotSpeed = 0.2f;
        if (buff.Contains(0))
        {
            shotSpeed = 0.4f;
        }

        shotSansheNum = 0;
        // Shows the two angled aim lines, children "1" and "2", instead of the straight line "0",
        // to match the spread pattern in shot().
        if (buff.Contains(3))
        {
            shotSansheNum = 1;
            shotLine.transform.Find("0").gameObject.SetActive(false);
            shotLine.transform.Find("1").gameObject.SetActive(true);
            shotLine.transform.Find("2").gameObject.SetActive(true);
        }
        else
        {
            shotLine.transform.Find("0").gameObject.SetActive(true);
            shotLine.transform.Find("1").gameObject.SetActive(false);
            shotLine.transform.Find("2").gameObject.SetActive(false);
        }

        shotTimes = 1;
        if (buff.Contains(7))
        {
            shotTimes = 3;
        }

        if (buff.Contains(6))
        {
            moveSpeed = 320;
        }

        // Applied after the buff-6 override. Example: an armed enemy with buffs 11 and 12 moves
        // 160 × 1.75 = 280.
        moveSpeed *= 1 + (mg.enemyBuff.Contains(11) ? 0.25f : 0) + (mg.enemyBuff.Contains(12) && weapon != -1 ? 0.5f : 0);

        // Wave difficulty is applied last, over the tier multipliers, and health is refilled to
        // the new maximum.
        bloodMax = (int)(bloodMax * ( 1+ mg.waveHardRatio));
        bloodNow = bloodMax;
        
        key = _key;
        angle = _angle;
        bloodProgress.fillAmount = 1;

        anim.SetBool("walk", true);

        activeState = true;
        
    }

    private void Update()
    {//用于怪物移动
        // While dizzyTime is positive, the movement block below is skipped; only this timer runs.
        if (dizzyTime > 0)
        {
            dizzyTime -= Time.deltaTime;
        }

        // The reborn countdown ends in dead() without restoring health, so this state only delays
        // death by 2 seconds.
        if (rebornTime > 0)
        {
            rebornTime -= Time.deltaTime;
            if (rebornTime <= 0)
            {
                playerNode.SetActive(true);
                gemNode.SetActive(false);
                dead();
            }
        }

        if (activeState && mg.fightState && dizzyTime <= 0 && rebornTime <= 0)
        {
            anim.SetBool("walk", true);
            // Scale starts at 1 + iceSeaRatio, loses 0.3 while slowed, is floored at 0, and is
            // replaced by 10 during nvChargeCount.
            float speedScale = 1 + iceSeaRatio;
            if (iceTime > 0)
            {//正处于冰冻状态
                iceTime -= Time.deltaTime;
                speedScale -= 0.3f;
            }

            if(speedScale < 0)
            {
                speedScale = 0;
            }

            if(nvChargeCount > 0)
            {
                nvChargeCount -= Time.deltaTime;
                speedScale = 10;
            }

            // Example: moveSpeed 160, slowed (scale 0.7), speedAddRatio 0.2 gives 160 × 0.7 × 1.2
            // = 134.4 units per second.
            float speed = moveSpeed * speedScale * (1 + speedAddRatio);

            // Mirrors the "player" child so that it faces mg.playerNode.
            if(transform.position.x > mg.playerNode.transform.position.x)
            {
                transform.Find("player").rotation = Quaternion.Euler(0, 180, 0);
            }
            else
            {
                transform.Find("player").rotation = Quaternion.Euler(0, 0, 0);
            }
             

            // Phase one runs in anchored coordinates: walk straight down until y 350. Armed
            // enemies are clamped at y 550 and switch to shooting, so they do not descend further
            // through this branch. Only melee enemies reach the chase phase below.
            if (GetComponent<RectTransform>().anchoredPosition.y > 350)
            {
                GetComponent<RectTransform>().anchoredPosition = new Vector2(GetComponent<RectTransform>().anchoredPosition.x, GetComponent<RectTransform>().anchoredPosition.y - Time.deltaTime * speed);

                if (weapon != -1)
                {//如果有武器，则射击，射击完毕再朝着玩家移动
                    if (GetComponent<RectTransform>().anchoredPosition.y <= 550)
                    {
                        shotState = true;
                        GetComponent<RectTransform>().anchoredPosition = new Vector2(GetComponent<RectTransform>().anchoredPosition.x, 550);
                    }
                    else
                    {
                        shotState = false;
                    }
                }
            }
            else
            {
                // The chase phase works in world coordinates, moving straight toward mg.playerNode
                // at the computed speed.
                angle = Mathf.Atan2(mg.playerNode.transform.position.y - transform.position.y, mg.playerNode.transform.position.x - transform.position.x);

                transform.position = new Vector2(transform.position.x + speed * Time.deltaTime * Mathf.Cos(angle), transform.position.y + speed * Time.deltaTime * Mathf.Sin(angle));
            }


            if (weapon != -1 && shotState)
            {
                // Despite its name, shotGapTime is a rate, and the cycle lasts 1 / shotGapTime.
                // Example: 0.2 with no bonuses gives 5 s. The first half (2.5 s) is spent
                // strafing; the second half aims and shows the shot line with the walk animation
                // off.
                float shotGapTime = shotSpeed * (1 + speedAddRatio + (mg.enemyBuff.Contains(12) && weapon != -1 ? 0.5f : 0));
                if (shotSch >= 1 / shotGapTime * 0.5f)
                {
                    gun.transform.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(mg.playerNode.transform.position.y - transform.position.y, mg.playerNode.transform.position.x - transform.position.x) * 180 / Mathf.PI);
                    shotLine.SetActive(true);
                    anim.SetBool("walk", false);

                    // The line is drawn short (x scale 0.3) while mg.bloodNow is positive, and at
                    // full length otherwise.
                    if (mg.bloodNow > 0)
                    {
                        shotLine.transform.localScale = new Vector2(0.3f, 1);
                    }
                    else
                    {
                        shotLine.transform.localScale = new Vector2(1, 1);
                    }
                }
                else
                {
                    shotLine.SetActive(false);
                    anim.SetBool("walk", true);

                    // Bounces between anchored x -300 and 300 during the strafing half of the
                    // cycle.
                    if (GetComponent<RectTransform>().anchoredPosition.x > 300)
                    {
                        side = -1;
                    }

                    if (GetComponent<RectTransform>().anchoredPosition.x < -300)
                    {
                        side = 1;
                    }

                    GetComponent<RectTransform>().anchoredPosition = new Vector2(GetComponent<RectTransform>().anchoredPosition.x + side * Time.deltaTime * speed, GetComponent<RectTransform>().anchoredPosition.y);

                }

                shotSch += Time.deltaTime;
                // The energy bar shows the fraction of the current cycle that has elapsed.
                energyImage.fillAmount = shotSch / (1 / shotGapTime);
                if (shotSch >= 1 / shotGapTime)
                {//若大于射击间隔
                    shotSch = 0;

                    energyImage.fillAmount = 0;

                    // Each volley raises speedAddRatio by 0.1. Example: with shotSpeed 0.2, the
                    // next cycle is 1 / (0.2 × 1.1) ≈ 4.55 s.
                    StartCoroutine(shot());

                    //射速会随着射击次数增加而增加
                    speedAddRatio += 0.1f;
                }
            }
        }
        else
        {
            anim.SetBool("walk", false);
        }
    }

    /// <summary>
    /// Works only on an active enemy outside the reborn countdown. Every path falls through to the
    /// popup text, the death check and the health bar, so even ignored damage, where hurtType stays
    /// -1, still reaches those steps.
    /// </summary>
    public void changeBlood(int type, int num, int damageType = 0)
    {//修改生命值
        //damageType 伤害类型，0普通伤害，其他值为特殊伤害，只有普通伤害会触发额外效果
        //type，增加还是减少0减，1+，2改到固定值，3修改最大值，4直接击杀
        //num 增加或减少的数量

        if (activeState)
        {
            if (rebornTime <= 0)
            {//不处于重生状态
                bool crit = false;

                int hurtType = -1;//血量变更提示类型：-1无，0伤害，1暴击伤害，2击杀，3加血

                int n = num;

                if (type == 0)
                {
                    if (nvChargeCount <= 0)
                    {//nvChargeCount为0时才受到伤害
                        //灵魂引导功能：被替代时伤害转移给替代角色
                        if (replaceState)
                        {
                            // The replacement receives the raw, unmultiplied amount with the same
                            // damageType. No text or effect is produced here.
                            hurtReplace.changeBlood(0, n, damageType);
                        }
                        else
                        {
                            hurtType = 0;
                            //计算是否暴击
                            float critDamageScale = 0;
                            // Random.Range(0,100) returns 0–99, so critRatio 0.3 succeeds on 31 of
                            // 100 outcomes. Buff 0 subtracts 0.5 from the ratio first.
                            if (Random.Range(0, 100) <= (mg.critRatio - (mg.enemyBuff.Contains(0) ? 0.5f : 0)) * 100)
                            {
                                crit = true;
                                hurtType = 1;
                                critDamageScale = mg.critDamageRatio;
                            }

                            float addScale = 0;

                            //大嘴随着距离玩家越近受到的伤害越大
                            if (mg.enemyBuff.Contains(4))
                            {
                                // The reference distance is computed in integer arithmetic (a
                                // width of 1080 gives 750), measured from a point 300 units below
                                // mg.playerNode. Buff 4 gives addScale = 0.5 - d/(2R): +0.5 at the
                                // point, 0 at d = R.
                                addScale -= Vector2.Distance((Vector2)mg.playerNode.transform.position - new Vector2(0, 300), transform.position) / (500 * Screen.width / 720) / 2f - 0.5f;
                            }

                            //如果有9号buff
                            if (mg.enemyBuff.Contains(9))
                            {
                                // Buff 9 adds d/(2R) - 1: -1 at the point, 0 at d = 2R. With buffs
                                // 4 and 9 together, the sum is always -0.5.
                                addScale += -(1-Vector2.Distance((Vector2)mg.playerNode.transform.position - new Vector2(0, 300), transform.position) / (500 * Screen.width / 720) / 2f);
                            }

                            if(addScale < -0.5f)
                            {
                                addScale = -0.5f;
                            }

                            // The factors multiply, and the result is truncated. Example: 100
                            // damage, commonDamageRatio 0.2, critDamageRatio 0.5, everything else
                            // 0 → 100 × 1.2 × 1.5 = 180.
                            n = (int)(n * (1 + (damageType == 0 ? mg.commonDamageRatio + selfGetCommonDamageRatio : 0)) * (1 + indexGetDamageRatio) * (1 + addScale) * (1 + armorSeaRatio) * (1 + critDamageScale));

                            // Buff 2 caps any single hit at 15% of bloodMax, e.g. 150 against a
                            // 1000-health enemy.
                            if (mg.enemyBuff.Contains(2) && n > bloodMax * 0.15f)
                            {
                                n = (int)(bloodMax * 0.15f);
                            }

                            if (n <= 0)
                            {
                                n = 0;
                            }

                            bloodNow -= n;

                            // Only damageType 0 triggers the on-hit effects; wall reflection (1)
                            // and death magic (2) skip them.
                            if (damageType == 0)
                            {//普通伤害

                                if (crit)
                                {//如果是暴击伤害
                                    if (mg.critCircleRatio > 0)
                                    {
                                        int index = mg.tools.getAObjectFromPool(mg.circlePool, mg.circlePoolUsed, "damageCircle", mg.bulletFather);
                                        GameObject circle = mg.circlePool[index];
                                        circle.transform.position = transform.position;
                                        circle.GetComponent<damageCircle>().activeBullet(index, mg, (int)(mg.critCircleRatio * mg.getAttack()), 0, 1.5f, 0.2f, true, 2, false);
                                    }

                                    if (mg.critEnergy > 0)
                                    {
                                        mg.changeEnergy(1, mg.critEnergy * mg.energyMax);//能量以自身最大能量为参照
                                    }


                                }

                                if (mg.damageEnergy > 0)
                                {//如果对敌人造成伤害概率获得能量，50%概率
                                    if (Random.Range(0, 100) < 50)
                                    {
                                        mg.changeEnergy(1, mg.damageEnergy * mg.energyMax);//能量以自身最大能量为参照
                                    }
                                }

                                if (mg.damageAreaDamageRatio > 0)
                                {
                                    int index = mg.tools.getAObjectFromPool(mg.circlePool, mg.circlePoolUsed, "damageCircle", mg.bulletFather);
                                    GameObject circle = mg.circlePool[index];
                                    circle.transform.position = transform.position;
                                    // The area damage is a share of n after all multipliers and
                                    // caps.
                                    circle.GetComponent<damageCircle>().activeBullet(index, mg, (int)(mg.damageAreaDamageRatio * n), 0, 1.0f, 0.2f, true, 2, false);
                                }

                                if (mg.damageBackDis > 0)
                                {
                                    // Succeeds on outcomes 0–10, 11 in 100, and pushes the enemy
                                    // up by damageBackDis over 0.1 s.
                                    if (Random.Range(0, 100) <= 10)
                                    {
                                        transform.DOLocalMove(new Vector2(GetComponent<RectTransform>().anchoredPosition.x, GetComponent<RectTransform>().anchoredPosition.y + mg.damageBackDis), 0.1f);
                                    }
                                }
                            }

                            // Healing goes through a nested type-1 call, which shows its own "+"
                            // text and updates the bar before this call does. The heal is
                            // truncated, so a small bloodMax can yield 0.
                            if (mg.enemyBuff.Contains(7) && bloodNow > 0)
                            {//如果有噬魂状态，受伤时有20%概率回复一部分生命值
                                if (Random.Range(0, 100) < 20)
                                {
                                    switch (weapon)
                                    {
                                        case -1:
                                            changeBlood(1, (int)(bloodMax * 0.1f), 0);
                                            break;

                                        case 0:
                                        case 1:
                                        case 2:
                                        case 3:
                                        case 4:
                                        case 5:
                                        case 6:
                                        case 7:
                                            changeBlood(1, (int)(bloodMax * 0.02f), 0);
                                            break;

                                        case 8:
                                            changeBlood(1, (int)(bloodMax * 0.01f), 0);
                                            break;

                                        case 9:
                                            changeBlood(1, (int)(bloodMax * 0.01f), 0);
                                            break;
                                    }
                                }
                            }

                            // killSmallRatio 0.1 beats 10 of the 100 outcomes. hurtType 2 then
                            // replaces the damage popup with a debug log only.
                            if (weapon == -1)
                            {
                                //对小怪角色的秒杀概率
                                //计算小怪角色是否被秒杀
                                if (mg.killSmallRatio * 100 > Random.Range(0, 100))
                                {
                                    //此次伤害将秒杀
                                    bloodNow = 0;
                                    Debug.Log("秒杀了");
                                    hurtType = 2;
                                }
                            }
                        }
                    }
                }
                else if (type == 1)
                {
                    // Healing is capped at bloodMax. n still equals num, so the "+" popup shows
                    // the requested amount, not the amount actually restored.
                    bloodNow += num;
                    if (bloodNow > bloodMax)
                    {
                        bloodNow = bloodMax;
                    }

                    hurtType = 3;
                }
                else if (type == 2)
                {
                    // Sets health directly with no clamp or popup. A value of 0 or less still
                    // reaches the death check below.
                    bloodNow = num;
                }
                else if (type == 3)
                {
                    // Raises the maximum and current health by the same amount, keeping the gap
                    // unchanged.
                    bloodMax += num;
                    bloodNow += num;
                }
                else if (type == 4)
                {
                    bloodNow = 0;
                    hurtType = 2;
                }

                // Popup jitter is -25 to 24 units per axis, scaled by Screen.width / 720 with
                // integer division.
                Vector2 pos = new Vector2(transform.position.x + (-25 + Random.Range(0, 50)) * Screen.width / 720, transform.position.y + (-25 + Random.Range(0, 50)) * Screen.width / 720);

                //提示信息
                switch (hurtType)
                {
                    case 0:
                        {
                            //普通伤害字体
                            int i = mg.tools.getAObjectFromPool(mg.damageTextPool, mg.damageTextUsed, "damageNum", mg.bulletFather);
                            GameObject d = mg.damageTextPool[i];

                            d.transform.position = pos;
                            d.GetComponent<damageNum>().activeDamageNum(i, mg, "-" + n.ToString());
                        }
                        break;

                    case 1:
                        {
                            //暴击伤害字体
                            int i = mg.tools.getAObjectFromPool(mg.critTextPool, mg.critTextUsed, "critNum", mg.bulletFather);
                            GameObject c = mg.critTextPool[i];

                            c.transform.position = pos;
                            c.GetComponent<critNum>().activeCritNum(i, mg, n.ToString());
                        }
                        break;

                    case 2:
                        {
                            //秒杀
                            Debug.Log("冒秒杀的字");
                        }
                        break;

                    case 3:
                        {
                            //治疗
                            int i = mg.tools.getAObjectFromPool(mg.damageTextPool, mg.damageTextUsed, "damageNum", mg.bulletFather);
                            GameObject d = mg.damageTextPool[i];

                            d.transform.position = pos;
                            d.GetComponent<damageNum>().activeDamageNum(i, mg, "+" + n.ToString());
                        }
                        break;
                }

                // With buff 13, the first death hides the body, shows the gem, and hands control
                // to the countdown in Update. Damage is ignored until the countdown ends in
                // dead().
                if (bloodNow <= 0)
                {
                    if (mg.enemyBuff.Contains(13) && rebornTime <= 0)
                    {//如果有不灭的灵魂buff
                        rebornTime = 2;
                        playerNode.SetActive(false);
                        gemNode.SetActive(true);
                    }
                    else
                    {
                        bloodNow = 0;
                        dead();
                    }
                }

                // Health can be negative after type 2, and then the fill is set from a negative
                // ratio.
                bloodProgress.fillAmount = (float)bloodNow / bloodMax;
            }
        }
        else
        {
            // An inactive enemy treats type 2 with num 0 as a request to free its pool slot.
            if (type == 2 && num == 0)
            {
                //回收对象，重置mg.enemyPoolUsed

                mg.tools.recycleAObject(index, mg.enemyPool, mg.enemyPoolUsed);
            }
        }
    }

    public void dead()
    {
        // Both kill counters are bumped before any other death handling.
        mg.sg.changeKillCount(0, true, 1);
        mg.sg.changeKillCount(0, false, 1);

        anim.SetBool("walk", false);

        if (Random.Range(0, 100) < 50)
        {
            mg.tools.playAudio("enemyDie", false, 1);
        }

        // Cleared before the scan below, so this enemy does not count itself as still alive.
        activeState = false;

        if (mg.deadDamageRatio > 0)
        {
            //死亡爆炸
            int index = mg.tools.getAObjectFromPool(mg.circlePool, mg.circlePoolUsed, "damageCircle", mg.bulletFather);
            GameObject circle = mg.circlePool[index];
            circle.transform.position = transform.position;
            circle.GetComponent<damageCircle>().activeBullet(index, mg, (int)(mg.deadDamageRatio * mg.getAttack()), 0, 1f, 0.2f, true, 1, false);
        }

        if (mg.killAttack > 0)
        {
            // Each kill adds killAttack to mg's accumulated killAttackRatio.
            mg.killAttackRatio += mg.killAttack;
        }

        //检查场上是否还有存活的怪物
        bool haveEnemy = false;
        for (int loop = 0; loop < mg.enemyPoolNow.Count; loop++)
        {
            if (mg.enemyPoolNow[loop].GetComponent<enemy>().activeState)
            {
                haveEnemy = true;
                break;
            }
        }

        if (giveEnergyNum > 0)
        {
            // Each bottle carries giveEnergyNum / energyBottleCount, using integer division, and
            // lands within ±50 scaled units of the body.
            for (int i = 0; i < energyBottleCount; i++)
            {
                int index = mg.tools.getAObjectFromPool(mg.ballPool, mg.ballUsed, "coverBall", mg.bulletFather);
                GameObject ball = mg.ballPool[index];

                ball.transform.position = new Vector2(transform.position.x + (-50 + Random.Range(0, 100)) * Screen.width / 720, transform.position.y + (-50 + Random.Range(0, 100)) * Screen.width / 720);

                ball.GetComponent<coverBall>().activeBall(index, mg, 1, giveEnergyNum / energyBottleCount);
            }
        }

        if (mg.enemyBuff.Contains(14))
        {//如果有14号buff，死亡时为所有同伴回复自身最大生命15%的血量
            // The heal uses this enemy's bloodMax and goes to every used pool slot. This enemy is
            // already inactive, so its own call lands in the inactive branch and does nothing.
            for (int loop = 0; loop < mg.enemyPoolUsed.Count; loop++)
            {
                if (mg.enemyPoolUsed[loop])
                {
                    mg.enemyPool[loop].GetComponent<enemy>().changeBlood(1, (int)(bloodMax * 0.15f), 0);
                }
            }
        }

        // The 0.5 s fade matches the delay in recycleAfterFade, so the slot is freed once the
        // enemy is invisible.
        GetComponent<CanvasGroup>().DOFade(0, 0.5f);

        StartCoroutine(recycleAfterFade());

        // The wave ends only when no enemy in enemyPoolNow is active and rushEnemyState is false.
        if (!haveEnemy && !mg.rushEnemyState)
        {
            //如果场上没有存活的怪物了，而且敌方冲撞怪物出现状态为false（防止下一波出冲撞怪冲爆的问题）
            mg.endWave();
        }
    }

    /// <summary>
    /// Fires shotTimes volleys 0.1 s apart, aimed along the gun's current z rotation. With spread,
    /// i runs 0–2 and skips 1, giving offsets of +15° and -15°.
    /// </summary>
    IEnumerator shot()
    {
        for(int loop = 0; loop < shotTimes; loop++)
        {
            for(int i = 0; i < 2 * shotSansheNum + 1; i++)
            {
                if (!(shotSansheNum == 1 && i == 1))
                {
                    int index = mg.tools.getAObjectFromPool(mg.enemyBulletPool, mg.enemyBulletPoolUsed, "bullet/enemyBullet", mg.bulletFather);
                    GameObject bullet = mg.enemyBulletPool[index];

                    List<int> buffList = new List<int>();

                    for (int a = 0; a < buff.Count; a++)
                    {
                        // Each buff b is passed to the bullet as -b-100; for example, buff 3
                        // becomes -103.
                        buffList.Add(-buff[a] - 100);
                    }

                    //敌方子弹类型0，会触发buff的检查
                    bullet.GetComponent<bullet>().activeBullet(index, mg, gun.transform.localEulerAngles.z + 15 * (shotSansheNum - i), buffList, 0);

                    bullet.transform.position = cannon.transform.position;
                    bullet.transform.rotation = Quaternion.Euler(0, 0, gun.transform.localEulerAngles.z + 15 * (shotSansheNum - i));
                }
            }
            
            yield return new WaitForSeconds(0.1f);
        }

        // Buff 2 spawns two melee enemies at this position after each full series of volleys. They
        // slide 100 units up (90°) and down (270°) over 0.3 s.
        if (buff.Contains(2))
        {
            for (int loop = 0; loop < 2; loop++)
            {
                int index = mg.tools.getAObjectFromPool(mg.enemyPool, mg.enemyPoolUsed, "enemy", mg.enemyFather);

                GameObject enemy = mg.enemyPool[index];

                enemy.GetComponent<RectTransform>().anchoredPosition = GetComponent<RectTransform>().anchoredPosition;

                float angle = 90 + 180 * loop;

                enemy.transform.DOLocalMove(new Vector2(enemy.GetComponent<RectTransform>().anchoredPosition.x + 100 * Mathf.Cos(angle * Mathf.PI / 180), enemy.GetComponent<RectTransform>().anchoredPosition.y + 100 * Mathf.Sin(angle * Mathf.PI / 180)), 0.3f);

                mg.enemyPoolNow.Add(enemy);

                // Uses the enemyPoolNow count after the Add as the pool index for buff 5's damage
                // reduction, and the radian angle from this enemy to mg.playerNode.
                enemy.GetComponent<enemy>().activeEnemy(index, mg, -1, mg.enemyPoolNow.Count, mg.enemyBloodBase, Mathf.Atan2(mg.playerNode.transform.position.y - transform.position.y, mg.playerNode.transform.position.x - transform.position.x), false);

                // Must follow activeEnemy, which zeroes dizzyTime. The 0.5 s stun keeps the new
                // enemy still while it slides out.
                enemy.GetComponent<enemy>().dizzyTime += 0.5f;
            }
        }

    }

    IEnumerator recycleAfterFade()
    {
        yield return new WaitForSeconds(0.5f);
        // Runs 0.5 s after dead(), returning this slot to mg's enemy pool.
        mg.tools.recycleAObject(index, mg.enemyPool, mg.enemyPoolUsed);
    }

    /// <summary>
    /// The ring pops from scale 0 to 2 over 0.3 s, then fadeDeadMagic fades it over 0.2 s. The
    /// damage uses type 2, so multipliers apply but on-hit effects do not.
    /// </summary>
    public void useDeadMagic(int damage)
    {
        //受到死亡魔法伤害
        deadMagic.GetComponent<Image>().color = new Color(1, 1, 1, 1);
        deadMagic.localScale = new Vector2(0, 0);
        deadMagic.DOScale(new Vector2(2, 2), 0.3f);
        StartCoroutine(fadeDeadMagic());

        changeBlood(0, damage, 2);


        // Resetting the cycle ends any aiming half, so the next volley is at least one full
        // interval away.
        shotSch = 0;
    }

    IEnumerator fadeDeadMagic()
    {
        yield return new WaitForSeconds(0.3f);
        deadMagic.GetComponent<Image>().DOFade(0, 0.2f);
    }


    /// <summary>
    /// Every branch requires mg to be set and mg.fightState to be true.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (mg && mg.fightState)
        {
            if (other.tag == "outWall")
            {//只有非innerState才生效
                if (!innerState)
                {
                    //撞到墙壁
                    mg.tools.playAudio("hitWall", false, 1);
                    // A wall hit costs mg one point, may reflect damage as type 1 (no on-hit
                    // effects), adds slow time, and knocks the enemy up 300 units.
                    mg.changeBlood(0, 1);
                    if(mg.reboundRatio > 0)
                    {//反射伤害
                        changeBlood(0, (int)(mg.getAttack() * mg.reboundRatio), 1);

                    }

                    if(mg.hurtSlowTime > 0)
                    {
                        iceTime += mg.hurtSlowTime;
                    }

                    transform.DOLocalMove(new Vector2(GetComponent<RectTransform>().anchoredPosition.x, GetComponent<RectTransform>().anchoredPosition.y + 300), 0.1f);
                }
            }
            else if (other.tag == "self")
            {
                //撞到玩家
                mg.tools.playAudio("damage", false, 1);
                // cos(π - a) = -cos a and -sin(π - a) = -sin a, so the knockback is 300 units
                // directly opposite the stored chase angle.
                transform.DOLocalMove(new Vector2(GetComponent<RectTransform>().anchoredPosition.x + 300 * Mathf.Cos(-angle + Mathf.PI), GetComponent<RectTransform>().anchoredPosition.y - 300 * Mathf.Sin(-angle + Mathf.PI)), 0.1f);

                mg.changeLife(0, 1);
            }

            // Checked independently of the wall/self chain above, so these flags are set on any
            // matching entry during a fight.
            if (other.tag == "innerWall")
            {
                innerState = true;
            }

            if (other.tag == "check")
            {
                isCheck = true;
            }
        }
    }

    /// <summary>
    /// Unlike the enter handler, exit runs regardless of mg.fightState, so the flags can clear
    /// outside a fight.
    /// </summary>
    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.tag == "innerWall")
        {
            innerState = false;
        }

        if (other.tag == "check")
        {
            isCheck = false;
        }
    }

    
   
}
