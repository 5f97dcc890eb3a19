/*
 * System sound kinds; Asterisk is 0 and Question, at 4, is the last.
 */
namespace FarPoint.Win.Spread
{
    public enum SystemSoundType
    {
        Asterisk,
        Beep,
        Exclamation,
        Hand,
        Question
    }
}
