/*
 * Shows the element bonus tip while a press is held and hides it on release. color 0, 1 and 2
 * place the tip at x -200, 0 and 200 and set its text. Any other value shows the node with its
 * last position and text.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class showColorTips : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public mainGame mg;
    public int color;


    public void OnPointerDown(PointerEventData eventData)
    {
        mg.colorTipsNode.SetActive(true);

        switch (color)
        {
            case 0:
                mg.colorTipsNode.GetComponent<RectTransform>().anchoredPosition = new Vector2(-200, -200);

                mg.colorTipsText.text = "火元素增益\n4个:攻击力+20%\n8个:暴击率+30%\n12个:暴击伤害+200%";
                break;
            case 1:
                mg.colorTipsNode.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -200);
                mg.colorTipsText.text = "水元素增益\n4个:攻击力+20%\n8个:能量回复效果+100%\n12个:技能等级+2";
                break;
            case 2:
                mg.colorTipsNode.GetComponent<RectTransform>().anchoredPosition = new Vector2(200, -200);
                mg.colorTipsText.text = "风元素增益\n4个:攻击力+20%\n8个:攻击速度+45%\n12个:普攻伤害+60%";
                break;
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        mg.colorTipsNode.SetActive(false);
    }
}
