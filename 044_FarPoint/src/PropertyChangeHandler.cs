/*
 * Declares a serializable delegate in the global namespace for property change notification. Its
 * handlers take the sender and a PropertyChangedEventArgs.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Windows.Forms;
using FarPoint.Excel;
using FarPoint.Excel.Util;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Design;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.UndoRedo;
using FarPoint.Win.ThreeD;

[Serializable]
internal delegate void PropertyChangeHandler(object sender, PropertyChangedEventArgs e);
