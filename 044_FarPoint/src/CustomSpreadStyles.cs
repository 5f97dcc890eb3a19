/*
 * Style collection that wraps every cell formatter in a CellTypeFormatter and maps three known
 * extension ids to their own extension types on import. It also draws group footer rows with their
 * group's footer border.
 */
using System;
using System.Xml;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.IO.Exchangeable;
using GrapeCity.Spreadsheet.IO.OpenXml;

internal class CustomSpreadStyles : GrapeCity.Spreadsheet.Win.SpreadStyles
{
	public CustomSpreadStyles(GrapeCity.Spreadsheet.Win.SpreadWorkbook workbook, bool createDefaultStyles):base(workbook,createDefaultStyles)
	{
	}

	internal override GrapeCity.Spreadsheet.Win.SpreadFormatter CreateSpreadFormatter(object dataFormatter, string originalFormatString, System.IFormatProvider formatProvider)
	{
		// A dataFormatter that is not a Spread IFormatter is wrapped as null, so CellTypeFormatter
		// formats it through a GeneralCellType.
		return new CellTypeFormatter(dataFormatter as FarPoint.Win.Spread.CellType.IFormatter, originalFormatString, formatProvider);
	}

	protected override IExtension<Styles> CreateExtension(XmlReader reader, ImportContext ctx, Guid extensionId)
	{
		if (extensionId == Signatures.CellFormatExtension)
		{
			return new CellStyleInfo();
		}
		else if (extensionId == Signatures.NumberFormatExtension)
		{
			return new WinNumberFormatExtendData();
		}
		else if (extensionId == Signatures.BorderExtension)
		{
			return new BorderExtensionData();
		}
		else
		{
			// Unknown extension ids are left to the base styles.
			return base.CreateExtension(reader, ctx, extensionId);
		}
	}

	public override GrapeCity.Spreadsheet.Border GetFlatRenderBorder(GrapeCity.Spreadsheet.Worksheet sheet, int row, int column, out BorderSides belowThickness, out BorderSides rightThickness, bool @physical = true)
	{
		var adapter = sheet as SpreadWorksheetAdapter;
		if (adapter != null)
		{
			FarPoint.Win.Spread.SheetView view = adapter.ActiveView;
			var footerSupport = view.Models.Data as FarPoint.Win.Spread.Model.IGroupFooterSupport;
			// Group footer rows in the active view take their group's FooterBorder and report no
			// thicker sides below or to the right; other rows and non-adapter sheets use the base
			// border.
			if (footerSupport != null && footerSupport.IsGroupFooter(row))
			{
				var footer = footerSupport.GetGroupFooter(row);
				FarPoint.Win.Spread.GroupInfo groupInfo = view.RalraNo.GroupInfos.GetGroupInfo(footer.Group, view);
				belowThickness = BorderSides.None;
				rightThickness = BorderSides.None;
				return DifferentialFormatExtensions.ToBorder(groupInfo.FooterBorder);
			}
		}
		return base.GetFlatRenderBorder(sheet, row, column, out belowThickness, out rightThickness, physical);
	}
}
