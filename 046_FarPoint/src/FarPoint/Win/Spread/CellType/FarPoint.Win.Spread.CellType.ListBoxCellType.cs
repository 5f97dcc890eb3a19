using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Windows.Forms;
namespace FarPoint.Win.Spread.CellType
{
    /// <overloads>
    ///     This constructor initializes a new instance of the ListBoxCellType class.
    /// </overloads>
    /// <summary>
    ///     This constructor initializes a new instance of the ListBoxCellType class.
    /// </summary>
    /// <remarks>
    ///     The ListBoxCellType class inherits from the <see cref="FarPoint.Win.Spread.CellType.BaseCellType" />
    ///     class and can be used on its own or through a derived class.
    ///  
    ///     <para class="CodeOutlineText">
    ///     To set a ListBoxCellType to Cell[1,0] use:
    ///     </para>
    /// 
    ///     <para class="Example">
    ///     {
    ///     ListBoxCellType type1 = new ListBoxCellType();
    /// 
    ///     activeSheet.Cells[1,0].CellType = type1;
    /// 
    ///     }
    ///     </para>
    /// 
    ///     <para>
    ///     Or
    ///     </para>
    /// 
    ///     <para class="Example">
    ///     {
    ///     ListBoxCellType type1 = new ListBoxCellType();
    /// 
    ///     activeSheet.Cells[1,0].CellType = type1;
    /// 
    ///     }
    ///     </para>
    /// </remarks>
    /// <example>
    ///     The following example demonstrates how to customize the 
    ///     ListBoxCellType.
    ///     <code>
    ///        ListBoxCellType type1 = new ListBoxCellType();
    ///        type1.EditorValue = EditorValue.Index;
    ///        type1.Items = new string[] {"Soccer", "Basketball", "Football", "Baseball"};
    ///        
    ///        Cell cell1 = sheetView1.Cells[5, 0];
    ///        cell1.CellType = type1;
    ///     </code>
    /// </example>
    [Serializable]
    [FpDescription("ListBoxCellType")]
    public class ListBoxCellType : BaseCellType, ISerializeSupport, ISerializable, IDeserializationCallback, IReuseEditorControl2, IReuseEditorControl, GrapeCity.Spreadsheet.ICellRenderer
    {
        internal FpList editorControl;
        private string[] list = new string[0];
        private EditorValue editorValue = EditorValue.Index;
        private string[] itemData = new string[0];
        private int itemHeight = -1;
        private ImageList imgList;
        private System.Drawing.Image[] images;
        private SelectionMode selectionMode = SelectionMode.One;
        private const int SAVEVERSION = 1;
        /// <summary>
        /// The type check would throw before the equality test, so that test only returns the same
        /// reference either way. The copy is whatever base.Clone produces, and arrays and the
        /// ImageList may be shared with the original.
        /// </summary>
        public override object Clone()
        {
            ListBoxCellType listBoxCellType = (ListBoxCellType)base.Clone();
            if (listBoxCellType == this)
            {
                return this;
            }
            return listBoxCellType;
        }
        /// <summary>
        ///     Initializes a new instance of the ListBoxCellType class with default settings.
        /// </summary>
        public ListBoxCellType()
        {
        }
        /// <summary>
        ///     Overloaded constructor, initializes a new instance of the ListBoxCellType class using values copied from the specified ListBoxCellType.
        /// </summary>
        /// <param name="t">An instance of the object from which the properties of the object being created are initialized.</param>
        /// <seealso cref="FarPoint.Win.Spread.CellType.ListBoxCellType()">ListBoxCellType Constructor</seealso>        
        public ListBoxCellType(ListBoxCellType t)
        {
            // These arrays and the ImageList are shared by reference with t, not copied. Changing
            // an element in one instance therefore shows in the other. The images field is not
            // copied.
            this.list = t.list;
            this.editorValue = t.editorValue;
            this.itemData = t.itemData;
            this.itemHeight = t.itemHeight;
            this.imgList = t.imgList;
            this.selectionMode = t.selectionMode;
        }
        /// <summary>This constructor is provided to serialize the <see cref="FarPoint.Win.Spread.CellType.ListBoxCellType" /> object.</summary>
        /// <param name="info">Represents the serialization information for the object.</param>
        /// <param name="context">Describes the source and destination of a given serialized stream.</param>
        /// <seealso cref="GetObjectData(System.Runtime.Serialization.SerializationInfo,System.Runtime.Serialization.StreamingContext)">BaseCellType.GetObjectData</seealso>
        protected ListBoxCellType(SerializationInfo info, StreamingContext context)
        {
            // Binary deserialization constructor. Version 0 streams carry no "selMode" entry, so
            // the selection mode stays One for them.
            int num = info.GetInt32("ListBoxCellType_saveVersion");
            this.list = (string[])info.GetValue("mlist", typeof(string[]));
            this.editorValue = (EditorValue)info.GetValue("meditorvalue", typeof(EditorValue));
            this.itemData = (string[])info.GetValue("mitemData", typeof(string[]));
            this.itemHeight = info.GetInt32("mitemHeight");
            // Images are held in the images field until OnDeserialization, because they may not be
            // fully restored while this constructor runs. They are then added to the ImageList.
            bool @bool = info.GetBoolean("imgList");
            if (@bool)
            {
                this.imgList = new ImageList();
                this.imgList.ColorDepth = (ColorDepth)info.GetValue("imgList_ColorDepth", typeof(ColorDepth));
                this.imgList.ImageSize = (Size)info.GetValue("imgList_ImageSize", typeof(Size));
                this.imgList.TransparentColor = (Color)info.GetValue("imgList_TransparentColor", typeof(Color));
                this.images = (System.Drawing.Image[])info.GetValue("imgList_Images", typeof(System.Drawing.Image[]));
            }
            // Only streams written with save version 1 or later contain the selection mode.
            if (num > 0)
            {
                this.selectionMode = (SelectionMode)info.GetValue("selMode", typeof(SelectionMode));
            }
        }
        bool GrapeCity.Spreadsheet.ICellRenderer.Draw(GrapeCity.Spreadsheet.Printing.PrintingContext context, ref GrapeCity.Spreadsheet.CfExecutedResult result, object value, GrapeCity.Drawing.Rectangle bounds)
        {
            PaintCellToBitmap(context, ref result, value, bounds, null);
            return true;
        }
        /// <summary>
        /// Moves images held during deserialization into the rebuilt ImageList in their saved
        /// order. The field is then cleared so a second callback cannot add them twice.
        /// </summary>
        void IDeserializationCallback.OnDeserialization(object sender)
        {
            if (this.images != null && this.imgList != null)
            {
                for (int i = 0; i < this.images.Length; i++)
                {
                    System.Drawing.Image obj = this.images[i];
                    this.imgList.Images.Add(obj);
                }
                this.images = null;
            }
        }
        /// <summary>
        ///     This method is called to serialize an object.
        /// </summary>
        /// <param name="info">Indicates an instance of a <see cref="SerializationInfo"/> object, specifying the data to be serialized and where it should be serialized.</param>
        /// <param name="context">Indicates an instance of a <see cref="StreamingContext" /> object, specifying the source and destination associated with a serialized stream.</param>
        /// <seealso cref="ListBoxCellType(System.Runtime.Serialization.SerializationInfo,System.Runtime.Serialization.StreamingContext)">ListBoxCellType Deserialization</seealso>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        [SecurityPermission(SecurityAction.LinkDemand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // This must match the version check in the deserialization constructor. Raising it
            // without reading the new fields there would break round-trips.
            info.AddValue("ListBoxCellType_saveVersion", 1);
            info.AddValue("mlist", this.list);
            info.AddValue("meditorvalue", this.editorValue);
            info.AddValue("mitemData", this.itemData);
            info.AddValue("mitemHeight", this.itemHeight);
            info.AddValue("imgList", this.imgList != null);
            if (this.imgList != null)
            {
                info.AddValue("imgList_ColorDepth", this.imgList.ColorDepth);
                info.AddValue("imgList_ImageSize", this.imgList.ImageSize);
                info.AddValue("imgList_TransparentColor", this.imgList.TransparentColor);
                // An empty ImageList writes null instead of an empty array. On reading, the null
                // is skipped in OnDeserialization and the list stays empty.
                if (this.imgList.Images.Count == 0)
                {
                    info.AddValue("imgList_Images", null);
                }
                else
                {
                    System.Drawing.Image[] array = new System.Drawing.Image[this.imgList.Images.Count];
                    ((ICollection)this.imgList.Images).CopyTo(array, 0);
                    info.AddValue("imgList_Images", array);
                }
            }
            info.AddValue("selMode", this.selectionMode);
        }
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
                default:
                    return HorizontalAlignment.Left;
            }
        }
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
                default:
                    return VerticalAlignment.Top;
            }
        }
        /// <summary>
        ///     Converts the data value of an object into text.
        /// </summary>
        /// <param name="o">An instance of the object that holds the data value, which will be converted to text.</param>
        /// <returns>A string which contains the data value of the object.</returns>
        /// <seealso cref="FarPoint.Win.Spread.CellType.BaseCellType.Parse">BaseCellType.Parse()</seealso>
        /// <remarks>
        ///     This method is used by the Spread control to convert the value stored in the CellType 
        ///     to text that will be displayed to the user. This method is called when the value of the cell 
        ///     is retrieved (ie. through the Value property of the Cell).
        ///  
        ///     <para class="CodeOutlineText">
        ///     To use the Format method in a ListBoxCellType:
        ///     </para>
        /// 
        ///     <para class="Example">
        ///     {
        ///     ListBoxCellType type1 = new ListBoxCellType();
        ///     // You need to set some properties here that will affect the behavior of Format.
        ///     type1.Format("Test 1");
        ///     }
        ///     </para>
        /// </remarks>
        public override string Format(object o)
        {
            // Turns a stored value into display text. In multi-select modes an array, or a
            // comma-separated string, becomes the formatted items joined by commas. For example,
            // with Index mode and items {"A","B","C"}, the value {0,2} gives "A,C". None mode
            // always shows nothing.
            if (o == null)
            {
                return "";
            }
            if (this.selectionMode == SelectionMode.None)
            {
                return "";
            }
            if (this.selectionMode == SelectionMode.MultiSimple || this.selectionMode == SelectionMode.MultiExtended)
            {
                System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
                object[] array = null;
                if (o is string)
                {
                    // A string in a multi-select mode is first split by Parse, so "0,2" is handled
                    // like the array {0,2}.
                    o = this.Parse(o as string);
                }
                if (o is System.Array)
                {
                    // int[] and string[] are not object[], so they are copied into an object array
                    // to share the same loop.
                    if (o is int[])
                    {
                        int[] array2 = (int[])o;
                        array = new object[array2.Length];
                        array2.CopyTo(array, 0);
                    }
                    else if (o is string[])
                    {
                        string[] array3 = (string[])o;
                        array = new object[array3.Length];
                        array3.CopyTo(array, 0);
                    }
                    else if (o is object[])
                    {
                        object[] array4 = (object[])o;
                        array = new object[array4.Length];
                        array4.CopyTo(array, 0);
                    }
                    if (array != null)
                    {
                        for (int i = 0; i < array.Length; i++)
                        {
                            object obj = array[i];
                            if (obj != null)
                            {
                                string text = this.GetFormattedValue(obj);
                                // Entries that do not match any item are skipped, so they leave no
                                // empty slot between commas.
                                if (text != string.Empty)
                                {
                                    stringBuilder.Append(this.GetFormattedValue(obj));
                                    stringBuilder.Append(",");
                                }
                            }
                        }
                        if (stringBuilder.Length > 0)
                        {
                            // Removes the trailing comma added after the last item.
                            stringBuilder.Length--;
                        }
                    }
                    // Any array type other than the three handled here gives an empty string.
                    return stringBuilder.ToString();
                }
                return this.GetFormattedValue(o);
            }
            else
            {
                return this.GetFormattedValue(o);
            }
        }
        /// <summary>
        /// Maps one stored value to item text according to EditorValue. Anything that cannot be
        /// matched gives the empty string instead of throwing.
        /// </summary>
        private string GetFormattedValue(object o)
        {
            // A nested array is not a single selection and is never shown.
            if (o is Array)
            {
                return string.Empty;
            }
            switch (this.editorValue)
            {
                case EditorValue.String:
                    if (o is string)
                    {
                        ArrayList arrayList = new ArrayList(this.list);
                        if (arrayList.Contains(o.ToString()))
                        {
                            return o.ToString();
                        }
                        return string.Empty;
                    }
                    return string.Empty;
                case EditorValue.Index:
                    {
                        int num = -1;
                        try
                        {
                            // Going through double accepts values such as "2.0" or 2.4.
                            // Convert.ToInt32 rounds half to even, so 2.5 becomes 2 and 3.5
                            // becomes 4. Failure leaves -1, which the range check then rejects.
                            double num2 = Convert.ToDouble(o);
                            num = Convert.ToInt32(num2);
                        }
                        catch
                        {
                        }
                        if (num < this.list.Length && num > -1)
                        {
                            return this.list[num].ToString();
                        }
                        return string.Empty;
                    }
                case EditorValue.ItemData:
                    if (o is string)
                    {
                        ArrayList arrayList2 = new ArrayList(this.itemData);
                        int num3 = arrayList2.IndexOf(o.ToString());
                        // ItemData may be longer than Items, so a match past the end of the list
                        // shows nothing.
                        if (num3 != -1 && num3 < this.list.Length)
                        {
                            return this.list[num3].ToString();
                        }
                        return string.Empty;
                    }
                    return string.Empty;
                default:
                    return string.Empty;
            }
        }
        /// <summary>
        ///     This method converts a string to the data value to be stored in the cell model.
        /// </summary>
        /// <param name="s">A readable string that represents the object.</param>
        /// <returns>An editable string that contains the data value of the object.</returns>
        /// <seealso cref="FarPoint.Win.Spread.CellType.BaseCellType.Format">BaseCellType.Format()</seealso>
        /// <remarks>
        ///     This method is used to convert user-entered text to the value that will be 
        ///     stored in the cell model (ie. Cell.Value property). If this method is not overridden 
        ///     the input is stored as a string.
        /// </remarks>
        public override object Parse(string s)
        {
            // Null or empty input means no selection. So does None mode whatever the text.
            if (s == null || s.Length == 0)
            {
                return null;
            }
            if (this.selectionMode == SelectionMode.None)
            {
                return null;
            }
            if (s != null && (this.selectionMode == SelectionMode.MultiExtended || this.selectionMode == SelectionMode.MultiSimple))
            {
                ArrayList arrayList = new ArrayList();
                // Commas separate selections. Empty pieces, as in "1,,2" or a trailing comma, are
                // dropped rather than turned into values.
                string[] array = s.Split(new char[]
                {
                    ','
                });
                for (int i = 0; i < array.Length; i++)
                {
                    string text = array[i];
                    if (text.Length != 0)
                    {
                        arrayList.Add(this.GetParsedValue(text));
                    }
                }
                // Multi-select always yields object[], even for one item. Each entry has the type
                // GetParsedValue returns.
                return arrayList.ToArray();
            }
            return this.GetParsedValue(s);
        }
        /// <summary>
        /// Converts one piece of user text into the stored form. For Index, text that is not a
        /// number gives -1 rather than an error.
        /// </summary>
        private object GetParsedValue(string s)
        {
            switch (this.editorValue)
            {
                case EditorValue.String:
                    {
                        return s;
                    }
                case EditorValue.Index:
                    {
                        int num = -1;
                        try
                        {
                            double num2 = Convert.ToDouble(s);
                            num = Convert.ToInt32(num2);
                        }
                        catch
                        {
                        }
                        return num;
                    }
                case EditorValue.ItemData:
                    {
                        // The text is looked up in Items, and the item data at the same position
                        // is stored. Text with no matching item, or no data at that position,
                        // gives an empty string.
                        ArrayList arrayList2 = new ArrayList(this.list);
                        int num3 = arrayList2.IndexOf(s);
                        if (num3 != -1 && this.itemData.Length > num3)
                        {
                            return this.itemData[num3];
                        }
                        break;
                    }
            }
            return string.Empty;
        }
        /// <summary>
        ///     This method returns an editor control that is used to edit the value of the cell when the 
        ///     cell goes into edit mode.
        /// </summary>
        /// <param name="appearance">The cell's appearance.</param>
        /// <param name="zoomFactor">The requested zoom factor.</param>
        /// <returns>An editor control used to edit the cell value.</returns>
        /// <seealso cref="FarPoint.Win.Spread.CellType.BaseCellType.StartEditing">BaseCellType.StartEditing()</seealso>
        /// <remarks>
        ///     When the cell is ready to go into edit mode (DoubleClick the cell for example), the 
        ///     Spread control calls this method to retrieve the control used to edit the value contained in the 
        ///     cell. After the control is retrieved, the Spread control sets the value of the editor control by 
        ///     calling SetEditValue(), places the control over the cell being edited, and finally calls the 
        ///     StartEditing method.
        /// </remarks>
        public override Control GetEditorControl(Appearance appearance, float zoomFactor)
        {
            // A new FpList is created on every call and becomes the current editor. Any earlier
            // one is no longer tracked.
            this.editorControl = new FpList();
            this.InitializeEditorControl(this.editorControl, appearance, zoomFactor);
            return this.editorControl;
        }
        private void word_EditorValueChanged(object sender, EventArgs e)
        {
            this.FireEditorValueChanged(e);
        }
        /// <summary>
        ///     This method retrieves the value that is stored in the editor.
        /// </summary>
        /// <returns>An instance of the editor object that holds the value that is to be stored in the cell.</returns>
        /// <remarks>
        ///     When the user finishes editing the value, the Spread control will call this method to retrieve 
        ///     the value to be stored in the cell.
        ///  
        ///     <para class="CodeOutlineText">
        ///     To retrieve the state of an editor control:
        ///     </para>
        /// 
        ///     <para class="Example">
        ///     {
        ///     ListBoxCellType type1 = new ListBoxCellType();
        ///     //You can set some properties here that will affect the behavior of this method.
        ///     object o = type1.GetEditorValue();
        ///     }
        ///     </para>
        /// </remarks>
        public override object GetEditorValue()
        {
            // Without a live editor there is nothing to read, for example after StopEditing or
            // CancelEditing has released it.
            if (this.editorControl == null || this.editorControl.IsDisposed)
            {
                return null;
            }
            // The editor's own selection mode decides the result shape: an object[] when it allows
            // several selections, a single value otherwise.
            if (this.editorControl.SelectionMode == SelectionMode.MultiExtended || this.editorControl.SelectionMode == SelectionMode.MultiSimple)
            {
                if (this.editorControl.SelectedItems == null)
                {
                    return null;
                }
                ArrayList arrayList = new ArrayList(this.editorControl.SelectedItems.Count);
                for (int i = 0; i < this.editorControl.SelectedItems.Count; i++)
                {
                    switch (this.editorValue)
                    {
                        case EditorValue.String:
                            arrayList.Add(this.editorControl.SelectedItems[i].ToString());
                            break;
                        case EditorValue.Index:
                            // SelectedIndices and SelectedItems are read at the same position i,
                            // so the two collections are assumed to be in the same order.
                            arrayList.Add(this.editorControl.SelectedIndices[i]);
                            break;
                        case EditorValue.ItemData:
                            // Selections with no matching entry in itemData are left out, so the
                            // array can be shorter than the number of selected items.
                            if (this.editorControl.SelectedIndices[i] != -1 && this.editorControl.SelectedIndices[i] < this.itemData.Length)
                            {
                                arrayList.Add(this.editorControl.ItemData[this.editorControl.SelectedIndices[i]]);
                            }
                            break;
                    }
                }
                return arrayList.ToArray();
            }
            else
            {
                switch (this.editorValue)
                {
                    case EditorValue.String:
                        if (this.editorControl.SelectedItem == null)
                        {
                            return null;
                        }
                        return this.editorControl.SelectedItem.ToString();
                    case EditorValue.Index:
                        // May return -1 when nothing is selected.
                        return this.editorControl.SelectedIndex;
                    case EditorValue.ItemData:
                        if (this.editorControl.SelectedIndex != -1 && this.editorControl.SelectedIndex < this.itemData.Length)
                        {
                            return this.editorControl.ItemData[this.editorControl.SelectedIndex];
                        }
                        break;
                }
                return null;
            }
        }
        /// <summary>
        ///     This method sets the value to display in the editor.
        /// </summary>
        /// <param name="value">The value to set in the editor.</param>
        /// <overloads>This method has two overloads.</overloads>
        /// <seealso cref="EditingControl" />
        /// <seealso cref="StartEditing(System.EventArgs,System.Boolean,System.Boolean)" />
        /// <remarks>
        ///     When the cell is ready to go into edit mode, the Spread control retrieves the editor 
        ///     control by calling <see cref="GetEditorControl" />, changes the editor control's size 
        ///     and position to fit over the cell, calls this method to set the initial value of the editor 
        ///     control, and then calls the <see cref="StartEditing(System.EventArgs, System.Boolean, System.Boolean)"/> 
        ///     method to take over the editing process.
        /// </remarks> 
        public override void SetEditorValue(object value)
        {
            // With no editor or no items there is nothing to select, and the value is ignored.
            if (this.editorControl == null || this.editorControl.Items == null || this.editorControl.Items.Count == 0)
            {
                return;
            }
            if (this.selectionMode == SelectionMode.None)
            {
                return;
            }
            // Clears first so that the passed value fully replaces the earlier selection instead
            // of adding to it.
            this.editorControl.ClearSelected();
            if (this.selectionMode == SelectionMode.MultiExtended || this.selectionMode == SelectionMode.MultiSimple)
            {
                if (value is string)
                {
                    value = this.Parse(value as string);
                }
                if (value is System.Array)
                {
                    Array array = (Array)value;
                    foreach (object current in array)
                    {
                        int num = this.ConvertToInt(current);
                        // Entries that do not resolve to an existing item are skipped, so bad
                        // parts of a multi-value do not stop the rest.
                        if (num < this.editorControl.Items.Count && num >= 0)
                        {
                            this.editorControl.SetSelected(num, true);
                        }
                    }
                    return;
                }
                // A single non-array value in multi-select mode selects just that one item. An
                // unknown value gives -1, which leaves nothing selected.
                this.editorControl.SelectedIndex = this.ConvertToInt(value);
                return;
            }
            this.editorControl.SelectedIndex = this.ConvertToInt(value);
        }
        /// <summary>
        /// Maps a cell value to an editor row index, or -1 when it cannot be matched. In String and
        /// ItemData modes only string values are matched. Other types give -1.
        /// </summary>
        private int ConvertToInt(object value)
        {
            if (value == null || value == System.DBNull.Value)
            {
                return -1;
            }
            if (this.editorValue == EditorValue.String && value is string)
            {
                string value2 = value.ToString();
                if (this.editorControl.Items.Contains(value2))
                {
                    return this.editorControl.Items.IndexOf(value2);
                }
            }
            else if (this.editorValue == EditorValue.ItemData && value is string)
            {
                if (this.editorControl.ItemData != null && this.editorControl.ItemData.Count > 0)
                {
                    int num = this.editorControl.ItemData.IndexOf(value.ToString());
                    // The match is also checked against the cell type's own item count, so data
                    // beyond the last item cannot select a row.
                    if (num != -1 && num < this.list.Length)
                    {
                        return num;
                    }
                    return -1;
                }
            }
            else if (this.editorValue == EditorValue.Index)
            {
                int num2 = -1;
                try
                {
                    double num3 = Convert.ToDouble(value);
                    num2 = Convert.ToInt32(num3);
                }
                catch
                {
                }
                if (num2 < this.editorControl.Items.Count && num2 >= 0)
                {
                    return num2;
                }
                return -1;
            }
            return -1;
        }
        /// <summary>
        ///     This method is called by the Spread control when the cell begins editing.
        /// </summary>
        /// <param name="e">An EventArgs object.</param>
        /// <param name="selectAll">Initializes selectAll mode.</param>
        /// <param name="autoClipboard">Not used in this cell type.</param>
        /// <seealso cref="FarPoint.Win.Spread.CellType.BaseCellType.StopEditing" />
        /// <seealso cref="FarPoint.Win.Spread.CellType.BaseCellType.CancelEditing" />
        /// <remarks>
        ///     When the cell is ready to go into edit mode, the Spread control calls this 
        ///     method to initialize editing.
        /// </remarks>
        public override void StartEditing(EventArgs e, bool selectAll, bool autoClipboard)
        {
            // Scrolls so the selected item is the first one visible. With no selection this is -1.
            this.editorControl.TopIndex = this.editorControl.SelectedIndex;
        }
        /// <summary>
        ///     Stops the editing process and discards the changes made.
        /// </summary>
        /// <seealso cref="FarPoint.Win.Spread.CellType.BaseCellType.StopEditing">BaseCellType.StopEditing()</seealso>
        /// <seealso cref="FarPoint.Win.Spread.CellType.BaseCellType.StartEditing">BaseCellType.StartEditing()</seealso>
        /// <remarks>
        ///     When the edit mode is going to be exited and the changes made need to be canceled, the 
        ///     cell type needs to display the state it was in before editing was started.
        /// </remarks>
        public override void CancelEditing()
        {
            // The event is raised before the reference is dropped, so handlers can still reach the
            // editor through this cell type.
            base.FireEditingCanceled();
            if (this.editorControl != null)
            {
                this.editorControl = null;
            }
        }
        /// <summary>
        ///     This method is called by the Spread control to exit the editing process.
        /// </summary>
        /// <returns>A boolean value.</returns>
        /// <seealso cref="FarPoint.Win.Spread.CellType.BaseCellType.StartEditing">BaseCellType.StartEditing()</seealso>
        /// <seealso cref="FarPoint.Win.Spread.CellType.BaseCellType.CancelEditing">BaseCellType.CancelEditing()</seealso>
        /// <remarks>
        ///     This method is called when the cell value is ready to be updated with the value in the 
        ///     editor control and the editor control is ready to be removed. This method returns True if the we 
        ///     stopped editing successfully, False otherwise.
        /// </remarks>
        public override bool StopEditing()
        {
            // Handlers run while editorControl is still set, so GetEditorValue still works during
            // the event.
            base.FireEditingStopped();
            if (this.editorControl != null)
            {
                this.editorControl = null;
            }
            return true;
        }
        /// <overloads>
        ///     Indicates if the designated point is in a reserved position within the 
        ///     cell.
        /// </overloads>
        /// <summary>
        ///     Returns a value indicating whether the specified point is within the reserved area.
        /// </summary>
        /// <param name="g">A Graphics object.</param>
        /// <param name="x">The left absolute position of the cell.</param>
        /// <param name="y">The top absolute position of the cell.</param>
        /// <param name="rc">A bounding rectangle that bounds the cell including the 
        ///     reserved areas.</param>
        /// <param name="appearance">The appearance of the cell including the borders.</param>
        /// <param name="value">The value of the cell.</param>
        /// <param name="zoomFactor">The requested zoom factor.</param>
        /// <returns>An instance of the cell type or null</returns>
        /// <remarks>
        ///     Use an overloaded version of this method to specify what control contains 
        ///     the reserved area. For example it may return a combo control instead of a cell type. 
        ///     However, any object may be returned. If the point specified is not within 
        ///     a reserved area, this method returns a null value.
        /// </remarks>
        public override object IsReservedLocation(Graphics g, int x, int y, System.Drawing.Rectangle rc, Appearance appearance, object value, float zoomFactor)
        {
            // Only the area inside the cell padding counts as the list. Clicks in the padding are
            // not handed to this cell type.
            rc = BaseCellType.GetInnerRectangle(appearance.CellPadding, rc, zoomFactor);
            if (rc.Contains(x, y))
            {
                return this;
            }
            return null;
        }
        /// <summary>
        ///     This method gets the cursor to use when the mouse 
        ///     cursor is over the specified object.
        /// </summary>
        /// <param name="o">The object for which to get the cursor.</param>
        /// <returns>A cursor.</returns>
        /// <seealso cref="IsReservedLocation(System.Drawing.Graphics,System.Int32,System.Int32,System.Drawing.Rectangle,FarPoint.Win.Spread.Appearance,System.Object)"/>
        /// <seealso cref="SendToReserved(System.Windows.Forms.MouseEventArgs,System.Drawing.Rectangle,FarPoint.Win.Spread.Appearance,System.Object,System.Object)"/>
        /// <remarks>
        ///     If a mouse event occurs and the input location is in a 
        ///     reserved area. This method determines what cursor to use if the 
        ///     mouse cursor is currently over the reserved area.
        /// </remarks>
        public override Cursor GetReservedCursor(object o)
        {
            return Cursors.Arrow;
        }

        /// <summary>
        ///     The default drawing method for a <see cref="ListBoxCellType"/> object.
        /// </summary>
        /// <param name="g">
        ///     A Graphics object of where the drawing should take place.
        /// </param>
        /// <param name="r">
        ///     The bounding rectangle of the area where the drawing should take place.
        /// </param>
        /// <param name="backColor">
        ///     The background color.
        /// </param>
        /// <param name="foreColor">
        ///     The foreground color.
        /// </param>
        /// <param name="font">
        ///     The <see cref="Font"/> used to draw the text.
        /// </param>
        /// <param name="halign">
        ///     The horizontal alignment of the text within the bounds.
        /// </param>
        /// <param name="valign">
        ///     The vertical alignment of the text within the bounds.
        /// </param>
        /// <param name="radioList">
        ///     The list of items to be displayed.
        /// </param>
        /// <param name="selectedItems">
        ///     The Array containing the selected item indices.
        /// </param>
        /// <param name="bLocked">
        ///     Boolean indicating whether this cell is locked or not.
        /// </param>
        /// <param name="imgList">
        ///     The <see cref="ImageList"/> of image objects to be displayed with items.
        /// </param>
        /// <param name="itemHeight">
        ///     The height of each individual item.
        /// </param>
        /// <param name="rightToLeft">True if the cell should be drawn right to left.</param>
        /// <param name="selMode">The selection mode to draw the list box in.</param>
        public static void DoPaint(Graphics g, System.Drawing.Rectangle r, Color backColor, Color foreColor, Font font, 
            HorizontalAlignment halign, VerticalAlignment valign, ArrayList radioList, Array selectedItems, bool bLocked,
            ImageList imgList, int itemHeight, bool rightToLeft, SelectionMode selMode)
        {
            ListBoxCellType.PaintItems(g, r, backColor, foreColor, font, halign, valign, radioList, selectedItems, bLocked, 
                imgList, itemHeight, rightToLeft, selMode, null, null, false, 1f, null);
        }
        /// <summary>
        /// Draws the items top to bottom, one row each at a fixed height. With a font of height 13
        /// and no item height set, item 3 is drawn at r.Y + 39. Rows past the bottom of r are still
        /// drawn and rely on clipping. Conditional formatting is painted first, even when the list
        /// is empty.
        /// </summary>
        internal static void PaintItems(Graphics g, System.Drawing.Rectangle r, Color backColor, Color foreColor, Font font, 
            HorizontalAlignment halign, VerticalAlignment valign, ArrayList radioList, Array selectedItems, bool bLocked, 
            ImageList imgList, int itemHeight, bool rightToLeft, SelectionMode selMode, 
            Appearance appearance, object value, bool isSelected, float zoomFactor, ExtraRendererSettings extraRendererSettings)
        {
            ArrayList arrayList = new ArrayList(selectedItems);
            bool isGrayscale = appearance != null && appearance.IsGrayscale;
            // -1 means no fixed height, so the font height is used.
            int height = (itemHeight == -1) ? font.Height : itemHeight;
            int i = 0;
            System.Drawing.Rectangle rect = r;
            BaseCellType.TryPaintConditionalFormat(g, r, appearance, value, isSelected, bLocked, zoomFactor, extraRendererSettings, ref rect);
            if (radioList.Count <= 0)
            {
                return;
            }
            System.Windows.Forms.ImageList _imgList = imgList;
            // For grayscale output a temporary converted copy of the image list is used. The
            // caller's list is left untouched, and the copy is disposed at the end.
            if (imgList != null && isGrayscale)
            {
                _imgList = new System.Windows.Forms.ImageList();
                for (int index = 0; index < imgList.Images.Count; index++)
                {
                    _imgList.Images.Add(ElementWindowless.ToGrayscale(imgList.Images[index]));
                }
            }
            for (int j = i; j < radioList.Count; j++)
            {
                DrawItemState itemState = default(DrawItemState);
                // selectedItems holds boxed ints. Other element types, or -1 for no selection,
                // never match an index.
                if (arrayList.Contains(j))
                {
                    itemState = DrawItemState.Selected;
                }
                Color itemBackColor = Color.Empty;
                Color itemForeColor = foreColor;
                FpList.DrawItemContent(radioList[j].ToString(), _imgList, new DrawItemEventArgs(g, font, new System.Drawing.Rectangle(r.X, r.Y + (j - i) * height, r.Width, height), j, itemState, itemForeColor, itemBackColor), rightToLeft, selMode, itemBackColor, itemForeColor, isGrayscale);
            }
            if (imgList != null && isGrayscale)
            {
                _imgList.Dispose();
            }
        }
        /// <overloads>
        ///     This method draws the contents of the cell into the drawing layer for a single cell only.
        ///  
        ///     Use this method to draw a list box. The List box will be displayed separately for each selected value. 
        /// </overloads>  
        /// <summary>
        ///     This method draws the contents of the cell into the drawing layer for a single cell only.
        /// </summary>
        /// <param name="g">The Graphics object where the drawing should take place.</param>
        /// <param name="r">The bounding rectangle of the area where the drawing should take place.</param>
        /// <param name="backColor">The background color.</param>
        /// <param name="foreColor">The foreground color.</param>
        /// <param name="font">The <see cref="Font" /> used to draw the text.</param>
        /// <param name="halign">The horizontal alignment of the text within the bounds.</param>
        /// <param name="valign">The vertical alignment of the text within the bounds.</param>
        /// <param name="radioList">The list of items to be displayed.</param>
        /// <param name="selectedItem">The index of the selected item.</param>
        /// <param name="bLocked">Boolean indicating whether this cell is locked or not.</param>
        /// <param name="imgList">The <see cref="ImageList" /> of image objects to be displayed with items.</param>
        /// <param name="itemHeight">The height of each individual item.</param>
        /// <param name="rightToLeft">True if the cell should be drawn right to left.</param>
        /// <seealso cref="BaseCellType.Paint">BaseCellType.Paint()</seealso>
        /// <seealso cref="PaintCell">PaintCell()</seealso>
        /// <remarks>
        ///     This method is provided so that cell types derived from BaseCellType can utilize the settings of this cell type.
        /// </remarks>
        public static void DoPaint
            (Graphics g, System.Drawing.Rectangle r, Color backColor, Color foreColor, Font font, 
             HorizontalAlignment halign, VerticalAlignment valign, ArrayList radioList, int selectedItem, bool bLocked, 
             ImageList imgList, int itemHeight, bool rightToLeft)
        {
            // Supplies the default selection mode One.
            ListBoxCellType.DoPaint(g, r, backColor, foreColor, font, halign, valign, radioList, selectedItem, bLocked, imgList, itemHeight, rightToLeft, SelectionMode.One);
        }
        /// <summary>
        ///     This method draws the contents of the cell into the drawing layer 
        ///     for a single cell only.
        /// </summary>
        /// <param name="g">A Graphics object.</param>
        /// <param name="r">A bounding Rectangle object that bounds the cell area.</param>
        /// <param name="backColor">The current background color.</param>
        /// <param name="foreColor">The current foreground color.</param>
        /// <param name="font">The <see cref="Font" /> used to draw the text.</param>
        /// <param name="halign">The current horizontal alignment of the cell.</param>
        /// <param name="valign">The current vertical alignment of the cell.</param>
        /// <param name="radioList">The list of items to be displayed.</param>
        /// <param name="selectedItem">The index of the selected  item.</param>
        /// <param name="bLocked">A Boolean value.</param>
        /// <param name="imgList">The <see cref="ImageList" /> of image objects to be displayed with items.</param>
        /// <param name="itemHeight">The height of each individual item.</param>
        /// <param name="rightToLeft">A Boolean value.</param>
        /// <param name="selMode">The selection mode to draw the list box in.</param>
        /// <seealso cref="BaseCellType.Paint">BaseCellType.Paint()</seealso>
        /// <seealso cref="PaintCell">PaintCell()</seealso>
        public static void DoPaint
            (Graphics g, System.Drawing.Rectangle r, Color backColor, Color foreColor, Font font, 
             HorizontalAlignment halign, VerticalAlignment valign, ArrayList radioList, int selectedItem, bool bLocked, 
             ImageList imgList, int itemHeight, bool rightToLeft, SelectionMode selMode)
        {
            // Wraps the single index in an array. A selectedItem of -1 matches no row, so nothing
            // is highlighted.
            int[] selectedItems = new int[]{
                selectedItem
            };
            ListBoxCellType.DoPaint(g, r, backColor, foreColor, font, halign, valign, radioList, selectedItems, bLocked, imgList, itemHeight, rightToLeft, selMode);
        }
        /// <summary>
        ///     Paints the content of the cell.
        /// </summary>
        /// <param name="g">The Graphics object associated with the current drawing operation.</param>
        /// <param name="r">A Rectangle which represents the area in which the cell will be painted.</param>
        /// <param name="appearance">The appearance of the cell.</param>
        /// <param name="value">The value of the cell.</param>
        /// <param name="isSelected">True if the cell is selected, False otherwise.</param>
        /// <param name="isLocked">True if the cell is locked, False otherwise.</param>
        /// <param name="zoomFactor">The requested zoom factor.</param>
        /// <seealso cref="BaseCellType.Paint" />
        /// <remarks>
        ///     This method paints the cell type representation on the Spread control's canvas.
        /// </remarks>
        public override void PaintCell(Graphics g, System.Drawing.Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
        {
            // Works out the selected indices from the value. In multi-select modes these go into
            // arrayList and only non-negative indices are kept. In One mode the result goes into
            // num, which may be -1.
            int num = -1;
            ArrayList arrayList = new ArrayList();
            if (this.selectionMode != SelectionMode.None)
            {
                if (this.selectionMode == SelectionMode.MultiExtended || this.selectionMode == SelectionMode.MultiSimple)
                {
                    if (value is string)
                    {
                        value = this.Parse(value as string);
                    }
                    if (value is System.Array)
                    {
                        Array array = (Array)value;
                        foreach (object current in array)
                        {
                            num = -1;
                            num = this.getRadioSelected(current);
                            if (num >= 0)
                            {
                                arrayList.Add(num);
                            }
                        }
                    }
                    else
                    {
                        num = this.getRadioSelected(value);
                        if (num >= 0)
                        {
                            arrayList.Add(num);
                        }
                    }
                }
                else
                {
                    num = this.getRadioSelected(value);
                }
            }
            Color backColor = appearance.BackColor;
            Color foreColor = appearance.ForeColor;
            // Lock colors are applied first and selection colors after, so a cell that is both
            // selected and locked uses the selection colors where they are set.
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
            ConditionalFormattingUtils.IsUsedForeColorFromConditionalFormatting(appearance, this.ExtraRendererSettings, value, ref foreColor);
            // The background fills the full rectangle, padding included, before the rectangle is
            // shrunk to the padded interior.
            using (SolidBrush brush = new SolidBrush(backColor))
            {
                g.FillRectangle(brush, RectangleClamp.ClampRectangle(r));
            }
            r = BaseCellType.GetInnerRectangle(appearance.CellPadding, r, zoomFactor);
            // Padding larger than the cell leaves nothing to draw in.
            if (r == System.Drawing.Rectangle.Empty)
            {
                return;
            }
            // The clip is narrowed to the interior for the item drawing, then restored so later
            // painting is not clipped.
            GraphicsState state = g.Save();
            g.IntersectClip(r);
            Font font = appearance.Font;
            if (font == null)
            {
                font = System.Windows.Forms.Control.DefaultFont;
            }
            if (zoomFactor != 1f)
            {
                // A scaled font is a new object owned here. It is disposed at the end, but only
                // when it was created, because the appearance font must not be disposed.
                font = FontScaler.Scale(font, zoomFactor);
            }
            int num2;
            if (this.itemHeight == -1)
            {
                // Rounded up so rows do not overlap when the font height has a fraction.
                num2 = (int)Math.Ceiling((double)font.GetHeight(g));
            }
            else
            {
                num2 = this.itemHeight;
            }
            // None mode also takes this branch. Its arrayList is empty, so no row is drawn as
            // selected.
            if (this.selectionMode != SelectionMode.One)
            {
                ListBoxCellType.PaintItems(g, r, backColor, foreColor, font, this.ToHorizontalAlignment( 
                    appearance.HorizontalAlignment), this.ToVerticalAlignment(appearance.VerticalAlignment),
                    new ArrayList(this.list), arrayList.ToArray(typeof(int)), 
                    isLocked, this.imgList, num2, appearance.RightToLeft, this.selectionMode,
                    appearance, value, isSelected, zoomFactor, this.ExtraRendererSettings);
            }
            else
            {
                ListBoxCellType.PaintItems(g, r, 
                    backColor, foreColor, font, this.ToHorizontalAlignment(appearance.HorizontalAlignment), this.ToVerticalAlignment(appearance.VerticalAlignment),
                    new ArrayList(this.list), new int[] { num }, 
                    isLocked, this.imgList, num2, appearance.RightToLeft, SelectionMode.One,
                    appearance, value, isSelected, zoomFactor, this.ExtraRendererSettings);
            }
            g.Restore(state);
            if (zoomFactor != 1f)
            {
                font.Dispose();
                font = null;
            }
        }
        /// <summary>
        /// Maps a stored value to an item index for painting, or -1. Unlike ConvertToInt it uses
        /// the cell type's arrays, not the editor, so it works while no editor exists.
        /// </summary>
        private int getRadioSelected(object value)
        {
            if (value == null || value == System.DBNull.Value)
            {
                return -1;
            }
            if (this.editorValue == EditorValue.String && value is string)
            {
                string value2 = value.ToString();
                return System.Array.IndexOf(this.list, value2);
            }
            if (this.editorValue == EditorValue.ItemData && value is string)
            {
                if (this.itemData != null && this.itemData.Length > 0)
                {
                    // An index found in itemData is returned even when it is beyond the last item.
                    // That row is simply never drawn.
                    return System.Array.IndexOf(this.itemData, value.ToString());
                }
                return -1;
            }
            else if (this.editorValue == EditorValue.Index)
            {
                int num = -1;
                try
                {
                    double num2 = Convert.ToDouble(value);
                    num = Convert.ToInt32(num2);
                }
                catch
                {
                }
                if (num < this.list.Length && num >= 0)
                {
                    return num;
                }
                return -1;
            }
            return -1;
        }
        /// <summary>
        ///     Returns the size of the cell.
        /// </summary>
        /// <param name="g">The Graphics object associated with the current drawing operation.</param>
        /// <param name="size">The size within which the preferred size must fit.</param>
        /// <param name="appearance">The appearance of the cell.</param>
        /// <param name="value">The value of the cell.</param>
        /// <param name="zoomFactor">The zoom factor for the display.</param>
        /// <returns>A Size representing the preferred size of the cell type.</returns>
        /// <seealso cref="FarPoint.Win.Spread.Model.ICellModel.GetPreferredSize(FarPoint.Win.Spread.Model.CellRange,FarPoint.Win.Spread.CellType.CellTypeBaseContext,System.Drawing.Image,FarPoint.Win.Spread.Appearance,System.Object,System.Boolean,System.Drawing.SizeF)" />
        /// <seealso cref="FarPoint.Win.Spread.Model.ICellModel.GetPreferredSize(System.Int32,System.Int32,FarPoint.Win.Spread.CellType.CellTypeBaseContext,System.Drawing.Image,FarPoint.Win.Spread.Appearance,System.Object,System.Boolean,System.Drawing.SizeF)" />
        /// <remarks>
        ///     This method is called when the CellType is first initialized and at other times 
        ///     such as when the control needs to determine auto-sizing information.
        /// </remarks>
        public override System.Drawing.Size GetPreferredSize(Graphics g, System.Drawing.Size size, Appearance appearance, object value, float zoomFactor)
        {
            // Measures within the space left after padding and adds the padding back at the end.
            // The width is the widest item, and the height is one item height per item. For
            // example, 4 items with an item height of 16 give a content height of 64.
            System.Drawing.Rectangle read = BaseCellType.GetPaddedRectangle(appearance.CellPadding, new System.Drawing.Rectangle(System.Drawing.Point.Empty, size), zoomFactor, false);
            size = read.Size;
            System.Drawing.Size result = new System.Drawing.Size(0, 0);
            Font font = (appearance.Font != null) ? appearance.Font : System.Windows.Forms.Control.DefaultFont;
            if (zoomFactor != 1f)
            {
                font = FontScaler.Scale(font, zoomFactor);
            }
            float num = this.itemHeight;
            if (num == -1f)
            {
                num = font.GetHeight(g);
            }
            string text = null;
            System.Drawing.Image image = null;
            FarPoint.Win.Text.DrawTextArgs drawTextArgs = new FarPoint.Win.Text.DrawTextArgs(g, null, font, 
                   Color.Empty, new RectangleF(0f, 0f, size.Width, size.Height));
            drawTextArgs.HorizontalAlignment = ToHorizontalAlignment(appearance.HorizontalAlignment);
            drawTextArgs.VerticalAlignment = ToVerticalAlignment(appearance.VerticalAlignment);
            drawTextArgs.RightToLeft = appearance.RightToLeft;
            drawTextArgs.GetPreferredSizeDirection = appearance.AutoSizeDirection;
            for (int i = 0; i < this.list.Length; i++)
            {
                text = this.list[i];
                if (this.imgList != null && i < this.imgList.Images.Count)
                {
                    image = this.imgList.Images[i];
                }
                drawTextArgs.Text = text;
                SizeF sizeF = FarPoint.Win.Text.TextHelper.Measure(drawTextArgs);
                // An empty item is measured as a space, so it still has a text height.
                if (text == "" || text == null)
                {
                    drawTextArgs.Text = " ";
                    sizeF.Height = FarPoint.Win.Text.TextHelper.Measure(drawTextArgs).Height;
                }
                if (FarPoint.Win.Text.TextHelper.UseGDITextRendering)
                {
                    sizeF.Height += 1f;
                }
                if (image != null)
                {
                    // Leaves room for the image plus a 5-pixel gap beside the text.
                    sizeF.Width += (5 + image.Width);
                }
                result.Width = System.Math.Max(result.Width, (int)System.Math.Ceiling((double)sizeF.Width));
                // The height grows by the item height, not the measured text height, to match how
                // PaintItems stacks rows. The measured height adjusted above does not affect the
                // result.
                result.Height += (int)System.Math.Ceiling((double)num);
                // Reset so that an item without an image does not reuse the previous item's image
                // width.
                image = null;
            }
            if (zoomFactor != 1f)
            {
                font.Dispose();
            }
            result = BaseCellType.GetSizeWithPadding(result, appearance.CellPadding, zoomFactor);
            return result;
        }
        /// <overloads>
        ///     This property gets or sets the ImageList to display.
        /// </overloads>
        /// <summary>
        ///     This property gets or sets the ImageList to display 
        ///     for each individual item.  
        /// </summary>
        /// <value>An <see cref="ImageList"/>.</value>
        /// <remarks>
        ///     This property is used when adding images on the items. Utilize the 
        ///     ImageList class to add images to the cell type.
        /// </remarks>
        [DefaultValue(null)]
        [FpDescription("ListBoxCellType.ImageList")]
        [Browsable(false)]
        public ImageList ImageList
        {
            get
            {
                return this.imgList;
            }
            set
            {
                this.imgList = value;
            }
        }
        /// <summary>
        ///     This property gets or sets the selection mode of the list.
        /// </summary>
        /// <value>
        ///     A System.Windows.Forms.SelectionMode value. This value can be:
        ///     <para>- None</para>
        ///     <para>- One</para>
        ///     <para>- MultiSimple</para>
        ///     <para>- MultiExtended </para>
        /// </value>
        /// <remarks>
        ///     The members of the SelectionMode enumeration can be used to change the selection 
        ///     mode.
        /// </remarks>
        [DefaultValue(SelectionMode.One)]
        [FpDescription("ListBoxCellType.SelectionMode")]
        public SelectionMode SelectionMode
        {
            get
            {
                return this.selectionMode;
            }
            set
            {
                this.selectionMode = value;
                if (this.editorControl != null)
                {
                    this.editorControl.SelectionMode = value;
                }
            }
        }
        /// <summary>
        ///     This property gets or sets the height 
        ///     of each item.
        /// </summary>
        /// <value>An integer representing the height of each individual item.</value>
        [DefaultValue(-1)]
        [FpDescription("ListBoxCellType.ItemHeight")]
        public int ItemHeight
        {
            get
            {
                return this.itemHeight;
            }
            set
            {
                // Accepts -1, meaning follow the font, or 1 to 254. Any other value is ignored
                // without an error.
                if (value > 0 || value == -1)
                {
                    if (value < 255)
                    {
                        this.itemHeight = value;
                        if (this.editorControl != null)
                        {
                            // A live editor is updated at once. Its own font height stands in for
                            // -1.
                            this.editorControl.ItemHeight = ((this.itemHeight == -1) ? this.editorControl.Font.Height : this.itemHeight);
                        }
                    }
                }
            }
        }
        /// <overloads>
        ///     This property gets or sets the data of each item.
        /// </overloads>
        /// <summary>
        ///     This property gets or sets an array of strings 
        ///     that represents the items list.
        /// </summary>
        /// <value>A string array.</value>
        /// <seealso cref="FarPoint.Win.Spread.CellType.MultiOptionCellType.EditorValue" />
        /// <remarks>
        ///     This string array represents the associated 
        ///     data for all items. The CurrentValue property contains 
        ///     the corresponding value for the selected item.
        /// </remarks>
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
                if (this.editorControl != null)
                {
                    // Gives the editor its own list copy, so later edits to the array are not seen
                    // until this setter runs again.
                    this.editorControl.ItemData = new ArrayList(this.itemData);
                }
            }
        }

        private bool ShouldSerializeItemData()
        {
            return this.itemData != null && this.itemData.Length != 0;
        }
        /// <summary>
        ///     This property is used to specify CurrentValue object type.
        /// </summary>
        /// <value>One of the EditorValue enumeration values.</value>
        /// <seealso cref="FarPoint.Win.Spread.CellType.MultiOptionCellType.ItemData">MultiOptionCellType.ItemData</seealso>
        /// <remarks>
        ///     This property is used to specify what type of value is 
        ///     contained in the CurrentValue property.
        /// </remarks>
        [FpDescription("MultiOptionCellType.EditorValue")]
        [DefaultValue(EditorValue.Index)]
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
        /// <overloads>
        ///     This property sets or gets the list of items to select from.
        /// </overloads>
        /// <summary>
        ///     This property sets or gets the list of items to select from.
        /// </summary>
        /// <value>An array of strings.</value>
        /// <remarks>
        ///     Each of the items in the list with the image associated with it 
        ///     will be drawn on the cell so that the user can make a selection 
        ///     and set the value of the cell. 
        /// </remarks>
        [FpDescription("ListBoxCellType.Items")]
        public string[] Items
        {
            get
            {
                return this.list;
            }
            set
            {
                // The array is stored by reference and not checked for null. The other members
                // assume it is non-null.
                this.list = value;
                if (this.editorControl != null)
                {
                    // Keeps an open editor's rows in step with the new items. Its current
                    // selection is lost.
                    this.editorControl.Items.Clear();
                    this.editorControl.Items.AddRange(this.list);
                }
            }
        }

        private bool ShouldSerializeItems()
        {
            return this.list != null && this.list.Length != 0;
        }
        /// <summary>
        /// Writes the settings as XML child elements. EditorValue must remain the last element
        /// written, because Deserialize stops reading at its end tag. Empty item and item-data
        /// arrays produce no element, and an image list with no images writes no Images element.
        /// </summary>
        public virtual bool Serialize(System.Xml.XmlTextWriter w)
        {
            if (this.list.Length != 0)
            {
                w.WriteStartElement("List");
                for (int i = 0; i < this.list.Length; i++)
                {
                    Serializer.SerializeString(this.list[i], "ListItem", w);
                }
                w.WriteEndElement();
            }
            if (this.itemData.Length != 0)
            {
                w.WriteStartElement("ItemData");
                for (int j = 0; j < this.itemData.Length; j++)
                {
                    Serializer.SerializeString(this.itemData[j], "ItemDataListItem", w);
                }
                w.WriteEndElement();
            }
            // Written with the invariant culture so that -1 and other values read back the same on
            // any locale.
            w.WriteElementString("ItemHeight", this.itemHeight.ToString(System.Globalization.CultureInfo.InvariantCulture));
            if (this.imgList != null && this.imgList.Images.Count > 0)
            {
                w.WriteStartElement("Images");
                foreach (System.Drawing.Image image in this.imgList.Images)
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
        /// Reads the XML written by Serialize. Element names switch flags, and the Text nodes that
        /// follow are read according to which flag is set. Items and item data are gathered into
        /// local collections and committed only after the closing EditorValue tag is seen. If the
        /// reader runs out first, the method still returns true but leaves list and itemData
        /// unchanged.
        /// </summary>
        public virtual bool Deserialize(System.Xml.XmlNodeReader r)
        {
            bool flag = false;
            bool flag2 = false;
            bool flag3 = false;
            bool flag7 = false;
            bool flag8 = false;
            bool flag9 = false;
            bool editorValueEnded = false;
            System.Collections.Specialized.StringCollection stringCollection = new System.Collections.Specialized.StringCollection();
            System.Collections.Specialized.StringCollection stringCollection2 = new System.Collections.Specialized.StringCollection();
            // An empty element has no children to read, so the current settings are kept.
            if (r.IsEmptyElement)
            {
                return true;
            }
            // The loop stops right after the EditorValue end tag. Serialize writes EditorValue
            // last, so anything after it belongs to the enclosing element and is not consumed.
            while (!editorValueEnded && r.Read())
            {
                switch (r.NodeType)
                {
                    case System.Xml.XmlNodeType.Element:
                        // A new List element discards items gathered from an earlier one, so only
                        // the last List block counts.
                        if (r.Name.Equals("List"))
                        {
                            flag = true;
                            stringCollection2.Clear();
                        }
                        else if (flag && r.Name.Equals("ListItem"))
                        {
                            stringCollection2.Add(Serializer.DeserializeString(r));
                        }
                        else if (r.Name.Equals("ItemData"))
                        {
                            flag3 = true;
                            stringCollection.Clear();
                        }
                        else if (r.Name.Equals("SelectionMode"))
                        {
                            flag9 = true;
                        }
                        else if (flag3 && r.Name.Equals("ItemDataListItem"))
                        {
                            stringCollection.Add(Serializer.DeserializeString(r));
                        }
                        else if (r.Name.Equals("EditorValue"))
                        {
                            flag2 = true;
                        }
                        else if (r.Name.Equals("ItemHeight"))
                        {
                            flag7 = true;
                        }
                        else if (r.Name.Equals("Images"))
                        {
                            flag8 = true;
                            if (this.imgList != null)
                            {
                                this.imgList.Images.Clear();
                            }
                            else
                            {
                                this.imgList = new ImageList();
                            }
                        }
                        else if (flag8 && r.Name.Equals("Image"))
                        {
                            // Steps onto the Text child holding the encoded image. The continue
                            // skips the break so that no other element test runs against this
                            // node.
                            r.Read();
                            this.imgList.Images.Add(Serializer.DeserializeImage(r.Value));
                            continue;
                        }
                        break;
                    case System.Xml.XmlNodeType.Text:
                        // The flags are tested in a fixed order, so if two flags are set,
                        // EditorValue takes priority over ItemHeight and ItemHeight over
                        // SelectionMode.
                        if (flag2)
                        {
                            this.EditorValue = (EditorValue)Serializer.DeserializeEnumValue(r.Value, typeof(EditorValue));
                        }
                        else if (flag7)
                        {
                            // Goes through the ItemHeight property, so values outside its accepted
                            // range are silently ignored and the old height is kept.
                            this.ItemHeight = System.Xml.XmlConvert.ToInt32(r.Value);
                        }
                        else if (flag9)
                        {
                            // flag9 stays set until the SelectionMode end tag clears it.
                            this.SelectionMode = (SelectionMode)Serializer.DeserializeEnumValue(r.Value, typeof(SelectionMode));
                            continue;
                        }
                        break;
                    case System.Xml.XmlNodeType.EndElement:
                        // This is a separate if rather than else-if, so a List end tag can still
                        // fall through to the ItemData checks below. Those checks only match their
                        // own tag names.
                        if (flag && r.Name.Equals("List"))
                        {
                            flag = false;
                        }
                        if (flag3 && r.Name.Equals("ItemData"))
                        {
                            flag3 = false;
                        }
                        else if (flag7 && r.Name.Equals("ItemHeight"))
                        {
                            flag7 = false;
                        }
                        else if (flag9 && r.Name.Equals("SelectionMode"))
                        {
                            flag9 = false;
                        }
                        else if (flag8 && r.Name.Equals("Images"))
                        {
                            flag8 = false;
                        }
                        else if (flag2 && r.Name.Equals("EditorValue"))
                        {
                            // The flag2 flag is never cleared. Ending here is what finishes the
                            // read.
                            editorValueEnded = true;
                        }
                        break;
                }
            }
            // No complete EditorValue element was found, so the gathered items are discarded while
            // the individual settings already applied stay in effect.
            if (!editorValueEnded)
            {
                return true;
            }
            // An empty or missing List leaves the existing items as they were instead of clearing
            // them.
            if (stringCollection2.Count > 0)
            {
                this.list = new string[stringCollection2.Count];
                stringCollection2.CopyTo(this.list, 0);
            }
            if (stringCollection.Count > 0)
            {
                this.itemData = new string[stringCollection.Count];
                stringCollection.CopyTo(this.itemData, 0);
            }
            return true;
        }

        /// <summary>
        /// Determines whether the specified reusable control is an instance of <see cref="FarPoint.Win.Spread.CellType.FpList"/>.
        /// </summary>
        /// <param name="control">The control that implements the IEditing interface.</param>
        /// <returns>
        ///   <c>true</c> if the specified control is an instance of <see cref="FarPoint.Win.Spread.CellType.FpList"/>; otherwise, <c>false</c>.
        /// </returns>
        public bool IsReusable(Control control)
        {
            return control is FpList;
        }

        /// <summary>
        /// Initialize the editor control.
        /// </summary>
        /// <param name="control">The control that implements the IEditing interface.</param>
        /// <param name="appearance">The appearance of the cell.</param>
        /// <param name="zoomFactor">The requested zoom factor.</param>
        public virtual void InitializeEditorControl(Control control, Appearance appearance, float zoomFactor)
        {
            // Sets up a new or reused FpList for this cell. Settings are applied in full each
            // time, so no state from a previous cell carries over.
            FpList list = control as FpList;
            if (list == null)
                return;
            list.BorderStyle = BorderStyle.None;
            list.Items.Clear();
            list.Items.AddRange(this.list);
            list.ItemData = new ArrayList(itemData);
            list.ImageList = imgList;
            list.IntegralHeight = false;
            Color backColor = appearance.BackColor;
            // The background is made fully opaque, so a partly transparent cell color is shown
            // without its alpha.
            if (backColor.A != 255)
                backColor = Color.FromArgb(255, backColor);
            list.BackColor = backColor;
            list.SelectionMode = selectionMode;
            // A null appearance.Font falls back to the default font, as in PaintCell and
            // GetPreferredSize.
            int itemHeight = this.itemHeight == -1 ? ((appearance.Font != null) ? appearance.Font : System.Windows.Forms.Control.DefaultFont).Height : this.itemHeight;
            // This tests -1, not 1, so a zoom of 1 multiplies by 1 and any real zoom scales the
            // height. For example, 13 at 1.5 becomes 19 after truncation.
            if (zoomFactor != -1f)
                itemHeight = (int)(itemHeight * zoomFactor);
            list.ItemHeight = itemHeight;
            if (appearance.ForeColor != Color.Transparent)
                list.ForeColor = appearance.ForeColor;
            else
                list.ResetForeColor();
            Font font = appearance.Font;
            if (zoomFactor != 1f)
                font = FontScaler.Scale(font, zoomFactor);
            // Resetting to null first makes the control take the new font even when it equals the
            // current one.
            list.Font = null;
            list.Font = font;
            // Tracks the reused control so GetEditorValue and the property setters act on it.
            this.editorControl = list;
            // Use '-=' first to make sure the handler is removed and that the event is only handled the once
            list.SelectedIndexChanged -= word_EditorValueChanged;
            list.SelectedIndexChanged += word_EditorValueChanged;
        }

        /// <overloads>
        /// Gets an editor control. The control may get one from the freelist or create one.
        /// </overloads>
        /// <summary>
        /// Gets an editor control. It may get one from the freelist or create one if none are
        /// on the freelist.
        /// </summary>
        /// <param name="appearance">The appearance of the underlying cell.</param>
        /// <param name="parent">The parent control to parent the editor to.</param>
        /// <param name="zoomFactor">The requested zoom factor.</param>
        /// <returns>A <see cref="FarPoint.Win.Spread.CellType.FpList"/>.</returns>
        public virtual Control GetEditorControl(Control parent, Appearance appearance, float zoomFactor)
        {
            return GetReusableEditorControl(this, parent, appearance, zoomFactor);
        }
    }
}
