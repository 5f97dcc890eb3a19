/*
 * Defines a cell type whose value picks one entry from a list of captions and shows the whole list
 * through FpMultiOption, with at most one entry marked. EditorValue decides what the cell value
 * holds: the selected position, the selected caption, or the ItemData string at that position.
 * Format, Parse, PaintCell, GetEditorValue and SetEditorValue each convert between that value and
 * an index into Items. An FpMultiOption editor is created or reused, set up from these settings
 * and the Appearance, and kept in EditorControl until editing stops or is cancelled; property
 * setters pass changes to it while it is kept. Settings persist through binary serialization,
 * where a save version decides which fields are read, and through XML in Serialize and
 * Deserialize.
 */
namespace FarPoint.Win.Spread.CellType
{
    using FarPoint.Win.Spread;
    using System;
    using System.Collections;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;
    using System.Runtime.CompilerServices;
    using System.Runtime.Serialization;
    using System.Security.Permissions;
    using System.Xml;

    [Serializable, FpDescription(nameof(MultiOptionCellType))]
    public class MultiOptionCellType : BaseCellType, ISerializeSupport, ISerializable, IReuseEditorControl2, IReuseEditorControl, GrapeCity.Spreadsheet.ICellType, GrapeCity.CalcEngine.ICloneable<GrapeCity.Spreadsheet.ICellType>, GrapeCity.Spreadsheet.ICellRenderer
    {
        private ButtonTextAlign mtextAlign;
        private RadioOrientation morientation;
        /// <summary>
        /// Item captions. In every mode the selected index is a position in this array, and -1
        /// means nothing is selected.
        /// </summary>
        private string[] mlist;
        private bool mnemonic;
        private RadioPicture mpicture;
        private Picture backgroundPict;
        /// <summary>
        /// The editor in use. GetEditorControl and InitializeEditorControl set it, StopEditing and
        /// CancelEditing clear it, and property setters update it while it is set.
        /// </summary>
        internal FpMultiOption EditorControl;
        /// <summary>
        /// Selects which of the three value forms the cell holds; every conversion method switches
        /// on it.
        /// </summary>
        private EditorValue meditorvalue;
        /// <summary>
        /// Item data, matched to mlist by position. The two arrays may differ in length, so lookups
        /// check the index against the relevant length before using it.
        /// </summary>
        private string[] mitemData;
        private bool mcompact;
        /// <summary>
        /// Equals the save version that GetObjectData writes. The deserialization constructor reads
        /// fields according to the version it finds.
        /// </summary>
        private const int MULTIOPTIONCELLTYPE_CURRENTVERSION = 2;

        /// <summary>
        /// Takes the base copy, then gives it clones of the background picture and of each non-null
        /// state image in slots 0 to 3. If the base returns this same instance, it is returned as
        /// is and no images are copied.
        /// </summary>
        public override object Clone()
        {
            MultiOptionCellType type = (MultiOptionCellType) base.Clone();
            if (type == this)
            {
                return this;
            }
            if (this.BackgroundImage != null)
            {
                type.BackgroundImage = (Picture) this.BackgroundImage.Clone();
            }
            for (int i = 0; i < 4; i++)
            {
                if (((this.Picture != null) && (this.Picture[i] != null)))
                {
                    type.Picture[i] = (Image) this.Picture[i].Clone();
                }
            }
            return type;
        }

        [DefaultValue(false), FpDescription("MultiOptionCellType.Compact")]
        public bool Compact
        {
            get
            {
                return this.mcompact;
            }
            set
            {
                this.mcompact = value;
            }
        }

        public MultiOptionCellType()
        {
            this.mtextAlign = ButtonTextAlign.Right;
            this.morientation = RadioOrientation.Horizontal;
            this.mlist = new string[0];
            this.meditorvalue = EditorValue.Index;
            this.mitemData = new string[0];
            this.mpicture = new RadioPicture();
        }

        /// <summary>
        /// Applies the defaults and then copies every setting from cellType. The caption and
        /// item-data arrays, the RadioPicture and the background Picture are assigned by reference,
        /// so both instances share them, unlike Clone, which clones the images.
        /// </summary>
        public MultiOptionCellType(MultiOptionCellType cellType)
        {
            this.mtextAlign = ButtonTextAlign.Right;
            this.morientation = RadioOrientation.Horizontal;
            this.mlist = new string[0];
            this.meditorvalue = EditorValue.Index;
            this.mitemData = new string[0];
            this.mtextAlign = cellType.mtextAlign;
            this.morientation = cellType.morientation;
            this.mlist = cellType.mlist;
            this.mnemonic = cellType.mnemonic;
            this.mpicture = cellType.mpicture;
            this.backgroundPict = cellType.backgroundPict;
            this.meditorvalue = cellType.meditorvalue;
            this.mitemData = cellType.mitemData;
            this.mcompact = cellType.Compact;
        }

