namespace FarPoint.Win.Spread
{
}
