/*
 * Runs a pooled "gift" walker that crosses the screen horizontally and, when its three hit points
 * run out, triggers one random effect. activeEnemy must be called first: it draws the effect from
 * a good or bad pool according to giftType and places the walker on one side. Update moves it
 * toward the other side and returns it to the pool once it passes the far edge. changeBlood tracks
 * hits, and on death it fades the walker out, spawns a floating tip label, runs the effect tied to
 * gift, and recycles the object after half a second.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class enemyGift : MonoBehaviour
{
    public mainGame mg;
    /// <summary>
    /// 1 good, 0 unknown, -1 bad.
    /// </summary>
    public int giftType; //1好 0不知道 -1坏
    public Text gbText;
    public Image gbBack;
    /// <summary>
    /// The drawn effect value: 0 to 4 from goodPool are helpful and -1 to -5 from badPool are
    /// harmful; changeBlood switches on it at death.
    /// </summary>
    public int gift;
    public int[] goodPool = { 0, 1, 2, 3, 4};
    public int[] badPool = { -1, -2, -3, -4, -5 };
    public Animator anim;
    /// <summary>
    /// True while the walker is alive and moving; Update and changeBlood do nothing once it is
    /// false.
    /// </summary>
    public bool activeState;
    public int index;
    public bool leftSide;
    public int blood;
    /// <summary>
    /// Three hit-point markers; changeBlood shows the first blood of them.
    /// </summary>
    public GameObject[] bloodNode = new GameObject[3];

    public void activeEnemy(int _index, mainGame m, int _giftType, float _sY, bool _leftSide)
    {
        mg = m;
        giftType = _giftType;
        // activeState must be set before changeBlood, because changeBlood ignores calls while
        // inactive; this resets blood to 3 and shows all three markers for a reused pool object.
        activeState = true;
        changeBlood(1, 3);
        index = _index;
        // Restores full opacity, since the death fade leaves a recycled object at alpha 0.
        GetComponent<CanvasGroup>().alpha = 1;
        anim.SetBool("walk", true);
        leftSide = _leftSide;
        switch (giftType)
        {
            case 1:
                // Random.Range with ints excludes the upper bound, so every pool entry can be
                // drawn.
                gift = goodPool[Random.Range(0, goodPool.Length)];
                gbText.text = "好";
                gbBack.color = new Color(0.20392157f, 1f, 0f);
                break;
            case -1:
                gift = badPool[Random.Range(0, badPool.Length)];
                gbText.text = "坏";
                gbBack.color = new Color(0.9137255f, 0f, 0f);
                break;
            case 0:
                // Even odds: values 50 to 99 take the good pool and 0 to 49 take the bad pool.
                if(Random.Range(0,100) >= 50)
                {
                    gift = goodPool[Random.Range(0, goodPool.Length)];
                }
                else
                {
                    gift = badPool[Random.Range(0, badPool.Length)];
                }
                gbText.text = "？";
                gbBack.color = new Color(1f, 1f, 0f);
                break;
        }
        // A left-side walker starts at x = -500 and keeps its default facing. A right-side walker
        // starts at x = 500 and is mirrored on the y axis so it faces its direction of travel.
        if (leftSide)
        {
            transform.Find("player").rotation = Quaternion.Euler(0f,0f,0f);
            GetComponent<RectTransform>().anchoredPosition = new Vector2( - 500, _sY);
        }
        else
        {
            transform.Find("player").rotation = Quaternion.Euler(0f, 180f, 0f);
            GetComponent<RectTransform>().anchoredPosition = new Vector2(500, _sY);
        }
    }

    private void Update()
    {
        if (activeState)
        {
            // Moves 200 units per second toward the opposite side, so crossing from -500 to 500
            // takes about 5 seconds.
            GetComponent<RectTransform>().anchoredPosition = new Vector2(
                GetComponent<RectTransform>().anchoredPosition.x + (leftSide ? 1 : -1) * 200 * Time.deltaTime,
                GetComponent<RectTransform>().anchoredPosition.y
                );
            if (leftSide && GetComponent<RectTransform>().anchoredPosition.x > 500 || !leftSide && GetComponent<RectTransform>().anchoredPosition.x < -500)
            {
                // Clearing the flag first means recycleAObject runs once, and changeBlood can no
                // longer kill a walker that has left the screen.
                activeState = false;
                mg.tools.recycleAObject(index, mg.enemyGiftPool, mg.enemyGiftPoolUsed);
            }
        }
    }

    public void changeBlood(int type, int num)
    {
        if (activeState)
        {
            // Type 0 subtracts num; any other type sets blood to num. For example, blood 3 with
            // changeBlood(0, 1) gives 2, so markers 0 and 1 stay shown.
            if (type == 0)
            {
                blood -= num;
            }
            else
            {
                blood = num;
            }
            // Hides every marker, then re-shows those with an index below blood. A value above 3
            // still shows only three.
            for (int i = 0; i < 3; i++)
            {
                bloodNode[i].SetActive(false);
                if (i < blood)
                {
                    bloodNode[i].SetActive(true);
                }
            }
            if (blood <= 0)
            {
                // Clamps overkill to 0. activeState goes false below, so the death effects run
                // only once.
                blood = 0;
                anim.SetBool("walk", false);
                mg.tools.playAudio("enemyDie", false, 1f);
                activeState = false;
                GetComponent<CanvasGroup>().DOFade(0f, 0.5f);

                // The tip label appears at the walker's world position and rises 50 units over 0.8
                // seconds.
                GameObject tip = mg.tools.setAObject(mg.tools.loadPrefab("enemyGiftTip"), mg.enemyGiftTipsFather, new Vector2(0, 0));
                tip.transform.position = transform.position;
                tip.transform.DOLocalMoveY(tip.GetComponent<RectTransform>().anchoredPosition.y + 50, 0.8f);

                StartCoroutine(Delay());
                IEnumerator Delay()
                {
                    // Matches the 0.5 second fade before the walker is returned to its pool. The
                    // tip is faded only if it still exists by then.
                    yield return new WaitForSeconds(.5f);
                    mg.tools.recycleAObject(index, mg.enemyGiftPool, mg.enemyGiftPoolUsed);
                    if (tip)
                    {
                        tip.GetComponent<Text>().DOFade(0f, 0.2f);
                    }
                }
                // The coroutine pauses at its first yield, so this switch sets the tip text before
                // the delayed recycle. Values outside -5 to 4 spawn nothing and leave the tip text
                // unchanged.
                switch (gift)
                {
                    case -1:
                        {
                            int poolIndex = mg.tools.getAObjectFromPool(mg.seaPool, mg.seaUsed, "constantCircle", mg.seaFather);
                            GameObject node = mg.seaPool[poolIndex];
                            node.transform.position = transform.position;
                            node.GetComponent<sea>().initDamage(poolIndex, 4, -0.5f, 8, mg);
                            tip.GetComponent<Text>().text = "敌人加速！";
                            break;
                        }   
                    case -2:
                        {
                            int poolIndex = mg.tools.getAObjectFromPool(mg.seaPool, mg.seaUsed, "constantCircle", mg.seaFather);
                            GameObject node = mg.seaPool[poolIndex];
                            node.transform.position = transform.position;
                            node.GetComponent<sea>().initDamage(poolIndex, 5, -0.3f, 8, mg);
                            tip.GetComponent<Text>().text = "敌人减伤！";
                            break;
                        }   
                    case -3:
                        {
                            for (int i = 0; i < mg.enemyPoolUsed.Count; i++)
                            {
                                if (mg.enemyPoolUsed[i])
                                {
                                    // Passes 30% of each active enemy's bloodMax, truncated to an
                                    // int; for example, bloodMax 25 gives 7.
                                    mg.enemyPool[i].GetComponent<enemy>().changeBlood(1, (int)(mg.enemyPool[i].GetComponent<enemy>().bloodMax * 0.3f),0);
                                }
                            }
                            tip.GetComponent<Text>().text = "敌人回血！";
                            break;
                        }
                    case -4:
                        {
                            for (int i = 0; i < 2; i++)
                            {
                                int poolIndex = mg.tools.getAObjectFromPool(mg.enemyPool, mg.enemyPoolUsed, "enemy", mg.enemyFather);
                                GameObject node = mg.enemyPool[poolIndex];
                                node.GetComponent<RectTransform>().anchoredPosition = GetComponent<RectTransform>().anchoredPosition;
                                // Angles of 90 and 270 degrees, so the two spawned enemies slide
                                // 100 units straight up and straight down from the walker over 0.3
                                // seconds.
                                float angle = 90 + 180 * i;
                                node.transform.DOLocalMove(new Vector2(
                                node.GetComponent<RectTransform>().anchoredPosition.x + 100 * Mathf.Cos(angle * Mathf.PI /180f),
                                node.GetComponent<RectTransform>().anchoredPosition.y + 100 * Mathf.Sin(angle * Mathf.PI /180f)
                                ), 0.3f);
                            mg.enemyPoolNow.Add(node);
                                // The last argument before the flag is the angle in radians from
                                // this walker toward the player. The enemy's index is the
                                // enemyPoolNow count after it has been added.
                                node.GetComponent<enemy>().activeEnemy(poolIndex, mg, -1, mg.enemyPoolNow.Count, mg.enemyBloodBase, Mathf.Atan2(mg.playerNode.transform.position.y - transform.position.y, mg.playerNode.transform.position.x - transform.position.x), false);
                                node.GetComponent<enemy>().dizzyTime += 0.5f;
                            }
                            
                            tip.GetComponent<Text>().text = "召唤僵尸！";
                            break;
                        }
                        
                        
                       
                    case -5:
                        {
                            // Three bullets with the angle -90 + 25 * (1 - i): -65, -90 and -115
                            // degrees for i = 0, 1 and 2. The rotation uses the same angle, so
                            // each sprite lines up with its shot.
                            for (int i = 0; i < 3; i++)
                            {
                                int poolIndex = mg.tools.getAObjectFromPool(mg.enemyBulletPool, mg.enemyBulletPoolUsed, "bullet/enemyBullet", mg.bulletFather);
                                GameObject node = mg.enemyBulletPool[poolIndex];
                                List<int> buffList = new List<int>();
                                buffList.Add(-100);
                                node.GetComponent<bullet>().activeBullet(poolIndex, mg, -90 + 25 * (1 - i), buffList, 0);
                                node.transform.position = transform.position;
                                node.transform.rotation = Quaternion.Euler(0f, 0f, -90 + 25 * (1 - i));
                            }

                            tip.GetComponent<Text>().text = "散射子弹！";
                            break;
                        }
                    case 0:
                        {
                            
                            int poolIndex = mg.tools.getAObjectFromPool(mg.seaPool, mg.seaUsed, "constantCircle", mg.seaFather);
                            GameObject node = mg.seaPool[poolIndex];
                            node.transform.position = transform.position;
                            node.GetComponent<sea>().initDamage(poolIndex, 0, mg.getAttack(), 8, mg);
                            tip.GetComponent<Text>().text = "火焰区域！";
                            break;
                        }
                    case 1:    //下降减速
                        {
                            int poolIndex = mg.tools.getAObjectFromPool(mg.seaPool, mg.seaUsed, "constantCircle", mg.seaFather);
                            GameObject node = mg.seaPool[poolIndex];
                            node.transform.position = transform.position;
                            node.GetComponent<sea>().initDamage(poolIndex, 1, 0.5f, 8, mg);
                            tip.GetComponent<Text>().text = "敌人减速！";
                            break;
                        }
                    case 2:
                        {
                            int poolIndex = mg.tools.getAObjectFromPool(mg.seaPool, mg.seaUsed, "constantCircle", mg.seaFather);
                            GameObject node = mg.seaPool[poolIndex];
                            node.transform.position = transform.position;
                            node.GetComponent<sea>().initDamage(poolIndex, 2, 0.3f, 8, mg);
                            tip.GetComponent<Text>().text = "敌人破甲！";
                            break;
                        }
                    case 3:
                        {
                            // Four balls scattered around the gift; offsets are scaled by
                            // Screen.width / 720 so the spread keeps its look on other screen
                            // widths. X and y range -50..49 before scaling.
                            for (int i = 0; i < 4; i++)
                            {
                                int poolIndex = mg.tools.getAObjectFromPool(mg.ballPool, mg.ballUsed, "coverBall", mg.bulletFather);
                                GameObject node = mg.ballPool[poolIndex];
                                node.transform.position = new Vector2(
                                    transform.position.x + (-50 + Random.Range(0, 100)) * Screen.width / 720,
                                    transform.position.y + (-50 + Random.Range(0, 100)) * Screen.width / 720
                                    );
                                node.GetComponent<coverBall>().activeBall(poolIndex, mg, 1, 5);
                            }
                            tip.GetComponent<Text>().text = "回复能量！";
                            break;
                        }
                    case 4:    //群体伤害
                        {
                            int poolIndex = mg.tools.getAObjectFromPool(mg.circlePool, mg.circlePoolUsed, "damageCircle", mg.bulletFather);
                            GameObject node = mg.circlePool[poolIndex];
                            node.transform.position = transform.position;
                            // The damage circle's damage is twice the current attack returned by
                            // mg.getAttack().
                            node.GetComponent<damageCircle>().activeBullet(poolIndex, mg, 2 * mg.getAttack(), 0f, 3f, 0.2f, true, 2, false);
                            tip.GetComponent<Text>().text = "群体伤害！";
                            break;
                        }
                }
            }
        }
    }
}
