/*
 * Delegate in the global namespace taking the sender and a RangeChangeArgs argument.
 */
using System.Windows.Forms;
using System.Xml.Serialization;
using FarPoint.Excel;
using FarPoint.Excel.Util;
using FarPoint.Win.Spread;

internal delegate void RangeEventHandler(object sender, RangeChangeArgs e);
