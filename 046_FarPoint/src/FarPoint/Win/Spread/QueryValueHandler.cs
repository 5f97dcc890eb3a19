/*
 * Handler signature that takes the sender and a QueryValueEventArgs named arg.
 */
namespace FarPoint.Win.Spread
{
    public delegate void QueryValueHandler(object sender, QueryValueEventArgs arg);
}
