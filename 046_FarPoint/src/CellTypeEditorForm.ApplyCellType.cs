/*
 * Loads one cell type and one cell value into the controls of a multi-page cell type editor form.
 * A numeric value first widens the progress and slider value controls. Settings shared by
 * edit-base types, and a button's rotation, are then cached in form fields, and a background or
 * image Picture is copied into the picture controls. A long chain on CellType fills at most one
 * page, and most page branches read ct when it matches the page's type and a fresh default
 * instance otherwise. Each NumericUpDown range is set before its Value, and the barcode page keeps
 * its details dialogs in StartDateRange and EndDateRange across calls.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Data;
using System.Drawing;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System.Windows.Forms;
using FarPoint.CalcEngine;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Dialogs;

internal partial class CellTypeEditorForm : System.Windows.Forms.Form
{
	/// <summary>
	/// Copies the given cell type's settings and the cell's value into the editor controls of the
	/// page selected by CellType. When ct is null or of another type, a new instance of the page's
	/// cell type supplies the defaults. Some branches write back into ct: the barcode branch can
	/// fill in an empty BarSize, and the custom text orientation is set away and back.
	/// </summary>
	public void ApplyCellType(ICellType ct, object obj)
	{
		// originalPicture is only assigned after the value and edit-base sections, so nothing
		// reads it before then.
		Picture originalPicture;
		// A null value skips all range widening, so both value controls keep whatever range and
		// value they already had.
		if (obj != null)
		{
			// NumericUpDown throws when Value falls outside Minimum..Maximum, so each range is
			// first widened to include the value. For example, 500 with a range of 0..100 becomes
			// 0..500 before the value is assigned.
			if (obj is int || obj is float || obj is double || obj is decimal)
			{
				// Convert.ToDecimal brings every numeric kind to one type so Math.Max can compare
				// them. For example, a float 2.5 against a maximum of 100 leaves the maximum at
				// 100.
				FilterFourthUpDown.Maximum = Math.Max((Convert.ToDecimal(FilterFourthUpDown.Maximum)), Convert.ToDecimal(obj));
				// The minimum is widened the same way on the low side. For example, -20 against a
				// minimum of 0 lowers the minimum to -20 and leaves the maximum alone.
				FilterFourthUpDown.Minimum = Math.Min((Convert.ToDecimal(FilterFourthUpDown.Minimum)), Convert.ToDecimal(obj));
				int intObj;
				// Only values whose text parses as an int are assigned. For example, 3.5 still
				// widens the range but leaves the value unchanged.
				if (int.TryParse(obj.ToString(), out intObj))
				{ FilterFourthUpDown.Value = Convert.ToDecimal(obj); }
				// The same widening and guarded assignment are repeated for LowerMinUpDown. The
				// progress page fills that control from the value, as the slider page fills
				// FilterFourthUpDown, so both can hold the number whichever page is shown.
				LowerMinUpDown.Maximum = Math.Max((Convert.ToDecimal(LowerMinUpDown.Maximum)), Convert.ToDecimal(obj));
				LowerMinUpDown.Minimum = Math.Min((Convert.ToDecimal(LowerMinUpDown.Minimum)), Convert.ToDecimal(obj));
				int intObj2;
				// The parse works on the value's ToString text. A double 7.0 prints as "7" and is
				// assigned, but a decimal 7.0m keeps its scale, prints as "7.0" and is not.
				if (int.TryParse(obj.ToString(), out intObj2))
				{ LowerMinUpDown.Value = Convert.ToDecimal(obj); }
			}
		}

		// Edit-base settings are not written to any page control here; they go into form fields.
		// Only an EditBaseCellType overwrites them, and any other ct leaves the values from an
		// earlier call in place.
		if (ct is EditBaseCellType)
		{
			cachedText = Convert.ToString(((EditBaseCellType)ct).NullDisplay);
			if (ct is NumberCellType)
			{
				// separatorChar is written by the number check or the currency check, never both.
				// For any other cell type it keeps its earlier value.
				separatorChar = Convert.ToChar(((NumberCellType)ct).OverflowCharacter);
				// The number page's shrink-to-fit checkbox is filled here rather than in the
				// Slot11 branch. It therefore changes only when ct itself is a NumberCellType; a
				// default NumberCellType on that page does not reset it.
				DeepRangeSixthCheckBox.Checked = ((NumberCellType)ct).ShrinkToFit;
			}
			if (ct is CurrencyCellType)
			{
				separatorChar = Convert.ToChar(((CurrencyCellType)ct).OverflowCharacter);
			}
			// The three auto-complete settings and the auto-fill flag are cached together, always
			// from ct itself and never from a default instance.
			secondaryAutoCompleteSource = ((EditBaseCellType)ct).AutoCompleteSource;
			secondAutoCompleteMode = ((EditBaseCellType)ct).AutoCompleteMode;
			secondAutoCompleteCustomSource = ((EditBaseCellType)ct).AutoCompleteCustomSource;
			defaultVisible = Convert.ToBoolean(((EditBaseCellType)ct).AutoFillAutoCompleteCustomSource);

			// The orientation is set to horizontal and back, so the custom-rotation setter runs
			// again while the final value stays TextRotateCustom.
			if (((EditBaseCellType)ct).TextOrientation == TextOrientation.TextRotateCustom)
			{
				((EditBaseCellType)ct).TextOrientation = TextOrientation.TextHorizontal;
				((EditBaseCellType)ct).TextOrientation = TextOrientation.TextRotateCustom;
			}

			// Sub-editor enabling and focus position are cached after the orientation round trip,
			// so they are read from ct once its orientation has been reassigned.
			defaultEnabled = Convert.ToBoolean(((EditBaseCellType)ct).EnableSubEditor);
			focusPosition = ((EditBaseCellType)ct).FocusPosition;
		}
		// Only a ButtonCellType caches its rotation angle in editorIndex. The button page reads
		// the angle again later from its own instance.
		if (ct is ButtonCellType)
		{
			editorIndex = Convert.ToInt32(((ButtonCellType)ct).TextRotationAngle);
		}
		// Every path starts from a fresh Picture. When ct is null, or no BackgroundImage property
		// is found, the picture controls are filled from a default Picture rather than left
		// untouched.
		originalPicture = new Picture();
		// The button page (Slot00) and the image page (Slot07) are skipped here; Slot07 reads its
		// picture in the branch below.
		if (CellType != SlotIndex.Slot00 && CellType != SlotIndex.Slot07)
		{
			if (ct != null)
			{
				if (ct is EditBaseCellType)
				{
					// The type checks run in order, so a ct that matches an earlier test never
					// reaches a later one or the reflection fallback.
					originalPicture = ((EditBaseCellType)ct).BackgroundImage;
				}
				else if (ct is HyperLinkCellType)
				{
					originalPicture = ((HyperLinkCellType)ct).BackgroundImage;
				}
				else if (ct is CheckBoxCellType)
				{
					originalPicture = ((CheckBoxCellType)ct).BackgroundImage;
				}
				else if (ct is ComboBoxCellType)
				{
					originalPicture = ((ComboBoxCellType)ct).BackgroundImage;
				}
				else if (ct is MultiColumnComboBoxCellType)
				{
					originalPicture = ((MultiColumnComboBoxCellType)ct).BackgroundImage;
				}
				else if (ct is MultiOptionCellType)
				{
					originalPicture = ((MultiOptionCellType)ct).BackgroundImage;
				}
				else if (ct is ProgressCellType)
				{
					originalPicture = ((ProgressCellType)ct).BackgroundImage;
				}
				else if (ct is RichTextCellType)
				{
					originalPicture = ((RichTextCellType)ct).BackgroundImage;
				}
				else if (ct is SliderCellType)
				{
					originalPicture = ((SliderCellType)ct).BackgroundImage;
				}
				else
				{
					// Reflection covers any other cell type that exposes a BackgroundImage
					// property. If the value is not a Picture, the cast throws.
					object ctobj = ct;
					// The property is looked up by name on the runtime type. A type without a
					// public BackgroundImage gives null here, and the default Picture stays.
					Type objtype = ctobj.GetType();
					PropertyInfo propertyInfo = objtype.GetProperty("BackgroundImage");
					if (propertyInfo != null)
					{
						// GetValue may return null. That replaces the default Picture, and the
						// null check below then skips every background control.
						originalPicture = (Picture)propertyInfo.GetValue(ctobj, null);
					}

				}
			}

			// A null picture from ct leaves both the background controls and the image-page
			// controls unchanged.
			if (originalPicture != null)
			{
				// A GeneralCellType's background picture also fills the image-page controls, in
				// addition to the background controls below.
				if (ct != null && ct is GeneralCellType)
				{
					// Reading the picture again from the GeneralCellType puts the same Picture
					// into the image-page controls and the background controls.
					originalPicture = ((GeneralCellType)ct).BackgroundImage;
					ButtonIconBox.Image = originalPicture.Image;
					// Style is cast straight to an index, so the items of ImageSizeCombo must
					// follow the style enum's numeric order. A value past the last item makes
					// SelectedIndex throw.
					ImageSizeCombo.SelectedIndex = (Int32)originalPicture.Style;
					// An empty color shows the "not set" text, and a set color shows no text, so
					// the label's background alone displays the color.
					if (originalPicture.TransparencyColor.IsEmpty)
					{ ImageFileLabel.Text = Resources.GetString("Color_NotSet"); }
					else { ImageFileLabel.Text = null; }
					ImageFileLabel.BackColor = originalPicture.TransparencyColor;
					// Tag keeps the exact Color, including Color.Empty. A control given an empty
					// BackColor reports its parent's color instead, so BackColor alone cannot
					// preserve Empty.
					ImageFileLabel.Tag = originalPicture.TransparencyColor;
					OptionsNameTextBox.Text = originalPicture.TransparencyTolerance.ToString();
					// The tolerance is stored twice: as text for display and, in Tag, as the
					// original number.
					OptionsNameTextBox.Tag = originalPicture.TransparencyTolerance;
					// The alignment values pass through Int16 before becoming a list index, so the
					// combo items must follow the enum's numeric order.
					FormatComboBox.SelectedIndex = (Int32)(Int16)originalPicture.AlignHorz;
					ImageScaleCombo.SelectedIndex = (Int32)(Int16)originalPicture.AlignVert;
				}

				// These background-page controls are filled for every page other than Slot00 and
				// Slot07 whenever a picture is found, including when ct is of another type than
				// the page.
				BgImagePicture.Image = originalPicture.Image;
				ButtonAlignCombo.SelectedIndex = (Int32)originalPicture.Style;
				if (originalPicture.TransparencyColor.IsEmpty)
				{ BgTransparencyColorSwatch.Text = Resources.GetString("Color_NotSet"); }
				else { BgTransparencyColorSwatch.Text = null; }
				BgTransparencyColorSwatch.BackColor = originalPicture.TransparencyColor;
				BgTransparencyColorSwatch.Tag = originalPicture.TransparencyColor;
				OptionsValueTextBox.Text = originalPicture.TransparencyTolerance.ToString();
				OptionsValueTextBox.Tag = originalPicture.TransparencyTolerance;
				// The alignment's numeric value becomes the combo index. For example, an alignment
				// whose value is 2 selects the third item.
				ButtonPositionCombo.SelectedIndex = (Int32)(Int16)originalPicture.AlignHorz;
				ButtonStyleCombo.SelectedIndex = (Int32)(Int16)originalPicture.AlignVert;
			}
		}
		else if (CellType == SlotIndex.Slot07)
		{
			// On the image page, a ct other than GeneralCellType or ImageCellType leaves the
			// default Picture in place, so the controls show default settings.
			if (ct != null)
			{
				if (ct is GeneralCellType)
				{
					originalPicture = ((GeneralCellType)ct).BackgroundImage;
				}
				else if (ct is ImageCellType)
				{
					// ImageCellType keeps transparency and style on itself, so they are copied
					// into a fresh Picture. The image comes from the cell value, and only when
					// that value is an Image.
					ImageCellType imgCellType = ((ImageCellType)ct);
					// ImageCellType has no Picture of its own, so its three image settings are
					// copied one by one onto the fresh Picture.
					originalPicture.TransparencyColor = imgCellType.TransparencyColor;
					originalPicture.TransparencyTolerance = imgCellType.TransparencyTolerance;
					originalPicture.Style = imgCellType.Style;

					// A value that is neither null nor an Image, such as a string, leaves the
					// fresh Picture's default image in place rather than clearing it.
					if (obj != null)
					{
						if (obj is System.Drawing.Image)
						{
							originalPicture.Image = (System.Drawing.Image)obj;
						}
					}
					else
					{ originalPicture.Image = null; }
				}
			}
			// This check matters for GeneralCellType, whose BackgroundImage may be null. The
			// ImageCellType and null-ct paths always carry a Picture here.
			if (originalPicture != null)
			{
				// Outside a cell selection, the image and alignment controls are disabled rather
				// than filled.
				if (IsCellSelection())
				{
					ButtonIconBox.Image = originalPicture.Image;
					FormatComboBox.SelectedIndex = (Int32)(Int16)originalPicture.AlignHorz;
					ImageScaleCombo.SelectedIndex = (Int32)(Int16)originalPicture.AlignVert;
				}
				else
				{
					// Nothing in this method sets these four controls back to enabled, so after
					// this branch runs they stay disabled unless other code enables them.
					ButtonIconBox.Enabled = false;
					ImageClearButton.Enabled = false;
					FormatComboBox.Enabled = false;
					ImageScaleCombo.Enabled = false;
				}
				// Style and transparency are filled whether or not a cell selection is active;
				// only the image and its alignment depend on the selection.
				ImageSizeCombo.SelectedIndex = (Int32)originalPicture.Style;
				if (originalPicture.TransparencyColor.IsEmpty)
				{ ImageFileLabel.Text = Resources.GetString("Color_NotSet"); }
				else { ImageFileLabel.Text = null; }
				ImageFileLabel.BackColor = originalPicture.TransparencyColor;
				ImageFileLabel.Tag = originalPicture.TransparencyColor;
				OptionsNameTextBox.Text = originalPicture.TransparencyTolerance.ToString();
				OptionsNameTextBox.Tag = originalPicture.TransparencyTolerance;
			}
		}
		// Each pair of checkboxes mirrors the two fields isLoaded and suppressEvents, not any
		// property of ct.
		if (ct != null)
		{
			SortInnerFifthCheckBox.Checked = isLoaded;
			SortInnerFourthCheckBox.Checked = suppressEvents;
			OptionsLockedCheckBox.Checked = isLoaded;
			OptionsVisibleCheckBox.Checked = suppressEvents;
			ListMultiCheckBox.Checked = isLoaded;
			ListSelectCheckBox.Checked = suppressEvents;
			DeepExtraCheckBox.Checked = isLoaded;
			DeepFlagCheckBox.Checked = suppressEvents;
			ExtraFourthCheckBox.Checked = isLoaded;
			ExtraThirdCheckBox.Checked = suppressEvents;
			FilterFourthCheckBox.Checked = isLoaded;
			FilterThirdCheckBox.Checked = suppressEvents;
			ListLastSeventhCheckBox.Checked = isLoaded;
			ListLastSixthCheckBox.Checked = suppressEvents;
			FilterRangeSecondCheckBox.Checked = isLoaded;
			FilterRangeCheckBox.Checked = suppressEvents;
			ListExtraSeventhCheckBox.Checked = isLoaded;
			ListExtraSixthCheckBox.Checked = suppressEvents;
		}
		// Barcode page. The size preview is first built from a default BarCodeCellType, and the
		// code later switches to ct when ct is a barcode.
		if (CellType == SlotIndex.Slot22)
		{
			// A default barcode type supplies the resolution, rotation, AutoStretch and unit that
			// size the preview before ct is considered.
			BarCodeCellType cellType2 = new BarCodeCellType();
			// The unit list is bound only once, so later calls reuse the existing items.
			if (this.ColorComboBox.Items.Count == 0)
			{
				// Each item pairs localized text with a Unit value. Binding them lets
				// SelectedValue be set directly to a Unit further down.
				List<ComboBoxItem> items = new List<ComboBoxItem>();
				items.Add(new ComboBoxItem(Resources.GetString("BarCodeCellType_Inch"), FarPoint.Win.Spread.CellType.BarCode.Unit.Inch));
				items.Add(new ComboBoxItem(Resources.GetString("BarCodeCellType_Millimeter"), FarPoint.Win.Spread.CellType.BarCode.Unit.Millimeter));
				items.Add(new ComboBoxItem(Resources.GetString("BarCodeCellType_Pixel"), FarPoint.Win.Spread.CellType.BarCode.Unit.Pixel));
				items.Add(new ComboBoxItem(Resources.GetString("BarCodeCellType_Point"), FarPoint.Win.Spread.CellType.BarCode.Unit.Point));
				items.Add(new ComboBoxItem(Resources.GetString("BarCodeCellType_Twip"), FarPoint.Win.Spread.CellType.BarCode.Unit.Twip));
				// DisplayMember and ValueMember are set before DataSource, so the binding uses the
				// Text and Value members from the start.
				this.ColorComboBox.DisplayMember = "Text";
				this.ColorComboBox.ValueMember = "Value";
				this.ColorComboBox.DataSource = items;
			}
			// Millimeter is selected first and replaced later with the chosen type's unit.
			this.ColorComboBox.SelectedValue = FarPoint.Win.Spread.CellType.BarCode.Unit.Millimeter;
			// isInitializing stays true while the controls are filled. It is overwritten with the
			// AutoStretch setting further down.
			this.isInitializing = true;
			// barCodeUnit is reset to Millimeter on every call, whatever unit the combo finally
			// shows.
			this.barCodeUnit = FarPoint.Win.Spread.CellType.BarCode.Unit.Millimeter;
			int iHeight = 0;
			// An active row or column index at or beyond the count yields a size of 0, which
			// avoids an index error.
			if (this.spread.ActiveSheet.ActiveRowIndex < this.spread.ActiveSheet.RowCount)
			{
				// Row height is converted to whole pixels. On a sheet with no rows, index 0 fails
				// the RowCount test and the height stays 0.
				iHeight = Convert.ToInt32(this.spread.ActiveSheet.Rows[this.spread.ActiveSheet.ActiveRowIndex].Height);
			}
			else
			{
				iHeight = 0;
			}

			int iWidth = 0;
			if (this.spread.ActiveSheet.ActiveColumnIndex < this.spread.ActiveSheet.ColumnCount)
			{
				// On a sheet with no columns, index 0 fails the ColumnCount test, so the width
				// stays 0 and the derived bar width is 0 too.
				iWidth = Convert.ToInt32(this.spread.ActiveSheet.Columns[this.spread.ActiveSheet.ActiveColumnIndex].Width);
			}
			else
			{
				iWidth = 0;
			}

			int dpiX = 0;
			int dpiY = 0;
			// An empty DPI string is passed on as -1 rather than parsed, because Convert.ToInt32
			// cannot parse an empty string.
			if (cellType2.Resolution.DpiX == "")
			{
				dpiX = -1;
			}
			else
			{
				// A DPI string that is not empty and not a whole number makes Convert.ToInt32
				// throw a FormatException, which this method does not catch.
				dpiX = Convert.ToInt32(cellType2.Resolution.DpiX);
			}

			if (cellType2.Resolution.DpiY == "")
			{
				dpiY = -1;
			}
			else
			{
				dpiY = Convert.ToInt32(cellType2.Resolution.DpiY);
			}

			// The cell size in pixels at 96 per inch is scaled by 25400 before the unit
			// conversion. For example, a 48-pixel column gives 48 / 96 * 25400 = 12700.
			string strBarCodeWidth = Convert.ToString(FarPoint.Win.Spread.CellType.BarCode.BarCodeHelper.ConvertUnit(iWidth / 96D * 25400D, cellType2.Unit, dpiX));
			// The height uses the same scaling with the vertical DPI. For example, a 20-pixel row
			// gives 20 / 96 * 25400, about 5291.67, before the unit conversion.
			string strBarCodeHeight = Convert.ToString(FarPoint.Win.Spread.CellType.BarCode.BarCodeHelper.ConvertUnit(iHeight / 96D * 25400D, cellType2.Unit, dpiY));
			// The bar size is taken from the cell when AutoStretch is on, or when either dimension
			// is empty.
			if (cellType2.AutoStretch || (!cellType2.AutoStretch && (cellType2.BarSize.Height == "" || cellType2.BarSize.Width == "")))
			{
				// At 90 or 270 degrees the bar is drawn sideways, so the cell's width and height
				// swap places.
				if (cellType2.Rotation == FarPoint.Win.Spread.CellType.BarCode.Rotation.Rotation0 || cellType2.Rotation == FarPoint.Win.Spread.CellType.BarCode.Rotation.Rotation180)
				{
					// BarSize takes width first, then height. At 0 or 180 degrees the cell's width
					// and height pass through in that order.
					cellType2.BarSize = new FarPoint.Win.Spread.CellType.BarCode.BarSize(strBarCodeWidth, strBarCodeHeight);
				}
				else
				{
					// For example, at 90 degrees a cell 48 pixels wide and 20 high gives a bar
					// whose width comes from the 20-pixel height and whose height comes from the
					// 48-pixel width.
					cellType2.BarSize = new FarPoint.Win.Spread.CellType.BarCode.BarSize(strBarCodeHeight, strBarCodeWidth);
				}
				// If the size text cannot be converted, the cell-derived size is rebuilt and the
				// conversion is tried once more. A second failure is not caught.
				try
				{
					// Bar height goes to MarginBottomUpDown and bar width to MarginRightUpDown,
					// each converted from its text in the type's unit.
					this.MarginBottomUpDown.Value = FarPoint.Win.Spread.CellType.BarCode.BarCodeHelper.ConvertParamToNumber(cellType2.BarSize.Height, cellType2.Unit);
					this.MarginRightUpDown.Value = FarPoint.Win.Spread.CellType.BarCode.BarCodeHelper.ConvertParamToNumber(cellType2.BarSize.Width, cellType2.Unit);
				}
				catch (Exception)
				{
					if (cellType2.Rotation == FarPoint.Win.Spread.CellType.BarCode.Rotation.Rotation0 || cellType2.Rotation == FarPoint.Win.Spread.CellType.BarCode.Rotation.Rotation180)
					{
						cellType2.BarSize = new FarPoint.Win.Spread.CellType.BarCode.BarSize(strBarCodeWidth, strBarCodeHeight);
					}
					else
					{
						cellType2.BarSize = new FarPoint.Win.Spread.CellType.BarCode.BarSize(strBarCodeHeight, strBarCodeWidth);
					}
					this.MarginBottomUpDown.Value = FarPoint.Win.Spread.CellType.BarCode.BarCodeHelper.ConvertParamToNumber(cellType2.BarSize.Height, cellType2.Unit);
					this.MarginRightUpDown.Value = FarPoint.Win.Spread.CellType.BarCode.BarCodeHelper.ConvertParamToNumber(cellType2.BarSize.Width, cellType2.Unit);
				}
			}
			// An invalid or missing value is previewed with the sample text instead.
			if (obj != null && cellType2.IsValid(obj))
			{
				// Here validity is judged by the default barcode type, not by ct.
				this.PreviewTextBox.Text = obj.ToString();
			}
			else
			{
				this.PreviewTextBox.Text = BarCodeSampleText;
			}

			// codeType ends up null when ct is a barcode whose Type is null, or when ct is not a
			// barcode and barCodeType is null. In either case no code-type radio below changes.
			FarPoint.Win.Spread.CellType.BarCode.BarCodeType codeType = null;
			if (ct is BarCodeCellType)
			{
				// From here on, cellType2 is the cell's own barcode type, so later reads and
				// BarSize writes reach ct itself.
				cellType2 = (BarCodeCellType)ct;
				codeType = cellType2.Type;
			}
			else
			{
				// When ct is not a barcode, the code-type radios follow the form's barCodeType
				// field, while cellType2 stays the default instance.
				codeType = this.barCodeType;
			}

			// The details dialog is created once and then kept.
			if (StartDateRange == null)
			{
				StartDateRange = new BarcodeDetailsDialog();
			}
			// DisplayCheckDigit and every setting after it come from cellType2. That is ct for a
			// barcode cell and the default type otherwise.
			PreviewEnabledCheckBox.Checked = cellType2.DisplayCheckDigit;
			// At most one radio is checked. A code type outside the listed ones leaves every radio
			// as it was.
			if (codeType is FarPoint.Win.Spread.CellType.BarCode.Code128)
			{
				ButtonStyleSunkenRadio.Checked = true;
			}
			else if (codeType is FarPoint.Win.Spread.CellType.BarCode.Code39)
			{
				// Only Code39, ITF and PostNet enable the fixed-length control.
				this.PreviewValueUpDown.Enabled = true;
				this.ButtonAlignBottomRadio.Checked = true;
			}
			else if (codeType is FarPoint.Win.Spread.CellType.BarCode.Code49)
			{
				this.ButtonAlignTopRadio.Checked = true;
			}
			else if (codeType is FarPoint.Win.Spread.CellType.BarCode.Code93)
			{
				this.ButtonPositionBottomRadio.Checked = true;
			}
			else if (codeType is FarPoint.Win.Spread.CellType.BarCode.EAN128)
			{
				this.ButtonAlignRightRadio.Checked = true;
			}
			else if (codeType is FarPoint.Win.Spread.CellType.BarCode.ITF)
			{
				this.PreviewValueUpDown.Enabled = true;
				this.ButtonAlignCenterRadio.Checked = true;
			}
			else if (codeType is FarPoint.Win.Spread.CellType.BarCode.JAN13)
			{
				this.ButtonPositionFrontRadio.Checked = true;
			}
			else if (codeType is FarPoint.Win.Spread.CellType.BarCode.JAN8)
			{
				this.ButtonSizeLargeRadio.Checked = true;
			}
			else if (codeType is FarPoint.Win.Spread.CellType.BarCode.JapanesePostal)
			{
				this.ButtonAlignLeftRadio.Checked = true;
			}
			else if (codeType is FarPoint.Win.Spread.CellType.BarCode.NW7)
			{
				this.ButtonStyleRaisedRadio.Checked = true;
			}
			else if (codeType is FarPoint.Win.Spread.CellType.BarCode.PDF417)
			{
				this.ButtonPositionBackRadio.Checked = true;
			}
			else if (codeType is FarPoint.Win.Spread.CellType.BarCode.PostNet)
			{
				this.PreviewValueUpDown.Enabled = true;
				this.ButtonAlignMiddleRadio.Checked = true;
			}
			else if (codeType is FarPoint.Win.Spread.CellType.BarCode.QRCode)
			{
				this.ButtonStyleFlatRadio.Checked = true;
			}
			else if (codeType is FarPoint.Win.Spread.CellType.BarCode.UPC)
			{
				this.ButtonPositionTopRadio.Checked = true;
			}

			if (codeType is FarPoint.Win.Spread.CellType.BarCode.PostNet)
			{
				// A negative fixed length means no fixed length is set. PostNet then shows 12, and
				// every other code shows -1.
				this.PreviewValueUpDown.Value = (decimal)(cellType2.FixedLength > -1 ? cellType2.FixedLength : 12);
			}
			else
			{
				// For example, a FixedLength of 10 shows 10 for any code, while -1 shows 12 for
				// PostNet and -1 for the rest.
				this.PreviewValueUpDown.Value = (decimal)(cellType2.FixedLength > -1 ? cellType2.FixedLength : -1);
			}
			// UpdateEditButtonState is called after the code-type radio and fixed length are set,
			// and before the rotation and size controls are filled.
			this.UpdateEditButtonState();
			// A rotation outside the four listed values leaves all four rotation radios unchanged.
			if (cellType2.Rotation == FarPoint.Win.Spread.CellType.BarCode.Rotation.Rotation0)
			{
				this.DecimalFloatingRadio.Checked = true;
			}
			else if (cellType2.Rotation == FarPoint.Win.Spread.CellType.BarCode.Rotation.Rotation180)
			{
				this.DecimalFixedRadio.Checked = true;
			}
			else if (cellType2.Rotation == FarPoint.Win.Spread.CellType.BarCode.Rotation.Rotation270)
			{
				this.DecimalNoneRadio.Checked = true;
			}
			else if (cellType2.Rotation == FarPoint.Win.Spread.CellType.BarCode.Rotation.Rotation90)
			{
				this.DecimalScientificRadio.Checked = true;
			}


			// AdjustSize and AutoStretch are read from the chosen type after the rotation radios.
			this.ColorEnabledCheckBox.Checked = cellType2.AdjustSize;
			// isInitializing ends the call equal to the chosen type's AutoStretch, so for a type
			// with AutoStretch off it is false from here on.
			isInitializing = Convert.ToBoolean(cellType2.AutoStretch);
			// The unit combo now shows the chosen type's unit in place of Millimeter, and the
			// conversions below use that same unit.
			this.ColorComboBox.SelectedValue = cellType2.Unit;
			// An empty bar size is filled from the cell size. When ct is a barcode, this changes
			// ct's BarSize.
			if (cellType2.BarSize.Height == "" || cellType2.BarSize.Width == "")
			{
				if (cellType2.Rotation == FarPoint.Win.Spread.CellType.BarCode.Rotation.Rotation0 || cellType2.Rotation == FarPoint.Win.Spread.CellType.BarCode.Rotation.Rotation180)
				{
					// The AutoStretch block above wrote only to the default instance. This write,
					// and the ones in the catch below, are the ones that reach a barcode ct's
					// BarSize.
					cellType2.BarSize = new FarPoint.Win.Spread.CellType.BarCode.BarSize(strBarCodeWidth, strBarCodeHeight);
				}
				else
				{
					cellType2.BarSize = new FarPoint.Win.Spread.CellType.BarCode.BarSize(strBarCodeHeight, strBarCodeWidth);
				}
			}
			// This applies the same retry as above, now using the chosen cell type's size and
			// unit.
			try
			{
				// If a stored bar size cannot be converted, the catch replaces it with the
				// cell-derived size, even when the stored size was not empty.
				this.MarginBottomUpDown.Value = FarPoint.Win.Spread.CellType.BarCode.BarCodeHelper.ConvertParamToNumber(cellType2.BarSize.Height, cellType2.Unit);
				this.MarginRightUpDown.Value = FarPoint.Win.Spread.CellType.BarCode.BarCodeHelper.ConvertParamToNumber(cellType2.BarSize.Width, cellType2.Unit);
			}
			catch (Exception)
			{
				if (cellType2.Rotation == FarPoint.Win.Spread.CellType.BarCode.Rotation.Rotation0 || cellType2.Rotation == FarPoint.Win.Spread.CellType.BarCode.Rotation.Rotation180)
				{
					cellType2.BarSize = new FarPoint.Win.Spread.CellType.BarCode.BarSize(strBarCodeWidth, strBarCodeHeight);
				}
				else
				{
					cellType2.BarSize = new FarPoint.Win.Spread.CellType.BarCode.BarSize(strBarCodeHeight, strBarCodeWidth);
				}
				this.MarginBottomUpDown.Value = FarPoint.Win.Spread.CellType.BarCode.BarCodeHelper.ConvertParamToNumber(cellType2.BarSize.Height, cellType2.Unit);
				this.MarginRightUpDown.Value = FarPoint.Win.Spread.CellType.BarCode.BarCodeHelper.ConvertParamToNumber(cellType2.BarSize.Width, cellType2.Unit);
			}

			System.Drawing.Point point = (System.Drawing.Point)cellType2.Resolution;
			// An empty padding, or one that fails to convert, is shown as -1.
			if (cellType2.BarCodePadding.Left != "")
			{
				try
				{
					// The left padding fills MarginLeftUpDown. Any exception from the conversion
					// or from assigning Value is caught, and -1 is shown.
					this.MarginLeftUpDown.Value = FarPoint.Win.Spread.CellType.BarCode.BarCodeHelper.ConvertParamToNumber(cellType2.BarCodePadding.Left, cellType2.Unit);
				}
				catch (Exception)
				{
					this.MarginLeftUpDown.Value = -1;
				}
			}
			else
			{
				this.MarginLeftUpDown.Value = -1;
			}

			if (cellType2.BarCodePadding.Right != "")
			{
				try
				{
					// The right padding is shown in MarginTopUpDown, with the same handling for
					// empty text and failures as the left padding.
					this.MarginTopUpDown.Value = FarPoint.Win.Spread.CellType.BarCode.BarCodeHelper.ConvertParamToNumber(cellType2.BarCodePadding.Right, cellType2.Unit);
				}
				catch (Exception)
				{
					this.MarginTopUpDown.Value = -1;
				}
			}
			else
			{
				this.MarginTopUpDown.Value = -1;
			}

			this.FontWordWrapCheckBox.Checked = cellType2.Message;
			this.FontSampleTextBox.Text = cellType2.MessageValue;
			// A MessagePosition outside the five listed values leaves all five radios unchanged.
			if (cellType2.MessagePosition == FarPoint.Win.Spread.CellType.BarCode.MessagePosition.Center)
			{
				this.FontItalicRadio.Checked = true;
			}
			else if (cellType2.MessagePosition == FarPoint.Win.Spread.CellType.BarCode.MessagePosition.Default)
			{
				this.FontStrikeRadio.Checked = true;
			}
			else if (cellType2.MessagePosition == FarPoint.Win.Spread.CellType.BarCode.MessagePosition.Even)
			{
				this.FontRegularRadio.Checked = true;
			}
			else if (cellType2.MessagePosition == FarPoint.Win.Spread.CellType.BarCode.MessagePosition.Left)
			{
				this.FontUnderlineRadio.Checked = true;
			}
			else if (cellType2.MessagePosition == FarPoint.Win.Spread.CellType.BarCode.MessagePosition.Right)
			{
				this.FontBoldRadio.Checked = true;
			}


			// The details dialog is filled from cellType2.Type, not codeType. For a non-barcode ct
			// it therefore shows the default barcode type, while the radios above show
			// barCodeType.
			if (cellType2.Type is FarPoint.Win.Spread.CellType.BarCode.Code39)
			{
				// Only the settings of the matching code type are copied. Because StartDateRange
				// persists across calls, controls for other code types keep their previous values.
				this.StartDateRange.fullAsciiCheckBox.Checked = ((FarPoint.Win.Spread.CellType.BarCode.Code39)cellType2.Type).FullAscii;
			}
			else if (cellType2.Type is FarPoint.Win.Spread.CellType.BarCode.Code49)
			{
				// Each (decimal) setting goes straight into a NumericUpDown Value, so it must fit
				// that dialog control's own range.
				this.StartDateRange.groupNoUpDown.Value = (decimal)((FarPoint.Win.Spread.CellType.BarCode.Code49)cellType2.Type).GroupNo;
				// The grouping checkbox is only ever enabled here, and only when GroupNo is not
				// -1. It is never disabled.
				if (((FarPoint.Win.Spread.CellType.BarCode.Code49)cellType2.Type).GroupNo != -1)
				{
					this.StartDateRange.groupingCheckBox.Enabled = true;
				}
				// Grouping is copied even when GroupNo is -1 and the checkbox is not enabled here.
				this.StartDateRange.groupingCheckBox.Checked = ((FarPoint.Win.Spread.CellType.BarCode.Code49)cellType2.Type).Grouping;
			}
			else if (cellType2.Type is FarPoint.Win.Spread.CellType.BarCode.ITF)
			{
				this.StartDateRange.bearerBarCheckBox.Checked = ((FarPoint.Win.Spread.CellType.BarCode.ITF)cellType2.Type).BearerBar;
			}
			else if (cellType2.Type is FarPoint.Win.Spread.CellType.BarCode.PDF417)
			{
				// Column, Row and ErrorLevel are assigned in that order, and each must fit its
				// control's range.
				this.StartDateRange.columnUpDown.Value = (decimal)((FarPoint.Win.Spread.CellType.BarCode.PDF417)cellType2.Type).Column;
				this.StartDateRange.rowUpDown.Value = (decimal)((FarPoint.Win.Spread.CellType.BarCode.PDF417)cellType2.Type).Row;
				this.StartDateRange.errorLevelUpDown.Value = (decimal)((FarPoint.Win.Spread.CellType.BarCode.PDF417)cellType2.Type).ErrorLevel;
				// A PDF417 type other than Normal or Simple leaves both radios unchanged.
				if (((FarPoint.Win.Spread.CellType.BarCode.PDF417)cellType2.Type).Type == FarPoint.Win.Spread.CellType.BarCode.PDF417.PDF417Type.Normal)
				{
					this.StartDateRange.pdfNormalRadio.Checked = true;
				}
				else if (((FarPoint.Win.Spread.CellType.BarCode.PDF417)cellType2.Type).Type == FarPoint.Win.Spread.CellType.BarCode.PDF417.PDF417Type.Simple)
				{
					this.StartDateRange.pdfSimpleRadio.Checked = true;
				}
			}
			else if (cellType2.Type is FarPoint.Win.Spread.CellType.BarCode.QRCode)
			{
				// Version and ConnectionNumber go into their spin controls before the checkbox
				// enabling rule is applied.
				this.StartDateRange.versionUpDown.Value = (decimal)((FarPoint.Win.Spread.CellType.BarCode.QRCode)cellType2.Type).Version;
				this.StartDateRange.connectionNoUpDown.Value = (decimal)((FarPoint.Win.Spread.CellType.BarCode.QRCode)cellType2.Type).ConnectionNumber;
				// The connection checkbox follows the same rule: it is enabled only when
				// ConnectionNumber is not -1.
				if (((FarPoint.Win.Spread.CellType.BarCode.QRCode)cellType2.Type).ConnectionNumber != -1)
				{
					this.StartDateRange.connectionCheckBox.Enabled = true;
				}
				this.StartDateRange.connectionCheckBox.Checked = ((FarPoint.Win.Spread.CellType.BarCode.QRCode)cellType2.Type).Connection;
				// Model, error level and mask each select one radio, and a value outside the
				// listed ones leaves that group's radios as they were.
				if (((FarPoint.Win.Spread.CellType.BarCode.QRCode)cellType2.Type).Model == FarPoint.Win.Spread.CellType.BarCode.QRCode.QRCodeModel.Model1)
				{
					this.StartDateRange.model1Radio.Checked = true;
				}
				else if (((FarPoint.Win.Spread.CellType.BarCode.QRCode)cellType2.Type).Model == FarPoint.Win.Spread.CellType.BarCode.QRCode.QRCodeModel.Model2)
				{
					this.StartDateRange.model2Radio.Checked = true;
				}

				if (((FarPoint.Win.Spread.CellType.BarCode.QRCode)cellType2.Type).ErrorLevel == FarPoint.Win.Spread.CellType.BarCode.QRCode.QRCodeErrorLevel.H)
				{
					this.StartDateRange.errorHighRadio.Checked = true;
				}
				else if (((FarPoint.Win.Spread.CellType.BarCode.QRCode)cellType2.Type).ErrorLevel == FarPoint.Win.Spread.CellType.BarCode.QRCode.QRCodeErrorLevel.L)
				{
					this.StartDateRange.errorLowRadio.Checked = true;
				}
				else if (((FarPoint.Win.Spread.CellType.BarCode.QRCode)cellType2.Type).ErrorLevel == FarPoint.Win.Spread.CellType.BarCode.QRCode.QRCodeErrorLevel.M)
				{
					this.StartDateRange.errorMediumRadio.Checked = true;
				}
				else if (((FarPoint.Win.Spread.CellType.BarCode.QRCode)cellType2.Type).ErrorLevel == FarPoint.Win.Spread.CellType.BarCode.QRCode.QRCodeErrorLevel.Q)
				{
					this.StartDateRange.errorQualityRadio.Checked = true;
				}

				// Nine mask values are handled: Auto and the eight numbered masks, each mapped to
				// its own radio.
				if (((FarPoint.Win.Spread.CellType.BarCode.QRCode)cellType2.Type).Mask == FarPoint.Win.Spread.CellType.BarCode.QRCode.QRCodeMask.Auto)
				{
					this.StartDateRange.maskAutoRadio.Checked = true;
				}
				else if (((FarPoint.Win.Spread.CellType.BarCode.QRCode)cellType2.Type).Mask == FarPoint.Win.Spread.CellType.BarCode.QRCode.QRCodeMask.Mask000)
				{
					this.StartDateRange.mask000Radio.Checked = true;
				}
				else if (((FarPoint.Win.Spread.CellType.BarCode.QRCode)cellType2.Type).Mask == FarPoint.Win.Spread.CellType.BarCode.QRCode.QRCodeMask.Mask001)
				{
					this.StartDateRange.mask001Radio.Checked = true;
				}
				else if (((FarPoint.Win.Spread.CellType.BarCode.QRCode)cellType2.Type).Mask == FarPoint.Win.Spread.CellType.BarCode.QRCode.QRCodeMask.Mask010)
				{
					this.StartDateRange.mask010Radio.Checked = true;
				}
				else if (((FarPoint.Win.Spread.CellType.BarCode.QRCode)cellType2.Type).Mask == FarPoint.Win.Spread.CellType.BarCode.QRCode.QRCodeMask.Mask011)
				{
					this.StartDateRange.mask011Radio.Checked = true;
				}
				else if (((FarPoint.Win.Spread.CellType.BarCode.QRCode)cellType2.Type).Mask == FarPoint.Win.Spread.CellType.BarCode.QRCode.QRCodeMask.Mask100)
				{
					this.StartDateRange.mask100Radio.Checked = true;
				}
				else if (((FarPoint.Win.Spread.CellType.BarCode.QRCode)cellType2.Type).Mask == FarPoint.Win.Spread.CellType.BarCode.QRCode.QRCodeMask.Mask101)
				{
					this.StartDateRange.mask101Radio.Checked = true;
				}
				else if (((FarPoint.Win.Spread.CellType.BarCode.QRCode)cellType2.Type).Mask == FarPoint.Win.Spread.CellType.BarCode.QRCode.QRCodeMask.Mask110)
				{
					this.StartDateRange.mask110Radio.Checked = true;
				}
				else if (((FarPoint.Win.Spread.CellType.BarCode.QRCode)cellType2.Type).Mask == FarPoint.Win.Spread.CellType.BarCode.QRCode.QRCodeMask.Mask111)
				{
					this.StartDateRange.mask111Radio.Checked = true;
				}
			}
			else if (cellType2.Type is FarPoint.Win.Spread.CellType.BarCode.UPC)
			{
				// Each of the four UPC variants selects one radio, and AddValue is shown as text
				// for every UPC code.
				if (((FarPoint.Win.Spread.CellType.BarCode.UPC)cellType2.Type).Type == FarPoint.Win.Spread.CellType.BarCode.UPC.UPCType.UPC_A)
				{
					this.StartDateRange.upcARadio.Checked = true;
				}
				else if (((FarPoint.Win.Spread.CellType.BarCode.UPC)cellType2.Type).Type == FarPoint.Win.Spread.CellType.BarCode.UPC.UPCType.UPC_Add2)
				{
					this.StartDateRange.upcAdd2Radio.Checked = true;
				}
				else if (((FarPoint.Win.Spread.CellType.BarCode.UPC)cellType2.Type).Type == FarPoint.Win.Spread.CellType.BarCode.UPC.UPCType.UPC_Add5)
				{
					this.StartDateRange.upcAdd5Radio.Checked = true;
				}
				else if (((FarPoint.Win.Spread.CellType.BarCode.UPC)cellType2.Type).Type == FarPoint.Win.Spread.CellType.BarCode.UPC.UPCType.UPC_E)
				{
					this.StartDateRange.upcERadio.Checked = true;
				}
				this.StartDateRange.addValueTextBox.Text = ((FarPoint.Win.Spread.CellType.BarCode.UPC)cellType2.Type).AddValue.ToString();
			}

			// A fresh dialog receives a copy of the loaded details, so the second dialog holds the
			// settings as they were when the page was filled.
			this.EndDateRange = new BarcodeDetailsDialog();
			CopySettings(this.StartDateRange, this.EndDateRange);
			// When a value is present, the preview text is decided again, this time by the cell's
			// own barcode type.
			if (obj != null)
			{
				// The box is blanked first and then set by the chosen type's IsValid. With a null
				// value, the preview text chosen earlier by the default type stays.
				this.PreviewTextBox.Text = "";
				if (cellType2.IsValid(obj))
				{
					this.PreviewTextBox.Text = obj.ToString();
				}
				else
				{
					this.PreviewTextBox.Text = BarCodeSampleText;
				}
			}
		}
		else if (CellType == SlotIndex.Slot23)
		{
			// The color picker page reads a fresh ColorPickerCellType unless ct is one, and it
			// only reads from ct here.
			ColorPickerCellType colorPickerCellType = new ColorPickerCellType();
			if (ct != null && ct is ColorPickerCellType)
			{
				colorPickerCellType = (ColorPickerCellType)ct;
			}
			this.AllowSortCheckBox.Checked = colorPickerCellType.AllowFullOpen;
			this.ShowGridLinesCheckBox.Checked = colorPickerCellType.AnyColor;
			this.TitleTextBox.Text = colorPickerCellType.Caption;
			this.AllowResizeCheckBox.Checked = colorPickerCellType.DropDown;
			this.ShowHeadersCheckBox.Checked = colorPickerCellType.FullOpen;
			this.ReadOnlyCheckBox.Checked = colorPickerCellType.SolidColorOnly;
			this.CaptionTextBox.Text = colorPickerCellType.UnknownText;
			// CustomColors is kept in the editorState field rather than shown in a control.
			this.editorState = colorPickerCellType.CustomColors;
			// The style checks are separate ifs, so an unmatched value leaves every radio button
			// as it was.
			if (colorPickerCellType.UnknownTextStyle == FarPoint.Win.Spread.CellType.UnknownTextStyle.Blank)
			{
				this.BorderDashedRadio.Checked = true;
			}
			if (colorPickerCellType.UnknownTextStyle == FarPoint.Win.Spread.CellType.UnknownTextStyle.Custom)
			{
				this.BorderNoneRadio.Checked = true;
			}
			if (colorPickerCellType.UnknownTextStyle == FarPoint.Win.Spread.CellType.UnknownTextStyle.Name)
			{
				this.BorderSolidRadio.Checked = true;
			}
			if (colorPickerCellType.Style == FarPoint.Win.Spread.CellType.ColorPickerStyle.Boxed)
			{
				this.AlignCenterRadio.Checked = true;
			}
			if (colorPickerCellType.Style == FarPoint.Win.Spread.CellType.ColorPickerStyle.BoxedWithText)
			{
				this.AlignLeftRadio.Checked = true;
			}
			if (colorPickerCellType.Style == FarPoint.Win.Spread.CellType.ColorPickerStyle.Fill)
			{
				this.AlignJustifyRadio.Checked = true;
			}
			if (colorPickerCellType.Style == FarPoint.Win.Spread.CellType.ColorPickerStyle.FillWithText)
			{
				this.AlignRightRadio.Checked = true;
			}
			// BoxWidth is assigned without widening the control's range first, so it must fit the
			// range the control already has.
			this.BorderWidthUpDown.Value = colorPickerCellType.BoxWidth;
		}
		else if (CellType == SlotIndex.Slot00)
		{
			// The button page uses ct only when it is a ButtonCellType. Any other ct shows the
			// defaults of a new button.
			ButtonCellType buttonCellType = new ButtonCellType();
			if (ct != null && ct is ButtonCellType)
			{
				buttonCellType = (ButtonCellType)ct;
			}
			// An empty color shows the "not set" text. The swatch's Tag holds the color for later
			// reads.
			if (buttonCellType.ButtonColor.IsEmpty)
			{
				this.ButtonColorSwatch.Text = Resources.GetString("Color_NotSet");
			}
			else { this.ButtonColorSwatch.Text = null; }
			// As on the other swatches, BackColor displays the color and Tag keeps it for later
			// reads, including an empty color.
			ButtonColorSwatch.BackColor = buttonCellType.ButtonColor;
			ButtonColorSwatch.Tag = buttonCellType.ButtonColor;
			if (buttonCellType.DarkColor.IsEmpty)
			{
				this.DarkColorSwatch.Text = Resources.GetString("Color_NotSet");
			}
			else { this.DarkColorSwatch.Text = null; }
			DarkColorSwatch.BackColor = buttonCellType.DarkColor;
			DarkColorSwatch.Tag = buttonCellType.DarkColor;
			if (buttonCellType.LightColor.IsEmpty)
			{
				this.LightColorSwatch.Text = Resources.GetString("Color_NotSet");
			}
			else { this.LightColorSwatch.Text = null; }
			LightColorSwatch.BackColor = buttonCellType.LightColor;
			LightColorSwatch.Tag = buttonCellType.LightColor;
			// Text and TextDown fill the two text boxes, and the two picture boxes below follow
			// the same normal and pressed pairing.
			this.NestedSecondTextBox.Text = buttonCellType.Text;
			this.NestedTextBox.Text = buttonCellType.TextDown;
			if (buttonCellType.TextColor.IsEmpty)
			{
				this.NestedFooterTextLabel.Text = Resources.GetString("Color_NotSet");
			}
			else { this.NestedFooterTextLabel.Text = null; }
			NestedFooterTextLabel.BackColor = buttonCellType.TextColor;
			NestedFooterTextLabel.Tag = buttonCellType.TextColor;
			this.NestedThirdCheckBox.Checked = buttonCellType.TwoState;
			this.NestedSecondCheckBox.Checked = buttonCellType.WordWrap;
			this.ButtonPicture.Image = buttonCellType.Picture;
			this.ButtonDownPicture.Image = buttonCellType.PictureDown;
			// ShadowSize is assigned to IntegerInput without widening its range.
			this.IntegerInput.Value = buttonCellType.ShadowSize;
			// These enum values are used as combo indexes, so each combo's items must keep the
			// enum's numeric order. A value past the last item throws.
			this.NestedFourthCombo.SelectedIndex = (Int32)buttonCellType.TextAlign;
			this.NestedFirstCombo.SelectedIndex = (Int32)buttonCellType.TextOrientation;
			// The (int) cast drops any fractional part of the angle. For example, 45.7 would give
			// 45.
			this.NestedCountUpDown.Value = (int)buttonCellType.TextRotationAngle;
			this.NestedFirstCheckBox.Checked = buttonCellType.UseVisualStyleBackColor;
			this.NestedFifthCombo.SelectedIndex = (Int32)buttonCellType.HotkeyPrefix;
			this.NestedThirdCombo.SelectedIndex = (Int32)buttonCellType.GradientMode;
			this.NestedSecondCombo.SelectedIndex = (Int32)buttonCellType.BackgroundStyle;
			if (buttonCellType.ButtonColor2.IsEmpty)
			{
				this.ButtonColor2Swatch.Text = Resources.GetString("Color_NotSet");
			}
			else { this.ButtonColor2Swatch.Text = null; }
			ButtonColor2Swatch.BackColor = buttonCellType.ButtonColor2;
			ButtonColor2Swatch.Tag = buttonCellType.ButtonColor2;
		}
		else if (CellType == SlotIndex.Slot01)
		{
			// A ct that is not a CheckBoxCellType shows the defaults of a new checkbox type.
			CheckBoxCellType cellType3 = new CheckBoxCellType();
			if (ct != null && ct is CheckBoxCellType)
			{
				cellType3 = (CheckBoxCellType)ct;
			}
			this.SortDeepFourthTextBox.Text = cellType3.Caption;
			this.SortDeepThirdTextBox.Text = cellType3.TextFalse;
			this.SortDeepSecondTextBox.Text = cellType3.TextIndeterminate;
			this.SortDeepTextBox.Text = cellType3.TextTrue;
			// The nine state images come from the type's Picture, with each state in its own
			// picture box.
			this.CheckFalseDisabledPicture.Image = cellType3.Picture.FalseDisabled;
			this.CheckFalsePressedPicture.Image = cellType3.Picture.FalsePressed;
			this.CheckFalsePicture.Image = cellType3.Picture.False;
			this.CheckTrueDisabledPicture.Image = cellType3.Picture.TrueDisabled;
			this.CheckTruePressedPicture.Image = cellType3.Picture.TruePressed;
			this.CheckTruePicture.Image = cellType3.Picture.True;
			this.CheckIndeterminateDisabledPicture.Image = cellType3.Picture.IndeterminateDisabled;
			this.CheckIndeterminatePressedPicture.Image = cellType3.Picture.IndeterminatePressed;
			this.CheckIndeterminatePicture.Image = cellType3.Picture.Indeterminate;
			SortDeepCheckBox.Checked = cellType3.ThreeState;
			this.SortDeepCombo.SelectedIndex = (Int32)cellType3.TextAlign;
			this.FilterRangeTenthCombo.SelectedIndex = (Int32)cellType3.HotkeyPrefix;
			this.DeepRangeTenthCombo.SelectedIndex = (Int32)cellType3.FocusRectangle;
		}
		else if (CellType == SlotIndex.Slot02)
		{
			// The combo page uses ct only when it is a ComboBoxCellType.
			ComboBoxCellType cellType4 = new ComboBoxCellType();
			if (ct != null && ct is ComboBoxCellType)
			{
				cellType4 = (ComboBoxCellType)ct;
			}
			// Items and ItemData fill two multiline boxes one entry per line, so line i of one box
			// pairs with line i of the other.
			SortSecondTextBox.Lines = cellType4.Items;
			SortTextBox.Lines = cellType4.ItemData;
			SortEnabledCheckBox.Checked = cellType4.Editable;
			// The range is set before the value, because assigning an out-of-range Value to
			// NumericUpDown throws.
			this.SortFourthUpDown.Maximum = Int32.MaxValue;
			this.SortFourthUpDown.Minimum = Int32.MinValue;
			this.SortFourthUpDown.Value = cellType4.ListOffset;
			this.SortThirdUpDown.Maximum = Int32.MaxValue;
			// The list width may be -1 but not lower. For example, a ListWidth of -2 would throw
			// on assignment.
			this.SortThirdUpDown.Minimum = -1;
			this.SortThirdUpDown.Value = cellType4.ListWidth;
			this.SortSecondUpDown.Maximum = Int32.MaxValue;
			// MaxDrop must be at least 1 and MaxLength at least 0, and each lower bound is set
			// just before its value.
			this.SortSecondUpDown.Minimum = 1;
			this.SortSecondUpDown.Value = cellType4.MaxDrop;
			this.SortUpDown.Maximum = Int32.MaxValue;
			this.SortUpDown.Minimum = 0;
			this.SortUpDown.Value = cellType4.MaxLength;
			// Any ButtonAlign other than Right, including Left, checks SortFirstOrderRadio.
			if (cellType4.ButtonAlign == FarPoint.Win.ButtonAlign.Right)
			{
				this.SortSecondOrderRadio.Checked = true;
			}
			else
			{
				this.SortFirstOrderRadio.Checked = true;
			}

			// Any ListAlignment other than Left checks SortAscRadio.
			if (cellType4.ListAlignment == FarPoint.Win.ListAlignment.Left)
			{
				this.SortDescRadio.Checked = true;
			}
			else
			{
				this.SortAscRadio.Checked = true;
			}

			// EditorValue String and Index each have a radio, and every other value checks
			// SortNoneRadio.
			if (cellType4.EditorValue == FarPoint.Win.Spread.CellType.EditorValue.String)
			{
				this.SortTextRadio.Checked = true;
			}
			else if (cellType4.EditorValue == FarPoint.Win.Spread.CellType.EditorValue.Index)
			{
				this.SortNumericRadio.Checked = true;
			}
			else
			{
				this.SortNoneRadio.Checked = true;
			}

			// These four combos take enum values as indexes, so their items must keep the enum's
			// order.
			this.SortSecondCombo.SelectedIndex = (Int32)cellType4.AcceptsArrowKeys;
			this.SortCombo.SelectedIndex = (Int32)cellType4.AutoSearch;
			this.SortFourthCombo.SelectedIndex = (Int32)cellType4.CharacterCasing;
			this.SortThirdCombo.SelectedIndex = (Int32)cellType4.CharacterSet;
		}
		else if (CellType == SlotIndex.Slot03)
		{
			CurrencyCellType cellType5 = new CurrencyCellType();
			if (ct != null && ct is CurrencyCellType)
			{
				cellType5 = (CurrencyCellType)ct;
			}
			this.ListExtraThirdCombo.SelectedIndex = (Int32)cellType5.AcceptsArrowKeys;
			this.ListInnerThirdTextBox.Text = cellType5.CurrencySymbol;
			// DecimalPlaces is assigned against the control's existing range, unlike the value
			// controls below, whose bounds are widened first.
			this.ListExtraThirdUpDown.Value = cellType5.DecimalPlaces;
			this.ListInnerSecondTextBox.Text = cellType5.DecimalSeparator;
			this.ListExtraThirdCheckBox.Checked = cellType5.FixedPoint;
			this.ListTailCombo.SelectedIndex = (Int32)cellType5.LeadingZero;
			// Both bounds are set to 28 nines before the values are assigned. A maximum or minimum
			// outside that span falls back to the bound on its own side.
			this.ListExtraFifthUpDown.Maximum = 9999999999999999999999999999M;
			this.ListExtraFifthUpDown.Minimum = -9999999999999999999999999999M;
			this.ListExtraFourthUpDown.Maximum = 9999999999999999999999999999M;
			this.ListExtraFourthUpDown.Minimum = -9999999999999999999999999999M;
			// A DecimalPlaces of -1 is shown with 2 decimal places.
			if (cellType5.DecimalPlaces == -1)
			{
				// With -1 the value controls use two decimal places. For example, a MaximumValue
				// of 12.5 is shown as 12.50.
				ListExtraFifthUpDown.DecimalPlaces = 2;
				ListExtraFourthUpDown.DecimalPlaces = 2;
			}
			else
			{
				ListExtraFifthUpDown.DecimalPlaces = cellType5.DecimalPlaces;
				ListExtraFourthUpDown.DecimalPlaces = cellType5.DecimalPlaces;
			}
			// For example, a MaximumValue of decimal.MinValue lies below the lower bound and is
			// shown as the upper bound of 28 nines, not the lower one.
			this.ListExtraFifthUpDown.Value = cellType5.MaximumValue > ListExtraFifthUpDown.Maximum || cellType5.MaximumValue < ListExtraFifthUpDown.Minimum ? ListExtraFifthUpDown.Maximum : cellType5.MaximumValue;
			// The minimum is checked the same way. A MinimumValue of decimal.MaxValue lies above
			// the upper bound and is shown as the lower bound.
			this.ListExtraFourthUpDown.Value = cellType5.MinimumValue < ListExtraFourthUpDown.Minimum || cellType5.MinimumValue > ListExtraFourthUpDown.Maximum ? ListExtraFourthUpDown.Minimum : cellType5.MinimumValue;
			// The format enums start at -1, so adding 1 turns them into list indexes. For example,
			// -1 becomes 0.
			this.ListTailSecondCombo.SelectedIndex = (Int32)(cellType5.NegativeFormat + 1);
			// PositiveFormat uses the same shift, so a value of 0 selects index 1.
			this.ListTailThirdCombo.SelectedIndex = (Int32)(cellType5.PositiveFormat + 1);
			this.ListTailCheckBox.Checked = cellType5.NegativeRed;
			this.ListInnerTextBox.Text = cellType5.Separator;
			this.ListInnerSecondCheckBox.Checked = cellType5.ShowCurrencySymbol;
			this.ListInnerFirstCheckBox.Checked = cellType5.ShowSeparator;
			this.ListExtraSecondCheckBox.Checked = cellType5.SpinButton;
			// The increment controls get the full decimal range before the value is assigned, so
			// any increment fits.
			this.ListExtraSecondUpDown.DecimalPlaces = 5;
			this.ListExtraSecondUpDown.Minimum = decimal.MinValue;
			this.ListExtraSecondUpDown.Maximum = decimal.MaxValue;
			this.ListExtraSecondUpDown.Value = (decimal)cellType5.SpinDecimalIncrement;
			// Increment, the step for one spin click, is set after Value: 0.01 for the decimal
			// increment control and 1 for the integer one.
			this.ListExtraSecondUpDown.Increment = 0.01M;
			this.ListExtraUpDown.DecimalPlaces = 5;
			this.ListExtraUpDown.Maximum = decimal.MaxValue;
			this.ListExtraUpDown.Minimum = decimal.MinValue;
			this.ListExtraUpDown.Value = (decimal)cellType5.SpinIntegerIncrement;
			this.ListExtraUpDown.Increment = 1;
			this.ListExtraCheckBox.Checked = cellType5.SpinWrap;
			// StringTrim, TextOrientation and ButtonAlign are used directly as combo indexes.
			this.ListExtraFourthCombo.SelectedIndex = (Int32)cellType5.StringTrim;
			this.ListExtraSecondCombo.SelectedIndex = (Int32)cellType5.TextOrientation;
			this.HideCheck.Checked = cellType5.WordWrap;
			this.DeepRangeFifthCheckBox.Checked = cellType5.ShrinkToFit;
			this.ListExtraFourthCheckBox.Checked = cellType5.DropDownButton;
			this.ListExtraCombo.SelectedIndex = (Int32)cellType5.ButtonAlign;
			// The rotation angle goes into bodyStyle's Angle, not into a control. Each text-like
			// page uses its own object for this, such as headerStyle for dates and footerStyle for
			// text.
			this.bodyStyle.Angle = (int)cellType5.TextRotationAngle;
			// CurrencyNullText is filled from the page's currency instance, independent of the
			// cachedText field set earlier from ct.
			CurrencyNullText.Text = cellType5.NullDisplay;
		}
		else if (CellType == SlotIndex.Slot04)
		{
			DateTimeCellType cellType6 = new DateTimeCellType();
			if (ct != null && ct is DateTimeCellType)
			{
				cellType6 = (DateTimeCellType)ct;
			}
			this.FilterRangeSixthCombo.SelectedIndex = (Int32)cellType6.AcceptsArrowKeys;
			this.FilterRangeSeventhTextBox.Text = cellType6.AMString;
			this.FilterRangeSixthTextBox.Text = cellType6.PMString;
			this.FilterRangeNinthTextBox.Text = cellType6.DateSeparator;
			this.FilterRangeEighthTextBox.Text = cellType6.TimeSeparator;
			// DateTimeFormat's numeric value is the list index.
			this.FilterRangeSecondCombo.SelectedIndex = (Int32)cellType6.DateTimeFormat;
			// Under Japanese culture the calendar list starts with the Japanese calendar, which
			// moves both Gregorian entries down by one index. Any other calendar leaves the
			// selection unchanged.
			if (IsJapaneseCulture)
			{
				if (cellType6.Calendar is JapaneseCalendar)
				{
					this.FilterRangeCombo.SelectedIndex = 0;
				}
				else if (cellType6.Calendar is GregorianCalendar)
				{
					if (((GregorianCalendar)cellType6.Calendar).CalendarType == GregorianCalendarTypes.USEnglish)
					{
						this.FilterRangeCombo.SelectedIndex = 1;
					}
					else
					{
						// For example, a Gregorian calendar of the Localized type selects index 2
						// under Japanese culture and index 1 otherwise.
						this.FilterRangeCombo.SelectedIndex = 2;
					}
				}
			}
			else
			{
				// Outside Japanese culture a JapaneseCalendar matches nothing, so the calendar
				// combo keeps its previous selection.
				if (cellType6.Calendar is GregorianCalendar)
				{
					if (((GregorianCalendar)cellType6.Calendar).CalendarType == GregorianCalendarTypes.USEnglish)
					{
						this.FilterRangeCombo.SelectedIndex = 0;
					}
					else
					{
						this.FilterRangeCombo.SelectedIndex = 1;
					}
				}
			}
			this.FilterRangeTextBox.Text = cellType6.UserDefinedFormat;
			// The four name arrays each fill a multiline box, one name per line.
			this.FilterRangeSecondTextBox.Lines = cellType6.DayNames;
			this.FilterRangeThirdTextBox.Lines = cellType6.MonthNames;
			this.FilterRangeFourthTextBox.Lines = cellType6.ShortDayNames;
			this.FilterRangeFifthTextBox.Lines = cellType6.ShortMonthNames;
			// The pickers are opened to their full range before values are assigned, so no
			// assignment falls outside Min/MaxDate.
			this.FilterRangeEndPicker.Visible = false;
			FilterRangeEndPicker.MaxDate = System.Windows.Forms.DateTimePicker.MaxDateTime;
			FilterRangeEndPicker.MinDate = System.Windows.Forms.DateTimePicker.MinDateTime;
			FilterRangePicker.Visible = false;
			FilterRangePicker.MaxDate = System.Windows.Forms.DateTimePicker.MaxDateTime;
			FilterRangePicker.MinDate = System.Windows.Forms.DateTimePicker.MinDateTime;
			FilterEndPicker.MaxDate = System.Windows.Forms.DateTimePicker.MaxDateTime;
			FilterEndPicker.MinDate = System.Windows.Forms.DateTimePicker.MinDateTime;
			FilterStartPicker.MaxDate = System.Windows.Forms.DateTimePicker.MaxDateTime;
			FilterStartPicker.MinDate = System.Windows.Forms.DateTimePicker.MinDateTime;
			// The maximum and minimum dates go into the first cell of two spread views; the
			// pickers carry only the times.
			this.FilterSecondSpreadView.ActiveSheet.Cells[0, 0].Value = cellType6.MaximumDate;
			// Only the time part matters here. The ticks of the time of day are added to the
			// picker's earliest date, so for example 13:30 shows as 13:30 on that date.
			FilterEndPicker.Value = new DateTime(1753, 1, 1, 0, 0, 0).AddTicks(System.Convert.ToInt64(cellType6.MaximumTime.Ticks));
			this.FilterSpreadView.ActiveSheet.Cells[0, 0].Value = cellType6.MinimumDate;
			// The minimum time follows the same rule. For example, 08:15 adds 297,000,000,000
			// ticks (8.25 h × 3,600 s × 10,000,000) to the picker's minimum date.
			FilterStartPicker.Value = new DateTime(1753, 1, 1, 0, 0, 0).AddTicks(System.Convert.ToInt64(cellType6.MinimumTime.Ticks));
			// headerStyle receives the date page's rotation angle, as bodyStyle does on the
			// currency page.
			this.headerStyle.Angle = (int)cellType6.TextRotationAngle;
			this.DeepRangeFirstCheckBox.Checked = cellType6.SimpleEdit;
			this.FilterRangeFourthCheckBox.Checked = cellType6.SpinButton;
			this.FilterRangeFifthCombo.SelectedIndex = (Int32)cellType6.StringTrim;
			this.FilterRangeFourthCombo.SelectedIndex = (Int32)cellType6.TextOrientation;
			this.FilterRangeFifthCheckBox.Checked = cellType6.WordWrap;
			this.AutoOptionBox.Checked = cellType6.ShrinkToFit;
			this.FilterRangeThirdCheckBox.Checked = cellType6.DropDownButton;
			this.FilterRangeThirdCombo.SelectedIndex = (Int32)cellType6.ButtonAlign;
			// EditorValue String and DateTime each have a radio, and every other value checks
			// FilterRangeFirstRadio.
			if (cellType6.EditorValue == FarPoint.Win.Spread.CellType.DateTimeEditorValue.String)
			{
				this.FilterRangeThirdRadio.Checked = true;
			}
			else if (cellType6.EditorValue == FarPoint.Win.Spread.CellType.DateTimeEditorValue.DateTime)
			{
				this.FilterRangeSecondRadio.Checked = true;
			}
			else
			{
				this.FilterRangeFirstRadio.Checked = true;
			}
			// The six calendar header settings are enum values used directly as combo indexes.
			DeepRangeSeventhCombo.SelectedIndex = (int)cellType6.CalendarSingleLineHeader;
			DeepRangeSecondCombo.SelectedIndex = (int)cellType6.CalendarYearHeaderStyle;
			DeepRangeFirstCombo.SelectedIndex = (int)cellType6.CalendarMonthHeaderStyle;
			DeepRangeThirdCombo.SelectedIndex = (int)cellType6.CalendarYearHeaderDock;
			DeepRangeFourthCombo.SelectedIndex = (int)cellType6.CalendarMonthHeaderDock;
			DeepRangeFifthCombo.SelectedIndex = (int)cellType6.CalendarWeekdayHeaderDock;
			// The three header heights are assigned against each control's existing range, which
			// is not widened here.
			DeepRangeFirstUpDown.Value = cellType6.CalendarMonthHeaderHeight;
			DeepRangeSecondUpDown.Value = cellType6.CalendarYearHeaderHeight;
			DeepRangeThirdUpDown.Value = cellType6.CalendarWeekdayHeaderHeight;
			DeepRangeCheckBox.Checked = cellType6.CalendarShowSurroundingDays;
			// This fallback text is used when Resources is null. The other pages call Resources
			// directly.
			string strNotSet = "Not Set";
			if (Resources != null)
			{
				strNotSet = Convert.ToString(Resources.GetString("Color_NotSet"));
			}
			// All nine calendar swatches share CellContextMenu.
			CalDayBackColorSwatch.ContextMenuStrip = CellContextMenu;
			CalDayForeColorSwatch.ContextMenuStrip = CellContextMenu;
			CalWeekdayBackColorSwatch.ContextMenuStrip = CellContextMenu;
			CalWeekdayForeColorSwatch.ContextMenuStrip = CellContextMenu;
			CalMonthBackColorSwatch.ContextMenuStrip = CellContextMenu;
			CalMonthForeColorSwatch.ContextMenuStrip = CellContextMenu;
			CalYearBackColorSwatch.ContextMenuStrip = CellContextMenu;
			CalYearForeColorSwatch.ContextMenuStrip = CellContextMenu;
			CalSurroundColorSwatch.ContextMenuStrip = CellContextMenu;
			// Unlike the other swatches, an empty calendar color leaves BackColor and Tag
			// untouched.
			if (cellType6.CalendarDayBackColor.IsEmpty)
			{
				this.CalDayBackColorSwatch.Text = strNotSet;
			}
			else
			{
				// A set color clears the text with an empty string where other pages use null;
				// either way the swatch shows no text.
				this.CalDayBackColorSwatch.Text = "";
				CalDayBackColorSwatch.BackColor = cellType6.CalendarDayBackColor;
				CalDayBackColorSwatch.Tag = cellType6.CalendarDayBackColor;
			}
			if (cellType6.CalendarDayForeColor.IsEmpty)
			{
				this.CalDayForeColorSwatch.Text = strNotSet;
			}
			else
			{
				this.CalDayForeColorSwatch.Text = "";
				CalDayForeColorSwatch.BackColor = cellType6.CalendarDayForeColor;
				CalDayForeColorSwatch.Tag = cellType6.CalendarDayForeColor;
			}
			if (cellType6.CalendarWeekdayBackColor.IsEmpty)
			{
				this.CalWeekdayBackColorSwatch.Text = strNotSet;
			}
			else
			{
				this.CalWeekdayBackColorSwatch.Text = "";
				CalWeekdayBackColorSwatch.BackColor = cellType6.CalendarWeekdayBackColor;
				CalWeekdayBackColorSwatch.Tag = cellType6.CalendarWeekdayBackColor;
			}
			if (cellType6.CalendarWeekdayForeColor.IsEmpty)
			{
				this.CalWeekdayForeColorSwatch.Text = strNotSet;
			}
			else
			{
				this.CalWeekdayForeColorSwatch.Text = "";
				CalWeekdayForeColorSwatch.BackColor = cellType6.CalendarWeekdayForeColor;
				CalWeekdayForeColorSwatch.Tag = cellType6.CalendarWeekdayForeColor;
			}
			if (cellType6.CalendarMonthBackColor.IsEmpty)
			{
				this.CalMonthBackColorSwatch.Text = strNotSet;
			}
			else
			{
				this.CalMonthBackColorSwatch.Text = "";
				CalMonthBackColorSwatch.BackColor = cellType6.CalendarMonthBackColor;
				CalMonthBackColorSwatch.Tag = cellType6.CalendarMonthBackColor;
			}
			if (cellType6.CalendarMonthForeColor.IsEmpty)
			{
				this.CalMonthForeColorSwatch.Text = strNotSet;
			}
			else
			{
				this.CalMonthForeColorSwatch.Text = "";
				CalMonthForeColorSwatch.BackColor = cellType6.CalendarMonthForeColor;
				CalMonthForeColorSwatch.Tag = cellType6.CalendarMonthForeColor;
			}
			if (cellType6.CalendarYearBackColor.IsEmpty)
			{
				this.CalYearBackColorSwatch.Text = strNotSet;
			}
			else
			{
				this.CalYearBackColorSwatch.Text = "";
				CalYearBackColorSwatch.BackColor = cellType6.CalendarYearBackColor;
				CalYearBackColorSwatch.Tag = cellType6.CalendarYearBackColor;
			}
			if (cellType6.CalendarYearForeColor.IsEmpty)
			{
				this.CalYearForeColorSwatch.Text = strNotSet;
			}
			else
			{
				this.CalYearForeColorSwatch.Text = "";
				CalYearForeColorSwatch.BackColor = cellType6.CalendarYearForeColor;
				CalYearForeColorSwatch.Tag = cellType6.CalendarYearForeColor;
			}
			if (cellType6.CalendarSurroundingDaysColor.IsEmpty)
			{
				this.CalSurroundColorSwatch.Text = strNotSet;
			}
			else
			{
				this.CalSurroundColorSwatch.Text = "";
				CalSurroundColorSwatch.BackColor = cellType6.CalendarSurroundingDaysColor;
				CalSurroundColorSwatch.Tag = cellType6.CalendarSurroundingDaysColor;
			}
			// The four calendar fonts go into the font pickers as OriginalFont, in the order day,
			// weekday, month and year.
			this.fontPickerNormal.OriginalFont = cellType6.CalendarDayFont;
			this.fontPickerBold.OriginalFont = cellType6.CalendarWeekdayFont;
			this.fontPickerItalic.OriginalFont = cellType6.CalendarMonthFont;
			this.fontPickerUnderline.OriginalFont = cellType6.CalendarYearFont;
			DateTimeNullText.Text = cellType6.NullDisplay;
		}
		else if (CellType == SlotIndex.Slot05)
		{
			GeneralCellType cellType7 = new GeneralCellType();
			if (ct != null && ct is GeneralCellType)
			{
				cellType7 = (GeneralCellType)ct;
				// A combo entry of 1 means the format object is set, and 0 means it is null.
				if (cellType7.DateTimeFormat != null)
				{
					this.ListLastCombo.SelectedIndex = 1;
				}
				else
				{
					this.ListLastCombo.SelectedIndex = 0;
				}
				if (cellType7.NumberFormat != null)
				{
					this.ListLastSixthCombo.SelectedIndex = 1;
				}
				else
				{
					this.ListLastSixthCombo.SelectedIndex = 0;
				}
			}
			else
			{
				// A new GeneralCellType has its formats cleared, so both grids show nothing.
				cellType7.DateTimeFormat = null;
				cellType7.NumberFormat = null;
				this.ListLastCombo.SelectedIndex = 0;
				this.ListLastSixthCombo.SelectedIndex = 0;
			}

			// TextOrientation, StringTrim, AcceptsArrowKeys and ButtonAlign are used directly as
			// combo indexes.
			this.ListLastSecondCombo.SelectedIndex = (Int32)cellType7.TextOrientation;
			this.ListLastFourthCombo.SelectedIndex = (Int32)cellType7.StringTrim;
			this.ListLastTextBox.Text = cellType7.FormatString;
			this.ListLastFifthCombo.SelectedIndex = (Int32)cellType7.AcceptsArrowKeys;
			// Each property grid shows its format object, and a null format leaves that grid
			// empty.
			ListLastPropertyGrid.SelectedObject = cellType7.DateTimeFormat;
			this.ListLastFifthCheckBox.Checked = cellType7.NegativeRed;
			this.ListLastFourthCheckBox.Checked = cellType7.IsDateFormat;
			this.FormatPropertyGrid.SelectedObject = cellType7.NumberFormat;
			this.ListLastCheckBox.Checked = cellType7.WordWrap;
			this.DeepRangeThirdCheckBox.Checked = cellType7.ShrinkToFit;
			this.ListLastSecondCheckBox.Checked = cellType7.DropDownButton;
			this.ListLastThirdCheckBox.Checked = cellType7.Multiline;
			this.ListLastThirdCombo.SelectedIndex = (Int32)cellType7.ButtonAlign;
			// activeStyle receives the general page's rotation angle.
			this.activeStyle.Angle = (int)cellType7.TextRotationAngle;
			DeepRangeSecondTextBox.Text = cellType7.NullDisplay;
		}
		else if (CellType == SlotIndex.Slot06)
		{
			HyperLinkCellType cellType8 = new HyperLinkCellType();
			if (ct != null && ct is HyperLinkCellType)
			{
				cellType8 = (HyperLinkCellType)ct;
				// The link text comes from ct when it is a HyperLinkCellType. Otherwise a string
				// value is shown, and any other value leaves the box unchanged.
				ImageUrlTextBox.Text = cellType8.Text;
			}
			else if (obj is string)
			{
				ImageUrlTextBox.Text = obj.ToString();
			}

			this.DeepRangeNinthCombo.SelectedIndex = (Int32)cellType8.StringTrim;
			// The editor receives as many entries as the longest of the three arrays. For example,
			// lengths 3, 1 and 2 give 3 entries.
			int linksCount = Math.Max(cellType8.Links == null ? 0 : cellType8.Links.Length, cellType8.LinkAreas == null ? 0 : cellType8.LinkAreas.Length);
			// The tooltip count joins the comparison, so the array is sized by whichever of links,
			// areas or tooltips is longest.
			linksCount = Math.Max(linksCount, System.Convert.ToInt32(cellType8.LinkToolTips == null ? 0 : cellType8.LinkToolTips.Length));
			// With no links, areas or tooltips, hyperlinkEditor.Links is not reassigned and keeps
			// the entries it held before.
			if (linksCount > 0)
			{
				int linksCounter = 0;
				// A new array is created whenever there are links, so every slot starts null and
				// receives a fresh HyperLink below.
				hyperlinkEditor.Links = new FarPoint.Win.Spread.Dialogs.HyperLink[linksCount];
				for (linksCounter = 0; linksCounter <= linksCount - 1; linksCounter++)
				{
					if (hyperlinkEditor.Links[linksCounter] == null)
					{
						hyperlinkEditor.Links[linksCounter] = new FarPoint.Win.Spread.Dialogs.HyperLink();
					}
					// Shorter arrays throw on the higher indexes. Those errors are swallowed, so
					// that field keeps its default.
					try
					{
						// A null array is skipped by this check, and an index past the end of a
						// shorter array is caught, so in both cases the entry keeps its default.
						if (cellType8.Links != null)
						{
							hyperlinkEditor.Links[linksCounter].Link = cellType8.Links[linksCounter];
						}
					}
					catch (Exception)
					{
					}
					try
					{
						if (cellType8.LinkAreas != null)
						{
							hyperlinkEditor.Links[linksCounter].LinkArea = cellType8.LinkAreas[linksCounter];
						}
					}
					catch (Exception)
					{
					}
					try
					{
						if (cellType8.LinkToolTips != null)
						{
							hyperlinkEditor.Links[linksCounter].LinkToolTip = cellType8.LinkToolTips[linksCounter];
						}
					}
					catch (Exception)
					{
					}
				}

			}

			if (cellType8.LinkColor.IsEmpty)
			{
				this.ImageNoteLabel.Text = Resources.GetString("Color_NotSet");
			}
			else { this.ImageNoteLabel.Text = null; }
			// The link and visited-link colors follow the swatch pattern of the other pages, with
			// Tag holding the exact color.
			ImageNoteLabel.BackColor = cellType8.LinkColor;
			ImageNoteLabel.Tag = cellType8.LinkColor;
			if (cellType8.VisitedLinkColor.IsEmpty)
			{
				this.ImageInfoLabel.Text = Resources.GetString("Color_NotSet");
			}
			else { this.ImageInfoLabel.Text = null; }
			ImageInfoLabel.BackColor = cellType8.VisitedLinkColor;
			ImageInfoLabel.Tag = cellType8.VisitedLinkColor;
		}
		else if (CellType != SlotIndex.Slot07)
		{
			if (CellType == SlotIndex.Slot08)
			{
				// This page and Slot17 both read a TextCellType but fill different controls.
				TextCellType cellType9 = new TextCellType();
				if (ct != null && ct is TextCellType)
				{
					cellType9 = (TextCellType)ct;
				}
				// A string value is copied into ImageTooltipTextBox, and any other value leaves it
				// unchanged.
				if (obj is string)
				{
					ImageTooltipTextBox.Text = obj.ToString();
				}
				this.ImageStretchCheckBox.Checked = cellType9.Multiline;
				this.ImageTileCheckBox.Checked = cellType9.WordWrap;
				this.FirstComboBox.SelectedIndex = (Int32)cellType9.TextOrientation;
				this.ImageLayerCombo.SelectedIndex = (Int32)cellType9.StringTrim;
				// The rotation angle is placed in ImageOpacityUpDown without widening its range.
				this.ImageOpacityUpDown.Value = (decimal)cellType9.TextRotationAngle;
				DeepRangeSeventhTextBox.Text = cellType9.NullDisplay;
			}
			else if (CellType == SlotIndex.Slot19)
			{
				ListBoxCellType cellType10 = new ListBoxCellType();
				if (ct != null && ct is ListBoxCellType)
				{
					cellType10 = (ListBoxCellType)ct;
				}
				this.FilterRangeInnerSixthUpDown.Maximum = Int32.MaxValue;
				// ItemHeight may be -1 but not lower, and the range is set before the value.
				this.FilterRangeInnerSixthUpDown.Minimum = -1;
				this.FilterRangeInnerSixthUpDown.Value = cellType10.ItemHeight;
				FilterRangeEleventhTextBox.Lines = cellType10.Items;
				FilterRangeTenthTextBox.Lines = cellType10.ItemData;
				// EditorValue String and Index each have a radio, and every other value checks
				// FilterRangeFourthRadio.
				if (cellType10.EditorValue == FarPoint.Win.Spread.CellType.EditorValue.String)
				{
					this.FilterRangeSixthRadio.Checked = true;
				}
				else if (cellType10.EditorValue == FarPoint.Win.Spread.CellType.EditorValue.Index)
				{
					this.FilterRangeFifthRadio.Checked = true;
				}
				else
				{
					this.FilterRangeFourthRadio.Checked = true;
				}

				this.DeepRangeEighthCombo.SelectedIndex = (Int32)cellType10.SelectionMode;
			}
			else if (CellType == SlotIndex.Slot09)
			{
				MaskCellType cellType11 = new MaskCellType();
				if (ct != null && ct is MaskCellType)
				{
					cellType11 = (MaskCellType)ct;
				}
				this.FilterFourthCombo.SelectedIndex = (Int32)cellType11.AcceptsArrowKeys;
				this.SortDeepSeventhTextBox.Text = cellType11.Mask;
				// MaskChar is shown as its one-character text.
				this.SortDeepEighthTextBox.Text = cellType11.MaskChar.ToString();
				this.FilterThirdCombo.SelectedIndex = (Int32)cellType11.StringTrim;
				this.FilterCombo.SelectedIndex = (Int32)cellType11.TextOrientation;
				this.FilterCheckBox.Checked = cellType11.WordWrap;
				this.DeepRangeSeventhCheckBox.Checked = cellType11.ShrinkToFit;
				this.FilterSecondCheckBox.Checked = cellType11.DropDownButton;
				this.FilterSecondCombo.SelectedIndex = (Int32)cellType11.ButtonAlign;
				// The custom mask characters are kept in listItems as well as shown in the sheet.
				this.listItems = cellType11.CustomMaskCharacters;
				// Custom mask characters fill the rows of the sheet's first column, one per row,
				// starting at row 0.
				if (this.listItems != null)
				{
					int i = 0;
					// Row i of the first column receives entry i. Rows past the end of the array
					// are not cleared here.
					for (i = 0; i <= this.listItems.Length - 1; i++)
					{
						this.FilterRangeThirdSheet.Cells[i, 0].Text = this.listItems[i];
					}
				}
				this.fifthDependentPanel.Angle = (int)cellType11.TextRotationAngle;
				DeepRangeEighthTextBox.Text = cellType11.NullDisplay;
			}
			else if (CellType == SlotIndex.Slot20)
			{
				MultiColumnComboBoxCellType cellType12 = new MultiColumnComboBoxCellType();
				if (ct != null && ct is MultiColumnComboBoxCellType)
				{
					cellType12 = (MultiColumnComboBoxCellType)ct;
				}
				this.FilterRangeInnerCheckBox.Checked = cellType12.Editable;
				this.FilterRangeInnerFourthUpDown.Maximum = Int32.MaxValue;
				this.FilterRangeInnerFourthUpDown.Minimum = Int32.MinValue;
				this.FilterRangeInnerFourthUpDown.Value = cellType12.ListOffset;
				// ListWidth's range is set here, but its value is assigned only after
				// DataColumn's. Both controls allow -1.
				this.FilterRangeInnerThirdUpDown.Maximum = Int32.MaxValue;
				this.FilterRangeInnerThirdUpDown.Minimum = -1;
				this.FilterRangeInnerFifthUpDown.Maximum = Int32.MaxValue;
				this.FilterRangeInnerFifthUpDown.Minimum = -1;
				this.FilterRangeInnerFifthUpDown.Value = cellType12.DataColumn;
				this.FilterRangeInnerThirdUpDown.Value = cellType12.ListWidth;
				this.FilterRangeInnerSecondUpDown.Maximum = Int32.MaxValue;
				this.FilterRangeInnerSecondUpDown.Minimum = 1;
				this.FilterRangeInnerSecondUpDown.Value = cellType12.MaxDrop;
				if (cellType12.ListAlignment == FarPoint.Win.ListAlignment.Left)
				{
					this.FilterRangeInnerSecondRadio.Checked = true;
				}
				else
				{
					this.FilterRangeInnerFirstRadio.Checked = true;
				}

				// Left checks FilterRangeInnerFourthRadio, and any other alignment checks
				// FilterRangeInnerThirdRadio.
				if (cellType12.ButtonAlign == FarPoint.Win.ButtonAlign.Left)
				{
					this.FilterRangeInnerFourthRadio.Checked = true;
				}
				else
				{
					this.FilterRangeInnerThirdRadio.Checked = true;
				}

				this.FilterRangeInnerThirdCombo.SelectedIndex = (Int32)cellType12.AcceptsArrowKeys;
				this.FilterRangeInnerSecondCombo.SelectedIndex = (Int32)cellType12.AutoSearch;
				this.FilterRangeInnerCombo.SelectedIndex = (Int32)cellType12.StringTrim;
				this.FilterRangeInnerUpDown.Maximum = Int32.MaxValue;
				// ColumnEdit must be zero or more.
				this.FilterRangeInnerUpDown.Minimum = 0;
				this.FilterRangeInnerUpDown.Value = cellType12.ColumnEdit;
			}

			else if (CellType == SlotIndex.Slot10)
			{
				MultiOptionCellType cellType13 = new MultiOptionCellType();
				if (ct != null && ct is MultiOptionCellType)
				{
					cellType13 = (MultiOptionCellType)ct;
				}

				this.SortDeepTailCombo.SelectedIndex = (Int32)cellType13.TextAlign;
				this.SortDeepSixthTextBox.Lines = cellType13.Items;
				this.SortDeepFifthTextBox.Lines = cellType13.ItemData;
				// Vertical checks SortDeepFifthRadio, and every other orientation checks
				// SortDeepFourthRadio.
				if (cellType13.Orientation == RadioOrientation.Vertical)
				{
					this.SortDeepFifthRadio.Checked = true;
				}
				else
				{
					this.SortDeepFourthRadio.Checked = true;
				}

				this.SortDeepTailCheckBox.Checked = cellType13.UseMnemonic;
				// Only the four false and true images, normal and pressed, are shown on this page.
				this.MultiFalsePicture.Image = cellType13.Picture.False;
				this.MultiFalsePressedPicture.Image = cellType13.Picture.FalsePressed;
				this.MultiTruePicture.Image = cellType13.Picture.True;
				this.MultiTruePressedPicture.Image = cellType13.Picture.TruePressed;

				if (cellType13.EditorValue == FarPoint.Win.Spread.CellType.EditorValue.String)
				{
					this.SortDeepThirdRadio.Checked = true;
				}
				else if (cellType13.EditorValue == FarPoint.Win.Spread.CellType.EditorValue.Index)
				{
					this.SortDeepSecondRadio.Checked = true;
				}
				else
				{
					this.SortDeepFirstRadio.Checked = true;
				}

			}

			else if (CellType == SlotIndex.Slot11)
			{
				NumberCellType cellType14 = new NumberCellType();
				if (ct != null && ct is NumberCellType)
				{
					cellType14 = (NumberCellType)ct;
				}
				this.ListSortOrderCombo.SelectedIndex = (Int32)cellType14.AcceptsArrowKeys;
				// DecimalPlaces outside -1..15 is shown as -1.
				this.ListFirstUpDown.Value = cellType14.DecimalPlaces > 15 || cellType14.DecimalPlaces < -1 ? -1 : cellType14.DecimalPlaces;
				this.ListSecondTextBox.Text = cellType14.DecimalSeparator;
				this.ListEnabledCheckBox.Checked = cellType14.FixedPoint;
				this.ListCombo.SelectedIndex = (Int32)cellType14.LeadingZero;
				// The two value controls take the unclamped DecimalPlaces. For example, 20 shows
				// as -1 in ListFirstUpDown but gives both controls 20 decimal places.
				if (cellType14.DecimalPlaces == -1)
				{
					this.ListThirdUpDown.DecimalPlaces = 2;
					this.ListSecondUpDown.DecimalPlaces = 2;
				}
				else
				{
					this.ListThirdUpDown.DecimalPlaces = cellType14.DecimalPlaces;
					this.ListSecondUpDown.DecimalPlaces = cellType14.DecimalPlaces;
				}
				// The range is set after the decimal places and before the values. A MaximumValue
				// or MinimumValue beyond 15 nines throws on assignment.
				this.ListThirdUpDown.Maximum = 999999999999999;
				this.ListThirdUpDown.Minimum = -999999999999999;
				this.ListSecondUpDown.Maximum = 999999999999999;
				this.ListSecondUpDown.Minimum = -999999999999999;
				// For example, a MaximumValue of 1,000,000,000,000,000 is one above the bound and
				// throws.
				this.ListThirdUpDown.Value = (decimal)cellType14.MaximumValue;
				this.ListSecondUpDown.Value = (decimal)cellType14.MinimumValue;
				// Only the negative format has a combo on the number page, shifted by one as on
				// the currency page.
				this.ListSortCombo.SelectedIndex = (Int32)(cellType14.NegativeFormat + 1);
				this.ListSortCheckBox.Checked = cellType14.NegativeRed;
				this.ListFirstTextBox.Text = cellType14.Separator;
				this.ListFourthCheckBox.Checked = cellType14.ShowSeparator;
				this.ListThirdCheckBox.Checked = cellType14.SpinButton;
				this.ListSecondCheckBox.Checked = cellType14.SpinWrap;
				this.ListFifthUpDown.DecimalPlaces = 5;
				this.ListFifthUpDown.Maximum = decimal.MaxValue;
				this.ListFifthUpDown.Minimum = decimal.MinValue;
				// The two increment controls get the full decimal range and five decimal places
				// before their values, as on the currency page.
				this.ListFifthUpDown.Value = (decimal)cellType14.SpinDecimalIncrement;
				this.ListFifthUpDown.Increment = 0.01M;
				this.ListFourthUpDown.DecimalPlaces = 5;
				this.ListFourthUpDown.Maximum = decimal.MaxValue;
				this.ListFourthUpDown.Minimum = decimal.MinValue;
				this.ListFourthUpDown.Value = (decimal)cellType14.SpinIntegerIncrement;
				this.ListFourthUpDown.Increment = 1;
				this.ListGroupCombo.SelectedIndex = (Int32)cellType14.StringTrim;
				this.ListFilterCombo.SelectedIndex = (Int32)cellType14.TextOrientation;
				this.ListFilterCheckBox.Checked = cellType14.WordWrap;
				this.ListItemCheckBox.Checked = cellType14.DropDownButton;
				this.ListItemCombo.SelectedIndex = (Int32)cellType14.ButtonAlign;
				// borderStyle receives the number page's rotation angle.
				this.borderStyle.Angle = (int)cellType14.TextRotationAngle;
				// The fraction options come from the same number type after the rotation angle.
				this.FilterRangeInnerEighthCheckBox.Checked = cellType14.FractionMode;
				this.FilterRangeInnerSeventhCheckBox.Checked = cellType14.FractionRenderOnly;
				this.FilterRangeInnerSixthCheckBox.Checked = cellType14.FractionConvertWholeNumbers;
				this.FilterRangeInnerTextBox.Text = cellType14.FractionCustomFormat;
				// Denominator digits outside 1..15 are shown as 3.
				this.FilterRangeInnerSeventhUpDown.Value = cellType14.FractionDenominatorDigits > 15 || cellType14.FractionDenominatorDigits < 1 ? 3 : cellType14.FractionDenominatorDigits;
				// FractionDenominatorPrecision's numeric value is the combo index.
				this.FilterRangeInnerSixthCombo.SelectedIndex = (Int32)cellType14.FractionDenominatorPrecision;
				DeepRangeFifthTextBox.Text = cellType14.NullDisplay;
			}
			else if (CellType == SlotIndex.Slot12)
			{
				PercentCellType cellType15 = new PercentCellType();
				if (ct != null && ct is PercentCellType)
				{
					cellType15 = (PercentCellType)ct;
				}
				this.DeepOptionCombo.SelectedIndex = (Int32)cellType15.AcceptsArrowKeys;
				// This uses the same clamp as the number page, so a DecimalPlaces of 16 or -2 is
				// shown as -1.
				this.DeepFirstUpDown.Value = cellType15.DecimalPlaces > 15 || cellType15.DecimalPlaces < -1 ? -1 : cellType15.DecimalPlaces;
				this.DeepMiddleTextBox.Text = cellType15.DecimalSeparator;
				this.DeepLastTextBox.Text = cellType15.PercentSign;
				this.DeepCheckBox.Checked = cellType15.FixedPoint;
				this.DeepCombo.SelectedIndex = (Int32)cellType15.LeadingZero;
				if (cellType15.DecimalPlaces == -1)
				{
					DeepSecondUpDown.DecimalPlaces = 2;
					DeepThirdUpDown.DecimalPlaces = 2;
				}
				else
				{
					DeepSecondUpDown.DecimalPlaces = cellType15.DecimalPlaces;
					DeepThirdUpDown.DecimalPlaces = cellType15.DecimalPlaces;
				}
				// Here each control's range is set just before its own value, which keeps the same
				// rule as the number page: every range is in place before its value.
				DeepSecondUpDown.Maximum = 999999999999999;
				DeepSecondUpDown.Minimum = -999999999999999;
				DeepSecondUpDown.Value = (decimal)cellType15.MaximumValue;
				DeepThirdUpDown.Maximum = 999999999999999;
				DeepThirdUpDown.Minimum = -999999999999999;
				DeepThirdUpDown.Value = (decimal)cellType15.MinimumValue;
				// The percent page shows both the negative and positive formats, each shifted by
				// one.
				this.DeepSecondCombo.SelectedIndex = (Int32)(cellType15.NegativeFormat + 1);
				this.DeepToggleCheckBox.Checked = cellType15.NegativeRed;
				this.DeepThirdCombo.SelectedIndex = (Int32)(cellType15.PositiveFormat + 1);
				this.DeepFirstTextBox.Text = cellType15.Separator;
				this.DeepFourthCheckBox.Checked = cellType15.ShowSeparator;
				this.DeepThirdCheckBox.Checked = cellType15.SpinButton;
				this.DeepFifthUpDown.DecimalPlaces = 5;
				this.DeepFifthUpDown.Maximum = decimal.MaxValue;
				this.DeepFifthUpDown.Minimum = decimal.MinValue;
				this.DeepFifthUpDown.Value = (decimal)cellType15.SpinDecimalIncrement;
				this.DeepFifthUpDown.Increment = 0.01M;
				this.DeepFourthUpDown.DecimalPlaces = 5;
				this.DeepFourthUpDown.Maximum = decimal.MaxValue;
				this.DeepFourthUpDown.Minimum = decimal.MinValue;
				this.DeepFourthUpDown.Value = (decimal)cellType15.SpinIntegerIncrement;
				this.DeepFourthUpDown.Increment = 1;
				this.DeepSecondCheckBox.Checked = cellType15.SpinWrap;
				this.DeepChoiceCombo.SelectedIndex = (Int32)cellType15.StringTrim;
				this.DeepModeCombo.SelectedIndex = (Int32)cellType15.TextOrientation;
				this.DeepOptionCheckBox.Checked = cellType15.WordWrap;
				this.DeepRangeEighthCheckBox.Checked = cellType15.ShrinkToFit;
				this.DeepStatusCheckBox.Checked = cellType15.DropDownButton;
				this.DeepStatusCombo.SelectedIndex = (Int32)cellType15.ButtonAlign;
				// selectedStyle receives the percent page's rotation angle.
				this.selectedStyle.Angle = (int)cellType15.TextRotationAngle;
				DeepRangeNinthTextBox.Text = cellType15.NullDisplay;
			}
			else if (CellType == SlotIndex.Slot13)
			{
				ProgressCellType cellType16 = new ProgressCellType();
				if (ct != null && ct is ProgressCellType)
				{
					cellType16 = (ProgressCellType)ct;
				}
				this.LowerTextBox.Text = cellType16.Text;
				this.LowerFirstCombo.SelectedIndex = (Int32)cellType16.TextStyle;
				LowerSecondCombo.SelectedIndex = (Int32)cellType16.GradientMode;
				// A null Picture clears the preview, and otherwise its image is shown.
				if (cellType16.Picture == null)
				{
					this.LowerPreviewBox.Image = null;
				}
				else
				{
					this.LowerPreviewBox.Image = cellType16.Picture.Image;
				}
				// Both spin controls get the full Int32 range before Maximum and Minimum are
				// assigned.
				this.LowerStepUpDown.Maximum = Int32.MaxValue;
				this.LowerStepUpDown.Minimum = Int32.MinValue;
				// LowerStepUpDown receives the progress Maximum, and LowerMaxUpDown receives the
				// Minimum.
				this.LowerStepUpDown.Value = cellType16.Maximum;
				this.LowerMaxUpDown.Maximum = Int32.MaxValue;
				this.LowerMaxUpDown.Minimum = Int32.MinValue;
				this.LowerMaxUpDown.Value = cellType16.Minimum;
				if (cellType16.FillColor.IsEmpty)
				{
					this.LowerThirdLabel.Text = Resources.GetString("Color_NotSet");
				}
				else { this.LowerThirdLabel.Text = null; }
				LowerThirdLabel.BackColor = cellType16.FillColor;
				LowerThirdLabel.Tag = cellType16.FillColor;
				if (cellType16.FillColor2.IsEmpty)
				{
					this.FilterRangeInnerButtonLabel.Text = Resources.GetString("Color_NotSet");
				}
				else { this.FilterRangeInnerButtonLabel.Text = null; }
				FilterRangeInnerButtonLabel.BackColor = cellType16.FillColor2;
				FilterRangeInnerButtonLabel.Tag = cellType16.FillColor2;
				if (cellType16.FillTextColor.IsEmpty)
				{
					this.LowerFirstLabel.Text = Resources.GetString("Color_NotSet");
				}
				else { this.LowerFirstLabel.Text = null; }
				LowerFirstLabel.BackColor = cellType16.FillTextColor;
				LowerFirstLabel.Tag = cellType16.FillTextColor;
				// An orientation outside the four listed values leaves all four radios unchanged.
				if (cellType16.Orientation == ProgressOrientation.LeftToRight)
				{
					this.LowerFirstRadio.Checked = true;
				}
				else if (cellType16.Orientation == ProgressOrientation.RightToLeft)
				{
					this.LowerFourthRadio.Checked = true;
				}
				else if (cellType16.Orientation == ProgressOrientation.TopToBottom)
				{
					this.LowerThirdRadio.Checked = true;
				}
				else if (cellType16.Orientation == ProgressOrientation.BottomToTop)
				{
					this.LowerSecondRadio.Checked = true;
				}
				this.LowerEnabledCheckBox.Checked = cellType16.ShowText;
				// This replaces the range widened at the start of the method with the full Int32
				// range before the value is assigned below.
				LowerMinUpDown.Maximum = Int32.MaxValue;
				LowerMinUpDown.Minimum = Int32.MinValue;

				this.LowerModeCombo.SelectedIndex = (Int32)cellType16.Style;

				// A numeric value above Int32.MaxValue asks the user. Yes sets the control to
				// Int32.MaxValue, and No leaves the control unchanged.
				if (obj is int || obj is float || obj is double || obj is decimal)
				{
					// For example, 3,000,000,000 exceeds 2,147,483,647 and brings up the prompt,
					// while 500 is assigned directly.
					if (Convert.ToDecimal(obj) > Int32.MaxValue)
					{
						// The message resource is a format string whose placeholder receives the
						// value's text.
						string message = string.Format(Resources.GetString("CellTypeDialog_OutOfRangeErrorMsg"), obj.ToString());
						// The prompt is owned by this form and titled with the spread's
						// MessageBoxCaption.
						DialogResult result = MessageBox.Show(this, message, spread.MessageBoxCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
						if (result == DialogResult.Yes)
						{
							LowerMinUpDown.Value = Int32.MaxValue;
						}
					}
					else
					{
						LowerMinUpDown.Value = Convert.ToDecimal(obj);
					}
				}
			}
			else if (CellType == SlotIndex.Slot14)
			{
				RegularExpressionCellType cellType17 = new RegularExpressionCellType();
				if (ct != null && ct is RegularExpressionCellType)
				{
					cellType17 = (RegularExpressionCellType)ct;
				}
				this.ExtraSecondCombo.SelectedIndex = (Int32)cellType17.AcceptsArrowKeys;
				this.ExtraTextBox.Text = cellType17.RegularExpression;
				this.ExtraFirstCombo.SelectedIndex = (Int32)cellType17.StringTrim;
				this.ExtraThirdCombo.SelectedIndex = (Int32)cellType17.TextOrientation;
				this.ExtraFirstCheckBox.Checked = cellType17.WordWrap;
				this.DeepRangeNinthCheckBox.Checked = cellType17.ShrinkToFit;
				this.ExtraSecondCheckBox.Checked = cellType17.DropDownButton;
				this.ExtraFourthCombo.SelectedIndex = (Int32)cellType17.ButtonAlign;
				// disabledStyle receives the regular expression page's rotation angle.
				this.disabledStyle.Angle = (int)cellType17.TextRotationAngle;
				DeepRangeSixthTextBox.Text = cellType17.NullDisplay;
			}
			else if (CellType == SlotIndex.Slot15)
			{
				RichTextCellType cellType18 = new RichTextCellType();
				if (ct != null && ct is RichTextCellType)
				{
					cellType18 = (RichTextCellType)ct;
				}
				this.OptionsWrapCheckBox.Checked = cellType18.WordWrap;
				this.OptionsIndentUpDown.Maximum = Int32.MaxValue;
				this.OptionsIndentUpDown.Minimum = 0;
				// MaxLength must be zero or more.
				this.OptionsIndentUpDown.Value = cellType18.MaxLength;
				this.OptionsAutoSizeCheckBox.Checked = cellType18.Multiline;
				// The Forced* scroll bar values do not follow the plain values in the enum, so
				// they are mapped to list items 4 to 6. The remaining values are used directly as
				// the index.
				if (cellType18.ScrollBars == RichTextBoxScrollBars.ForcedHorizontal)
				{
					this.OptionsModeCombo.SelectedIndex = 4;
				}
				else if (cellType18.ScrollBars == RichTextBoxScrollBars.ForcedVertical)
				{
					this.OptionsModeCombo.SelectedIndex = 5;
				}
				else if (cellType18.ScrollBars == (RichTextBoxScrollBars.ForcedBoth))
				{
					this.OptionsModeCombo.SelectedIndex = 6;
				}
				else
				{
					// For example, Both has the value 3 and selects index 3, while ForcedVertical,
					// value 18, is caught above and selects index 5.
					this.OptionsModeCombo.SelectedIndex = (Int32)cellType18.ScrollBars;
				}
			}
			else if (CellType == SlotIndex.Slot16)
			{
				SliderCellType cellType19 = new SliderCellType();
				if (ct != null && ct is SliderCellType)
				{
					cellType19 = (SliderCellType)ct;
				}
				// The knob and track pictures each show image, transparency, alignment and style,
				// laid out like the background picture controls.
				this.FilterPictureBox.Image = cellType19.KnobPicture.Image;
				if (cellType19.KnobPicture.TransparencyColor.IsEmpty)
				{
					this.FilterButtonLabel.Text = Resources.GetString("Color_NotSet");
				}
				else { this.FilterButtonLabel.Text = null; }
				FilterButtonLabel.BackColor = cellType19.KnobPicture.TransparencyColor;
				// Only the knob's transparency tolerance has a control on this page; the track
				// picture's tolerance is not shown.
				this.FilterUpDown.Value = cellType19.KnobPicture.TransparencyTolerance;
				FilterButtonLabel.Tag = cellType19.KnobPicture.TransparencyColor;
				this.FilterSeventhCombo.SelectedIndex = (Int32)(Int16)cellType19.KnobPicture.AlignHorz;
				this.FilterSixthCombo.SelectedIndex = (Int32)(Int16)cellType19.KnobPicture.AlignVert;
				this.FilterFifthCombo.SelectedIndex = (Int32)cellType19.KnobPicture.Style;
				this.FilterSecondPictureBox.Image = cellType19.TrackPicture.Image;
				if (cellType19.TrackPicture.TransparencyColor.IsEmpty)
				{
					this.FilterThirdButtonLabel.Text = Resources.GetString("Color_NotSet");
				}
				else { this.FilterThirdButtonLabel.Text = null; }
				FilterThirdButtonLabel.BackColor = cellType19.TrackPicture.TransparencyColor;
				FilterThirdButtonLabel.Tag = cellType19.TrackPicture.TransparencyColor;
				this.FilterTenthCombo.SelectedIndex = (Int32)(Int16)cellType19.TrackPicture.AlignHorz;
				this.FilterNinthCombo.SelectedIndex = (Int32)(Int16)cellType19.TrackPicture.AlignVert;
				this.FilterEighthCombo.SelectedIndex = (Int32)cellType19.TrackPicture.Style;
				this.FilterFifthCheckBox.Checked = cellType19.ChangeOnFocus;
				if (cellType19.KnobColor.IsEmpty)
				{
					this.FilterFifthButtonLabel.Text = Resources.GetString("Color_NotSet");
				}
				else { this.FilterFifthButtonLabel.Text = null; }
				FilterFifthButtonLabel.BackColor = cellType19.KnobColor;
				FilterFifthButtonLabel.Tag = cellType19.KnobColor;
				// Knob and track widths and tick length are limited to 0..255, and tick spacing to
				// 1..255. An out-of-range setting throws on assignment.
				this.FilterSecondUpDown.Maximum = 255;
				this.FilterSecondUpDown.Minimum = 0;
				this.FilterSecondUpDown.Value = cellType19.KnobWidth;
				this.FilterSixthUpDown.Maximum = Int32.MaxValue;
				this.FilterSixthUpDown.Minimum = Int32.MinValue;
				this.FilterSixthUpDown.Value = cellType19.Maximum;
				this.FilterFifthUpDown.Maximum = Int32.MaxValue;
				this.FilterFifthUpDown.Minimum = Int32.MinValue;
				this.FilterFifthUpDown.Value = cellType19.Minimum;
				// HorizontalRightToLeft, VerticalBottomToTop and Vertical each have a radio, and
				// every other orientation checks FilterFirstRadio.
				if (cellType19.Orientation == FarPoint.Win.SliderOrientation.HorizontalRightToLeft)
				{
					this.FilterSecondRadio.Checked = true;
				}
				else if (cellType19.Orientation == SliderOrientation.VerticalBottomToTop)
				{
					this.FilterFourthRadio.Checked = true;
				}
				else if (cellType19.Orientation == SliderOrientation.Vertical)
				{
					this.FilterThirdRadio.Checked = true;
				}
				else
				{
					this.FilterFirstRadio.Checked = true;
				}

				// Tick spacing starts at 1 rather than 0, so a spacing of 0 throws.
				this.FilterSeventhUpDown.Maximum = 255;
				this.FilterSeventhUpDown.Minimum = 1;
				this.FilterSeventhUpDown.Value = cellType19.TickSpacing;
				this.FilterEighthUpDown.Maximum = 255;
				this.FilterEighthUpDown.Minimum = 0;
				this.FilterEighthUpDown.Value = cellType19.TickLength;
				if (cellType19.TrackColor.IsEmpty)
				{
					this.FilterSeventhLabel2.Text = Resources.GetString("Color_NotSet");
				}
				else { this.FilterSeventhLabel2.Text = null; }
				FilterSeventhLabel2.BackColor = cellType19.TrackColor;
				FilterSeventhLabel2.Tag = cellType19.TrackColor;
				this.FilterThirdUpDown.Maximum = 255;
				this.FilterThirdUpDown.Minimum = 0;
				this.FilterThirdUpDown.Value = cellType19.TrackWidth;
				// The value control's range is widened to Int32 here, and the cell value is
				// assigned further down.
				this.FilterFourthUpDown.Maximum = Int32.MaxValue;
				this.FilterFourthUpDown.Minimum = Int32.MinValue;
				if (cellType19.TickColor.IsEmpty)
				{
					this.DeepRangeTenthButtonLabel.Text = Resources.GetString("Color_NotSet");
				}
				else
				{ DeepRangeTenthButtonLabel.Text = null; }
				DeepRangeTenthButtonLabel.BackColor = cellType19.TickColor;
				DeepRangeTenthButtonLabel.Tag = cellType19.TickColor;
				// This applies the same overflow prompt as the progress page, for the slider's
				// value.
				if (obj is int || obj is float || obj is double || obj is decimal)
				{
					// For example, 2,147,483,648 brings up the prompt, while 2,147,483,647 is
					// assigned directly.
					if (Convert.ToDecimal(obj) > Int32.MaxValue)
					{
						string message = string.Format(Resources.GetString("CellTypeDialog_OutOfRangeErrorMsg"), obj.ToString());
						DialogResult result = MessageBox.Show(this, message, spread.MessageBoxCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
						if (result == DialogResult.Yes)
						{
							FilterFourthUpDown.Value = Int32.MaxValue;
						}
					}
					else
					{
						FilterFourthUpDown.Value = Convert.ToDecimal(obj);
					}
				}
			}
			else if (CellType == SlotIndex.Slot17)
			{
				TextCellType cellType20 = new TextCellType();
				if (ct != null && ct is TextCellType)
				{
					cellType20 = (TextCellType)ct;
				}
				// This page reads the same TextCellType as Slot08 but shows its editing options:
				// casing, character set, hotkey prefix, length, password character and scroll
				// bars.
				this.SortInnerEighthCombo.SelectedIndex = (Int32)cellType20.AcceptsArrowKeys;
				this.SortCheck.Checked = cellType20.WordWrap;
				this.DeepRangeFourthCheckBox.Checked = cellType20.ShrinkToFit;
				this.SortInnerThirdCombo.SelectedIndex = (Int32)cellType20.CharacterCasing;
				this.SortInnerSecondCombo.SelectedIndex = (Int32)cellType20.CharacterSet;
				this.SortInnerFifthCombo.SelectedIndex = (Int32)cellType20.TextOrientation;
				this.SortInnerCombo.SelectedIndex = (Int32)cellType20.HotkeyPrefix;
				this.SortInnerUpDown.Maximum = Int32.MaxValue;
				this.SortInnerUpDown.Minimum = 0;
				this.SortInnerUpDown.Value = cellType20.MaxLength;
				this.SortInnerCheckBox.Checked = cellType20.Multiline;
				// PasswordChar is shown as text. A zero character is placed in the box as is.
				this.SortInnerTextBox.Text = cellType20.PasswordChar.ToString();
				// ScrollBars is used directly as an index, unlike the rich text page, which remaps
				// its forced values.
				this.SortInnerFourthCombo.SelectedIndex = (Int32)cellType20.ScrollBars;
				this.SortInnerSeventhCombo.SelectedIndex = (Int32)cellType20.StringTrim;
				this.SortInnerThirdCheckBox.Checked = cellType20.DropDownButton;
				this.SortInnerSixthCombo.SelectedIndex = (Int32)cellType20.ButtonAlign;
				// footerStyle receives the text page's rotation angle.
				this.footerStyle.Angle = (int)cellType20.TextRotationAngle;
				DeepRangeThirdTextBox.Text = cellType20.NullDisplay;
			}
		}
	}
}
