namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>How a shape moves in the z-order of its sheet.</summary>
    public enum ZOrderCommand
    {
        BringToFront = 0,
        SendToBack = 1,
        /// <summary>One place up.</summary>
        BringForward = 2,
        /// <summary>One place down.</summary>
        SendBackward = 3,
    }
}
