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
        /// <summary>A segment dragged (both its nodes move).</summary>
        MoveSegment = 16384,
        /// <summary>The node moved to the end of its path.</summary>
        MoveToEnd = 32768,
        /// <summary>The shape keeps its centre while its points change.</summary>
        KeepCenterPointOfShape = 65536,
        /// <summary>The drag keeps to steps of 15 degrees.</summary>
        RestrictShapeAngle = 131072,
        /// <summary>The shape keeps its frame while its points change.</summary>
        RestrictShapeDisplay = 262144,
        /// <summary>The editing points follow the adjusted shape.</summary>
        AdjustShapeEditingPoints = 524288,
        /// <summary>A corner made at the end point.</summary>
        CornerShapeByEndpoint = 1048576,
        /// <summary>The drag keeps horizontal.</summary>
        ForcedHorizontal = 2097152,
        /// <summary>The drag keeps vertical.</summary>
        ForcedVertical = 4194304,
        /// <summary>The drag keeps horizontal or vertical.</summary>
        ForcedOrthogonal = 8388608,
        /// <summary>The shape is a free-form.</summary>
        Freeform = 16777216,
        /// <summary>A two-node path or a free-form being resized.</summary>
        TwoNodesOrResizeFreeformShape = 33554432,
        /// <summary>Moving while drawn up-right to left.</summary>
        URTLModeMove = 67108864,
        /// <summary>Moving while drawn horizontally left to right.</summary>
        HLTRModeMove = 134217728,
    }
}
