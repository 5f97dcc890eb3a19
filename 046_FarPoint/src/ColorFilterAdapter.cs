using System;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;
using Color = GrapeCity.Spreadsheet.Color;

/// <summary>
/// The worksheet's filter by fill or font colour, standing for a colour item of the grid.
/// </summary>
internal sealed class ColorFilterAdapter : ColorFilter, IFilterItemProvider
{
    private ColorFilterItem filterItem;
    private readonly bool isAuto;
    private readonly bool useLegacyStyle;

    /// <summary>A filter by fill; its item is made on first use.</summary>
    public ColorFilterAdapter(IWorkbook workbook, Fill fill)
        : base(workbook, fill)
    {
    }

    /// <summary>
    /// A filter by font colour; isAuto tells the colour stands for the automatic one, and
    /// useLegacyStyle that the sheet keeps the grid's older styles.
    /// </summary>
    public ColorFilterAdapter(Color color, bool isAuto, bool useLegacyStyle)
        : base(null, color)
    {
        this.isAuto = isAuto;
        this.useLegacyStyle = useLegacyStyle;
    }

    /// <summary>
    /// The filter standing for a grid item: by fill of the colour when byFillColor is set,
    /// by font colour otherwise.
    /// </summary>
    public ColorFilterAdapter(ColorFilterItem item, SheetView sheetView, Color color, bool byFillColor)
        : base(null, new Fill(PatternType.Solid, color, color))
    {
        filterItem = item;
        if (!byFillColor)
        {
            ByFillColor = false;
            FontColor = color;
        }
    }

    /// <summary>Gets the grid item the filter stands for (made for a filter built without one).</summary>
    public IFilterItem FilterItem
    {
        get
        {
            if (filterItem == null)
            {
                filterItem = new ColorFilterItem();
                filterItem.spreadFilter = this;
            }
            return filterItem;
        }
    }

    /// <summary>True when the font colour stands for the automatic colour.</summary>
    internal bool IsAuto
    {
        get { return isAuto; }
    }

    /// <summary>True when the sheet keeps the grid's older styles.</summary>
    internal bool UseLegacyStyle
    {
        get { return useLegacyStyle; }
    }
}
