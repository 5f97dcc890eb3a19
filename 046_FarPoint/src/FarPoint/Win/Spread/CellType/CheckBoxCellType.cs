/*
 * Provides a spreadsheet cell type that shows and edits a check box, mapping cell values of bool,
 * CheckValue, number or text onto the checked, unchecked and, when ThreeState is on, indeterminate
 * states. Painting goes through PaintCell, which resolves colors, font and a zoom-scaled 14-pixel
 * glyph size and hands them to the static FpCheckBox.DoPaint. Editing goes through an FpCheckBox
 * held in EditorControl: it is created or reused, filled from this type's settings in
 * InitializeEditorControl, read by GetEditorValue, written by SetEditorValue, and released by
 * StopEditing or CancelEditing. While an editor exists, each property setter also pushes its value
 * to it. Settings persist through versioned binary serialization, through XML with Serialize and
 * Deserialize, and through Clone, which copies the picture images.
 */
using System;
using System.Globalization;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Drawing.Text;
using System.Runtime.Serialization;
using System.ComponentModel;
using GrapeCity.Spreadsheet.Printing;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using System.Xml;
using System.Security.Permissions;
using GrapeCity.Drawing;
using Rectangle = System.Drawing.Rectangle;
using Color = System.Drawing.Color;
using Font = System.Drawing.Font;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;
using Image = System.Drawing.Image;

namespace FarPoint.Win.Spread.CellType
{
	/// <summary>
	/// Implements a check box cell type
	/// </summary>
	[Serializable]
    [FpDescription("CheckBoxCellType")]
    public class CheckBoxCellType : BaseCellType, ISerializeSupport, ISerializable, IFormulaValueCheck, IReuseEditorControl2, IReuseEditorControl, GrapeCity.Spreadsheet.ICellType, GrapeCity.CalcEngine.ICloneable<GrapeCity.Spreadsheet.ICellType>, GrapeCity.Spreadsheet.ICellRenderer
    {
        
        /// <summary>
        /// The check box used for editing. GetEditorControl and InitializeEditorControl set it, and
        /// StopEditing and CancelEditing clear it to null, so setters and GetEditorValue test it
        /// for null before use.
        /// </summary>
        internal FpCheckBox EditorControl;
        /// <summary>
        /// Display texts for the false, true and indeterminate states, plus the caption. The
        /// Caption setter stores an empty caption as null, while the three state texts keep
        /// whatever is assigned.
        /// </summary>
        string mtextFalse, mtextTrue, mtextIndeterminate, mcaption;
        bool mthreeState;
        /// <summary>
        /// Container of the check box images, read through an indexer over slots 0 to 8 by Clone,
        /// Serialize and ShouldSerializePicture. The default constructor and the Picture setter
        /// keep it non-null.
        /// </summary>
        CheckBoxPicture mpicture;
        Picture mbackgroundPict;
        HotkeyPrefix mprefix;
        FocusRectangle mfocus;
        /// <summary>
        /// GetObjectData writes this number. The deserialization constructor reads fields added
        /// after version 0 only when the stored number is high enough, so adding a persisted field
        /// means raising it and guarding the new read there.
        /// </summary>
        const int CURRENT_VERSION = 3;
        private ButtonTextAlign mtextAlign = ButtonTextAlign.TextRightPictLeft;
        bool mPictureZoomEffect;

        /// <summary>
        /// Gets or sets a value indicating whether a zoom animation is performed when the mouse pointer is positioned over the picture.
        /// </summary>
        [DefaultValue(false)]
        [FpDescription("ButtonCellType.PictureZoomEffect")]
        public bool PictureZoomEffect
        {
            get { return mPictureZoomEffect; }
            set
            {
                // The editor is updated only when the value really changes, so assigning the
                // current value again does nothing.
                if (mPictureZoomEffect != value)
                {
                    mPictureZoomEffect = value;
                    if (EditorControl != null) EditorControl.PictureZoomEffect = value;
                }
            }
        }

        /// <summary>
        /// Clones this CheckBoxCellType object
        /// </summary>
        /// <returns>A clone of this CheckBoxCellType object</returns>
        public override object Clone()
        {
            // If the base clone hands back this same instance, there is no separate copy to
            // deepen, and it is returned as is.
            CheckBoxCellType c = (CheckBoxCellType)base.Clone();
            if (c == this)
                return this;
            // The background picture is cloned so the two cell types do not share one Picture
            // object.
            if (BackgroundImage != null)
                c.BackgroundImage = (Picture)BackgroundImage.Clone();
            // Replaces the image container the clone received with an empty one, then copies each
            // of the nine images from this instance with Image.Clone. Changing one cell type's
            // images then leaves the other's unchanged.
            c.mpicture = new CheckBoxPicture();
            for (int i = 0; i < 9; i++)
            {
                if (Picture != null && Picture[i] != null)
                    c.Picture[i] = (Image)Picture[i].Clone();

            }
            return c;
        }

        /// <summary>
        /// Constructs a CheckBoxCellType object
        /// </summary>
        public CheckBoxCellType()
        {
            mpicture = new CheckBoxPicture();
        }

