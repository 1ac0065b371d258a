/*
 * Once activeBall has run, the ball homes in on mg.playerNode at 1000 units per second. Type 0
 * uses the blood sprite and is collected by selfArmor, and type 1 uses the bolt sprite and is
 * collected by self. Collection passes num to mg.changeBlood(1, num) or mg.changeEnergy(1, num),
 * and an enemy with weapon 6 removes a ball it touches; each of these exits recycles the ball into
 * ballPool.
 */
using UnityEngine;
using DG.Tweening;
public class coverBall : MonoBehaviour
{
    public int index;
    public mainGame mg;
    public int type;
    public int num;
    GameObject target;
    public bool activeState;
    public void activeBall(int _index, mainGame m, int _type, int _num)
    {
        index = _index;
        mg = m;
        // Stops leftover tweens from an earlier use of this pooled object before it is reused.
        transform.DOKill();

        type = _type;
        num = _num;
        switch (type)
        {
            case 0:
                GetComponent<UnityEngine.UI.Image>().sprite = mg.tools.uiImage.GetSprite("bloodBall");

                break;
            case 1:
                GetComponent<UnityEngine.UI.Image>().sprite = mg.tools.uiImage.GetSprite("bottled-bolt");
                break;
        }
        target = mg.playerNode;
        activeState = true;
    }
    void Update()
    {
        if (activeState)
        {
            // Direction is computed again each frame from the live player position, so the ball
            // follows a moving player; unlike bullets, its speed is not scaled by screen width.
            float att = Mathf.Atan2(mg.playerNode.transform.position.y - transform.position.y,
                                        mg.playerNode.transform.position.x - transform.position.x);
            transform.position = new Vector2(
                transform.position.x + 1000 * Time.deltaTime * Mathf.Cos(att),
                transform.position.y + 1000 * Time.deltaTime * Mathf.Sin(att)
               );
        }

    }
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (!activeState) return;
        if (other.tag == "self" && type == 1)
        {
            mg.changeEnergy(1, num);
            mg.tools.recycleAObject(index, mg.ballPool, mg.ballUsed);
            activeState = false;
        }
        if (other.tag == "selfArmor" && type == 0)
        {
            mg.changeBlood(1, num);
            mg.tools.recycleAObject(index, mg.ballPool, mg.ballUsed);
            activeState = false;
        }
        if (other.tag == "enemy" && other.GetComponent<enemy>().weapon == 6)//磁铁
        {
            mg.tools.recycleAObject(index, mg.ballPool, mg.ballUsed);
            activeState = false;
        }
    }
}
