/*
 * Records a move or resize of a plot, legend or label area so that it can be reversed.
 * PerformUndoAction first snapshots the target's current location and layout flags through
 * SaveUndoState, then applies the new location and, for a plot area only, a non-empty new size.
 * Undo writes the snapshot back. Any other target type saves nothing, so both calls return false.
 */
using System.Drawing;

namespace FarPoint.Win.Chart
{
	/// <summary>
	/// Represents a move undoable action.
	/// </summary>
	public class MoveResizeUndoAction: UndoAction
	{
		#region fields
		protected internal object obj;
        protected PointF oldLoc = PointF.Empty;
        protected PointF newLoc = PointF.Empty;
		protected SizeF oldSize = SizeF.Empty;
		protected SizeF newSize = SizeF.Empty;
		protected bool oldManualLayout = false;
		protected bool oldChartTitleOverLay=false;
		/// <summary>
		/// Undo restores this for a plot area even when no location or size was saved.
		/// </summary>
		protected bool oldVaryColorExcelPolicy = true;
		#endregion
		public MoveResizeUndoAction(object obj, SizeF newSize, PointF newLoc)
		{
			this.obj = obj;
			this.newSize = newSize;
			this.newLoc = newLoc;
		}
		#region undo method override
		protected override bool SaveUndoState()
		{
			if (this.obj is PlotArea)
			{
				oldLoc = ((PlotArea)this.obj).Location;
				oldSize = ((PlotArea)this.obj).Size;
				oldManualLayout = ((PlotArea)this.obj).ManualLayout;
				oldVaryColorExcelPolicy = ((PlotArea)this.obj).VaryColorMultiSeries;
				return true;
			}
			if (this.obj is LegendArea)
			{
				oldLoc = ((LegendArea)this.obj).Location;
				oldManualLayout = ((LegendArea)this.obj).ManualLayout;
				return true;
			}
			if (this.obj is LabelArea)
			{
				oldLoc = ((LabelArea)this.obj).Location;
				oldChartTitleOverLay = ((LabelArea)this.obj).Overlay;
				oldManualLayout = ((LabelArea)this.obj).ManualLayout;
				return true;
			}
			return false;
		}
		#endregion
		public override bool Undo(object sender)
		{
			if (this.obj is PlotArea)
			{
				((PlotArea)this.obj).VaryColorMultiSeries = oldVaryColorExcelPolicy;
			}
			
			// PointF.Empty and SizeF.Empty stand for "not saved". An old location of exactly (0,0)
			// equals PointF.Empty, so for a plot area at the origin only a saved size lets this
			// branch run.
			if (this.obj is PlotArea && (oldLoc != PointF.Empty || oldSize != SizeF.Empty)) 
			{
				if(oldLoc != PointF.Empty)
				((PlotArea)this.obj).Location = oldLoc;
				if (oldSize != SizeF.Empty) ((PlotArea)this.obj).Size = oldSize;
				((PlotArea)this.obj).ManualLayout = oldManualLayout;
				return true;
			}
			// A legend or label area that was at (0,0) fails this test, and Undo returns false.
			if (this.obj is LegendArea && oldLoc!=PointF.Empty)
			{
				((LegendArea)this.obj).Location = oldLoc;
				((LegendArea)this.obj).ManualLayout = oldManualLayout;
				return true;
			}
			if (this.obj is LabelArea && oldLoc!=PointF.Empty)
			{
				((LabelArea)this.obj).Location = oldLoc;
				((LabelArea)this.obj).Overlay = oldChartTitleOverLay;
				((LabelArea)this.obj).ManualLayout = oldManualLayout;
				return true;
			}
			return false;
		}

		public override bool PerformUndoAction(object sender)
		{
			// SaveUndoState runs before any setter, so the snapshot holds the values from before
			// the move.
			if (this.SaveUndoState() && this.obj != null)
			{
				if (this.obj is PlotArea)
				{
					((PlotArea)this.obj).Location = newLoc;
					// Passing SizeF.Empty as the new size keeps the current size, which makes the
					// action a pure move.
					if (newSize!=SizeF.Empty) ((PlotArea)this.obj).Size = newSize;
					return true;
				}
				if (this.obj is LegendArea)
				{
					((LegendArea)this.obj).Location = newLoc;
					return true;
				}
				if (this.obj is LabelArea)
				{
					((LabelArea)this.obj).Location = newLoc;
					return true;
				}
			}
			return false;
		}
	}
}
