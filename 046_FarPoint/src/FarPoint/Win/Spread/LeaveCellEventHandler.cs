using System.Runtime.CompilerServices;
using FarPoint.Win.Spread;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Handler signature for events that carry LeaveCellEventArgs along with the sender.
    /// </summary>
    public delegate void LeaveCellEventHandler(object sender, LeaveCellEventArgs e);
}
