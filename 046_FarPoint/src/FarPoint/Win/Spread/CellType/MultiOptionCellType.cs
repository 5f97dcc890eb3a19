/*
 * Defines a spreadsheet cell type that shows a group of option buttons, one per string in the
 * items array. It stores the cell value as the chosen index, the chosen item's text, or a parallel
 * item-data string, depending on the EditorValue mode. Format, Parse, PaintCell, GetEditorValue
 * and SetEditorValue each translate between that stored value and a zero-based selection, where -1
 * means nothing is chosen. While a cell is edited, an FpMultiOption control is held in
 * editorControl; property setters push changes into it, and StopEditing or CancelEditing drop the
 * reference. Settings persist through binary serialization with a save version and through an XML
 * writer and reader pair whose element order must match.
 */
namespace FarPoint.Win.Spread.CellType
{
    using FarPoint.Win;
    using System;
    using System.ComponentModel;
    using System.Collections;
    using System.Drawing;
    using System.Globalization;
    using System.Runtime.Serialization;
    using System.Security.Permissions;
    using System.Windows.Forms;
    using GrapeCity.CalcEngine;
    using System.Collections.Generic;
    using System.Xml;
    using System.Windows.Forms.VisualStyles;
    using System.Collections.Specialized;
    using System.ComponentModel.Design.Serialization;
    using FarPoint.Win.Design;
    using HorizontalAlignment = FarPoint.Win.HorizontalAlignment;
    using VerticalAlignment = FarPoint.Win.VerticalAlignment;
    using Appearance = FarPoint.Win.Spread.Appearance;

    [Serializable, FpDescription("MultiOptionCellType")]
    public class MultiOptionCellType : BaseCellType, ISerializeSupport, ISerializable, IReuseEditorControl2, IReuseEditorControl, GrapeCity.Spreadsheet.ICellType, GrapeCity.CalcEngine.ICloneable<GrapeCity.Spreadsheet.ICellType>, GrapeCity.Spreadsheet.ICellRenderer
    {
		// Fields
		internal FpMultiOption editorControl;
		private bool bMnemonic;
		/// <summary>
		/// Version written by GetObjectData; the serialization constructor reads fields added in
		/// later versions only when the stored number is high enough.
		/// </summary>
		private const int m_SaveVersion = 2;
		private ButtonTextAlign mtextAlign = ButtonTextAlign.TextRightPictLeft;
		private RadioOrientation morientation = RadioOrientation.Vertical;
		/// <summary>
		/// Item captions; a selection index refers to a position in this array. With UseMnemonic
		/// on, captions may contain '&amp;' markers that are stripped when matching against plain
		/// text.
		/// </summary>
		private string[] mlist = new string[0];
		private RadioPicture mpicture;
		private Picture backgroundPict;
		private EditorValue meditorvalue = EditorValue.Index;
		/// <summary>
		/// Values parallel to mlist by position: mitemData[i] is the stored value for option i in
		/// ItemData mode.
		/// </summary>
		private string[] mitemData = new string[0];
		private bool _isCompact = false;

        bool GrapeCity.Spreadsheet.ICellRenderer.Draw(GrapeCity.Spreadsheet.Printing.PrintingContext context, ref GrapeCity.Spreadsheet.CfExecutedResult cf, object value, GrapeCity.Drawing.Rectangle layoutRect)
        {
            // Printing reuses the bitmap painting path and always reports that the cell was drawn.
            PaintCellToBitmap(context, ref cf, value, layoutRect, null);
            return true;
        }

        public override object Clone()
		{
            // If the base clone returns this same instance, no deep copy is made.
            MultiOptionCellType target=  (MultiOptionCellType)base.Clone();
            if (target == this) { return this; }
            if (BackgroundImage != null) { target.BackgroundImage = (Picture)BackgroundImage.Clone(); }
			// The clone gets its own RadioPicture so that the image copies below do not write into
			// the slots this instance still uses.
			if (mpicture != null) { target.mpicture = new RadioPicture(); }
			// RadioPicture is indexed by four image slots, the same four that Serialize and
			// ShouldSerializePicture walk.
			for(int i=0; i<4; ++i)
			{
                if(Picture != null && Picture[i] != null) { target.Picture[i] = (Image)Picture[i].Clone(); }
			}
			return target;
		}

