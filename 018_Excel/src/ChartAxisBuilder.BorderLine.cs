/*
 * Turns a BorderLine into DrawingML line properties on a chart shape and maps line styles to
 * preset dash values in two DrawingML namespaces. ApplyBorderLine puts a fresh CT_LineProperties
 * on the shape and fills in width and fill. A product check then decides whether it stops there or
 * also writes compound type, dash, cap, join and both line ends. ToPresetDashVal supplies the
 * Style-based dash. ReadObjectsFromFile forwards its arguments to ImportChart with three fixed
 * trailing values.
 */
using System;
using System.Drawing;
using FarPoint.Excel;
using Dml = FarPoint.Excel.EntityClassLibrary.DrawingML;
using DrawingEx = FarPoint.Excel.EntityClassLibrary.DrawingEx;

internal partial class ChartAxisBuilder
{
	/// <summary>
	/// Changes shapeProperties in place and returns nothing; a null borderLine or null
	/// shapeProperties leaves the shape untouched.
	/// </summary>
	private static void ApplyBorderLine(Dml.CT_ShapeProperties shapeProperties, BorderLine borderLine, bool flag)
	{
		// This is false when supportedProduct is null, so every line then takes the non-SpreadWin
		// path below.
		bool isSpreadWin = supportedProduct != null && supportedProduct.Product == SupportedProduct.SpreadWin;
		if (borderLine == null)
		{
			return;
		}
		if (shapeProperties == null)
		{
			return;
		}

		// Assigning a new object replaces any ln already on the shape, so earlier line settings
		// are dropped even when nothing else gets written.
		Dml.CT_LineProperties line = new Dml.CT_LineProperties();
		shapeProperties.ln = line;

		// Points are converted by EmuPerPoint and rounded, so a 1.5-point width becomes
		// Math.Round(1.5 * EmuPerPoint). A zero or negative width leaves w unspecified, except -1
		// on SpreadWin, which gets the fixed value below.
		if (borderLine.Width > 0f)
		{
			line.w = (int)Math.Round(borderLine.Width * EmuPerPoint);
			line.wSpecified = true;
		}
		else if (isSpreadWin && borderLine.Width == -1f)
		{
			line.w = 9525;
			line.wSpecified = true;
		}

		// None yields noFill on every product. On SpreadWin the color is written even if it is
		// empty. Elsewhere an empty color writes no fill and no dash at all.
		if (borderLine.Style == LineStyle.None)
		{
			line.noFill = new Dml.CT_NoFillProperties();
		}
		else if (isSpreadWin)
		{
			Color color = borderLine.LineColor;
			line.solidFill = new Dml.CT_SolidColorFillProperties();
			line.solidFill.srgbClr = ExcelXMLHelpers.GetDrawingColorByColor(color);
			// A Solid style needs no prstDash; every other style goes through ToPresetDashVal.
			if (borderLine.Style != LineStyle.Solid)
			{
				line.prstDash = new Dml.CT_PresetLineDashProperties();
				line.prstDash.valSpecified = true;
				line.prstDash.val = ToPresetDashVal(borderLine.Style);
			}
		}
		else if (!borderLine.LineColor.IsEmpty)
		{
			line.solidFill = new Dml.CT_SolidColorFillProperties();
			line.solidFill.srgbClr = ExcelXMLHelpers.GetDrawingColorByColor(borderLine.LineColor);
			// Same dash rule as the SpreadWin branch, reached only when a color is set.
			if (borderLine.Style != LineStyle.Solid)
			{
				line.prstDash = new Dml.CT_PresetLineDashProperties();
				line.prstDash.valSpecified = true;
				line.prstDash.val = ToPresetDashVal(borderLine.Style);
			}
		}

		// Returning here means compound type, DashType, cap, join and arrow ends are written only
		// for SpreadWin.
		if (!isSpreadWin)
		{
			return;
		}

		// If CompoundType matches no case, cmpd keeps its default value, but cmpdSpecified is
		// still set below, so that default is written anyway.
		switch (borderLine.CompoundType)
		{
			case LineCompoundType.dbl:
				line.cmpd = Dml.ST_CompoundLine.dbl;
				break;
			case LineCompoundType.sng:
				line.cmpd = Dml.ST_CompoundLine.sng;
				break;
			case LineCompoundType.thickThin:
				line.cmpd = Dml.ST_CompoundLine.thickThin;
				break;
			case LineCompoundType.thinThick:
				line.cmpd = Dml.ST_CompoundLine.thinThick;
				break;
			case LineCompoundType.tri:
				line.cmpd = Dml.ST_CompoundLine.tri;
				break;
		}
		line.cmpdSpecified = true;

		// This runs after the Style-based dash and replaces that prstDash whenever DashType
		// matches a case; if nothing matches, the earlier prstDash stays. Here dot maps to sysDot,
		// whereas ToPresetDashVal maps LineStyle.Dot to dot.
		switch (borderLine.DashType)
		{
			case LineDashType.dash:
				line.prstDash = new Dml.CT_PresetLineDashProperties();
				line.prstDash.val = Dml.ST_PresetLineDashVal.dash;
				break;
			case LineDashType.dashDot:
				line.prstDash = new Dml.CT_PresetLineDashProperties();
				line.prstDash.val = Dml.ST_PresetLineDashVal.dashDot;
				break;
			case LineDashType.dot:
				line.prstDash = new Dml.CT_PresetLineDashProperties();
				line.prstDash.val = Dml.ST_PresetLineDashVal.sysDot;
				break;
			case LineDashType.lgDash:
				line.prstDash = new Dml.CT_PresetLineDashProperties();
				line.prstDash.val = Dml.ST_PresetLineDashVal.lgDash;
				break;
			case LineDashType.lgDashDot:
				line.prstDash = new Dml.CT_PresetLineDashProperties();
				line.prstDash.val = Dml.ST_PresetLineDashVal.lgDashDot;
				break;
			case LineDashType.lgDashDotDot:
				line.prstDash = new Dml.CT_PresetLineDashProperties();
				line.prstDash.val = Dml.ST_PresetLineDashVal.lgDashDotDot;
				break;
			case LineDashType.solid:
				line.prstDash = new Dml.CT_PresetLineDashProperties();
				line.prstDash.val = Dml.ST_PresetLineDashVal.solid;
				break;
			case LineDashType.sysDash:
				line.prstDash = new Dml.CT_PresetLineDashProperties();
				line.prstDash.val = Dml.ST_PresetLineDashVal.sysDash;
				break;
			case LineDashType.sysDashDot:
				line.prstDash = new Dml.CT_PresetLineDashProperties();
				line.prstDash.val = Dml.ST_PresetLineDashVal.sysDashDot;
				break;
			case LineDashType.sysDashDotDot:
				line.prstDash = new Dml.CT_PresetLineDashProperties();
				line.prstDash.val = Dml.ST_PresetLineDashVal.sysDashDotDot;
				break;
			case LineDashType.sysDot:
				line.prstDash = new Dml.CT_PresetLineDashProperties();
				line.prstDash.val = Dml.ST_PresetLineDashVal.sysDot;
				break;
		}
		// valSpecified is set once here for whichever prstDash survived; the DashType cases do not
		// set it themselves.
		if (line.prstDash != null)
		{
			line.prstDash.valSpecified = true;
		}

		// As with the compound type, capSpecified is set even when CapType matches no case.
		switch (borderLine.CapType)
		{
			case LineCapType.flat:
				line.cap = Dml.ST_LineCap.flat;
				break;
			case LineCapType.rnd:
				line.cap = Dml.ST_LineCap.rnd;
				break;
			case LineCapType.sq:
				line.cap = Dml.ST_LineCap.sq;
				break;
		}
		line.capSpecified = true;
		line.cmpdSpecified = true;

		// At most one join element is created; an unmatched JoinType leaves bevel, miter and round
		// all null.
		switch (borderLine.JoinType)
		{
			case LineJoinType.Bevel:
				line.bevel = new Dml.CT_LineJoinBevel();
				break;
			case LineJoinType.Miter:
				line.miter = new Dml.CT_LineJoinMiterProperties();
				break;
			case LineJoinType.rnd:
				line.round = new Dml.CT_LineJoinRound();
				break;
		}

		// The names cross over here: arrow becomes ST triangle and triangle becomes ST arrow. An
		// unmatched type leaves headEnd null.
		switch (borderLine.StartArrowType)
		{
			case LineStartEndType.arrow:
				line.headEnd = new Dml.CT_LineEndProperties();
				line.headEnd.type = Dml.ST_LineEndType.triangle;
				break;
			case LineStartEndType.diamond:
				line.headEnd = new Dml.CT_LineEndProperties();
				line.headEnd.type = Dml.ST_LineEndType.diamond;
				break;
			case LineStartEndType.none:
				line.headEnd = new Dml.CT_LineEndProperties();
				line.headEnd.type = Dml.ST_LineEndType.none;
				break;
			case LineStartEndType.oval:
				line.headEnd = new Dml.CT_LineEndProperties();
				line.headEnd.type = Dml.ST_LineEndType.oval;
				break;
			case LineStartEndType.stealth:
				line.headEnd = new Dml.CT_LineEndProperties();
				line.headEnd.type = Dml.ST_LineEndType.stealth;
				break;
			case LineStartEndType.triangle:
				line.headEnd = new Dml.CT_LineEndProperties();
				line.headEnd.type = Dml.ST_LineEndType.arrow;
				break;
		}

		// The size encodes width as size / 3 and length as size % 3 over sm, med, lg. For example,
		// 5 gives 5/3=1 (med width) and 5%3=2 (lg length). Sizes 0–8 rely on the type switch above
		// having created headEnd; other sizes leave w and len at their defaults.
		switch (borderLine.StartArrowSize)
		{
			case 0:
				line.headEnd.w = Dml.ST_LineEndWidth.sm;
				line.headEnd.len = Dml.ST_LineEndLength.sm;
				break;
			case 1:
				line.headEnd.w = Dml.ST_LineEndWidth.sm;
				line.headEnd.len = Dml.ST_LineEndLength.med;
				break;
			case 2:
				line.headEnd.w = Dml.ST_LineEndWidth.sm;
				line.headEnd.len = Dml.ST_LineEndLength.lg;
				break;
			case 3:
				line.headEnd.w = Dml.ST_LineEndWidth.med;
				line.headEnd.len = Dml.ST_LineEndLength.sm;
				break;
			case 4:
				line.headEnd.w = Dml.ST_LineEndWidth.med;
				line.headEnd.len = Dml.ST_LineEndLength.med;
				break;
			case 5:
				line.headEnd.w = Dml.ST_LineEndWidth.med;
				line.headEnd.len = Dml.ST_LineEndLength.lg;
				break;
			case 6:
				line.headEnd.w = Dml.ST_LineEndWidth.lg;
				line.headEnd.len = Dml.ST_LineEndLength.sm;
				break;
			case 7:
				line.headEnd.w = Dml.ST_LineEndWidth.lg;
				line.headEnd.len = Dml.ST_LineEndLength.med;
				break;
			case 8:
				line.headEnd.w = Dml.ST_LineEndWidth.lg;
				line.headEnd.len = Dml.ST_LineEndLength.lg;
				break;
		}
		// All three flags are set together, so w and len are written even when the size matched no
		// case.
		if (line.headEnd != null)
		{
			line.headEnd.lenSpecified = true;
			line.headEnd.typeSpecified = true;
			line.headEnd.wSpecified = true;
		}

		// The tail end uses the same crossed type mapping as the head end.
		switch (borderLine.EndArrowType)
		{
			case LineStartEndType.arrow:
				line.tailEnd = new Dml.CT_LineEndProperties();
				line.tailEnd.type = Dml.ST_LineEndType.triangle;
				break;
			case LineStartEndType.diamond:
				line.tailEnd = new Dml.CT_LineEndProperties();
				line.tailEnd.type = Dml.ST_LineEndType.diamond;
				break;
			case LineStartEndType.none:
				line.tailEnd = new Dml.CT_LineEndProperties();
				line.tailEnd.type = Dml.ST_LineEndType.none;
				break;
			case LineStartEndType.oval:
				line.tailEnd = new Dml.CT_LineEndProperties();
				line.tailEnd.type = Dml.ST_LineEndType.oval;
				break;
			case LineStartEndType.stealth:
				line.tailEnd = new Dml.CT_LineEndProperties();
				line.tailEnd.type = Dml.ST_LineEndType.stealth;
				break;
			case LineStartEndType.triangle:
				line.tailEnd = new Dml.CT_LineEndProperties();
				line.tailEnd.type = Dml.ST_LineEndType.arrow;
				break;
		}

		// Same encoding as the start size: width is size / 3 and length is size % 3. It needs
		// tailEnd from the switch above.
		switch (borderLine.EndArrowSize)
		{
			case 0:
				line.tailEnd.w = Dml.ST_LineEndWidth.sm;
				line.tailEnd.len = Dml.ST_LineEndLength.sm;
				break;
			case 1:
				line.tailEnd.w = Dml.ST_LineEndWidth.sm;
				line.tailEnd.len = Dml.ST_LineEndLength.med;
				break;
			case 2:
				line.tailEnd.w = Dml.ST_LineEndWidth.sm;
				line.tailEnd.len = Dml.ST_LineEndLength.lg;
				break;
			case 3:
				line.tailEnd.w = Dml.ST_LineEndWidth.med;
				line.tailEnd.len = Dml.ST_LineEndLength.sm;
				break;
			case 4:
				line.tailEnd.w = Dml.ST_LineEndWidth.med;
				line.tailEnd.len = Dml.ST_LineEndLength.med;
				break;
			case 5:
				line.tailEnd.w = Dml.ST_LineEndWidth.med;
				line.tailEnd.len = Dml.ST_LineEndLength.lg;
				break;
			case 6:
				line.tailEnd.w = Dml.ST_LineEndWidth.lg;
				line.tailEnd.len = Dml.ST_LineEndLength.sm;
				break;
			case 7:
				line.tailEnd.w = Dml.ST_LineEndWidth.lg;
				line.tailEnd.len = Dml.ST_LineEndLength.med;
				break;
			case 8:
				line.tailEnd.w = Dml.ST_LineEndWidth.lg;
				line.tailEnd.len = Dml.ST_LineEndLength.lg;
				break;
		}
		// As for the head end, all three flags are set whenever a tail end exists.
		if (line.tailEnd != null)
		{
			line.tailEnd.lenSpecified = true;
			line.tailEnd.typeSpecified = true;
			line.tailEnd.wSpecified = true;
		}
	}

