/*
 * Tests that ActionMap matches keys by string equality, that a range group model reports exactly
 * the indexes an expand opened, and that a group info collection removes an item before it raises
 * Changed. Keys are made with new string from a char array, so they are equal in value but
 * separate string objects.
 */
using System.Collections.Generic;
using FarPoint.Win.Spread;
using Xunit;

/// <summary>An action map's bindings by equal keys, and the indexes a group expand reports.</summary>
public class ActionMapAndGroupTests
{
    /// <summary>
    /// An Action that does nothing, used only as a distinct value to bind.
    /// </summary>
    private class NoAction : Action
    {
        public override void PerformAction(object sender)
        {
        }
    }

    [Fact]
    public void AnEqualKeyReplacesAndRemovesTheSameBinding()
    {
        var map = new ActionMap();
        var first = new NoAction();
        var second = new NoAction();
        map.Put("MoveToNextRow", first);
        map.Put(new string("MoveToNextRow".ToCharArray()), second);

        Assert.Equal(1, map.Size);
        Assert.Same(second, map.Get("MoveToNextRow"));

        map.Remove(new string("MoveToNextRow".ToCharArray()));
        Assert.Equal(0, map.Size);
        Assert.Null(map.Get("MoveToNextRow"));
    }

    [Fact]
    public void ExpandingAGroupReportsEachOfItsIndexesThatOpened()
    {
        var model = new DefaultRangeGroupModel();
        // A group of three starting at index 5 covers 5, 6 and 7; it is collapsed first, as the
        // check below confirms, so expanding it again opens all three.
        model.AddGroup(5, 3, true);
        ((IRangeGroupModel)model).Expands(5, 3, true, false);
        Assert.Equal(GroupState.Collapsed, model.GetRangeGroupInfo(1, true)[0].State);

        var reported = new List<int[]>();
        model.Changed += (sender, e) =>
        {
            if (e.ChangedIndexes != null)
                reported.Add(e.ChangedIndexes);
        };
        // Only events that carry ChangedIndexes are recorded, and the single report must list 5, 6
        // and 7.
        model.Expands(3, 5, true, true);

        Assert.Single(reported);
        Assert.Equal(new[] { 5, 6, 7 }, reported[0]);
    }

    [Fact]
    public void ARemovedGroupLevelIsGoneWhenItsChangeIsReported()
    {
        var infos = new GroupInfoCollection();
        var first = new GroupInfo();
        infos.Add(first);
        infos.Add(new GroupInfo());

        int count = -1;
        bool stillThere = true;
        infos.Changed += (sender, e) =>
        {
            count = infos.Count;
            stillThere = infos.Contains(first);
        };
        // The handler records Count and Contains at event time, so they read 1 and false only if
        // the item is already gone when Changed fires.
        infos.RemoveAt(0);

        Assert.Equal(1, count);
        Assert.False(stillThere);
    }
}
