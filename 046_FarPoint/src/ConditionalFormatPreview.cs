/*
 * Paints a preview of one conditional formatting rule inside a Label, reading the rule and its
 * style from the state held in RuleSource. OnPaint branches on the rule's runtime type. Icon sets
 * draw as a row of icons, data bars as a partly filled bar, and color scales as a horizontal
 * gradient. Highlight rules draw sample text with their fill, font and border, and rules matching
 * no branch paint nothing at all. For highlight rules, OnPaint first calls FormattedResult, which
 * picks the sample text and sets _generalCellTypeNegativeRed, and the legacy paint path then reads
 * that flag. RuleSource must be set before the first paint, and spread must be set too for the
 * non-legacy highlight path.
 */
using FarPoint.CalcEngine;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Extensions.Gdi;
using GrapeCity.Spreadsheet.Win;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Color = System.Drawing.Color;
using LegacyBehaviors = FarPoint.Win.Spread.LegacyBehaviors;

/// <summary>
/// A Label whose painting is replaced per rule type; the base Label text is drawn only where
/// OnPaint calls base.OnPaint.
/// </summary>
internal class ConditionalFormatPreview : Label
{
	public ConditionalFormatPreview()
	{
		this.InitializeComponent();
	}

	/// <summary>
	/// Both accessors pass the value straight through with no null check, yet OnPaint and
	/// FormattedResult dereference it on every paint.
	/// </summary>
	internal ConditionalFormattingState RuleSource
	{
		get
		{
			return this._ruleSource;
		}
		set
		{
			this._ruleSource = value;
		}
	}

