namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>Which objects <see cref="WorksheetDrawing.QueryPaintObjects"/> gives.</summary>
    public enum QueryShapeType
    {
        /// <summary>The visible top-level objects.</summary>
        Normal = 0,
        /// <summary>The visible top-level objects whose painting is not kept (to be painted again).</summary>
        Invalidated = 1,
        /// <summary>Every visible top-level object, notes included.</summary>
        All = 2,
        /// <summary>The shapes themselves: groups give their shapes in place of the group.</summary>
        Shape = 3,
        /// <summary>The shapes inside groups and the top-level shapes that are in no group.</summary>
        GroupAny = 4,
        /// <summary>Only the shapes inside groups.</summary>
        ActualGroup = 5,
        /// <summary>Only the form controls.</summary>
        Control = 6,
        /// <summary>The visible top-level objects but the note boxes.</summary>
        IgnoreCellNote = 7,
    }
}
