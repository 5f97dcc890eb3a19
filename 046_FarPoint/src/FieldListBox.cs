/*
 * A list box of a rich value's field names, hosted in a FieldListPanel. Picking an entry with a
 * left click, Enter or Tab builds a FieldInsertCommand with the same cell coordinates and runs it.
 * In plain mode, rows share one zoom-scaled height and show only names. With showValues, each row
 * is owner-drawn at its own height: a small grey name above the field's formatted value,
 * optionally preceded by an icon or image. The constructor measures all items up front and sizes
 * the control, FormatValue produces the text for both measuring and drawing, and hovering moves
 * the selection and shows a tooltip for names too wide to fit.
 */
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.UndoRedo;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

internal sealed class FieldListBox : ListBox
{
	/// <summary>
	/// These are FormatValue modes. Plain formats nested elements, draw also loads an icon or
	/// image, and measure only flags compound values. Callers pass the literals 0, 1 and 2.
	/// </summary>
	private const byte ModePlain = 0;

	private const byte ModeDraw = 1;

	private const byte ModeMeasure = 2;

	private const int IconSize = 16;

	private const int Indent = 10;

	private const int ItemPadding = 3;

	private const int DefaultItemHeight = 30;

	private RalraNo spread;

	/// <summary>
	/// The last hover point in screen coordinates starts at an unreachable point so the first move
	/// is processed; repeated moves to the same point are ignored.
	/// </summary>
	private Point lastMouseScreenPoint = new Point(int.MinValue, int.MinValue);

	private int startRow;

	private int startColumn;

	private int endRow;

	private int endColumn;

	private int activeRow;

	private int activeColumn;

	private IRichValue richValue;

	/// <summary>
	/// This is the row selected before the latest change, kept so its rectangle can be repainted
	/// without the highlight.
	/// </summary>
	private int previousIndex;

	private ToolTip toolTip;

	private bool showValues;

	/// <summary>
	/// The height of the tallest field name in fieldNameFont is shared by measuring and drawing.
	/// </summary>
	private int fieldNameHeight;

	/// <summary>
	/// Per-item heights are filled by the constructor and read back in OnMeasureItem; they are set
	/// only in showValues mode.
	/// </summary>
	private int[] itemHeights;

	private System.Drawing.Font fieldNameFont;

	/// <summary>
	/// Computed on first draw as half of (two widths of "a" minus the width of "aa"), e.g. (2*7 -
	/// 12) / 2 = 1, and added to the icon's x position.
	/// </summary>
	private int? charOverhang;

