/*
 * Turns a spreadsheet cell into a list box: the cell's value is drawn as a list of strings with
 * the chosen entries highlighted, and the cell is edited through an FpList control. EditorValue
 * decides what the value holds: an item's position, its text, or the matching ItemData string.
 * Format, Parse, PaintCell, GetEditorValue and SetEditorValue all convert between that value and
 * positions in the items array. In the multi-selection modes the value is an array, and its text
 * form is a comma-joined list. Editing starts when GetEditorControl or InitializeEditorControl
 * sets ActiveEditor, and StopEditing or CancelEditing clears it. State is saved in binary form
 * through GetObjectData, the serialization constructor and OnDeserialization, and in XML through
 * Serialize and Deserialize.
 */
using FarPoint.Win;
using FarPoint.Win.Spread;
using System; using System.Collections; using System.ComponentModel; using System.Drawing; using System.Drawing.Design; using System.Drawing.Drawing2D; using System.Globalization; using System.Runtime.Serialization; using System.Security.Permissions; using System.Text; using System.Windows.Forms; using System.Xml; using System.Collections.Specialized;
using FarPoint.Win.Text;

namespace FarPoint.Win.Spread.CellType
{
    [FpDescription("ListBoxCellType"), Serializable]
    public class ListBoxCellType : BaseCellType, ISerializeSupport, ISerializable, IDeserializationCallback, IReuseEditorControl2, IReuseEditorControl, GrapeCity.Spreadsheet.ICellType, GrapeCity.CalcEngine.ICloneable<GrapeCity.Spreadsheet.ICellType>, GrapeCity.Spreadsheet.ICellRenderer
    {
        /// <summary>
        /// Delegates to the base clone and casts the result to this type; the cast throws if the
        /// base returns some other type. Both branches return the same object, whether or not it is
        /// this instance.
        /// </summary>
        public override object Clone()
        {
            var o = (ListBoxCellType)base.Clone();
            if(o == this)
            {
                return this;
            }
            return o;
        }
        

		/// <summary>
		/// The list control that is editing a cell, or null when no edit is active.
		/// InitializeEditorControl and GetEditorControl set it, StopEditing and CancelEditing clear
		/// it, and GetEditorValue, SetEditorValue and StartEditing read it. While it is set, the
		/// SelectionMode, ItemHeight, ItemData and Items setters push their new values into it.
		/// </summary>
		internal FpList ActiveEditor;
        /// <summary>
        /// GetObjectData writes the same version number as a literal; the serialization constructor
        /// reads selMode only when the stored version is above 0.
        /// </summary>
        private const int SaveVersion = 1;
        /// <summary>
        /// Display strings in list order. An item's position is its value under EditorValue.Index
        /// and is also the key that pairs it with the itemData entry at the same position.
        /// </summary>
        private string[] items = new string[0];
        private EditorValue editorValue = EditorValue.Index;
        /// <summary>
        /// Parallel to items by position. The two arrays can differ in length, so every lookup that
        /// crosses from one to the other checks bounds against both.
        /// </summary>
        private string[] itemData = new string[0];
        private ImageList imageList;
        /// <summary>
        /// Images read by the serialization constructor and held here until OnDeserialization adds
        /// them to imageList; it is null at every other time.
        /// </summary>
        private Image[] pendingImages;
        /// <summary>
        /// Row height in pixels, where -1 means the font height. The ItemHeight setter accepts only
        /// -1 or 1 through 254.
        /// </summary>
        private int itemHeight = -1;
        private SelectionMode selectionMode = SelectionMode.One;

        public ListBoxCellType()
        {
        }

        /// <summary>
        /// Copies references, not contents: the items and itemData arrays and the image list are
        /// shared with the source, so changing an array element in place shows in both cell types.
        /// ActiveEditor and pendingImages are not copied.
        /// </summary>
        public ListBoxCellType(ListBoxCellType renderer)
        {
            this.items = renderer.items;
            this.editorValue = renderer.editorValue;
            this.itemData = renderer.itemData;
            this.itemHeight = renderer.itemHeight;
            this.imageList = renderer.imageList;
            this.selectionMode = renderer.selectionMode;
        }

        /// <summary>
        /// Reads back the keys that GetObjectData writes. Images are not added to the list here;
        /// they wait in pendingImages for OnDeserialization.
        /// </summary>
        protected ListBoxCellType(SerializationInfo info, StreamingContext context)
        {
            int num = info.GetInt32("ListBoxCellType_saveVersion");
            this.items = (string[]) info.GetValue("mlist", typeof(string[]));
            this.editorValue = (EditorValue) info.GetValue("meditorvalue", typeof(EditorValue));
            this.itemData = (string[])info.GetValue("mitemData", typeof(string[]));
            this.itemHeight = info.GetInt32("mitemHeight");
            // This flag records whether an image list existed when the object was saved. If it
            // did, a new list is built with the saved color depth, size and transparent color, and
            // its images are set aside for later.
            bool flag = info.GetBoolean("imgList");
            if (flag)
            {
                this.imageList = new ImageList();
                this.imageList.ColorDepth = (ColorDepth)info.GetValue("imgList_ColorDepth", typeof(ColorDepth));
                this.imageList.ImageSize = (Size)info.GetValue("imgList_ImageSize", typeof(Size));
                this.imageList.TransparentColor = (Color)info.GetValue("imgList_TransparentColor", typeof(Color));
                this.pendingImages = (Image[])info.GetValue("imgList_Images", typeof(Image[]));
            }
            // Data saved with version 0 has no selMode entry, so it keeps the default One.
            if (num > 0)
            {
                this.selectionMode = (SelectionMode)info.GetValue("selMode", typeof(SelectionMode));
            }
        }

        /// <summary>
        /// Print drawing goes through RenderCellToBitmap with a null final argument and always
        /// reports success.
        /// </summary>
        bool GrapeCity.Spreadsheet.ICellRenderer.Draw(GrapeCity.Spreadsheet.Printing.PrintingContext p, ref GrapeCity.Spreadsheet.CfExecutedResult c, object value, GrapeCity.Drawing.Rectangle clipBounds)
        {
            this.RenderCellToBitmap(p, ref c, value, clipBounds, null);
            return true;
        }

