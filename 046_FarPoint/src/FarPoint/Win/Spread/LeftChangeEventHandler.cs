using System.Runtime.CompilerServices;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Handler signature that receives the sender and a LeftChangeEventArgs instance.
    /// </summary>
    public delegate void LeftChangeEventHandler(object sender, LeftChangeEventArgs e);
}