	/// <summary>
	/// Dash_dot_dot maps to the long dash-dot-dot preset. Solid, None and any other style fall
	/// through to solid, though ApplyBorderLine never passes None or Solid.
	/// </summary>
	private static Dml.ST_PresetLineDashVal ToPresetDashVal(LineStyle style)
	{
		if (style == LineStyle.Dash)
		{
			return Dml.ST_PresetLineDashVal.dash;
		}
		if (style == LineStyle.Dash_dot)
		{
			return Dml.ST_PresetLineDashVal.dashDot;
		}
		if (style == LineStyle.Dash_dot_dot)
		{
			return Dml.ST_PresetLineDashVal.lgDashDotDot;
		}
		if (style == LineStyle.Dot)
		{
			return Dml.ST_PresetLineDashVal.dot;
		}
		return Dml.ST_PresetLineDashVal.solid;
	}

	/// <summary>
	/// Same mapping as ToPresetDashVal but for the DrawingEx enum; changes to one mapping should be
	/// mirrored in the other.
	/// </summary>
	private static DrawingEx.ST_PresetLineDashVal ToPresetDashValEx(LineStyle style)
	{
		if (style == LineStyle.Dash)
		{
			return DrawingEx.ST_PresetLineDashVal.dash;
		}
		if (style == LineStyle.Dash_dot)
		{
			return DrawingEx.ST_PresetLineDashVal.dashDot;
		}
		if (style == LineStyle.Dash_dot_dot)
		{
			return DrawingEx.ST_PresetLineDashVal.lgDashDotDot;
		}
		if (style == LineStyle.Dot)
		{
			return DrawingEx.ST_PresetLineDashVal.dot;
		}
		return DrawingEx.ST_PresetLineDashVal.solid;
	}

	/// <summary>
	/// Passes every parameter straight through to ImportChart, adding false and two nulls as the
	/// final arguments, and returns ImportChart's result.
	/// </summary>
	public static bool ReadObjectsFromFile(JalneFenRead reader, XFile file, short sheetIndex, int index, string path, bool flag, string name, object target, Dml.CT_OfficeStyleSheet styleSheet, ObjectsDeserializer deserializer, Rectangle bounds)
	{
		return ImportChart(reader, file, sheetIndex, index, path, flag, name, target, styleSheet, deserializer, bounds, false, null, null);
	}
}