		public MultiOptionCellType()
		{
            mpicture = new RadioPicture();
		}

		
		/// <summary>
		/// Item arrays, the picture set and the background picture are assigned by reference, so
		/// the new instance shares those objects with orig rather than holding copies.
		/// </summary>
		public MultiOptionCellType(MultiOptionCellType orig)
		{
			mtextAlign = orig.mtextAlign;
            morientation = orig.morientation;
			mlist = orig.mlist;
			bMnemonic = orig.bMnemonic;
            mpicture = orig.mpicture;
            backgroundPict = orig.backgroundPict;
            meditorvalue = orig.meditorvalue;
            mitemData = orig.mitemData;
			_isCompact = orig.Compact;
		}

		protected MultiOptionCellType(SerializationInfo info, StreamingContext context)
		{
			// Version 0 streams stop after backgroundPict and version 1 streams lack compact;
			// missing fields keep their initializer defaults (Index mode, empty item data, not
			// compact).
			int num = info.GetInt32("MultiOptionCellType_saveVersion");
			mtextAlign = (ButtonTextAlign) info.GetValue("mtextAlign", typeof(ButtonTextAlign));
            morientation = (RadioOrientation)info.GetValue("morientation", typeof(RadioOrientation));
            mlist = (string[])info.GetValue("mlist", typeof(string[]));
            bMnemonic = info.GetBoolean("mnemonic");
			mpicture = (RadioPicture) info.GetValue("mpicture", typeof(RadioPicture));
			backgroundPict = (Picture) info.GetValue("backgroundPict", typeof(Picture));
			if (num > 0)
			{
				meditorvalue = (EditorValue) info.GetValue("meditorvalue", typeof(EditorValue));
				mitemData = (string[]) info.GetValue("mitemData", typeof(string[]));
			}
			if (num > 1)
			{
				_isCompact = info.GetBoolean("compact");
			}
		}

		[SecurityPermission(SecurityAction.LinkDemand, SerializationFormatter=true), SecurityPermission(SecurityAction.Demand, SerializationFormatter=true)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("MultiOptionCellType_saveVersion", 2);
			info.AddValue("mtextAlign", mtextAlign);
			info.AddValue("morientation", morientation);
			info.AddValue("mlist", mlist);
			info.AddValue("mnemonic", bMnemonic);
			info.AddValue("mpicture", mpicture);
			info.AddValue("backgroundPict", backgroundPict);
			info.AddValue("meditorvalue", meditorvalue);
			info.AddValue("mitemData", mitemData);
			info.AddValue("compact", Compact);
		}

		/// <summary>
		/// Maps the cell appearance's alignment onto the editor control's alignment type; any value
		/// not listed falls back to Left.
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
		/// Same mapping for vertical alignment, with Top as the fallback.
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
		/// Turns a stored cell value into display text according to the EditorValue mode. A null
		/// value gives an empty string.
		/// </summary>
		public override string Format(object o)
		{
			if (o == null)
			{
				return "";
			}
			switch (meditorvalue)
			{
				case EditorValue.String:
					return o.ToString();

				case EditorValue.Index:
				{
					ArrayList list = new ArrayList(mlist);
					// Only an int, or a double with at most two decimal places, is treated as an
					// index. For example, 1.25 passes and converts to 1, giving mlist[1]; 1.234
					// fails the check and drops to the plain ToString at the end. A string such as
					// "1" also falls through and is shown as "1".
					if ((o is int) || (((o is double) && (Math.Round((double)((double) o), 2) == ((double) o)))))
					{
						int index = -1;
						try
						{
							index = Convert.ToInt32(o);
						}
						catch
						{
						}
						// Out-of-range indexes, including -1 for no selection, display as empty
						// text.
						if ((index < list.Count) && (index > -1))
						{
							return mlist[index].ToString();
						}
						return string.Empty;
					}
					break;
				}
				case EditorValue.ItemData:
				{
					ArrayList list2 = new ArrayList(this.mitemData);
					// Looks the value up in the item data and shows the caption at the same
					// position. The position must also exist in mlist, because the two arrays can
					// differ in length.
					int num2 = list2.IndexOf(o.ToString());
					if ((num2 != -1) && (num2 < mlist.Length))
					{
						return mlist[num2].ToString();
					}
					return string.Empty;
				}
			}
			// Reached only in Index mode for values that are not index-like numbers; calculation
			// errors are shown in their formula error text.
			if (o is GrapeCity.CalcEngine.CalcError)
			{
				CalcError error = (CalcError) o;
				return FormulaEngine.UnparseError(error);
			}
			return o.ToString();
		}

