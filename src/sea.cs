/*
 * Runs a timed area effect on enemies that enter it. initDamage starts the effect, or only adds
 * time if it is still running. Update counts the lifetime down, then hides the object or hands it
 * back to mg.tools' pool, and fades the overlay image in and out. Types 0 and 3 switch their
 * collider on briefly at intervals so that the enemies inside take damage again. For the other
 * types, OnTriggerEnter2D changes an enemy's slow or armor ratio and OnTriggerExit2D takes the
 * same amount back off.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class sea : MonoBehaviour
{
    //类型，0是群体灼烧区，1是减速区，2是减少护甲区 3是黑夜恢复自身
    //唯一ID, type 类型, data 数据, time 时间, mainGame类
    public int index;
    public int type;
    public mainGame mg;
    public float data;
    public float timeCount;
    public Image[] image;

    public float damageCount = 1;

    public void initDamage(int _index,int _type, float _data, float _time,mainGame m)//伤害信号初始化,传递属性
    {
        // A call while time remains only adds to the timer and keeps the earlier type and data: 2s
        // left plus _time 3 gives 5s.
        if (timeCount > 0)
        {
            timeCount += _time;
            return;
        }

        index = _index;
        type = _type;
        data = _data;
        mg = m;
        timeCount = _time;

        // Starting at 1 means a type 0 zone pulses on its very first Update.
        damageCount = 1;

        gameObject.SetActive(true);

        // Every overlay is reset to alpha 0.4 and hidden, then only image[type] is shown, so image
        // needs an entry for each type that reaches here.
        if (type != 3)
        {
            for (int i = 0; i < image.Length; i++)
            {
                image[i].color = new Color(1, 1, 1, 0.4f);
                image[i].gameObject.SetActive(false);
            }

            image[type].gameObject.SetActive(true);
        }
        side = -1;
    }
    private int side = -1;
    // Update is called once per frame
    void Update()
    {
        // A timeCount of exactly -1 never counts down; the object is destroyed once the fight has
        // ended and buffController is active.
        if (timeCount == -1)
        {
            if (!mg.fightState && mg.buffController.activeInHierarchy)
            {
                Destroy(gameObject);
            }
        }
        else
        {
            timeCount -= Time.deltaTime;
            if (timeCount <= 0)
            {
                // Index -1 means the object is not pooled, so it is just hidden.
                if (index == -1)
                {
                    gameObject.SetActive(false);
                }
                else
                {
                    mg.tools.recycleAObject(index, mg.seaPool, mg.seaUsed);
                }

            }
        }

        damageCount += Time.deltaTime;

        if (damageCount >= 1 && type == 0)
        {
            damageCount = 0;

            // The enemies inside only take damage when the collider is re-enabled; endPulse
            // switches it off again after one physics step.
            GetComponent<Collider2D>().enabled = true;
            StartCoroutine(endPulse());
        }

        if(type == 3 && damageCount >= 0.2f)
        {
            damageCount = 0;

            // Type 3 pulses every 0.2s; it turns solid black for 0.1s and is then cleared by
            // endBlackPulse.
            GetComponent<Collider2D>().enabled = true;
            GetComponent<Image>().color = new Color(0, 0, 0, 1);
            StartCoroutine(endBlackPulse());
        }

        if(type != 3)
        {
            if (image[type].color.a >= 0.4f)
            {
                side = -1;
            }

            if (image[type].color.a <= 0)
            {
                side = 1;
            }
            // The alpha moves by 0.5 per second between 0 and 0.4, so each fade takes about 0.8s.
            image[type].color = new Color(1, 1, 1, image[type].color.a + side * 0.5f * Time.deltaTime);
        }
    }

    IEnumerator endPulse()
    {
        yield return new WaitForFixedUpdate();
        GetComponent<Collider2D>().enabled = false;
    }
    IEnumerator endBlackPulse()
    {
        yield return new WaitForSeconds(0.1f);
        
            GetComponent<Collider2D>().enabled = false;
            GetComponent<Image>().color = new Color(0, 0, 0, 0);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "enemy"&&mg.fightState)
        {

            if (type == 0 || type == 3)
            {
                // data is cut to an int, so 12.7 deals 12.
                other.GetComponent<enemy>().changeBlood(0, (int)data, 1);
            }
            else if(type == 1 || type == 4)
            {
                other.GetComponent<enemy>().iceSeaRatio -= data;
            }
            else if(type == 2 || type == 5)
            {
                other.GetComponent<enemy>().armorSeaRatio += data;
            }
            



        }
    }
    private void OnTriggerExit2D(Collider2D other)
    {
        if(other.tag == "enemy" && mg.fightState)
        {
            if(type == 1 || type == 4)
            {
                // This subtracts the same data that was added on entry, so an enemy's ratio
                // returns to its earlier value.
                other.GetComponent<enemy>().iceSeaRatio += data;
            }
            else if(type == 2 || type == 5)
            {
                other.GetComponent<enemy>().armorSeaRatio -= data;
            }
        }
    }
}
