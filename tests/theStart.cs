/*
 * Calls start() without saving anything first, then checks the loaded tables and guide keys in
 * tools, the step-0 label, the looping music, and the first guide dialog shown with time stopped
 * and the mission button disabled.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class theStart : scene
{
    [Fact]
    public void aFreshSaveShowsTheTitleWithItsGuide()
    {
        start();
        Assert.Equal(164, tools.localConfig.Count);
        Assert.Equal(15, tools.playerConfig.Count);
        Assert.Equal(new[] { 0, 6, 7, 8, 17, 18, 100, 101, 200, 201 }, tools.guideConfig.Keys.OrderBy(k => k));
        Assert.Equal("练习层", sg.transform.Find("step").GetComponent<Text>().text);
        Assert.True(sg.bgm.isPlaying);
        Assert.True(sg.bgm.loop);
        Assert.True(tools.guideNode.activeSelf);
        Assert.Equal(tools.guideConfig[0].dialog, tools.guideTalkText.text);
        Assert.Equal(0, Time.timeScale);
        Assert.False(sg.missionButton.interactable);
    }
}