        /// <summary>
        /// Reads fields by the stored save version. Version 0 gives only the basic layout fields
        /// and keeps the defaults EditorValue.Index and empty item data. Version 1 adds the editor
        /// value and item data, and version 2 adds compact. For example, a version 1 stream leaves
        /// Compact false.
        /// </summary>
        protected MultiOptionCellType(SerializationInfo info, StreamingContext context)
        {
            this.mtextAlign = ButtonTextAlign.Right;
            this.morientation = RadioOrientation.Horizontal;
            this.mlist = new string[0];
            this.meditorvalue = EditorValue.Index;
            this.mitemData = new string[0];
            int @int = info.GetInt32("MultiOptionCellType_saveVersion");
            this.mtextAlign = (ButtonTextAlign) info.GetValue("mtextAlign", typeof(ButtonTextAlign));
            this.morientation = (RadioOrientation) info.GetValue("morientation", typeof(RadioOrientation));
            this.mlist = (string[]) info.GetValue("mlist", typeof(string[]));
            this.mnemonic = info.GetBoolean("mnemonic");
            this.mpicture = (RadioPicture) info.GetValue("mpicture", typeof(RadioPicture));
            this.backgroundPict = (Picture) info.GetValue("backgroundPict", typeof(Picture));
            if (@int > 0)
            {
                this.meditorvalue = (EditorValue) info.GetValue("meditorvalue", typeof(EditorValue));
                this.mitemData = (string[]) info.GetValue("mitemData", typeof(string[]));
            }
            if (@int > 1)
            {
                this.mcompact = info.GetBoolean("compact");
            }
        }

        /// <summary>
        /// Prints the cell by rendering it to a bitmap with no extra settings, and always reports
        /// that it drew.
        /// </summary>
        bool GrapeCity.Spreadsheet.ICellRenderer.Draw(GrapeCity.Spreadsheet.Printing.PrintingContext ctx, ref GrapeCity.Spreadsheet.CfExecutedResult cfResult, object value, GrapeCity.Drawing.Rectangle cellRect)
        {
            RenderCellToBitmap(ctx, ref cfResult, value, cellRect, null);
            return true;
        }

        /// <summary>
        /// Writes save version 2 and all settings under the names the deserialization constructor
        /// reads.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter=true), SecurityPermission(SecurityAction.LinkDemand, SerializationFormatter=true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("MultiOptionCellType_saveVersion", 2);
            info.AddValue("mtextAlign", this.mtextAlign);
            info.AddValue("morientation", this.morientation);
            info.AddValue("mlist", this.mlist);
            info.AddValue("mnemonic", this.mnemonic);
            info.AddValue("mpicture", this.mpicture);
            info.AddValue("backgroundPict", this.backgroundPict);
            info.AddValue("meditorvalue", this.meditorvalue);
            info.AddValue("mitemData", this.mitemData);
            info.AddValue("compact", this.Compact);
        }

        /// <summary>
        /// Converts the cell alignment into the editor's alignment type; any value not listed falls
        /// back to Left.
        /// </summary>
        protected virtual HorizontalAlignment ToHorizontalAlignment(CellHorizontalAlignment alignment)
        {
            switch (alignment)
            {
                case CellHorizontalAlignment.Left:
                    return HorizontalAlignment.Left;

                case CellHorizontalAlignment.Center:
                    return HorizontalAlignment.Center;

                case CellHorizontalAlignment.Right:
                    return HorizontalAlignment.Right;

                case CellHorizontalAlignment.Justify:
                    return HorizontalAlignment.Justify;

                case CellHorizontalAlignment.Distributed:
                    return HorizontalAlignment.Distributed;
            }
            return HorizontalAlignment.Left;
        }

        /// <summary>
        /// Same mapping for the vertical axis; any value not listed falls back to Top.
        /// </summary>
        protected virtual VerticalAlignment ToVerticalAlignment(CellVerticalAlignment alignment)
        {
            switch (alignment)
            {
                case CellVerticalAlignment.Top:
                    return VerticalAlignment.Top;

                case CellVerticalAlignment.Center:
                    return VerticalAlignment.Center;

                case CellVerticalAlignment.Bottom:
                    return VerticalAlignment.Bottom;

                case CellVerticalAlignment.Justify:
                    return VerticalAlignment.Justify;

                case CellVerticalAlignment.Distributed:
                    return VerticalAlignment.Distributed;
            }
            return VerticalAlignment.Top;
        }

        /// <summary>
        /// Turns a stored value into display text by the current mode; null gives an empty string.
        /// </summary>
        public override string Format(object value)
        {
            if (value == null)
            {
                return "";
            }
            switch (this.meditorvalue)
            {
                case EditorValue.String:
                    return value.ToString();

                case EditorValue.Index:
                {
                    ArrayList list2 = new ArrayList(this.mlist);
                    // Index lookup is done only for an int, or for a double with at most two
                    // decimals. Any other value, such as 1.234, breaks out and is shown as its own
                    // text.
                    if (!(value is int) && ((!(value is double) || (Math.Round((double) value, 2) != (double) value))))
                    {
                        break;
                    }
                    int index = -1;
                    try
                    {
                        // Convert.ToInt32 rounds halves to even, so 1.5 selects item 2 and 2.5
                        // also selects item 2. With items {"A","B","C"}, the value 1 gives "B",
                        // while 3 or -1 gives an empty string.
                        index = Convert.ToInt32(value);
                    }
                    catch
                    {
                    }
                    if ((index >= list2.Count) || (index <= -1))
                    {
                        return string.Empty;
                    }
                    return this.mlist[index].ToString();
                }
                case EditorValue.ItemData:
                {
                    ArrayList list = new ArrayList(this.mitemData);
                    // Finds the value's text in the item data and returns the caption at the same
                    // position. For example, item data {"y","n"} with captions {"Yes","No"} turns
                    // "n" into "No". No match, or a position past the last caption, gives an empty
                    // string.
                    int num2 = list.IndexOf(value.ToString());
                    if ((num2 != -1) && (num2 < this.mlist.Length))
                    {
                        return this.mlist[num2].ToString();
                    }
                    return string.Empty;
                }
            }
            // Reached for values that Index mode does not treat as a position, and for a mode not
            // handled above. Calc errors are shown as formula error text.
            if (value is GrapeCity.CalcEngine.CalcError)
            {
                GrapeCity.CalcEngine.CalcError error = (GrapeCity.CalcEngine.CalcError) value;
                return GrapeCity.CalcEngine.FormulaEngine.UnparseError(error);
            }
            return value.ToString();
        }

