/*
 * Holds the state the sensitivity table editor shares: Initialize stores the table set and
 * variable info, and each PopulateTables call rebuilds the grid and both row lookups, which the
 * toolbar handlers use to map a selected row back to a table and item.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BRASATEC.Analysis.Mbc.Simulation;
using BRASATEC.Desktop.WinForms.Application;
using BRASATEC.Extensions.Core;
using BRASATEC.Desktop.Application.Abstractions;

namespace BRASATEC.Desktop.WinForms.Mbc.Simulation {
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public partial class SensitivitySpecView : UserControl {
        public SensitivityTableSet Tables { get; private set; }

        #region InitializeForm

        private BRASATEC.Desktop.Data.Mbc.Core.IVariableInfo varinfo;
        private Analysis.Mbc.Simulation.INettedVariableInfo netinfo;
        private IWinFormsApplicationSettings appsettings;

        // Keep track of the row <-> item/table (used w/ DataGridView to track exactly what you clicked)
        private Dictionary<int, int> dicTableIndexLookup = new Dictionary<int, int>();
        private Dictionary<int, int> dicItemIndexLookup = new Dictionary<int, int>();

        /// <summary>
        /// Colour of heading text and divider lines on unselected table heading rows.
        /// </summary>
        private static readonly Color crTable = Color.FromArgb(0x33, 0x66, 0x99);
        #endregion

    }
}