		/// <summary>
		/// Inverse of Format: turns typed text into the value stored for the cell. Empty or null
		/// text gives null.
		/// </summary>
		public override object Parse(string s)
		{
			if ((s == null) || (s.Length == 0))
			{
				return null;
			}
			switch (meditorvalue)
			{
				case EditorValue.String:
					return s;

				case EditorValue.Index:
				{
					ArrayList list = new ArrayList(mlist);
					// Text matching a caption becomes that caption's index. Otherwise a number is
					// accepted, so "2" becomes 2. Text that is neither leaves -1, and the result
					// is not range-checked.
					int index = list.IndexOf(s);
					if ((index == -1) && (s.Length > 0))
					{
						try
						{
							double val = Convert.ToDouble(s);
							index = Convert.ToInt32(val);
						}
						catch
						{
						}
					}
					return index;
				}
				case EditorValue.ItemData:
				{
                    // Maps a caption to its item-data string. Unknown captions, or captions with
                    // no matching item data, fall through and return the text unchanged.
                    ArrayList list2 = new ArrayList(mlist);
					int num2 = list2.IndexOf(s);
					if ((num2 != -1) && (num2 < this.mitemData.Length))
					{
						return this.mitemData[num2];
					}
					break;
				}
			}
			return s;
		}

        public override Control GetEditorControl(Appearance appearance, float zoomFactor)
        {
            // Creates a fresh control on each call; the overload taking a parent goes through the
            // reusable-editor path instead.
            editorControl = new FpMultiOption();
            InitializeEditorControl(editorControl, appearance, zoomFactor);
            return editorControl;
        }

		private void editor_ValueChanged(object sender, EventArgs e)
		{
			this.FireEditorValueChanged(e);
		}

        /// <summary>
        /// Any FpMultiOption can be reconfigured by InitializeEditorControl, so any such control is
        /// accepted for reuse.
        /// </summary>
        public bool IsReusable(Control control)
        {
            return control is FpMultiOption;
        }

        /// <summary>
        /// Configures a new or reused editor from this cell type's settings and the cell
        /// appearance. The list and item data are handed over as new ArrayList copies, so the
        /// control's lists are separate collections from mlist and mitemData.
        /// </summary>
        public virtual void InitializeEditorControl(Control control, Appearance appearance, float zoomFactor)
        {
            editorControl = (FpMultiOption)control;
			editorControl.TextAlign = mtextAlign;
			editorControl.Orientation = morientation;
            editorControl.List = new ArrayList(mlist);
            editorControl.Picture = mpicture;
			editorControl.BackColor = appearance.BackColor;
			// A transparent fore color is treated as unset and the control falls back to its
			// default.
			if(appearance.ForeColor != Color.Transparent) {
				editorControl.ForeColor = appearance.ForeColor;
			}
			else {
				editorControl.ResetForeColor();
			}
			Font font = appearance.Font;
			if (zoomFactor != 1f)
			{
				font = FontScaler.Scale(font, zoomFactor);
			}
			editorControl.Font = font;
            // The glyph size is reset to the defaults before scaling, so a reused control is not
            // scaled twice. For example, at zoom 1.5 both dimensions are multiplied by 1.5 and
            // truncated.
            editorControl.PictureHeight = FpMultiOption.DEFAULT_PICTURE_HEIGHT;
            editorControl.PictureWidth = FpMultiOption.DEFAULT_PICTURE_WIDTH;
			if (zoomFactor != 1f)
			{
				editorControl.PictureWidth = (int) (editorControl.PictureWidth * zoomFactor);
				editorControl.PictureHeight = (int) (editorControl.PictureHeight * zoomFactor);
			}
            editorControl.HorizontalAlignment = this.ToHorizontalAlignment(appearance.HorizontalAlignment);
            editorControl.VerticalAlignment = this.ToVerticalAlignment(appearance.VerticalAlignment);
			editorControl.UseMnemonic = bMnemonic;
			editorControl.BackgroundImage = backgroundPict;
            editorControl.ItemData = new ArrayList(mitemData);
            editorControl.VisualStyles = appearance.VisualStyles;
            editorControl.Compact = Compact;
			
			// The handler is detached while the selection is cleared to -1, so resetting does not
			// raise an editor value change. Removing it first also keeps a reused control from
			// holding the handler twice.
			editorControl.ValueChanged -= editor_ValueChanged;
			editorControl.Value = -1;
			editorControl.ValueChanged += editor_ValueChanged;
		}

