/*
 * Text tip modes; Off is 0 and the default, and FloatingFocusOnly is 4.
 */
namespace FarPoint.Win.Spread
{
    public enum TextTipPolicy
    {
        Off,
        Fixed,
        Floating,
        FixedFocusOnly,
        FloatingFocusOnly
    }
}