        /// <summary>
        /// Runs once the whole object graph has been deserialized. Objects read by the constructor
        /// may not be fully restored until then, so the saved images are added to the list at this
        /// point. If the saved list had no images, pendingImages is null and the list stays empty.
        /// </summary>
        void IDeserializationCallback.OnDeserialization(object sender)
        {
            if ((this.pendingImages != null) && (this.imageList != null))
            {
                foreach (Image image in this.pendingImages)
                {
                    this.imageList.Images.Add(image);
                }
                this.pendingImages = null;
            }
        }

        /// <summary>
        /// Writes every field except ActiveEditor under fixed keys. When an image list exists, its
        /// settings are written and its images are copied into an array. An empty image collection
        /// is stored as null, which the constructor reads back into pendingImages as null. selMode
        /// is written in every case.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, SerializationFormatter=true), SecurityPermission(SecurityAction.Demand, SerializationFormatter=true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("ListBoxCellType_saveVersion", 1); 
            info.AddValue("mlist", this.items);
            info.AddValue("meditorvalue", this.editorValue);
            info.AddValue("mitemData", this.itemData);
            info.AddValue("mitemHeight", this.itemHeight);
            info.AddValue("imgList", this.imageList != null);
            if (this.imageList != null)
            {
                info.AddValue("imgList_ColorDepth", this.imageList.ColorDepth);
                info.AddValue("imgList_ImageSize", this.imageList.ImageSize);
                info.AddValue("imgList_TransparentColor", this.imageList.TransparentColor);
                if (this.imageList.Images.Count == 0)
                {
                    info.AddValue("imgList_Images", null);
                }
                else
                {
                    Image[] o = new Image[this.imageList.Images.Count];
                    ((ICollection)this.imageList.Images).CopyTo(o, 0);
                    info.AddValue("imgList_Images", o);
                }
            }
            info.AddValue("selMode", this.selectionMode);
        }

        /// <summary>
        /// Maps a cell alignment to the text-drawing alignment; any value not listed falls back to
        /// Left.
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
        /// Maps a cell vertical alignment to the text-drawing one; any value not listed falls back
        /// to Top.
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
        /// Builds the display text for a cell value. A null value, or the None selection mode,
        /// gives an empty string. In the multi modes each array entry is resolved separately. For
        /// example, with Index values and items {"A","B","C"}, the text "0,2" parses to {0,2} and
        /// formats as "A,C". The single modes resolve the value once through FormatItem.
        /// </summary>
        public override string Format(object value)
        {
            if (value == null)
            {
                return "";
            }
            if (this.selectionMode == SelectionMode.None)
            {
                return "";
            }
            if ((this.selectionMode == SelectionMode.MultiSimple) || (this.selectionMode == SelectionMode.MultiExtended))
            {
                StringBuilder builder = new StringBuilder();
                object[] objArray = null;
                ArrayList list = new ArrayList(this.items);
                // A string in a multi mode is first parsed into an array, so stored text and
                // stored arrays format the same way.
                if (value is string)
                {
                    value = this.Parse(value as string);
                }
                // Only int[], string[] and object[] are recognized. Any other array type leaves
                // objArray null and returns the empty builder text.
                if (value is Array)
                {
                    if (value is int[])
                    {
                        int[] o = (int[]) value;
                        objArray = new object[o.Length];
                        o.CopyTo(objArray, 0);
                    }
                    else if (value is string[])
                    {
                        string[] strArray = (string[]) value;
                        objArray = new object[strArray.Length];
                        strArray.CopyTo(objArray, 0);
                    }
                    else if (value is object[])
                    {
                        object[] objArray2 = (object[]) value;
                        objArray = new object[objArray2.Length];
                        objArray2.CopyTo(objArray, 0);
                    }
                    if (objArray != null)
                    {
                        for (int i = 0; i < objArray.Length; i++)
                        {
                            object obj3 = objArray[i];
                            if (obj3 != null)
                            {
                                string str2=this.FormatItem(obj3);
                                // Entries that resolve to no item are skipped, so the result has
                                // no empty slots. For example, {0,9} with three items gives "A",
                                // not "A,".
                                if (str2 != string.Empty)
                                {
                                    builder.Append(this.FormatItem(obj3));
                                    builder.Append(",");
                                }                                
                            }
                        }
                        // Removes the comma that follows the last entry.
                        if (builder.Length > 0)
                        {
                            builder.Length--;
                        }
                    }
                    return builder.ToString();
                }
                // A non-array value in a multi mode is shown as one item.
                return this.FormatItem(value);
            }
            return this.FormatItem(value);
        }

        /// <summary>
        /// Resolves one value to its item text, or to an empty string when nothing matches. An
        /// array always gives an empty string, because nested arrays are not expanded.
        /// </summary>
        private string FormatItem(object value)
        {
            if (value is Array)
            {
                return string.Empty;
            }

            EditorValue editorValue = this.editorValue; 
            switch (editorValue)
            {
                
                // The value must be a string equal to an item under string equality, which is
                // case-sensitive. A number never matches here.
                case EditorValue.String:
                    if (value is string)
                    {                  
                        ArrayList arrItems  = new ArrayList(this.items);
                        if (arrItems.Contains(value.ToString()))
                        {
                            return value.ToString();
                        }
                    }                    
                    return string.Empty;

                case EditorValue.Index:
                    {
                        int i = -1;
                        try
                        {
                            double d = Convert.ToDouble(value);
                            i = Convert.ToInt32(d);
                        }
                        catch
                        {
                        }
                        if ((i < this.items.Length) && (i > -1))
                        {
                            return this.items[i].ToString();
                        }
                    }
                    return string.Empty;
                           
                // The string is looked up in itemData, and the position found picks the item text.
                // For example, items {"Red","Blue"} with itemData {"R","B"} turns "B" into
                // position 1 and returns "Blue". A position beyond the items array gives an empty
                // string.
                case EditorValue.ItemData:
                    if (value is string)
                    {
                        ArrayList list2 = new ArrayList(this.itemData);
                        int index = list2.IndexOf(value.ToString());
                        if ((index != -1) && (index < this.items.Length))
                        {
                            return this.items[index].ToString();
                        }
                    }   
                    return string.Empty;
            }
            return string.Empty;
        }