        /// <summary>
        /// Turns typed text back into a stored value; null or empty text gives null.
        /// </summary>
        public override object Parse(string s)
        {
            if ((s == null) || (s.Length == 0))
            {
                return null;
            }
            switch (this.meditorvalue)
            {
                case EditorValue.String:
                    return s;

                case EditorValue.Index:
                {
                    ArrayList list2 = new ArrayList(this.mlist);
                    // A caption match gives its position first. Otherwise the text is read as a
                    // number in the current culture and rounded, so "2" gives 2 when no item is
                    // captioned "2". Text that is not a number leaves -1.
                    int num = list2.IndexOf(s);
                    if ((num == -1) && (s.Length > 0))
                    {
                        try
                        {
                            double num2 = Convert.ToDouble(s);
                            num = Convert.ToInt32(num2);
                        }
                        catch
                        {
                        }
                    }
                    return num;
                }
                case EditorValue.ItemData:
                {
                    // Maps a caption to the item data at the same position. If the caption is
                    // missing or has no item data, the text itself is returned.
                    ArrayList list = new ArrayList(this.mlist);
                    int index = list.IndexOf(s);
                    if ((index != -1) && (index < this.mitemData.Length))
                    {
                        return this.mitemData[index];
                    }
                    break;
                }
            }
            return s;
        }

        /// <summary>
        /// Always builds a new FpMultiOption and sets it up through InitializeEditorControl, which
        /// also makes it the current EditorControl.
        /// </summary>
        public override System.Windows.Forms.Control GetEditorControl(Appearance appearance, float zoomFactor)
        {
            this.EditorControl = new FpMultiOption();
            this.InitializeEditorControl(this.EditorControl, appearance, zoomFactor);
            return this.EditorControl;
        }

        /// <summary>
        /// Forwards the editor's selection changes as this cell type's editor value-changed event.
        /// </summary>
        private void MultiOptionCellType_ValueChanged(object sender, EventArgs e)
        {
            this.FireEditorValueChanged(e);
        }

        /// <summary>
        /// Any FpMultiOption can be reused as this cell type's editor, because
        /// InitializeEditorControl resets each property it uses.
        /// </summary>
        public bool IsReusable(System.Windows.Forms.Control control)
        {
            return (control is FpMultiOption);
        }

        /// <summary>
        /// Copies the cell settings and appearance onto the control and makes it the current
        /// editor. The captions and item data are given as new ArrayLists, so the control's lists
        /// are separate from the arrays.
        /// </summary>
        public virtual void InitializeEditorControl(System.Windows.Forms.Control control, Appearance appearance, float zoomFactor)
        {
            this.EditorControl = (FpMultiOption) control;
            this.EditorControl.TextAlign = this.mtextAlign;
            this.EditorControl.Orientation = this.morientation;
            this.EditorControl.List = new ArrayList(this.mlist);
            this.EditorControl.Picture = this.mpicture;
            this.EditorControl.BackColor = appearance.BackColor;
            // A transparent fore color means none was set, so the control goes back to its own
            // default.
            if (appearance.ForeColor != Color.Transparent)
            {
                this.EditorControl.ForeColor = appearance.ForeColor;
            }
            else
            {
                this.EditorControl.ResetForeColor();
            }
            Font font = appearance.Font;
            if (zoomFactor != 1f)
            {
                font = FontScaler.Scale(font, zoomFactor);
            }
            this.EditorControl.Font = font;
            // The size is reset to the defaults before zooming, so a reused control is not scaled
            // twice; for example, zoom 1.5 applied twice would give 2.25 times the default.
            this.EditorControl.PictureHeight = FpMultiOption.DEFAULT_PICTURE_HEIGHT;
            this.EditorControl.PictureWidth = FpMultiOption.DEFAULT_PICTURE_WIDTH;
            if (zoomFactor != 1f)
            {
                this.EditorControl.PictureWidth = (int) (this.EditorControl.PictureWidth * zoomFactor);
                this.EditorControl.PictureHeight = (int) (this.EditorControl.PictureHeight * zoomFactor);
            }
            this.EditorControl.HorizontalAlignment = this.ToHorizontalAlignment(appearance.HorizontalAlignment);
            this.EditorControl.VerticalAlignment = this.ToVerticalAlignment(appearance.VerticalAlignment);
            this.EditorControl.UseMnemonic = this.mnemonic;
            this.EditorControl.BackgroundImage = this.backgroundPict;
            this.EditorControl.ItemData = new ArrayList(this.mitemData);
            this.EditorControl.VisualStyles = appearance.VisualStyles;
            this.EditorControl.Compact = this.Compact;
            // Detaching the handler while Value is reset to -1 keeps that reset from raising the
            // cell's value-changed event. Attaching it once afterward also keeps a reused control
            // from holding the handler twice.
            this.EditorControl.ValueChanged -= new EventHandler(this.MultiOptionCellType_ValueChanged);
            this.EditorControl.Value = -1;
            this.EditorControl.ValueChanged += new EventHandler(this.MultiOptionCellType_ValueChanged);
        }

