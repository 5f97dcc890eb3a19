/*
 * Turns a BorderLine into the DrawingML line element (ln) of chart shape properties.
 * ApplyLineProperties always sets width, fill and dash from the border line when the target is
 * non-null. When the static supportedProduct reports SpreadWin, it also writes compound type, dash
 * type, cap, join and both arrowheads. ApplyBorderLine is a thin overload that forwards to another
 * ApplyBorderLine overload with a false flag.
 */
using System;

using FarPoint.Excel.EntityClassLibrary.DrawingEx;

using A = FarPoint.Excel.EntityClassLibrary.DrawingML;

using FarPoint.Excel;
	internal partial class ChartAxisBuilder
	{
		private static void ApplyLineProperties(CT_ShapeProperties shapeProperties, BorderLine borderLine, bool isExtended)
		{
			// A null supportedProduct counts as not SpreadWin, so only the shared width, fill and
			// dash rules apply in that case.
			bool isSpreadWin = supportedProduct != null && supportedProduct.Product == SupportedProduct.SpreadWin;
			// A null border line returns before anything is written, so the shape keeps whatever
			// line it already had.
			if (borderLine == null) return;
			if (shapeProperties != null)
			{
				// A fresh CT_LineProperties replaces any existing ln, so earlier line settings on
				// this shape are dropped rather than merged.
				shapeProperties.ln = new CT_LineProperties();
				if (borderLine.Width > 0)
				{
					// Positive widths are in points and are scaled to EMUs and rounded. For
					// example, Width 2 gives Math.Round(2 * EmuPerPoint).
					shapeProperties.ln.w = (int)Math.Round(borderLine.Width * EmuPerPoint);
					shapeProperties.ln.wSpecified = true;
				}
				else if (isSpreadWin)
				{
					// The -1 width is only recognised for SpreadWin, which gets a fixed 9525. Any
					// other zero or negative width leaves w unset and wSpecified false.
					if (borderLine.Width == -1)
					{
						shapeProperties.ln.w = (int)Math.Round(9525.0);
						shapeProperties.ln.wSpecified = true;
					}
				}
				// LineStyle.None takes priority over colour: the line gets noFill and no solid
				// fill or dash from Style.
				if (borderLine.Style == LineStyle.None)
				{
					shapeProperties.ln.noFill = new CT_NoFillProperties();
				}
				else if (isSpreadWin)
				{
					// Under SpreadWin a solid fill is written even when LineColor is empty, unlike
					// the branch below.
					var atc = borderLine.LineColor;
					shapeProperties.ln.solidFill = new CT_SolidColorFillProperties();
					shapeProperties.ln.solidFill.srgbClr = ExcelXMLHelpers.ChartEx_GetDrawingColorByColor(atc);
					if (borderLine.Style != LineStyle.Solid)
					{
						shapeProperties.ln.prstDash = new CT_PresetLineDashProperties();
						shapeProperties.ln.prstDash.valSpecified = true;
						shapeProperties.ln.prstDash.val = ToPresetDashValEx(borderLine.Style);
					}
				}
				else if (!borderLine.LineColor.IsEmpty)
				{
					// Outside SpreadWin an empty colour with a visible style writes neither fill
					// nor dash, so ln may end up holding only a width.
					shapeProperties.ln.solidFill = new CT_SolidColorFillProperties();
					shapeProperties.ln.solidFill.srgbClr = ExcelXMLHelpers.ChartEx_GetDrawingColorByColor(borderLine.LineColor);
					if (borderLine.Style != LineStyle.Solid)
					{
						shapeProperties.ln.prstDash = new CT_PresetLineDashProperties();
						shapeProperties.ln.prstDash.valSpecified = true;
						shapeProperties.ln.prstDash.val = ToPresetDashValEx(borderLine.Style);
					}
				}
				// Everything below runs only for SpreadWin and layers extra attributes on top of
				// the ln built above. Some of these can overwrite what was set there.
				if (isSpreadWin)
				{
					// A CompoundType outside these five cases leaves cmpd at its default value.
					// The next line still marks it specified.
					switch (borderLine.CompoundType)
					{
						case LineCompoundType.dbl:
							shapeProperties.ln.cmpd = ST_CompoundLine.dbl;
							break;
						case LineCompoundType.sng:
							shapeProperties.ln.cmpd = ST_CompoundLine.sng;
							break;
						case LineCompoundType.thickThin:
							shapeProperties.ln.cmpd = ST_CompoundLine.thickThin;
							break;
						case LineCompoundType.thinThick:
							shapeProperties.ln.cmpd = ST_CompoundLine.thinThick;
							break;
						case LineCompoundType.tri:
							shapeProperties.ln.cmpd = ST_CompoundLine.tri;
							break;
					}
					shapeProperties.ln.cmpdSpecified = true;
					// A matching DashType replaces any prstDash built from Style above. If nothing
					// matches, the Style-based dash, if any, survives. Both dot and sysDot map to
					// sysDot.
					switch (borderLine.DashType)
					{
						case LineDashType.dash:
							shapeProperties.ln.prstDash = new CT_PresetLineDashProperties();
							shapeProperties.ln.prstDash.val = ST_PresetLineDashVal.dash;
							break;
						case LineDashType.dashDot:
							shapeProperties.ln.prstDash = new CT_PresetLineDashProperties();
							shapeProperties.ln.prstDash.val = ST_PresetLineDashVal.dashDot;
							break;
						case LineDashType.dot:
							shapeProperties.ln.prstDash = new CT_PresetLineDashProperties();
							shapeProperties.ln.prstDash.val = ST_PresetLineDashVal.sysDot;
							break;
						case LineDashType.lgDash:
							shapeProperties.ln.prstDash = new CT_PresetLineDashProperties();
							shapeProperties.ln.prstDash.val = ST_PresetLineDashVal.lgDash;
							break;
						case LineDashType.lgDashDot:
							shapeProperties.ln.prstDash = new CT_PresetLineDashProperties();
							shapeProperties.ln.prstDash.val = ST_PresetLineDashVal.lgDashDot;
							break;
						case LineDashType.lgDashDotDot:
							shapeProperties.ln.prstDash = new CT_PresetLineDashProperties();
							shapeProperties.ln.prstDash.val = ST_PresetLineDashVal.lgDashDotDot;
							break;
						case LineDashType.solid:
							shapeProperties.ln.prstDash = new CT_PresetLineDashProperties();
							shapeProperties.ln.prstDash.val = ST_PresetLineDashVal.solid;
							break;
						case LineDashType.sysDash:
							shapeProperties.ln.prstDash = new CT_PresetLineDashProperties();
							shapeProperties.ln.prstDash.val = ST_PresetLineDashVal.sysDash;
							break;
						case LineDashType.sysDashDot:
							shapeProperties.ln.prstDash = new CT_PresetLineDashProperties();
							shapeProperties.ln.prstDash.val = ST_PresetLineDashVal.sysDashDot;
							break;
						case LineDashType.sysDashDotDot:
							shapeProperties.ln.prstDash = new CT_PresetLineDashProperties();
							shapeProperties.ln.prstDash.val = ST_PresetLineDashVal.sysDashDotDot;
							break;
						case LineDashType.sysDot:
							shapeProperties.ln.prstDash = new CT_PresetLineDashProperties();
							shapeProperties.ln.prstDash.val = ST_PresetLineDashVal.sysDot;
							break;
					}
					// The DashType branches do not set valSpecified themselves, so this covers
					// them. It also re-sets the flag for a Style-based dash.
					if (shapeProperties.ln.prstDash != null) shapeProperties.ln.prstDash.valSpecified = true;
					// As with cmpd, capSpecified is set even when no cap case matches, which emits
					// the default cap value.
					switch (borderLine.CapType)
					{
						case LineCapType.flat:
							shapeProperties.ln.cap = ST_LineCap.flat;
							break;
						case LineCapType.rnd:
							shapeProperties.ln.cap = ST_LineCap.rnd;
							break;
						case LineCapType.sq:
							shapeProperties.ln.cap = ST_LineCap.sq;
							break;
					}
					shapeProperties.ln.capSpecified = true;
					shapeProperties.ln.cmpdSpecified = true;
					// At most one join element is created. An unmatched JoinType leaves bevel,
					// miter and round all null, so no join is written.
					switch (borderLine.JoinType)
					{
						case (LineJoinType.Bevel):
							shapeProperties.ln.bevel = new CT_LineJoinBevel();
							break;
						case (LineJoinType.Miter):
							shapeProperties.ln.miter = new CT_LineJoinMiterProperties();
							break;
						case (LineJoinType.rnd):
							shapeProperties.ln.round = new CT_LineJoinRound();
							break;
					}
					// The start arrow is written to headEnd. The arrow and triangle names are
					// swapped on purpose here: arrow becomes triangle and triangle becomes arrow.
					// None still creates a headEnd whose type is explicitly none.
					var arrowType = borderLine.StartArrowType;
					switch (arrowType)
					{
						case (LineStartEndType.arrow):
							shapeProperties.ln.headEnd = new CT_LineEndProperties();
							shapeProperties.ln.headEnd.type = ST_LineEndType.triangle;
							break;
						case (LineStartEndType.diamond):
							shapeProperties.ln.headEnd = new CT_LineEndProperties();
							shapeProperties.ln.headEnd.type = ST_LineEndType.diamond;
							break;
						case (LineStartEndType.none):
							shapeProperties.ln.headEnd = new CT_LineEndProperties();
							shapeProperties.ln.headEnd.type = ST_LineEndType.none;
							break;
						case (LineStartEndType.oval):
							shapeProperties.ln.headEnd = new CT_LineEndProperties();
							shapeProperties.ln.headEnd.type = ST_LineEndType.oval;
							break;
						case (LineStartEndType.stealth):
							shapeProperties.ln.headEnd = new CT_LineEndProperties();
							shapeProperties.ln.headEnd.type = ST_LineEndType.stealth;
							break;
						case (LineStartEndType.triangle):
							shapeProperties.ln.headEnd = new CT_LineEndProperties();
							shapeProperties.ln.headEnd.type = ST_LineEndType.arrow;
							break;
					}
					// Size packs width and length as width = val / 3 and length = val % 3, each
					// stepping sm, med, lg. For example, 7 gives width lg (7/3 = 2) and length med
					// (7%3 = 1). This switch writes into the headEnd created by the type switch,
					// so it has to run after it.
					var val = borderLine.StartArrowSize;
					switch (val)
					{
						case (0):
							shapeProperties.ln.headEnd.w = ST_LineEndWidth.sm;
							shapeProperties.ln.headEnd.len = ST_LineEndLength.sm;
							break;
						case (1):
							shapeProperties.ln.headEnd.w = ST_LineEndWidth.sm;
							shapeProperties.ln.headEnd.len = ST_LineEndLength.med;
							break;
						case (2):
							shapeProperties.ln.headEnd.w = ST_LineEndWidth.sm;
							shapeProperties.ln.headEnd.len = ST_LineEndLength.lg;
							break;
						case (3):
							shapeProperties.ln.headEnd.w = ST_LineEndWidth.med;
							shapeProperties.ln.headEnd.len = ST_LineEndLength.sm;
							break;
						case (4):
							shapeProperties.ln.headEnd.w = ST_LineEndWidth.med;
							shapeProperties.ln.headEnd.len = ST_LineEndLength.med;
							break;
						case (5):
							shapeProperties.ln.headEnd.w = ST_LineEndWidth.med;
							shapeProperties.ln.headEnd.len = ST_LineEndLength.lg;
							break;
						case (6):
							shapeProperties.ln.headEnd.w = ST_LineEndWidth.lg;
							shapeProperties.ln.headEnd.len = ST_LineEndLength.sm;
							break;
						case (7):
							shapeProperties.ln.headEnd.w = ST_LineEndWidth.lg;
							shapeProperties.ln.headEnd.len = ST_LineEndLength.med;
							break;
						case (8):
							shapeProperties.ln.headEnd.w = ST_LineEndWidth.lg;
							shapeProperties.ln.headEnd.len = ST_LineEndLength.lg;
							break;
					}
					// All three flags are set whenever a head end exists. A size outside 0 to 8
					// therefore emits the default width and length as specified.
					if (shapeProperties.ln.headEnd != null)
					{
						shapeProperties.ln.headEnd.lenSpecified = true;
						shapeProperties.ln.headEnd.typeSpecified = true;
						shapeProperties.ln.headEnd.wSpecified = true;
					}
					// The end arrow repeats the start-arrow mapping on tailEnd, including the
					// swapped arrow and triangle names, and reuses the arrowType variable.
					arrowType = borderLine.EndArrowType;
					switch (arrowType)
					{
						case (LineStartEndType.arrow):
							shapeProperties.ln.tailEnd = new CT_LineEndProperties();
							shapeProperties.ln.tailEnd.type = ST_LineEndType.triangle;
							break;
						case (LineStartEndType.diamond):
							shapeProperties.ln.tailEnd = new CT_LineEndProperties();
							shapeProperties.ln.tailEnd.type = ST_LineEndType.diamond;
							break;
						case (LineStartEndType.none):
							shapeProperties.ln.tailEnd = new CT_LineEndProperties();
							shapeProperties.ln.tailEnd.type = ST_LineEndType.none;
							break;
						case (LineStartEndType.oval):
							shapeProperties.ln.tailEnd = new CT_LineEndProperties();
							shapeProperties.ln.tailEnd.type = ST_LineEndType.oval;
							break;
						case (LineStartEndType.stealth):
							shapeProperties.ln.tailEnd = new CT_LineEndProperties();
							shapeProperties.ln.tailEnd.type = ST_LineEndType.stealth;
							break;
						case (LineStartEndType.triangle):
							shapeProperties.ln.tailEnd = new CT_LineEndProperties();
							shapeProperties.ln.tailEnd.type = ST_LineEndType.arrow;
							break;
					}
					// The same packed size encoding applies: for example, 3 gives width med and
					// length sm. It writes into the tailEnd just created, so the order matters
					// here too.
					val = borderLine.EndArrowSize;
					switch (val)
					{
						case (0):
							shapeProperties.ln.tailEnd.w = ST_LineEndWidth.sm;
							shapeProperties.ln.tailEnd.len = ST_LineEndLength.sm;
							break;
						case (1):
							shapeProperties.ln.tailEnd.w = ST_LineEndWidth.sm;
							shapeProperties.ln.tailEnd.len = ST_LineEndLength.med;
							break;
						case (2):
							shapeProperties.ln.tailEnd.w = ST_LineEndWidth.sm;
							shapeProperties.ln.tailEnd.len = ST_LineEndLength.lg;
							break;
						case (3):
							shapeProperties.ln.tailEnd.w = ST_LineEndWidth.med;
							shapeProperties.ln.tailEnd.len = ST_LineEndLength.sm;
							break;
						case (4):
							shapeProperties.ln.tailEnd.w = ST_LineEndWidth.med;
							shapeProperties.ln.tailEnd.len = ST_LineEndLength.med;
							break;
						case (5):
							shapeProperties.ln.tailEnd.w = ST_LineEndWidth.med;
							shapeProperties.ln.tailEnd.len = ST_LineEndLength.lg;
							break;
						case (6):
							shapeProperties.ln.tailEnd.w = ST_LineEndWidth.lg;
							shapeProperties.ln.tailEnd.len = ST_LineEndLength.sm;
							break;
						case (7):
							shapeProperties.ln.tailEnd.w = ST_LineEndWidth.lg;
							shapeProperties.ln.tailEnd.len = ST_LineEndLength.med;
							break;
						case (8):
							shapeProperties.ln.tailEnd.w = ST_LineEndWidth.lg;
							shapeProperties.ln.tailEnd.len = ST_LineEndLength.lg;
							break;
					}
					// As for the head end, the length, type and width flags are marked specified
					// whenever a tail end exists.
					if (shapeProperties.ln.tailEnd != null)
					{
						shapeProperties.ln.tailEnd.lenSpecified = true;
						shapeProperties.ln.tailEnd.typeSpecified = true;
						shapeProperties.ln.tailEnd.wSpecified = true;
					}
				}
			}
		}
		/// <summary>
		/// Takes the DrawingML CT_ShapeProperties (alias A) and forwards to the three-parameter
		/// ApplyBorderLine overload with false as the last argument. Callers that need a different
		/// flag must call that overload directly.
		/// </summary>
		internal static void ApplyBorderLine(A.CT_ShapeProperties shapeProperties, BorderLine borderLine)
		{
			ApplyBorderLine(shapeProperties, borderLine, false);
		}
	}