	public FieldListBox(RalraNo spread, int activeRow, int activeColumn, int startRow, int startColumn, int endRow, int endColumn, IRichValue richValue, bool showValues = false, int width = 0)
	{
		this.spread = spread;
		this.activeRow = activeRow;
		this.activeColumn = activeColumn;
		this.startRow = startRow;
		this.startColumn = startColumn;
		this.endRow = endRow;
		this.endColumn = endColumn;
		this.richValue = richValue;
		this.showValues = showValues;
		System.Drawing.Font font = base.Font;
		if (showValues)
		{
			// Value mode draws rows at individual heights, with a name font at 90% of the base
			// size.
			base.DrawMode = DrawMode.OwnerDrawVariable;
			this.fieldNameFont = new System.Drawing.Font(font.FontFamily, font.Size * 0.9f);
		}
		else
		{
			// Plain rows are 30 pixels times zoom, e.g. 45 at zoom 1.5.
			base.ItemHeight = (int)(30f * spread.BaseZoomFactor);
			base.DrawMode = DrawMode.OwnerDrawFixed;
		}
		base.BorderStyle = BorderStyle.None;
		// A width of 0 keeps the control's default width, which then seeds the measurements.
		if (width > 0)
		{
			base.Width = width;
		}
		else
		{
			width = base.Width;
		}
		int fieldCount = richValue.FieldCount;
		if (showValues)
		{
			CellValue cellValue = default(CellValue);
			// Measuring starts from the control width, so long names can only widen the list.
			float maxWidth = width;
			int[] heights = new int[fieldCount];
			int nameHeight = 0;
			System.Drawing.Font nameFont = this.fieldNameFont;
			System.Drawing.Size proposedSize = new System.Drawing.Size(10000, nameFont.Height * 2);
			StringFormat stringFormat = new StringFormat(StringFormatFlags.NoWrap);
			Graphics graphics = spread.CreateGraphics();
			for (int index = 0; index < fieldCount; index++)
			{
				string fieldName = richValue.GetFieldName(index);
				base.Items.Add(fieldName);
				SizeF nameSize = TextRenderer.MeasureText(graphics, fieldName, nameFont, proposedSize, TextFormatFlags.SingleLine);
				if (maxWidth < nameSize.Width)
				{
					maxWidth = nameSize.Width;
				}
				if (nameHeight < nameSize.Height)
				{
					nameHeight = (int)System.Math.Ceiling(nameSize.Height);
				}
			}
			this.fieldNameHeight = nameHeight;
			int padding = (int)(3f * spread.BaseZoomFactor);
			// The starting total counts one name line and three paddings per field; value heights
			// are added below.
			float totalHeight = ((nameHeight + padding * 3) * fieldCount);
			int textWidth = (int)System.Math.Ceiling(maxWidth);
			// Values are measured wrapped at the widest name width.
			proposedSize = new System.Drawing.Size(textWidth, 2147483647);
			for (int index = 0; index < fieldCount; index++)
			{
				if (richValue.TryGetFieldValue(index, ref cellValue))
				{
					object value = cellValue.Box();
					if (value != null)
					{
						Image image;
						Icon icon;
						bool isCompound;
						bool ownsGraphic;
						// Measure mode only reports whether the value is compound (a rich value or
						// an array). Compound text is measured as one ellipsized line at least 16
						// pixels tall to fit the icon; other text wraps.
						string text = this.FormatValue(value, 0, out image, out icon, 2, out isCompound, out ownsGraphic);
						SizeF valueSize;
						if (isCompound)
						{
							valueSize = TextRenderer.MeasureText(graphics, text, font, proposedSize, TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter);
						}
						else
						{
							valueSize = TextRenderer.MeasureText(graphics, text, font, proposedSize, TextFormatFlags.WordBreak | TextFormatFlags.VerticalCenter);
						}
						int valueHeight = (int)System.Math.Ceiling(valueSize.Height);
						if (isCompound && valueHeight < 16)
						{
							valueHeight = 16;
						}
						// For example, a value 16 high, a name 14 high and padding 3 give 16 + 14
						// + 9 = 39.
						heights[index] = valueHeight + nameHeight + padding * 3;
						totalHeight += valueHeight;
					}
					else
					{
						heights[index] = nameHeight + padding * 3;
					}
				}
			}
			graphics.Dispose();
			this.itemHeights = heights;
			// The width adds the zoom-scaled 10-pixel indent to the widest text.
			base.ClientSize = new System.Drawing.Size(textWidth + (int)(10f * this.spread.BaseZoomFactor), (int)System.Math.Ceiling((double)totalHeight));
			return;
		}
		for (int index = 0; index < fieldCount; index++)
		{
			base.Items.Add(richValue.GetFieldName(index));
		}
		// The height fits every row exactly, e.g. 4 fields at zoom 1 give 120 pixels; the first
		// field starts selected.
		base.ClientSize = new System.Drawing.Size(width, fieldCount * (int)(30f * spread.BaseZoomFactor));
		this.SelectedIndex = 0;
	}

