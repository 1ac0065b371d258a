/*
 * Drives one projectile or hit area: activeBullet sets it up from the integer codes in player,
 * Update moves it along angle, changes its damage ratio and counts down its lifetime, and
 * OnTriggerEnter2D applies hits to enemies, pickups, the player or walls. A code at or below -100
 * makes the bullet hostile to the player; otherwise it belongs to the player. Pooled bullets go
 * back through mg.tools.recycleAObject with their index into mg.bulletPool or mg.enemyBulletPool,
 * while melee and holy-sword bullets are destroyed on some exits. activeState gates both Update
 * and collisions, so a bullet does nothing until activeBullet runs.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class bullet : MonoBehaviour
{
    public int index;
    public float angle;
    public mainGame mg;
    public UnityEngine.UI.Image imageNode;
    float scaleOri;
    public bool activeState;
    public bool isSelf = true;
    public List<int> player;
    public int damageBase;
    public float lifeTime;
    /// <summary>
    /// Speed in units per second at a 720-pixel-wide reference; Update multiplies it by
    /// Screen.width / 720.
    /// </summary>
    public int bulletFlySpeed = 1000;
    public int scaleTime = 1;
    public int fakeDamage;
    /// <summary>
    /// Extra damage fraction for normal hits: damage is damageBase * (1 + damageChangeRatio), so
    /// 0.5 turns 10 into 15.
    /// </summary>
    public float damageChangeRatio;
    public float baseRatio;
    public float flyTime;
    public void activeBullet(int _index, mainGame m, float _angle,List<int> _player,int _fakeDamage=0)
    {
        index = _index;
        mg = m;
        angle = _angle;
        activeState = true;
        player = _player;
        fakeDamage = _fakeDamage;
        // Starts at zero speed; only codes 0 or -2, or a hostile bullet, get the 1000 speed below,
        // so a list holding only shield or melee codes stays where it was placed.
        bulletFlySpeed = 0;
        flyTime = 0;
        damageChangeRatio = mg.bulletDamageStartRatio;
        isSelf = true;
        // One code at or below -100 anywhere in the list makes the whole bullet hostile, e.g. {0,
        // -101} gives isSelf false.
        for(int i = 0; i < player.Count; i++)
        {
            if (player[i] <= -100) isSelf = false;
        }
        if (player.Contains(0) || player.Contains(-2)||(!isSelf))
        {
            bulletFlySpeed = 1000;

        }
        lifeTime = -1;
        transform.localScale = new Vector2(1, 1);
        // With fakeDamage set, damageBase is not refreshed, and enemy hits use fakeDamage instead.
        if (fakeDamage == 0)
        {
            damageBase = mg.getAttack();
        }
        baseRatio = 0;
        if(player.Contains(-1))//护盾
        {

            lifeTime = 0.7f;

            // The shield resets alpha because fadeShield tweens it to 0, then grows from scale 0
            // to 4 over 0.2 s.
            transform.GetComponent<CanvasGroup>().alpha = 1;
            transform.localScale = new Vector2(0, 0);
            lifeTime = 0;
            gameObject.SetActive(true);
            transform.DOScale(new Vector2(4, 4), 0.2f);
            StartCoroutine(fadeShield());
        }
        if (player.Contains(-3))//近战
        {
            lifeTime = 0.3f;
        }
    }
    /// <summary>
    /// Waits for the 0.2 s grow, starts a 0.5 s fade and clears activeState at once, so the shield
    /// stops hitting while it is still fading and is not recycled here.
    /// </summary>
    IEnumerator fadeShield()
    {
        yield return new WaitForSeconds(0.2f);
        transform.GetComponent<CanvasGroup>().DOFade(0, 0.5f);
        activeState = false;
    }
    void Update()
    {
        if (!activeState) return;
        if (!mg.fightState) return;
        if(bulletFlySpeed != 0)
        {
            flyTime += Time.deltaTime;
            // The negated angle and the subtracted sine cancel, so angle is in ordinary degrees:
            // angle 90 gives cos 0 and moves the bullet up by speed * deltaTime * Screen.width /
            // 720.
            transform.position = new Vector2(
                                          
                                            transform.position.x + Time.deltaTime * bulletFlySpeed
                                                * Screen.width / 720f * Mathf.Cos(-angle / 180 * Mathf.PI), transform.position.y - Time.deltaTime * bulletFlySpeed
                                                        * Screen.width / 720f * Mathf.Sin(-angle / 180 * Mathf.PI));
        }
        
        // Each second the ratio changes by bulletDamageAddRatio minus bulletDamageMinRatio,
        // clamped at 0; e.g. start 0.2, add 0.1 and min 0.3 reach 0 after 1 s.
        if (player.Contains(0))
        {
            damageChangeRatio += mg.bulletDamageAddRatio * Time.deltaTime;
            damageChangeRatio -= mg.bulletDamageMinRatio * Time.deltaTime;
            if (damageChangeRatio < 0)
            {
                damageChangeRatio = 0;
            }
        }
        // A lifeTime of 0 or less means no timeout; only positive values count down, such as the
        // 0.3 s for melee.
        if (lifeTime > 0)
        {
            lifeTime -= Time.deltaTime;
            if(lifeTime <= 0)
            {
                if (player.Contains(-3))//近战
                {
                    Destroy(gameObject);
                }
                else
                {
                    mg.tools.recycleAObject(index, mg.bulletPool, mg.bulletPoolUsed);
                }
                activeState = false;
            }
        }
    }
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (!activeState) return;
        if (!mg.fightState) return;
        // The hit sound plays on any enemy contact, even when the enemy is inactive and takes no
        // damage.
        if (other.tag == "enemy"&&isSelf)
        {
            mg.tools.playAudio("magicDamage", false, 1f);
            if(other.GetComponent<enemy>().activeState == true)
            {
                // fakeDamage only lands through the -2, -3 or -1 codes below; with other codes and
                // a positive fakeDamage the enemy takes no damage.
                if (fakeDamage > 0)
                {
                    if (player.Contains(-2) && other.GetComponent<enemy>().weapon != -1)//圣剑
                    {
                        other.GetComponent<enemy>().changeBlood(0, fakeDamage,1);
                        mg.tools.recycleAObject(index, mg.bulletPool, mg.bulletPoolUsed);
                    }
                    if (player.Contains(-3)|| player.Contains(-1))//近战,盾冲
                    {
                        other.GetComponent<enemy>().changeBlood(0, fakeDamage,1);
                    }
                }
                else
                {
                    // E.g. damageBase 10 and ratio 0.25 give (int)12.5 = 12.
                    other.GetComponent<enemy>().changeBlood(0, (int)(damageBase * (1 + damageChangeRatio)),0);
                }
                
                // Code 0 bullets end on their first enemy hit; other bullets keep going and can
                // hit again.
                if (player.Contains(0))//远程连发
                {
                    mg.tools.recycleAObject(index, mg.bulletPool, mg.bulletPoolUsed);
                    activeState = false;
                }
            }
            
        }
        if (other.tag == "enemyGift" && isSelf&& index!=-1)
        {
            if (other.GetComponent<enemyGift>().activeState == true)
            {
                other.GetComponent<enemyGift>().changeBlood(0, 1);
                mg.tools.recycleAObject(index, mg.bulletPool, mg.bulletPoolUsed);
                activeState = false;
            }
        }
        // A hostile bullet that reaches the player removes 1 life, or 2 with code -101, then goes
        // back to the enemy pool.
        if (other.tag == "self" && !isSelf)
        {
            mg.tools.playAudio("damage", false, 1f);
            if (player.Contains(-101))//双倍伤害
            {
                mg.changeLife(0, 2);
            }
            else
            {
                mg.changeLife(0, 1);
            }
            mg.tools.recycleAObject(index, mg.enemyBulletPool, mg.enemyBulletPoolUsed);
            activeState = false;
        }
        // Walls end player bullets except melee ones, and end every hostile bullet, which can
        // first spawn a damageCircle when it has code -104.
        if(other.tag == "wall")
        {
            if (isSelf)
            {
                if (player.Contains(-2))//圣剑
                {
                    Destroy(gameObject);
                }
                else if (!player.Contains(-3))
                {
                    mg.tools.recycleAObject(index, mg.bulletPool, mg.bulletPoolUsed);
                    activeState = false;
                }
            }
            else
            {
                if (player.Contains(-104))//墙爆炸
                {
                    mg.tools.playAudio("boom", false, 1f);
                    int bCircle = mg.tools.getAObjectFromPool(mg.circlePool, mg.circlePoolUsed, "damageCircle", mg.bulletFather);
                    GameObject circle = mg.circlePool[bCircle];
                    circle.transform.position = transform.position;
                    // The circle deals 1 damage with no knockback, grows to 1.2 over 0.2 s and is
                    // hostile (isSelf false), so it can hurt the player.
                    circle.GetComponent<damageCircle>().activeBullet(bCircle, mg, 1,0, 1.2f, 0.2f, false, 0);
                }
                mg.tools.recycleAObject(index, mg.enemyBulletPool, mg.enemyBulletPoolUsed);
                activeState = false;
            }
            
        }
        // A hostile bullet that crosses the outer wall calls mg.changeBlood(0, 1), or (0, 2) with
        // code -101; code -105 also calls changeBlood(2, 0).
        if (other.tag == "outWall"&& !isSelf)
        {
            if (player.Contains(-101))//双倍伤害
            {
                mg.changeBlood(0, 2);
            }
            else
            {
                mg.changeBlood(0, 1);
            }
            if (player.Contains(-105))//血
            {
                mg.changeBlood(2, 0);
            }
            mg.tools.recycleAObject(index, mg.enemyBulletPool, mg.enemyBulletPoolUsed);
            activeState = false;
        }
        
    }
}
