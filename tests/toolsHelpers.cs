using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class toolsHelpers : scene
{
    [Fact]
    public void helpersTheCallersUse()
    {
        start();

        // changeString: each key replaced; a key that is not there leaves the text as it is.
        Assert.Equal("攻击力+20%", tools.changeString("攻击力+{1}", new[] { "{0}", "{1}" }, new[] { "0.2", "20%" }));
        Assert.Equal("a5b", tools.changeString("a{x}b", new[] { "{x}" }, new[] { "5" }));

        // RandomSortList: a new list of the same items; the input stays as it was.
        List<int> ordered = Enumerable.Range(0, 60).ToList();
        List<int> shuffled = tools.RandomSortList(ordered);
        Assert.Equal(Enumerable.Range(0, 60), ordered);
        Assert.Equal(ordered, shuffled.OrderBy(i => i));
        Assert.NotEqual(ordered, shuffled);

        // MyRandom: distinct picks; null when more are asked for than there are.
        int[] picks = tools.MyRandom(new[] { 10, 11, 12, 13, 14 }, 3);
        Assert.Equal(3, picks.Distinct().Count());
        Assert.All(picks, p => Assert.InRange(p, 10, 14));
        Assert.Null(tools.MyRandom(new[] { 1, 2 }, 3));

        // getIndex: the first index, -1 when absent.
        Assert.Equal(1, tools.getIndex(7, new[] { 5, 7, 7 }));
        Assert.Equal(-1, tools.getIndex(9, new[] { 5, 7 }));

        // CopyOjbect: a deep copy of a playerMeta.
        playerMeta copy = (playerMeta)tools.CopyOjbect(tools.playerConfig[4]);
        Assert.Equal(tools.playerConfig[4].skillData, copy.skillData);
        copy.skillData[0] = 99;
        Assert.NotEqual(99, tools.playerConfig[4].skillData[0]);
        // A list is copied with its items.
        List<int[]> pool = new List<int[]> { new[] { 3, 1 } };
        List<int[]> poolCopy = (List<int[]>)tools.CopyOjbect(pool);
        Assert.Equal(pool, poolCopy);
        poolCopy[0][0] = 9;
        Assert.Equal(3, pool[0][0]);

        // InSameWeek: Monday 00:00 to Sunday 23:59:59, whatever baseTime's clock time; a Sunday belongs to the week before it.
        DateTime wednesday = new DateTime(2026, 12, 9, 15, 0, 0);
        Assert.True(Tools.InSameWeek(wednesday, new DateTime(2026, 12, 7, 9, 0, 0)));
        Assert.True(Tools.InSameWeek(wednesday, new DateTime(2026, 12, 13, 22, 0, 0)));
        Assert.False(Tools.InSameWeek(wednesday, new DateTime(2026, 12, 14)));
        Assert.False(Tools.InSameWeek(wednesday, new DateTime(2026, 12, 6, 12, 0, 0)));
        DateTime sunday = new DateTime(2026, 12, 13, 21, 0, 0);
        Assert.True(Tools.InSameWeek(sunday, new DateTime(2026, 12, 7)));
        Assert.False(Tools.InSameWeek(sunday, new DateTime(2026, 12, 14, 8, 0, 0)));
    }
}
