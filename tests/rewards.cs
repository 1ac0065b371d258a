/*
 * Tests the end of a wave and the screens around the fight: reward cards and their prices, element
 * bonuses, saving on continue, element tips, the screen listing every buff with its filters, and
 * pausing or quitting. rewardScreen reorders the shuffled card pool so the three offered cards are
 * known, then clears the wave through scene's helpers.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class rewards : scene
{
    /// <summary>
    /// A card shows its "price" text while that child is active, and its "priceDes" text otherwise.
    /// </summary>
    string price(int card)
    {
        Transform node = mg.buffNode[card].transform;
        return node.Find("price").gameObject.activeSelf ? node.Find("price").GetComponent<Text>().text : node.Find("priceDes").GetComponent<Text>().text;
    }

    // The wave's end with three known cards: attack (fire), attack speed (water) and rebound (wind).
    void rewardScreen()
    {
        fight();
        for (int i = 0; i < 3; i++)
        {
            // Finds the card with id 0, 2 or 5 and element i, then moves it to index i, so the
            // offer begins with these three.
            int[] card = mg.buffAllPool.Find(b => b[0] == new[] { 0, 2, 5 }[i] && b[1] == i);
            mg.buffAllPool.Remove(card);
            mg.buffAllPool.Insert(i, card);
        }
        clearWave();
    }

    [Fact]
    public void waveEndAndRewards()
    {
        rewardScreen();
        // Clearing the first wave leaves 5 coins.
        Assert.Equal(5, mg.coinNum);
        Assert.True(mg.rewardNode.activeSelf);
        Assert.Equal(new[] { "免费", "免费", "免费" }, new[] { price(0), price(1), price(2) });
        Assert.Equal(tools.getLocalString("buffName0"), mg.buffNode[0].transform.Find("name").GetComponent<Text>().text);

        tap(mg.buffNode[0]);
        // The attack card raises attack from 10 to 12 and colours the first fire mark red.
        Assert.Equal(12, mg.getAttack());
        Assert.Equal(new Color(233f / 255, 0, 0), mg.colorArray[0].Find("1/1").GetComponent<Image>().color);
        // After one pick the other cards cost 10. With 5 coins the next pick is refused.
        Assert.Equal(new[] { "已选择", "10", "10" }, new[] { price(0), price(1), price(2) });
        tap(mg.buffNode[1]);
        Assert.Equal("金币不足！", smallTip());
        Assert.Single(mg.buffNow);
        // 5 + 20 = 25 coins. The card costs 10, leaving 15, and the last card's price rises to 15.
        mg.changeCoin(1, 20);
        tap(mg.buffNode[1]);
        Assert.Equal(15, mg.coinNum);
        Assert.Equal("15", price(2));
        tap(mg.buffNode[2]);
        Assert.Equal(0, mg.coinNum);
        Assert.Equal(3, mg.buffNow.Count);

        // Four, eight and twelve of one element bring their bonuses.
        float[] before = { mg.attackRatio, mg.critRatio, mg.critDamageRatio };
        // Fire cards with no id are added until twelve fire cards are held.
        while (mg.elementBuffNum[0] < 12)
        {
            mg.getABuff(-1, 0, -2);
        }
        // The three tiers together add 0.2 to attack, 0.3 to crit and 2 to crit damage.
        Assert.Equal(new[] { before[0] + 0.2f, before[1] + 0.3f, before[2] + 2f }, new[] { mg.attackRatio, mg.critRatio, mg.critDamageRatio });

        // Continue saves the run and starts the next wave.
        mg.nextWave(true);
        Assert.True(sg.haveSaveData);
        // The save holds the finished wave, 1, while the run moves on to wave 2.
        Assert.Equal(1, ES3.Load<int>("waveNum"));
        Assert.Equal(2, mg.waveNum);
        Assert.False(mg.rewardNode.activeSelf);
        Assert.True(mg.waveMessageNode.activeSelf);
    }

    [Fact]
    public void elementTips()
    {
        fight();
        showColorTips water = mg.colorArray[1].GetComponent<showColorTips>();
        water.mg = mg;
        water.color = 1;
        water.OnPointerDown(new PointerEventData());
        Assert.True(mg.colorTipsNode.activeSelf);
        Assert.StartsWith("水元素增益", mg.colorTipsText.text);
        // The water tip is placed at (0, -200).
        Assert.Equal(new Vector2(0, -200), mg.colorTipsNode.GetComponent<RectTransform>().anchoredPosition);
        water.OnPointerUp(new PointerEventData());
        Assert.False(mg.colorTipsNode.activeSelf);
    }

    [Fact]
    public void allBuffsScreen()
    {
        fight();
        mg.getABuff(0, 0, -2);
        mg.getABuff(2, 1, -2);
        mg.getABuff(5, 1, -2);
        mg.showAllBuff();
        Assert.Equal(0, Time.timeScale);
        Assert.True(mg.allBuffNode.activeSelf);
        // The three buffs taken show, and filter 0 (every buff) is the current one, so its button
        // is disabled.
        Assert.Equal(3, mg.buffItemNode.Count(b => b.activeSelf));
        Assert.False(mg.screenButton[0].interactable);

        // Filter 2 keeps the two cards taken with element 1 and drops the element-0 card.
        mg.screenBuff(2);
        string[] shown = mg.buffItemNode.Where(b => b.activeSelf).Select(b => b.transform.Find("name").GetComponent<Text>().text).ToArray();
        Assert.Equal(new[] { tools.getLocalString("buffName2"), tools.getLocalString("buffName5") }, shown);
        Assert.False(mg.screenButton[2].interactable);
        Assert.True(mg.screenButton[0].interactable);

        mg.closeAllBuff();
        Assert.False(mg.allBuffNode.activeSelf);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void pauseAndQuit()
    {
        fight();
        mg.pauseGame();
        // The pause dialog is made as a child of the run.
        GameObject dialog = mg.transform.Find("ask(Clone)").gameObject;
        Assert.Equal("确定退出游戏吗？", dialog.transform.Find("des").GetComponent<Text>().text);
        Assert.Equal(0, Time.timeScale);
        answer(dialog, "no");
        run(0.1f);
        // Saying no removes the dialog within 0.1 s and play resumes.
        Assert.False(dialog);
        Assert.Equal(1, Time.timeScale);
        Assert.True(mg.fightState);

        mg.pauseGame();
        answer(mg.transform.Find("ask(Clone)").gameObject, "yes");
        Assert.False(mg.fightState);
        // The run is kept in a local before the frames run, so the check below sees whether that
        // object was destroyed.
        mainGame quit = mg;
        run(1.6f);
        Assert.False(quit);
        Assert.True(sg.gameObject.activeSelf);
        Assert.True(sg.bgm.isPlaying);
    }
}