        /// <summary>
        /// Turns text into a cell value. Null or empty text gives null, and so does the None mode.
        /// The multi modes split the text on commas, skip empty pieces and return an object[]; for
        /// example, "1,,3" in Index mode gives {1,3}. Pieces are not trimmed, so "A, B" yields "
        /// B", which String lookups do not match against "B". The single modes parse the whole text
        /// as one item.
        /// </summary>
        public override object Parse(string s)
        {
            if (s == null || s.Length == 0)
            {
                return null;
            }
            if (this.selectionMode == SelectionMode.None)
            {
                return null;
            }
            if ((s != null) && ((this.selectionMode == SelectionMode.MultiSimple) || (this.selectionMode == SelectionMode.MultiExtended)))
            {
                ArrayList list2 = new ArrayList();
                string[] strArray = s.Split(new char[] { ',' });
                ArrayList arrItems = new ArrayList(this.items);
                for (int i = 0; i < strArray.Length; i++)
                {
                    string item = strArray[i];                    
                    if (item.Length != 0)
                    {
                        list2.Add(ParseItem(item));
                    }
                }
                return list2.ToArray();
            }
            return ParseItem(s);
        }

        /// <summary>
        /// String mode returns the text unchanged, without checking it against items. Index mode
        /// returns a number. ItemData mode maps item text to the itemData string at the same
        /// position. A failed ItemData lookup, or an itemData array too short for the position
        /// found, gives an empty string.
        /// </summary>
        private object ParseItem(string s)
        {
            EditorValue editorValue = this.editorValue;
            switch (editorValue)
            {
               
                case EditorValue.String:
                    ArrayList list = new ArrayList(this.items);
                    return s;

                case EditorValue.Index:
                    int num2 = -1;
                    try
                    {
                        double d = Convert.ToDouble(s);
                        num2 = Convert.ToInt32(d);
                    }
                    catch
                    {
                    }
                    // Text that is not a number gives -1. FormatItem then shows nothing for it,
                    // and GetEditorIndex and GetItemIndex treat it as no selection.
                    return num2;

                case EditorValue.ItemData:
                    {
                        ArrayList list2 = new ArrayList(this.items);
                        int num3 = list2.IndexOf(s);
                        if ((num3 != -1) && (this.itemData.Length > num3))
                        {
                            return this.itemData[num3];
                        }
                        break;
                    }
            }
            return string.Empty;
        }

        /// <summary>
        /// Every call creates a new FpList. InitializeEditorControl configures it and also stores
        /// it in ActiveEditor before it is returned.
        /// </summary>
        public override Control GetEditorControl(Appearance appearance, float zoomFactor)
        {
            this.ActiveEditor = new FpList();
            this.InitializeEditorControl(this.ActiveEditor, appearance, zoomFactor);
            return this.ActiveEditor;
        }

        /// <summary>
        /// Passes the list's selection changes on as editor value changes, so the host hears about
        /// each change while the edit is still going on.
        /// </summary>
        private void OnEditorSelectedIndexChanged(object o, EventArgs e)
        {
            base.FireEditorValueChanged(e);
        }

        /// <summary>
        /// Reads the current selection back as a cell value in the form EditorValue asks for. It
        /// returns null when there is no editor or the editor has been disposed. The branch follows
        /// the control's SelectionMode, which the SelectionMode setter and InitializeEditorControl
        /// keep equal to the field.
        /// </summary>
        public override object GetEditorValue()
        {
            if (this.ActiveEditor == null || this.ActiveEditor.IsDisposed)
            {
                return null;
            }
            if ((this.ActiveEditor.SelectionMode == SelectionMode.MultiExtended) || (this.ActiveEditor.SelectionMode == SelectionMode.MultiSimple))
            {
                if (this.ActiveEditor.SelectedItems == null)
                {
                    return null;
                }
                else
                {
                    // Each selected entry adds its text, its position, or the ItemData string at
                    // its position. In ItemData mode, a position at or beyond this.itemData's
                    // length is left out, so the result can be shorter than the selection. The
                    // bound is checked against this.itemData, but the value is read from the
                    // control's ItemData, which is filled from this.itemData.
                    ArrayList list = new ArrayList(this.ActiveEditor.SelectedItems.Count);
                    for (int i = 0; i < this.ActiveEditor.SelectedItems.Count; i++)
                    {
                        EditorValue editorValue = this.editorValue;
                        switch (editorValue)
                        {
                            
                            case EditorValue.String:
                                list.Add(this.ActiveEditor.SelectedItems[i].ToString());
                                continue;

                            case EditorValue.Index:
                                list.Add(this.ActiveEditor.SelectedIndices[i]);
                                continue;

                            case EditorValue.ItemData:
                                {
                                    if ((this.ActiveEditor.SelectedIndices[i] != -1) && (this.ActiveEditor.SelectedIndices[i] < this.itemData.Length))
                                    {
                                        list.Add(this.ActiveEditor.ItemData[this.ActiveEditor.SelectedIndices[i]]);
                                    }
                                    continue;
                                }
                        }
                    }
                    return list.ToArray();
                }
            }
            switch (this.editorValue)
            {
                case EditorValue.String:
                    // SelectedItem is null when nothing is picked, and then no value is given.
                    return (this.ActiveEditor.SelectedItem == null) ? null : this.ActiveEditor.SelectedItem.ToString();

                // Returns the selected position, which is -1 when nothing is selected.
                case EditorValue.Index:
                    return this.ActiveEditor.SelectedIndex;

                // Returns null when nothing is selected or when no itemData entry exists for the
                // selected position.
                case EditorValue.ItemData:
                    if ((this.ActiveEditor.SelectedIndex != -1) && (this.ActiveEditor.SelectedIndex < this.itemData.Length))
                    {
                        return this.ActiveEditor.ItemData[this.ActiveEditor.SelectedIndex];
                    }
                    break;
            }
            return null;
        }

        /// <summary>
        /// Applies a cell value to the editor's selection. It does nothing when there is no editor,
        /// the list is empty, or the mode is None. The selection is cleared first, so entries from
        /// an earlier value do not stay selected in the multi modes.
        /// </summary>
        public override void SetEditorValue(object value)
        {
            if ((this.ActiveEditor == null) || (this.ActiveEditor.Items == null) || (this.ActiveEditor.Items.Count == 0))
            {
                return;
            }
            if (this.selectionMode == SelectionMode.None)
            {
                return;
            }
            this.ActiveEditor.ClearSelected();
            if ((this.selectionMode == SelectionMode.MultiExtended) || (this.selectionMode == SelectionMode.MultiSimple))
            {
                // Text such as "0,2" in Index mode is parsed to {0,2}, and then items 0 and 2 are
                // both selected.
                if (value is string)
                {
                    value = this.Parse(value as string);
                }
                if (value is Array)
                {
                    foreach (object obj2 in (Array)value)
                    {
                        int index = this.GetEditorIndex(obj2);
                        // Entries that resolve to -1, or to a position past the list's end, are
                        // skipped.
                        if ((index < this.ActiveEditor.Items.Count) && (index >= 0))
                        {
                            this.ActiveEditor.SetSelected(index, true);
                        }
                    }
                    return;
                }
                // A single non-array value in a multi mode selects one row. A result of -1 leaves
                // the list with nothing selected.
                this.ActiveEditor.SelectedIndex = this.GetEditorIndex(value);
            }
            else
            {
                this.ActiveEditor.SelectedIndex = this.GetEditorIndex(value);
            }
        }