		/// <summary>
		/// Reads the editor's selection back as a cell value in the current mode. It gives null
		/// when no editor is live, or after StopEditing or CancelEditing has released it.
		/// </summary>
		public override object GetEditorValue()
		{
			if ((editorControl == null) || editorControl.IsDisposed)
			{
				return null;
			}
			switch (meditorvalue)
			{
				case EditorValue.String:
				{
					if (editorControl.Value == -1)
					{
						return null;
					}
					// The caption is taken from the control's own list. With mnemonics on, '&'
					// markers are removed, so "&Yes" is stored as "Yes".
					string str = editorControl.List[editorControl.Value].ToString();
					if (bMnemonic)
					{
						return str.Replace("&", "");
					}
					return str;
				}
				case EditorValue.Index:
					// Returns the raw selection, so no selection is stored as -1 rather than null.
					return editorControl.Value;

				case EditorValue.ItemData:
					// No selection, or a selection beyond the item data, yields null.
					if ((editorControl.Value != -1) && (editorControl.Value < editorControl.ItemData.Count))
					{
						return editorControl.ItemData[editorControl.Value];
					}
					break;
			}
			return null;
		}

		/// <summary>
		/// Moves the editor's selection to match a cell value. Null and DBNull clear the selection
		/// to -1.
		/// </summary>
		public override void SetEditorValue(object value)
		{
			if (editorControl == null)
			{
				return;
			}
			if ((value == null) || (value == DBNull.Value))
			{
				editorControl.Value = -1;
				return;
			}
			if (meditorvalue == EditorValue.String)
			{
				string val = value.ToString();
				if (bMnemonic)
				{
					// With mnemonics on, the value is compared with each caption after removing
					// its '&' markers. If nothing matches, the current selection is left as it is.
					for (int i = 0; i < mlist.Length; ++i)
					{
						if (string.Compare(value.ToString(), mlist[i].ToString().Replace("&", "")) == 0)
						{
							editorControl.Value = i;
							return;
						}
					}
					return;
				}
				// Without mnemonics, text that is not an exact caption also leaves the selection
				// unchanged.
				if (editorControl.List.Contains(val))
				{
					editorControl.Value = editorControl.List.IndexOf(val);
					return;
				}
			}
			else
			{
				if ((meditorvalue == EditorValue.ItemData) && (value is string))
				{
                    // Only string values are looked up in the item data. Any other value in
                    // ItemData mode reaches the final branch and clears the selection.
                    int index = editorControl.ItemData.IndexOf(value.ToString());
					if ((index != -1) && (index < mlist.Length))
					{
						editorControl.Value = index;
					}
					else
					{
						editorControl.Value = -1;
					}
					return;
				}
				if (meditorvalue == EditorValue.Index)
				{
					int val = -1;
					try
					{
						// Converts through double so that values such as "3" or 2.0 both select
						// index 3 or 2. Unconvertible values clear the selection to -1.
						double num = Convert.ToDouble(value);
						val = Convert.ToInt32(num);
					}
					catch
					{
					}
					editorControl.Value = val;
					return;
				}
				editorControl.Value = -1;
			}
		}

		public override void StartEditing(EventArgs e, bool selectAll, bool autoClipboard)
		{
		}

		/// <summary>
		/// Raises the cancel notification, then detaches the images from the editor and releases
		/// it. The control's current value is not read back.
		/// </summary>
		public override void CancelEditing()
		{
			FireEditingCanceled();
			if (editorControl != null)
			{
				editorControl.Picture = null;
				editorControl.BackgroundImage = null;
                editorControl = null;
			}
		}
		
		/// <summary>
		/// Raises the stop notification and releases the editor. Any value has to be read with
		/// GetEditorValue before this call, because GetEditorValue returns null once editorControl
		/// is cleared.
		/// </summary>
		public override bool StopEditing()
		{
			FireEditingStopped();
			if (editorControl != null)
			{
				this.editorControl = null;
			}
			return true;
		}

		public override bool IsReservedKey(KeyEventArgs e)
		{
			// With mnemonics on, an Alt combination matching any caption's mnemonic is reported as
			// reserved, so the key goes to the option group rather than the grid.
			if (bMnemonic && e.Alt)
			{
				for (int i = 0; i < this.Items.GetLength(0); i++)
				{
					if (Control.IsMnemonic((char)e.KeyValue, Items[i].ToString()))
					{
						return true;
					}
				}
			}
			return false;
		}

		public override object IsReservedLocation(Graphics g, int x, int y, Rectangle rc, Appearance appearance, object value, float zoomFactor)
		{
            // Any point inside the padded inner area counts as a hit on the option buttons; the
            // padding border does not.
            rc = BaseCellType.GetInnerRectangle(appearance.CellPadding, rc, zoomFactor);
            if (rc.Contains(x, y)) {
				return this;
			}
			return null;
		}

		public override Cursor GetReservedCursor(object o)
		{
			return Cursors.Arrow;
		}

