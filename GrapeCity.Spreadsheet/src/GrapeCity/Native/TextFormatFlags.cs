/*
 * Flags for laying out text. Each member is one bit, so members combine with OR into one long
 * value, and Default is zero (no flag set).
 */
using System;

namespace GrapeCity.Native
{
    /// <summary>TextFormatFlags values as the callers name them.</summary>
    [Flags]
    public enum TextFormatFlags : long
    {
        Default = 0,
        Bottom = 1,
        Center = 2,
        EndEllipsis = 4,
        ExpandTabs = 8,
        FooterTextStyle = 16,
        HidePrefix = 32,
        HorizontalCenter = 64,
        Left = 128,
        NoClipping = 256,
        NoPadding = 512,
        NoPrefix = 1024,
        NoWrap = 2048,
        PathEllipsis = 4096,
        PreserveGraphicsClipping = 8192,
        PreserveGraphicsTranslateTransform = 16384,
        Right = 32768,
        RightToLeft = 65536,
        SingleLine = 131072,
        TextBoxControl = 262144,
        VerticalCenter = 524288,
        WordBreak = 1048576,
        /// <summary>
        /// The highest bit used is 2^21, which is still inside int range although the base type is
        /// long.
        /// </summary>
        WordEllipsis = 2097152,
    }
}
