/*
 * Shows the localized description of the enemy buff at index while a press is held, if that buff
 * exists, and hides it on release.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class showEnemyBuffTips : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public mainGame mg;
    public int index;

    public void OnPointerDown(PointerEventData eventData)
    {
        if (mg.enemyBuff.Count > index)
        {
            mg.enemyBuffTipsNode.SetActive(true);
            mg.enemyBuffTipsText.text = mg.tools.getLocalString("enemyBuffDes" + mg.enemyBuff[index].ToString(), null, null);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        mg.enemyBuffTipsNode.SetActive(false);
    }
}