		/// <summary>
		/// Draws the cell without an editor. It first derives the selected index from the value in
		/// the current mode, then fills the background and draws the option group inside the padded
		/// area.
		/// </summary>
		public override void PaintCell(Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
		{
            int selection = -1;
			if((value != null) && (meditorvalue == EditorValue.String))
			{
				// Without mnemonics, the selection is an exact caption match; a non-string value
				// leaves it at -1.
				if((value is string) && (bMnemonic == false) )
				{
					object[] list = mlist;
					selection = Array.IndexOf(list,value);
				}
				else if((value is string) && (bMnemonic == true) )
				{
					for(int idx = 0; idx < mlist.Length; ++idx)
					{
						if(String.Compare(value.ToString(), mlist[idx].ToString().Replace("&","")) == 0)
						{
							selection = idx;							 
							break;
						}
					}
				}
			}
			else if((value != null) && (meditorvalue == EditorValue.Index))
			{
				try
				{
					// Invariant culture keeps the conversion independent of the machine's number
					// format. For example, "2" gives 2, while text that cannot convert leaves no
					// selection.
					double num = Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture);
					selection = Convert.ToInt32(num, System.Globalization.CultureInfo.InvariantCulture);
				}
				catch
				{
					selection = -1;
				}
			}
			else if((value != null) && (meditorvalue == EditorValue.ItemData))
			{
				string s = value.ToString();
				bool exists = false;
				int i;
				// After the loop, i is the matching position, or mitemData.Length when nothing
				// matched, and exists tells the two apart. The match is then also bounded by
				// mlist.
				for(i=0; i < mitemData.Length; i++)
				{
					if(String.Compare(mitemData[i], s) == 0)
					{
						exists = true;
						break;
					}
				}
				if((exists == true) && (i < mlist.Length))
				{
					selection = i;
				}
			}
			Color color = appearance.BackColor;
			Color color2 = appearance.ForeColor;
			// The locked colors are applied first and the selection colors second, so a cell that
			// is both locked and selected uses the selection colors where they are set.
			if (isLocked)
			{
				if (!appearance.LockBackColor.IsEmpty)
				{
					color = appearance.LockBackColor;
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
					color = appearance.SelectionBackColor;
				}
				if (!appearance.SelectionForeColor.IsEmpty)
				{
					color2 = appearance.SelectionForeColor;
				}
			}

            bool bUsedFontColorFromConditionalFormatting = false;
            // Conditional formatting may replace the fore color through the ref argument.
            bUsedFontColorFromConditionalFormatting = ConditionalFormattingUtils.IsUsedForeColorFromConditionalFormatting(appearance, this.ExtraRendererSettings, value, ref color2);

			using (SolidBrush brush = new SolidBrush(color))
			{
				// The whole cell, padding included, is filled with the back color. That is why
				// DoPaint below receives Color.Empty for its background.
				g.FillRectangle(brush, RectangleClamp.ClampRectangle(r));
			}
			r = BaseCellType.GetInnerRectangle(appearance.CellPadding, r, zoomFactor);
			if (r != Rectangle.Empty)
			{
				// The graphics state is saved so that the clip to the inner area can be undone by
				// Restore after drawing.
				System.Drawing.Drawing2D.GraphicsState gstate = g.Save();
				g.IntersectClip(r);
				Font font = appearance.Font;
				if (font == null)
				{
					font = Control.DefaultFont;
				}
				if (zoomFactor != 1f)
				{
					font = FontScaler.Scale(font, zoomFactor);
				}
                // Option glyphs are 14 pixels square at zoom 1. At zoom 1.5 they become 21 by 21.
                int w_h = 14;
                int w_w = w_h;
				if (zoomFactor != 1f)
				{
                    w_w = (int)(w_w * zoomFactor);
                    w_h = (int)(w_h * zoomFactor);
				}
				if (backgroundPict != null)
				{
                    backgroundPict.Paint(g, r.X, r.Y, r.Width, r.Height, appearance.IsGrayscale);
				}
                RectangleF bounds = r;
                // Enhanced conditional formatting draws first and may adjust bounds by reference.
                PaintEnhancedConditionalFormat(g, r, appearance, value, isSelected, isLocked, zoomFactor, ref bounds);
                if (appearance.IsGrayscale)
                {
                    // The grayscale branch differs only in the extra true argument passed before
                    // Compact.
                    FpMultiOption.DoPaint(g, r, Color.Empty, color2, font, ToHorizontalAlignment(appearance.HorizontalAlignment), ToVerticalAlignment(appearance.VerticalAlignment),
                        mtextAlign, morientation, mpicture, new ArrayList(mlist), selection, -1, false, bMnemonic, null, isLocked, w_w, w_h, -1, appearance.VisualStyles, appearance.RightToLeft, true, Compact);
                }
                else
                {
                    FpMultiOption.DoPaint(g, r, Color.Empty, color2, font, ToHorizontalAlignment(appearance.HorizontalAlignment), ToVerticalAlignment(appearance.VerticalAlignment),
                        mtextAlign, morientation, mpicture, new ArrayList(mlist), selection, -1, false, bMnemonic, null, isLocked, w_w, w_h, -1, appearance.VisualStyles, appearance.RightToLeft, Compact);
                }
                g.Restore(gstate);
				// The font is disposed only at zoom values other than 1, that is when it came from
				// FontScaler.Scale rather than from the appearance.
				if (zoomFactor != 1f)
				{
					font.Dispose();
					font=null;
				}
			}
		}

