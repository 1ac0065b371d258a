/*
 * Runs the same rise, fade and recycle cycle as the crit text, but fades the Text color and
 * returns the object to damageTextPool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
public class damageNum : MonoBehaviour
{
    public int index;
    public mainGame mg;
    public Text num;
    public void activeDamageNum(int _index, mainGame m, string _num)
    {
        index = _index;
        mg = m;
        // Sets the text to opaque black each time, because fadeAndRecycle leaves its alpha at 0 on
        // the reused object.
        num.color = new Color(0,0,0, 1);
        transform.DOKill();
        num.text = _num;
        transform.DOLocalMoveY(GetComponent<RectTransform>().anchoredPosition.y + 80, 1f);
        StartCoroutine(fadeAndRecycle());
    }
    IEnumerator fadeAndRecycle()
    {
        yield return new WaitForSeconds(0.5f);
        num.DOFade(0, 0.5f);
        yield return new WaitForSeconds(0.5f);
        mg.tools.recycleAObject(index, mg.damageTextPool, mg.damageTextUsed);
    }
}
