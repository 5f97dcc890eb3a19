using System;

namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>AdjustEditingShapeTypes values as the callers name them.</summary>
    [Flags]
    public enum AdjustEditingShapeTypes
    {
        None = 0,
        AddVertex = 1,
        Alt = 2,
        ApproachingPoint = 4,
        ChangSegment = 8,
        Clicked = 16,
        ClosePath = 32,
        Control = 64,
        Control1 = 128,
        EditingType = 256,
        LineStartingPoint = 512,
        OpenPath = 1024,
        SegmentType = 2048,
        Shift = 4096,
        Vertex = 8192,
    }
}
