/*
 * Formats, measures and paints a spreadsheet cell's value, hit-tests hyperlinks and rich-value
 * icons under the mouse, and turns edited text back into a cell value. Painting and measuring
 * share one path: PaintContent and GetPreferredSize first resolve any image through ResolveImage,
 * then call PrepareTextFormat to format the value and fill a TextPaintingData with flags, indent
 * and padding before the native graphics draws or measures the text. Mouse handling starts in
 * GetReservedObject, which builds a hit key that ProcessReservedObject, GetTooltip and
 * GetReservedCursor read back, and GetReservedMouseHyperlinkAction reuses GetPreferredSize to test
 * whether the pointer lies over the text. CreateCellValue and UpdateCellValue parse editor text
 * against the cell's number format. Many of the IEditor and IRenderer members return fixed values
 * or do nothing.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;
using System.Reflection;
using System.Globalization;
using GrapeCity.Native;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.UI;
using GrapeCity.Spreadsheet.Extensions.Gdi;
using TextFormatFlags = GrapeCity.Native.TextFormatFlags;

namespace FarPoint.Win.Spread.CellType {

	/// <summary>
	/// Class for UniversalCellType.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class UniversalCellType : ICellType, IEditor, IRenderer, IFormatter, IEditFormula, INotifyEditorValueChanged, IPdfSupport, IFormulaEditingSupport, ITextOrientationSupport2, ITextOrientationSupport, IEnhancedRenderer, global::GcCellEditor, IReservedMouseSupport, IUniversalCellType, IEditorBorderEnhancedSupport, global::IPreferredSizeProvider
	{
		/// <summary>
		/// Multiplying a point size by the device DPI and this factor converts points to pixels,
		/// since a point is 1/72 inch; for example 12 pt at 96 DPI gives 12 × 96 / 72 = 16 pixels.
		/// </summary>
		private const double _FontSizeConvertParameter = 1.0 / 72.0;
		/// <summary>
		/// Used as the type of hyperlinks built from formulas in GetReservedObject, and in
		/// GetTooltip to tell those links apart from stored ones, which get the workbook name
		/// prefixed.
		/// </summary>
		private const GrapeCity.Spreadsheet.HyperlinkType _AllHyperlinkTypes = (GrapeCity.Spreadsheet.HyperlinkType) 0xff;

		/// <summary>
		/// The default number of pixels added to the bounds of the text rectangle.
		/// </summary>
		private const int _DefaultTextPaddingValue = 1;

		/// <summary>
		/// Each flag below is a separate bit of the native TextFormatFlags, so PrepareTextFormat
		/// builds a layout by OR-ing them and removes one with AND-NOT; _NonTextFlag is the sign
		/// bit of the 64-bit value.
		/// </summary>
		private const TextFormatFlags _CenterFlag = (TextFormatFlags)1L;
		private const TextFormatFlags _RightFlag = (TextFormatFlags)2L;
		private const TextFormatFlags _VerticalCenterFlag = (TextFormatFlags)4L;
		private const TextFormatFlags _BottomFlag = (TextFormatFlags)8L;
		private const TextFormatFlags _SingleLineFlag = (TextFormatFlags)32L;
		private const TextFormatFlags _PathEllipsisFlag = (TextFormatFlags)16384L;
		private const TextFormatFlags _EndEllipsisFlag = (TextFormatFlags)32768L;
		private const TextFormatFlags _WordEllipsisFlag = (TextFormatFlags)262144L;
		private const TextFormatFlags _SkipDecorationFlag = (TextFormatFlags)2251799813685248L;
		private const TextFormatFlags _CalcOnlyFlag = (TextFormatFlags)4503599627370496L;
		private const TextFormatFlags _JustifyFlag = (TextFormatFlags)72057594037927936L;
		private const TextFormatFlags _DistributedFlag = (TextFormatFlags)144115188075855872L;
		private const TextFormatFlags _DistributedVerticalFlag = (TextFormatFlags)288230376151711744L;
		private const TextFormatFlags _FillFlag = (TextFormatFlags)576460752303423488L;
		private const TextFormatFlags _JustifyVerticalFlag = (TextFormatFlags)1152921504606846976L;
		private const TextFormatFlags _DiagonalLineFlag = (TextFormatFlags)2305843009213693952L;
		private const TextFormatFlags _ShrinkToFitFlag = (TextFormatFlags)4611686018427387904L;
		private const TextFormatFlags _NonTextFlag = (TextFormatFlags)long.MinValue;
		/// <summary>
		/// Isolates the horizontal-placement bits so a switch can match one alignment; a value
		/// holding two of them, such as _CenterFlag | _RightFlag (3), matches no case and takes the
		/// default branch.
		/// </summary>
		private const TextFormatFlags _HorizontalAlignmentMask = _CenterFlag | _RightFlag | _JustifyFlag | _DistributedFlag | _FillFlag;

		/// <summary>
		/// Compared with FormatResult.DisplayStyle: text, number and logical results are placed
		/// differently when the cell's horizontal alignment is General.
		/// </summary>
		private const DisplayValueStyle _TextDisplayStyle = (DisplayValueStyle)0;
		private const DisplayValueStyle _NumberDisplayStyle = (DisplayValueStyle)1;
		private const DisplayValueStyle _LogicalDisplayStyle = (DisplayValueStyle)2;

		/// <summary>
		/// Stored in TextPaintingData.IndentDirection next to an indent scaled by PixelsPerIndent;
		/// PrepareTextFormat picks one from the cell's horizontal or vertical alignment.
		/// </summary>
		private const GrapeCity.Spreadsheet.Direction _BottomIndentDirection = (GrapeCity.Spreadsheet.Direction)1;
		private const GrapeCity.Spreadsheet.Direction _LeftIndentDirection = (GrapeCity.Spreadsheet.Direction)2;
		private const GrapeCity.Spreadsheet.Direction _RightIndentDirection = (GrapeCity.Spreadsheet.Direction)4;
		private const GrapeCity.Spreadsheet.Direction _DistributedIndentDirection = (GrapeCity.Spreadsheet.Direction)6;
		private const GrapeCity.Spreadsheet.Direction _TopIndentDirection = (GrapeCity.Spreadsheet.Direction)8;
		private const GrapeCity.Spreadsheet.Direction _DistributedVerticalIndentDirection = (GrapeCity.Spreadsheet.Direction)9;

		/// <summary>
		/// The fore-colour attribute is tested on the font so a number-format colour never replaces
		/// an explicit font colour; a text-typed WebImage is formatted as _TextImageError;
		/// _EditParseInputMode is the parse mode used for all edited text.
		/// </summary>
		private const FontAttributes _ForeColorAttribute = (FontAttributes)32768;
		private const CalcError _TextImageError = (CalcError)3;
		private const ParseInputMode _EditParseInputMode = (ParseInputMode)2;

		/// <summary>
		/// Built-in number format IDs: CreateCellValue stores typed characters unparsed when the
		/// cell's format has _TextFormatId, and uses _GeneralFormatId as the effective format when
		/// the typed format cannot override the cell's.
		/// </summary>
		private const int _GeneralFormatId = 0;
		private const int _TextFormatId = 49;

		/// <summary>
		/// Shared instance for the current thread.
		/// </summary>
		[ThreadStatic] private static UniversalCellType _headerCellType = null;

		/// <summary>
		/// Backs MeasureTextPadding; when false, PrepareTextFormat leaves left and right padding at
		/// zero instead of deriving them from the font size.
		/// </summary>
		private bool _enableRenderIndentOverflown = false;

		/// <summary>
		/// Handlers for the explicitly implemented editor events; _editorValueChanged is raised
		/// through DoEditorChanged.
		/// </summary>
		EventHandler _editorValueChanged;
		EventHandler _editingCanceled;
		EventHandler _editingStopped;
		bool _stringTrimFormatFlagsEnabled = false;
		/// <summary>
		/// Selects the ellipsis flag added in PrepareTextFormat; any ellipsis mode also clears
		/// FormatOptions.AllowRepeat. The default StringTrimming.None adds no flag.
		/// </summary>
		private StringTrimming _stringTrim;
		private const string _blankText = " ";
		/// <summary>
		/// When set, the PDF PaintCell overload hands one paint to this GeneralCellType and then
		/// clears the field.
		/// </summary>
		private GeneralCellType columnPDFWorkbook;

		/// <summary>
		/// Gets the shared instance for the current thread.
		/// </summary>
		internal static UniversalCellType Instance
		{
			// The backing field is [ThreadStatic], so each thread lazily creates and then reuses
			// its own instance without locking; two threads never share one.
			get
			{
                UniversalCellType headerCell = _headerCellType;
				if (headerCell == null)
				{
					_headerCellType = headerCell = new UniversalCellType();
				}
				return headerCell;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the text padding is computed.
		/// </summary>
		internal bool MeasureTextPadding
		{
			get { return _enableRenderIndentOverflown; }
			set { _enableRenderIndentOverflown = value; }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="UniversalCellType"/> class.
		/// </summary>
		public UniversalCellType() 
		{
			// Padding measurement is on by default, so PrepareTextFormat adds font-size-based left
			// and right padding unless a caller turns it off.
			MeasureTextPadding = true;
		}

		/// <summary>
		/// Subscribers are kept in _editorValueChanged and invoked by DoEditorChanged with this
		/// cell type as the sender.
		/// </summary>
		event EventHandler INotifyEditorValueChanged.EditorValueChanged
		{
			add { _editorValueChanged += value; }
			remove { _editorValueChanged -= value; }
		}

		/// <summary>
		/// Routes the explicit interface call to the overridable HandleCellEvent, whose base
		/// version accepts every event by returning true.
		/// </summary>
		bool global::IPreferredSizeProvider.HandleCellEvent(IWorksheet worksheet, int row, int column, EventArgs e)
		{
			return HandleCellEvent(worksheet, row, column, e);
		}
		private protected virtual bool HandleCellEvent(IWorksheet worksheet, int row, int column, EventArgs e)
        {
			return true;
        }
		event EventHandler IEditor.EditingCanceled
		{
			add { _editingCanceled += value; }
			remove { _editingCanceled -= value; }
		}
		event EventHandler IEditor.EditingStopped
        {
			add { _editingStopped += value; }
			remove { _editingStopped -= value; }
        }

		internal Size GetDefaultSize()
        {
			return Size.Empty;
        }

		/// <summary>
		/// Returns null, so no text editor, when a non-rich value is an image: an IMedia or Image
		/// object, a seekable Stream, or a byte array of at least four bytes whose start matches an
		/// image signature. Rich values skip these checks. Otherwise it builds a drop-down text box
		/// or a plain cell editor at the given zoom and copies the cell's alignment into it.
		/// </summary>
		internal Control CreateEditorControl(ref GrapeCity.Spreadsheet.StyleFormat formatParam, object value, float zoomFactor, bool useDropDownEditor)
        {
			Control editor;

			if (!(value is IRichValue))
			{
				if (value is IMedia || value is Image)
				{
					return null;
				}
				else if (value is Stream)
				{
					Stream stream = (Stream)value;
					if (stream.CanSeek)
					{
						// The stream position is saved and restored around the four-byte peek so a
						// later reader starts where it was; a non-seekable stream is not read and
						// goes on to editor creation.
						long orgPosition = stream.Position;
						stream.Seek(0, SeekOrigin.Begin);
						var buffer = new byte[4];
						int readSize = stream.Read(buffer, 0, 4);
						stream.Seek(orgPosition, SeekOrigin.Begin);

						// A stream shorter than four bytes returns fewer bytes and is treated as
						// text, not as an image.
						if (readSize == 4 && IsImageHeader(buffer))
						{
							return null;
						}
					}
				}
				else if (value is byte[])
				{
					var bytes = (byte[])value;
					if (bytes.Length >= 4 && IsImageHeader(bytes))
					{
						return null;
					}
				}
			}

			// Both editor kinds get the same alignment conversion; CenterContinuous becomes
			// Center, and unlisted values fall back to Top or Left.
			if (useDropDownEditor)
			{
				var textBox = new global::CellEditorTextBox(zoomFactor);
				textBox.AlignVert = ConvertAlignment(formatParam.Alignment.VAlignment);
				textBox.AlignHorz = ConvertAlignment(formatParam.Alignment.HAlignment);
				editor = textBox;
			}
			else
			{
				var cellEditor = new global::CellEditor(zoomFactor);
				cellEditor.AlignVert = ConvertAlignment(formatParam.Alignment.VAlignment);
				cellEditor.AlignHorz = ConvertAlignment(formatParam.Alignment.HAlignment);
				editor = cellEditor;
			}
			
			return editor;
		}

		/// <summary>
		/// Needs at least four bytes, which every caller checks first; it matches either a two-byte
		/// or a four-byte signature at the start of the buffer.
		/// </summary>
		private bool IsImageHeader(byte[] value)
		{
			// Check if this is an image
			var word = BitConverter.ToUInt16(value, 0);
			// BitConverter reads in machine byte order, so on a little-endian machine the first
			// byte is the low byte: a PNG buffer beginning 0x89, 0x50 yields 0x5089.
			switch (word)
			{
				case 0x4947: // GIF
				case 0x4949: // TIFF, little-endian
				case 0x4952: // RIFF
				case 0x4D42: // BMP
				case 0x5089: // PNG
				case 0xD8FF: // JPEG
					return true;
			}

			// When no two-byte signature matched, the first four bytes are compared as one 32-bit
			// value in the same byte order.
			var dword = BitConverter.ToUInt32(value, 0);
			switch (dword)
			{
				case 0x00000001: // EMF
				case 0x00010000: // ICO
				case 0x18000000:
					return true;
			}

			return false;
		}

		/// <summary>
		/// These IEditor members return null, true, false or the current cursor, or do nothing;
		/// this class builds its editors in CreateEditorControl instead.
		/// </summary>
		Control IEditor.GetEditorControl(Appearance appearance, float zoomFactor)
		{
			return null;
		}

		internal bool IsDirty
		{
			get { return _stringTrimFormatFlagsEnabled; }
		}

		/// <summary>
		/// Gets or sets how to trim characters from a string that does not completely fit into a layout shape.
		/// </summary>
		public StringTrimming StringTrim
		{
			get { return _stringTrim; }
			set { _stringTrim = value; }
		}

		object IEditor.GetEditorValue()
		{
			return null;
		}

		Size IEditor.GetPreferredSize(Control editor)
		{
			// Measures against a 10000 × 10000 pixel area, so only text wider than that is
			// clamped.
			return ((global::IPreferredSizeProvider)this).GetPreferredSize(editor, new Rectangle(0, 0, 10000, 10000));
		}
		/// <summary>
		/// For a CellEditorTextBox the RTF content is measured with the editor's font and zoom;
		/// when PendingComment is false and the result is wider than availableBounds, the width is
		/// clamped and the text measured again at that width. Other editors are measured as plain
		/// text, line by line. A null editor yields Size.Empty.
		/// </summary>
		Size global::IPreferredSizeProvider.GetPreferredSize(Control editor, Rectangle availableBounds)
        {
            if (editor != null)
			{
                var rte = editor as global::CellEditorTextBox;
                if (rte != null)
				{
                    var edit_bullet = rte.PendingComment;
                    var editSize = editor.Size;
                    // The Graphics comes from the editor itself so measurement uses its device,
                    // and the using block disposes it.
                    using (var g = editor.CreateGraphics())
                    {
                        editSize = RichTextCellType.MeasureTextSize(g, editSize, rte.Rtf, rte.Font, rte.ZoomFactor, 1f, false, RichTextBoxScrollBars.None, Int32.MaxValue, rte.Multiline, edit_bullet, rte.RightToLeft, true, false);
                        if (!edit_bullet)
                        {
                            if (editSize.Width > availableBounds.Width)
                            {
                                editSize.Width = availableBounds.Width;
                                editSize = RichTextCellType.MeasureTextSize(g, editSize, rte.Rtf, rte.Font, rte.ZoomFactor, 1f, false, RichTextBoxScrollBars.None, Int32.MaxValue, rte.Multiline, true, rte.RightToLeft, true, false);
                            }
                        }
                    }
                    return editSize;
                }
                else
				{
					var size = new Size(Int32.MaxValue, Int32.MaxValue);

					var text = editor.Text;
					// Multi-line text is measured one line at a time: the result is the widest
					// line by the tallest line times the line count. For three lines whose widest
					// is 80.2 px and tallest 15.3 px the size is 81 × 48, since the height is
					// rounded up to 16 before multiplying.
					if (text != null && text.Contains("\n"))
                    {
						var lines = text.Split('\n');
						var lineNum = lines.Length;
						float maxWidth = 0;
						float maxHeight = 0;
						for (int i=0;i<lineNum; i++)
                        {
							SizeF s = TextRenderer.MeasureText(lines[i], editor.Font, size, System.Windows.Forms.TextFormatFlags.TextBoxControl);
							maxWidth = Math.Max(maxWidth, s.Width);
							maxHeight = Math.Max(maxHeight, s.Height);
                        }

						return new Size((int)Math.Ceiling(maxWidth), (int)Math.Ceiling(maxHeight) * lineNum);
                    }
                    else
                    {
						// Text without a newline is measured in one call with TextBoxControl
						// layout and rounded up in both directions.
						SizeF s = TextRenderer.MeasureText(text, editor.Font, size, System.Windows.Forms.TextFormatFlags.TextBoxControl);
						return new Size((int) Math.Ceiling(s.Width), (int) Math.Ceiling(s.Height));
					}
				}
			}
			return Size.Empty;
		}

		Cursor IEditor.GetReservedCursor(object value)
        {
			return Cursor.Current;
        }
		bool IEditor.IsReservedKey(KeyEventArgs e)
        {
			return false;
        }
		object IEditor.IsReservedLocation(Graphics g, int x, int y, Rectangle rc, Appearance appearance, object value, float zoomFactor)
        {
			return null;
        }
		bool IEditor.IsValid(object value)
		{
			return true;
		}

		void IEditor.SetEditorValue(object value)
		{
		}

		void IEditor.ShowSubEditor()
		{
		}

		void IEditor.StartEditing(EventArgs e, bool selectAll, bool autoClipboard)
		{
		}

		/// <summary>
		/// Maps the spreadsheet vertical alignment to the editor's; any unlisted value becomes Top.
		/// </summary>
		private VerticalAlignment ConvertAlignment(GrapeCity.Spreadsheet.VerticalAlignment alignment)
        {
			switch (alignment)
			{
				case GrapeCity.Spreadsheet.VerticalAlignment.Top:
					return VerticalAlignment.Top;
				case GrapeCity.Spreadsheet.VerticalAlignment.Center:
					return VerticalAlignment.Center;
				case GrapeCity.Spreadsheet.VerticalAlignment.Bottom:
					return VerticalAlignment.Bottom;
				case GrapeCity.Spreadsheet.VerticalAlignment.Justify:
					return VerticalAlignment.Justify;
				case GrapeCity.Spreadsheet.VerticalAlignment.Distributed:
					return VerticalAlignment.Distributed;
				default:
					return VerticalAlignment.Top;
			}
        }

		/// <summary>
		/// CenterContinuous is shown as plain Center in the editor; General and other unlisted
		/// values become Left.
		/// </summary>
		private HorizontalAlignment ConvertAlignment(GrapeCity.Spreadsheet.HorizontalAlignment alignment)
        {
			switch (alignment)
			{
				case GrapeCity.Spreadsheet.HorizontalAlignment.Left:
					return HorizontalAlignment.Left;
				case GrapeCity.Spreadsheet.HorizontalAlignment.Center:
				case GrapeCity.Spreadsheet.HorizontalAlignment.CenterContinuous:
					return HorizontalAlignment.Center;
				case GrapeCity.Spreadsheet.HorizontalAlignment.Right:
					return HorizontalAlignment.Right;
				case GrapeCity.Spreadsheet.HorizontalAlignment.Justify:
					return HorizontalAlignment.Justify;
				case GrapeCity.Spreadsheet.HorizontalAlignment.Distributed:
					return HorizontalAlignment.Distributed;
				default:
					return HorizontalAlignment.Left;
			}
		}

		bool IEditor.StopEditing()
        {
			return true;
		}

		void IEditor.CancelEditing()
		{
		}

		/// <summary>
		/// Raises EditorValueChanged with this cell type as the sender instead of the original
		/// sender, passing the original event args through.
		/// </summary>
		private void DoEditorChanged(object sender, EventArgs e)
		{
			if (_editorValueChanged != null) _editorValueChanged(this, e);
		}

		/// <summary>
		/// Reports that content of this cell type may spill into, and be spilled over by,
		/// neighbouring cells.
		/// </summary>
		bool IUniversalCellType.CanOverflow(IPaintingContext paintingContext)
        {
			return true;
        }

		bool IRenderer.CanBeOverflown()
		{
			return true;
		}

		bool IRenderer.CanOverflow()
		{
			return true;
		}

		/// <summary>
		/// The IRenderer size and paint members are neutral: the size passes through unchanged and
		/// PaintCell draws nothing; this class paints in PaintContent and PaintBackground.
		/// </summary>
		Size IRenderer.GetPreferredSize(Graphics graphics, Size size, Appearance appearance, object value, float zoomFactor)
		{
			return size;
		}

		void IRenderer.PaintCell(Graphics graphics, Rectangle rect, Appearance appearance, object value, bool selected, bool locked, float zoomFactor)
		{
		}

		/// <summary>
		/// A null brush paints nothing. For a HatchBrush the rendering origin is set to the low
		/// three bits of the corner so the 8-pixel hatch tile starts at the cell's own corner, then
		/// reset: a left edge of 37 gives origin x 5, and 5 + 4 × 8 = 37.
		/// </summary>
		internal static void FillBrushRect(Graphics graphics, Rectangle bounds, Brush brush)
		{
			if (brush == null)
			{
				return;
			}
			if (brush is HatchBrush)
			{
				graphics.RenderingOrigin = new Point(bounds.Left & 7, bounds.Top & 7);
				graphics.FillRectangle(brush, bounds);
				graphics.RenderingOrigin = Point.Empty;
			}
			else
			{
				graphics.FillRectangle(brush, bounds);
			}
		}

		/// <summary>
		/// Gives left and right the same padding, derived from the font size in pixels, and a
		/// repeat-fill result is treated as centred. Text rotated by exactly ±90 uses one sixth of
		/// the pixel size: 11 pt at 96 DPI is 14.67 px, giving 2. Every other case, whichever
		/// horizontal flag is set, multiplies by the factor in the switch: 14.67 × 0.19792 ≈ 2.90,
		/// rounded away from zero to 3.
		/// </summary>
		internal static void ComputePaddingPixels(ref GrapeCity.Spreadsheet.FormatResult formatResult, ref GrapeCity.Spreadsheet.Alignment alignment, TextFormatFlags flags, double fontSize, int deviceDpiY, bool zoomDpiSupport, out int paddingLeft, out int paddingRight)
        {
			if (formatResult.RepeatIndex >= 0)
            {
				flags = (flags & ~_RightFlag) | _CenterFlag;
			}

			if (Math.Abs(alignment.TextRotation) == 90)
			{
				paddingLeft = paddingRight = (int)Math.Round(fontSize * deviceDpiY * _FontSizeConvertParameter / 6, MidpointRounding.AwayFromZero);
				return;
			}

			switch (flags & _HorizontalAlignmentMask)
			{
				case _CenterFlag:
				case _DistributedFlag:
				case _FillFlag:
					paddingLeft = (int)Math.Round(fontSize * deviceDpiY * _FontSizeConvertParameter * .1979166716337204, MidpointRounding.AwayFromZero);
					paddingRight = paddingLeft;
					break;
				case _RightFlag:
					paddingRight = (int)Math.Round(fontSize * deviceDpiY * _FontSizeConvertParameter * .1979166716337204, MidpointRounding.AwayFromZero);
					paddingLeft = paddingRight;
					break;
				default:
					paddingLeft = (int)Math.Round(fontSize * deviceDpiY * _FontSizeConvertParameter * .1979166716337204, MidpointRounding.AwayFromZero);
					paddingRight = paddingLeft;
					break;
			}
		}

		/// <summary>
		/// Determines the horizontal alignment.
		/// </summary>
		/// <param name="formatResult">The FormatResult structure.</param>
		/// <param name="textFormatFlags">The DrawTextFormatFlags enumeration.</param>
		/// <returns>The horizontal alignment.</returns>
		protected GrapeCity.Spreadsheet.HorizontalAlignment GetTextAlign(ref GrapeCity.Spreadsheet.FormatResult formatResult, TextFormatFlags textFormatFlags)
		{
			// Turns the horizontal bits back into an alignment: no bit gives Left, Justify and
			// Distributed both give Center, and Fill follows the formatted value's display style
			// (text left, number right, logical centre). Only Left, Center or Right is ever
			// returned.
			GrapeCity.Spreadsheet.HorizontalAlignment horizontalAlignment = GrapeCity.Spreadsheet.HorizontalAlignment.Left;
			switch (textFormatFlags & _HorizontalAlignmentMask)
			{
				case _CenterFlag:
					horizontalAlignment = GrapeCity.Spreadsheet.HorizontalAlignment.Center;
					break;
				case _RightFlag:
					horizontalAlignment = GrapeCity.Spreadsheet.HorizontalAlignment.Right;
					break;
				case _JustifyFlag:
				case _DistributedFlag:
					horizontalAlignment = GrapeCity.Spreadsheet.HorizontalAlignment.Center;
					break;
				case _FillFlag:
					switch (formatResult.DisplayStyle)
					{
						case _TextDisplayStyle:
							horizontalAlignment = GrapeCity.Spreadsheet.HorizontalAlignment.Left;
							break;
						case _NumberDisplayStyle:
							horizontalAlignment = GrapeCity.Spreadsheet.HorizontalAlignment.Right;
							break;
						case _LogicalDisplayStyle:
							horizontalAlignment = GrapeCity.Spreadsheet.HorizontalAlignment.Center;
							break;
					}
					break;
			}
			return horizontalAlignment;
		}

		/// <summary>
		/// Determines the text alignment.
		/// </summary>
		/// <param name="DisplayStyle">The display style of the formatted value.</param>
		/// <param name="editing">Whether the value is being edited.</param>
		/// <param name="rightToLeft">Whether the layout is right-to-left.</param>
		/// <param name="TextRotation">The text rotation.</param>
		protected TextFormatFlags GetGeneralTextFormatFlags(DisplayValueStyle DisplayStyle, bool editing, bool rightToLeft, ref int TextRotation)
		{
			// Flags for a General horizontal alignment, chosen by value kind and rotation in
			// degrees, with 255 as its own case that centres numbers and text. Numbers go right at
			// 0, 90 and negative angles other than -90. Logical values are centred. Text goes
			// right at 90 only when not editing. For text at other angles, right-to-left negates
			// the rotation: -30 gets the right flag and becomes 30, while 45 becomes -45 with no
			// flag.
			TextFormatFlags textFormatFlags = 0;

			switch (DisplayStyle)
			{
				case _NumberDisplayStyle:
					switch (TextRotation)
					{
						case -90:
							break;
						case 0:
						case 90:
							textFormatFlags |= _RightFlag;
							break;
						case 255:
							textFormatFlags |= _CenterFlag;
							break;
						default:
							if (TextRotation < 0)
							{
								textFormatFlags |= _RightFlag;
							}
							break;
					}
					break;
				case _LogicalDisplayStyle:
					textFormatFlags |= _CenterFlag;
					break;
				default:
					switch (TextRotation)
					{
						case 0:
						case -90:
							break;
						case 90:
							if (!editing)
							{
								textFormatFlags |= _RightFlag;
							}
							break;
						case 255:
							textFormatFlags |= _CenterFlag;
							break;
						default:
							if (TextRotation < 0)
							{
								if (rightToLeft)
								{
									TextRotation = -TextRotation;
								}
								textFormatFlags |= _RightFlag;
							}
							else if (rightToLeft)
							{
								TextRotation = -TextRotation;
							}
							break;
					}
					break;
			}
			return textFormatFlags;
		}

		/// <summary>
		/// Resolves a General horizontal alignment to the one the value would be drawn with, by
		/// formatting it with the workbook's 1904 date option and passing the result through
		/// GetGeneralTextFormatFlags (as editing, left-to-right) and GetTextAlign; any other
		/// alignment is returned unchanged.
		/// </summary>
		internal GrapeCity.Spreadsheet.HorizontalAlignment GetGeneralAlignment(ref GrapeCity.Spreadsheet.StyleFormat formatParam, object value, GrapeCity.Spreadsheet.Workbook book)
        {
			var result = formatParam.Alignment.HAlignment;
			if (result == GrapeCity.Spreadsheet.HorizontalAlignment.General)
			{
				var wbOptions = book.Date1904 ? FormatOptions.Date1904 : FormatOptions.None;
				var formatResult = formatParam.GetFormatter(book, book.WorkbookSet.Culture).Format(value, wbOptions);
				var rotation = formatParam.Alignment.TextRotation;
				var flags = GetGeneralTextFormatFlags(formatResult.DisplayStyle, true, false, ref rotation);
				result = GetTextAlign(ref formatResult, flags);
			}

			return result;
        }

		/// <summary>
		/// Derived cell types may change the options; the base adds CalculatedColor to the
		/// workbook's own format options.
		/// </summary>
		internal virtual FormatOptions GetFormatOptions(GrapeCity.Spreadsheet.Workbook book)
        {
			return FormatOptions.CalculatedColor | book.FormatOptions;
        }

		/// <summary>
		/// Shared by painting and measuring: formats the value through the conditional-format
		/// result, fills paintingData with indent, direction, padding, rotation, font colour and
		/// the final value, and returns the format result while textFormatFlags carries the layout.
		/// paintingData's font must already be set, since the padding and colour steps read it.
		/// </summary>
		internal virtual GrapeCity.Spreadsheet.FormatResult PrepareTextFormat(global::SpreadCellPainter paintingContext, GrapeCity.Spreadsheet.Worksheet worksheet, int row, int column, object value, ref CfExecutedResult cfResult, bool rightToLeft, bool editing, ref WindowsGraphics.TextPaintingData paintingData, out TextFormatFlags textFormatFlags, FormatOptions formatOptions)
		{
			WindowsGraphics graphics = paintingContext.WindowGraphics;
			textFormatFlags = 0;

			var book = worksheet.Workbook;

			GrapeCity.Spreadsheet.Alignment alignment = cfResult.Format.Alignment;

			// Repeat characters in a number format are allowed only for unrotated, unwrapped text
			// whose alignment is not Justify, Distributed or Fill; any ellipsis trimming below
			// turns them off again.
			if (alignment.TextRotation == 0)
            {
				var horzAlign = alignment.HAlignment;
				if (horzAlign != GrapeCity.Spreadsheet.HorizontalAlignment.Justify && horzAlign != GrapeCity.Spreadsheet.HorizontalAlignment.Distributed && horzAlign != GrapeCity.Spreadsheet.HorizontalAlignment.Fill && !alignment.WrapText)
				{
					formatOptions |= FormatOptions.AllowRepeat;
				}
			}

			if (_stringTrim == StringTrimming.EllipsisCharacter)
            {
				textFormatFlags |= _EndEllipsisFlag;
				formatOptions &= ~FormatOptions.AllowRepeat;
            }
			else if (_stringTrim == StringTrimming.EllipsisWord)
            {
				textFormatFlags |= _WordEllipsisFlag;
				formatOptions &= ~FormatOptions.AllowRepeat;
			}
			else if (_stringTrim == StringTrimming.EllipsisPath)
            {
				textFormatFlags |= _PathEllipsisFlag;
				formatOptions &= ~FormatOptions.AllowRepeat;
			}

			GrapeCity.Spreadsheet.FormatResult formatResult;

			GrapeCity.Spreadsheet.IFormatter formatter = null;

			// A WebImage is formatted as its primitive value: an error keeps its error, text
			// becomes the _TextImageError error, and any other type is unwrapped to a plain value.
			if (value is WebImage webImage)
			{
				IReadonlyPrimitiveValue primitive = webImage;
                switch (primitive.ValueType)
				{
					case PrimitiveValueType.Error:
						value = primitive.GetError(null);
						break;

					case PrimitiveValueType.Text:
						value = _TextImageError;
						break;

					default:
						value = GrapeCity.CalcEngine.Extensions.GetValue(primitive, null, false);
						break;
				}
			}

			formatter = cfResult.Format.GetFormatter(book, book.WorkbookSet.Culture);
			formatResult = formatter.Format(value, formatOptions);

			// Rich text is laid out unrotated whatever the alignment says.
			int rotation = value is GrapeCity.Spreadsheet.RichText ? 0 : alignment.TextRotation;

			// When the format repeats a character to fill the cell, the base GetIndent drops the
			// indent to zero.
			bool repeatIndex = (formatResult.RepeatIndex >= 0);
			alignment.Indent = GetIndent(worksheet, row, column, repeatIndex, alignment);

			// Text stays single-line unless wrapping is on, no repeat character is used, and the
			// value is text or the rotation is 255; a wrapped number at rotation 0 is still one
			// line.
			if (repeatIndex || !alignment.WrapText || (formatResult.DisplayStyle != _TextDisplayStyle && rotation != 255))
			{
				textFormatFlags |= _SingleLineFlag;
			}
			// Non-text or repeat-fill results get _NonTextFlag unless shrink-to-fit is on.
			if ((formatResult.DisplayStyle != _TextDisplayStyle | repeatIndex) && !alignment.ShrinkToFit)
			{
				textFormatFlags |= _NonTextFlag;
			}

			// Left and Right record an indent only for unrotated text, while Distributed always
			// records one; Center and CenterContinuous just add the centre flag.
			switch (alignment.HAlignment)
			{
				case GrapeCity.Spreadsheet.HorizontalAlignment.Left:

					if (rotation == 0)
					{
						// Indent levels become pixels through the workbook's PixelsPerIndent; for
						// example 2 levels at 9 pixels per level gives 18.
						paintingData.Indent = alignment.Indent * worksheet.Workbook.Styles.PixelsPerIndent;
						paintingData.IndentDirection = _LeftIndentDirection;
					}
					break;

				case GrapeCity.Spreadsheet.HorizontalAlignment.General:
					// General alignment derives its flags from the value kind; the rotation may
					// come back negated for right-to-left layout, and that value is what
					// paintingData.TextRotation receives below.
					textFormatFlags |= GetGeneralTextFormatFlags(formatResult.DisplayStyle, false, rightToLeft, ref rotation);
					alignment.TextRotation = rotation;
					break;

				case GrapeCity.Spreadsheet.HorizontalAlignment.Distributed:

					paintingData.Indent = alignment.Indent * worksheet.Workbook.Styles.PixelsPerIndent;
					paintingData.IndentDirection = _DistributedIndentDirection;

					// At 0 and ±90 degrees Distributed drops the single-line flag unless a repeat
					// character is in use, in which case it falls back to centring; other non-255
					// angles only right-align when negative.
					switch (rotation)
					{
						case -90:
						case 0:
						case 90:
							if (!repeatIndex)
							{
								textFormatFlags = (textFormatFlags & ~_SingleLineFlag) | _DistributedFlag;
							}
							else
							{
								textFormatFlags |= _CenterFlag;
							}
							break;
						case 255:
							// At rotation 255 a non-text or repeat result also loses _NonTextFlag
							// and so is distributed with the same flags as text.
							if (!repeatIndex && formatResult.DisplayStyle == _TextDisplayStyle)
							{
								textFormatFlags = (textFormatFlags & ~_SingleLineFlag) | _DistributedFlag;
							}
							else
							{
								textFormatFlags = (textFormatFlags & ~(_NonTextFlag | _SingleLineFlag)) | _DistributedFlag;
							}
							break;
						default:
							if (rotation < 0)
							{
								textFormatFlags |= _RightFlag;
							}
							break;
					}
					break;

				case GrapeCity.Spreadsheet.HorizontalAlignment.Justify:

					// Text gets the justify flag and goes multi-line unless a repeat character is
					// used; for non-text values Justify only changes the layout at rotation 255
					// without repeat, negatively rotated numbers are right-aligned, and other
					// cases keep their flags.
					if (formatResult.DisplayStyle == _TextDisplayStyle)
					{
						if (repeatIndex)
						{
							textFormatFlags |= _JustifyFlag;
						}
						else
						{
							textFormatFlags = (textFormatFlags & ~_SingleLineFlag) | _JustifyFlag;
						}
					}
					else if (!repeatIndex && rotation == 255)
					{
						textFormatFlags = (textFormatFlags & ~(_NonTextFlag | _SingleLineFlag)) | _JustifyFlag;
					}
					else if (rotation < 0 && formatResult.DisplayStyle == _NumberDisplayStyle)
					{
						textFormatFlags |= _RightFlag;
					}

					break;

				case GrapeCity.Spreadsheet.HorizontalAlignment.Center:
				case GrapeCity.Spreadsheet.HorizontalAlignment.CenterContinuous:

					textFormatFlags |= _CenterFlag;
					break;

				case GrapeCity.Spreadsheet.HorizontalAlignment.Right:

					if (rotation == 0)
					{
						paintingData.Indent = alignment.Indent * worksheet.Workbook.Styles.PixelsPerIndent;
						paintingData.IndentDirection = _RightIndentDirection;
					}
					textFormatFlags |= _RightFlag;
					break;

				case GrapeCity.Spreadsheet.HorizontalAlignment.Fill:

					textFormatFlags |= _FillFlag | _SingleLineFlag;
					break;
			}

			// Shrink-to-fit is ignored for Fill alignment and for wrapped text.
			if (alignment.ShrinkToFit && (textFormatFlags & _FillFlag) == 0 && !alignment.WrapText)
			{
				textFormatFlags |= _ShrinkToFitFlag;
			}

			// UI Area color.
			if (formatResult.ColorCode != default(FormatColorEnum))
			{
				// A colour from the number format, such as a [Red] section, is used only when the
				// font has no explicit fore colour.
				if (!paintingData.Font.IsSet(_ForeColorAttribute))
				{
					paintingData.Font.Color = GrapeCity.Spreadsheet.Color.FromFormatColorEnum(formatResult.ColorCode);
				}
			}

			int paddingLeft;
			int paddingRight;
			// Padding is computed from the final horizontal flags, so repeat, rotation and
			// alignment chosen above all feed into it.
			if (_enableRenderIndentOverflown)
            {
				ComputePaddingPixels(ref formatResult, ref alignment, textFormatFlags, paintingData.Font.Size, graphics.DeviceDpiY, editing, out paddingLeft, out paddingRight);
            }
			else
            {
				paddingLeft = 0;
				paddingRight = 0;
			}

			// Top, Distributed and Bottom record a vertical indent only at rotation 255. Vertical
			// Justify and Distributed turn off shrink-to-fit and allow several lines unless a
			// repeat character is used, and at angles other than 0, ±90 and 255 they become
			// bottom-aligned when the angle is positive.
			switch (alignment.VAlignment)
			{
				case GrapeCity.Spreadsheet.VerticalAlignment.Top:
					{
						if (rotation == 255)
						{
							paintingData.Indent = alignment.Indent * worksheet.Workbook.Styles.PixelsPerIndent;
							paintingData.IndentDirection = _TopIndentDirection;
						}
						break;
					}
				case GrapeCity.Spreadsheet.VerticalAlignment.Justify:
					if (formatResult.RepeatIndex >= 0)
					{
						textFormatFlags &= ~_ShrinkToFitFlag;
					}
					else
					{
						textFormatFlags &= ~(_ShrinkToFitFlag | _SingleLineFlag);
					}

					switch (rotation)
					{
						case -90:
						case 0:
						case 90:
						case 255:
							textFormatFlags |= _JustifyVerticalFlag;
							break;
						default:
							if (rotation > 0)
							{
								textFormatFlags |= _BottomFlag;
							}
							break;
					}
					break;

				case GrapeCity.Spreadsheet.VerticalAlignment.Distributed:
					if (rotation == 255)
					{
						paintingData.Indent = alignment.Indent * worksheet.Workbook.Styles.PixelsPerIndent;
						paintingData.IndentDirection = _DistributedVerticalIndentDirection;
					}
					if (formatResult.RepeatIndex >= 0)
					{
						textFormatFlags &= ~_ShrinkToFitFlag;
					}
					else
					{
						textFormatFlags &= ~(_ShrinkToFitFlag | _SingleLineFlag);
					}
					switch (rotation)
					{
						case -90:
						case 0:
						case 90:
						case 255:
							textFormatFlags |= _DistributedVerticalFlag;
							break;
						default:
							if (rotation != 0 && rotation > 0)
							{
								textFormatFlags |= _BottomFlag;
							}
							break;
					}
					break;

				case GrapeCity.Spreadsheet.VerticalAlignment.Center:
					textFormatFlags |= _VerticalCenterFlag;
					break;

				case GrapeCity.Spreadsheet.VerticalAlignment.Bottom:

					if (rotation == 255)
					{
						paintingData.Indent = alignment.Indent * worksheet.Workbook.Styles.PixelsPerIndent;
						paintingData.IndentDirection = _BottomIndentDirection;
					}
					textFormatFlags |= _BottomFlag;
					break;
			}

			// Set parameters for rendering data.
			paintingData.TextRotation = rotation;

			// Left and right padding move with the rotation: at 90 left padding goes to the bottom
			// and right to the top, at -90 the reverse, at 0 or 255 they stay on the sides, and
			// other angles set the sides plus the top and bottom pair chosen by sign.
			switch (rotation)
			{
				case -90:
					paintingData.PaddingBottom = paddingRight;
					paintingData.PaddingTop = paddingLeft;
					break;
				case 0:
				case 255:
					paintingData.PaddingLeft = paddingLeft;
					paintingData.PaddingRight = paddingRight;
					break;
				case 90:
					paintingData.PaddingBottom = paddingLeft;
					paintingData.PaddingTop = paddingRight;
					break;
				default:
					paintingData.PaddingLeft = paddingLeft;
					paintingData.PaddingRight = paddingRight;
					if (rotation > 0)
					{
						paintingData.PaddingBottom = paddingLeft;
						paintingData.PaddingTop = paddingRight;
					}
					else
					{
						paintingData.PaddingBottom = paddingRight;
						paintingData.PaddingTop = paddingLeft;
					}
					break;
			}

			paintingData.Value = value;
			// Automatic number formatting is enabled only for a General format that does not use
			// DBNum formatting.
			paintingData.AutoFormatNumber = formatter != null && formatter.IsGeneral() && !formatter.IsFormattedWithDBNum();

			return formatResult;
		}

		/// <summary>
		/// Derived types can change how the indent is chosen; the base keeps the alignment's indent
		/// unless a repeat character fills the cell, where it returns 0.
		/// </summary>
		private protected virtual int GetIndent(GrapeCity.Spreadsheet.Worksheet worksheet, int row, int column, bool repeatIndex, GrapeCity.Spreadsheet.Alignment alignment)
        {
			if (!repeatIndex)
			{
				return alignment.Indent;
			}
			else
			{
				return 0;
			}
		}

		/// <summary>
		/// Shrinks the editor one pixel in width and height and keeps its origin: a 100 × 20 cell
		/// at (5, 5) gives a 99 × 19 editor at (5, 5).
		/// </summary>
		Rectangle IEditorBorderEnhancedSupport.GetEditorRectangle(Rectangle cellRect, object val, ref CfExecutedResult cfResult)
		{
			return new Rectangle(cellRect.X, cellRect.Y, cellRect.Width - 1, cellRect.Height - 1);
		}

		/// <summary>
		/// Casts the context to SpreadCellPainter, so callers must pass that type; the alignment
		/// resolved by the internal overload is discarded.
		/// </summary>
		Size IUniversalCellType.GetPreferredSize(IPaintingContext paintingContext, Size size, object value, ref CfExecutedResult cfResult)
		{
			var paintingContext2 = (global::SpreadCellPainter)paintingContext;
			GrapeCity.Spreadsheet.HorizontalAlignment textAlign;
			Size PreferredSize = GetPreferredSize(paintingContext2, size, ref cfResult, value, out textAlign);
			return PreferredSize;
		}

		/// <summary>
		/// A non-rich image returns its own size with General alignment; an empty or CellImage
		/// value returns zero width and one line of height. Otherwise the text goes through
		/// PrepareTextFormat and is measured, widened for the details icon and any icon set, and
		/// finally enlarged to cover a rich value's image. horzAlign receives the alignment used,
		/// with General resolved through GetTextAlign.
		/// </summary>
		internal virtual Size GetPreferredSize(global::SpreadCellPainter paintingContext, Size size, ref CfExecutedResult cfResult, object value, out GrapeCity.Spreadsheet.HorizontalAlignment horzAlign)
		{
			Size fsImageSize = Size.Empty;

			// if cell have picture, calculate its width and height.
			if (value != null)
			{
				bool isRichValue, imageDisposable;
				var img = ResolveImage(value, out isRichValue, out imageDisposable);

				if (img != null)
                {
					fsImageSize = img.Size;

					// The image is loaded only for its size, so an owned instance is disposed
					// straight away.
					if (imageDisposable)
					{
						img.Dispose();
					}

					if (!isRichValue)
                    {
						horzAlign = GrapeCity.Spreadsheet.HorizontalAlignment.General;
						return fsImageSize; 
                    }
				}
				else
				{
					// With DisplayZeros off, a value that converts to zero is measured as an empty
					// cell, giving one line of height.
					if (!paintingContext.DisplayZeros)
					{
						if (CalcHelper.TryConvertToNumber(value, out double d) && d == 0)
						{
							value = null;
						}
					}
				}
			}

			var g = paintingContext.WindowGraphics;

			// For a sheet with a sub-type, the owning worksheet supplies the workbook, styles and
			// indent used for measuring.
			var worksheet = paintingContext.SheetSubType == WorksheetSubType.None ? (GrapeCity.Spreadsheet.Worksheet)paintingContext.Worksheet : ((GrapeCity.Spreadsheet.Worksheet)paintingContext.Worksheet).Owner;

			var paintingData = WindowsGraphics.TextPaintingData.Empty;
			paintingData.ZoomFactor = paintingContext.ZoomFactorIncludeDpi;
			
			// A theme font is swapped for a concrete render font before any measuring.
			paintingData.Font = cfResult.Format.Font;
			var book = worksheet.Workbook;
			if (paintingData.Font.ThemeFont != ThemeFont.None)
				book.Theme.GetRenderFont(book, ref paintingData.Font);

			horzAlign = cfResult.Format.Alignment.HAlignment;
			if (value == null || value is GrapeCity.CalcEngine.CellImage)
			{
				var windowsFont = g.GetWindowsFont(paintingData.Font, 0, true);
				int lineHeight = g.GetPreferredRowHeight(windowsFont);
				g.Delete(windowsFont);
				return new Size(0, lineHeight);
			}

			var format = cfResult.Format.Alignment;

			var fr = PrepareTextFormat(paintingContext, worksheet, paintingContext.Row, paintingContext.Column, value, ref cfResult, false, false, ref paintingData, out var formatFlags, GetFormatOptions(book));

			// When formatting fails and the caller asked for an unbounded width, the requested
			// size is returned as is if its height is not negative, skipping text measurement.
			if (!fr.Success && size.Width >= Int32.MaxValue)
			{
				size.Width = Math.Abs(size.Width);
				if (size.Height >= 0)
				{
					return size;
				}
			}

			if (horzAlign == GrapeCity.Spreadsheet.HorizontalAlignment.General)
			{
				horzAlign = GetTextAlign(ref fr, formatFlags);
			}

			// Rotated text, other than rotation 255, gets the diagonal-line flag when the context
			// enables it and the border is displayable.
			if (paintingContext.EnableDiagonalLine && Math.Abs(format.TextRotation) > 0 && format.TextRotation != 0xff)
			{
				if (cfResult.Format.Border.IsDisplayable())
				{
					formatFlags |= _DiagonalLineFlag;
				}
			}

			// The flag below is set when the issue-resolver feature is on, the sheet is
			// unprotected, the text is unrotated and the value is a rich value passing
			// HasImageData; it then reserves a square as wide as one text line.
			bool hasNoIssueIndicator;
			if (book != null && (book.WorkbookSet.CalculationEngine.CalcFeatures & GrapeCity.CalcEngine.CalcFeatures.IssueResolver) != 0 && worksheet.ProtectionMode == ProtectionMode.None)
			{
				if (cfResult.Format.Alignment.TextRotation == 0)
				{
					var rv = value as IRichValue;
					if (rv != null)
					{
						hasNoIssueIndicator = HasImageData(rv);
					}
					else
					{
						hasNoIssueIndicator = false;
					}
				}
				else
				{
					hasNoIssueIndicator = false;
				}
			}
			else
			{
				hasNoIssueIndicator = false;
			}
			int numberFormatIndicatorWidth;
			if (hasNoIssueIndicator)
			{
				// The line height is taken at the zoomed font size, and the size is put back
				// afterwards so MeasureText receives the font unchanged.
				var fontSize = paintingData.Font.Size;
				if (paintingData.ZoomFactor != 1.0)
					paintingData.Font.Size = WindowsGraphics.ZoomFontSize(fontSize, paintingData.ZoomFactor);
				var windowsFont = g.GetWindowsFont(paintingData.Font, 0, true);
				numberFormatIndicatorWidth = windowsFont.GetLineHeight();
				g.Delete(windowsFont);
				if (paintingData.ZoomFactor != 1.0)
					paintingData.Font.Size = fontSize;
				// Casting to uint turns a negative height into a huge value, so a height of -1 or
				// int.MaxValue takes this branch and narrows the width left for text by the
				// indicator; a wrapped measurement with negative width is widened instead.
				if ((uint)size.Height >= Int32.MaxValue)
                {
					size.Width -= numberFormatIndicatorWidth;
				}
				else if (cfResult.Format.Alignment.WrapText && size.Width < 0)
                {
					size.Width += numberFormatIndicatorWidth;
                }
            }
			else
            {
				numberFormatIndicatorWidth = 0;
			}

			// When printing, the native graphics is put into GDI printing mode for the measure
			// call only.
			bool isStartMeasuring = paintingContext.IsPrinting;
			if (isStartMeasuring)
			{
				g.StartGdiPrinting();
			}

			var measureResult = g.MeasureText(book, ref fr, new GrapeCity.Drawing.SizeInt(size.Width, size.Height), ref paintingData, formatFlags);

			if (isStartMeasuring)
			{
				g.StopGdiPrinting();
			}

			if (hasNoIssueIndicator)
			{
				// The indicator adds its width and PaddingLeft and sets a minimum height: text 50
				// × 18 with line height 20 and PaddingLeft 3 gives 73 × 20.
				size = new Size(measureResult.Width + numberFormatIndicatorWidth + paintingData.PaddingLeft, Math.Max(measureResult.Height, numberFormatIndicatorWidth));
            }
            else
            {
				size = new Size(measureResult.Width, measureResult.Height);
			}
			// An icon-set rule re-measures around its icon using the device-context Graphics, or a
			// temporary screen Graphics that is disposed here when there is none.
			var iconSetCf = cfResult.IconSetRule as global::CfRuleAdapter2;
			if (iconSetCf != null)
            {
				var g2d = (System.Drawing.Graphics)((GrapeCity.Spreadsheet.Win.SpreadWindowGraphics)g).DeviceContext;
				var graphics = g2d ?? System.Drawing.Graphics.FromHwnd(IntPtr.Zero);
				var rule = iconSetCf.Rule as IconSetConditionalFormattingRule;
				size = rule.MeasureIconSetWithFont(graphics, size, ref paintingData.Font, value, (float)paintingData.ZoomFactor, rule.ShowConditionalFormatOnly, ref cfResult);
				if (g2d == null) graphics.Dispose();
			}
			if (paintingData.ZoomFactor != 1.0)
			{
				// Only printing scales the image size by the zoom; otherwise the image keeps its
				// pixel size.
				if (isStartMeasuring && !fsImageSize.IsEmpty)
				{
					fsImageSize = new Size((int)Math.Round(fsImageSize.Width * paintingData.ZoomFactor, MidpointRounding.AwayFromZero), (int)Math.Round(fsImageSize.Height * paintingData.ZoomFactor, MidpointRounding.AwayFromZero));
				}
			}

			if (fsImageSize.IsEmpty)
            {
				return size;
            }
            else
            {
				// The result covers both image and text: a 64 × 32 image with 90 × 20 text gives
				// 90 × 32.
				return new Size(Math.Max(fsImageSize.Width, size.Width), Math.Max(fsImageSize.Height, size.Height));
			}
		}

		/// <summary>
		/// An explicit ShowDetailsIcon setting decides; when it is unset, only an IMedia value
		/// whose Data stream is non-null counts.
		/// </summary>
		internal static bool HasImageData(IRichValue richValue)
		{
			var b = richValue.ShowDetailsIcon;
			if (b.HasValue)
			{
				return b.Value;
			}
			bool hasData = richValue is IMedia rp && rp.Data != null;
			return hasData;
		}

		/// <summary>
		/// Draws the details icon at the left of bounds and, when an image was drawn, narrows
		/// bounds by imageWidth and moves it right, so text painted afterwards starts past the
		/// icon. An explicit ShowDetailsIcon of false draws nothing. Media data is decoded from the
		/// start of a seekable stream, and grayscale output uses image attributes when
		/// zoomDpiSupport is set and a converted copy otherwise.
		/// </summary>
		internal static void DrawDetailsIcon(Graphics graphics, IRichValue value, bool grayscale, bool zoomDpiSupport, ref Rectangle bounds, int imageWidth, GrapeCity.Spreadsheet.VerticalAlignment valign)
        {
			var show = value.ShowDetailsIcon;
			if (show.HasValue && !show.Value)
			{
				return;
			}

			var imageBounds = UniversalCellType.GetIconRectangle(imageWidth, valign, bounds);
			Icon icon;
			Image image;
			Stream stream = (value as IMedia)?.Data;
			if (stream is null)
			{
				image = null;
				if (show.HasValue)
				{
					icon = FormulaTextBox.FormatCellsText;
					if (imageBounds.Width != icon.Width)
					{
						image = FarPoint.Win.DPISupporting.DPIUtils.GetIcon(typeof(RalraNo).Assembly, "FarPoint.Win.Spread.SpreadResources.DefinedName.ico", imageBounds.Width).ToBitmap();
					}
				}
				else
					icon = null;
            }
			else
            {
				icon = null;
				if (stream.CanSeek)
				{
					stream.Seek(0, SeekOrigin.Begin);
				}
				image = Image.FromStream(stream, true, false);
			}
			if (image != null)
			{
				if (grayscale)
				{
					if (zoomDpiSupport)
					{
						var attributes = global::GraphicsDrawingContext.CreateGrayscaleAttributes();
						graphics.DrawImage(image, imageBounds, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
					}
					else
					{
						var gray_image = global::GraphicsDrawingContext.ToGrayscaleImage(image);
						graphics.DrawImage(gray_image, imageBounds);
					}
				}
				else
				{
					graphics.DrawImage(image, imageBounds);
				}
				image.Dispose();
				bounds.Width -= imageWidth;
				if (bounds.Width <= 0)
				{
					return;
				}
				bounds.X += imageWidth;
			}
		}

		/// <summary>
		/// The icon is a square of width - 2 pixels, inset one pixel from the left and from the
		/// chosen top: width 20 in a Center rect at top 10 and height 40 gives top 10 + 10 = 20 and
		/// an 18 × 18 square at (x + 1, 21). Anything but Top or Center aligns to the bottom.
		/// </summary>
		internal static Rectangle GetIconRectangle(int width, GrapeCity.Spreadsheet.VerticalAlignment valign, Rectangle rect)
		{
			int top;
			switch (valign)
			{
				case GrapeCity.Spreadsheet.VerticalAlignment.Top:
					top = rect.Top;
					break;
				case GrapeCity.Spreadsheet.VerticalAlignment.Center:
					top = rect.Top + (rect.Height - width) / 2;
					break;
				default:
					top = rect.Bottom - width;
					break;
			}
			int imageSize = width - 2;
			return new Rectangle(rect.X + 1, top + 1, imageSize, imageSize);
		}

		/// <summary>
		/// A details icon is shown only with the issue-resolver feature on, an unrotated alignment,
		/// a rich value passing HasImageData, and either hasIssueResolver or an unprotected sheet;
		/// a null workbook gives false.
		/// </summary>
		internal static bool HasRichImage(object value, ref GrapeCity.Spreadsheet.StyleFormat style, GrapeCity.Spreadsheet.Worksheet worksheet, bool hasIssueResolver)
		{
			var book = worksheet.Workbook;
			if (book != null && (book.WorkbookSet.CalculationEngine.CalcFeatures & GrapeCity.CalcEngine.CalcFeatures.IssueResolver) != 0)
			{
				if (hasIssueResolver || worksheet.ProtectionMode == ProtectionMode.None)
				{
					if (style.Alignment.TextRotation == 0)
					{
						if (value is IRichValue rv)
						{
							return UniversalCellType.HasImageData(rv);
						}
					}
				}
            }
			return false;
		}

		/// <summary>
		/// Reads the member named by the first CellImageAttribute on the value's type, inherited
		/// ones included, as a field or property of any visibility, then resolves it with
		/// ResolveImage. Returns false with a null image when the attribute, member or member value
		/// is missing or no image can be made.
		/// </summary>
		private static bool GetCellImage(
			object value, Type type, out Image image, out bool imageDisposable)
		{
			var ca = type.GetCustomAttributes(typeof(CellImageAttribute), true);
			if (ca.Length != 0)
			{
				var imageAttribute = (CellImageAttribute)ca[0];
				var member = imageAttribute.Member;
				if (!String.IsNullOrEmpty(member))
				{
					object val = null;
					if (imageAttribute.IsField)
					{
						FieldInfo field = type.GetField(member, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetField);
						if (field != null)
						{
							val = field.GetValue(value);
						}
					}
					else
					{
						var property = type.GetProperty(member, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetProperty);
						if (property != null)
						{
							val = property.GetValue(value);
						}
					}
					if (val != null)
					{
						image = ResolveImage(val, out bool _, out imageDisposable);
						return image != null;
					}
				}
			}
			image = null;
			imageDisposable = false;
			return false;
		}

		/// <summary>
		/// Rich values are unwrapped in a loop through object and reference values until a non-rich
		/// value or a loadable object appears; other rich primitive types give null. An Image is
		/// returned as is and not owned; byte arrays, streams and media data are decoded and owned,
		/// so the caller disposes when imageDisposable is true. Strings and TimeSpans give null,
		/// and other object-coded types are searched for a CellImageAttribute, which sets
		/// isRichValue.
		/// </summary>
		internal static Image ResolveImage(
			object value, out bool isRichValue, out bool imageDisposable)
        {
			isRichValue = false;
			Stream stream;
            while (true)
            {
				var rv = value as IRichValue;
				if (rv == null)
				{
					break;
				}
				var primitive = (IReadonlyPrimitiveValue)rv;
				switch (primitive.ValueType)
				{
					case PrimitiveValueType.Object:
						{
							value = primitive.GetObject(null, true);
							var image = GetImage(value, out imageDisposable);
							if (image != null)
							{
								return image;
							}
							continue;
						}

					case PrimitiveValueType.Reference:
						value = primitive.GetObject(null, true);
						continue;

					default:
						imageDisposable = false;
						return null;
				}
            }

			var directImage = value as Image;
			if (directImage != null)
			{
				imageDisposable = false;
				return directImage;
			}

			var bytes = value as byte[];
			if (bytes != null)
			{
				stream = new MemoryStream(bytes);
			}
			else
			{
				stream = value as Stream;
				if (stream == null)
				{
					var media = value as IMedia;
					if (media != null)
					{
						// Media wrapped in SpreadView.RichValueWrapper is not decoded here and
						// gives null.
						if (media is SpreadView.RichValueWrapper)
						{
							imageDisposable = false;
							return null;
						}
						stream = media.Data;
						if (stream == null)
						{
							imageDisposable = false;
							return null;
						}
						// Media streams are rewound so decoding starts at the first byte.
						if (stream.CanSeek)
						{
							stream.Seek(0, SeekOrigin.Begin);
						}
					}
					else if (value is string || value is TimeSpan)
					{
						imageDisposable = false;
						return null;
					}
					else
					{
						var type = value.GetType();
						if (Type.GetTypeCode(type) == TypeCode.Object && GetCellImage(value, type, out Image image2, out imageDisposable))
						{
							isRichValue = true;
							return image2;
						}
						imageDisposable = false;
						return null;
					}
				}
			}

			// A decoding failure is caught and reported as null with nothing to dispose; the
			// ownership flag is set before the call so a successful result is marked owned.
			try
            {
				imageDisposable = true;
				return Image.FromStream(stream, true, false);
            }
			catch
			{
				imageDisposable = false;
				return null;
			}
		}

		/// <summary>
		/// Mirrors the tail of ResolveImage, except that a string is treated as a file path and
		/// loaded from disk; a file that cannot be loaded, or any other type, yields null.
		/// </summary>
		private static Image GetImage(object value, out bool imageDisposable)
		{
			Stream stream;

			var bytes = value as byte[];
			if (bytes != null)
			{
				stream = new MemoryStream(bytes);
			}
			else
			{
				stream = value as Stream;
				if (stream == null)
				{
					var fname = value as string;
					if (fname != null)
					{
						try
						{
							imageDisposable = true;
							return System.Drawing.Image.FromFile(fname, true);
						}
						catch { }
					}
					imageDisposable = false;
					return null;
				}
			}

			try
			{
				imageDisposable = true;
				return Image.FromStream(stream, true, false);
			}
			catch
            {
				imageDisposable = false;
				return null;
            }
		}

		/// <summary>
		/// Paints the cell content.
		/// </summary>
		public void PaintContent(IPaintingContext context, Rectangle r, object value, ref CfExecutedResult cfResult)
		{
			// Casts the context to SpreadCellPainter, so callers must pass that type; the returned
			// rectangle is discarded.
			PaintContent((global::SpreadCellPainter)context, ref r, value, ref cfResult);
		}

		/// <summary>
		/// Paints an optional pre-paint decoration, any image, then the formatted text, and returns
		/// the adjusted bounds or, when text padding was in effect, the rectangle the text was
		/// drawn in. A decorator result with StopPainting ends painting at once; otherwise its
		/// bounds replace the cell bounds.
		/// </summary>
		internal virtual Rectangle PaintContent(global::SpreadCellPainter paintingContext, ref Rectangle bounds, object value, ref CfExecutedResult cfResult)
		{
			float zoomFactor = paintingContext.ZoomFactorIncludeDpi;
			ExtraRendererSettings extra = paintingContext.RendererSettings;
			if (extra != null && extra.PrePaintTextDecorator != null)
			{
				Graphics graphics = paintingContext.Graphics;
				IPrePaintTextConditionalFormattingRule decorator = extra.PrePaintTextDecorator;
				PrePaintTextResult result;
				var conditionalRenderer = decorator as FarPoint.Win.Spread.IPrePaintConditionalRule;
				if (conditionalRenderer != null)
				{
					result = conditionalRenderer.PaintCell(graphics, bounds, paintingContext.CellAppearance, value, paintingContext.IsSelected, paintingContext.IsLocked, zoomFactor, extra.ExecutedResult);
				}
				else
				{
					result = decorator.PaintCell(graphics, bounds, paintingContext.CellAppearance, value, paintingContext.IsSelected, paintingContext.IsLocked, zoomFactor);
				}
				if (result.StopPainting)
				{
					return bounds;
				}
				bounds = result.Bounds;
			}

			// A horizontal scale on the appearance divides the zoom used for text, so zoom 1.5
			// with ScaleDimensionX 2 draws at 0.75.
			if (paintingContext.CellAppearance != null && paintingContext.CellAppearance.ScaleDimensionX != 1f)
			{
				zoomFactor /= paintingContext.CellAppearance.ScaleDimensionX;
			}

			if (value != null)
			{
				bool isRichValue, imageDisposable;
				var image = ResolveImage(value, out isRichValue, out imageDisposable);
				if (image != null)
				{
					float imageWidth = image.Width;
					float imageHeight = image.Height;
					// The image keeps its aspect ratio: for 100 × 50 bounds and a 200 × 200 image
					// the height limits it to 50 × 50 at the top-left; for 100 × 200 bounds the
					// width limits it to 100 × 100 placed at the bottom.
					float imageRatio = imageHeight / imageWidth;
					float boundsRatio = (float)bounds.Height / (float)bounds.Width;
					Rectangle imageBounds;
					if (boundsRatio < imageRatio)
					{
						int width = (int)Math.Round((double)(bounds.Height / imageRatio));
						imageBounds = new Rectangle(bounds.Left, bounds.Top, width, bounds.Height);
					}
					else
					{
						int height = (int)Math.Round((double)(bounds.Width * imageRatio));
						imageBounds = new Rectangle(bounds.Left, bounds.Top + bounds.Height - height, bounds.Width, height);
					}
					// A clipped context draws no image, and a non-rich image is the whole content,
					// so text painting stops here.
					if (!paintingContext.IsClipped)
					{
						DrawImage(paintingContext, image, imageBounds, imageDisposable);
					}
					if (!isRichValue)
					{
						return bounds;
					}
				}

				// With DisplayZeros off, any value that converts to zero paints nothing.
				if (!paintingContext.DisplayZeros && CalcHelper.TryConvertToNumber(value, out double number) && number == 0d)
				{
					return bounds;
				}

				WindowsGraphics nativeGraphics = paintingContext.WindowGraphics;
				var worksheet = (GrapeCity.Spreadsheet.Worksheet)paintingContext.Worksheet;
				var book = worksheet.Workbook;
				var paintingData = WindowsGraphics.TextPaintingData.Empty;
				paintingData.Font = cfResult.Format.Font;
				paintingData.OverrideFont = cfResult.OverrideFont;
				paintingData.ZoomFactor = zoomFactor;
				if (paintingData.Font.ThemeFont != ThemeFont.None)
				{
					book.Theme.GetRenderFont(book, ref paintingData.Font);
				}
				var alignment = cfResult.Format.Alignment;
				int row = paintingContext.Row;
				int column = paintingContext.Column;
				TextFormatFlags textFormatFlags;
				// Formatting runs with editing set and the context's right-to-left setting,
				// filling paintingData and the flags used below.
				var formatResult = PrepareTextFormat(paintingContext, worksheet, paintingContext.Row, paintingContext.Column, value, ref cfResult, paintingContext.RightToLeft, true, ref paintingData, out textFormatFlags, GetFormatOptions(book));
				// Derived types may request skip-decoration; the base ShouldSkipDecoration returns
				// false.
				if (ShouldSkipDecoration(paintingContext, paintingContext.Row, paintingContext.Column, ref cfResult))
				{
					if (paintingContext.MergeLayout != null)
					{
						global::CellSpanInfo span = paintingContext.MergeLayout.GetSpan(row, column);
						// In a merged span whose mode is 2, centre and right alignment are removed
						// before decoration is skipped.
						if (span != null && span.Mode == 2)
						{
							textFormatFlags &= ~_CenterFlag;
							textFormatFlags &= ~_RightFlag;
						}
					}
					textFormatFlags |= _SkipDecorationFlag;
				}

				// Text padding is applied by shifting bounds for rotated, or wrapped non-left,
				// alignments and is then cleared from paintingData; hasTextPadding keeps whether
				// any was present.
				bool hasTextPadding = paintingData.TextPadding != 0;
				if (paintingData.TextPadding != 0 && NeedsTextOffset(alignment))
				{
					bounds.X += paintingData.TextPadding;
					bounds.Width -= paintingData.TextPadding;
					paintingData.TextPadding = 0;
				}

				bool success = formatResult.Success;
				// Equivalent to !success || !IsEmptyText(): only a successful empty result is left
				// undrawn.
				bool drawText = success && !formatResult.IsEmptyText() || !success;
				if (drawText)
				{
					if (paintingContext.EnableDiagonalLine && Math.Abs(alignment.TextRotation) > 0 && alignment.TextRotation != 255)
					{
						if (cfResult.Format.Border.IsDisplayable())
						{
							textFormatFlags |= _DiagonalLineFlag;
							paintingData.BorderSize = 3;
						}
					}
					// Selection colours win over locked colours, and both reach the text through
					// OverrideFont rather than the cell font.
					if (paintingContext.IsSelected && paintingContext.SelectionFont != null)
					{
						paintingData.OverrideFont = GrapeCity.Spreadsheet.Win.SCStyleExtensions.ToSCFont(paintingContext.SelectionFont, paintingData.Font.Color);
					}
					if (paintingContext.IsSelected && !paintingContext.SelectionForeColor.IsEmpty)
					{
						paintingData.OverrideFont.Color = GrapeCity.Spreadsheet.Win.SCStyleExtensions.ToColorData(paintingContext.SelectionForeColor);
					}
					else if (paintingContext.IsLocked && !paintingContext.LockForeColor.IsEmpty)
					{
						paintingData.OverrideFont.Color = GrapeCity.Spreadsheet.Win.SCStyleExtensions.ToColorData(paintingContext.LockForeColor);
					}
					paintingData.IsGrayscale = paintingContext.IsGrayscale;
					// For a cell the context marks hidden, on screen and not grayscale, the active
					// cell's text is replaced by a formula-highlighted result built from the
					// unformatted text.
					if (!paintingData.IsGrayscale && paintingContext.IsHidden && !paintingContext.IsPrinting)
					{
						int activeRow, activeColumn;
						worksheet.View.GetActiveCell(out activeRow, out activeColumn);
						if (row == activeRow)
						{
							int currentColumn = paintingContext.Column;
							if (currentColumn == activeColumn)
							{
								var highlighted = UIHelper.HighlightFormula(worksheet, formatResult.UnformattedText, row, currentColumn);
								formatResult = GrapeCity.Spreadsheet.FormatResult.Create(highlighted);
							}
						}
					}
				}

				// The details icon is drawn before the text and moves bounds right past itself;
				// when PaddingLeft already uses up the width, nothing more is painted.
				if (HasRichImage(value, ref cfResult.Format, worksheet, true))
				{
					if (bounds.Width <= paintingData.PaddingLeft)
					{
						return bounds;
					}
					bounds.X += paintingData.PaddingLeft;
					bounds.Width -= paintingData.PaddingLeft;
					if (!paintingContext.IsClipped)
					{
						// The icon is one text line of the zoomed font tall, using the override
						// font when a selection font is set.
						GrapeCity.Spreadsheet.Font iconFont = paintingContext.SelectionFont != null ? paintingData.OverrideFont : paintingData.Font;
						if (zoomFactor != 1f)
						{
							iconFont.Size = WindowsGraphics.ZoomFontSize(iconFont.Size, (double)zoomFactor);
						}
						var windowsFont = nativeGraphics.GetWindowsFont(iconFont, 0, true);
						DrawDetailsIcon(paintingContext.Graphics, (IRichValue)value, paintingContext.IsGrayscale, !paintingContext.IsPrinting, ref bounds, windowsFont.GetLineHeight(), alignment.VAlignment);
						nativeGraphics.Delete(windowsFont);
					}
				}

				if (drawText)
				{
					var rect = new GrapeCity.Drawing.Rect(bounds.Left, bounds.Top, bounds.Right, bounds.Bottom);
					// Printing brackets the draw in GDI printing mode; a clipped context adds
					// _CalcOnlyFlag to the flags.
					if (paintingContext.IsPrinting)
					{
						nativeGraphics.StartGdiPrinting();
						nativeGraphics.DrawText(book, ref formatResult, ref rect, ref paintingData, textFormatFlags);
						nativeGraphics.StopGdiPrinting();
					}
					else
					{
						nativeGraphics.DrawText(book, ref formatResult, ref rect, ref paintingData, paintingContext.IsClipped ? textFormatFlags | _CalcOnlyFlag : textFormatFlags);
					}
					if (hasTextPadding)
					{
						return new Rectangle(rect.X, rect.Y, rect.Width, rect.Height);
					}
				}
			}
			return bounds;
		}

		internal virtual bool ShouldSkipDecoration(global::SpreadCellPainter paintingContext, int row, int column, ref CfExecutedResult cfResult)
		{
			return false;
		}

		/// <summary>
		/// True for any rotation, and for wrapped text aligned other than Left or Distributed;
		/// &amp;&amp; binds tighter than ||, so unrotated unwrapped text never needs the offset.
		/// </summary>
		internal bool NeedsTextOffset(GrapeCity.Spreadsheet.Alignment alignment)
		{
			int rotation = alignment.TextRotation;
			return rotation != 0 || alignment.WrapText && alignment.HAlignment != GrapeCity.Spreadsheet.HorizontalAlignment.Left && alignment.HAlignment != GrapeCity.Spreadsheet.HorizontalAlignment.Distributed;
		}

		/// <summary>
		/// Formats with the General number format and the current culture without a workbook;
		/// images and failed formats give an empty string, otherwise the unformatted text.
		/// </summary>
		string IFormatter.Format(object obj)
		{
			if (obj is Image)
			{
				return "";
			}
			GrapeCity.Spreadsheet.FormatResult result;
			GrapeCity.Spreadsheet.NumberFormat numberFormat = GrapeCity.Spreadsheet.NumberFormat.General;
			result = numberFormat.GetFormatter((IWorkbook)null, CultureInfo.CurrentCulture).Format(obj, FormatOptions.None);
			if (!result.Success)
			{
				return "";
			}
			return result.UnformattedText;
		}

		object IFormatter.Parse(string str)
		{
			int formatHint;
			return ParseEditText(str, null, out formatHint);
		}

		/// <summary>
		/// Returns the parsed value when UIHelper recognises the text, or the original string when
		/// it does not; IFormatter.Parse passes a null worksheet.
		/// </summary>
		internal object ParseEditText(string text, GrapeCity.Spreadsheet.Worksheet worksheet, out int formatHint)
		{
			IPrimitiveValue primitiveValue;
			Expression expression;
			if (UIHelper.ParseInput(worksheet, text, null, 0, 0, out primitiveValue, out expression, out formatHint, _EditParseInputMode))
			{
				return GrapeCity.CalcEngine.Extensions.GetValue(primitiveValue, null, false);
			}
			return text;
		}

		/// <summary>
		/// Paints the cell.
		/// </summary>
		public void PaintCell(FarPoint.PDF.PdfGraphics g, RectangleF r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
		{
			// Hands a single PDF paint to columnPDFWorkbook and clears it, so a call with the
			// field null paints nothing.
			if (columnPDFWorkbook != null)
			{
				columnPDFWorkbook.PaintCell(g, r, appearance, value, isSelected, isLocked, zoomFactor);
				columnPDFWorkbook = null;
			}
		}

		bool IUniversalCellType.SupportDisplayFormulas
		{
			get { return true; }
		}

		/// <summary>
		/// Paints the background.
		/// </summary>
		public void PaintBackground(IPaintingContext paintingContext, Rectangle rect, GraphicsPath path, object value, ref CfExecutedResult cfResult)
		{
			// One brush is chosen by precedence: selection back colour, locked back colour, then
			// the conditional-format fill in colour or grayscale. A fill with no brush that
			// differs from the Normal style's fill uses the window colour. The path is filled when
			// given, else the rectangle, and only brushes created here are disposed. A rich
			// value's image found through CellImageAttribute is then drawn over the whole
			// rectangle.
			var sheet = (GrapeCity.Spreadsheet.Worksheet)paintingContext.Worksheet;
			var workbook = sheet.Workbook;
			// With a path, its rounded-up bounds feed the brush and hatch origin while the path
			// itself is filled.
			var rectBounds = path != null ? Rectangle.Ceiling(path.GetBounds()) : rect;
			Brush brush;
			bool brushDisposable;

			if (paintingContext.IsSelected && !paintingContext.SelectionBackColor.IsEmpty)
			{
				brush = new SolidBrush(paintingContext.SelectionBackColor);
				brushDisposable = true;
			}
			else if (paintingContext.IsLocked && !paintingContext.LockBackColor.IsEmpty)
			{
				brush = new SolidBrush(paintingContext.LockBackColor);
				brushDisposable = true;
			}
			else
			{
				var fill = cfResult.Format.Fill;

				brush = paintingContext.IsGrayscale
					? fill.ToGdiGrayscaleBrush(workbook, ref rectBounds, out brushDisposable)
					: fill.ToGdiBrush(workbook, ref rectBounds, out brushDisposable);

				if (brush == null && !workbook.Styles.IsSameAsNormalFill(ref fill))
				{
					brush = SystemBrushes.Window;
					brushDisposable = false;
				}
			}

			if (brush != null)
			{
				var gdi = paintingContext.Graphics;

                if (path != null)
                {
					if (brush is HatchBrush)
					{
						// Same hatch alignment as FillBrushRect, taken from the path or rectangle
						// bounds.
						gdi.RenderingOrigin = new Point(rectBounds.Left & 7, rectBounds.Top & 7);
						gdi.FillPath(brush, path);
						gdi.RenderingOrigin = Point.Empty;
					}
					else
					{
						gdi.FillPath(brush, path);
					}
				}
                else if (brush is HatchBrush)
				{
					gdi.RenderingOrigin = new Point(rectBounds.Left & 7, rectBounds.Top & 7);
					gdi.FillRectangle(brush, rect);
					gdi.RenderingOrigin = Point.Empty;
				}
				else
                {
					gdi.FillRectangle(brush, rect);
                }
				if (brushDisposable)
                {
					brush.Dispose();
                }
			}

            if (value is IRichValue rv)
            {
				// The image member is read by reflection first; failing that, a value that is an
				// ICustomAttributeProvider is asked for the attribute and its field is read
				// through TryGetFieldValue.
				if (GetCellImage(value, value.GetType(), out Image image, out bool imageDisposable))
				{
					DrawImage(paintingContext, image, rect, imageDisposable);
				}
                else if (value is System.Reflection.ICustomAttributeProvider p)
                {
					var ca = p.GetCustomAttributes(typeof(CellImageAttribute), true);
					if (ca.Length != 0)
					{
						var attribute = (CellImageAttribute)ca[0];
						if (rv.TryGetFieldValue(attribute.Member, out object imageData))
						{
							image = GetImage(imageData, out imageDisposable);
                            if (image != null)
                            {
								DrawImage(paintingContext, image, rect, imageDisposable);
							}
						}
					}
				}
            }
		}

		/// <summary>
		/// A grayscale context draws a grayscale copy; the copy is always owned and disposed, and
		/// the original is disposed right away only when the caller passed ownership.
		/// </summary>
		private void DrawImage(IPaintingContext paintingContext, Image image, Rectangle rect, bool imageDisposable)
        {
			if (paintingContext.IsGrayscale)
            {
				var img = global::GraphicsDrawingContext.ToGrayscaleImage(image);
				if (imageDisposable)
                {
					image.Dispose();
				}
                else
                {
					imageDisposable = true;
				}
				image = img;
			}

			paintingContext.Graphics.DrawImage(image, rect);

			if (imageDisposable)
			{
				image.Dispose();
			}
		}

		/// <summary>
		/// Orientation stays at its default and unrotated; setters are ignored.
		/// </summary>
		TextOrientation ITextOrientationSupport.TextOrientation
		{
			get { return default(TextOrientation); }
			set { }
		}

		double ITextOrientationSupport.TextRotationAngle
		{
			get { return 0; }
			set { }
		}

		void ITextOrientationSupport2.PaintBackground(Graphics g, GraphicsPath path, Appearance appearance, object value, bool selected, bool locked, float zoomFactor)
        {

        }
		void IEnhancedRenderer.PaintCell(Graphics g, Rectangle r, Appearance appearance, object value, bool selected, bool locked, float zoomFactor, ExtraRendererSettings extra)
		{

		}
		Size IEnhancedRenderer.GetPreferredSize(Graphics graphics, Size size, Appearance appearance, object value, float zoomFactor, ExtraRendererSettings extra)
        {
			return size;
        }
		/// <summary>
		/// Rounds the float clip rectangle to integers for the shared pre-paint helper and writes
		/// the possibly changed rectangle back.
		/// </summary>
		bool ITextOrientationSupport2.PaintEnhancedConditionalFormat(Graphics g, Rectangle r, Appearance appearance, object value, bool selected, bool locked, float zoomFactor, ExtraRendererSettings extra, ref RectangleF clipRect, bool isDraw)
        {
			var clipRectInt = Rectangle.Round(clipRect);
			var result = BaseCellType.TryPaintPrePaintRule(g, r, appearance, value, selected, locked, zoomFactor, extra, ref clipRectInt, isDraw);
			clipRect = clipRectInt;
			return result;
        }
		void ITextOrientationSupport2.PaintText(Graphics g, Rectangle r, Appearance appearance, object value, bool selected, bool locked, float zoomFactor, ExtraRendererSettings extra, bool calcOnly, int measureOnlyWidth)
        {

        }

		/// <summary>
		/// Hit-tests the mouse position in the view cell rc and returns the rich value when its
		/// details icon is hit, a hyperlink tuple when the link is hit, or null. The tuple carries
		/// the model cell, the link, the value, the cell area and the mouse point, and is read back
		/// by ProcessReservedObject, GetTooltip, GetReservedCursor and IsHoldToSkipAction.
		/// </summary>
		public object GetReservedObject(MouseEventArgs e, Keys modifiedKeys, Rectangle rc, SheetView sheetView, int row, int column, object value)
		{
			// Any held modifier key, edit mode, or a shape being edited disables
			// hyperlink and icon hit-testing.
			if (modifiedKeys != 0) return null;

			var spread = sheetView.RalraNo;

			if (spread.EditMode)
				return null;

			if (spread.AnnotationHandler.IsEditing)
				return null;

			var pos = e.Location;
			var x = pos.X;
			var y = pos.Y;

			// View indexes are turned into model indexes before styles, hyperlinks and formulas
			// are looked up.
			row = sheetView.GetModelRowFromViewRow(row);
			column = sheetView.GetModelColumnFromViewColumn(column);

			var totalZoomFactor = sheetView.ZoomFactor;

			GrapeCity.Spreadsheet.Worksheet sourceWorksheet = sheetView.Worksheet;
			GrapeCity.Spreadsheet.Workbook workbook = sourceWorksheet.Workbook;

			//Get cellRenderStyle.
			GrapeCity.Spreadsheet.Styles styles = workbook.Styles;
			CfExecutedResult cfResult;
			// Normalize runs only when a render style was found.
			if (styles.GetRenderStyle(sourceWorksheet, row, column, default(CellRenderOptions), out cfResult))
			{
				styles.Normalize(ref cfResult);
			}

			ref var format = ref cfResult.Format;

			var displayFormulas = value != null && sourceWorksheet.View.DisplayFormulas;
			// The value may be replaced by formula text when formulas are displayed, so the hit
			// test matches what is drawn.
			spread.ActiveView.TryGetFormulaDisplay(sheetView, row, column, displayFormulas, ref format, ref value);

            // The icon-set icon never counts as a hit and the remaining area starts after it; a
            // cell no wider than the icon has no hit area.
            if (cfResult.IconSetRule != null)
            {
				// Exclude the icon area of the icon set.
				var font = format.Font;
				var iconSize = IconSetConditionalFormattingRule.MeasureIcon(null, (System.Drawing.Font)font.ToGdiFont(workbook, UniversalCellType.FontCreatorCache.FontCreator ?? (UniversalCellType.FontCreatorCache.FontCreator = GrapeCity.Spreadsheet.Win.FontExtension.FontCreator), totalZoomFactor, 0), 1f);
				if (rc.Width <= iconSize.Width)
				{
					return null;
				}
				rc.X += iconSize.Width;
				if (x < rc.X)
				{
					return null;
				}
				rc.Width -= iconSize.Width;
			}
			if (sourceWorksheet.WorkbookSet.CalculationEngine.CalcFeatures.HasFlag(GrapeCity.CalcEngine.CalcFeatures.IssueResolver))
            {
				if (value is IRichValue rv && HasImageData(rv))
				{
					var alignment = format.Alignment;
					if (alignment.TextRotation == 0)
					{
						var font = format.Font;
						if (totalZoomFactor != 1.0)
							font.Size = WindowsGraphics.ZoomFontSize(font.Size, totalZoomFactor);

						var g = WindowsGraphics.GetMeasuringGraphics(workbook);
						if (font.ThemeFont != ThemeFont.None)
							workbook.Theme.GetRenderFont(workbook, ref font);
						var winFont = g.GetWindowsFont(font, 0, true);
						var lineHeight = winFont.GetLineHeight();
						g.Delete(winFont);
						g.Dispose();

						// The details icon is a square one line high at the left edge, its top
						// following the vertical alignment: a Center cell 40 high with a 20-pixel
						// line accepts y from top + 10 up to, not including, top + 30.
						if (x - rc.X < lineHeight)
						{
							int imgTop;
							switch (alignment.VAlignment)
							{
								case GrapeCity.Spreadsheet.VerticalAlignment.Top:
									imgTop = rc.Top;
									if (y - imgTop < lineHeight)
									{
										return rv;
									}
									break;
								case GrapeCity.Spreadsheet.VerticalAlignment.Center:
									imgTop = rc.Top + (rc.Height - lineHeight) / 2;
									if ((y >= imgTop && y < imgTop + lineHeight))
									{
										return rv;
									}
									break;
								default:
									imgTop = rc.Bottom - lineHeight;
									if (y >= imgTop)
									{
										return rv;
									}
									break;
							}
						}
					}
				}
			}
			// When IsReady returns true no hyperlink is tested.
			if (spread.IsReady())
			{
				return null;
			}
			// Without a stored hyperlink, a formula whose address UIHelper can extract becomes a
			// link of type _AllHyperlinkTypes; a leading # puts the rest into SubAddress instead
			// of Address.
			var hyperlink = sourceWorksheet.GetHyperlink(row, column);
			if (hyperlink == null)
            {
				var formula = sourceWorksheet.GetExpression2(row, column, out _);
				if (formula != null)
				{
					var address = UIHelper.GetAddress(sourceWorksheet, row, column, formula);
					if (address != null)
					{
						hyperlink = new GrapeCity.Spreadsheet.Hyperlink(_AllHyperlinkTypes);
						if (address.StartsWith("#"))
						{
							hyperlink.SubAddress = address.Substring(1);
						}
						else
						{
							hyperlink.Address = address;
						}
					}
				}
			}
			if (hyperlink != null)
			{
				var key = new Tuple<WorksheetReference, GrapeCity.Spreadsheet.Hyperlink, object, Rectangle, Point>(new WorksheetReference(sourceWorksheet, row, column), hyperlink, value, rc, new Point(x, y));
                // Data bars, icon sets and LocalImage values make the whole cell the link;
                // otherwise the link is hit only over the measured text.
                if (cfResult.DatabarRule != null || cfResult.IconSetRule != null)
                {
					return key;
				}
                if (value is LocalImage)
                {
					return key;
                }
				// The font is scaled by the sheet zoom before measuring;
				// GetReservedMouseHyperlinkAction divides the measured size back by the zoom.
				if (totalZoomFactor != 1.0)
				{
					cfResult.Format.ScaleFont(totalZoomFactor);
				}

                if (GetReservedMouseHyperlinkAction(key, ref cfResult, out var spreadView) == 1)
                {
					return key;
                }
			}

			return null;
		}

		/// <summary>
		/// Resolves a hit key to what the action uses: a rich value is returned itself, a hyperlink
		/// tuple gives its Hyperlink, anything else null.
		/// </summary>
		public object ProcessReservedObject(object o)
		{
			var rv = o as IRichValue;
			if (rv != null)
			{
				return rv;
			}
			else
			{
                if (o is Tuple<WorksheetReference, GrapeCity.Spreadsheet.Hyperlink, object, Rectangle, Point> tuple)
                {
					return tuple.Item2;
                }
			}
			return null;
		}

		/// <summary>
		/// Only hyperlink hits are reported as hold-to-skip; rich-value icon hits are not.
		/// </summary>
		public bool IsHoldToSkipAction(object o)
		{
			return o is Tuple<WorksheetReference, GrapeCity.Spreadsheet.Hyperlink, object, Rectangle, Point>;
		}

		/// <summary>
		/// Uses the link's ScreenTip when set, else its address, else its sub-address with any
		/// leading # removed. A sub-address is shown only if UIHelper resolves it to a sheet, and
		/// links not of type _AllHyperlinkTypes get the workbook's full name prefixed. Address and
		/// sub-address text is placed into the Hyperlink.ClickOnceToFollow resource string.
		/// </summary>
		public string GetTooltip(object o)
		{
			var tuple = o as Tuple<WorksheetReference, GrapeCity.Spreadsheet.Hyperlink, object, Rectangle, Point>;
			if (tuple != null)
			{
				var str = tuple.Item2.ScreenTip;
				if (string.IsNullOrEmpty(str))
				{
					var hLink = tuple.Item2;
					var s = hLink.Address;
					if (String.IsNullOrEmpty(s))
					{
						s = hLink.SubAddress;
						if (String.IsNullOrEmpty(s))
						{
							return null;
						}

						if (s[0] == '#')
							s = s.Substring(1);

						var wsRef = tuple.Item1;
						var refer = wsRef.Range;
						UIHelper.GetHyperlinkTarget(wsRef.Worksheet, refer.Row, refer.Column, s, out IWorksheet destSheet, out Reference[] ranges);
						if (destSheet == null)
						{
							return null;
						}
						s = hLink.Type == _AllHyperlinkTypes ? s :
							((ISheet)wsRef.Worksheet).Workbook.FullName + " - " + s;
					}
					str = string.Format(global::SpreadResources.ResourceStrings2.GetString("Hyperlink.ClickOnceToFollow"), s);
				}
				return str;
			}
			return null;

		}

		/// <summary>
		/// Both icon and hyperlink hits show the hand cursor; other objects give null.
		/// </summary>
		public Cursor GetReservedCursor(object o)
		{
			if (o is IRichValue || o is Tuple<WorksheetReference, GrapeCity.Spreadsheet.Hyperlink, object, Rectangle, Point>)
			{
				return Cursors.Hand;
			}

			return null;
		}

		/// <summary>
		/// Returns 1 when the pointer counts as over the link text and 0 when not. Rotated or
		/// wrapped text, text as wide as the area, and vertical alignments other than Top, Center
		/// and Bottom treat the whole area as a hit; otherwise the pointer must lie in the text box
		/// placed by the alignments. Also outputs the spread control that owns the workbook.
		/// </summary>
		private int GetReservedMouseHyperlinkAction(Tuple<WorksheetReference, GrapeCity.Spreadsheet.Hyperlink, object, Rectangle, Point> key, ref CfExecutedResult cfResult, out RalraNo ralraNo)
        {
			var wsRef = key.Item1;
			var hyperlink = key.Item2;
			var sourceWorksheet = ((GrapeCity.Spreadsheet.Worksheet)wsRef.Worksheet);
			var workbook = sourceWorksheet.Workbook;
			ralraNo = ((global::SpreadWorkbookImpl)workbook).spreadControl;

			var alignment = cfResult.Format.Alignment;

			if (alignment.TextRotation != 0 || alignment.WrapText)
			{
				return 1;
			}

			var areaRect = key.Item4;
			var mousePos = key.Item5;

			if (areaRect.Contains(mousePos))
			{
				var spreadView = ((global::SpreadWorksheet2)sourceWorksheet).SheetView;
				var zoomFactor = spreadView.ZoomFactor;

				// A measuring painter is built on the view, and GetPreferredSize with size (-1,
				// -1) gives the text's natural size, divided by the zoom and rounded up: 150 × 30
				// at zoom 1.5 becomes 100 × 20.
				var ca = new global::SpreadCellPainter(WindowsGraphics.GetMeasuringGraphics(workbook), null, spreadView, ralraNo.SpreadScaleMode == ScaleMode.ZoomDpiSupport, null, false);

				var sz = GetPreferredSize(ca, new Size(-1, -1), ref cfResult, key.Item3, out var textAlign);

				if (zoomFactor != 1.0)
				{
					sz = new Size((int)Math.Ceiling(sz.Width / zoomFactor), (int)Math.Ceiling(sz.Height / zoomFactor));
				}
				switch (alignment.VAlignment)
				{
					case GrapeCity.Spreadsheet.VerticalAlignment.Top:

						if (mousePos.Y - areaRect.Y > sz.Height)
							return 0;

						break;

					case GrapeCity.Spreadsheet.VerticalAlignment.Center:

						// An area at Y 100 with height 40 and text 20 high accepts Y from 110 to
						// 130 inclusive.
						var ofsY = areaRect.Y + (areaRect.Height - sz.Height) / 2;

						if (ofsY > mousePos.Y)
							return 0;

						ofsY += sz.Height;

						if (ofsY < mousePos.Y)
							return 0;

						break;

					case GrapeCity.Spreadsheet.VerticalAlignment.Bottom:

						if (areaRect.Bottom - sz.Height > mousePos.Y)
							return 0;

						break;

					default:
						return 1;
				}

				if (sz.Width >= areaRect.Width)
				{
					return 1;
				}

				// Alignments other than Left, Center and Right, such as Fill or Justify, accept
				// any X.
				switch (textAlign)
				{
					case GrapeCity.Spreadsheet.HorizontalAlignment.Left:

						if (mousePos.X - areaRect.X > sz.Width)
							return 0;
						break;

					case GrapeCity.Spreadsheet.HorizontalAlignment.Center:

						var ofsX = areaRect.X + (areaRect.Width - sz.Width) / 2;

						if (ofsX > mousePos.X)
							return 0;

						ofsX += sz.Width;

						if (ofsX < mousePos.X)
							return 0;
						break;

					case GrapeCity.Spreadsheet.HorizontalAlignment.Right:

						if (areaRect.Right - sz.Width > mousePos.X)
							return 0;
						break;
				}
				return 1;
			}

			return 0;
		}

		/// <summary>
		/// Empty text gives an empty value. A leading apostrophe forces text, taken as rich text
		/// when the editor supplies it, otherwise the characters after the apostrophe; a leading =
		/// keeps the whole text as formula text. Anything else is stored verbatim in a cell
		/// formatted as text or parsed, with effectiveFormat set to the input's suggested format
		/// when the cell's built-in format accepts it and General otherwise.
		/// </summary>
		internal static GrapeCity.CalcEngine.CellValue CreateCellValue(GrapeCity.Spreadsheet.Worksheet sheet, int row, int column, global::IEditorHost container, out GrapeCity.Spreadsheet.NumberFormat effectiveFormat, out bool isTextEntered)
		{
			GrapeCity.CalcEngine.CellValue cvFromCalcEngine = new GrapeCity.CalcEngine.CellValue();
			effectiveFormat = GrapeCity.Spreadsheet.NumberFormat.General;
			var text = container.Text;
			if (string.IsNullOrEmpty(text))
			{
				isTextEntered = false;
				return cvFromCalcEngine;
			}
			var firstChar = text[0];
			switch (firstChar)
			{
				case '\'':
					isTextEntered = true;
					if (container is global::CellEditorTextBox ghs)
					{
						ghs.WriteEditedValue(ref cvFromCalcEngine);
						if (cvFromCalcEngine.Type2 == GrapeCity.CalcEngine.ValueType.RichValue && cvFromCalcEngine.Object is GrapeCity.Spreadsheet.RichText)
						{
							break;
						}
					}
					cvFromCalcEngine.Text = text.Substring(1);
					break;
				case '=':
					isTextEntered = false;
					cvFromCalcEngine.Text = text;
					break;
				default:
					isTextEntered = false;
					var sf = sheet.GetStyleFormat(row, column, true);
					var numFmt = sf.NumberFormat;
					var bii = numFmt.BuiltInID;
					// A text-formatted cell stores the typed characters unparsed, and the
					// effective format becomes General.
					if (bii == _TextFormatId)
                    {
						effectiveFormat = BuiltInNumberFormats.GetBuiltInNumberFormat(_GeneralFormatId, (CultureInfo)null);
						if (!string.IsNullOrEmpty(text))
						{
							cvFromCalcEngine.Text = text;
						}
					}
					else
					{
						IPrimitiveValue pv;
						Expression expr;
						int formatHint;
						// The parse result is mapped by primitive type; types not listed leave the
						// value empty.
						UIHelper.ParseInput(sheet, text, null, row, column, out pv, out expr, out formatHint, _EditParseInputMode);
						IReadonlyPrimitiveValue primitive = pv;

						switch (primitive.ValueType)
						{
							case PrimitiveValueType.Error:
								cvFromCalcEngine.Error = primitive.GetError(null);
								break;

							case PrimitiveValueType.Logical:
								cvFromCalcEngine.Logical = primitive.GetLogical(null, true);
								break;

							case PrimitiveValueType.Text:
								if (container is global::CellEditorTextBox ge)
								{
									ge.WriteEditedValue(ref cvFromCalcEngine);
								}
								else
								{
									cvFromCalcEngine.Text = primitive.GetText(null, true);
								}
								break;

							case PrimitiveValueType.Number:
								cvFromCalcEngine.Number = primitive.GetNumber(null, true);
								break;

							case PrimitiveValueType.Date:
								// A non-zero format hint stores dates as serial numbers, except
								// serials below 2, which stay DateTime.
								if (formatHint == 0)
								{
									cvFromCalcEngine.DateTime = primitive.GetDate(null, true);
								}
								else
								{
									var dd = primitive.GetDate(null, true);
									double odl = dd.ToOADate();
									if (odl >= 2)
									{
										cvFromCalcEngine.Number = odl;
									}
									else
									{
										cvFromCalcEngine.DateTime = dd;
									}
								}
								break;

							case PrimitiveValueType.Time:
								if (formatHint == 0)
								{
									cvFromCalcEngine.TimeSpan = primitive.GetTime(null, true);
								}
								else
								{
									// With a format hint, times are stored as day fractions: 6:00
									// becomes 0.25.
									cvFromCalcEngine.Number = primitive.GetTime(null, true).TotalDays;
								}
								break;
						}

						// If the cell's built-in format accepts the format suggested by the input,
						// that becomes the effective format; otherwise, and for a negative ID, the
						// effective format is General.
						if (bii >= 0)
						{
							var currentBnf = BuiltInNumberFormats.GetBuiltInNumberFormat(bii, (CultureInfo)null);
							var newNumFmt = BuiltInNumberFormats.GetBuiltInNumberFormat(formatHint, (CultureInfo)null);
							if (currentBnf.CanBeOverridden(ref newNumFmt))
							{
								effectiveFormat = newNumFmt;
							}
							else
							{
								if (cvFromCalcEngine.Type2 == GrapeCity.CalcEngine.ValueType.Number)
								{
									var ws1 = sheet.WorkbookSet;
									// When the language package enables percentage auto-format,
									// the cell's format shows a percentage and the input's format
									// does not, a typed number is scaled down: typing 5 into a
									// percent cell stores 0.05.
									if ((ws1.LanguagePackage.EditingBehaviors & GrapeCity.CalcEngine.CalcLanguagePackageEditingBehaviors.PercentageAutoFormat) != 0 && !newNumFmt.GetFormatter(sheet.Workbook, ws1.Culture).ContainsPercentage(-1) && currentBnf.GetFormatter(sheet.Workbook, ws1.Culture).ContainsPercentage(-1))
                                    {
										cvFromCalcEngine.Number *= 0.01;
                                    }
								}
								effectiveFormat = BuiltInNumberFormats.GetBuiltInNumberFormat(_GeneralFormatId, (CultureInfo)null);
							}
						}
						else
						{
							effectiveFormat = BuiltInNumberFormats.GetBuiltInNumberFormat(_GeneralFormatId, (CultureInfo)null);
							if (cvFromCalcEngine.Type2 == GrapeCity.CalcEngine.ValueType.Number)
							{
								var ws2 = sheet.WorkbookSet;
								if ((ws2.LanguagePackage.EditingBehaviors & GrapeCity.CalcEngine.CalcLanguagePackageEditingBehaviors.PercentageAutoFormat) != 0 && !BuiltInNumberFormats.GetBuiltInNumberFormat(formatHint, (CultureInfo)null).GetFormatter(sheet.Workbook, ws2.Culture).ContainsPercentage(-1) && numFmt.GetFormatter(sheet.Workbook, ws2.Culture).ContainsPercentage(-1))
								{
									cvFromCalcEngine.Number *= 0.01;
								}
							}
						}
					}
					break;
			}
			return cvFromCalcEngine;
		}

		/// <summary>
		/// An unmodified editor whose text still equals the old string, or the old rich text's
		/// normalised text, keeps the old value with General format and isTextEntered set from a
		/// leading apostrophe. Otherwise the text goes through CreateCellValue, and a non-formula
		/// result in a cell that held a FormattedCellValue is rewrapped with the old format.
		/// </summary>
		internal static void UpdateCellValue(GrapeCity.Spreadsheet.Worksheet sheet, int row, int column, global::IEditorHost entered, out GrapeCity.CalcEngine.CellValue newValue, out GrapeCity.Spreadsheet.NumberFormat effectiveFormat, out bool isTextEntered)
		{
			var text = entered.Text;
			var oldValue = ((GrapeCity.Spreadsheet.WorksheetBase)sheet).GetUnspilledValue(row, column);

			// First check if the text is the same
			if (!entered.Modified)
			{
				bool unchanged = true;
				if (oldValue is string s && s == text)
				{
					newValue = new GrapeCity.CalcEngine.CellValue(text);
				}
				else if (oldValue is GrapeCity.Spreadsheet.RichText rt && rt.Text == GrapeCity.Spreadsheet.RichText.Normalize(text))
				{
					newValue = new GrapeCity.CalcEngine.CellValue((object)rt);
				}
				else
				{
					newValue = default(GrapeCity.CalcEngine.CellValue);
					unchanged = false;
				}

				if (unchanged)
				{
					isTextEntered = text.StartsWith("'");
					effectiveFormat = GrapeCity.Spreadsheet.NumberFormat.General;
					return;
				}
			}

			newValue = CreateCellValue(sheet, row, column, entered, out effectiveFormat, out isTextEntered);
			// A text result counts as a formula only when UIHelper says so; formulas are stored
			// without the old format wrapper.
			if (newValue.Type2 != GrapeCity.CalcEngine.ValueType.Text || !UIHelper.IsInputtedFormula(sheet, row, column, newValue.Text, null, false))
			{
				if (oldValue is FormattedCellValue old)
				{
					var rv = FormattedCellValue.Create(sheet.Workbook, (object)newValue, old.Format);
					newValue.Object = rv;
				}
			}
		}

		/// <summary>
		/// Holds one font-creator delegate shared by all threads; GetReservedObject fills it on
		/// first use from FontExtension.FontCreator.
		/// </summary>
		private static class FontCreatorCache
        {
			public static Func<GrapeCity.Spreadsheet.Font, GrapeCity.Spreadsheet.Workbook, float, IDisposable, int, IDisposable> FontCreator;
		}
	}
}
