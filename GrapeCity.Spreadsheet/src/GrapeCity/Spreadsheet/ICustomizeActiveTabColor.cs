namespace GrapeCity.Spreadsheet
{
    /// <summary>A sheet tab strip whose active tab colours can be set.</summary>
    public interface ICustomizeActiveTabColor
    {
        System.Drawing.Color ActiveForeColor { get; set; }

        System.Drawing.Color ActiveTopBorderColor { get; set; }

        System.Drawing.Color ActiveLeftBorderColor { get; set; }
    }
}
