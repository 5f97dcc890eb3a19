using System;
using System.Drawing;
using FarPoint.Win.Spread;
using Xunit;

/// <summary>The grid's custom icon list: removing an icon and reading the list back from XML.</summary>
public class CustomIconContainerTests
{
    // The list is made by the grid control (RalraNo.CustomIconContainer), which refuses without a licence.
    private static CustomIconContainer NewContainer()
    {
        return (CustomIconContainer)Activator.CreateInstance(typeof(CustomIconContainer), true);
    }

    [Fact]
    public void AnIconRemovedByIndexCanBeAddedAgain()
    {
        var icons = NewContainer();
        icons.AddIcon("up", SystemIcons.Application);
        icons.AddIcon("down", SystemIcons.Error);

        Assert.True(icons.RemoveIcon(0));
        Assert.Equal(-1, icons.GetIndex("up"));
        Assert.Equal(0, icons.GetIndex("down"));
        Assert.Equal(1, icons.AddIcon("up", SystemIcons.Application));
        Assert.Equal(1, icons.GetIndex("up"));
    }

    [Fact]
    public void TheListReadsBackFromItsXml()
    {
        var icons = NewContainer();
        icons.AddIcon("up", SystemIcons.Application);
        icons.AddIcon("down", SystemIcons.Error);

        string xml = Serializer.GetObjectXml(icons, "root");
        var opened = (CustomIconContainer)Serializer.LoadObjectXml(typeof(CustomIconContainer), xml, "root");

        Assert.Equal(2, opened.Count);
        Assert.Equal("up", opened.GetName(0));
        Assert.Equal("down", opened.GetName(1));
        Assert.Equal(1, opened.GetIndex("down"));
        Assert.NotNull(opened["down"]);
    }
}