	/// <summary>
	/// Rich values get their text from their primitive value type; in draw mode they also get a
	/// graphic from their media data. Arrays are joined with ", " through recursive plain-mode
	/// calls, e.g. {1, null, 3} gives "1, , 3"; a two-dimensional array shows only its first row.
	/// Formatted cell values use their formatter, falling back to the basic text, and anything else
	/// uses ToString. ownsGraphic tells the caller to dispose the returned image or icon.
	/// </summary>
	private string FormatValue(object value, int iconSize, out Image image, out Icon icon, byte mode, out bool isCompound, out bool ownsGraphic)
	{
		image = null;
		icon = null;
		bool unused;
		isCompound = (unused = false);
		ownsGraphic = unused;
		IRichValue rich = value as IRichValue;
		if (rich != null)
		{
			IMedia media;
			switch (mode)
			{
			case 1:
				isCompound = true;
				media = (value as IMedia);
				if (media != null && media.Data != null)
				{
					// Media that cannot be decoded is ignored, and the fallback icon below is
					// used.
					try
					{
						string contentType = media.ContentType;
						if (contentType.IndexOf("icon", StringComparison.OrdinalIgnoreCase) != -1)
						{
							icon = new Icon(media.Data, iconSize, iconSize);
						}
						else
						{
							image = new Bitmap(media.Data);
						}
						ownsGraphic = true;
					}
					catch
					{
					}
				}
				if (icon == null && image == null)
				{
					icon = FormulaTextBox.FormatCellsText;
					// The shared FormatCellsText icon is used as is when it is large enough and is
					// not owned; otherwise a resource icon at the requested size is loaded and
					// owned.
					if (iconSize > icon.Width)
					{
						icon = FarPoint.Win.DPISupporting.DPIUtils.GetIcon(typeof(RalraNo).Assembly, "FarPoint.Win.Spread.SpreadResources.DefinedName.ico", iconSize);
						ownsGraphic = true;
					}
					else
					{
						ownsGraphic = false;
					}
				}
				break;
			case 2:
				isCompound = true;
				break;
			}
			switch (rich.ValueType)
			{
			case PrimitiveValueType.Error:
				return FormulaEngine.UnparseError(rich.GetError(null));
			case PrimitiveValueType.Logical:
				if (!rich.GetLogical(null, true))
				{
					return "False";
				}
				return "True";
			case PrimitiveValueType.Text:
				return rich.GetText(null, true);
			case PrimitiveValueType.Number:
			{
				double number = rich.GetNumber(null, true);
				return number.ToString();
			}
			case PrimitiveValueType.Date:
				return rich.GetDate(null, true).ToString();
			case PrimitiveValueType.Time:
				return rich.GetTime(null, true).ToString();
			// Empty falls back to the rich value's generic value, or empty text when that is null.
			case PrimitiveValueType.Empty:
				value = GrapeCity.CalcEngine.Extensions.GetValue(rich, null, false);
				if (value == null)
				{
					return "";
				}
				return value.ToString();
			default:
				return "";
			}
		}
		else
		{
			System.Array array = value as System.Array;
			if (array != null)
			{
				isCompound = true;
				if (mode == 1)
				{
					icon = FarPoint.Win.DPISupporting.DPIUtils.GetIcon(typeof(RalraNo).Assembly, "FarPoint.Win.Spread.SpreadResources.Array.ico", iconSize);
					ownsGraphic = true;
				}
				Image elementImage;
				Icon elementIcon;
				bool elementFlag;
				switch (array.Rank)
				{
				case 1:
				{
					StringBuilder builder = StringBuilderCache.Acquire(16);
					int last = array.Length - 1;
					if (last < 0)
					{
						return StringBuilderCache.GetStringAndRelease(builder);
					}
					for (int index = 0; index < last; index++)
					{
						value = array.GetValue(index);
						if (value != null)
						{
							builder.Append(this.FormatValue(value, 0, out elementImage, out elementIcon, 0, out unused, out elementFlag));
						}
						builder.Append(',');
						builder.Append(' ');
					}
					value = array.GetValue(last);
					if (value != null)
					{
						builder.Append(this.FormatValue(value, 0, out elementImage, out elementIcon, 0, out elementFlag, out unused));
					}
					return StringBuilderCache.GetStringAndRelease(builder);
				}
				case 2:
				{
					StringBuilder builder = StringBuilderCache.Acquire(16);
					int lastColumn = array.GetUpperBound(1);
					for (int index = 0; index < lastColumn; index++)
					{
						value = array.GetValue(0, index);
						if (value != null)
						{
							builder.Append(this.FormatValue(value, 0, out elementImage, out elementIcon, 0, out unused, out elementFlag));
						}
						builder.Append(',');
						builder.Append(' ');
					}
					value = array.GetValue(0, lastColumn);
					if (value != null)
					{
						builder.Append(this.FormatValue(value, 0, out elementImage, out elementIcon, 0, out elementFlag, out unused));
					}
					return StringBuilderCache.GetStringAndRelease(builder);
				}
				}
			}
			else
			{
				FormattedCellValue formattedCellValue = value as FormattedCellValue;
				if (formattedCellValue != null)
				{
					FormatResult formatResult = formattedCellValue.Formatter.Format(formattedCellValue.BasicValue, FormatOptions.None);
					if (formatResult.Success)
					{
						return formatResult.Text;
					}
					return formattedCellValue.BasicValue.GetText(null, false);
				}
			}
		}
		return value.ToString();
	}

