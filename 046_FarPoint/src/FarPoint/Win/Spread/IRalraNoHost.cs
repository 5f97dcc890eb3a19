using System;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// An object that knows the spread control it is edited for (in collection editors).
    /// </summary>
    public interface IRalraNoHost
    {
        RalraNo SpreadControl { get; set; }
    }
}
