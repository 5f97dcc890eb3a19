namespace GrapeCity.Spreadsheet
{
    /// <summary>A sheet of a workbook (a worksheet or a chart sheet).</summary>
    public interface ISheet
    {
        string Name { get; set; }

        int Index { get; }

        IWorkbook Workbook { get; }

        WorksheetType Type { get; }

        SheetVisibility Visible { get; set; }

        ProtectionMode ProtectionMode { get; }

        IWorksheetView View { get; }

        Printing.IPageSetup PageSetup { get; }

        void Activate();

        /// <summary>Selects the sheet's tab (the only selected one with <paramref name="replace"/>).</summary>
        void Select(bool replace);

        /// <summary>Puts a copy of the sheet before the sheet at <paramref name="index"/>.</summary>
        void Copy(int index);

        void Move(int index);

        void Delete();
    }
}
