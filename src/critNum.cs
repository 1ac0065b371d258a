/*
 * Shows a pooled critical-hit text that rises 80 units over 1 s, fades out during the second half
 * and then goes back to critTextPool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
public class critNum : MonoBehaviour
{
    public int index;
    public mainGame mg;
    public Text num;
    public void activeCritNum(int _index, mainGame m,string _num)
    {
        index = _index;
        mg = m;
        GetComponent<CanvasGroup>().alpha = 1;
        // Resets alpha and stops any fade left from a previous use, so the reused text starts
        // fully visible.
        GetComponent<CanvasGroup>().DOKill();
        num.text = _num;
        transform.DOLocalMoveY(GetComponent<RectTransform>().anchoredPosition.y + 80, 1f);
        StartCoroutine(fadeAndRecycle());
    }
    IEnumerator fadeAndRecycle()
    {
        yield return new WaitForSeconds(0.5f);
        GetComponent<CanvasGroup>().DOFade(0, 0.5f);
        yield return new WaitForSeconds(0.5f);
        mg.tools.recycleAObject(index, mg.critTextPool, mg.critTextUsed);
    }
}
