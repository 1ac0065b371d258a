/*
 * Deals area damage or stun for a single physics step. initDamage sets the values and activates
 * the collider, which hits every enemy overlapping it before the next FixedUpdate, then
 * deactivates it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class allDamage : MonoBehaviour
{
    public mainGame mg;
    public float damage;
    public int type;//0为伤害1为眩晕
    public int damageType;
    /// <summary>
    /// 生成伤害
    /// </summary>
    /// <param name="_type">0伤害/1眩晕</param>
    /// <param name="_damage">伤害值</param>
    public void initDamage(int _type, float _damage, mainGame m,int _damageType)
    {
        type = _type;
        damage = _damage;
        damageType = _damageType;
        mg = m;
        gameObject.SetActive(true);
        StartCoroutine(wait());
    }
    IEnumerator wait()
    {
        // Waiting one FixedUpdate gives the physics step a chance to report trigger entries before
        // the object turns itself off again.
        yield return new WaitForFixedUpdate();
        gameObject.SetActive(false);
    }
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "enemy"&&mg.fightState)
        {
            if (type == 0)
            {
                // The float damage is truncated to an int, so 3.9 deals 3.
                other.GetComponent<enemy>().changeBlood(0, (int)damage,damageType);
            }
            else if(type==1)
            { 
                // For a stun, the damage value is added on top of the enemy's remaining dizzy
                // time.
                other.GetComponent<enemy>().dizzyTime += damage;
            }
        }
    }
}
