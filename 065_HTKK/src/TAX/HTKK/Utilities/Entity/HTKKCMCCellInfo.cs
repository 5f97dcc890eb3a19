namespace TAX.HTKK.Utilities.Entity
{
    /// <summary>
    /// A fixed (static) cell of a sheet: where it sits (CellTemplate), which node of the
    /// declaration XML it maps to (Path), its control type code and its value. The optional links
    /// point at related cells: the parent/child drop-downs, the cell that receives the selected
    /// code and a second report position.
    /// </summary>
    public class HTKKCMCCellInfo
    {
        public int Index { get; set; }
        public string Path { get; set; }
        public string Controltype { get; set; }
        public string DefaultValue { get; set; }
        public string Value { get; set; }
        public HTKKCMCCellBasicInfo CellTemplate { get; set; }
        public HTKKCMCCellBasicInfo CellReport { get; set; }
        public HTKKCMCCellBasicInfo ChildCell { get; set; }
        public HTKKCMCCellBasicInfo ParentCell { get; set; }
        public HTKKCMCCellBasicInfo CellSelectedValue { get; set; }

        public HTKKCMCCellInfo()
        {
            Controltype = "";
            DefaultValue = "";
            Value = "";
        }

        public HTKKCMCCellInfo Clone()
        {
            HTKKCMCCellInfo copy = (HTKKCMCCellInfo)MemberwiseClone();
            copy.CellTemplate = CellTemplate == null ? null : CellTemplate.Clone();
            copy.CellReport = CellReport == null ? null : CellReport.Clone();
            copy.ChildCell = ChildCell == null ? null : ChildCell.Clone();
            copy.ParentCell = ParentCell == null ? null : ParentCell.Clone();
            copy.CellSelectedValue = CellSelectedValue == null ? null : CellSelectedValue.Clone();
            return copy;
        }
    }
}