	/// <summary>
	/// Does nothing when no row is selected. The parent panel becomes the command's owner so that
	/// the drop-down around it closes after the insert.
	/// </summary>
	private void InsertSelectedField()
	{
		int selectedIndex = base.SelectedIndex;
		if (selectedIndex >= 0)
		{
			string fieldName = base.SelectedItem.ToString();
			FieldInsertCommand command = new FieldInsertCommand(this.activeRow, this.activeColumn, this.startRow, this.startColumn, this.endRow, this.endColumn, this.richValue, this.showValues);
			command.OwnerControl = base.Parent;
			command.Execute(fieldName, this.spread);
		}
	}

	/// <summary>
	/// Tab inserts and is reported as handled, so it never reaches the base dialog-key processing.
	/// </summary>
	protected override bool ProcessDialogKey(Keys keyData)
	{
		if (keyData == Keys.Tab)
		{
			this.InsertSelectedField();
			return true;
		}
		return base.ProcessDialogKey(keyData);
	}

	protected override void OnKeyDown(KeyEventArgs e)
	{
		Keys keyCode = e.KeyCode;
		if (keyCode == Keys.Return)
		{
			this.InsertSelectedField();
			e.Handled = true;
			return;
		}
		base.OnKeyDown(e);
	}

	/// <summary>
	/// Hovering already moves the selection to the row under the pointer, so a left click inserts
	/// that row.
	/// </summary>
	protected override void OnMouseClick(MouseEventArgs e)
	{
		base.OnMouseClick(e);
		if (e.Button == MouseButtons.Left)
		{
			this.InsertSelectedField();
		}
	}

	/// <summary>
	/// Only moves with no button pressed are handled. The selection follows the pointer; when the
	/// new name, measured unwrapped, is wider than the text area, a tooltip shows it in full,
	/// otherwise any tooltip is cleared.
	/// </summary>
	protected override void OnMouseMove(MouseEventArgs e)
	{
		base.OnMouseMove(e);
		if (e.Button == MouseButtons.None)
		{
			Point location = e.Location;
			Point screenPoint = base.PointToScreen(location);
			if (this.lastMouseScreenPoint.Equals(screenPoint))
			{
				return;
			}
			this.lastMouseScreenPoint = screenPoint;
			int index = base.IndexFromPoint(location);
			if (index >= 0 && this.SelectedIndex != index)
			{
				this.SelectedIndex = index;
				string text = base.SelectedItem.ToString();
				StringFormat stringFormat = new StringFormat(StringFormatFlags.NoWrap);
				Graphics graphics = base.CreateGraphics();
				float width = graphics.MeasureString(text, base.Font, 2147483647, stringFormat).Width;
				stringFormat.Dispose();
				graphics.Dispose();
				ToolTip tip = this.toolTip;
				if (width > this.GetAvailableTextWidth(base.Width))
				{
					if (tip == null)
					{
						this.toolTip = (tip = new ToolTip());
					}
					if (tip.GetToolTip(this) != text)
					{
						tip.SetToolTip(this, text);
						return;
					}
				}
				else if (tip != null && tip.GetToolTip(this) != null)
				{
					tip.SetToolTip(this, null);
				}
			}
		}
	}