        /// <summary>
        /// Reads the selection back as the current mode's value form; with no live editor the
        /// result is null.
        /// </summary>
        public override object GetEditorValue()
        {
            if ((this.EditorControl == null) || this.EditorControl.IsDisposed)
            {
                return null;
            }
            EditorValue meditorvalue = this.meditorvalue;
            switch (meditorvalue)
            {
                case EditorValue.String:
                {
                    if (this.EditorControl.Value == -1)
                    {
                        return null;
                    }
                    // The caption at the selected position. With mnemonics on, "&" markers are
                    // removed, so "&Yes" is returned as "Yes" and matches what SetEditorValue
                    // compares.
                    string str2 = this.EditorControl.List[this.EditorControl.Value].ToString();
                    if (!this.mnemonic)
                    {
                        return str2;
                    }
                    return str2.Replace("&", "");
                }
                case EditorValue.Index:
                    // The raw position, which is -1 when nothing is selected.
                    return this.EditorControl.Value;

                case EditorValue.ItemData:
                    // Gives the item data for the selection, or null when nothing is selected or
                    // the item data is shorter than the selected position.
                    if ((this.EditorControl.Value != -1) && (this.EditorControl.Value < this.EditorControl.ItemData.Count))
                    {
                        return this.EditorControl.ItemData[this.EditorControl.Value];
                    }
                    break;
            }
            return null;
        }

        /// <summary>
        /// Moves the editor's selection to match a stored value. Null and DBNull clear it to -1,
        /// and with no editor nothing happens.
        /// </summary>
        public override void SetEditorValue(object value)
        {
            if (this.EditorControl != null)
            {
                if ((value == null) || (value == DBNull.Value))
                {
                    this.EditorControl.Value = -1;
                    return;
                }
                if (this.meditorvalue == EditorValue.String)
                {
                    string str = value.ToString();
                    if (this.mnemonic)
                    {
                        // With mnemonics on, the value is compared to each caption with "&"
                        // removed, so "Yes" selects "&Yes". If nothing matches, in this branch or
                        // the next, the editor's current selection stays as it was.
                        for (int num = 0; num < this.mlist.Length; num++)
                        {
                            if (string.Compare(value.ToString(), this.mlist[num].ToString().Replace("&", "")) == 0)
                            {
                                this.EditorControl.Value = num;
                                break;
                            }
                        }
                    }
                    else if (this.EditorControl.List.Contains(str))
                    {
                        this.EditorControl.Value = this.EditorControl.List.IndexOf(str);
                    }
                }
                else if ((this.meditorvalue == EditorValue.ItemData) && (value is string))
                {
                    // Only a string can be matched against item data. A match past the last
                    // caption clears the selection, and a non-string value in this mode reaches
                    // the final else and also clears it.
                    int index = this.EditorControl.ItemData.IndexOf(value.ToString());
                    if ((index != -1) && (index < this.mlist.Length))
                    {
                        this.EditorControl.Value = index;
                    }
                    else
                    {
                        this.EditorControl.Value = -1;
                    }
                }
                else if (this.meditorvalue == EditorValue.Index)
                {
                    // The value is read as a number in the current culture and rounded, so 1.6
                    // selects position 2. Anything that cannot be converted gives -1, and an
                    // integer out of range is passed to the control unchanged.
                    int num3;
                    try
                    {
                        double num2 = Convert.ToDouble(value);
                        num3 = Convert.ToInt32(num2);
                    }
                    catch
                    {
                        num3 = -1;
                    }
                    this.EditorControl.Value = num3;
                }
                else
                {
                    this.EditorControl.Value = -1;
                }
            }
        }

        /// <summary>
        /// An option list needs no text selection or clipboard setup, so nothing happens when
        /// editing starts.
        /// </summary>
        public override void StartEditing(EventArgs e, bool selectAll, bool autoClipboard)
        {
        }

        /// <summary>
        /// Raises the cancel event while EditorControl is still set, then removes the images from
        /// the control and lets go of it.
        /// </summary>
        public override void CancelEditing()
        {
            this.FireEditingCanceled();
            if (this.EditorControl != null)
            {
                this.EditorControl.Picture = null;
                this.EditorControl.BackgroundImage = null;
                this.EditorControl = null;
            }
        }

        /// <summary>
        /// Raises the stop event, lets go of the editor and always reports that editing stopped.
        /// </summary>
        public override bool StopEditing()
        {
            this.FireEditingStopped();
            if (this.EditorControl != null)
            {
                this.EditorControl = null;
            }
            return true;
        }

