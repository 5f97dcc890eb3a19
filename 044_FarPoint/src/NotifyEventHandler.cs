/*
 * Delegate in the global namespace taking the sender and a ShapeBoundsChangedEventArgs.
 */
using System.ComponentModel.Design;
using System.Security.Cryptography;
using System.Windows.Forms;
using FarPoint.Win.Spread;

internal delegate void NotifyEventHandler(object sender, ShapeBoundsChangedEventArgs e);