		/// <summary>
		/// Measures the option group with the same 14-pixel glyph size used by PaintCell, then adds
		/// the cell padding. The incoming size argument is replaced, not used.
		/// </summary>
		public override Size GetPreferredSize(System.Drawing.Graphics g, System.Drawing.Size size, Appearance appearance, object value, float zoomFactor)
		{
            int w_h = 14;
            int w_w = w_h;
            if (zoomFactor != 1f)
            {
                w_w = (int)(w_w * zoomFactor);
                w_h = (int)(w_h * zoomFactor);
            }
            size = FpMultiOption.GetPreferredSize(g, appearance.Font, mtextAlign, morientation, mpicture, new ArrayList(mlist), w_h, w_w, Compact);
			size = BaseCellType.GetSizeWithPadding( size, appearance.CellPadding, zoomFactor);
			return size;
		}

        [FpDescription("MultiOptionCellType.ItemData")]
        public string[] ItemData
        {
            get
            {
                return mitemData;
            }
            set
            {
                mitemData = value;
                if (editorControl != null)
                {
                    editorControl.ItemData = new ArrayList(mitemData);
                }
            }
        }
        private bool ShouldSerializeItemData()
        {
            return ((mitemData != null) && (mitemData.Length > 0));
        }
        [DefaultValue(EditorValue.Index), FpDescription("MultiOptionCellType.EditorValue")]
        public EditorValue EditorValue
        {
            get
            {
                return meditorvalue;
            }
            set
            {
                meditorvalue = value;
            }
        }
        [FpDescription("MultiOptionCellType.BackgroundImage")]
        public Picture BackgroundImage
        {
            get
            {
                return backgroundPict;
            }
            set
            {
                backgroundPict = value;
                if (editorControl != null)
                {
                    editorControl.BackgroundImage = backgroundPict;
                }
            }
        }
        private bool ShouldSerializeBackgroundImage()
        {
            if (backgroundPict == null)
            {
                return false;
            }
            return ShouldSerializeFarPointPicture(backgroundPict);
        }
        [DefaultValue(false), FpDescription("MultiOptionCellType.UseMnemonic")]
        public bool UseMnemonic
        {
            get
            {
                return bMnemonic;
            }
            set
            {
                bMnemonic = value;
                if (editorControl != null)
                {
                    editorControl.UseMnemonic = bMnemonic;
                }
            }
        }
        [DefaultValue(ButtonTextAlign.TextRightPictLeft), FpDescription("MultiOptionCellType.TextAlign")]
        public ButtonTextAlign TextAlign
        {
            get
            {
                return mtextAlign;
            }
            set
            {
                mtextAlign = value;
                if (editorControl != null)
                {
                    editorControl.TextAlign = mtextAlign;
                }
            }
        }
        [DefaultValue(RadioOrientation.Vertical), FpDescription("MultiOptionCellType.Orientation")]
        public RadioOrientation Orientation
        {
            get
            {
                return morientation;
            }
            set
            {
                morientation = value;
                if (editorControl != null)
                {
                    editorControl.Orientation = morientation;
                }
            }
        }
        [FpDescription("MultiOptionCellType.Items")]
        public string[] Items
        {
            get
            {
                return mlist;
            }
            set
            {
                mlist = value;
                if (editorControl != null)
                {
                    editorControl.List = new ArrayList(mlist);
                }
            }
        }
        private bool ShouldSerializeItems()
        {
            return ((mlist != null) && (mlist.Length > 0));
        }
        private bool ShouldSerializePicture()
        {
            for (int idx = 0; idx < 4; ++idx)
            {
                if (mpicture[idx] != null)
                {
                    return true;
                }
            }
            return false;
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content), FpDescription("MultiOptionCellType.Picture")]
        public RadioPicture Picture
        {
            get
            {
                return mpicture;
            }
            set
            {
                if (value == null)
                {
                    mpicture = new RadioPicture();
                }
                else
                {
                    mpicture = value;
                }
                if (editorControl != null)
                {
                    editorControl.Picture = mpicture;
                }
            }
        }

