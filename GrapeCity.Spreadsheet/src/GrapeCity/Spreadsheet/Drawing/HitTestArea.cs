using GrapeCity.Native;

namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>
    /// The hit-area codes a form control's mouse handler writes into <see cref="HitTestInfo.HitTest"/> (an int, as the other
    /// hit codes): no area (the press was taken by the control, nothing under it answers) or the object itself.
    /// </summary>
    public static class HitTestArea
    {
        /// <summary>No hit area: a disabled control takes the press and no part of it is hit.</summary>
        public const int None = 0;

        /// <summary>The object's area: selection or text editing handles the press, not the control.</summary>
        public const int Object = (int)HitTestNative.Inside;
    }
}