        /// <summary>
        /// Maps a value to a row in the editor's list, using the control's Items and ItemData, so
        /// ActiveEditor must be set. The result is -1 for null, DBNull, no match, or a value of the
        /// wrong type for the mode, such as an integer in String mode.
        /// </summary>
        private int GetEditorIndex(object value)
        {
            if ((value == null) || (value == DBNull.Value))
            {
                return -1;
            }
            if ((this.editorValue == EditorValue.String) && (value is string))
            {
                string item = value.ToString();
                if (this.ActiveEditor.Items.Contains(item))
                {
                    return this.ActiveEditor.Items.IndexOf(item);
                }
            }
            else if ((this.editorValue == EditorValue.ItemData) && (value is string))
            {
                // A row found through ItemData is also checked against the items length, because
                // the list has only as many rows as there are items.
                if ((this.ActiveEditor.ItemData != null) && (this.ActiveEditor.ItemData.Count > 0))
                {
                    int itemIndex = this.ActiveEditor.ItemData.IndexOf(value.ToString());
                    if ((itemIndex != -1) && (itemIndex < this.items.Length))
                    {
                        return itemIndex;
                    }
                    return -1;
                }
            }
            else if (this.editorValue == EditorValue.Index)
            {
                // Uses the same double-then-int conversion as FormatItem, but bounds the result by
                // the editor's row count.
                int num = -1;
                try
                {
                    double d = Convert.ToDouble(value);
                    num = Convert.ToInt32(d);
                }
                catch
                {
                }
                if ((num < this.ActiveEditor.Items.Count) && (num >= 0))
                {
                    return num;
                }
                return -1;
            }
            return -1;
        }

        /// <summary>
        /// Scrolls the list so the selected row is at the top. ActiveEditor is used without a null
        /// check, so it must be set before this is called.
        /// </summary>
        public override void StartEditing(EventArgs e, bool selectAll, bool autoClipboard)
        {
            this.ActiveEditor.TopIndex = this.ActiveEditor.SelectedIndex;
        }

        /// <summary>
        /// Raises the canceled event first and then drops the editor reference. From then on,
        /// GetEditorValue returns null until a new editor is set.
        /// </summary>
        public override void CancelEditing()
        {
            base.FireEditingCanceled();
            if (this.ActiveEditor != null)
            {
                this.ActiveEditor = null;
            }
        }

        /// <summary>
        /// Raises the stopped event and then drops the editor reference; it always reports that
        /// editing stopped.
        /// </summary>
        public override bool StopEditing()
        {
            base.FireEditingStopped();
            if (this.ActiveEditor != null)
            {
                this.ActiveEditor = null;
            }
            return true;
        }

        /// <summary>
        /// Every point inside the padded cell rectangle counts as reserved and returns this cell
        /// type. Points that fall in the padding or outside the cell return null.
        /// </summary>
        public override object IsReservedLocation(System.Drawing.Graphics g, int x, int y, Rectangle rc, Appearance appearance, object value, float zoomFactor)
        {
            rc = BaseCellType.ApplyCellPadding(appearance.CellPadding, rc, zoomFactor);
            if (rc.Contains(x, y))
            {
                return this;
            }
            return null;
        }

        /// <summary>
        /// The arrow cursor is shown over the whole reserved area, whatever the value.
        /// </summary>
        public override Cursor GetReservedCursor(object value)
        {
            return Cursors.Arrow;
        }
				
        /// <summary>
        /// Public painting entry point that has no appearance, cell value or conditional
        /// formatting, and uses a zoom of 1.
        /// </summary>
        public static void DoPaint(System.Drawing.Graphics g, Rectangle r, Color backColor, Color foreColor, Font font, HorizontalAlignment halign, VerticalAlignment valign, ArrayList radioList, Array selectedItems, bool bLocked, ImageList imgList, int itemHeight, bool rightToLeft, SelectionMode selMode)
        {
            PaintItems(g, r, backColor, foreColor, font, halign, valign, radioList, selectedItems, bLocked, imgList, itemHeight, rightToLeft, selMode, null, null, false, 1F, null);
        }
        