	protected override void OnSelectedIndexChanged(EventArgs e)
	{
		base.OnSelectedIndexChanged(e);
		// The old row is repainted to drop its highlight before previousIndex moves on.
		base.Invalidate(base.GetItemRectangle(this.previousIndex));
		this.previousIndex = this.SelectedIndex;
		this.EnsureSelectionVisible();
	}

	/// <summary>
	/// Works in the panel's scrolled coordinates. The visible area excludes a header label, taken
	/// as the first control of the panel's parent when it is a Label. If the selected row sits
	/// above the header or past the bottom, the panel scrolls to align it with that edge;
	/// AutoScrollPosition reads back negative but is set positive, hence the sign flip.
	/// </summary>
	private void EnsureSelectionVisible()
	{
		FieldListPanel panel = (FieldListPanel)base.Parent;
		if (panel == null)
		{
			return;
		}
		Point autoScrollPosition = panel.AutoScrollPosition;
		Rectangle clientRectangle = panel.ClientRectangle;
		Label label = panel.Parent.Controls[0] as Label;
		int headerHeight = (label != null) ? label.Height : 0;
		clientRectangle.Y += headerHeight;
		clientRectangle.Height -= headerHeight;
		clientRectangle.Offset(0, -autoScrollPosition.Y);
		Rectangle itemRectangle = base.GetItemRectangle(this.SelectedIndex);
		Point location = base.Location;
		itemRectangle.Offset(location);
		if (itemRectangle.Y < headerHeight || itemRectangle.Bottom > clientRectangle.Height)
		{
			int scrollDelta;
			if (itemRectangle.Y < headerHeight)
			{
				scrollDelta = itemRectangle.Y;
			}
			else
			{
				scrollDelta = itemRectangle.Bottom - (panel.ClientSize.Height - headerHeight);
			}
			panel.AutoScrollPosition = new Point(autoScrollPosition.X, -(autoScrollPosition.Y - scrollDelta + headerHeight));
		}
	}

	/// <summary>
	/// Heights come from the constructor's table; variable draw mode runs only when showValues is
	/// set.
	/// </summary>
	protected override void OnMeasureItem(MeasureItemEventArgs e)
	{
		e.ItemHeight = this.itemHeights[e.Index];
	}

