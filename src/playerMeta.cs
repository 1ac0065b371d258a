using UnityEngine;

/// <summary>
/// Weapon slot data; skillData[0] and [1] fill the {0}/{up0} and {1}/{up1} tip placeholders.
/// </summary>
public class playerMeta
{
    public int id;//轮盘上的位置，从0开始数
    public int element;//武器元素类型
    public int attack;//基础伤害
    public float attackSpeed;//攻速
    public float[] skillData;//技能数据
}
