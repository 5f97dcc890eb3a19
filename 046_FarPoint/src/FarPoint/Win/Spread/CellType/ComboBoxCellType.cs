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
    /// A cell that shows one item of a list and lets the user pick another from a drop-down list
    /// (an <see cref="FpCombo"/> while the cell is edited).
    /// </summary>
    /// <remarks>
    /// <para>The list is <see cref="Items"/>, with optional <see cref="ItemData"/> (a value for each
    /// item) and <see cref="ImageList"/> (an image for each item, by index). What the cell keeps when
    /// the user picks an item is chosen by <see cref="EditorValue"/>: the text of the item, its
    /// index, or its item data. The cell shows the text of the item the value stands for (a value
    /// that matches no item is shown as it is).</para>
    /// <para>With <see cref="Editable"/> the user may also type text that is not in the list.</para>
    /// </remarks>
    [Serializable]
    public class ComboBoxCellType : BaseCellType, ISerializeSupport, IReuseEditorControl, IReuseEditorControl2
    {
        /// <summary>Width of the drop-down button at 96 DPI.</summary>
        private const int ButtonWidth = 16;

        private string[] items = new string[0];
        private string[] itemData = new string[0];
        [NonSerialized]
        private ImageList imageList;
        private bool editable;
        private AutoSearch autoSearch = AutoSearch.SingleCharacter;
        private EditorValue editorValue = EditorValue.String;
        private ComboCharacterSet characterSet = ComboCharacterSet.Ascii;
        private CharacterCasing characterCasing = CharacterCasing.Normal;
        private ButtonAlign buttonAlign = ButtonAlign.Right;
        private ListAlignment listAlignment = ListAlignment.Left;
        private int listWidth;
        private int listOffset;
        private int maxDrop = 8;
        private int maxLength = 255;
        private AcceptsArrowKeys acceptsArrowKeys = AcceptsArrowKeys.None;
        private AutoCompleteMode autoCompleteMode = AutoCompleteMode.None;
        private AutoCompleteSource autoCompleteSource = AutoCompleteSource.None;
        private AutoCompleteStringCollection autoCompleteCustomSource;
        private DropDownOptions dropDownOptions = DropDownOptions.Inherit;
        private Picture backgroundImage;
        private bool doubleClickTextToDropDown;
        private bool dropDownWhenStartEditing;
        private bool stopEditingAfterDropDownItemSelected;
        [NonSerialized]
        private FpCombo editorControl;

        /// <summary>
        /// Initializes a new instance with an empty list.
        /// </summary>
        public ComboBoxCellType()
        {
        }

        /// <summary>
        /// Initializes a new instance that lists <paramref name="items"/>.
        /// </summary>
        public ComboBoxCellType(string[] items)
        {
            Items = items;
        }

        #region Properties

        /// <summary>Gets or sets the texts of the items of the list.</summary>
        [NotifyParentProperty(true)]
        public string[] Items
        {
            get { return items; }
            set { items = value ?? new string[0]; }
        }

        /// <summary>Gets or sets the item data of the items (the value kept with <see cref="EditorValue.ItemData"/>).</summary>
        [NotifyParentProperty(true)]
        public string[] ItemData
        {
            get { return itemData; }
            set { itemData = value ?? new string[0]; }
        }

        /// <summary>Gets or sets the images shown with the items (the image of an item has its index).</summary>
        [DefaultValue(null), NotifyParentProperty(true)]
        public ImageList ImageList
        {
            get { return imageList; }
            set { imageList = value; }
        }

        /// <summary>Gets or sets whether the user may type text that is not in the list.</summary>
        [DefaultValue(false), NotifyParentProperty(true)]
        public bool Editable
        {
            get { return editable; }
            set { editable = value; }
        }

        /// <summary>Gets or sets how typing selects an item of the list.</summary>
        [DefaultValue(AutoSearch.SingleCharacter), NotifyParentProperty(true)]
        public AutoSearch AutoSearch
        {
            get { return autoSearch; }
            set { autoSearch = value; }
        }

        /// <summary>Gets or sets which value the cell keeps: the text, the index or the item data of the item.</summary>
        [DefaultValue(EditorValue.String), NotifyParentProperty(true)]
        public EditorValue EditorValue
        {
            get { return editorValue; }
            set { editorValue = value; }
        }

        /// <summary>Gets or sets which characters the user may type.</summary>
        [DefaultValue(ComboCharacterSet.Ascii), NotifyParentProperty(true)]
        public ComboCharacterSet CharacterSet
        {
            get { return characterSet; }
            set { characterSet = value; }
        }

        /// <summary>Gets or sets whether typed letters are changed to upper or lower case.</summary>
        [DefaultValue(CharacterCasing.Normal), NotifyParentProperty(true)]
        public CharacterCasing CharacterCasing
        {
            get { return characterCasing; }
            set { characterCasing = value; }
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

        /// <summary>Gets or sets the width of the drop-down list, in pixels (0: the width of the cell).</summary>
        [DefaultValue(0), NotifyParentProperty(true)]
        public int ListWidth
        {
            get { return listWidth; }
            set
            {
                if (value < 0)
                    throw new ArgumentOutOfRangeException("value");
                listWidth = value;
            }
        }

        /// <summary>Gets or sets how far, in pixels, the drop-down list is moved from the side it is aligned with.</summary>
        [DefaultValue(0), NotifyParentProperty(true)]
        public int ListOffset
        {
            get { return listOffset; }
            set { listOffset = value; }
        }

        /// <summary>Gets or sets how many items the drop-down list shows without scrolling.</summary>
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

        /// <summary>Gets or sets the longest text the user may type.</summary>
        [DefaultValue(255), NotifyParentProperty(true)]
        public int MaxLength
        {
            get { return maxLength; }
            set
            {
                if (value < 0)
                    throw new ArgumentOutOfRangeException("value");
                maxLength = value;
            }
        }

        /// <summary>Gets or sets which arrow keys the editor keeps (the others move the active cell).</summary>
        [DefaultValue(AcceptsArrowKeys.None), NotifyParentProperty(true)]
        public AcceptsArrowKeys AcceptsArrowKeys
        {
            get { return acceptsArrowKeys; }
            set { acceptsArrowKeys = value; }
        }

        /// <summary>Gets or sets how the editor completes typed text.</summary>
        [DefaultValue(AutoCompleteMode.None), NotifyParentProperty(true)]
        public AutoCompleteMode AutoCompleteMode
        {
            get { return autoCompleteMode; }
            set { autoCompleteMode = value; }
        }

        /// <summary>Gets or sets where the completions of typed text come from.</summary>
        [DefaultValue(AutoCompleteSource.None), NotifyParentProperty(true)]
        public AutoCompleteSource AutoCompleteSource
        {
            get { return autoCompleteSource; }
            set { autoCompleteSource = value; }
        }

        /// <summary>Gets or sets the completions used with <see cref="System.Windows.Forms.AutoCompleteSource.CustomSource"/>.</summary>
        [DefaultValue(null), NotifyParentProperty(true)]
        public AutoCompleteStringCollection AutoCompleteCustomSource
        {
            get { return autoCompleteCustomSource; }
            set { autoCompleteCustomSource = value; }
        }

        /// <summary>Gets or sets what opens the drop-down list when the cell is clicked (the button, the text, both).</summary>
        [DefaultValue(DropDownOptions.Inherit), NotifyParentProperty(true)]
        public DropDownOptions DropDownOptions
        {
            get { return dropDownOptions; }
            set { dropDownOptions = value; }
        }

        /// <summary>Gets or sets the picture painted behind the text of the cell.</summary>
        [DefaultValue(null), NotifyParentProperty(true)]
        public Picture BackgroundImage
        {
            get { return backgroundImage; }
            set { backgroundImage = value; }
        }

        /// <summary>Gets or sets whether double-clicking the text of the editor opens the list.</summary>
        [DefaultValue(false), NotifyParentProperty(true)]
        public bool DoubleClickTextToDropDown
        {
            get { return doubleClickTextToDropDown; }
            set { doubleClickTextToDropDown = value; }
        }

        /// <summary>Gets or sets whether the list opens as soon as editing starts.</summary>
        [DefaultValue(false), NotifyParentProperty(true)]
        public bool DropDownWhenStartEditing
        {
            get { return dropDownWhenStartEditing; }
            set { dropDownWhenStartEditing = value; }
        }

        /// <summary>Gets or sets whether picking an item of the list ends editing.</summary>
        [DefaultValue(false), NotifyParentProperty(true)]
        public bool StopEditingAfterDropDownItemSelected
        {
            get { return stopEditingAfterDropDownItemSelected; }
            set { stopEditingAfterDropDownItemSelected = value; }
        }

        #endregion

        #region Values

        /// <summary>
        /// Gets the index of the item a cell value stands for: the value is an index with
        /// <see cref="EditorValue.Index"/>, an entry of <see cref="ItemData"/> with
        /// <see cref="EditorValue.ItemData"/>, otherwise the text of an item. -1 when it matches none.
        /// </summary>
        internal int IndexOfValue(object value)
        {
            if (value == null)
                return -1;
            switch (editorValue)
            {
                case EditorValue.Index:
                    if (value is string)
                    {
                        int parsed;
                        if (int.TryParse((string)value, NumberStyles.Integer, CultureInfo.InvariantCulture, out parsed))
                            return parsed >= 0 && parsed < items.Length ? parsed : -1;
                        return Array.IndexOf(items, value);
                    }
                    try
                    {
                        int index = Convert.ToInt32(value, CultureInfo.InvariantCulture);
                        return index >= 0 && index < items.Length ? index : -1;
                    }
                    catch (Exception e) when (e is InvalidCastException || e is FormatException || e is OverflowException)
                    {
                        return -1;
                    }
                case EditorValue.ItemData:
                    {
                        string text = Convert.ToString(value, CultureInfo.InvariantCulture);
                        int index = Array.IndexOf(itemData, text);
                        return index >= 0 && index < items.Length ? index : -1;
                    }
                default:
                    return Array.IndexOf(items, Convert.ToString(value, CultureInfo.CurrentCulture));
            }
        }

        /// <summary>
        /// Gets the value the cell keeps for the item at <paramref name="index"/> (or for typed text
        /// <paramref name="text"/> when no item is picked).
        /// </summary>
        internal object ValueOfItem(int index, string text)
        {
            switch (editorValue)
            {
                case EditorValue.Index:
                    return index >= 0 ? index : (string.IsNullOrEmpty(text) ? null : text);
                case EditorValue.ItemData:
                    if (index >= 0 && index < itemData.Length)
                        return itemData[index];
                    return string.IsNullOrEmpty(text) ? null : text;
                default:
                    if (index >= 0 && index < items.Length)
                        return items[index];
                    return string.IsNullOrEmpty(text) ? null : text;
            }
        }

        /// <summary>Gets the text of the cell value: the text of its item, or the value itself.</summary>
        public override string Format(object obj)
        {
            if (obj == null)
                return string.Empty;
            int index = IndexOfValue(obj);
            if (index >= 0)
                return items[index];
            return Convert.ToString(obj, CultureInfo.CurrentCulture);
        }

        /// <summary>Gets the cell value for typed text: the value of the item with that text, or the text itself.</summary>
        public override object Parse(string s)
        {
            if (string.IsNullOrEmpty(s))
                return null;
            int index = Array.IndexOf(items, s);
            return ValueOfItem(index, s);
        }

        #endregion

        #region Editor

        /// <summary>Gets the drop-down editor of the cell, set up from the cell type and the appearance.</summary>
        public override Control GetEditorControl(Appearance appearance, float zoomFactor)
        {
            if (editorControl == null || editorControl.IsDisposed)
                editorControl = new FpCombo();
            InitializeEditorControl(editorControl, appearance, zoomFactor);
            return editorControl;
        }

        /// <summary>Gets a reusable editor for the cell, made the child of <paramref name="parent"/>.</summary>
        public virtual Control GetEditorControl(Control parent, Appearance appearance, float zoomFactor)
        {
            return BaseCellType.GetReusableEditorControl(this, parent, appearance, zoomFactor);
        }

        /// <summary>Gets whether <paramref name="control"/> can edit cells of this type.</summary>
        public virtual bool IsReusable(Control control)
        {
            return control is FpCombo;
        }

        /// <summary>Sets the list, the behaviour and the look of an <see cref="FpCombo"/> editor.</summary>
        public virtual void InitializeEditorControl(Control control, Appearance appearance, float zoomFactor)
        {
            FpCombo combo = control as FpCombo;
            if (combo == null)
                return;
            editorControl = combo;
            combo.List = new ArrayList(items);
            combo.ItemData = new ArrayList(itemData);
            combo.ImageList = imageList;
            combo.Editable = editable;
            combo.AutoSearch = autoSearch;
            combo.CharacterSet = characterSet;
            combo.CharacterCasing = characterCasing;
            combo.ButtonAlign = buttonAlign;
            combo.ListAlignment = listAlignment;
            combo.ListWidth = listWidth;
            combo.ListOffset = listOffset;
            combo.MaxDrop = maxDrop;
            combo.MaximumLength = maxLength;
            combo.AcceptsArrowKeys = acceptsArrowKeys;
            combo.AutoCompleteMode = autoCompleteMode;
            combo.AutoCompleteSource = autoCompleteSource;
            if (autoCompleteCustomSource != null)
                combo.AutoCompleteCustomSource = autoCompleteCustomSource;
            combo.DropDownOptions = dropDownOptions;
            combo.ShowDropDownWhenEnter = dropDownWhenStartEditing;
            if (appearance != null)
            {
                Font font = appearance.Font;
                if (font != null)
                    combo.Font = zoomFactor != 1f && zoomFactor > 0f ? FontScaler.Scale(font, zoomFactor) : font;
                if (!appearance.BackColor.IsEmpty && appearance.BackColor.A == 255)
                    combo.BackColor = appearance.BackColor;
                if (!appearance.ForeColor.IsEmpty)
                    combo.ForeColor = appearance.ForeColor;
                combo.AlignHorz = ToHorizontalAlignment2(appearance.HorizontalAlignment);
                combo.AlignVert = ToVerticalAlignment2(appearance.VerticalAlignment);
                combo.RightToLeft = appearance.RightToLeft ? RightToLeft.Yes : RightToLeft.No;
            }
        }

        /// <summary>Gets the value the editor holds (see <see cref="EditorValue"/>).</summary>
        public override object GetEditorValue()
        {
            if (editorControl == null)
                return null;
            int index = editorControl.SelectedIndex;
            string text = editorControl.Text;
            if (index >= 0 && index < items.Length && text != items[index])
                index = Array.IndexOf(items, text);
            return ValueOfItem(index, text);
        }

        /// <summary>Shows a cell value in the editor.</summary>
        public override void SetEditorValue(object value)
        {
            if (editorControl == null)
                return;
            int index = IndexOfValue(value);
            editorControl.SelectedIndex = index;
            if (index >= 0)
                editorControl.Text = items[index];
            else
                editorControl.Text = value == null ? string.Empty : Convert.ToString(value, CultureInfo.CurrentCulture);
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
        /// Paints the cell: the back colour and picture, the image and text of the item the value
        /// stands for, and the drop-down button when the appearance asks for it.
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
                PaintButton(g, button, appearance);
                if (button.X == inner.X)
                    textRect.X += button.Width;
                textRect.Width -= button.Width;
            }

            int index = IndexOfValue(value);
            if (imageList != null && index >= 0 && index < imageList.Images.Count)
            {
                Image image = imageList.Images[index];
                int size = Math.Min(textRect.Height, (int)Math.Round(imageList.ImageSize.Height * (zoomFactor > 0f ? zoomFactor : 1f)));
                if (size > 0 && textRect.Width > size)
                {
                    Rectangle imageRect = new Rectangle(appearance.RightToLeft ? textRect.Right - size : textRect.X, textRect.Y + (textRect.Height - size) / 2, size, size);
                    g.DrawImage(image, imageRect);
                    if (!appearance.RightToLeft)
                        textRect.X += size + 2;
                    textRect.Width -= size + 2;
                }
            }

            string text = Format(value);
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
                args.StringTrimming = StringTrimming.EllipsisCharacter;
                TextHelper.Draw(args);
            }
            finally
            {
                if (disposeFont)
                    font.Dispose();
            }
        }

        private static void PaintButton(Graphics g, Rectangle button, Appearance appearance)
        {
            if (button.Width <= 0 || button.Height <= 0)
                return;
            if (appearance.VisualStyles != VisualStyles.Off && ComboBoxRenderer.IsSupported)
            {
                ComboBoxRenderer.DrawDropDownButton(g, button, ComboBoxState.Normal);
                return;
            }
            ControlPaint.DrawComboButton(g, button, ButtonState.Normal);
        }

        /// <summary>Gets the size that shows the text of the item (and its image and button) whole.</summary>
        public override Size GetPreferredSize(Graphics g, Size size, Appearance appearance, object value, float zoomFactor)
        {
            if (g == null)
                return size;
            if (appearance == null)
                appearance = new Appearance();
            string text = Format(value);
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
                int index = IndexOfValue(value);
                if (imageList != null && index >= 0 && index < imageList.Images.Count)
                    width += imageList.ImageSize.Width + 2;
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

        /// <summary>Creates a copy of the cell type with its own lists.</summary>
        public override object Clone()
        {
            object copy = base.Clone();
            ComboBoxCellType combo = copy as ComboBoxCellType;
            if (combo != null && !ReferenceEquals(combo, this))
            {
                combo.items = (string[])items.Clone();
                combo.itemData = (string[])itemData.Clone();
                combo.backgroundImage = backgroundImage == null ? null : (Picture)backgroundImage.Clone();
                combo.editorControl = null;
            }
            return copy;
        }

        /// <summary>Returns the name of the cell type.</summary>
        public override string ToString()
        {
            return "ComboBoxCellType";
        }

        /// <summary>Writes the settings that differ from the defaults.</summary>
        public virtual bool Serialize(XmlTextWriter w)
        {
            WriteList(w, "Items", "Item", items);
            WriteList(w, "ItemData", "ItemDataItem", itemData);
            if (imageList != null && imageList.Images.Count > 0)
            {
                w.WriteStartElement("Images");
                foreach (Image image in imageList.Images)
                    Serializer.SerializeImage(image, "Image", w);
                w.WriteEndElement();
            }
            if (editable) w.WriteElementString("Editable", "true");
            if (autoSearch != AutoSearch.SingleCharacter) Serializer.SerializeEnum(autoSearch, "AutoSearch", w);
            if (editorValue != EditorValue.String) Serializer.SerializeEnum(editorValue, "EditorValue", w);
            if (characterSet != ComboCharacterSet.Ascii) Serializer.SerializeEnum(characterSet, "CharacterSet", w);
            if (characterCasing != CharacterCasing.Normal) Serializer.SerializeEnum(characterCasing, "CharacterCasing", w);
            if (buttonAlign != ButtonAlign.Right) Serializer.SerializeEnum(buttonAlign, "ButtonAlign", w);
            if (listAlignment != ListAlignment.Left) Serializer.SerializeEnum(listAlignment, "ListAlignment", w);
            if (listWidth != 0) w.WriteElementString("ListWidth", XmlConvert.ToString(listWidth));
            if (listOffset != 0) w.WriteElementString("ListOffset", XmlConvert.ToString(listOffset));
            if (maxDrop != 8) w.WriteElementString("MaxDrop", XmlConvert.ToString(maxDrop));
            if (maxLength != 255) w.WriteElementString("MaxLength", XmlConvert.ToString(maxLength));
            if (acceptsArrowKeys != AcceptsArrowKeys.None) Serializer.SerializeEnum(acceptsArrowKeys, "AcceptsArrowKeys", w);
            if (autoCompleteMode != AutoCompleteMode.None) Serializer.SerializeEnum(autoCompleteMode, "AutoCompleteMode", w);
            if (autoCompleteSource != AutoCompleteSource.None) Serializer.SerializeEnum(autoCompleteSource, "AutoCompleteSource", w);
            if (autoCompleteCustomSource != null && autoCompleteCustomSource.Count > 0)
            {
                string[] completions = new string[autoCompleteCustomSource.Count];
                autoCompleteCustomSource.CopyTo(completions, 0);
                WriteList(w, "AutoCompleteCustomSource", "Item", completions);
            }
            if (dropDownOptions != DropDownOptions.Inherit) Serializer.SerializeEnum(dropDownOptions, "DropDownOptions", w);
            if (backgroundImage != null) Serializer.SerializeObject(backgroundImage, "BackgroundImage", w);
            if (doubleClickTextToDropDown) w.WriteElementString("DoubleClickTextToDropDown", "true");
            if (dropDownWhenStartEditing) w.WriteElementString("DropDownWhenStartEditing", "true");
            if (stopEditingAfterDropDownItemSelected) w.WriteElementString("StopEditingAfterDropDownItemSelected", "true");
            return true;
        }

        private static void WriteList(XmlTextWriter w, string name, string itemName, string[] list)
        {
            if (list == null || list.Length == 0)
                return;
            w.WriteStartElement(name);
            foreach (string item in list)
                Serializer.SerializeString(item, itemName, w);
            w.WriteEndElement();
        }

        /// <summary>Reads what <see cref="Serialize"/> wrote.</summary>
        public virtual bool Deserialize(XmlNodeReader r)
        {
            if (r.IsEmptyElement)
                return true;
            int depth = r.Depth;
            string list = null;
            ArrayList listItems = null;
            ArrayList completions = null;
            string element = null;
            while (r.Read())
            {
                if (r.NodeType == XmlNodeType.Element)
                {
                    if (r.Depth == depth + 1)
                    {
                        element = r.Name;
                        if (element == "Items" || element == "ItemData" || element == "AutoCompleteCustomSource" || element == "Images")
                        {
                            list = element;
                            listItems = new ArrayList();
                            if (element == "Images")
                                imageList = new ImageList();
                            if (r.IsEmptyElement)
                                list = null;
                        }
                        else if (element == "BackgroundImage")
                        {
                            backgroundImage = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(Picture)) as Picture;
                            element = null;
                        }
                    }
                    else if (list != null && r.Depth == depth + 2)
                    {
                        if (list == "Images")
                        {
                            r.Read();
                            if (r.NodeType == XmlNodeType.Text)
                                imageList.Images.Add(Serializer.DeserializeImage(r.Value));
                        }
                        else
                            listItems.Add(Serializer.DeserializeString(r));
                    }
                }
                else if (r.NodeType == XmlNodeType.Text && list == null && element != null)
                    ReadValue(element, r.Value);
                else if (r.NodeType == XmlNodeType.EndElement)
                {
                    if (r.Depth <= depth)
                        break;
                    if (list != null && r.Depth == depth + 1)
                    {
                        if (list == "Items")
                            items = (string[])listItems.ToArray(typeof(string));
                        else if (list == "ItemData")
                            itemData = (string[])listItems.ToArray(typeof(string));
                        else if (list == "AutoCompleteCustomSource")
                            completions = listItems;
                        list = null;
                    }
                    element = null;
                }
            }
            if (completions != null)
            {
                autoCompleteCustomSource = new AutoCompleteStringCollection();
                foreach (string s in completions)
                    autoCompleteCustomSource.Add(s);
            }
            return true;
        }

        private void ReadValue(string name, string value)
        {
            switch (name)
            {
                case "Editable": editable = XmlConvert.ToBoolean(value.ToLowerInvariant()); break;
                case "AutoSearch": autoSearch = (AutoSearch)Serializer.DeserializeEnumValue(value, typeof(AutoSearch)); break;
                case "EditorValue": editorValue = (EditorValue)Serializer.DeserializeEnumValue(value, typeof(EditorValue)); break;
                case "CharacterSet": characterSet = (ComboCharacterSet)Serializer.DeserializeEnumValue(value, typeof(ComboCharacterSet)); break;
                case "CharacterCasing": characterCasing = (CharacterCasing)Serializer.DeserializeEnumValue(value, typeof(CharacterCasing)); break;
                case "ButtonAlign": buttonAlign = (ButtonAlign)Serializer.DeserializeEnumValue(value, typeof(ButtonAlign)); break;
                case "ListAlignment": listAlignment = (ListAlignment)Serializer.DeserializeEnumValue(value, typeof(ListAlignment)); break;
                case "ListWidth": listWidth = XmlConvert.ToInt32(value); break;
                case "ListOffset": listOffset = XmlConvert.ToInt32(value); break;
                case "MaxDrop": maxDrop = XmlConvert.ToInt32(value); break;
                case "MaxLength": maxLength = XmlConvert.ToInt32(value); break;
                case "AcceptsArrowKeys": acceptsArrowKeys = (AcceptsArrowKeys)Serializer.DeserializeEnumValue(value, typeof(AcceptsArrowKeys)); break;
                case "AutoCompleteMode": autoCompleteMode = (AutoCompleteMode)Serializer.DeserializeEnumValue(value, typeof(AutoCompleteMode)); break;
                case "AutoCompleteSource": autoCompleteSource = (AutoCompleteSource)Serializer.DeserializeEnumValue(value, typeof(AutoCompleteSource)); break;
                case "DropDownOptions": dropDownOptions = (DropDownOptions)Serializer.DeserializeEnumValue(value, typeof(DropDownOptions)); break;
                case "DoubleClickTextToDropDown": doubleClickTextToDropDown = XmlConvert.ToBoolean(value.ToLowerInvariant()); break;
                case "DropDownWhenStartEditing": dropDownWhenStartEditing = XmlConvert.ToBoolean(value.ToLowerInvariant()); break;
                case "StopEditingAfterDropDownItemSelected": stopEditingAfterDropDownItemSelected = XmlConvert.ToBoolean(value.ToLowerInvariant()); break;
            }
        }

        #endregion
    }
}
