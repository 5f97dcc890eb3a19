using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Xml;
using FarPoint.Win;
using FarPoint.Win.SuperEdit;
using FarPoint.Win.Text;
using Color = System.Drawing.Color;
using Font = System.Drawing.Font;
using HorizontalAlignment = FarPoint.Win.HorizontalAlignment;
using VerticalAlignment = FarPoint.Win.VerticalAlignment;

namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// A cell that shows one row of a data source and lets the user pick another from a drop-down
    /// list showing several columns of the source.
    /// </summary>
    /// <remarks>
    /// <para>The rows come from <see cref="DataSourceList"/> (a <see cref="System.Data.DataTable"/>,
    /// <see cref="System.Data.DataSet"/> with <see cref="DataMemberList"/>, a list of objects...).
    /// The cell keeps the value of the row in its value column (<see cref="DataColumnName"/>, or the
    /// column at <see cref="DataColumn"/>) and shows the row's text column
    /// (<see cref="ColumnEditName"/>, or the column at <see cref="ColumnEdit"/>). A value that matches
    /// no row is shown as it is.</para>
    /// <para>While the cell is edited, the editor is a <see cref="MultiColumnEditor"/> whose drop-down
    /// list is a small sheet of the rows that searches as the user types.</para>
    /// </remarks>
    [Serializable]
    public class MultiColumnComboBoxCellType : BaseCellType, ISerializeSupport
    {
        /// <summary>Width of the drop-down button at 96 DPI.</summary>
        private const int ButtonWidth = 16;

        [NonSerialized]
        private object dataSourceList;
        private string dataMemberList;
        private int dataColumn;
        private string dataColumnName;
        private int columnEdit;
        private string columnEditName;
        private bool editable = true;
        private AutoSearch autoSearch = AutoSearch.SingleCharacter;
        private AcceptsArrowKeys acceptsArrowKeys = AcceptsArrowKeys.None;
        private ButtonAlign buttonAlign = ButtonAlign.Right;
        private ListAlignment listAlignment = ListAlignment.Left;
        private int listWidth = -1;
        private int listOffset;
        private int maxDrop = 8;
        private StringTrimming stringTrim = StringTrimming.None;
        private Picture backgroundImage;
        private BorderStyle listBorderStyle = BorderStyle.FixedSingle;
        private ListResizeColumns listResizeColumns = ListResizeColumns.ByDataType;
        private bool showColumnHeaders = true;
        private bool showGridLines = true;
        [NonSerialized]
        private MultiColumnEditor editorControl;
        [NonSerialized]
        private AutoSearchSpread subEditor;

        /// <summary>
        /// Initializes a new instance with no data source.
        /// </summary>
        public MultiColumnComboBoxCellType()
        {
        }

        #region Properties

        /// <summary>Gets or sets the source of the rows of the list.</summary>
        [DefaultValue(null), NotifyParentProperty(true), AttributeProvider(typeof(IListSource))]
        public object DataSourceList
        {
            get { return dataSourceList; }
            set { dataSourceList = value; }
        }

        /// <summary>Gets or sets the table or list of <see cref="DataSourceList"/> the rows come from.</summary>
        [DefaultValue(null), NotifyParentProperty(true)]
        public string DataMemberList
        {
            get { return dataMemberList; }
            set { dataMemberList = value; }
        }

        /// <summary>Gets or sets the index of the column whose value the cell keeps (when <see cref="DataColumnName"/> is not set).</summary>
        [DefaultValue(0), NotifyParentProperty(true)]
        public int DataColumn
        {
            get { return dataColumn; }
            set
            {
                if (value < 0)
                    throw new ArgumentOutOfRangeException("value");
                dataColumn = value;
            }
        }

        /// <summary>Gets or sets the name of the column whose value the cell keeps.</summary>
        [DefaultValue(null), NotifyParentProperty(true)]
        public string DataColumnName
        {
            get { return dataColumnName; }
            set { dataColumnName = value; }
        }

        /// <summary>Gets or sets the index of the column the cell shows and the user types in (when <see cref="ColumnEditName"/> is not set).</summary>
        [DefaultValue(0), NotifyParentProperty(true)]
        public int ColumnEdit
        {
            get { return columnEdit; }
            set
            {
                if (value < 0)
                    throw new ArgumentOutOfRangeException("value");
                columnEdit = value;
            }
        }

        /// <summary>Gets or sets the name of the column the cell shows and the user types in.</summary>
        [DefaultValue(null), NotifyParentProperty(true)]
        public string ColumnEditName
        {
            get { return columnEditName; }
            set { columnEditName = value; }
        }

        /// <summary>Gets or sets whether the user may type text that matches no row.</summary>
        [DefaultValue(true), NotifyParentProperty(true)]
        public bool Editable
        {
            get { return editable; }
            set { editable = value; }
        }

        /// <summary>Gets or sets how typing selects a row of the list.</summary>
        [DefaultValue(AutoSearch.SingleCharacter), NotifyParentProperty(true)]
        public AutoSearch AutoSearch
        {
            get { return autoSearch; }
            set { autoSearch = value; }
        }

        /// <summary>Gets or sets which arrow keys the editor keeps (the others move the active cell).</summary>
        [DefaultValue(AcceptsArrowKeys.None), NotifyParentProperty(true)]
        public AcceptsArrowKeys AcceptsArrowKeys
        {
            get { return acceptsArrowKeys; }
            set { acceptsArrowKeys = value; }
        }

        /// <summary>Gets or sets the side of the cell the drop-down button stands on.</summary>
        [DefaultValue(ButtonAlign.Right), NotifyParentProperty(true)]
        public ButtonAlign ButtonAlign
        {
            get { return buttonAlign; }
            set { buttonAlign = value; }
        }

        /// <summary>Gets or sets the side of the cell the drop-down list is aligned with.</summary>
        [DefaultValue(ListAlignment.Left), NotifyParentProperty(true)]
        public ListAlignment ListAlignment
        {
            get { return listAlignment; }
            set { listAlignment = value; }
        }

        /// <summary>Gets or sets the width of the list in pixels (-1: the width of the cell; 0: the width of its columns).</summary>
        [DefaultValue(-1), NotifyParentProperty(true)]
        public int ListWidth
        {
            get { return listWidth; }
            set
            {
                if (value < -1)
                    throw new ArgumentOutOfRangeException("value");
                listWidth = value;
            }
        }

        /// <summary>Gets or sets how far, in pixels, the list is moved from the side it is aligned with.</summary>
        [DefaultValue(0), NotifyParentProperty(true)]
        public int ListOffset
        {
            get { return listOffset; }
            set { listOffset = value; }
        }

        /// <summary>Gets or sets how many rows the list shows without scrolling.</summary>
        [DefaultValue(8), NotifyParentProperty(true)]
        public int MaxDrop
        {
            get { return maxDrop; }
            set
            {
                if (value < 1)
                    throw new ArgumentOutOfRangeException("value");
                maxDrop = value;
            }
        }

        /// <summary>Gets or sets how text too long for the cell is cut.</summary>
        [DefaultValue(StringTrimming.None), NotifyParentProperty(true)]
        public StringTrimming StringTrim
        {
            get { return stringTrim; }
            set { stringTrim = value; }
        }

        /// <summary>Gets or sets the picture painted behind the text of the cell.</summary>
        [DefaultValue(null), NotifyParentProperty(true)]
        public Picture BackgroundImage
        {
            get { return backgroundImage; }
            set { backgroundImage = value; }
        }

        /// <summary>Gets or sets the border of the drop-down list.</summary>
        [DefaultValue(BorderStyle.FixedSingle), NotifyParentProperty(true)]
        public BorderStyle ListBorderStyle
        {
            get { return listBorderStyle; }
            set { listBorderStyle = value; }
        }

        /// <summary>Gets or sets how the columns of the list are sized.</summary>
        [DefaultValue(ListResizeColumns.ByDataType), NotifyParentProperty(true)]
        public ListResizeColumns ListResizeColumns
        {
            get { return listResizeColumns; }
            set { listResizeColumns = value; }
        }

        /// <summary>Gets or sets whether the list shows the headers of its columns.</summary>
        [DefaultValue(true), NotifyParentProperty(true)]
        public bool ShowColumnHeaders
        {
            get { return showColumnHeaders; }
            set { showColumnHeaders = value; }
        }

        /// <summary>Gets or sets whether the list shows grid lines.</summary>
        [DefaultValue(true), NotifyParentProperty(true)]
        public bool ShowGridLines
        {
            get { return showGridLines; }
            set { showGridLines = value; }
        }

        #endregion

        #region Rows of the data source

        /// <summary>Gets the rows of the data source, or null when it has none.</summary>
        private IList GetRows(out PropertyDescriptorCollection columns)
        {
            columns = null;
            if (dataSourceList == null)
                return null;
            IList rows;
            try
            {
                rows = ListBindingHelper.GetList(dataSourceList, dataMemberList ?? string.Empty) as IList;
                columns = ListBindingHelper.GetListItemProperties(dataSourceList, dataMemberList ?? string.Empty, null);
            }
            catch (ArgumentException)
            {
                return null;
            }
            return rows;
        }

        private static PropertyDescriptor FindColumn(PropertyDescriptorCollection columns, string name, int index)
        {
            if (columns == null)
                return null;
            if (!string.IsNullOrEmpty(name))
                return columns.Find(name, true);
            return index >= 0 && index < columns.Count ? columns[index] : null;
        }

        /// <summary>
        /// Gets the text shown for a cell value: the text column of the first row whose value column
        /// equals it, or the value itself.
        /// </summary>
        internal string DisplayTextOf(object value)
        {
            if (value == null)
                return string.Empty;
            PropertyDescriptorCollection columns;
            IList rows = GetRows(out columns);
            PropertyDescriptor valueColumn = FindColumn(columns, dataColumnName, dataColumn);
            PropertyDescriptor textColumn = FindColumn(columns, columnEditName, columnEdit);
            if (rows != null && valueColumn != null && textColumn != null)
            {
                foreach (object row in rows)
                {
                    if (SameValue(valueColumn.GetValue(row), value))
                        return Convert.ToString(textColumn.GetValue(row), CultureInfo.CurrentCulture);
                }
            }
            return Convert.ToString(value, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Gets the cell value for typed text: the value column of the first row whose text column
        /// shows that text, or the text itself.
        /// </summary>
        internal object ValueOfText(string text)
        {
            if (string.IsNullOrEmpty(text))
                return null;
            PropertyDescriptorCollection columns;
            IList rows = GetRows(out columns);
            PropertyDescriptor valueColumn = FindColumn(columns, dataColumnName, dataColumn);
            PropertyDescriptor textColumn = FindColumn(columns, columnEditName, columnEdit);
            if (rows != null && valueColumn != null && textColumn != null)
            {
                foreach (object row in rows)
                {
                    if (string.Equals(Convert.ToString(textColumn.GetValue(row), CultureInfo.CurrentCulture), text, StringComparison.CurrentCulture))
                        return valueColumn.GetValue(row);
                }
            }
            return text;
        }

        private static bool SameValue(object a, object b)
        {
            if (a == null || a is DBNull)
                return b == null || b is DBNull;
            if (a.Equals(b))
                return true;
            return string.Equals(Convert.ToString(a, CultureInfo.InvariantCulture), Convert.ToString(b, CultureInfo.InvariantCulture), StringComparison.Ordinal);
        }

        /// <summary>Gets the text of the cell value (see <see cref="DisplayTextOf"/>).</summary>
        public override string Format(object obj)
        {
            return DisplayTextOf(obj);
        }

        /// <summary>Gets the cell value for typed text (see <see cref="ValueOfText"/>).</summary>
        public override object Parse(string s)
        {
            return ValueOfText(s);
        }

        #endregion

        #region Editor

        /// <summary>
        /// Gets the editor of the cell: a text box with a drop-down button whose list is a sheet of the
        /// rows of the data source.
        /// </summary>
        public override Control GetEditorControl(Appearance appearance, float zoomFactor)
        {
            if (editorControl == null || editorControl.IsDisposed)
                editorControl = new MultiColumnEditor();
            MultiColumnEditor editor = editorControl;
            editor.ButtonStyle = ButtonStyle.DropDown;
            editor.ButtonAlign = buttonAlign;
            editor.AcceptsArrowKeys = acceptsArrowKeys;
            editor.ReadOnly = !editable;
            if (subEditor == null || subEditor.IsDisposed)
                subEditor = new AutoSearchSpread();
            subEditor.DataSourceList = dataSourceList;
            subEditor.DataMemberList = dataMemberList;
            if (!string.IsNullOrEmpty(dataColumnName))
                subEditor.ValueBinding = dataColumnName;
            else
                subEditor.ValueDataIndex = dataColumn;
            if (!string.IsNullOrEmpty(columnEditName))
                subEditor.TextBinding = columnEditName;
            else
                subEditor.TextDataIndex = columnEdit;
            subEditor.DropDownRows = maxDrop;
            subEditor.DropDownWidth = listWidth;
            subEditor.DisplayLeft = listOffset;
            subEditor.DisplayListAlign = listAlignment;
            subEditor.DisplayAutoSearch = autoSearch;
            subEditor.ResizeColumns = listResizeColumns;
            subEditor.BorderStyle = listBorderStyle;
            editor.SubEditor = subEditor;
            if (appearance != null)
            {
                Font font = appearance.Font;
                if (font != null)
                    editor.Font = zoomFactor != 1f && zoomFactor > 0f ? FontScaler.Scale(font, zoomFactor) : font;
                if (!appearance.BackColor.IsEmpty && appearance.BackColor.A == 255)
                    editor.BackColor = appearance.BackColor;
                if (!appearance.ForeColor.IsEmpty)
                    editor.ForeColor = appearance.ForeColor;
                editor.AlignHorz = ToHorizontalAlignment2(appearance.HorizontalAlignment);
                editor.AlignVert = ToVerticalAlignment2(appearance.VerticalAlignment);
                editor.RightToLeft = appearance.RightToLeft ? RightToLeft.Yes : RightToLeft.No;
            }
            return editor;
        }

        /// <summary>Gets the value of the row picked in the list, or the value of the typed text.</summary>
        public override object GetEditorValue()
        {
            if (editorControl == null)
                return null;
            string text = editorControl.Text;
            if (subEditor != null)
            {
                object picked = subEditor.GetValue();
                if (picked != null && string.Equals(DisplayTextOf(picked), text, StringComparison.CurrentCulture))
                    return picked;
            }
            return ValueOfText(text);
        }

        /// <summary>Shows a cell value in the editor and selects its row in the list.</summary>
        public override void SetEditorValue(object value)
        {
            if (editorControl == null)
                return;
            if (subEditor != null)
                subEditor.SetValue(value);
            editorControl.Text = DisplayTextOf(value);
        }

        /// <summary>Gets the list of the editor.</summary>
        public override ISubEditor SubEditor
        {
            get { return subEditor; }
            set { subEditor = value as AutoSearchSpread; }
        }

        /// <summary>Gets whether the point is on the drop-down button of a cell that shows it.</summary>
        public override object IsReservedLocation(Graphics g, int x, int y, Rectangle rc, Appearance appearance, object value, float zoomFactor)
        {
            if (appearance == null || !appearance.DrawPrimaryButton)
                return null;
            Rectangle inner = appearance.CellPadding.IsEmpty ? rc : BaseCellType.GetInnerRectangle(appearance.CellPadding, rc, zoomFactor);
            return GetButtonRectangle(inner, appearance, zoomFactor).Contains(x, y) ? this : null;
        }

        /// <summary>Gets the cursor over the drop-down button.</summary>
        public override Cursor GetReservedCursor(object o)
        {
            return o == this ? Cursors.Arrow : null;
        }

        #endregion

        #region Painting

        private Rectangle GetButtonRectangle(Rectangle r, Appearance appearance, float zoomFactor)
        {
            int width = Math.Min(r.Width, (int)Math.Round(ButtonWidth * (zoomFactor > 0f ? zoomFactor : 1f)));
            bool left = buttonAlign == ButtonAlign.Left;
            if (appearance != null && appearance.RightToLeft)
                left = !left;
            return new Rectangle(left ? r.X : r.Right - width, r.Y, width, r.Height);
        }

        /// <summary>
        /// Paints the cell: the back colour and picture, the text of the row the value stands for, and
        /// the drop-down button when the appearance asks for it.
        /// </summary>
        public override void PaintCell(Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
        {
            if (g == null || r.Width <= 0 || r.Height <= 0)
                return;
            if (appearance == null)
                appearance = new Appearance();
            Color backColor, foreColor;
            BaseCellType.ResolveColors(appearance, isSelected, isLocked, value, out backColor, out foreColor);
            if (appearance.IsGrayscale)
            {
                backColor = ElementWindowless.ToGrayscale(backColor);
                foreColor = ElementWindowless.ToGrayscale(foreColor);
            }
            if (!backColor.IsEmpty && backColor.A > 0)
            {
                using (SolidBrush brush = new SolidBrush(backColor))
                    g.FillRectangle(brush, r);
            }
            if (backgroundImage != null)
                backgroundImage.Paint(g, r.X, r.Y, r.Width, r.Height, appearance.IsGrayscale);
            Rectangle inner = appearance.CellPadding.IsEmpty ? r : BaseCellType.GetInnerRectangle(appearance.CellPadding, r, zoomFactor);
            if (inner.Width <= 0 || inner.Height <= 0)
                return;
            Rectangle textRect = inner;
            if (appearance.DrawPrimaryButton)
            {
                Rectangle button = GetButtonRectangle(inner, appearance, zoomFactor);
                if (appearance.VisualStyles != VisualStyles.Off && ComboBoxRenderer.IsSupported)
                    ComboBoxRenderer.DrawDropDownButton(g, button, ComboBoxState.Normal);
                else
                    ControlPaint.DrawComboButton(g, button, ButtonState.Normal);
                if (button.X == inner.X)
                    textRect.X += button.Width;
                textRect.Width -= button.Width;
            }
            string text = DisplayTextOf(value);
            if (string.IsNullOrEmpty(text) || textRect.Width <= 0)
                return;
            Font font = appearance.Font ?? Control.DefaultFont;
            bool disposeFont = false;
            if (zoomFactor != 1f && zoomFactor > 0f)
            {
                font = FontScaler.Scale(font, zoomFactor);
                disposeFont = true;
            }
            try
            {
                DrawTextArgs args = new DrawTextArgs(g, text, font, foreColor.IsEmpty ? SystemColors.WindowText : foreColor, textRect);
                args.HorizontalAlignment = appearance.HorizontalAlignment == CellHorizontalAlignment.General ? (appearance.RightToLeft ? HorizontalAlignment.Right : HorizontalAlignment.Left) : ToHorizontalAlignment2(appearance.HorizontalAlignment);
                args.VerticalAlignment = appearance.VerticalAlignment == CellVerticalAlignment.General ? VerticalAlignment.Bottom : ToVerticalAlignment2(appearance.VerticalAlignment);
                args.RightToLeft = appearance.RightToLeft;
                args.StringTrimming = stringTrim;
                TextHelper.Draw(args);
            }
            finally
            {
                if (disposeFont)
                    font.Dispose();
            }
        }

        /// <summary>Gets the size that shows the text of the row (and the button) whole.</summary>
        public override Size GetPreferredSize(Graphics g, Size size, Appearance appearance, object value, float zoomFactor)
        {
            if (g == null)
                return size;
            if (appearance == null)
                appearance = new Appearance();
            string text = DisplayTextOf(value);
            Font font = appearance.Font ?? Control.DefaultFont;
            bool disposeFont = false;
            if (zoomFactor != 1f && zoomFactor > 0f)
            {
                font = FontScaler.Scale(font, zoomFactor);
                disposeFont = true;
            }
            try
            {
                Size textSize = string.IsNullOrEmpty(text) ? new Size(0, font.Height) : TextRenderer.MeasureText(g, text, font, Size.Empty, TextFormatFlags.NoPadding | TextFormatFlags.SingleLine);
                int width = textSize.Width + 2;
                if (appearance.DrawPrimaryButton)
                    width += (int)Math.Round(ButtonWidth * (zoomFactor > 0f ? zoomFactor : 1f));
                return BaseCellType.GetSizeWithPadding(new Size(width, Math.Max(textSize.Height, font.Height) + 2), appearance.CellPadding, zoomFactor);
            }
            finally
            {
                if (disposeFont)
                    font.Dispose();
            }
        }

        #endregion

        #region Copy and serialization

        /// <summary>Creates a copy of the cell type (sharing its data source).</summary>
        public override object Clone()
        {
            object copy = base.Clone();
            MultiColumnComboBoxCellType combo = copy as MultiColumnComboBoxCellType;
            if (combo != null && !ReferenceEquals(combo, this))
            {
                combo.backgroundImage = backgroundImage == null ? null : (Picture)backgroundImage.Clone();
                combo.editorControl = null;
                combo.subEditor = null;
            }
            return copy;
        }

        /// <summary>Returns the name of the cell type.</summary>
        public override string ToString()
        {
            return "MultiColumnComboBoxCellType";
        }

        /// <summary>Writes the settings that differ from the defaults (the data source is not written).</summary>
        public virtual bool Serialize(XmlTextWriter w)
        {
            if (!string.IsNullOrEmpty(dataMemberList)) Serializer.SerializeString(dataMemberList, "DataMemberList", w);
            if (dataColumn != 0) w.WriteElementString("DataColumn", XmlConvert.ToString(dataColumn));
            if (!string.IsNullOrEmpty(dataColumnName)) Serializer.SerializeString(dataColumnName, "DataColumnName", w);
            if (columnEdit != 0) w.WriteElementString("ColumnEdit", XmlConvert.ToString(columnEdit));
            if (!string.IsNullOrEmpty(columnEditName)) Serializer.SerializeString(columnEditName, "ColumnEditName", w);
            if (!editable) w.WriteElementString("Editable", "false");
            if (autoSearch != AutoSearch.SingleCharacter) Serializer.SerializeEnum(autoSearch, "AutoSearch", w);
            if (acceptsArrowKeys != AcceptsArrowKeys.None) Serializer.SerializeEnum(acceptsArrowKeys, "AcceptsArrowKeys", w);
            if (buttonAlign != ButtonAlign.Right) Serializer.SerializeEnum(buttonAlign, "ButtonAlign", w);
            if (listAlignment != ListAlignment.Left) Serializer.SerializeEnum(listAlignment, "ListAlignment", w);
            if (listWidth != -1) w.WriteElementString("ListWidth", XmlConvert.ToString(listWidth));
            if (listOffset != 0) w.WriteElementString("ListOffset", XmlConvert.ToString(listOffset));
            if (maxDrop != 8) w.WriteElementString("MaxDrop", XmlConvert.ToString(maxDrop));
            if (stringTrim != StringTrimming.None) Serializer.SerializeEnum(stringTrim, "StringTrim", w);
            if (backgroundImage != null) Serializer.SerializeObject(backgroundImage, "BackgroundImage", w);
            if (listBorderStyle != BorderStyle.FixedSingle) Serializer.SerializeEnum(listBorderStyle, "ListBorderStyle", w);
            if (listResizeColumns != ListResizeColumns.ByDataType) Serializer.SerializeEnum(listResizeColumns, "ListResizeColumns", w);
            if (!showColumnHeaders) w.WriteElementString("ShowColumnHeaders", "false");
            if (!showGridLines) w.WriteElementString("ShowGridLines", "false");
            return true;
        }

        /// <summary>Reads what <see cref="Serialize"/> wrote.</summary>
        public virtual bool Deserialize(XmlNodeReader r)
        {
            if (r.IsEmptyElement)
                return true;
            int depth = r.Depth;
            string element = null;
            while (r.Read())
            {
                if (r.NodeType == XmlNodeType.Element && r.Depth == depth + 1)
                {
                    element = r.Name;
                    if (element == "BackgroundImage")
                    {
                        backgroundImage = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(Picture)) as Picture;
                        element = null;
                    }
                }
                else if (r.NodeType == XmlNodeType.Text && element != null)
                    ReadValue(element, r.Value);
                else if (r.NodeType == XmlNodeType.EndElement)
                {
                    if (r.Depth <= depth)
                        break;
                    element = null;
                }
            }
            return true;
        }

        private void ReadValue(string name, string value)
        {
            switch (name)
            {
                case "DataMemberList": dataMemberList = value; break;
                case "DataColumn": dataColumn = XmlConvert.ToInt32(value); break;
                case "DataColumnName": dataColumnName = value; break;
                case "ColumnEdit": columnEdit = XmlConvert.ToInt32(value); break;
                case "ColumnEditName": columnEditName = value; break;
                case "Editable": editable = XmlConvert.ToBoolean(value.ToLowerInvariant()); break;
                case "AutoSearch": autoSearch = (AutoSearch)Serializer.DeserializeEnumValue(value, typeof(AutoSearch)); break;
                case "AcceptsArrowKeys": acceptsArrowKeys = (AcceptsArrowKeys)Serializer.DeserializeEnumValue(value, typeof(AcceptsArrowKeys)); break;
                case "ButtonAlign": buttonAlign = (ButtonAlign)Serializer.DeserializeEnumValue(value, typeof(ButtonAlign)); break;
                case "ListAlignment": listAlignment = (ListAlignment)Serializer.DeserializeEnumValue(value, typeof(ListAlignment)); break;
                case "ListWidth": listWidth = XmlConvert.ToInt32(value); break;
                case "ListOffset": listOffset = XmlConvert.ToInt32(value); break;
                case "MaxDrop": maxDrop = XmlConvert.ToInt32(value); break;
                case "StringTrim": stringTrim = (StringTrimming)Serializer.DeserializeEnumValue(value, typeof(StringTrimming)); break;
                case "ListBorderStyle": listBorderStyle = (BorderStyle)Serializer.DeserializeEnumValue(value, typeof(BorderStyle)); break;
                case "ListResizeColumns": listResizeColumns = (ListResizeColumns)Serializer.DeserializeEnumValue(value, typeof(ListResizeColumns)); break;
                case "ShowColumnHeaders": showColumnHeaders = XmlConvert.ToBoolean(value.ToLowerInvariant()); break;
                case "ShowGridLines": showGridLines = XmlConvert.ToBoolean(value.ToLowerInvariant()); break;
            }
        }

        #endregion
    }
}
