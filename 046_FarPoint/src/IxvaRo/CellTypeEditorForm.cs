/*
 * Copies a few settings from one cell type into fields of the form and writes them onto another
 * cell type. StoreCommonSettings saves the static and read-only flags and, for combo box cell
 * types, the three auto-complete settings. ApplyCommonSettings writes the same fields back onto a
 * cell type that supports each setting. The fields carry the values between the two calls, so a
 * store has to come before an apply.
 */
using System;
using System.ComponentModel;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using FarPoint.Win.Chart;
using FarPoint.Win.Spread.Model;
using FarPoint.CalcEngine;
using FarPoint.Excel;

using FarPoint.Win.Spread.CellType;

using spCellType = FarPoint.Win.Spread.CellType;
using System.IO.Compression;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet;


    #region AlterCellType
    internal partial class CellTypeEditorForm : Form
    {
        #region StoreCommonSettings
        /// <summary>
        /// A null cell type or one with none of these interfaces matches no branch, so every field
        /// keeps its earlier value; a later apply then reuses values stored from a previous cell
        /// type.
        /// </summary>
        private void StoreCommonSettings(FarPoint.Win.Spread.CellType.ICellType ct)
        {
            if (ct is FarPoint.Win.Spread.CellType.IStaticSupport)
            {
                staticSetting = Convert.ToBoolean(((FarPoint.Win.Spread.CellType.IStaticSupport)ct).Static);
            }
            if (ct is FarPoint.Win.Spread.CellType.IReadOnlySupport)
            {
                readOnlySetting = Convert.ToBoolean(((FarPoint.Win.Spread.CellType.IReadOnlySupport)ct).ReadOnly);
            }
            if (ct is FarPoint.Win.Spread.CellType.ComboBoxCellType)
            {
                autoCompleteMode = ((FarPoint.Win.Spread.CellType.ComboBoxCellType)ct).AutoCompleteMode;
                comboAutoCompleteSource = ((FarPoint.Win.Spread.CellType.ComboBoxCellType)ct).AutoCompleteSource;
                autoCompleteCustomSource = ((FarPoint.Win.Spread.CellType.ComboBoxCellType)ct).AutoCompleteCustomSource;
            }

        }
        #endregion
        #region ApplyCommonSettings
        /// <summary>
        /// Each setting is written only when the target implements the matching interface or is a
        /// ComboBoxCellType. For example, the auto-complete values saved from a combo box are
        /// dropped when applying to a type that is not a combo box.
        /// </summary>
        private void ApplyCommonSettings(FarPoint.Win.Spread.CellType.ICellType ct)
        {
            if (ct is FarPoint.Win.Spread.CellType.IStaticSupport)
            {
                ((FarPoint.Win.Spread.CellType.IStaticSupport)ct).Static = staticSetting;
            }

            if (ct is FarPoint.Win.Spread.CellType.IReadOnlySupport)
            {
                ((FarPoint.Win.Spread.CellType.IReadOnlySupport)ct).ReadOnly = readOnlySetting;
            }

            if (ct is FarPoint.Win.Spread.CellType.ComboBoxCellType)
            {
                ((FarPoint.Win.Spread.CellType.ComboBoxCellType)ct).AutoCompleteMode = autoCompleteMode;
                ((FarPoint.Win.Spread.CellType.ComboBoxCellType)ct).AutoCompleteSource = comboAutoCompleteSource;
                ((FarPoint.Win.Spread.CellType.ComboBoxCellType)ct).AutoCompleteCustomSource = autoCompleteCustomSource;
            }
        }
        #endregion
    }
    #endregion