        /// <summary>
        /// Constructs a CheckBoxCellType object
        /// </summary>
        /// <param name="t">The CheckBoxCellType from which to copy all properties</param>
        public CheckBoxCellType(CheckBoxCellType t)
        {
            // Copies the settings field by field. The picture container and background picture are
            // reference assignments, so both cell types share them, unlike Clone, which copies the
            // images.
            mtextFalse = t.mtextFalse;
            mtextTrue = t.mtextTrue;
            mtextIndeterminate = t.mtextIndeterminate;
            mcaption = t.mcaption;
            mtextAlign = t.mtextAlign;
            mthreeState = t.mthreeState;
            mpicture = t.mpicture;
            mbackgroundPict = t.mbackgroundPict;
            mprefix = t.mprefix;
            mfocus = t.mfocus;
        }

        /// <summary>
        /// Deserialization constructor
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected CheckBoxCellType(SerializationInfo info, StreamingContext context)
        {
            // The version stored by GetObjectData decides which later fields the stream contains.
            int saveVersion = info.GetInt32("CheckBoxCellType_saveVersion");
            mtextFalse = info.GetString("mtextFalse");
            mtextTrue = info.GetString("mtextTrue");
            mtextIndeterminate = info.GetString("mtextIndeterminate");
            mcaption = info.GetString("mcaption");
            mtextAlign = (ButtonTextAlign)info.GetValue("mtextAlign", typeof(ButtonTextAlign));
            mthreeState = info.GetBoolean("mthreeState");
            mpicture = (CheckBoxPicture)info.GetValue("picture", typeof(CheckBoxPicture));
            mbackgroundPict = (Picture)info.GetValue("backgroundPict", typeof(Picture));

            // Version 0 data has no hotkey prefix, so mprefix keeps its default. Version 1 adds
            // the prefix, version 2 the focus rectangle and version 3 the zoom effect. For
            // example, data saved as version 2 restores prefix and focus, while PictureZoomEffect
            // stays false.
            if (saveVersion > 0)
            {
                mprefix = (HotkeyPrefix)info.GetValue("mprefix", typeof(HotkeyPrefix));
            }

            if (saveVersion > 1)
            {
                mfocus = (FocusRectangle)info.GetValue("mfocus", typeof(FocusRectangle));
            }

            if (saveVersion > 2)
            {
                // Set through the property. EditorControl is still null during construction, so
                // only the field changes.
                PictureZoomEffect = info.GetBoolean("pictureZoomEffect");
            }
        }

        /// <summary>
        /// Printing path: renders the cell to an image and draws it as a PNG into the bounds. A
        /// null image draws nothing, and true is returned in both cases.
        /// </summary>
        bool GrapeCity.Spreadsheet.ICellRenderer.Draw(
            PrintingContext sender, ref CfExecutedResult e, object args, GrapeCity.Drawing.Rectangle bounds)
        {
            System.Drawing.Image image = RenderCellImage(sender, ref e, args, bounds);
            if (image != null)
            {
                DrawPngImage(image, sender, bounds);
            }
            return true;
        }

        /// <summary>
        /// Get serialization data from spread.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
        [SecurityPermissionAttribute(SecurityAction.LinkDemand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The key names here must match the ones the deserialization constructor reads, and
            // the version is written first.
            info.AddValue("CheckBoxCellType_saveVersion", CURRENT_VERSION);
            info.AddValue("mtextFalse", mtextFalse);
            info.AddValue("mtextTrue", mtextTrue);
            info.AddValue("mtextIndeterminate", mtextIndeterminate);
            info.AddValue("mcaption", mcaption);
            info.AddValue("mtextAlign", mtextAlign);
            info.AddValue("mthreeState", mthreeState);
            info.AddValue("picture", mpicture);
            info.AddValue("backgroundPict", mbackgroundPict);
            info.AddValue("mprefix", mprefix);
            info.AddValue("mfocus", mfocus);
            info.AddValue("pictureZoomEffect", mPictureZoomEffect);

        }

        /// <summary>
        /// Maps the cell alignment onto the check box's alignment, falling back to Left for any
        /// value not listed. PaintCell and InitializeEditorControl both use it. It is virtual, so
        /// derived types can remap.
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
                default:
                    return HorizontalAlignment.Left;
            }
        }

