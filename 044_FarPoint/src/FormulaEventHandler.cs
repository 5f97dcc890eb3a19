/*
 * Declares an internal delegate in the global namespace. Its handlers receive the raising object
 * and a PrintPageEventArgs2 argument.
 */
using System.ComponentModel.Design;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using FarPoint.Excel.Util;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.UndoRedo;
using FarPoint.Win.ThreeD;

internal delegate void FormulaEventHandler(object sender, PrintPageEventArgs2 e);
