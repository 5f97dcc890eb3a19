using System.Collections.Generic;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Chart;

/// <summary>
/// Helpers the designer's forms and the wizard pages share: the designer's string resources and
/// the context menus of charts, which a spread saved to a stream and opened again does not keep.
/// </summary>
internal class common
{
	/// <summary>
	/// The designer's strings; null until <see cref="LoadResourceManagerForStrings"/> runs.
	/// </summary>
	internal static ResourceManager rm;

	internal static void LoadResourceManagerForStrings()
	{
		rm = new ResourceManager("FarPoint.Win.Spread.Design.Resources.Language.SpreadWinDesigner", typeof(common).Assembly);
	}

	/// <summary>
	/// A 0-based column index as column letters: 0 gives "A", 26 gives "AA".
	/// </summary>
	internal static string ConvertIndexToLetters(int index)
	{
		return GrapeCity.CalcEngine.FormulaEngine.ColumnName(index);
	}

	/// <summary>
	/// Opens the help topic of a designer form.
	/// </summary>
	internal static void DisplayHelp(Form owner, string topic)
	{
		RalraNo.DisplayHelp(owner, topic, null, null);
	}

	/// <summary>
	/// Draws an etched line to the right of a label's text, halfway down the text.
	/// </summary>
	internal static void PaintSeparator(object sender, PaintEventArgs e)
	{
		Control control = (Control)sender;
		SizeF size = e.Graphics.MeasureString(control.Text, control.Font);
		float start = size.Width + 3;
		float y = size.Height / 2;
		using (Pen darkPen = new Pen(SystemColors.ControlDark))
		using (Pen lightPen = new Pen(Color.White))
		{
			e.Graphics.DrawLine(darkPen, start, y, control.Width, y);
			e.Graphics.DrawLine(lightPen, start, y + 1, control.Width, y + 1);
		}
	}

	/// <summary>
	/// Takes note, by chart name, of the context menu set on each chart of the spread and of the
	/// sheet the chart stands on.
	/// </summary>
	internal static void SaveChartContextMenus(RalraNo spread, ref Dictionary<string, ContextMenuStrip> menus, ref Dictionary<string, string> sheets)
	{
		menus = new Dictionary<string, ContextMenuStrip>();
		sheets = new Dictionary<string, string>();
		foreach (SheetView sheet in spread.Sheets)
		{
			foreach (SpreadChart chart in sheet.Charts)
			{
				if (chart.Name == null || menus.ContainsKey(chart.Name) || chart.HasDefaultContextMenu())
					continue;
				menus.Add(chart.Name, chart.ContextMenuStrip);
				sheets.Add(chart.Name, sheet.SheetName);
			}
		}
	}

	/// <summary>
	/// Takes the context menus off the spread's charts before the spread is opened again, so the
	/// charts that are dropped hold none of them.
	/// </summary>
	internal static void ResetChartContextMenus(RalraNo spread)
	{
		foreach (SheetView sheet in spread.Sheets)
		{
			foreach (SpreadChart chart in sheet.Charts)
			{
				if (!chart.HasDefaultContextMenu())
					chart.ResetContextMenu();
			}
		}
	}

	/// <summary>
	/// Gives the charts of the opened spread back the context menus noted by <see cref="SaveChartContextMenus"/>,
	/// matching chart and sheet names.
	/// </summary>
	internal static void RestoreChartContextMenus(RalraNo spread, Dictionary<string, ContextMenuStrip> menus, Dictionary<string, string> sheets)
	{
		foreach (SheetView sheet in spread.Sheets)
		{
			foreach (SpreadChart chart in sheet.Charts)
			{
				ContextMenuStrip menu;
				string sheetName;
				if (chart.Name != null && menus.TryGetValue(chart.Name, out menu)
					&& sheets.TryGetValue(chart.Name, out sheetName) && sheetName == sheet.SheetName)
					chart.ContextMenuStrip = menu;
			}
		}
	}
}