        /// <summary>
        /// Writes settings as XML child elements. UseMnemonic must remain the last element, because
        /// Deserialize stops reading when it reaches the end of that element.
        /// </summary>
        public virtual bool Serialize(System.Xml.XmlTextWriter w)
		{
			if (backgroundPict != null)
			{
				Serializer.SerializeObject(backgroundPict, "BackgroundImage", w);
			}
			if (mlist.Length > 0)
			{
				w.WriteStartElement("List");
				for (int fooIndex = 0; fooIndex < mlist.Length; ++fooIndex)
				{
					Serializer.SerializeString(mlist[fooIndex], "ListItem", w);
				}
				w.WriteEndElement();
			}
			Serializer.SerializeEnum(morientation, "Orientation", w);
			// Only the filled picture slots are written, each tagged with its slot number 0 to 3.
			for (int idx = 0; idx < 4; ++idx)
			{
				if (mpicture[idx] != null)
				{
					w.WriteStartElement("Picture");
					w.WriteAttributeString("index", idx.ToString(System.Globalization.CultureInfo.InvariantCulture));
					Serializer.SerializeImage(mpicture[idx], null, w);
					w.WriteEndElement();
				}
			}
			Serializer.SerializeEnum(mtextAlign, "TextAlign", w);
			Serializer.SerializeEnum(meditorvalue, "EditorValue", w);
			if (mitemData.Length > 0)
			{
				w.WriteStartElement("ItemData");
				for (int cwwIndex = 0; cwwIndex < mitemData.Length; ++cwwIndex)
				{
					Serializer.SerializeString(this.mitemData[cwwIndex], "ItemDataListItem", w);
				}
				w.WriteEndElement();
			}
			w.WriteElementString("compact", Compact.ToString(System.Globalization.CultureInfo.InvariantCulture));
			w.WriteElementString("UseMnemonic", UseMnemonic.ToString(System.Globalization.CultureInfo.InvariantCulture));
            return true;
		}

