using System;
using System.Reflection;
using System.Xml;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// The style model of a grouped sheet: it stands over the sheet's own style model (the target)
    /// and reads and writes it through the mapper of the group data model, so the styles stay with
    /// the data rows while grouping moves them. A view row is mapped with IMapper.GetIndex: -1 (a
    /// group header) and -2 (a group footer) have no target row; those rows read the column's style
    /// and take no cell style of their own. Without a mapper the rows are passed unchanged; without a
    /// target the model is empty and the sheet refuses it.
    /// </summary>
    [Serializable]
    public class GroupStyleModel : BaseSheetStyleModel, IMapperSupport, ISerializeSupport
    {
        private ISheetStyleModel target;
        [NonSerialized]
        private IMapper mapper;
        [NonSerialized]
        private bool attached;

        /// <summary>
        /// When set, the next serialization of the target writes it without making a worksheet of
        /// its own on load (a worksheet style model target takes the flag over).
        /// </summary>
        [NonSerialized]
        internal bool ignoreCreateWorksheet;

        /// <summary>
        /// Creates an empty group style model (for deserialization).
        /// </summary>
        public GroupStyleModel()
        {
        }

        /// <summary>
        /// Creates a group style model that reads and writes the target through the mapper.
        /// </summary>
        public GroupStyleModel(IMapper mapper, ISheetStyleModel target)
        {
            this.mapper = mapper;
            this.target = target;
            AttachEvent();
        }

        /// <summary>
        /// Gets the mapper of the group data model.
        /// </summary>
        public IMapper Mapper
        {
            get { return mapper; }
        }

        /// <summary>
        /// Gets or sets the style model this model stands over.
        /// </summary>
        public object Target
        {
            get { return target; }
            set
            {
                if (!object.ReferenceEquals(target, value))
                {
                    DettachEvent();
                    target = value as ISheetStyleModel;
                    AttachEvent();
                }
            }
        }

        /// <summary>
        /// Whether the model has a target style model.
        /// </summary>
        public bool IsTargetted()
        {
            return target != null;
        }

        /// <summary>
        /// Whether the model maps rows through a group data model.
        /// </summary>
        public bool IsMapped()
        {
            return mapper != null;
        }

        /// <summary>
        /// Maps the view cell (row, column) to the cell of the target: a row the mapper gives -1 or
        /// -2 for (group header or footer) becomes (-1, -1), as it has no cell in the target.
        /// </summary>
        public void GetGroupIndexes(ref int row, ref int column)
        {
            if (mapper != null && row > -1)
            {
                row = mapper.GetIndex(row);
                if (row == -1 || row == -2)
                {
                    row = -1;
                    column = -1;
                }
            }
        }

        /// <summary>
        /// Maps a view row for reading: a group header or footer row reads the column level (-1).
        /// </summary>
        private int MapRow(int row)
        {
            if (mapper == null || row < 0)
            {
                return row;
            }
            int index = mapper.GetIndex(row);
            return index < 0 ? -1 : index;
        }

        /// <summary>
        /// Maps a view row for writing; false when the row has no row in the target.
        /// </summary>
        private bool TryMapRowForWrite(ref int row)
        {
            if (mapper == null || row < 0)
            {
                return true;
            }
            row = mapper.GetIndex(row);
            return row >= 0;
        }

        /// <summary>
        /// Gets the composite style format of the view cell as the target has it: a worksheet style
        /// model target gives its own format of the mapped cell; another target's composite style
        /// is converted through the workbook of the worksheet.
        /// </summary>
        internal GrapeCity.Spreadsheet.StyleFormat GetCompositeStyleFormat(int row, int column, int altIndex, global::SpreadWorksheet2 worksheet, bool getExtendDataOnly, bool ignoreSheetLevel)
        {
            WorksheetStyleModel worksheetStyleModel = target as WorksheetStyleModel;
            int targetRow = MapRow(row);
            if (worksheetStyleModel != null)
            {
                return worksheetStyleModel.GetCompositeStyleFormat(targetRow, column, altIndex, getExtendDataOnly, ignoreSheetLevel);
            }
            StyleInfo info = GetCompositeInfo(row, column, altIndex, null);
            if (worksheet == null)
            {
                return GrapeCity.Spreadsheet.StyleFormat.Empty;
            }
            return worksheet.WorkbookImpl.ToStyleFormat(info);
        }

        #region ISheetStyleModel

        public override int AltRowCount
        {
            get { return target != null ? target.AltRowCount : 0; }
            set
            {
                if (target != null)
                {
                    target.AltRowCount = value;
                }
            }
        }

        public override bool IsEmpty()
        {
            return target == null || target.IsEmpty();
        }

        public override bool IsRowUsed(int row)
        {
            if (target == null)
            {
                return false;
            }
            int targetRow = row;
            return TryMapRowForWrite(ref targetRow) && target.IsRowUsed(targetRow);
        }

        public override StyleInfo GetCompositeInfo(int row, int column, int altIndex, StyleInfo destInfo)
        {
            if (target == null)
            {
                return base.GetCompositeInfo(row, column, altIndex, destInfo);
            }
            return target.GetCompositeInfo(MapRow(row), column, altIndex, destInfo);
        }

        public override StyleInfo GetDirectInfo(int row, int column, StyleInfo destInfo)
        {
            if (target == null)
            {
                return base.GetDirectInfo(row, column, destInfo);
            }
            int targetRow = row;
            if (!TryMapRowForWrite(ref targetRow))
            {
                // A group header or footer has no style of its own.
                return base.GetDirectInfo(row, column, destInfo);
            }
            return target.GetDirectInfo(targetRow, column, destInfo);
        }

        public override StyleInfo GetDirectAltRowInfo(int index, StyleInfo destInfo)
        {
            if (target == null)
            {
                return base.GetDirectAltRowInfo(index, destInfo);
            }
            return target.GetDirectAltRowInfo(index, destInfo);
        }

        public override void SetDirectInfo(int row, int column, StyleInfo info)
        {
            if (target == null)
            {
                return;
            }
            int targetRow = row;
            if (TryMapRowForWrite(ref targetRow))
            {
                target.SetDirectInfo(targetRow, column, info);
            }
        }

        public override void SetDirectAltRowInfo(int index, StyleInfo info)
        {
            if (target != null)
            {
                target.SetDirectAltRowInfo(index, info);
            }
        }

        #endregion

        #region Events of the target

        /// <summary>
        /// Stops following the target's changes (the sheet calls it when it drops this model).
        /// </summary>
        public void DettachEvent()
        {
            if (attached && target != null)
            {
                target.Changed -= new SheetStyleModelEventHandler(OnTargetChanged);
            }
            attached = false;
        }

        private void AttachEvent()
        {
            if (!attached && target != null)
            {
                target.Changed += new SheetStyleModelEventHandler(OnTargetChanged);
                attached = true;
            }
        }

        /// <summary>
        /// Passes a change of the target on in view rows: a change of one target row is given at
        /// the view row that shows it; changes of several rows, of whole columns or of the sheet are
        /// passed on as they are.
        /// </summary>
        private void OnTargetChanged(object sender, SheetStyleModelEventArgs e)
        {
            int row = e.Row;
            if (mapper != null && row > -1 && e.RowCount == 1)
            {
                int viewRow = mapper.GetModelIndexFromTargetIndex(row);
                if (viewRow > -1)
                {
                    row = viewRow;
                }
            }
            OnChanged(new SheetStyleModelEventArgs(row, e.Column, e.RowCount, e.ColumnCount, e.Type, e.ChangedStyleInfo));
        }

        #endregion

        #region ISerializeSupport

        /// <summary>
        /// Writes the target; the mapper is the sheet's group data model, which maps the model again
        /// after loading.
        /// </summary>
        public bool Serialize(XmlTextWriter w)
        {
            if (target != null)
            {
                WorksheetStyleModel worksheetStyleModel = target as WorksheetStyleModel;
                if (worksheetStyleModel != null && ignoreCreateWorksheet)
                {
                    worksheetStyleModel.ignoreCreateWorksheet = true;
                }
                Serializer.SerializeObject(target, "target", w, Assembly.GetExecutingAssembly());
            }
            ignoreCreateWorksheet = false;
            return true;
        }

        /// <summary>
        /// Reads the target written by Serialize.
        /// </summary>
        public bool Deserialize(XmlNodeReader r)
        {
            if (r.IsEmptyElement)
            {
                return true;
            }
            int depth = r.Depth;
            bool readNext = true;
            while (true)
            {
                if (readNext && !r.Read())
                {
                    break;
                }
                readNext = true;
                if (r.NodeType == XmlNodeType.EndElement && r.Depth <= depth)
                {
                    break;
                }
                if (r.NodeType == XmlNodeType.Element && r.Name == "target")
                {
                    // Reading the object leaves the reader on the node after it.
                    Target = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(ISheetStyleModel), typeof(ISerializeSupport)) as ISheetStyleModel;
                    readNext = false;
                }
            }
            return true;
        }

        #endregion
    }
}