	/// <summary>
	/// Chooses the preview text for a highlight rule: a "no format set" resource string, the fixed
	/// sample letters, or a sample number run through the rule's formatter. The Style flag in
	/// sheetView.RalraNo.LegacyBehaviors decides whether the StyleFormat or the legacy rule
	/// properties are used.
	/// </summary>
	private string FormattedResult()
	{
		SheetView sheetView = this._ruleSource.SheetView;
		if ((sheetView.RalraNo.LegacyBehaviors & LegacyBehaviors.Style) == 0)
		{
			StyleFormat format = this.RuleSource.Style;
			GradientFillEffect gradientFillEffect = this.RuleSource.Gradient;
			SpreadWorkbookImpl workbook = this.RuleSource.SheetView.Worksheet.WorkbookImpl;
			string result = string.Empty;
			NumberFormat numberFormat = format.NumberFormat;
			GrapeCity.Spreadsheet.Font font = format.Font;
			GrapeCity.Spreadsheet.Border border = format.Border;
			// The formatter uses the workbook set's culture, so separators and date text follow
			// that culture.
			GrapeCity.Spreadsheet.IFormatter formatter = numberFormat.GetFormatter(workbook, workbook.WorkbookSet.Culture);
			// With the General number format there is no number to show, so the choice is only
			// between the letters sample and the message.
			if (numberFormat.Equals(NumberFormat.General))
			{
				Fill fill = format.Fill;
				// The message appears only when fill, gradient, border and font are all empty; any
				// one of them being set selects the sample letters.
				if (fill.IsEmpty() && gradientFillEffect.Equals(GradientFillEffect.Empty) && border.IsEmpty() && font.IsEmpty())
				{
					result = SpreadResources.ResourceStrings2.GetString("CFFormatCellsRuleEditor.PREVIEW_NO_FORMAT_SET");
				}
				else
				{
					result = ConditionalFormatPreview._sampleString;
				}
			}
			else if (formatter.ContainsDateFormat())
			{
				FormatResult formatResult = formatter.Format(40000.0, default(FormatOptions));
				result = formatResult.Text;
			}
			else
			{
				FormatResult formatResult2 = formatter.Format(-1234.56, default(FormatOptions));
				result = formatResult2.Text;
			}
			return result;
		}
		// Legacy path: the formatter and fore color come from the
		// HighlightConditionalFormattingRule itself.
		FarPoint.Win.Spread.CellType.IFormatter formatter2 = null;
		Color color = Color.Empty;
		// Reset on every call so a negative-red setting from an earlier rule cannot carry over
		// into this one.
		this._generalCellTypeNegativeRed = false;
		string result2 = string.Empty;
		// MultiColorScaleConditionalFormattingRule is excluded explicitly, because otherwise it
		// would pass the HighlightConditionalFormattingRule test; any other rule type leaves
		// result2 empty.
		if (this.RuleSource.Rule is HighlightConditionalFormattingRule && !(this.RuleSource.Rule is MultiColorScaleConditionalFormattingRule))
		{
			HighlightConditionalFormattingRule highlightConditionalFormattingRule = (HighlightConditionalFormattingRule)this.RuleSource.Rule;
			formatter2 = highlightConditionalFormattingRule.Formatter;
			Color backColor = highlightConditionalFormattingRule.BackColor;
			color = highlightConditionalFormattingRule.ForeColor;
			FarPoint.Win.IBorder border2 = highlightConditionalFormattingRule.Border;
			// When a formatter is present neither branch applies, and result2 is filled in below
			// from the formatter instead.
			if (formatter2 == null && backColor == Color.Empty && color == Color.Empty && border2 == null && !highlightConditionalFormattingRule.Style.IsFontStyleSet())
			{
				result2 = SpreadResources.ResourceStrings2.GetString("CFFormatCellsRuleEditor.PREVIEW_NO_FORMAT_SET");
			}
			else if (formatter2 == null && (backColor != Color.Empty || color != Color.Empty || border2 != null || highlightConditionalFormattingRule.Style.IsFontStyleSet()))
			{
				result2 = ConditionalFormatPreview._sampleString;
			}
		}
		// GeneralFormatter is used only to tell date formats from numeric ones; the text itself is
		// always produced by formatter2.
		GeneralFormatter generalFormatter = null;
		if (formatter2 is GeneralFormatter)
		{
			generalFormatter = (GeneralFormatter)formatter2;
		}
		else if (formatter2 is GeneralCellType)
		{
			GeneralCellType generalCellType = (GeneralCellType)formatter2;
			generalFormatter = generalCellType.InnerFormatter;
			// Negative red applies only to a non-date GeneralCellType with NegativeRed set and no
			// explicit fore color, so an explicit ForeColor always wins.
			if (!generalCellType.IsDateFormat && generalCellType.NegativeRed && color == Color.Empty)
			{
				this._generalCellTypeNegativeRed = true;
			}
		}
		if (generalFormatter != null)
		{
			if (generalFormatter.IsDateFormat)
			{
				result2 = formatter2.Format(40000);
			}
			else
			{
				result2 = formatter2.Format(-1234.56);
			}
		}
		else if (formatter2 != null)
		{
			result2 = formatter2.Format(-1234.56);
		}
		return result2;
	}

