#nullable enable
using System;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Drawing;

namespace FarPoint.Win.Spread.Actions
{
	/// <summary>
	/// <para class="conceptual">Identifies a SelectDrawingObjectRectangleEventArgs procedure.</para>
	/// <para class="begin-ignore-translation">Example:&#160;&#160;</para>
	/// </summary>
	public sealed class SelectDrawingObjectRectangleEventArgs : EventArgs
	{
		/// <summary>
		/// <para class="conceptual">Gets a value indicating whether the event should be canceled.</para>
		/// <para class="begin-ignore-translation">Example:&#160;&#160;</para>
		/// </summary>
		public bool Cancelled
		{
			get; internal set;
		}

		/// <summary>
		/// <para class="conceptual">Gets the sheetview of the drawing before shape.</para>
		/// <para class="begin-ignore-translation">Example:&#160;&#160;</para>
		/// </summary>
		public SheetView? OriginSheetView
		{
			get; internal set;
		}

		/// <summary>
		/// <para class="conceptual">Gets the sheetview of the drawing.</para>
		/// <para class="begin-ignore-translation">Example:&#160;&#160;</para>
		/// </summary>
		public SheetView SheetView
		{
			get; internal set;
		}

		/// <summary>
		/// <para class="conceptual">Specifies the topLeft anchor point is specified in one of two ways based on the specified property.</para>
		/// <para class="begin-ignore-translation">Example:&#160;&#160;</para>
		/// </summary>
		public AnchorPoint TopLeft
		{
			get; internal set;
		}

		/// <summary>
		/// <para class="conceptual">Specifies the bottomRight anchor point is specified in one of two ways based on the specified property.</para>
		/// <para class="begin-ignore-translation">Example:&#160;&#160;</para>
		/// </summary>
		public AnchorPoint BottomRight
		{
			get; internal set;
		}

		/// <summary>
		/// <para class="conceptual">Gets the shape object of the selected drawing.</para>
		/// <para class="begin-ignore-translation">Example:&#160;&#160;</para>
		/// </summary>
		public IShape? Shape { get; internal set; } = null!;

		/// <summary>
		/// <para class="conceptual">Gets the chart object of the selected drawing.</para>
		/// <para class="begin-ignore-translation">Example:&#160;&#160;</para>
		/// </summary>
		public IChartObject? TargetChart { get; internal set; }
	}
}
