/*
 * Declares an internal delegate in the global namespace whose argument is a SortAction rather than
 * an EventArgs type.
 */
using System.ComponentModel.Design;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using System.Xml.Schema;
using System.Xml.Serialization;
using FarPoint.Excel;
using FarPoint.Excel.Util;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Design;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.UndoRedo;

/// <summary>
/// Handlers receive the raising object first, then the SortAction value.
/// </summary>
internal delegate void DataEventHandler(object sender, SortAction e);
