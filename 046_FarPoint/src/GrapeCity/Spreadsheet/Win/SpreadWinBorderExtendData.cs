using System;
using System.Xml;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.IO.Exchangeable;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// Data the grid keeps with a worksheet border beside its lines (a border of the grid's own kind:
    /// rounded, thick, complex or table borders): combined with the borders of other styles side by
    /// side, and written into and read from the extension part of the styles of a saved file.
    /// </summary>
    [Serializable]
    public abstract class SpreadWinBorderExtendData : IExtension<Styles>
    {
        private bool reusable;

        /// <summary>
        /// The key of the extension in a saved file.
        /// </summary>
        public abstract Guid Key { get; }

        /// <summary>
        /// Marks an instance that owns its data, so a style table may share it.
        /// </summary>
        internal void AllowReuse()
        {
            this.reusable = true;
        }

        /// <summary>
        /// A copy for the given sides of a range (a table border keeps its outer lines only on
        /// those sides); null when there is nothing to copy.
        /// </summary>
        public abstract SpreadWinBorderExtendData CloneInternal(BorderSides borderSides);

        public abstract bool EqualsInternal(SpreadWinBorderExtendData obj);

        public abstract bool IsEmptyInternal();

        /// <summary>
        /// Lays the settings of the partial data over these on the given sides.
        /// </summary>
        public abstract void CompositeInternal(SpreadWinBorderExtendData partial, BorderSides borderSides);

        /// <summary>
        /// Takes over the settings of other data on the given sides.
        /// </summary>
        public abstract void MergeInternal(SpreadWinBorderExtendData from, BorderSides borderSides);

        internal abstract bool ContainsComplexBorder();

        /// <summary>
        /// The border of a cell of a span that grew from the cell at oldTopRow, oldLeftCol.
        /// </summary>
        internal abstract SpreadWinBorderExtendData CreateComplexBorderForSpanCells(int oldTopRow, int oldLeftCol, int newTopRow, int newLeftCol, int newBottomRow, int newRightCol);

        /// <summary>
        /// Drops what was computed from the data and kept.
        /// </summary>
        internal abstract void ClearCachedInternal();

        public abstract void Attach(Styles styles);

        public abstract void Detach(Styles styles);

        public abstract void ImportExtensionData(XmlReader reader, PackagePart part, ImportContext context, IExtensibleObject<Styles> obj, Guid key);

        public abstract bool IsRequiredExport(ExportContext context);

        public abstract bool IsRequiredExport(ExportContext context, Guid key);

        public abstract void ExportExtensionData(XmlWriter writer, ExportContext context, IExtensibleObject<Styles> obj, Guid key);

        /// <summary>
        /// The line of one side as the data draws it; by default no line of its own (thickness
        /// -1), so the border's line applies.
        /// </summary>
        public virtual void GetBorderLine(BordersIndex borderIndex, out Color color, out int thickness, out BorderLineStyle style)
        {
            color = default(Color);
            thickness = -1;
            style = BorderLineStyle.None;
        }
    }
}