		/// <summary>
		/// Draws the items as rows of equal height, one per item, starting at the top of r. The row
		/// height is itemHeight, or the font height when itemHeight is -1. Rows whose positions
		/// appear in selectedItems are drawn in the selected state. Conditional formatting is
		/// applied before any row is drawn, and each row is painted by FpList.PaintItem.
		/// </summary>
		internal static void PaintItems(System.Drawing.Graphics g, Rectangle r, Color backColor, Color foreColor, Font font, HorizontalAlignment halign, VerticalAlignment valign, ArrayList radioList, Array selectedItems, bool bLocked, ImageList imgList, int itemHeight, bool rightToLeft, SelectionMode selMode, Appearance appearance, object value, bool isSelected, float zoomFactor, ExtraRendererSettings extraRendererSettings)
        {
            // The selection is copied into an ArrayList so Contains can test each row position
            // against the boxed integers.
            ArrayList arrItems = new ArrayList(selectedItems);
            StringFormat format = new StringFormat();
            int xDPI = (int)(g.DpiX / 96);
            int yDPI = (int)(g.DpiY / 96);
            if (rightToLeft)
            {
                format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
            }
            int num4;
            int num = (itemHeight == -1) ? font.Height : itemHeight;
            // The number of whole rows that fit. For example, a height of 50 with 16-pixel rows
            // gives 3, because integer division happens before the conversion.
            int num2 = Convert.ToInt32(r.Height / num);
            int num3 = 0;
            Rectangle rectangle = r;
            BaseCellType.TryPaintConditionalFormat(g, r, appearance, value, isSelected, bLocked, zoomFactor, extraRendererSettings, ref rectangle);
            // An empty item list draws nothing beyond the conditional formatting.
            if (radioList.Count > 0)
            {
                // num3 is the first item drawn and starts at 0. When there are more items than
                // rows, Count - num3 already exceeds num2, so the loop body does not run and
                // drawing starts at item 0. Rows past the bottom fall outside the clip that
                // PaintCell sets.
                if (num2 < radioList.Count)
                {
                    while (radioList.Count - num3 < num2)
                    {
                        num3--;
                    }
                }
                // In grayscale mode, a temporary image list of grayscale copies is built and used
                // for drawing instead of the caller's list.
                bool isGrayscale = (appearance != null) && appearance.IsGrayscale;
                ImageList il = imgList;
                if ((imgList != null) && isGrayscale)
                {
                    il = new ImageList();
                    for (int i = 0; i < imgList.Images.Count; i++)
                    {
                        il.Images.Add((Image) global::FarPoint.Win.ElementWindowless.ToGrayscale(imgList.Images[i]));
                    }
                }
                for (num4 = num3; num4 < radioList.Count; num4++)
                {
                    DrawItemState none = DrawItemState.None;
                    if (arrItems.Contains(num4))
                    {
                        none = DrawItemState.Selected;
                    }
                    Color color = Color.Empty;
                    Color color2 = foreColor;
                    int index = num4 - num3;
                    // Row rectangles are stacked by position. For example, with 16-pixel rows, row
                    // 2 starts at r.Y + 32.
                    Rectangle rect = new Rectangle(r.X, r.Y + (index * num), r.Width, num);
                    // The row is given an empty back color and the chosen fore color, and it is
                    // marked selected only when its position is in the selection.
                    DrawItemEventArgs e = new DrawItemEventArgs(g, font, rect, num4, none, color2, color);

                    FpList.PaintItem(radioList[num4].ToString(), il, e, rightToLeft, selMode, color, color2, isGrayscale);
                }
                format.Dispose();
                // Only the temporary grayscale list is disposed; the caller's image list stays
                // untouched.
                if ((imgList != null) && isGrayscale)
                {
                    il.Dispose();
                }
            }
        }

        /// <summary>
        /// Single-selection overload that fixes the mode to One.
        /// </summary>
        public static void DoPaint(System.Drawing.Graphics g, Rectangle r, Color backColor, Color foreColor, Font font, HorizontalAlignment halign, VerticalAlignment valign, ArrayList radioList, int selectedItem, bool bLocked, ImageList imgList, int itemHeight, bool rightToLeft)
        {
            DoPaint(g, r, backColor, foreColor, font, halign, valign, radioList, selectedItem, bLocked, imgList, itemHeight, rightToLeft, SelectionMode.One);
        }

        /// <summary>
        /// Wraps the one selected position in an array. A position of -1 highlights nothing,
        /// because no row has that position.
        /// </summary>
        public static void DoPaint(System.Drawing.Graphics g, Rectangle r, Color backColor, Color foreColor, Font font, HorizontalAlignment halign, VerticalAlignment valign, ArrayList radioList, int selectedItem, bool bLocked, ImageList imgList, int itemHeight, bool rightToLeft, SelectionMode selMode)
        {
            int[] selectedItems = new int[] { selectedItem };
            DoPaint(g, r, backColor, foreColor, font, halign, valign, radioList, selectedItems, bLocked, imgList, itemHeight, rightToLeft, selMode);
        }