		/// <summary>
		/// Reads the elements written by Serialize through a set of flags, one per element. An
		/// element start sets its flag, the following text node is interpreted by whichever flag is
		/// set, and the matching end element clears it.
		/// </summary>
		public virtual bool Deserialize(System.Xml.XmlNodeReader r)
		{
			bool read = true;
			bool bList = false;
			bool bListItem = false;
			bool bOrientation = false;
			bool bPicture = false;
			bool bTextAlign = false;
			bool bUseMnemonic = false;
			bool bitemData = false;
			bool itemDataListItem = false;
			bool bEditorValue = false;
			bool compact = false;
			bool endOfElement = false;
			System.Collections.Specialized.StringCollection sc = new System.Collections.Specialized.StringCollection();
			int index = 0;
			System.Collections.Specialized.StringCollection itemDataList = new System.Collections.Specialized.StringCollection();

			// A self-closing element carries no settings, so all current values are kept.
			if(r.IsEmptyElement) {
				return true;
			}
			while(!endOfElement) {
				if(read) {
					// Running out of input ends reading without error. Items gathered so far are
					// then discarded, because they are copied into the fields only after the loop.
					if(!r.Read()) {
						return true;
					}
				}
				else {
					read = true;
				}
				switch(r.NodeType) {
					case XmlNodeType.Element:
						if(r.Name.Equals("BackgroundImage")) {
							{
								// After deserializing the picture, read is set to false, so the
								// next pass examines the reader's current node without calling
								// Read again.
								backgroundPict = (Picture)Serializer.CreateObjectInstanceAndDeserialize(r,typeof(Picture));
								read = false;
							}
						}
						else if(r.Name.Equals("List")) {
							{
								bList = true;
								// A new List element restarts item collection, so only the last
								// List in the input is kept.
								sc.Clear();
							}
						}
						else if(bList && r.Name.Equals("ListItem")) {
							{
								sc.Add(Serializer.DeserializeString(r));
							}
						}
						else if(r.Name.Equals("Orientation")) {
							{
								bOrientation = true;
							}
						}
						else if(r.Name.Equals("ItemData")) {
							{
								bitemData = true;
								itemDataList.Clear();
							}
						}
						else if(bitemData && r.Name.Equals("ItemDataListItem")) {
							{
								itemDataList.Add(Serializer.DeserializeString(r));
							}
						}
						else if(r.Name.Equals("EditorValue")) {
							{
								bEditorValue = true;
							}
						}
						else if(r.Name.Equals("Picture") && r.MoveToAttribute("index")) {
							{
								// The slot index comes from the attribute. Text for an index
								// outside 0 to 3 is ignored by the bounds check in the Text case.
								index = XmlConvert.ToInt32(r.Value);
								bPicture = true;
							}
						}
						else if(r.Name.Equals("TextAlign")) {
							{
								bTextAlign = true;
							}
						}
						else if(r.Name.Equals("UseMnemonic")) {
							{
								bUseMnemonic = true;
							}
						}
						else if (r.Name.Equals("compact"))
						{
							compact = true;
						}
						break;

					case XmlNodeType.Text:
						if(bListItem) {
							{
								sc.Add(r.Value);
							}
						}
						else if(itemDataListItem) {
							{
								itemDataList.Add(r.Value);
							}
						}
						else if(bEditorValue) {
							{
								this.EditorValue = (EditorValue) Serializer.DeserializeEnumValue(r.Value, typeof(EditorValue));
							}
						}
						else if(bOrientation) {
							{
								this.Orientation = (RadioOrientation) Serializer.DeserializeEnumValue(r.Value, typeof(RadioOrientation));
							}
						}
						else if((bPicture && (0 <= index)) && (index < 4)) {
							{
								this.Picture[index] = Serializer.DeserializeImage(r.Value);
							}
						}
						else if(bTextAlign) {
							{
								this.TextAlign = (ButtonTextAlign) Serializer.DeserializeEnumValue(r.Value, typeof(ButtonTextAlign));
							}
						}
						else if(bUseMnemonic) {
							{
								this.UseMnemonic = XmlConvert.ToBoolean(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
							}
						}
						else if(compact) {
							{
								this.Compact = XmlConvert.ToBoolean(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
							}
						}
						break;

					case XmlNodeType.EndElement:
						if(bList && r.Name.Equals("List")) {
							{
								bList = false;
								if(bListItem) {
									{
										bListItem = false;
									}
								}
							}
						}
						else if(bListItem && r.Name.Equals("ListItem")) {
							{
								bListItem = false;
							}
						}
						else if(bOrientation && r.Name.Equals("Orientation")) {
							{
								bOrientation = false;
							}
						}
						else if(bPicture && r.Name.Equals("Picture")) {
							{
								bPicture = false;
							}
						}
						else if(bTextAlign && r.Name.Equals("TextAlign")) {
							{
								bTextAlign = false;
							}
						}
						// This chain starts a new if rather than an else, so an end element is
						// also tested here after the checks above.
						if(bitemData && r.Name.Equals("ItemData")) {
							{
								bitemData = false;
								if(itemDataListItem) {
									{
										itemDataListItem = false;
									}
								}
							}
						}
						else if(itemDataListItem && r.Name.Equals("ItemDataListItem")) {
							{
								itemDataListItem = false;
							}
						}
						else if(bEditorValue && r.Name.Equals("EditorValue")) {
							{
								bEditorValue = false;
							}
						}
						else if (compact && r.Name.Equals("compact"))
						{
							compact = false;
						}
						else if(bUseMnemonic && r.Name.Equals("UseMnemonic")) {
							{
								// The end of UseMnemonic finishes the whole cell type, matching
								// its position as the last element written by Serialize.
								endOfElement = true;
							}
						}
						break;
				}
			}
			// Item arrays are replaced only when the input contained items. An absent or empty
			// list keeps the current mlist and mitemData.
			if(sc.Count > 0) {
				{
					this.mlist = new string[sc.Count];
					sc.CopyTo(this.mlist,0);
				}
			}
			if(itemDataList.Count > 0) {
				{
					this.mitemData = new string[itemDataList.Count];
					itemDataList.CopyTo(this.mitemData,0);
				}
			}
            return true;
        }

        [DefaultValue(false), FpDescription("MultiOptionCellType.Compact")]
        public bool Compact
        {
            // Not pushed to a live editor; the value takes effect at the next
            // InitializeEditorControl and in painting and sizing.
            get { return _isCompact; }
            set {
				_isCompact = value;
            }
        }

        public virtual Control GetEditorControl(Control parent, Appearance appearance, float zoomFactor)
        {
            // Entry point for editor reuse; a control accepted by IsReusable is reconfigured
            // through InitializeEditorControl.
            return BaseCellType.GetReusableEditorControl(this, parent, appearance, zoomFactor);
        }
    }

}