        /// <summary>
        /// Vertical counterpart of ToHorizontalAlignment, falling back to Top for unlisted values.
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
                default:
                    return VerticalAlignment.Top;
            }
        }

        /// <summary>
        /// Convert the input and return a string containing the formatted value 
        /// for the cell type to use when displayed
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public override string Format(object o)
        {
            // A null value formats as the empty string.
            if (o == null)
                return "";
            string text;
            // Formula errors become their error text, which usually does not parse as an integer
            // and is returned unchanged.
            if (o is CalcError)
            {
                CalcError error = (CalcError)o;
                text = FormulaEngine.UnparseError(error);
            }
            else
                text = o.ToString();
            int intValue = 0;
            // convert a number to true or false
            if (int.TryParse(text, System.Globalization.NumberStyles.Any,
                CultureInfo.InvariantCulture, out intValue))
            {
                if (!mthreeState)
                {
                    text = intValue == 0 ? bool.FalseString : bool.TrueString;
                }
            }
            return text;
        }

        /// <summary>
        /// Converts the string and returns the object to store in the cell...
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public override object Parse(string s)
        {
            // Null or empty input is stored as null, an empty cell.
            if (s == null || s.Length == 0)
                return null;
            bool boolValue = false;
            int intVal = 0;
            // check for true or false 
            if (bool.TryParse(s, out boolValue)) return boolValue;
            // convert intvalue to CheckValue
            if (int.TryParse(s, System.Globalization.NumberStyles.Any,
                CultureInfo.InvariantCulture, out intVal))
            {
                // Integers within the CheckValue range are stored as int, the same 0, 1 and 2 that
                // GetEditorValue returns in three-state mode. For example, "2" yields 2, while "7"
                // or "-1" fall through and are kept as the original string.
                if (intVal >= (int)CheckValue.False && intVal <= (int)CheckValue.Indeterminate)
                    return intVal;
            }
            // keep unchanged value otherwise.
            return s;

        }
        /// <summary>
        /// Gets the editor control
        /// </summary>
        /// <param name="appearance">The style of the cell being edited</param>
        /// <param name="zoomFactor">The zoom factor of the cell for size adjusting</param>
        /// <returns></returns>
        public override Control GetEditorControl(Appearance appearance, float zoomFactor)
        {
            // Creates a new check box on every call. The other GetEditorControl overload is the
            // one that reuses controls.
            EditorControl = new FpCheckBox();
            InitializeEditorControl(EditorControl, appearance, zoomFactor);
            return EditorControl;
        }
        /// <summary>
        /// Forwards the editor's CheckChanged event as an editor value change.
        /// InitializeEditorControl attaches it.
        /// </summary>
        void CheckChangedHandler(object sender, System.EventArgs e)
		{
			FireEditorValueChanged(e);
		}

        /// <summary>
        /// Gets the value of the editor
        /// </summary>
        /// <returns></returns>
        public override object GetEditorValue()
        {
            // A missing or disposed editor yields null instead of a state.
            if (EditorControl == null || EditorControl.IsDisposed)
            {
                return null;
            }
            // Two-state mode returns bool values. Three-state mode returns the integers 0, 1 and
            // 2, which Parse also accepts and SetEditorValue maps back. Any other control value
            // reads as false.
            switch (EditorControl.Value)
            {
                case CheckValue.False:
                    if (mthreeState) return 0;
                    else return false;
                case CheckValue.True:
                    if (mthreeState) return 1;
                    else return true;
                case CheckValue.Indeterminate:
                    return 2;
                default:
                    return false;
            }
        }
        /// <summary>
        /// Sets the value of the editor
        /// </summary>
        /// <param name="value">The value to put in the editor.</param>
        public override void SetEditorValue(object value)
        {
            // Without an editor this call does nothing.
            if (EditorControl == null)
                return;
            // null and DBNull.Value both show as unchecked.
            if (value == null || value == DBNull.Value)
            {
                EditorControl.Checked = false;
                return;
            }
            if (value is bool)
            {
                EditorControl.Checked = (bool)value;
                return;
            }
            if (value is CheckValue)
            {
                EditorControl.Value = (CheckValue)value;
                return;
            }
            if (value is string)
            {
                // Only the exact text "True" checks the box, because this compare is
                // case-sensitive. The strings "true" or "1" leave it unchecked.
                if (string.Compare(value.ToString(), bool.TrueString) == 0)
                {
                    EditorControl.Checked = true;
                }
                else
                    EditorControl.Checked = false;
                return;
            }
            if (Calculator.IsNumeric(value))
            { // if numeric
                int val = 0;
                try
                {
                    // Convert.ToInt32 rounds fractions to the nearest integer, with halves going
                    // to even, so 0.6 gives 1 and 2.5 gives 2. It throws on overflow, and the
                    // catch turns that into 0, which is unchecked.
                    val = Convert.ToInt32(value, CultureInfo.InvariantCulture);
                }
                catch
                {
                    val = 0;
                }
                // 0 maps to False and 1 to True. Any other integer becomes Indeterminate when
                // ThreeState is on, and False otherwise. For example, 2 shows indeterminate with
                // ThreeState on and unchecked with it off.
                switch (val)
                {
                    case 0:
                        EditorControl.Value = CheckValue.False;
                        break;
                    case 1:
                        EditorControl.Value = CheckValue.True;
                        break;
                    default:
                        if (ThreeState)
                            EditorControl.Value = CheckValue.Indeterminate;
                        else
                            EditorControl.Value = CheckValue.False;
                        break;
                }
                return;
            }
            else
                EditorControl.Checked = false;
        }
        /// <summary>
        /// Starts editing the control. In an editable cell, adds in the default behavior, 
        /// if IsEditing is true and e is null, gives the editor control focus and selects all text.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
        /// <param name="selectAll">True to select all the text, false to clear the selection.</param>
        /// <param name="autoClipboard"></param>
        public override void StartEditing(EventArgs e, bool selectAll, bool autoClipboard)
        {
        }
        /// <summary>
        /// Cancels the edit to the cell. If the CellType is in an editable state, 
        /// adds in the default behavior, cancels the edit, Fires the EditingCanceled event. 
        /// </summary>
        public override void CancelEditing()
        {
            // The event fires while EditorControl is still set, before the control is released.
            FireEditingCanceled();
            if (EditorControl != null)
            {
                // Detaches the picture container and background picture, which the control shares
                // by reference with this cell type, before dropping the reference. Later property
                // changes then no longer reach this control.
                EditorControl.Picture = null;
                EditorControl.BackgroundImage = null;
                EditorControl = null;
            }
        }
        /// <summary>
        /// Stops editing the control. In an editable cell, adds in the default behavior, 
        /// if IsEditing is true, stops the edit and then fires the EditingStopped event.
        /// </summary>
        /// <returns></returns>
        public override bool StopEditing()
        {
            // Follows the same order as CancelEditing and always returns true, so stopping is
            // never refused.
            FireEditingStopped();
            if (EditorControl != null)
            {
                EditorControl.Picture = null;
                EditorControl.BackgroundImage = null;
                EditorControl = null;
            }
            return true;
        }
        // Check or not
        public override bool IsReservedKey(KeyEventArgs e)
        {
            // Space without Alt is claimed as a reserved key for this cell type. Space with Alt,
            // and every other key, is not.
            if (e.KeyCode == Keys.Space && !e.Alt)
                return true;
            return false;
        }
        // hit test
        public override object IsReservedLocation(Graphics g, int x, int y, Rectangle rc, Appearance appearance
            , object value, float zoomFactor)
        {
            // The hit test uses the padded inner rectangle. Any point inside it counts, not only
            // the glyph, and returning this marks the location as reserved.
            rc = GetInnerRectangle(appearance.CellPadding, rc, zoomFactor);

			if (rc.Contains(x,y))
			{
				return this;
			}
			else
			{
				return null;
			}

        }
        /// <summary>
        /// Get the cursor on reserved location
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public override System.Windows.Forms.Cursor GetReservedCursor(object o)
        {
            // The arrow cursor is returned whatever object was hit.
            return Cursors.Arrow;
        }
        /// <summary>
        /// 描绘
        /// </summary>
        /// <param name="g"></param>
        /// <param name="r"></param>
        /// <param name="appearance"></param>
        /// <param name="value"></param>
        /// <param name="isSelected"></param>
        /// <param name="isLocked"></param>
        /// <param name="zoomFactor"></param>
        public override void PaintCell(Graphics g, Rectangle r, Appearance appearance,
            object value, bool isSelected, bool isLocked, float zoomFactor)
        {
            // Null and unrecognized value types paint unchecked.
            CheckValue cval = CheckValue.False;
            // Text is turned into a bool first. Only the exact "True" is true and every other
            // string is false, so a numeric string such as "1" paints unchecked.
            if (value is string)
            {
                if (string.Compare(value.ToString(), bool.TrueString) == 0)
                {
                    value = true;
                }
                else
                    value = false;
            }
            if (value is CheckValue)
            {
                cval = (CheckValue)value;
            }
            else if (value is bool)
            {
                cval = ((bool)value) ? CheckValue.True : CheckValue.False;
            }
            else if (Calculator.IsNumeric(value))
            { // if numeric
                int val = 0;
                try
                {
                    val = Convert.ToInt32(value, CultureInfo.InvariantCulture);
                }
                catch
                {
                    val = 0;
                }
                // 0 maps to False and 1 to True. Any other integer paints Indeterminate in
                // three-state mode and checked otherwise, so 5 paints checked with ThreeState off.
                // A value that overflows Int32 becomes 0 and paints unchecked.
                if (val == 0)
                {
                    cval = CheckValue.False;
                }
                else if (val == 1)
                {
                    cval = CheckValue.True;
                }
                else if (mthreeState)
                {
                    cval = CheckValue.Indeterminate;
                }
                else
                {
                    cval = CheckValue.True;
                }
            }
            // Color precedence: the appearance colors come first, locked colors override them, and
            // selection colors override both, each only when not empty. For a selected, locked
            // cell with both back colors set, the selection back color wins. Conditional
            // formatting may then replace the fore color.
            Color bcolor = appearance.BackColor;
            Color fcolor = appearance.ForeColor;

            if (isLocked)
            {
                if (!appearance.LockBackColor.IsEmpty)
                {
                    bcolor = appearance.LockBackColor;
                }
                if (!appearance.LockForeColor.IsEmpty)
                {
                    fcolor = appearance.LockForeColor;
                }
            }
            if (isSelected)
            {
                if (!appearance.SelectionBackColor.IsEmpty)
                {
                    bcolor = appearance.SelectionBackColor;
                }
                if (!appearance.SelectionForeColor.IsEmpty)
                {
                    fcolor = appearance.SelectionForeColor;
                }
            }

            bool conditionalIsInSetting = false;
            conditionalIsInSetting = ConditionalFormattingUtils.IsUsedForeColorFromConditionalFormatting(
                appearance, this.ExtraRendererSettings, value, ref fcolor);
            // Clips drawing to the cell so nothing spills into neighbours. g.Restore at the end
            // undoes both the clip and any other state change.
            GraphicsState state = g.Save();
            g.IntersectClip(r);

            // A null font falls back to Control.DefaultFont. At any zoom other than 1, a scaled
            // font is created here and disposed at the end. The appearance font is not disposed,
            // since it is not created here.
            Font font = appearance.Font;
            if (font == null)
            {
                font = Control.DefaultFont;
            }
            if (zoomFactor != 1.0f)
            {
                font = FontScaler.Scale(font, zoomFactor);
            }

            // The glyph is 14 by 14 pixels, scaled with truncation: zoom 1.5 gives 21, and zoom
            // 0.8 gives 11, from 11.2.
            int width = 14;
            int height = 14;
            if (zoomFactor != 1.0f)
            {
                width = (int)(width * zoomFactor);
                height = (int)(height * zoomFactor);
            }

            StringFormat format = new StringFormat();
            // The HotkeyPrefix setting decides how ampersands in the texts are drawn.
            format.HotkeyPrefix = mprefix;

            // Non-empty padding shrinks the area used for the picture, conditional format and
            // check box. floatRect is passed by reference to the conditional format painter.
            bool noEmptyCellpadding = appearance.CellPadding.IsEmpty != true;
            Rectangle paintArea = noEmptyCellpadding ? GetInnerRectangle(appearance.CellPadding, r, zoomFactor) : r;
            RectangleF floatRect = paintArea;
            if (appearance.IsGrayscale)
                bcolor = ElementWindowless.ToGrayscale(bcolor);

            // The back color fills the whole clamped cell rectangle, padding included, before
            // anything else is drawn over it.
            using (SolidBrush b = new SolidBrush(bcolor))
                g.FillRectangle(b, RectangleClamp.ClampRectangle(r));

            if (this.mbackgroundPict != null)
                mbackgroundPict.Paint(g, paintArea.X, paintArea.Y, paintArea.Width,
                    paintArea.Height, appearance.IsGrayscale);

            PaintEnhancedConditionalFormat(g, paintArea, appearance, value, isSelected, isLocked, zoomFactor,
ref floatRect);

            // If the paint area is empty, the check box is not drawn, while the background fill
            // stays.
            if (paintArea != Rectangle.Empty)
            {
                // The inner clip is saved and put back, so the outer cell clip applies again
                // afterwards.
                System.Drawing.Region oldClip = g.Clip;
                g.IntersectClip(paintArea);
                if (appearance.IsGrayscale)
                {
                    // In grayscale mode the overload that takes an extra true before zoomFactor is
                    // used. The back color passed is Color.Empty because the background is already
                    // filled.
                    FpCheckBox.DoPaint(g, paintArea, Color.Empty, fcolor, ToHorizontalAlignment(appearance.HorizontalAlignment),
                        ToVerticalAlignment(appearance.VerticalAlignment), cval, false,
                        font, mtextTrue, mtextFalse, mtextIndeterminate, mcaption, mtextAlign, mpicture,
                        false, false, false, null, format, isLocked, width, height, appearance.VisualStyles,
                        appearance.RightToLeft, mfocus, true, zoomFactor, mPictureZoomEffect);
                }
                else
                {
                    FpCheckBox.DoPaint(g, paintArea, Color.Empty, fcolor, ToHorizontalAlignment(appearance.HorizontalAlignment),
                        ToVerticalAlignment(appearance.VerticalAlignment), cval, false,
                        font, mtextTrue, mtextFalse, mtextIndeterminate, mcaption, mtextAlign, mpicture,
                        false, false, false, null, format, isLocked, width, height, appearance.VisualStyles,
                        appearance.RightToLeft, mfocus, zoomFactor, mPictureZoomEffect);
                }
                g.Clip = oldClip;
            }
            g.Restore(state);
            // Only a font created here by scaling is disposed.
            if (zoomFactor != 1.0f)
            {
                font.Dispose();
                font = null;
            }
            if (format != null)
                format.Dispose();
        }

        /// <summary>
        /// Gets the preferred size of the cell...
        /// </summary>
        /// <param name="g"></param>
        /// <param name="appearance"></param>
        /// <param name="value"></param>
        /// <param name="zoomFactor"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        public override Size GetPreferredSize(Graphics g, Size size, Appearance appearance, object value, float zoomFactor)
        {
            // Removes the padding, measures the check box content with
            // FpCheckBox.GetPreferredSize, then adds the padding back, so the returned size
            // includes padding. The font is passed unscaled.
            size = GetPaddedRectangle(appearance.CellPadding,
                new Rectangle(Point.Empty, size), zoomFactor, false).Size;
            size = FpCheckBox.GetPreferredSize(g, size, value, appearance.Font, mtextTrue, mtextFalse,
                mtextIndeterminate, mcaption, mpicture, mtextAlign, false, false,
                mprefix);
            size = GetSizeWithPadding(size, appearance.CellPadding, zoomFactor);
            return size;
        }

        /// <summary>
        /// Gets or sets the background image to display behind the check box.
        /// </summary>
        [FpDescription("CheckBoxCellType.BackgroundImage")]
        public Picture BackgroundImage
        {
            get { return this.mbackgroundPict; }
            set
            {
                // The new picture is also handed to an open editor.
                this.mbackgroundPict = value;
                if (EditorControl != null)
                    EditorControl.BackgroundImage = this.mbackgroundPict;
            }
        }

        /// <summary>
        /// Follows the ShouldSerialize naming pattern of the Windows Forms designer. A null picture
        /// is never persisted, and otherwise the helper decides.
        /// </summary>
        bool ShouldSerializeBackgroundImage()
        {
            if (mbackgroundPict == null)
                return false;
            return ShouldSerializeFarPointPicture(mbackgroundPict);
        }

        bool ShouldSerializePicture()
        {
            // Returns true as soon as any of the nine slots holds an image, and false when all are
            // empty.
            for (int i = 0; i < 9; i++)
            {
                if (mpicture[i] != null)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Gets or sets the focused style of the cell.
        /// </summary>
        [DefaultValue(FocusRectangle.Inherit)]
        [FpDescription("CheckBoxCellType.FocusRectangle")]
        public virtual FocusRectangle FocusRectangle
        {
            get { return mfocus; }
            set
            {
                // The focus style is also applied to an open editor.
                mfocus = value;
                if (EditorControl != null)
                    EditorControl.FocusRectangle = value;
            }
        }
        /// <summary>
        /// Gets or sets the text to display inside the check box.
        /// </summary>
        [DefaultValue(null)]
        [FpDescription("CheckBoxCellType.Caption")]
        public string Caption
        {
            get { return mcaption; }
            set
            {
                // An empty caption is stored as null, so it reads back as null and Serialize skips
                // it.
                if (value == null || value.Length == 0)
                {
                    mcaption = null;
                }
                else
                {
                    mcaption = value;
                }
                if (EditorControl != null)
                    EditorControl.Caption = mcaption;
            }
        }
        /// <summary>
        /// Gets or sets whether the button uses the character immediately after an ampersand (&amp;) in the button text as the mnemonic key for that button.
        /// </summary>
        [DefaultValue(HotkeyPrefix.None)]
        [FpDescription("TextCellType.HotkeyPrefix")]
        public HotkeyPrefix HotkeyPrefix
        {
            get { return mprefix; }
            set
            {
                mprefix = value;
                if (EditorControl != null)
                    EditorControl.HotkeyPrefix = value;
            }
        }

        /// <summary>
        /// Gets or sets the text to display for boolean true values.
        /// </summary>
        [DefaultValue(null)]
        [FpDescription("CheckBoxCellType.TextTrue")]
        public string TextTrue
        {
            get
            {
                return mtextTrue;
            }
            set
            {
                mtextTrue = value;
                if (EditorControl != null)
                    EditorControl.TextTrue = mtextTrue;
            }
        }
        /// <summary>
        /// Gets or sets the text to display for boolean false values.
        /// </summary>
        [DefaultValue(null)]
        [FpDescription("CheckBoxCellType.TextFalse")]
        public string TextFalse
        {
            get
            {
                return mtextFalse;
            }
            set
            {
                mtextFalse = value;
                if (EditorControl != null)
                    EditorControl.TextFalse = mtextFalse;
            }
        }
        /// <summary>
        /// Gets or sets the text to display for boolean indeterminate values.
        /// </summary>
        [DefaultValue(null)]
        [FpDescription("CheckBoxCellType.TextIndeterminate")]
        public string TextIndeterminate
        {
            get
            {
                return mtextIndeterminate;
            }
            set
            {
                mtextIndeterminate = value;
                if (EditorControl != null)
                    EditorControl.TextIndeterminate = mtextIndeterminate;
            }
        }
        /// <summary>
        /// Gets or sets the alignment of the caption.
        /// </summary>
        [DefaultValue(ButtonTextAlign.TextRightPictLeft)]
        [FpDescription("CheckBoxCellType.TextAlign")]
        public ButtonTextAlign TextAlign
        {
            get { return mtextAlign; }
            set
            {
                mtextAlign = value;
                if (EditorControl != null)
                    EditorControl.TextAlign = mtextAlign;
            }
        }
        /// <summary>
        /// Gets or sets whether the check box can allow a third state.
        /// </summary>
        [DefaultValue(false)]
        [FpDescription("CheckBoxCellType.ThreeState")]
        public bool ThreeState
        {
            get
            {
                return mthreeState;
            }
            set
            {
                // This flag also changes how Format, GetEditorValue, SetEditorValue and PaintCell
                // map integers other than 0 and 1.
                mthreeState = value;
                if (EditorControl != null)
                    EditorControl.ThreeState = mthreeState;
            }
        }

        /// <summary>
        /// Gets or sets a CheckBoxPicture object that contains the images for the check box.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [FpDescription("CheckBoxCellType.Picture")]
        public CheckBoxPicture Picture
        {
            get { return mpicture; }
            set
            {
                // A null value is replaced by an empty container, so the indexer can be used
                // elsewhere without a null check.
                if (value == null)
                {
                    mpicture = new CheckBoxPicture();
                }
                else
                {
                    mpicture = value;
                }
                if (EditorControl != null)
                    EditorControl.Picture = mpicture;
            }
        }
        /// <summary>
        /// 序列化checkBox属性
        /// </summary>
        /// <param name="w"></param>
        /// <returns></returns>
        public virtual bool Serialize(XmlTextWriter w)
        {
            // Writes one child element per setting. Null or empty strings are skipped, while
            // ThreeState and PictureZoomEffect are always written as invariant bool text.
            if (mbackgroundPict != null)
            {
                Serializer.SerializeObject(mbackgroundPict, "BackgroundImage", w);
            }
            if (mcaption != null && mcaption.Length > 0)
            {
                Serializer.SerializeString(mcaption, "Caption", w);
            }
            for (int i = 0; i < 9; i++)
            {
                if (mpicture[i] != null)
                {
                    // Each non-empty slot becomes its own Picture element carrying its index. For
                    // example, an image in slot 4 is written as a Picture element with index "4".
                    w.WriteStartElement("Picture");
                    w.WriteAttributeString("index", i.ToString(CultureInfo.InvariantCulture));
                    Serializer.SerializeImage(mpicture[i], null, w);
                    w.WriteEndElement();
                }
            }
            Serializer.SerializeEnum(mtextAlign, "TextAlign", w);

            if (mtextFalse != null && mtextFalse.Length > 0)
            {
                Serializer.SerializeString(mtextFalse, "TextFalse", w);
            }
            if (mtextIndeterminate != null && mtextIndeterminate.Length > 0)
            {
                Serializer.SerializeString(mtextIndeterminate, "TextIndeterminate", w);
            }
            if (mtextTrue != null && mtextTrue.Length > 0)
            {
                Serializer.SerializeString(mtextTrue, "TextTrue", w);
            }
            w.WriteElementString("ThreeState", mthreeState.ToString(CultureInfo.InvariantCulture));

            w.WriteElementString("PictureZoomEffect", PictureZoomEffect.ToString(CultureInfo.InvariantCulture));
            Serializer.SerializeEnum(mfocus, "FocusRectangle", w);
            // HotkeyPrefix is written last, because Deserialize returns when it reaches this
            // element's end tag, so it must stay last.
            Serializer.SerializeEnum(mprefix, "HotkeyPrefix", w);
            return true;
        }
        public virtual bool Deserialize(System.Xml.XmlNodeReader r)
        {
            // When false, the next loop pass skips Read because the reader is already on the next
            // node.
            bool flag = true;
            bool hasPicture = false;
            bool hasTextAlign = false;
            bool hasThreeState = false;
            bool hasPictureZoom = false;
            bool hasPrefix = false;
            bool hasFocusRectangle = false;

            int pictureIndex = 0;
            // An empty element has no children to read.
            if (r.IsEmptyElement)
                return true;

            while (true)
            {
                // The loop ends when Read returns false.
                if (!flag || r.Read())
                {
                    flag = true;
                    switch (r.NodeType)
                    {
                        case XmlNodeType.Element:
                            if (r.Name.Equals("BackgroundImage"))
                            {
                                // The nested deserializer consumes the whole element and leaves
                                // the reader on the following node. Setting flag to false keeps
                                // that node from being skipped.
                                this.mbackgroundPict = (Picture)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(Picture));
                                flag = false;
                            }
                            else if (r.Name.Equals("Caption"))
                            {
                                Caption = Serializer.DeserializeString(r);
                            }
                            else if (r.Name.Equals("Picture"))
                            {
                                // The picture index is kept until the end tag, and the text node
                                // in between is decoded into that slot.
                                if (r.MoveToAttribute("index"))
                                {
                                    pictureIndex = XmlConvert.ToInt32(r.Value);
                                    hasPicture = true;
                                }
                            }
                            else if (r.Name.Equals("TextAlign"))
                            {
                                // Enum and bool settings only raise a flag here, and their value
                                // comes from the following text node.
                                hasTextAlign = true;
                            }
                            else if (r.Name.Equals("TextFalse"))
                            {
                                TextFalse = Serializer.DeserializeString(r);
                            }
                            else if (r.Name.Equals("TextIndeterminate"))
                            {
                                TextIndeterminate = Serializer.DeserializeString(r);
                            }
                            else if (r.Name.Equals("TextTrue"))
                            {
                                TextTrue = Serializer.DeserializeString(r);
                            }
                            else if (r.Name.Equals("ThreeState"))
                            {
                                hasThreeState = true;
                            }
                            else if (r.Name.Equals("FocusRectangle"))
                            {
                                hasFocusRectangle = true;
                            }
                            else if (r.Name.Equals("HotkeyPrefix"))
                            {
                                hasPrefix = true;
                            }
                            else if (r.Name.Equals("PictureZoomEffect"))
                            {
                                hasPictureZoom = true;
                            }
                            break;
                        case XmlNodeType.Text:
                            // Text goes to the first flag that is set, in this order. A picture
                            // index outside 0 to 8, such as 9, is read but dropped.
                            if (hasPicture && pictureIndex >= 0 && pictureIndex < 9)
                            {
                                this.Picture[pictureIndex] = Serializer.DeserializeImage(r.Value);
                            }
                            else if (hasTextAlign)
                            {
                                TextAlign = (ButtonTextAlign)Serializer.DeserializeEnumValue(r.Value, typeof(ButtonTextAlign));
                            }
                            else if (hasThreeState)
                            {
                                // The text is lower-cased first because XmlConvert.ToBoolean
                                // accepts only "true", "false", "1" or "0", while Serialize writes
                                // bool.ToString output such as "True".
                                ThreeState = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                            }
                            else if (hasPrefix)
                            {
                                HotkeyPrefix = (HotkeyPrefix)Serializer.DeserializeEnumValue(r.Value, typeof(HotkeyPrefix));
                            }
                            else if (hasFocusRectangle)
                            {
                                FocusRectangle = (FocusRectangle)Serializer.DeserializeEnumValue(r.Value, typeof(FocusRectangle));
                            }
                            else if (hasPictureZoom)
                            {
                                PictureZoomEffect = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                            }
                            break;
                        case XmlNodeType.EndElement:
                            // Each end tag clears its flag, so later text nodes are not sent to
                            // the wrong setting.
                            if (hasPicture && r.Name.Equals("Picture"))
                            {
                                hasPicture = false;
                            }
                            else if (hasTextAlign && r.Name.Equals("TextAlign"))
                            {
                                hasTextAlign = false;
                            }
                            else if (hasFocusRectangle && r.Name.Equals("FocusRectangle"))
                            {
                                hasFocusRectangle = false;
                            }
                            else if (hasThreeState && r.Name.Equals("ThreeState"))
                            {
                                hasThreeState = false;
                            }
                            else if (hasPrefix && r.Name.Equals("HotkeyPrefix"))
                            {
                                // The end of HotkeyPrefix, the last element Serialize writes,
                                // finishes reading and leaves the reader on that end tag.
                                return true;
                            }
                            else if (hasPictureZoom)
                            {
                                if (r.Name.Equals("PictureZoomEffect"))
                                {
                                    hasPictureZoom = false;
                                }
                            }
                            break;
                    }
                }
                else
                    break;
            }
            // Reached only when the reader runs out of nodes.
            return true;
        }
        public bool IsReusable(Control control)
        {
            // Any FpCheckBox can be reused as this cell type's editor.
            if (control is FpCheckBox)
                return true;
            return false;
        }
        public virtual void InitializeEditorControl(Control control, Appearance appearance
            , float zoomFactor)
        {
            FpCheckBox checkBox = control as FpCheckBox;
            // Controls of other types are left untouched.
            if (checkBox == null)
                return;
            // The picture container and background picture are shared with the control by
            // reference. StopEditing and CancelEditing detach them again.
            checkBox.Picture = mpicture;
            checkBox.ThreeState = mthreeState;
            checkBox.TextTrue = mtextTrue;
            checkBox.TextFalse = mtextFalse;
            checkBox.TextIndeterminate = mtextIndeterminate;
            checkBox.TextAlign = mtextAlign;
            checkBox.BackColor = appearance.BackColor;
            // A transparent fore color is not applied, and the control's fore color is reset to
            // its default instead.
            if (appearance.ForeColor != Color.Transparent)
                checkBox.ForeColor = appearance.ForeColor;
            else
                checkBox.ResetForeColor();
            checkBox.PictureAlignH = ToHorizontalAlignment(appearance.HorizontalAlignment);
            checkBox.PictureAlignV = ToVerticalAlignment(appearance.VerticalAlignment);
            checkBox.Caption = mcaption;
            checkBox.HotkeyPrefix = mprefix;
            checkBox.VisualStyles = appearance.VisualStyles;
            checkBox.FocusRectangle = mfocus;
            // The appearance font is scaled for zoom. At zoom 1 it is used as is.
            Font checkBoxFont = appearance.Font;
            if (zoomFactor != 1.0f)
            {
                checkBoxFont = FontScaler.Scale(checkBoxFont, zoomFactor);
            }
            checkBox.Font = checkBoxFont;
            // Uses the same 14-pixel glyph and truncating zoom scaling as PaintCell, so the editor
            // matches the painted cell.
            checkBox.PictureHeight = 14;
            checkBox.PictureWidth = 14;
            if (zoomFactor != 1.0f)
            {
                checkBox.PictureWidth = (int)(checkBox.PictureWidth * zoomFactor);
                checkBox.PictureHeight = (int)(checkBox.PictureHeight * zoomFactor);
            }
            checkBox.BackgroundImage = this.mbackgroundPict;
            checkBox.ZoomFactor = zoomFactor;
            checkBox.PictureZoomEffect = mPictureZoomEffect;
            // Registering the control lets property setters reach it and GetEditorValue read it.
            EditorControl = checkBox;
            // Removing the handler before adding it keeps a reused control from holding it twice,
            // which would raise the value-change event twice per toggle.
            checkBox.CheckChanged -= new EventHandler(CheckChangedHandler);
            checkBox.CheckChanged += new EventHandler(CheckChangedHandler);
        }
        public virtual Control GetEditorControl(Control parent, Appearance appearance, float zoomFactor)
        {
            // Hands this cell type, the parent, appearance and zoom to the base class's
            // reusable-editor helper.
            return BaseCellType.GetReusableEditorControl(this, parent, appearance, zoomFactor);
        }
        bool IFormulaValueCheck.IsFormulaValue
        {
            // Always false for this cell type.
            get { return false; }
        }
    }
}
