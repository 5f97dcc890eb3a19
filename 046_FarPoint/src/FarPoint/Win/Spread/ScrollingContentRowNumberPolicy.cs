/*
 * Numbered from 1, so the zero default value matches no named member.
 */
namespace FarPoint.Win.Spread
{
    public enum ScrollingContentRowNumberPolicy
    {
        Never = 1,
        First = 2,
        Last = 3
    }
}