	/// <summary>
	/// Selected rows get a light grey fill, and text starts one zoom-scaled indent in. In value
	/// mode, the grey name is drawn at the top with the value below it. Compound values get a
	/// centred icon or image of up to 16 pixels, disposed here when owned, followed by one
	/// ellipsized line; other values wrap. Plain mode draws the name vertically centred with an
	/// ellipsis.
	/// </summary>
	protected override void OnDrawItem(DrawItemEventArgs e)
	{
		Graphics graphics = e.Graphics;
		if ((e.State & DrawItemState.Selected) != DrawItemState.None)
		{
			graphics.FillRectangle(Brushes.LightGray, e.Bounds);
		}
		else
		{
			e.DrawBackground();
		}
		Rectangle bounds = e.Bounds;
		bounds.X += (int)(10f * this.spread.BaseZoomFactor);
		bounds.Width = this.GetAvailableTextWidth(bounds.Width);
		int padding = (int)(3f * this.spread.BaseZoomFactor);
		object item = base.Items[e.Index];
		if (this.showValues)
		{
			int nameArea = this.fieldNameHeight + padding;
			Point location = bounds.Location;
			Rectangle nameBounds = new Rectangle(location.X, location.Y + padding, bounds.Width, this.fieldNameHeight);
			TextRenderer.DrawText(graphics, item.ToString(), this.fieldNameFont, nameBounds, SystemColors.GrayText, TextFormatFlags.SingleLine);
			bounds.Y += nameArea;
			int valueHeight = bounds.Height - nameArea;
			bounds.Height = valueHeight;
			CellValue cellValue = default(CellValue);
			if (this.richValue.TryGetFieldValue(e.Index, ref cellValue))
			{
				item = cellValue.Box();
				if (item != null)
				{
					Image image;
					Icon icon;
					bool isCompound;
					bool ownsGraphic;
					string text = this.FormatValue(item, 16, out image, out icon, 1, out isCompound, out ownsGraphic);
					if (isCompound)
					{
						int overhang;
						if (this.charOverhang.HasValue)
						{
							overhang = this.charOverhang.Value;
						}
						else
						{
							int doubleWidth = TextRenderer.MeasureText(graphics, "aa", this.fieldNameFont).Width;
							int singleWidth = TextRenderer.MeasureText(graphics, "a", this.fieldNameFont).Width;
							overhang = (singleWidth * 2 - doubleWidth) / 2;
							this.charOverhang = new int?(overhang);
						}
						// For example, a value area 12 high with a 32-pixel image draws it at 12
						// by 12, centred in a 12-pixel slot.
						int iconArea = System.Math.Min(16, valueHeight);
						int imageSize = (image != null) ? System.Math.Min(image.Width, image.Height) : 16;
						int drawSize = System.Math.Min(imageSize, iconArea);
						int iconX = bounds.X + (iconArea - drawSize) / 2;
						iconX += overhang;
						if (image != null)
						{
							graphics.DrawImage(image, iconX, bounds.Y + (valueHeight - drawSize) / 2, drawSize, drawSize);
							if (ownsGraphic)
							{
								image.Dispose();
							}
						}
						else
						{
							graphics.DrawIcon(icon, new Rectangle(iconX, bounds.Y + (valueHeight - drawSize) / 2, drawSize, drawSize));
							if (ownsGraphic)
							{
								icon.Dispose();
							}
						}
						iconArea += padding + overhang;
						bounds.X += iconArea;
						bounds.Width -= iconArea;
						// No text is drawn when the icon takes up the whole width.
						if (bounds.Width <= 0)
						{
							return;
						}
						TextRenderer.DrawText(graphics, text, this.fieldNameFont, bounds, SystemColors.ControlText, TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter);
					}
					else
					{
						TextRenderer.DrawText(graphics, text, this.fieldNameFont, bounds, SystemColors.ControlText, TextFormatFlags.NoPadding | TextFormatFlags.WordBreak | TextFormatFlags.VerticalCenter);
					}
					return;
				}
			}
		}
		else
		{
			StringFormat stringFormat = new StringFormat(StringFormatFlags.NoWrap);
			stringFormat.LineAlignment = StringAlignment.Center;
			stringFormat.Trimming = StringTrimming.EllipsisCharacter;
			graphics.DrawString(item.ToString(), e.Font, SystemBrushes.ControlText, bounds, stringFormat);
			stringFormat.Dispose();
		}
	}

	/// <summary>
	/// Removes one and a half indents, e.g. 200 - 10*3/2 = 185 at zoom 1.
	/// </summary>
	private int GetAvailableTextWidth(int width)
	{
		return width - (int)(10f * this.spread.BaseZoomFactor) * 3 / 2;
	}

	/// <summary>
	/// These three window messages, when aimed at this list, are sent to the parent panel instead
	/// of being handled here.
	/// </summary>
	protected override void WndProc(ref Message m)
	{
		if (m.HWnd == base.Handle && (m.Msg == 522 || m.Msg == 277 || m.Msg == 276))
		{
			NativeMethods2.SendMessage(base.Parent.Handle, m.Msg, m.WParam, m.LParam);
			return;
		}
		base.WndProc(ref m);
	}
}
