using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Splits a skill button press into a tap and a long hold. A press sets touch, and Update adds up
/// the time held. After 0.4s the tip is shown and refilled every frame. On release, a long hold
/// only hides the tip, while a tap runs useSkill for a slot, shinlatense for -1, or buildOnce for
/// any other negative index.
/// </summary>
public class showSkillTips : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public mainGame mg;
    public int index;
    public float touchCount;
    public bool touch;

    // Update is called once per frame
    void Update()
    {
        if (touch)
        {
            touchCount += Time.deltaTime;

            if (touchCount >= 0.4f)
            {
                mg.skillTipsNode.SetActive(true);

                if (index >= 0)
                {
                    // The placeholders {0} and {up0} take skillData[0] and skillData[1], and {1}
                    // and {up1} take those values times 100: 0.25 gives "0.25" and "25".
                    mg.skillTipsText.text = mg.tools.getLocalString("weaponSkill" + mg.playerArray[index].ToString(), new string[]{
                        "{0}",
                    "{1}",
                    "{up0}",
                    "{up1}"}, new string[]{
                        mg.tools.playerConfig[mg.playerArray[index]].skillData[0].ToString(),
                    (mg.tools.playerConfig[mg.playerArray[index]].skillData[0]*100).ToString(),
                        mg.tools.playerConfig[mg.playerArray[index]].skillData[1].ToString(),
                        (mg.tools.playerConfig[mg.playerArray[index]].skillData[1]*100).ToString(),});
                }
                else if (index == -1)
                {
                    mg.skillTipsText.text = "辛辣填塞：可以瞬间将附近敌人弹飞，冷却时间10秒";
                }
                else
                {
                    mg.skillTipsText.text = "硬质化咒：使墙无敌3秒，冷却时间10秒";
                }
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (index >= 0)
        {
            // A weapon slot holding -1 never sets touch, so it never shows a tip.
            if (mg.playerArray[index] != -1)
            {
                touch = true;
            }
        }
        else
        {
            touch = true;
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // A hold long enough to show the tip only hides it and triggers nothing.
        if (touchCount > 0.4f)
        {
            mg.skillTipsNode.SetActive(false);
        }
        else
        {
            if (index >= 0)
            {
                mg.useSkill(index);
            }
            else if (index == -1)
            {
                mg.shinlatense();
            }
            else
            {
                mg.buildOnce();
            }
        }

        // Both are reset on every release so that the next press starts timing from zero.
        touch = false;
        touchCount = 0;
    }
}