	/// <summary>
	/// Test order matters: the highlight branch excludes multi-color scales, and the two-color
	/// branch excludes three-color scales. Unmatched rules return without calling base.OnPaint,
	/// leaving the background unpainted.
	/// </summary>
	protected override void OnPaint(PaintEventArgs e)
	{
		IConditionalFormattingRule rule = this.RuleSource.Rule;
		if (rule is IconSetConditionalFormattingRule)
		{
			base.OnPaint(e);
			IconSetConditionalFormattingRule iconSetConditionalFormattingRule = (rule as IconSetConditionalFormattingRule);
			int count = iconSetConditionalFormattingRule.IconRuleSet.Count;
			// The first icon's size sets the spacing. A set with no icons, or an unresolved first
			// icon, falls back to MIN_PAINT_ICON_SIZE.
			Icon icon = (count > 0) ? IconSetCache.GetIconImage(iconSetConditionalFormattingRule.IconRuleSet[0].IconSetIndex.Icon) : null;
			Size iconSize = (icon != null) ? icon.Size : new Size(MIN_PAINT_ICON_SIZE, MIN_PAINT_ICON_SIZE);
			// Number of icons that fit, at the icon width plus 4 each, capped at the set's count.
			// For example, a width of 100 with 16-pixel icons gives 100 / 20 = 5, capped to 3 when
			// the set has 3 icons.
			int num = base.Width / (iconSize.Width + 4);
			int num2 = 0;
			int num3 = 0;
			num = Math.Min(num, count);
			int num4 = num;
			for (int i = 0; i < num; i++)
			{
				// num4 counts down from num - 1 to 0, so Reversed draws only the shown entries in
				// reverse; with num = 3 the indices are 2, 1, 0.
				num4--;
				icon = IconSetCache.GetIconImage(iconSetConditionalFormattingRule.IconRuleSet[iconSetConditionalFormattingRule.Reversed ? num4 : i].IconSetIndex.Icon);
				if (icon != null)
				{
					// Icons sit 2 pixels apart on one row (num3 stays 0); a missing icon still
					// advances the position by 18.
					Rectangle rect = new Rectangle(num2 + 2, num3 + 2, icon.Width, icon.Height);
					num2 += 2 + icon.Width;
					e.Graphics.DrawIcon(icon, rect);
				}
				else
				{
					num2 += 18;
				}
			}
			return;
		}
		if (rule is DatabarConditionalFormattingRule)
		{
			base.OnPaint(e);
			DatabarConditionalFormattingRule databarConditionalFormattingRule = (rule as DatabarConditionalFormattingRule);
			// The bar covers three quarters of the width less 4 pixels, rounded down at each step;
			// a width of 84 gives (80 / 4) * 3 = 60.
			int num5 = (base.Width - 4) / 4;
			num5 *= 3;
			Rectangle rect2 = new Rectangle(0, 0, base.Width, base.Height);
			// Shrinks the frame by one so DrawRectangle's right and bottom edges stay inside the
			// control.
			rect2.Width--;
			rect2.Height--;
			Rectangle rect3 = new Rectangle(2, 2, num5, base.Height - 5);
			Rectangle rect4 = new Rectangle(3, 3, num5 - 1, base.Height - 6);
			Rectangle rect5 = new Rectangle(2, 3, num5, base.Height - 6);
			// Right-to-left bars are anchored to the right edge, with the inner fill rectangles
			// rebuilt from the moved outline.
			if (databarConditionalFormattingRule.Direction == RightToLeft.Yes)
			{
				rect3.X = base.Width - num5 - 2;
				rect3.Width = num5 - 1;
				rect4 = new Rectangle(rect3.X, rect3.Y + 1, rect3.Width, rect3.Height - 1);
				rect5 = new Rectangle(rect3.X, rect3.Y + 1, rect3.Width + 1, rect3.Height - 1);
			}
			Color color = databarConditionalFormattingRule.FillColor;
			// The gradient runs from the fill color to the fill color blended with white by
			// BlendWithWhite.
			Color color2 = ColorHelper.BlendWithWhite(databarConditionalFormattingRule.FillColor, 25);
			// For right-to-left gradient bars without an axis, the two colors are swapped so the
			// gradient is mirrored.
			if (databarConditionalFormattingRule.Direction == RightToLeft.Yes && databarConditionalFormattingRule.AxisPosition == DataBarAxisPosition.None && databarConditionalFormattingRule.Gradient)
			{
				Color color3 = color2;
				color2 = color;
				color = color3;
			}
			using (Pen pen = new Pen(Color.FromArgb(235, 235, 235)))
			using (Pen pen2 = new Pen(databarConditionalFormattingRule.BorderColor))
			using (LinearGradientBrush linearGradientBrush = new LinearGradientBrush(rect4, color, color2, LinearGradientMode.Horizontal))
			using (LinearGradientBrush linearGradientBrush2 = new LinearGradientBrush(rect5, color, color2, LinearGradientMode.Horizontal))
			using (SolidBrush solidBrush = new SolidBrush(color))
			{
				e.Graphics.DrawRectangle(pen, rect2);
				// With a border, the fill goes into the inset rect4 and the outline is drawn at
				// rect3. Without one, rect4 is rebuilt taller and filled with the brush whose
				// gradient geometry came from rect5.
				if (databarConditionalFormattingRule.ShowBorder)
				{
					if (!databarConditionalFormattingRule.Gradient)
					{
						e.Graphics.FillRectangle(solidBrush, rect4);
					}
					else
					{
						e.Graphics.FillRectangle(linearGradientBrush, rect4);
					}
					e.Graphics.DrawRectangle(pen2, rect3);
				}
				else
				{
					rect4 = new Rectangle(2, 2, num5, base.Height - 4);
					if (databarConditionalFormattingRule.Direction == RightToLeft.Yes)
					{
						rect4.X = base.Width - num5 - 1;
						rect4.Width = num5 - 1;
					}
					if (!databarConditionalFormattingRule.Gradient)
					{
						e.Graphics.FillRectangle(solidBrush, rect4);
					}
					else
					{
						e.Graphics.FillRectangle(linearGradientBrush2, rect4);
					}
				}
			}
			return;
		}
		else if (rule is HighlightConditionalFormattingRule && !(rule is MultiColorScaleConditionalFormattingRule))
		{
			HighlightConditionalFormattingRule highlightConditionalFormattingRule = (rule as HighlightConditionalFormattingRule);
			// rectangle is one pixel smaller so the frame stays inside, while rect6 covers the
			// whole client area for fill, text and border.
			Rectangle rectangle = new Rectangle(0, 0, base.Width - 1, base.Height - 1);
			Rectangle rect6 = new Rectangle(0, 0, rectangle.Width + 1, rectangle.Height + 1);
			// Must run before the legacy branch reads _generalCellTypeNegativeRed, which this call
			// sets.
			string formattedResult = this.FormattedResult();
			SheetView sheetView = this._ruleSource.SheetView;
			if ((sheetView.RalraNo.LegacyBehaviors & LegacyBehaviors.Style) == 0)
			{
				using (Pen pen3 = new Pen(Color.FromArgb(235, 235, 235)))
				{
					GradientFillEffect gradientFillEffect = this.RuleSource.Gradient;
					StyleFormat format = this.RuleSource.Style;
					bool dispose;
					Brush brush;
					// Without a gradient, the brush is always owned here: None, Solid and one
					// further pattern value use the background color, and other patterns get a
					// pattern brush. With a gradient, GetGradientBrush reports through dispose
					// whether the brush is owned.
					if (gradientFillEffect.Equals(GradientFillEffect.Empty))
					{
						dispose = true;
						Fill fill = format.Fill;
						if (fill.PatternType == PatternType.None || fill.PatternType == PatternType.Solid || (int)fill.PatternType == -4105)
						{
							Color drawingColor = fill.BackgroundColor.ToDrawingColor(this.RuleSource.SheetView.Worksheet.WorkbookImpl);
							brush = new SolidBrush(drawingColor);
						}
						else
						{
							brush = fill.GetPatternBrush(this.RuleSource.SheetView.Worksheet.WorkbookImpl);
						}
					}
					else
					{
						brush = gradientFillEffect.GetGradientBrush(this.RuleSource.SheetView.Worksheet.WorkbookImpl, ref rect6, out dispose);
					}
					e.Graphics.DrawRectangle(pen3, rectangle);
					HatchBrush hatchBrush = brush as HatchBrush;
					if (hatchBrush != null)
					{
						// The hatch origin is aligned to rect6 modulo 8 and then reset, so later
						// drawing on this Graphics is not shifted.
						e.Graphics.RenderingOrigin = new Point(rect6.Left & 7, rect6.Top & 7);
						e.Graphics.FillRectangle(brush, rect6);
						e.Graphics.RenderingOrigin = Point.Empty;
					}
					else
					{
						e.Graphics.FillRectangle(brush, rect6);
					}
					if (dispose)
					{
						brush.Dispose();
					}
					// Created lazily once and reused on every later paint.
					if (this.resultTypeCheck == null)
					{
						this.resultTypeCheck = new UniversalCellType();
					}
					SpreadWindowGraphics spreadWindowGraphics = new SpreadWindowGraphics(e.Graphics);
					SpreadCellPainter paintingContext = new SpreadCellPainter(spreadWindowGraphics, e.Graphics, this.spread.ActiveSheet, this.spread.SpreadScaleMode == ScaleMode.ZoomDpiSupport, null, false);
					NumberFormat numberFormat = format.NumberFormat;
					GrapeCity.Spreadsheet.Font font = format.Font;
					// A font without a size is given 11, and a wholly empty font is replaced below
					// by Arial 12 in black.
					if (!font.IsSet(FontAttributes.Size))
					{
						font.Size = 11.0;
					}
					GrapeCity.Spreadsheet.Border border = format.Border;
					CfExecutedResult cfExecutedResult = CfExecutedResult.Empty;
					cfExecutedResult.Format.Font = (font.IsEmpty() ? new GrapeCity.Spreadsheet.Font(GrapeCity.Spreadsheet.FontFamily.Roman, "Arial", 12.0, GrapeCity.Spreadsheet.FontStyle.Regular, GrapeCity.Spreadsheet.Color.FromKnownColor(GrapeCity.Core.KnownColor.Black, 0.0), UnderlineStyle.None, VerticalTextAlignment.Normal, ThemeFont.None) : font);
					cfExecutedResult.Format.NumberFormat = numberFormat;
					cfExecutedResult.Format.Border = border;
					// The sample is centred both ways, whatever alignment the rule's style holds.
					Alignment empty = Alignment.Empty;
					empty.HAlignment = GrapeCity.Spreadsheet.HorizontalAlignment.Center;
					empty.VAlignment = GrapeCity.Spreadsheet.VerticalAlignment.Center;
					cfExecutedResult.Format.Alignment = empty;
					// The preview text goes through the style's number format again before
					// UniversalCellType paints it with the built CfExecutedResult.
					FormatResult formatResult = cfExecutedResult.Format.GetFormatter(this.RuleSource.SheetView.Worksheet.WorkbookImpl, this.RuleSource.SheetView.Worksheet.WorkbookImpl.WorkbookSet.Culture).Format(formattedResult, default(FormatOptions));
					this.resultTypeCheck.PaintContent(paintingContext, rect6, formatResult.Text, ref cfExecutedResult);
					// The border is taken from the same format and painted over the text.
					FarPoint.Win.IBorder border2 = CellPainter.GetBorder(ref cfExecutedResult.Format, this.RuleSource.SheetView.Worksheet.WorkbookImpl, false);
					if (border2 != null)
					{
						border2.Paint(e.Graphics, rect6.X, rect6.Y, rect6.Width, rect6.Height);
					}
					spreadWindowGraphics.Dispose();
				}
			}
			else
			{
				// Legacy path: the Label's own Text, ForeColor and Font carry the sample, and
				// base.OnPaint draws it after the fill so the text stays visible.
				this.Text = formattedResult;
				// Precedence: the rule's ForeColor first, then red when FormattedResult flagged
				// negative red, otherwise ControlText.
				this.ForeColor = ((highlightConditionalFormattingRule.ForeColor != Color.Empty) ? highlightConditionalFormattingRule.ForeColor : (this._generalCellTypeNegativeRed ? Color.Red : SystemColors.ControlText));
				using (Pen pen4 = new Pen(Color.FromArgb(235, 235, 235)))
				using (SolidBrush solidBrush2 = new SolidBrush(highlightConditionalFormattingRule.BackColor))
				{
					if (highlightConditionalFormattingRule.Style.IsFontStyleSet())
					{
						this.Font = new System.Drawing.Font(this.Font, SpreadFontStyle.ToDrawingFontStyle(highlightConditionalFormattingRule.Style.FontStyle));
					}
					e.Graphics.DrawRectangle(pen4, rectangle);
					e.Graphics.FillRectangle(solidBrush2, rect6);
					if (highlightConditionalFormattingRule.Style.IsBorderSet())
					{
						highlightConditionalFormattingRule.Style.Border.Paint(e.Graphics, rect6.X, rect6.Y, rect6.Width, rect6.Height);
					}
				}
			}
			base.OnPaint(e);
			return;
		}
		else if (rule is TwoColorScaleConditionalFormattingRule && !(rule is ThreeColorScaleConditionalFormattingRule))
		{
			base.OnPaint(e);
			TwoColorScaleConditionalFormattingRule twoColorScaleConditionalFormattingRule = (rule as TwoColorScaleConditionalFormattingRule);
			// Filled one pixel inside the edges.
			Rectangle rect7 = new Rectangle(1, 1, base.Width - 2, base.Height - 2);
			using (LinearGradientBrush linearGradientBrush3 = new LinearGradientBrush(new Rectangle(0, 0, base.Width, base.Height), twoColorScaleConditionalFormattingRule.MaxValue.Color, twoColorScaleConditionalFormattingRule.MinValue.Color, LinearGradientMode.Horizontal))
			{
				ColorBlend colorBlend = new ColorBlend();
				colorBlend.Colors = new Color[]
				{
					twoColorScaleConditionalFormattingRule.MinValue.Color,
					twoColorScaleConditionalFormattingRule.MaxValue.Color
				};
				colorBlend.Positions = new float[]
				{
					0f,
					1f
				};
				// InterpolationColors overrides the brush's constructor colors, so the gradient
				// runs from the minimum color on the left to the maximum color on the right.
				linearGradientBrush3.InterpolationColors = colorBlend;
				e.Graphics.FillRectangle(linearGradientBrush3, rect7);
			}
			return;
		}
		else if (rule is ThreeColorScaleConditionalFormattingRule)
		{
			base.OnPaint(e);
			ThreeColorScaleConditionalFormattingRule threeColorScaleConditionalFormattingRule = (rule as ThreeColorScaleConditionalFormattingRule);
			Rectangle rect8 = new Rectangle(1, 1, base.Width - 2, base.Height - 2);
			using (LinearGradientBrush linearGradientBrush4 = new LinearGradientBrush(new Rectangle(0, 0, base.Width, base.Height), threeColorScaleConditionalFormattingRule.MaxValue.Color, threeColorScaleConditionalFormattingRule.MinValue.Color, LinearGradientMode.Horizontal))
			{
				ColorBlend colorBlend2 = new ColorBlend();
				colorBlend2.Colors = new Color[]
				{
					threeColorScaleConditionalFormattingRule.MinValue.Color,
					threeColorScaleConditionalFormattingRule.MidValue.Color,
					threeColorScaleConditionalFormattingRule.MaxValue.Color
				};
				// The midpoint color sits exactly at the centre of the strip.
				colorBlend2.Positions = new float[]
				{
					0f,
					0.5f,
					1f
				};
				linearGradientBrush4.InterpolationColors = colorBlend2;
				e.Graphics.FillRectangle(linearGradientBrush4, rect8);
			}
			return;
		}
		else
		{
			return;
		}
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && this.components != null)
		{
			this.components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		this.components = new Container();
	}

	/// <summary>
	/// The rule and style source read on every paint.
	/// </summary>
	private ConditionalFormattingState _ruleSource;

	/// <summary>
	/// Supplies ActiveSheet and the scale mode to the cell painter in the non-legacy highlight
	/// path.
	/// </summary>
	internal RalraNo spread;

	/// <summary>
	/// Shown when a highlight rule sets only fill, font or border and has no number format.
	/// </summary>
	private const string _sampleString = "AaBbCcYyZz";

	/// <summary>
	/// Set by FormattedResult, then read by OnPaint to choose red text in the legacy path.
	/// </summary>
	private bool _generalCellTypeNegativeRed;

	/// <summary>
	/// Fallback icon width and height used to space icons when the first icon cannot be loaded.
	/// </summary>
	private const int MIN_PAINT_ICON_SIZE = 16;

	/// <summary>
	/// Painter for the non-legacy highlight preview, created on first use.
	/// </summary>
	private UniversalCellType resultTypeCheck;

	private IContainer components;
}
