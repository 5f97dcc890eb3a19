/*
 * Draws a preview of a conditional formatting rule inside a label. OnPaint picks a drawing path by
 * the rule's runtime type: icon sets draw a row of icons, data bars draw a bar, two- and
 * three-color scales fill a horizontal gradient, and highlight rules paint a fill, a border and
 * sample text. For highlight rules, GetPreviewText chooses the text. Both methods branch on
 * whether the spread's LegacyBehaviors include Style: if so they read the FarPoint rule, otherwise
 * the StyleFormat and GradientFill of FormatSource. FormatSource and spread must be set before the
 * label paints.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using GrapeCity.Native;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Extensions.Gdi;
using GrapeCity.Spreadsheet.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;

internal class PreviewLabel : Label
{
	/// <summary>
	/// Read on every paint and by GetPreviewText, so it must be set before the first paint.
	/// </summary>
	private ConditionalRuleState formatSource;

	/// <summary>
	/// Supplies the active sheet and scale mode to the non-legacy highlight path.
	/// </summary>
	internal RalraNo spread;

	private const string SampleText = "AaBbCcYyZz";

	/// <summary>
	/// Set by GetPreviewText when the legacy formatter is a non-date GeneralCellType with
	/// NegativeRed and the rule sets no fore color; OnPaint then draws the text in red.
	/// </summary>
	private bool isNegativeRed = false;

	/// <summary>
	/// Fallback icon size used to work out how many icons fit when the first icon of the set can't
	/// be loaded.
	/// </summary>
	private const int DefaultIconSize = 16;

	/// <summary>
	/// Created on the first non-legacy highlight paint and reused on later paints to draw the
	/// formatted text.
	/// </summary>
	private UniversalCellType cellType;

	private IContainer components = null;

	public PreviewLabel()
	{
		this.InitializeComponent();
	}

	internal ConditionalRuleState FormatSource
	{
		get
		{
			return this.formatSource;
		}
		set
		{
			this.formatSource = value;
		}
	}

	/// <summary>
	/// Returns the sample text for a highlight preview. A set number format gives a formatted
	/// number: -1234.56, or 40000 when it is a date format. When only fill, border or font is set,
	/// it gives the letter sample, and when nothing is set it gives a localized no-format message.
	/// </summary>
	private string GetPreviewText()
	{
		SheetView sheetView = this.FormatSource.SheetView;
		// Legacy path reads the FarPoint rule; it returns an empty string when the rule is not a
		// plain highlight rule and no formatter applies.
		if ((sheetView.RalraNo.LegacyBehaviors & LegacyBehaviors.Style) != LegacyBehaviors.None)
		{
			FarPoint.Win.Spread.CellType.IFormatter formatter = null;
			System.Drawing.Color empty = System.Drawing.Color.Empty;
			// Reset on each call so the red flag of a previous rule does not carry over.
			this.isNegativeRed = false;
			string str = string.Empty;
			if (this.FormatSource.Rule is FarPoint.Win.Spread.HighlightConditionalFormattingRule && !(this.FormatSource.Rule is FarPoint.Win.Spread.MultiColorScaleConditionalFormattingRule))
			{
				FarPoint.Win.Spread.HighlightConditionalFormattingRule highlightRule = (FarPoint.Win.Spread.HighlightConditionalFormattingRule)this.FormatSource.Rule;
				formatter = highlightRule.Formatter;
				System.Drawing.Color backColor = highlightRule.BackColor;
				empty = highlightRule.ForeColor;
				FarPoint.Win.IBorder border = highlightRule.Border;
				// With nothing set the message is shown; with any style but no formatter the
				// letter sample is shown; with a formatter the text is chosen below.
				if (formatter == null && backColor == System.Drawing.Color.Empty && empty == System.Drawing.Color.Empty && border == null && !highlightRule.Style.IsFontStyleSet())
				{
					str = LocalizedText.Localize("CFFormatCellsRuleEditor.PREVIEW_NO_FORMAT_SET");
				}
				else if (formatter == null && (backColor != System.Drawing.Color.Empty || empty != System.Drawing.Color.Empty || border != null || highlightRule.Style.IsFontStyleSet()))
				{
					str = "AaBbCcYyZz";
				}
			}
			// The GeneralFormatter only decides date versus number; for a GeneralCellType it is
			// taken from the cell type's d member.
			GeneralFormatter generalFormatter = null;
			if (formatter is GeneralFormatter)
			{
				generalFormatter = (GeneralFormatter)formatter;
			}
			else if (formatter is GeneralCellType)
			{
				GeneralCellType generalCellType = (GeneralCellType)formatter;
				generalFormatter = generalCellType.d;
				// Red only applies when the rule sets no fore color, because OnPaint gives the
				// rule's ForeColor priority.
				if (!generalCellType.IsDateFormat && generalCellType.NegativeRed && empty == System.Drawing.Color.Empty)
				{
					this.isNegativeRed = true;
				}
			}
			if (generalFormatter != null)
			{
				if (generalFormatter.IsDateFormat)
				{
					// The outer formatter does the formatting; the GeneralFormatter only picked
					// which sample value it gets.
					str = formatter.Format(40000);
				}
				else
				{
					str = formatter.Format(-1234.56);
				}
			}
			else if (formatter != null)
			{
				// Other formatters always get the negative sample, with no date check.
				str = formatter.Format(-1234.56);
			}
			return str;
		}
		// Non-legacy path: any number format other than General wins; only General falls through
		// to the fill, gradient, border and font checks.
		StyleFormat styleFormat = this.FormatSource.StyleFormat;
		GradientFillEffect gradientFillEffect = this.FormatSource.GradientFill;
		RalraNoWorkbook workbook = this.FormatSource.SheetView.Worksheet.p_f;
		string str1 = string.Empty;
		NumberFormat numberFormat = styleFormat.NumberFormat;
		GrapeCity.Spreadsheet.Font font = styleFormat.Font;
		GrapeCity.Spreadsheet.Border border1 = styleFormat.Border;
		// Built with the workbook set's culture, so separators and symbols in the sample follow
		// that culture.
		GrapeCity.Spreadsheet.IFormatter formatter1 = numberFormat.GetFormatter(workbook, workbook.WorkbookSet.Culture);
		if (!numberFormat.Equals(NumberFormat.General))
		{
			if (!formatter1.ContainsDateFormat())
			{
				str1 = formatter1.Format(-1234.56, GrapeCity.Spreadsheet.FormatOptions.Standard).Text;
			}
			else
			{
				str1 = formatter1.Format(40000d, GrapeCity.Spreadsheet.FormatOptions.Standard).Text;
			}
		}
		else if (!styleFormat.Fill.IsEmpty() || !gradientFillEffect.Equals(GradientFillEffect.Empty) || !border1.IsEmpty() || !font.IsEmpty())
		{
			str1 = "AaBbCcYyZz";
		}
		else
		{
			str1 = LocalizedText.Localize("CFFormatCellsRuleEditor.PREVIEW_NO_FORMAT_SET");
		}
		return str1;
	}

	/// <summary>
	/// The type tests run in this order: icon set, data bar, highlight, two-color scale, then
	/// three-color scale. The is-checks keep a multi-color scale out of the highlight branch and a
	/// three-color scale out of the two-color branch, so each reaches its own drawing. Any other
	/// rule type draws nothing.
	/// </summary>
	protected override void OnPaint(PaintEventArgs e)
	{
		FarPoint.Win.Spread.IConditionalFormattingRule rule = this.FormatSource.Rule;
		FarPoint.Win.Spread.IconSetConditionalFormattingRule iconSetRule = rule as FarPoint.Win.Spread.IconSetConditionalFormattingRule;
		if (iconSetRule == null)
		{
			FarPoint.Win.Spread.DatabarConditionalFormattingRule databarConditionalFormattingRule = rule as FarPoint.Win.Spread.DatabarConditionalFormattingRule;
			if (databarConditionalFormattingRule == null)
			{
				FarPoint.Win.Spread.HighlightConditionalFormattingRule highlightConditionalFormattingRule = rule as FarPoint.Win.Spread.HighlightConditionalFormattingRule;
				if (highlightConditionalFormattingRule == null || highlightConditionalFormattingRule is FarPoint.Win.Spread.MultiColorScaleConditionalFormattingRule)
				{
					FarPoint.Win.Spread.TwoColorScaleConditionalFormattingRule twoColorScaleConditionalFormattingRule = rule as FarPoint.Win.Spread.TwoColorScaleConditionalFormattingRule;
					if (twoColorScaleConditionalFormattingRule == null || twoColorScaleConditionalFormattingRule is FarPoint.Win.Spread.ThreeColorScaleConditionalFormattingRule)
					{
						FarPoint.Win.Spread.ThreeColorScaleConditionalFormattingRule threeColorScaleConditionalFormattingRule = rule as FarPoint.Win.Spread.ThreeColorScaleConditionalFormattingRule;
						if (threeColorScaleConditionalFormattingRule != null)
						{
							base.OnPaint(e);
							// The brush spans the whole control while the fill is inset by 1
							// pixel; InterpolationColors replaces the constructor colors, putting
							// Min at the left, Mid at the center and Max at the right.
							Rectangle rectangle = new Rectangle(1, 1, this.Width - 2, this.Height - 2);
							using (LinearGradientBrush linearGradientBrush = new LinearGradientBrush(new Rectangle(0, 0, this.Width, this.Height), threeColorScaleConditionalFormattingRule.MaxValue.Color, threeColorScaleConditionalFormattingRule.MinValue.Color, LinearGradientMode.Horizontal))
							{
								ColorBlend colorBlend = new ColorBlend();
								colorBlend.Colors = new System.Drawing.Color[] { threeColorScaleConditionalFormattingRule.MinValue.Color, threeColorScaleConditionalFormattingRule.MidValue.Color, threeColorScaleConditionalFormattingRule.MaxValue.Color };
								colorBlend.Positions = new float[] { 0f, 0.5f, 1f };
								linearGradientBrush.InterpolationColors = colorBlend;
								e.Graphics.FillRectangle(linearGradientBrush, rectangle);
							}
						}
					}
					else
					{
						base.OnPaint(e);
						Rectangle rectangle1 = new Rectangle(1, 1, this.Width - 2, this.Height - 2);
						using (LinearGradientBrush linearGradientBrush1 = new LinearGradientBrush(new Rectangle(0, 0, this.Width, this.Height), twoColorScaleConditionalFormattingRule.MaxValue.Color, twoColorScaleConditionalFormattingRule.MinValue.Color, LinearGradientMode.Horizontal))
						{
							ColorBlend colorBlend1 = new ColorBlend();
							// Min at the left edge and Max at the right, replacing the colors
							// given to the constructor.
							colorBlend1.Colors = new System.Drawing.Color[] { twoColorScaleConditionalFormattingRule.MinValue.Color, twoColorScaleConditionalFormattingRule.MaxValue.Color };
							colorBlend1.Positions = new float[] { 0f, 1f };
							linearGradientBrush1.InterpolationColors = colorBlend1;
							e.Graphics.FillRectangle(linearGradientBrush1, rectangle1);
						}
					}
				}
				else
				{
					// DrawRectangle covers one pixel past its size, so the outline rectangle is
					// one smaller than the control; rectangle3 is the full control area for the
					// fill.
					Rectangle rectangle2 = new Rectangle(0, 0, this.Width - 1, this.Height - 1);
					Rectangle rectangle3 = new Rectangle(0, 0, rectangle2.Width + 1, rectangle2.Height + 1);
					string str = this.GetPreviewText();
					SheetView sheetView = this.FormatSource.SheetView;
					if ((sheetView.RalraNo.LegacyBehaviors & LegacyBehaviors.Style) != LegacyBehaviors.None)
					{
						// The Label base draws the text in this path, so Text and ForeColor are
						// set here. The color is the rule's ForeColor if set, else red for
						// NegativeRed, else ControlText.
						this.Text = str;
						this.ForeColor = (highlightConditionalFormattingRule.ForeColor != System.Drawing.Color.Empty ? highlightConditionalFormattingRule.ForeColor : (this.isNegativeRed ? System.Drawing.Color.Red : SystemColors.ControlText));
						using (Pen pen = new Pen(System.Drawing.Color.FromArgb(235, 235, 235)))
						{
							using (SolidBrush solidBrush = new SolidBrush(highlightConditionalFormattingRule.BackColor))
							{
								if (highlightConditionalFormattingRule.Style.IsFontStyleSet())
								{
									this.Font = new System.Drawing.Font(this.Font, SpreadFontStyle.ToDrawingFontStyle(highlightConditionalFormattingRule.Style.FontStyle));
								}
								// The fill over rectangle3 covers the gray outline wherever the
								// back color is opaque; with an Empty back color (alpha 0) the
								// outline stays visible.
								e.Graphics.DrawRectangle(pen, rectangle2);
								e.Graphics.FillRectangle(solidBrush, rectangle3);
								if (highlightConditionalFormattingRule.Style.IsBorderSet())
								{
									highlightConditionalFormattingRule.Style.Border.Paint(e.Graphics, rectangle3.X, rectangle3.Y, rectangle3.Width, rectangle3.Height);
								}
							}
						}
					}
					else
					{
						using (Pen pen1 = new Pen(System.Drawing.Color.FromArgb(235, 235, 235)))
						{
							GradientFillEffect gradientFill = this.FormatSource.GradientFill;
							StyleFormat styleFormat = this.FormatSource.StyleFormat;
							bool flag = false;
							Brush solidBrush1 = null;
							RalraNoWorkbook workbook = this.FormatSource.SheetView.Worksheet.p_f;
							// A gradient fill gets its brush from GetGradientBrush, whose out flag
							// decides whether the brush is disposed below; solid and pattern
							// brushes are built here and always disposed.
							if (!gradientFill.Equals(GradientFillEffect.Empty))
							{
								solidBrush1 = GdiExtensions.GetGradientBrush(ref gradientFill, workbook, ref rectangle3, out flag);
							}
							else
							{
								flag = true;
								GrapeCity.Spreadsheet.Fill fill = styleFormat.Fill;
								// Solid, None and the value -4105 use the background color as a
								// solid brush; all other pattern types get a pattern brush.
								if (fill.PatternType == PatternType.Solid || fill.PatternType == PatternType.None || (int)fill.PatternType == -4105)
								{
									System.Drawing.Color drawingColor = fill.BackgroundColor.ToDrawingColor(workbook);
									solidBrush1 = new SolidBrush(drawingColor);
								}
								else
								{
									solidBrush1 = GdiExtensions.GetPatternBrush(ref fill, workbook);
								}
							}
							e.Graphics.DrawRectangle(pen1, rectangle2);
							if (solidBrush1 is HatchBrush)
							{
								// Aligns the hatch origin to the fill's corner modulo 8 (Left 10
								// gives 2) and resets it afterwards, so later drawing on this
								// Graphics is not shifted.
								e.Graphics.RenderingOrigin = new System.Drawing.Point(rectangle3.Left & 7, rectangle3.Top & 7);
								e.Graphics.FillRectangle(solidBrush1, rectangle3);
								e.Graphics.RenderingOrigin = System.Drawing.Point.Empty;
							}
							else
							{
								e.Graphics.FillRectangle(solidBrush1, rectangle3);
							}
							if (flag)
							{
								solidBrush1.Dispose();
							}
							if (this.cellType == null)
							{
								this.cellType = new UniversalCellType();
							}
							// The spread's cell painter draws the text using the active sheet; the
							// zoom argument is true only when the scale mode is ZoomDpiSupport.
							WindowsGraphics windowsGraphic = new SpreadWindowGraphics(e.Graphics, 0);
							CellPaintingContext paintingContext = new CellPaintingContext(windowsGraphic, e.Graphics, this.spread.ActiveSheet, (this.spread.SpreadScaleMode == ScaleMode.ZoomDpiSupport ? true : false), null, false);
							NumberFormat numberFormat = styleFormat.NumberFormat;
							GrapeCity.Spreadsheet.Font font = styleFormat.Font;
							// Size 11 is used when the rule leaves the size unset; if the font is
							// still empty after that, Arial 12 black is used.
							if (!font.IsSet(FontAttributes.Size))
							{
								font.Size = 11;
							}
							GrapeCity.Spreadsheet.Border border = styleFormat.Border;
							CfExecutedResult cfExecutedResult = CfExecutedResult.Empty;
							cfExecutedResult.Format.Font = (font.IsEmpty() ? new GrapeCity.Spreadsheet.Font(GrapeCity.Spreadsheet.FontFamily.Roman, "Arial", 12, GrapeCity.Spreadsheet.FontStyle.None, GrapeCity.Spreadsheet.Color.FromKnownColor(GrapeCity.Core.KnownColor.Black, 0d), UnderlineStyle.None, VerticalTextAlignment.None, ThemeFont.None) : font);
							cfExecutedResult.Format.NumberFormat = numberFormat;
							cfExecutedResult.Format.Border = border;
							// Centers the preview text both ways in the box.
							GrapeCity.Spreadsheet.Alignment alignment = GrapeCity.Spreadsheet.Alignment.Empty;
							alignment.HAlignment = GrapeCity.Spreadsheet.HorizontalAlignment.Center;
							alignment.VAlignment = GrapeCity.Spreadsheet.VerticalAlignment.Center;
							cfExecutedResult.Format.Alignment = alignment;
							// The preview string from GetPreviewText is run through the formatter
							// of the combined format before it is painted.
							FormatResult formatResult = cfExecutedResult.Format.GetFormatter(workbook, workbook.WorkbookSet.Culture).Format(str, GrapeCity.Spreadsheet.FormatOptions.Standard);
							this.cellType.PaintContent(paintingContext, rectangle3, formatResult.Text, ref cfExecutedResult);
							// The style's border is converted to a FarPoint border and painted
							// over the text, only when the conversion returns one.
							FarPoint.Win.IBorder border1 = StyleBridge.GetBorderFromStyle(ref cfExecutedResult.Format, workbook, false);
							if (border1 != null)
							{
								border1.Paint(e.Graphics, rectangle3.X, rectangle3.Y, rectangle3.Width, rectangle3.Height);
							}
							windowsGraphic.Dispose();
						}
					}
					// Runs after the custom drawing in both highlight paths, so in the legacy path
					// the Label draws its Text over the fill.
					base.OnPaint(e);
				}
			}
			else
			{
				base.OnPaint(e);
				// The bar takes three whole quarters of the width minus 4: width 100 gives (96 /
				// 4) * 3 = 72.
				int num = (this.Width - 4) / 4;
				num = 3 * num;
				Rectangle rectangle4 = new Rectangle(0, 0, base.Width, base.Height);
				rectangle4.Width--;
				rectangle4.Height--;
				// rectangle5 is the border outline and rectangle6 the fill one pixel inside it;
				// rectangle7 spans the gradient brush used when no border is shown.
				Rectangle rectangle5 = new Rectangle(2, 2, num, base.Height - 5);
				Rectangle rectangle6 = new Rectangle(3, 3, num - 1, base.Height - 6);
				Rectangle rectangle7 = new Rectangle(2, 3, num, base.Height - 6);
				// Right-to-left moves the bar against the right edge: width 100 gives X = 100 - 72
				// - 2 = 26.
				if (databarConditionalFormattingRule.Direction == RightToLeft.Yes)
				{
					rectangle5.X = base.Width - num - 2;
					rectangle5.Width = num - 1;
					rectangle6 = new Rectangle(rectangle5.X, rectangle5.Y + 1, rectangle5.Width, rectangle5.Height - 1);
					rectangle7 = new Rectangle(rectangle5.X, rectangle5.Y + 1, rectangle5.Width + 1, rectangle5.Height - 1);
				}
				System.Drawing.Color fillColor = databarConditionalFormattingRule.FillColor;
				// The second gradient color is derived from the fill color by ColorBlender.m_a.
				// For a right-to-left gradient bar with no axis, the two colors swap so the
				// gradient runs the other way.
				System.Drawing.Color color = ColorBlender.m_a(databarConditionalFormattingRule.FillColor, 25);
				if (databarConditionalFormattingRule.Direction == RightToLeft.Yes && databarConditionalFormattingRule.AxisPosition == FarPoint.Win.Spread.DataBarAxisPosition.None && databarConditionalFormattingRule.Gradient)
				{
					System.Drawing.Color color1 = color;
					color = fillColor;
					fillColor = color1;
				}
				using (Pen pen2 = new Pen(System.Drawing.Color.FromArgb(235, 235, 235)))
				{
					using (Pen pen3 = new Pen(databarConditionalFormattingRule.BorderColor))
					{
						using (LinearGradientBrush linearGradientBrush2 = new LinearGradientBrush(rectangle6, fillColor, color, LinearGradientMode.Horizontal))
						{
							using (LinearGradientBrush linearGradientBrush3 = new LinearGradientBrush(rectangle7, fillColor, color, LinearGradientMode.Horizontal))
							{
								using (SolidBrush solidBrush2 = new SolidBrush(fillColor))
								{
									// Light gray frame around the whole control first, then the
									// bar over it.
									e.Graphics.DrawRectangle(pen2, rectangle4);
									if (databarConditionalFormattingRule.ShowBorder)
									{
										if (!databarConditionalFormattingRule.Gradient)
										{
											e.Graphics.FillRectangle(solidBrush2, rectangle6);
										}
										else
										{
											e.Graphics.FillRectangle(linearGradientBrush2, rectangle6);
										}
										e.Graphics.DrawRectangle(pen3, rectangle5);
									}
									else
									{
										// Without a border the bar is one pixel taller; in
										// right-to-left its X is Width - num - 1, one pixel
										// further right than in the bordered case.
										rectangle6 = new Rectangle(2, 2, num, base.Height - 4);
										if (databarConditionalFormattingRule.Direction == RightToLeft.Yes)
										{
											rectangle6.X = base.Width - num - 1;
											rectangle6.Width = num - 1;
										}
										if (!databarConditionalFormattingRule.Gradient)
										{
											e.Graphics.FillRectangle(solidBrush2, rectangle6);
										}
										else
										{
											e.Graphics.FillRectangle(linearGradientBrush3, rectangle6);
										}
									}
								}
							}
						}
					}
				}
			}
		}
		else
		{
			base.OnPaint(e);
			// Icons are laid out left to right with 2-pixel gaps. How many fit is sized by the
			// first icon plus 4 pixels, or 16 plus 4 if it can't be loaded: width 100 with
			// 16-pixel icons fits min(100 / 20, count) = 5.
			int ruleCount = iconSetRule.IconRuleSet.Count;
			System.Drawing.Icon item = ruleCount > 0 ? IconCatalog.GetIcon(iconSetRule.IconRuleSet[0].IconSetIndex.Icon) : null;
			System.Drawing.Size size = item != null ? item.Size : new System.Drawing.Size(DefaultIconSize, DefaultIconSize);
			int width = this.Width;
			int num1 = 0;
			int num2 = 0;
			int count = Math.Min(width / (size.Width + 4), ruleCount);
			int count1 = count;
			for (int i = 0; i < count; i++)
			{
				// count1 runs down from count - 1 while i runs up, so Reversed draws the first
				// count rules in reverse order.
				count1--;
				item = IconCatalog.GetIcon(iconSetRule.IconRuleSet[(iconSetRule.Reversed ? count1 : i)].IconSetIndex.Icon);
				if (item == null)
				{
					// A missing icon still takes a 16-pixel slot plus its gap, so the following
					// icons keep their positions.
					num1 += 2 + 16;
				}
				else
				{
					Rectangle rectangle8 = new Rectangle(num1 + 2, num2 + 2, item.Width, item.Height);
					num1 = num1 + 2 + item.Width;
					e.Graphics.DrawIcon(item, rectangle8);
				}
			}
		}
	}

	/// <summary>
	/// Disposes the container made in InitializeComponent, then the base Label.
	/// </summary>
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
}
