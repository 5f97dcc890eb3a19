using System.Drawing;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using Xunit;

/// <summary>Cell types copied, saved and loaded again keep their own settings.</summary>
public class CellTypeCopyAndLoadTests
{
    [Fact]
    public void AClonedCellTypeKeepsItsOwnLinksAndPictures()
    {
        var link = new HyperLinkCellType();
        link.Link = "http://a.example/";
        var linkCopy = (HyperLinkCellType)link.Clone();
        linkCopy.Link = "http://b.example/";
        Assert.Equal("http://a.example/", link.Link);

        var check = new CheckBoxCellType();
        var image = new Bitmap(4, 4);
        check.Picture.True = image;
        var checkCopy = (CheckBoxCellType)check.Clone();
        checkCopy.Picture.True = new Bitmap(2, 2);
        Assert.Same(image, check.Picture.True);
    }

    [Fact]
    public void APercentCopyShowsItsCustomSign()
    {
        var percent = new PercentCellType();
        percent.PercentSign = "pct";
        Assert.Contains("pct", new PercentCellType(percent).Format(0.5));
    }

    [Fact]
    public void ADateCellReadsTheSettingsSavedAfterItsMonthNames()
    {
        var date = new DateTimeCellType();
        date.MonthNames = new[] { "M1", "M2", "M3", "M4", "M5", "M6", "M7", "M8", "M9", "M10", "M11", "M12", "" };
        date.SimpleEdit = true;
        string xml = Serializer.GetObjectXml(date, "CellType");

        var loaded = new DateTimeCellType();
        Assert.True(Serializer.SetObjectXml(loaded, xml, "CellType"));
        Assert.Equal("M12", loaded.MonthNames[11]);
        Assert.True(loaded.SimpleEdit);
    }

    [Fact]
    public void AHyperLinkWithoutLinkAreasIsSaved()
    {
        var link = new HyperLinkCellType();
        link.LinkAreas = null;
        Assert.Contains("HyperLink", Serializer.GetObjectXml(link, "HyperLink"));
    }
}
