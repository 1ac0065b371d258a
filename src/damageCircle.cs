/*
 * Acts as an expanding hit area: activeBullet scales it from 0 to _scaleEnd over _scaleTime and
 * recycles it into circlePool when that time ends, so it can only hit while growing. Player-owned
 * circles damage and knock back enemies, hostile circles reduce the player's life, and circles
 * with isShinla set remove enemy bullets they touch.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
public class damageCircle : MonoBehaviour
{
    public int index;
    public bool isSelf;
    public mainGame mg;
    public int damage;
    public int damageType;
    public float backDis;
    public bool isShinla;
    public void activeBullet(int _index, mainGame m, int _damage, float _backDis, float _scaleEnd,float _scaleTime,bool _isSelf,int _damageType, bool _isShinla = false)
    {
        index = _index;
        mg = m;
        isSelf = _isSelf;
        damage = _damage;
        damageType = _damageType;
        backDis = _backDis;
        isShinla = _isShinla;
        transform.localScale = new Vector2(0, 0);
        transform.DOScale(new Vector2(_scaleEnd, _scaleEnd), _scaleTime);
        StartCoroutine(recycleAfter(_scaleTime));


    }
    IEnumerator recycleAfter(float _scaleTime)
    {
        yield return new WaitForSeconds(_scaleTime);
        mg.tools.recycleAObject(index, mg.circlePool, mg.circlePoolUsed);
    }
    private void OnTriggerEnter2D(Collider2D other)//敌人击退
    {
        if (other.tag == "enemy" && mg.fightState && isSelf)
        {
            if (damage > 0)
            {
                other.GetComponent<enemy>().changeBlood(0, damage, damageType);
            }
            // Knockback moves the enemy up by backDis in anchored space over 0.1 s and adds 0.5 s
            // to dizzyTime, so repeated hits stack the stun.
            if (backDis > 0)
            {

                other.transform.DOLocalMove(new Vector2(other.GetComponent<RectTransform>().anchoredPosition.x
                            , other.GetComponent<RectTransform>().anchoredPosition.y + backDis), 0.1f);
                other.GetComponent<enemy>().dizzyTime += 0.5f;
            }
        }
        if (other.tag == "self" && mg.fightState && !isSelf)
        {
            if (damage > 0)
            {

                mg.changeLife(0, damage);
            }
        }
        if(other.tag == "enemyBullet" && isShinla)
        {
            // Uses the enemy bullet's own pool index to return it to enemyBulletPool.
            mg.tools.recycleAObject(other.GetComponent<bullet>().index, mg.enemyBulletPool, mg.enemyBulletPoolUsed);

        }
    }
}
