/*
 * Kinds of recent item; Files is 0, Addresses is 1 and Emails is 2.
 */
namespace FarPoint.Win.Spread
{
    public enum RecentItemType
    {
        Files,
        Addresses,
        Emails
    }
}