        /// <summary>
        /// Resolves the value to selected positions and picks colors, first for the locked state
        /// and then for the selected state. It then applies any conditional fore color, fills the
        /// background, and draws the rows inside the padded, clipped rectangle.
        /// </summary>
        public override void PaintCell(Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
        {
            int selectedItem = -1;
            ArrayList selectedItems = new ArrayList();
            // In the None mode the value is ignored, and every row is drawn unselected.
            if (this.selectionMode != SelectionMode.None)
            {
                if ((this.selectionMode == SelectionMode.MultiSimple) || (this.selectionMode == SelectionMode.MultiExtended))
                {
                    // Text is parsed the same way as in Format. For example, "1,2" in Index mode
                    // highlights rows 1 and 2.
                    if (value is string)
                    {
                        value = this.Parse(value as string);
                    }
                    if (value is Array)
                    {
                        foreach (object obj2 in (Array)value)
                        {
                            selectedItem = -1;
                            selectedItem = this.GetItemIndex(obj2);
                            if (selectedItem >= 0)
                            {
                                selectedItems.Add(selectedItem);
                            }
                        }
                    }
                    else
                    {
                        selectedItem = this.GetItemIndex(value);
                        if (selectedItem >= 0)
                        {
                            selectedItems.Add(selectedItem);
                        }
                    }
                }
                else
                {
                    // In single mode only selectedItem is used; it is -1 when the value matches
                    // nothing.
                    selectedItem = this.GetItemIndex(value);
                }
            }
            Color backColor = appearance.BackColor;
            Color foreColor = appearance.ForeColor;
            if (isLocked)
            {
                if (!appearance.LockBackColor.IsEmpty)
                {
                    backColor = appearance.LockBackColor;
                }
                if (!appearance.LockForeColor.IsEmpty)
                {
                    foreColor = appearance.LockForeColor;
                }
            }
            // Selection colors are applied after lock colors, so a cell that is both locked and
            // selected uses the selection colors wherever they are set.
            if (isSelected)
            {
                if (!appearance.SelectionBackColor.IsEmpty)
                {
                    backColor = appearance.SelectionBackColor;
                }
                if (!appearance.SelectionForeColor.IsEmpty)
                {
                    foreColor = appearance.SelectionForeColor;
                }
            }

            var isForeColorUsed = false;
            isForeColorUsed = ConditionalFormattingUtils.IsUsedForeColorFromConditionalFormatting(appearance, this.ExtraRendererSettings, value, ref foreColor);

            using (System.Drawing.Brush brush = new SolidBrush(backColor))
            {
                // The background covers the unpadded rectangle, so the padding also takes the back
                // color.
                g.FillRectangle(brush, RectangleClamp.ClampRectangle(r));
            }
            r = BaseCellType.ApplyCellPadding(appearance.CellPadding, r, zoomFactor);
            // When padding uses up the whole cell, only the background is drawn.
            if (r == Rectangle.Empty)
            {
                return;
            }

            // The graphics state is saved so the clip added for the rows can be removed
            // afterwards.
            GraphicsState gstate = g.Save();
            g.IntersectClip(r);

                Font font = appearance.Font;
                if (font == null)
                {
                    font = Control.DefaultFont;
                }
                // Zooming creates a new font, which is disposed at the end. The appearance font is
                // never disposed here.
                if (zoomFactor != 1F)
                {
                    font = FontScaler.Scale(font, zoomFactor);
                }
                // Without a fixed height, the font height on this surface is rounded up; for
                // example, 15.3 becomes 16.
                var itemHeight = (this.itemHeight == -1) ? (int)Math.Ceiling(font.GetHeight(g)) : this.itemHeight;

                // Every mode except One passes the positions collected in selectedItems; in None
                // mode that list is empty.
                if (this.selectionMode != SelectionMode.One)
                {
                    PaintItems(g, r, backColor, foreColor, font, ToHorizontalAlignment(appearance.HorizontalAlignment), ToVerticalAlignment(appearance.VerticalAlignment), new ArrayList(this.items), selectedItems.ToArray(typeof(int)), isLocked, this.imageList, itemHeight, appearance.RightToLeft, this.selectionMode,appearance,value,isSelected,zoomFactor,this.ExtraRendererSettings);
                }
                else
                {
                    PaintItems(g, r, backColor, foreColor, font, ToHorizontalAlignment(appearance.HorizontalAlignment), ToVerticalAlignment(appearance.VerticalAlignment), new ArrayList(this.items), new int[] { selectedItem }, isLocked, this.imageList, itemHeight, appearance.RightToLeft, SelectionMode.One,appearance,value,isSelected,zoomFactor,this.ExtraRendererSettings);
                }    
            g.Restore(gstate);
            if (zoomFactor != 1.0F)
            {
                font.Dispose();
                font = null;
            }
        }

        /// <summary>
        /// Performs the same value-to-position mapping as GetEditorIndex, but against this type's
        /// own arrays, so it works with no editor. In ItemData mode it returns the itemData
        /// position without checking it against the items length.
        /// </summary>
        private int GetItemIndex(object value)
        {
            if ((value == null) || (value == DBNull.Value))
            {
                return -1;
            }
            if ((this.editorValue == EditorValue.String) && (value is string))
            {
                string item = value.ToString();
                return Array.IndexOf<string>(this.items, item);
            }
            // With itemData null or empty, an ItemData lookup falls through to -1.
            if ((this.editorValue == EditorValue.ItemData) && (value is string))
            {
                if ((this.itemData != null) && (this.itemData.Length != 0))
                {
                    return Array.IndexOf<string>(this.itemData, value.ToString());
                }
            }
            else if (this.editorValue == EditorValue.Index)
            {
                int num = -1;
                try
                {
                    double d = Convert.ToDouble(value);
                    num = Convert.ToInt32(d);
                }
                catch
                {
                }
                if ((num < this.items.Length) && (num >= 0))
                {
                    return num;
                }
                return -1;
            }
            return -1;
        }        

        /// <summary>
        /// The width is that of the widest item text, plus a 5-pixel gap and the image width when
        /// the item has an image. The height is one line height for each item, whatever the
        /// measured text height. For example, 3 items with ItemHeight 20 give a height of 60. The
        /// cell padding is then added back.
        /// </summary>
        public override Size GetPreferredSize(System.Drawing.Graphics g, Size size, Appearance appearance, object value, float zoomFactor)
        {
            // Padding is removed from the available size first, so text is measured against the
            // inner area.
            Rectangle rect = BaseCellType.ApplyCellPaddingCore(appearance.CellPadding, new Rectangle(Point.Empty, size), zoomFactor, false);
            size = rect.Size;

            Size size2 = new Size(0, 0);
            Font font = (appearance.Font != null) ? appearance.Font : Control.DefaultFont;

            if (zoomFactor != 1F)
            {
                font = FontScaler.Scale(font, zoomFactor);
            }

            // When ItemHeight is -1, each line takes the font height for this surface.
            float lineHeight = this.itemHeight;
            if (lineHeight == -1)
            {
                lineHeight = font.GetHeight(g);
            }
            string displayedString = null;
            System.Drawing.Image itemImage = null;

            
            var textHelperArgs = new DrawTextArgs(g, (string)null, font, Color.Empty, new RectangleF(0, 0, size.Width, size.Height))
                {
                    HorizontalAlignment = ToHorizontalAlignment(appearance.HorizontalAlignment),
                    VerticalAlignment = ToVerticalAlignment(appearance.VerticalAlignment),
                    RightToLeft = appearance.RightToLeft,
                    GetPreferredSizeDirection = appearance.SizeDirection,
                };
            for (int i = 0; i < this.items.Length; i++)
            {
                displayedString = this.items[i];

                // Images are paired with items by position. Items beyond the image count get no
                // image, and itemImage is reset at the end of each pass so one item's image is not
                // carried into the next.
                if (this.imageList != null && i < this.imageList.Images.Count)
                {
                    itemImage = this.imageList.Images[i];
                }
                textHelperArgs.Text = displayedString;
                SizeF itemTextSize = TextHelper.Measure(textHelperArgs);
                // An empty item is measured as a single space so that it still gets a text height.
                if ((displayedString == "") || (displayedString == null))
                {
                    textHelperArgs.Text = " ";
                    itemTextSize.Height = TextHelper.Measure(textHelperArgs).Height;
                }                

                if (TextHelper.UseGDITextRendering)
                {
                    itemTextSize.Height += 1;
                }
                if (itemImage != null)
                {
                    itemTextSize.Width += 5 + itemImage.Width;
                }                

                size2.Width = Math.Max(size2.Width, (int)Math.Ceiling(itemTextSize.Width));
                size2.Height += (int)Math.Ceiling(lineHeight);
                itemImage = null;
            }
            // Only the zoom-scaled font is disposed, never the appearance font.
            if (zoomFactor != 1F)
            {
                font.Dispose();
            }
            return BaseCellType.AddCellPaddingToSize(size2, appearance.CellPadding, zoomFactor);
        }

        /// <summary>
        /// Images are matched to items by position. Setting this does not change an open editor;
        /// the new list is used the next time InitializeEditorControl runs.
        /// </summary>
        [
        DefaultValue((string) null),
        Browsable(false),
        FpDescription("ListBoxCellType.ImageList")
        ]
        public System.Windows.Forms.ImageList ImageList
        {
            get
            {
                return this.imageList;
            }
            set
            {
                this.imageList = value;
            }
        }
        
        [
        DefaultValue(SelectionMode.One),
        FpDescription("ListBoxCellType.SelectionMode")
        ]
        public System.Windows.Forms.SelectionMode SelectionMode
        {
            get
            {
                return this.selectionMode;
            }
            set
            {
                this.selectionMode = value;
                if (this.ActiveEditor != null)
                {
                    this.ActiveEditor.SelectionMode = value;
                }
            }
        }

        [
        DefaultValue(-1),
        FpDescription("ListBoxCellType.ItemHeight")
        ]
        public int ItemHeight
        {
            get
            {
                return this.itemHeight;
            }
            set
            {
                if ((value > 0) || (value == -1))
                {
                    if (value >= 255)
                    {
                    }
                    else
                    {
                        this.itemHeight = value;
                        if (this.ActiveEditor != null)
                        {
                            this.ActiveEditor.ItemHeight = (this.itemHeight == -1) ? this.ActiveEditor.Font.Height : this.itemHeight;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// The setter gives an open editor a new ArrayList copy of the array. Items are not
        /// changed, so the positions must still line up.
        /// </summary>
        [FpDescription("MultiOptionCellType.ItemData")]
        public string[] ItemData
        {
            get
            {
                return this.itemData;
            }
            set
            {
                this.itemData = value;
                if (this.ActiveEditor != null)
                {
                    this.ActiveEditor.ItemData = new ArrayList(this.itemData);
                }
            }
        }

        /// <summary>
        /// Serialization is skipped when the array is null or empty.
        /// </summary>
        private bool ShouldSerializeItemData()
        {
            return ((this.itemData != null) && (this.itemData.Length != 0));
        }
        
        [
        DefaultValue(EditorValue.Index),
        FpDescription("MultiOptionCellType.EditorValue")
        ]
        public EditorValue EditorValue
        {
            get
            {
                return this.editorValue;
            }
            set
            {
                this.editorValue = value;
            }
        }

        /// <summary>
        /// The setter replaces an open editor's rows with the new items. itemData is not cleared,
        /// so the caller must keep the positions paired.
        /// </summary>
        [FpDescription("ListBoxCellType.Items")]
        public string[] Items
        {
            get
            {
                return this.items;
            }
            set
            {
                
                    this.items = value;
                    if (this.ActiveEditor != null)
                    {
                        this.ActiveEditor.Items.Clear();
                        this.ActiveEditor.Items.AddRange(this.items);
                    }
            }
        }        

        /// <summary>
        /// Serialization is skipped when the array is null or empty.
        /// </summary>
        private bool ShouldSerializeItems()
        {
            return ((this.items != null) && (this.items.Length != 0));
        }
                
        /// <summary>
        /// Writes the items and itemData lists only when they are non-empty, ItemHeight in every
        /// case, the images when there are any, and then the two enum settings. EditorValue must
        /// stay last, because Deserialize stops reading at the end of that element and would miss
        /// anything written after it.
        /// </summary>
        public virtual bool Serialize(XmlTextWriter w)
        {
            int i;
            if (this.items.Length != 0)
            {
                w.WriteStartElement("List");
                for (i = 0; i < this.items.Length; i++)
                {
                    Serializer.SerializeString(this.items[i], "ListItem", w);
                }
                w.WriteEndElement();
            }
            if (this.itemData.Length != 0)
            {
                w.WriteStartElement("ItemData");
                for (i = 0; i < this.itemData.Length; i++)
                {
                    Serializer.SerializeString(this.itemData[i], "ItemDataListItem", w);
                }
                w.WriteEndElement();
            }
            // The invariant culture keeps the number in plain digits, which XmlConvert reads back
            // in Deserialize regardless of locale.
            w.WriteElementString("ItemHeight", this.itemHeight.ToString(CultureInfo.InvariantCulture));
            if ((this.imageList != null) && (this.imageList.Images.Count > 0))
            {
                w.WriteStartElement("Images");
                foreach (Image image in this.imageList.Images)
                {
                    Serializer.SerializeImage(image, "Image", w);
                }
                w.WriteEndElement();
            }
            Serializer.SerializeEnum(this.selectionMode, "SelectionMode", w);
            Serializer.SerializeEnum(this.editorValue, "EditorValue", w);
            return true;
        }

        

        /// <summary>
        /// Reads child elements until the EditorValue element closes. flag2, flag4 and flag8 mark
        /// being inside List, ItemData and Images; flag3, flag7 and flag9 mark being inside
        /// EditorValue, ItemHeight and SelectionMode. Item strings are gathered in collections and
        /// stored only after the loop, and only when non-empty, so a missing list keeps the current
        /// values.
        /// </summary>
        public virtual bool Deserialize(XmlNodeReader r)
        {
            bool flag = true;
            bool flag2 = false;
            bool flag3 = false;
            bool flag4 = false;
            bool flag5 = false;
            bool flag6 = false;
            bool flag7 = false;
            bool flag8 = false;
            bool flag9 = false;
            System.Collections.Specialized.StringCollection collection = new System.Collections.Specialized.StringCollection();
            System.Collections.Specialized.StringCollection strings2 = new System.Collections.Specialized.StringCollection();
            // An empty element has no children, so nothing is changed.
            if (r.IsEmptyElement)
            {
                return true;
            }
            while (true)
            {
                // If the input ends before EditorValue closes, the method returns here, and the
                // gathered item and itemData strings are never applied.
                if (flag && !r.Read())
                {
                    return true;
                }
                else
                {
                    flag = true;
                }
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        if (r.Name.Equals("List"))
                        {
                            flag2 = true;
                            strings2.Clear();
                            continue;
                        }
                        // ListItem counts only inside a List element; elsewhere it is ignored.
                        if (flag2 && r.Name.Equals("ListItem"))
                        {
                            strings2.Add(Serializer.DeserializeString(r));
                            continue;
                        }
                        if (r.Name.Equals("ItemData"))
                        {
                            flag4 = true;
                            collection.Clear();
                            continue;
                        }
                        if (r.Name.Equals("SelectionMode"))
                        {
                            flag9 = true;
                            continue;
                        }
                        if (flag4 && r.Name.Equals("ItemDataListItem"))
                        {
                            collection.Add(Serializer.DeserializeString(r));
                            continue;
                        }
                        if (r.Name.Equals("EditorValue"))
                        {
                            flag3 = true;
                            continue;
                        }
                        if (r.Name.Equals("ItemHeight"))
                        {
                            flag7 = true;
                            continue;
                        }
                        if (!r.Name.Equals("Images"))
                        {
                            // The reader is moved onto the Image element's text, which is decoded
                            // and added to the list; this happens only inside Images.
                            if (flag8 && r.Name.Equals("Image"))
                            {
                                r.Read();
                                this.imageList.Images.Add(Serializer.DeserializeImage(r.Value));
                            }
                            continue;
                        }
                        // An Images element replaces the existing images instead of adding to
                        // them, and it creates a list when none exists.
                        flag8 = true;
                        if (this.imageList != null)
                        {
                            this.imageList.Images.Clear();
                        }
                        else
                        {
                            this.imageList = new System.Windows.Forms.ImageList();
                        }
                        continue;

                    case XmlNodeType.EndElement:
                        if (flag2 && r.Name.Equals("List"))
                        {
                            flag2 = false;
                            if (flag5)
                            {
                                flag5 = false;
                            }
                            continue;
                        }
                        if (flag5 && r.Name.Equals("ListItem"))
                        {
                            flag5 = false;
                            continue;
                        }
                        if (flag4 && r.Name.Equals("ItemData"))
                        {
                            flag4 = false;
                            if (flag6)
                            {
                                flag6 = false;
                            }
                            continue;
                        }
                        if (flag6 && r.Name.Equals("ItemDataListItem"))
                        {
                            flag6 = false;
                            continue;
                        }
                        if (flag7 && r.Name.Equals("ItemHeight"))
                        {
                            flag7 = false;
                            continue;
                        }
                        if (flag9 && r.Name.Equals("SelectionMode"))
                        {
                            flag9 = false;
                            continue;
                        }
                        if (flag8 && r.Name.Equals("Images"))
                        {
                            flag8 = false;
                            continue;
                        }
                        // The end of EditorValue leaves the switch, and the break after the switch
                        // then ends the loop.
                        if (flag3 && r.Name.Equals("EditorValue"))
                        {
                            break;
                        }
                        continue;

                    case XmlNodeType.Text:
                        if (flag5)
                        {
                            strings2.Add(r.Value);
                            continue;
                        }
                        else
                        {
                            if (flag6)
                            {
                                collection.Add(r.Value);
                                continue;
                            }
                            // Text is routed by whichever element is open. These values pass
                            // through the property setters, so the ItemHeight range rule applies
                            // and an open editor is updated.
                            if (flag3)
                            {
                                this.EditorValue = (EditorValue) Serializer.DeserializeEnumValue(r.Value, typeof(EditorValue));
                                continue;
                            }
                            if (flag7)
                            {
                                this.ItemHeight = XmlConvert.ToInt32(r.Value);
                                continue;
                            }
                            if (flag9)
                            {
                                this.SelectionMode = (SelectionMode) Serializer.DeserializeEnumValue(r.Value, typeof(SelectionMode));
                            }
                        }
                        continue;

                    default:
                        continue;
                }
                break;
            }
            // The lists replace the fields only once reading ends at EditorValue.
            if (strings2.Count > 0)
            {
                this.items = new string[strings2.Count];
                strings2.CopyTo(this.items, 0);
            }
            if (collection.Count > 0)
            {
                this.itemData = new string[collection.Count];
                collection.CopyTo(this.itemData, 0);
            }
            return true;

        }

        /// <summary>
        /// Any FpList can be reused as the editor, whatever it was showing before.
        /// </summary>
        public bool IsReusable(Control control)
        {
            return (control is FpList);
        }

        /// <summary>
        /// Loads this cell type's items, item data, images, mode and sizing into the list, then
        /// makes the list the active editor. Controls that are not an FpList are ignored.
        /// </summary>
        public virtual void InitializeEditorControl(Control control, Appearance appearance, float zoomFactor)
        {
            FpList list = control as FpList;
            if (list == null)
            {
                return;
            }
            list.BorderStyle = System.Windows.Forms.BorderStyle.None;
            list.Items.Clear();
            list.Items.AddRange(this.items);
            list.ItemData = new ArrayList(this.itemData);
            list.ImageList = this.imageList;
            list.IntegralHeight = false;
            Color backColor = appearance.BackColor;
            // The back color is forced to be opaque, because a Windows Forms control that does not
            // support transparent back colors throws when given one. For example, red with alpha
            // 128 becomes solid red.
            if (backColor.A != 0xff)
            {
                backColor = Color.FromArgb(0xff, backColor);
            }
            list.BackColor = backColor;
            list.SelectionMode = this.selectionMode;
            // The row height comes from the font when ItemHeight is -1 and is then scaled and
            // truncated. For example, 13 at zoom 1.5 gives 19.
            int itemHeight = (this.itemHeight == -1) ? ((appearance.Font != null) ? appearance.Font : Control.DefaultFont).Height : this.itemHeight;
            if (zoomFactor != -1)
            {
                itemHeight = (int)(itemHeight * zoomFactor);
            }
            list.ItemHeight = itemHeight;
            // A transparent appearance fore color makes the list fall back to its default fore
            // color.
            if (appearance.ForeColor != Color.Transparent)
            {
                list.ForeColor = appearance.ForeColor;
            }
            else
            {
                list.ResetForeColor();
            }
            Font font = appearance.Font;
            if (zoomFactor != 1F)
            {
                font = FontScaler.Scale(font, zoomFactor);
            }
            list.Font = null;
            list.Font = font;
            this.ActiveEditor = list;
            // The handler is removed before it is added, so a reused control does not end up with
            // two handlers and report each change twice.
            list.SelectedIndexChanged -= new EventHandler(this.OnEditorSelectedIndexChanged);
            list.SelectedIndexChanged += new EventHandler(this.OnEditorSelectedIndexChanged);
        }

        /// <summary>
        /// Gets the editor control through the base helper, with this cell type as the source of
        /// its settings.
        /// </summary>
        public virtual Control GetEditorControl(Control parent, Appearance appearance, float zoomFactor)
        {
            return BaseCellType.GetReusableEditorControl(this, parent, appearance, zoomFactor);
        }

        
    }

    
}
