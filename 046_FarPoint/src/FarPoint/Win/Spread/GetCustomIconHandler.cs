using System;
using System.Drawing;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Gives the icon an icon set rule draws instead of its own (null: its own).
    /// </summary>
    public delegate Icon GetCustomIconHandler(object sender, GetCustomIconEventArgs e);
}
