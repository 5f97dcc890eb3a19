using System;
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet.Win
{
    using DrawingFont = System.Drawing.Font;

    /// <summary>
    /// The grid workbook's protection as an Excel file keeps it (locks and the hashed legacy password),
    /// the tab strip's first tab, tables pasted from the clipboard, and backups of the style store.
    /// </summary>
    public abstract partial class SpreadWorkbook
    {
        private byte[] legacyPassword;
        private bool isCopiedTable;
        private int tableSuffixNumber;

        /// <summary>The factory of the set the workbook belongs to.</summary>
        internal SpreadsheetFactoryBridge Factory => WorkbookSet?.Factory;

        #region protection

        /// <summary>The structure and window locks of the workbook.</summary>
        internal void GetValueInternal(out bool lockStructure, out bool lockWindows)
        {
            lockStructure = (Locks & WorkbookLocks.LockStructure) != 0;
            lockWindows = (Locks & WorkbookLocks.LockWindows) != 0;
        }

        /// <summary>Protects the workbook with the locks (read from a file); no locks lifts the protection.</summary>
        internal void SetValueInternal(WorkbookLocks locks)
        {
            if (locks == WorkbookLocks.None)
                Unprotect(ProtectionPassword);
            else
                Protect(locks, ProtectionPassword);
        }

        /// <summary>The hashed password an Excel file protected the workbook with (written back as read).</summary>
        internal void SetLegacyPassword(byte[] password)
        {
            legacyPassword = password;
        }

        internal byte[] GetLegacyPassword() => legacyPassword;

        /// <summary>Lifts the protection of the workbook and forgets its passwords.</summary>
        internal void ResetProtectionData()
        {
            legacyPassword = null;
            Unprotect(ProtectionPassword);
        }

        /// <summary>The protection of the workbook (locks, password and hashed legacy password), to be put back with <see cref="RestoreProtection"/>.</summary>
        internal object BackUpProtection()
        {
            return Tuple.Create(Locks, ProtectionPassword, legacyPassword);
        }

        /// <summary>Lifts the protection for a change it would block (the passwords are kept in the backup).</summary>
        internal void ClearProtection()
        {
            Unprotect(ProtectionPassword);
        }

        /// <summary>Puts back the protection a <see cref="BackUpProtection"/> took.</summary>
        internal void RestoreProtection(object backup)
        {
            var protection = backup as Tuple<WorkbookLocks, string, byte[]>;
            if (protection == null)
                return;
            legacyPassword = protection.Item3;
            if (protection.Item1 != WorkbookLocks.None)
                Protect(protection.Item1, protection.Item2);
        }

        #endregion

        #region tabs and window

        /// <summary>The first sheet tab shown in the tab strip.</summary>
        internal int FirstSheet { get; set; }

        /// <summary>The number of window views of the workbook a file had (one here).</summary>
        internal void GetBookViewsTabData(out int count)
        {
            count = 1;
        }

        /// <summary>Makes the grid font the font of the Normal style (nothing changes for null).</summary>
        internal void SetDefaultSpreadFont(DrawingFont font)
        {
            SCStyleExtensions.SetDefaultSpreadFont(this, font);
        }

        #endregion

        #region clipboard and tables

        /// <summary>True while cells of this workbook are cut to the clipboard.</summary>
        internal bool IsClipboardCutting => WorkbookSet != null && WorkbookSet.CutCopyMode == CutCopyMode.Cut && WorkbookSet.CopyingWorkbook == this;

        internal bool HasTable(string name) => GetTable(name) != null;

        /// <summary>True while a table comes from the clipboard (it then keeps its name with a suffix).</summary>
        internal bool BackupIsCopiedTable() => isCopiedTable;

        internal void RestoreIsCopiedTable(bool copied)
        {
            isCopiedTable = copied;
        }

        /// <summary>Gets ready to paste tables copied from <paramref name="source"/> (their names get suffixes from then on).</summary>
        internal void PrepareInfoForPastingClipboardTable(Workbook source)
        {
            isCopiedTable = true;
        }

        /// <summary>The number the next pasted table's name ends with.</summary>
        internal int IncreaseTableGeneratedSuffixNumber() => ++tableSuffixNumber;

        /// <summary>The default style of pivot tables.</summary>
        internal ITableStyle DefaultPivotTableStyle => TableStyles[GrapeCity.Spreadsheet.PivotTables.BuiltInPivotStyles.PivotStyleLight16] ?? TableStyles.Add("PivotStyleLight16");

        /// <summary>Adds to another workbook the table styles of this one it lacks (of those named, or all for null).</summary>
        internal void CopyTableStylesTo(Workbook target, IEnumerable<string> names)
        {
            if (target == null || target == this)
                return;
            var wanted = names == null ? null : new HashSet<string>(names, StringComparer.OrdinalIgnoreCase);
            foreach (ITableStyle style in TableStyles)
                if ((wanted == null || wanted.Contains(style.Name)) && target.TableStyles[style.Name] == null)
                    target.TableStyles.Add(style.Name);
        }

        #endregion

        #region style store backups

        /// <summary>A copy of the style store (taken before an export changes styles).</summary>
        internal object BackUpStyleStorage()
        {
            return Tuple.Create(new List<StyleFormat>(styleFormats), new List<string>(styleNames), new List<int>(styleReferences));
        }

        /// <summary>Puts back a style store <see cref="BackUpStyleStorage"/> took.</summary>
        internal void AttachStyleStorage(object backup)
        {
            var state = backup as Tuple<List<StyleFormat>, List<string>, List<int>>;
            if (state == null)
                return;
            styleFormats.Clear();
            styleFormats.AddRange(state.Item1);
            styleNames.Clear();
            styleNames.AddRange(state.Item2);
            styleReferences.Clear();
            styleReferences.AddRange(state.Item3);
            unnamedStyleIds.Clear();
            for (int i = 0; i < styleFormats.Count; i++)
                if (styleNames[i] == null && !unnamedStyleIds.ContainsKey(styleFormats[i]))
                    unnamedStyleIds[styleFormats[i]] = i;
        }

        /// <summary>Gets the Normal style ready for an export (the grid's default font in it).</summary>
        internal void Export_PreAdjustStyles()
        {
            SetDefaultSpreadFont(GetDefaultFont());
        }

        /// <summary>Gives the Normal style the fore color of the grid style of the data area.</summary>
        internal void Export_UpdateFontColorOfNormalStyle(BaseStyleInfo dataArea)
        {
            if (dataArea == null || !dataArea.IsForeColorSet())
                return;
            StyleFormat format = StyleFormat.Empty;
            Font normal = Styles.NormalStyle.Font;
            format.Font = StyleUtils.CreateFontWithColor(ref normal, SCStyleExtensions.ToColorData(dataArea.ForeColor));
            Styles.Modify(BuiltInStyle.Normal, format, false);
        }

        /// <summary>Ends the adjustments of the styles for an export (the styles are read again from the store).</summary>
        internal void Export_FinishAdjustStyles()
        {
            Invalidate();
        }

        #endregion
    }
}