        /// <summary>
        /// With mnemonics on, Alt plus a key that matches any caption's mnemonic is taken by the
        /// cell. For example, with items "&amp;Yes" and "&amp;No", Alt+N returns true.
        /// </summary>
        public override bool IsReservedKey(System.Windows.Forms.KeyEventArgs e)
        {
            if (this.mnemonic && e.Alt)
            {
                for (int i = 0; i < this.Items.GetLength(0); i++)
                {
                    if (System.Windows.Forms.Control.IsMnemonic((char) e.KeyValue, this.Items[i].ToString()))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Every point inside the padded cell area belongs to this cell type, so a click there goes
        /// to the options rather than to the sheet.
        /// </summary>
        public override object IsReservedLocation(Graphics g, int x, int y, Rectangle rc, Appearance appearance, object value, float zoomFactor)
        {
            rc = BaseCellType.ApplyCellPadding(appearance.CellPadding, rc, zoomFactor);
            if (rc.Contains(x, y))
            {
                return this;
            }
            return null;
        }

        /// <summary>
        /// The cursor over the reserved area is always the standard arrow.
        /// </summary>
        public override System.Windows.Forms.Cursor GetReservedCursor(object o)
        {
            return System.Windows.Forms.Cursors.Arrow;
        }

        /// <summary>
        /// Draws the options without an editor. It first finds the selected index from the value in
        /// the same way the editor methods do, then picks colors, fills the background and hands
        /// layout and drawing to FpMultiOption.DoPaint.
        /// </summary>
        public override void PaintCell(Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
        {
            System.Drawing.Color foreColor;
            int index = -1;
            if ((value != null) && (this.meditorvalue == EditorValue.String))
            {
                if ((value is string) && !this.mnemonic)
                {
                    // Array.IndexOf on an object array uses Equals, so the match against a caption
                    // is exact and case-sensitive.
                    index = Array.IndexOf<object>(this.mlist, value);
                }
                else if ((value is string) && this.mnemonic)
                {
                    for (int i = 0; i < this.mlist.Length; i++)
                    {
                        // Compares against each caption with "&" removed, so "No" selects "&No".
                        if (string.Compare(value.ToString(), this.mlist[i].ToString().Replace("&", "")) == 0)
                        {
                            index = i;
                            break;
                        }
                    }
                }
            }
            else if ((value != null) && (this.meditorvalue == EditorValue.Index))
            {
                try
                {
                    // Unlike SetEditorValue, which uses the current culture, painting converts
                    // numbers with the invariant culture and rounds them the same way.
                    double num2 = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                    index = Convert.ToInt32(num2, CultureInfo.InvariantCulture);
                }
                catch
                {
                    index = -1;
                }
            }
            else if ((value != null) && (this.meditorvalue == EditorValue.ItemData))
            {
                // Linear search of the item data. The found position is used only if a caption
                // exists at it; otherwise index stays -1 and nothing is drawn as selected.
                string objA = value.ToString();
                int num4 = 0;
                bool flag = false;
                while (num4 < this.mitemData.Length)
                {
                    if (string.Compare(this.mitemData[num4], objA) == 0)
                    {
                        flag = true;
                        break;
                    }
                    num4++;
                }
                if (flag && (num4 < this.mlist.Length))
                {
                    index = num4;
                }
            }
            Color backColor = appearance.BackColor;
            Color color2 = appearance.ForeColor;
            // Locked colors are applied first and selection colors second, so a selected locked
            // cell uses the selection colors wherever they are set.
            if (isLocked)
            {
                if (!appearance.LockBackColor.IsEmpty)
                {
                    backColor = appearance.LockBackColor;
                }
                if (!appearance.LockForeColor.IsEmpty)
                {
                    color2 = appearance.LockForeColor;
                }
            }
            if (isSelected)
            {
                if (!appearance.SelectionBackColor.IsEmpty)
                {
                    backColor = appearance.SelectionBackColor;
                }
                if (!appearance.SelectionForeColor.IsEmpty)
                {
                    color2 = appearance.SelectionForeColor;
                }
            }
            // Conditional formatting may replace the text color held in color2.
            bool useForeColor = ConditionalFormattingUtils.IsUsedForeColorFromConditionalFormatting(appearance, base.ExtraRendererSettings, value, ref color2);
            using (SolidBrush brush = new SolidBrush(backColor))
            {
                // The whole cell is filled before padding is applied, so the padding area also
                // gets the back color.
                g.FillRectangle(brush, RectangleClamp.ClampRectangle(r));
            }
            r = BaseCellType.ApplyCellPadding(appearance.CellPadding, r, zoomFactor);
            // When padding leaves no area, nothing besides the background fill is drawn.
            if (r != Rectangle.Empty)
            {
                System.Drawing.Drawing2D.GraphicsState gstate = g.Save();
                g.IntersectClip(r);
                Font font = appearance.Font;
                if (font == null)
                {
                    font = System.Windows.Forms.Control.DefaultFont;
                }
                if (zoomFactor != 1f)
                {
                    font = FontScaler.Scale(font, zoomFactor);
                }
                // The option picture is 14 by 14 pixels at zoom 1 and is truncated when scaled; at
                // zoom 1.25 it becomes 17 by 17.
                int defaultPictureWidth = 14;
                int defaultPictureHeight = 14;
                if (zoomFactor != 1f)
                {
                    defaultPictureWidth = (int) (defaultPictureWidth * zoomFactor);
                    defaultPictureHeight = (int) (defaultPictureHeight * zoomFactor);
                }
                if ((this.backgroundPict != null))
                {
                    this.backgroundPict.Paint(g, r.X, r.Y, r.Width, r.Height, appearance.IsGrayscale);
                }
                System.Drawing.RectangleF cellRect = r;
                // The enhanced conditional format is drawn after the background picture and before
                // the options, so it appears beneath them.
                this.PaintEnhancedConditionalFormat(g, r, appearance, value, isSelected, isLocked, zoomFactor, ref cellRect);
                foreColor = color2;
                if (appearance.IsGrayscale)
                {
                    // In grayscale the same call gets one extra true argument before Compact;
                    // otherwise the arguments are identical.
                    FarPoint.Win.Spread.CellType.FpMultiOption.DoPaint(g, r, System.Drawing.Color.Empty, foreColor, font, this.ToHorizontalAlignment(appearance.HorizontalAlignment), this.ToVerticalAlignment(appearance.VerticalAlignment), this.mtextAlign, this.morientation, this.mpicture, new ArrayList(this.mlist), index, -1, false, this.mnemonic, (Picture) null, isLocked, defaultPictureWidth, defaultPictureHeight, -1, appearance.VisualStyles, appearance.RightToLeft, true, this.Compact);
                }
                else
                {
                    FarPoint.Win.Spread.CellType.FpMultiOption.DoPaint(g, r, System.Drawing.Color.Empty, foreColor, font, this.ToHorizontalAlignment(appearance.HorizontalAlignment), this.ToVerticalAlignment(appearance.VerticalAlignment), this.mtextAlign, this.morientation, this.mpicture, new ArrayList(this.mlist), index, -1, false, this.mnemonic, (Picture) null, isLocked, defaultPictureWidth, defaultPictureHeight, -1, appearance.VisualStyles, appearance.RightToLeft, this.Compact);
                }
                g.Restore(gstate);
                // Only a zoomed font is disposed. At zoom 1 the font is the appearance font or
                // Control.DefaultFont, which this method does not own.
                if (zoomFactor != 1f)
                {
                    font.Dispose();
                    font = null;
                }
            }
        }

        /// <summary>
        /// Uses the same 14-pixel picture size, zoomed, to measure the option list, then adds the
        /// cell padding. The appearance font is passed as it is.
        /// </summary>
        public override System.Drawing.Size GetPreferredSize(Graphics g, System.Drawing.Size size, Appearance appearance, object value, float zoomFactor)
        {
            int defaultPictureWidth = 14;
            int defaultPictureHeight = 14;
            if (zoomFactor != 1f)
            {
                defaultPictureWidth = (int) (defaultPictureWidth * zoomFactor);
                defaultPictureHeight = (int) (defaultPictureHeight * zoomFactor);
            }
            size = FarPoint.Win.Spread.CellType.FpMultiOption.GetPreferredSize(g, appearance.Font, this.mtextAlign, this.morientation, this.mpicture, new ArrayList(this.mlist), defaultPictureWidth, defaultPictureHeight, this.Compact);
            size = BaseCellType.AddCellPaddingToSize(size, appearance.CellPadding, zoomFactor);
            return size;
        }
        [FpDescription("MultiOptionCellType.ItemData")]
        public string[] ItemData
        {
            get
            {
                return this.mitemData;
            }
            // Replaces the item data and, while an editor is live, gives it a fresh list of the
            // new values.
            set
            {
                this.mitemData = (string[]) value;
                if (this.EditorControl != null)
                {
                    this.EditorControl.ItemData = new ArrayList(this.mitemData);
                }
            }
        }

        /// <summary>
        /// The designer writes ItemData only when it has entries.
        /// </summary>
        private bool ShouldSerializeItemData()
        {
            return (this.mitemData != null) && (this.mitemData.Length != 0);
        }

        [DefaultValue((EditorValue.Index)), FpDescription("MultiOptionCellType.EditorValue")]
        public EditorValue EditorValue
        {
            get
            {
                return this.meditorvalue;
            }
            // Changing the mode does not touch a live editor; the new mode applies the next time
            // the value is read or written.
            set
            {
                this.meditorvalue = (EditorValue) value;
            }
        }

        [FpDescription("MultiOptionCellType.BackgroundImage")]
        public Picture BackgroundImage
        {
            get
            {
                return this.backgroundPict;
            }
            // Also updates the background of a live editor.
            set
            {
                this.backgroundPict = value;
                if (this.EditorControl != null)
                {
                    this.EditorControl.BackgroundImage = this.backgroundPict;
                }
            }
        }

        /// <summary>
        /// The background image is written only when one is set and the shared picture check
        /// accepts it.
        /// </summary>
        private bool ShouldSerializeBackgroundImage()
        {
            if (this.backgroundPict == null)
            {
                return false;
            }
            return this.ShouldSerializeFarPointPicture(this.backgroundPict);
        }

        [DefaultValue(false), FpDescription("MultiOptionCellType.UseMnemonic")]
        public bool UseMnemonic
        {
            get
            {
                return this.mnemonic;
            }
            // Also switches mnemonic handling on a live editor, so its captions and the key check
            // in IsReservedKey stay in step.
            set
            {
                this.mnemonic = value;
                if (this.EditorControl != null)
                {
                    this.EditorControl.UseMnemonic = this.mnemonic;
                }
            }
        }

        [FpDescription("MultiOptionCellType.TextAlign"), DefaultValue(ButtonTextAlign.Right)]
        public ButtonTextAlign TextAlign
        {
            get
            {
                return this.mtextAlign;
            }
            set
            {
                this.mtextAlign = value;
                if (this.EditorControl != null)
                {
                    this.EditorControl.TextAlign = this.mtextAlign;
                }
            }
        }

        [FpDescription("MultiOptionCellType.Orientation"), DefaultValue(RadioOrientation.Horizontal)]
        public RadioOrientation Orientation
        {
            get
            {
                return this.morientation;
            }
            set
            {
                this.morientation = value;
                if (this.EditorControl != null)
                {
                    this.EditorControl.Orientation = this.morientation;
                }
            }
        }

        [FpDescription("MultiOptionCellType.Items")]
        public string[] Items
        {
            get
            {
                return this.mlist;
            }
            set
            {
                // Replaces the captions and gives a live editor a fresh list of them. Stored index
                // values are not changed, so an index may now point at a different caption or past
                // the end.
                this.mlist = (string[]) value;
                if (this.EditorControl != null)
                {
                    this.EditorControl.List = new ArrayList(this.mlist);
                }
            }
        }

        /// <summary>
        /// The designer writes Items only when there are captions.
        /// </summary>
        private bool ShouldSerializeItems()
        {
            return (this.mlist != null) && (this.mlist.Length != 0);
        }

        /// <summary>
        /// Picture counts as changed when any of its four image slots holds an image.
        /// </summary>
        private bool ShouldSerializePicture()
        {
            for (int i = 0; i < 4; i++)
            {
                if (this.mpicture[i] != null)
                {
                    return true;
                }
            }
            return false;
        }

        [FpDescription("MultiOptionCellType.Picture"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RadioPicture Picture
        {
            get
            {
                return this.mpicture;
            }
            set
            {
                // Null is replaced with an empty RadioPicture, so after this setter the picture is
                // never null.
                if (value != null)
                {
                    this.mpicture = value;
                }
                else
                {
                    this.mpicture = new RadioPicture();
                }
                if (this.EditorControl != null)
                {
                    this.EditorControl.Picture = this.mpicture;
                }
            }
        }

        /// <summary>
        /// Writes the settings as XML elements: the background picture, a List of ListItem captions
        /// when there are any, Orientation, each non-null image with its slot index, TextAlign,
        /// EditorValue, ItemData entries when there are any, then compact and UseMnemonic.
        /// Deserialize stops at the end of UseMnemonic, so it must stay the last element.
        /// </summary>
        public virtual bool Serialize(XmlTextWriter w)
        {
            if (this.backgroundPict != null)
            {
                Serializer.SerializeObject(this.backgroundPict, "BackgroundImage", w);
            }
            if (this.mlist.Length > 0)
            {
                int index;
                w.WriteStartElement("List");
                for (index = 0; index < this.mlist.Length; index++)
                {
                    Serializer.SerializeString(this.mlist[index], "ListItem", w);
                }
                w.WriteEndElement();
            }
            Serializer.SerializeEnum(this.morientation, "Orientation", w);
            for (int i = 0; i < 4; i++)
            {
                if (this.mpicture[i] != null)
                {
                    w.WriteStartElement("Picture");
                    w.WriteAttributeString("index", i.ToString(CultureInfo.InvariantCulture));
                    Serializer.SerializeImage(this.mpicture[i], null, w);
                    w.WriteEndElement();
                }
            }
            Serializer.SerializeEnum(this.mtextAlign, "TextAlign", w);
            Serializer.SerializeEnum(this.meditorvalue, "EditorValue", w);
            if (this.mitemData.Length > 0)
            {
                int index;
                w.WriteStartElement("ItemData");
                for (index = 0; index < this.mitemData.Length; index++)
                {
                    Serializer.SerializeString(this.mitemData[index], "ItemDataListItem", w);
                }
                w.WriteEndElement();
            }
            // bool.ToString gives "True" or "False", which Deserialize lowercases before
            // XmlConvert.ToBoolean reads it.
            w.WriteElementString("compact", this.Compact.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("UseMnemonic", this.mnemonic.ToString(CultureInfo.InvariantCulture));
            return true;
        }

        /// <summary>
        /// Reads the elements that Serialize writes, using one flag for each open element to decide
        /// what the next text node belongs to. Captions and item data are gathered first and
        /// replace the current arrays only when at least one entry was read, so a missing List or
        /// ItemData keeps the existing values.
        /// </summary>
        public virtual bool Deserialize(XmlNodeReader r)
        {
            // When true, the loop reads the next node before handling it. It is cleared after a
            // nested object read, so the next pass handles the node the reader is on without
            // skipping it.
            bool flag = true;
            bool flag2 = false;
            bool flag3 = false;
            bool flag4 = false;
            bool flag5 = false;
            bool flag6 = false;
            bool flag7 = false;
            bool flag8 = false;
            bool flag9 = false;
            bool flag10 = false;
            bool flag11 = false;
            bool finished = false;
            StringCollection values = new StringCollection();
            int num = 0;
            StringCollection strs2 = new StringCollection();
            // An empty element holds no settings, so the current ones are kept.
            if (r.IsEmptyElement)
            {
                return true;
            }
            while (!finished)
            {
                if (flag)
                {
                    // If the input ends before UseMnemonic closes, the method returns at once and
                    // the gathered captions and item data are not applied.
                    if (!r.Read())
                    {
                        return true;
                    }
                }
                else
                {
                    flag = true;
                }
                switch (r.NodeType)
                {
                    case XmlNodeType.EndElement:
                        if (flag2 && r.Name.Equals("List"))
                        {
                            flag2 = false;
                            if (flag3)
                            {
                                flag3 = false;
                            }
                        }
                        else if (flag3 && r.Name.Equals("ListItem"))
                        {
                            flag3 = false;
                        }
                        else if (flag4 && r.Name.Equals("Orientation"))
                        {
                            flag4 = false;
                        }
                        else if (flag5 && r.Name.Equals("Picture"))
                        {
                            flag5 = false;
                        }
                        else if (flag6 && r.Name.Equals("TextAlign"))
                        {
                            flag6 = false;
                        }
                        // Closing ItemData also ends any open item and skips the remaining
                        // end-element checks.
                        if (flag7 && r.Name.Equals("ItemData"))
                        {
                            flag7 = false;
                            if (flag8)
                            {
                                flag8 = false;
                            }
                            break;
                        }
                        if (flag8 && r.Name.Equals("ItemDataListItem"))
                        {
                            flag8 = false;
                        }
                        else if (flag10 && r.Name.Equals("EditorValue"))
                        {
                            flag10 = false;
                        }
                        else if (flag11 && r.Name.Equals("compact"))
                        {
                            flag11 = false;
                        }
                        else if (flag9 && r.Name.Equals("UseMnemonic"))
                        {
                            finished = true;
                        }
                        break;

                    case XmlNodeType.Element:
                        if (!r.Name.Equals("BackgroundImage"))
                        {
                            if (r.Name.Equals("List"))
                            {
                                flag2 = true;
                                strs2.Clear();
                            }
                            else if (flag2 && r.Name.Equals("ListItem"))
                            {
                                // Each caption is read inside its element, and only while a List
                                // is open.
                                strs2.Add(Serializer.DeserializeString(r));
                            }
                            else if (r.Name.Equals("Orientation"))
                            {
                                flag4 = true;
                            }
                            else if (r.Name.Equals("ItemData"))
                            {
                                flag7 = true;
                                values.Clear();
                            }
                            else if (flag7 && r.Name.Equals("ItemDataListItem"))
                            {
                                values.Add(Serializer.DeserializeString(r));
                            }
                            else if (r.Name.Equals("EditorValue"))
                            {
                                flag10 = true;
                            }
                            else if (r.Name.Equals("Picture") && r.MoveToAttribute("index"))
                            {
                                num = XmlConvert.ToInt32(r.Value);
                                flag5 = true;
                            }
                            else if (r.Name.Equals("TextAlign"))
                            {
                                flag6 = true;
                            }
                            else if (r.Name.Equals("UseMnemonic"))
                            {
                                flag9 = true;
                            }
                            else if (r.Name.Equals("compact"))
                            {
                                flag11 = true;
                            }
                            break;
                        }
                        // The background picture is read as a whole object by the serializer.
                        this.backgroundPict = (Picture) Serializer.CreateObjectInstanceAndDeserialize(r, typeof(Picture));
                        flag = false;
                        break;

                    // Element text is applied through the public setters, so a live editor is
                    // updated as well.
                    case XmlNodeType.Text:
                        if (flag3)
                        {
                            strs2.Add(r.Value);
                        }
                        else if (flag8)
                        {
                            values.Add(r.Value);
                        }
                        else if (flag10)
                        {
                            this.EditorValue = (EditorValue) Serializer.DeserializeEnumValue(r.Value, typeof(EditorValue));
                        }
                        else if (flag4)
                        {
                            this.Orientation = (RadioOrientation) Serializer.DeserializeEnumValue(r.Value, typeof(RadioOrientation));
                        }
                        else if (((flag5 && (0 <= num)) && (num < 4)))
                        {
                            this.Picture[num] = Serializer.DeserializeImage(r.Value);
                        }
                        else if (flag6)
                        {
                            this.TextAlign = (ButtonTextAlign) Serializer.DeserializeEnumValue(r.Value, typeof(ButtonTextAlign));
                        }
                        else if (flag9)
                        {
                            this.UseMnemonic = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                        }
                        else if (flag11)
                        {
                            this.Compact = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                        }
                        break;
                }
            }
            // Both arrays are replaced together at the end, which keeps captions and item data in
            // the order they were read.
            if (strs2.Count > 0)
            {
                this.mlist = new string[strs2.Count];
                strs2.CopyTo(this.mlist, 0);
            }
            if (values.Count > 0)
            {
                this.mitemData = new string[values.Count];
                values.CopyTo(this.mitemData, 0);
            }
            return true;
        }

        /// <summary>
        /// Returns the editor chosen by BaseCellType.GetReusableEditorControl for this cell type.
        /// Unlike the overload without a parent, this method does not itself build a new
        /// FpMultiOption.
        /// </summary>
        public virtual System.Windows.Forms.Control GetEditorControl(System.Windows.Forms.Control parent, Appearance appearance, float zoomFactor)
        {
            return BaseCellType.GetReusableEditorControl(this, parent, appearance, zoomFactor);
        }
    }
}
