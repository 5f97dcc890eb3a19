using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using FarPoint.Win.Chart;
using FarPoint.Win.Spread.Model;
using FarPoint.CalcEngine;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;
using System.Reflection.Emit;
using XmlConvert = System.Xml.XmlConvert;

namespace FarPoint.Win.Spread.Chart
{
	public partial class SpreadChart
    {
        #region SeriesExpanded Event
        public event ExpandSeriesEventHandler SeriesExpanded;
		
        /// <summary>
        /// Raised only when there is a subscriber.
        /// </summary>
        internal void OnSeriesExpanded(ExpandSeriesEventArgs e)
        {
            if (this.SeriesExpanded != null)
                SeriesExpanded(this, e);
        }
        #endregion

        /// <summary>
        /// 新規追加Series
        /// </summary>
        /// <returns>Series</returns>
        internal Series GenerateNewSeries()
        {
            return SpreadChartExtension.Instance.GenerateNewSeries(this);
        }

        internal void RemoveSeriesInternal(Series series)
        {
            SpreadChartExtension.Instance.RemoveSeries(this, Model, series);
        }

        /// <summary>
        /// 系列
        /// </summary>
        /// <returns>count for series</returns>
        internal int GetSeriesCountInternal()
        {
            return SpreadChartExtension.Instance.GetSeriesCount(Model);
        }

		/// <summary>
		/// Returns the display location for the context menu.
		/// </summary>
		/// <param name="cm">the context menu strip to be displayed</param>
		/// <param name="p">the location of the mouse position</param>
		/// <returns>Point</returns>
		/// remarks: The System.Windows.Forms.ContextMenu.Show method requires a set of screen coordinates for displaying the context menu
		protected Point GetDisplayLocationContextMenu(ContextMenuStrip cm, Point p)
		{
			// Forces a layout so the Width and Height are correct before a menu that has never
			// been shown is placed.
			if (!cm.IsHandleCreated)
			{
				cm.PerformLayout();
			}
			Rectangle workingArea = Screen.GetWorkingArea(this.Parent);
			workingArea.Location = this.Parent.PointToClient(workingArea.Location);

			int y = p.Y;
			// The menu flips above or left of the point when it would cross the working area. For
			// example, at y=700 with height 120 and bottom 780 it opens at 580.
			if (y + cm.Height >= workingArea.Bottom)
			{
				y = p.Y - cm.Height;
			}
			int x = p.X;
			if (x + cm.Width >= workingArea.Right)
			{
				x = p.X - cm.Width;
			}
			return new Point(x, y);
		}

		private void ShowContextMenu(Point p)
		{
			if (this.ContextMenuStrip == null)
			{
				return;
			}
			// -1 coordinates need a layout first, so the menu has a size.
			if (p.X == -1 || p.Y == -1)
			{
				if (!this.ContextMenuStrip.IsHandleCreated)
				{
					this.ContextMenuStrip.PerformLayout();  //force width and height to be set
				}
				p = this.Parent.PointToClient(Cursor.Position);
			}
			p = GetDisplayLocationContextMenu(this.ContextMenuStrip, p);
			this.ContextMenuStrip.Show(this.Parent.PointToScreen(p));
		}

		protected override void OnChartActionComplete(object sender, UndoRedoEventArgs e)
		{
			// Designer edits made while data is being updated are not recorded as undo.
			if (updatingData) return;

			ChartActionUndoAction undoAction = new ChartActionUndoAction(this, e);
			RalraNo spread = GetRalraNo();
			SpreadView view = spread.ActiveView;
			if (view.UndoEnabled)
			{
				view.UndoManager.PerformUndoAction(undoAction);
			}
			else
			{
				undoAction.PerformAction(this);
			}

			if (e.Action is ClipboardPasteUndoAction || e.Action is DeleteUndoAction)
			{
				if (e.Action is ClipboardPasteUndoAction)
				{
					object pastingObject = ((ClipboardPasteUndoAction)e.Action).PastingObject;
					if (pastingObject is SeriesInfo)
					{
						if (((SeriesInfo)pastingObject).Series is XYZSurfaceSeries)
						{
							// Pasting a surface series switches the view to 3D.
							UpdateViewType(ChartViewType.View3D);
						}
					}
					else if (pastingObject is XYZPlotArea)
					{
						foreach (Series series in ((XYZPlotArea)pastingObject).Series)
						{
							if (series is XYZSurfaceSeries)
							{
								UpdateViewType(ChartViewType.View3D);
								break;
							}
						}
					}
				}
				view.ShowChartIndicator(this);
			}
		}

		internal override void OnUndoPerformed(object sender, UndoRedoEventArgs e)
		{
			UpdateIndicatorOnUndoRedo(e);
		}

		internal override void OnRedoPerformed(object sender, UndoRedoEventArgs e)
		{
			UpdateIndicatorOnUndoRedo(e);
		}

		/// <summary>
		/// Pasting or deleting changes the ranges, so the indicator is redrawn and the chart area
		/// repainted.
		/// </summary>
		private void UpdateIndicatorOnUndoRedo(UndoRedoEventArgs e)
		{
			if (e.Action is ClipboardPasteUndoAction || e.Action is DeleteUndoAction)
			{
				RalraNo spread = GetRalraNo();
				SpreadView view = spread.ActiveView;
				view.ShowChartIndicator(this);
				view.Invalidate(Rectangle.Truncate(ZoomedRectangle));
			}
		}

		/// <summary>
		/// 埋め込みか
		/// </summary>
		internal bool IsEmbedded
		{
			// A new adapter is built on every read.
			get
			{
				ChartIndicatorAdapter adapter = new ChartIndicatorAdapter(this);
				return adapter.HasRangesOutsideSheet(this.SheetView);
			}
		}
		#region AllowShowIndicator
		/// <summary>
		/// チャートのデータ範囲を示すインジケータの表示を許可するかどうかを取得または設定します。
		/// </summary>
		[Category("Behavior")]
		[FpDescription("SpreadChart.AllowShowIndicator")]
		[DefaultValue(true)]
		public bool AllowShowIndicator
		{
			get { return allowShowIndicator; }
			set
			{
				// When the flag changes, the indicator is refreshed in every view where this chart
				// is active.
				if (allowShowIndicator != value)
				{
					allowShowIndicator = value;
					if (SheetView != null)
					{
						// シェイプに直接関係ない場所にインジケータが表示される可能性もあるので、各SpreadViewに対して更新処理を行う。
						foreach (SpreadView view in SheetView.SpreadViews)
						{
							if (view.Owner.windowlessElement == this)
							{
								if (allowShowIndicator)
								{
									view.ShowChartIndicator(this);
								}
								else
								{
									view.HideChartIndicator();
								}
							}
						}
					}

				    InvalidateChartShape();

                    OnPropertyChanged(this, new PropertyChangedEventArgs("AllowShowIndicator"));
				}
			}
		}

		#endregion

        /// <summary>
        /// Switches the row and column and target the same data range. You call it to use in cases like below.
        /// 1. The chart area is different from what you expect 
        ///     if category values and series values are swapped or the row(column) of the starting position is longer(wider) than column(row) of ending position.
        /// 2. Processing for swapping x coordinate values and y coordinate values in bar charts.
        /// </summary>
        public virtual bool SwitchRowColumn()
        {
            return SpreadChartExtension.Instance.SwitchRowColumn(this);
        }
        
        string IDynamicName.GetPrefixName()
        {
            return "SpreadChart";
        }
        
		#region IDesignInfo
		/// <summary>
		/// Gets SheetView.
		/// </summary>
		/// <returns>spread sheet</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public SheetView GetSheetView()
		{
			return base.SheetView;
		}

		/// <summary>
		/// Sets SheetView.
		/// </summary>
		/// <param name="sheetView">sheet view</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public void SetSheetView(SheetView sheetView)
		{
			// Assigns the base directly, skipping the listener and formula handling in the
			// overridden setter.
			base.SheetView = sheetView;
		}
		#endregion
		/// <summary>
		/// シェイプが移動中かどうかを示す値を取得します。
		/// </summary>
		/// <value>移動中かどうか</value>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public bool IsMoving
		{
			get { return isMoving; }
		}

		/// <summary>
		/// シェイプが移動開始状態かどうかを示す値を取得します。
		/// </summary>
		/// <value>移動が開始されかどうか</value>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public bool IsMovingStarted
		{
			get { return isMovingStarted; }
		}

		/// <summary>
		/// シェイプがサイズ変更中かどうかを示す値を取得します。
		/// </summary>
		/// <value>サイズ変更中かどうか</value>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public bool IsResizing
		{
			get { return isResizing; }
		}

		/// <summary>
		/// シェイプがサイズ変更開始状態かどうかを示す値を取得します。
		/// </summary>
		/// <value>サイズ変更が開始されたかどうか</value>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public bool IsResizingStarted
		{
			get { return isResizingStarted; }
		}

        internal override bool HasWindowlessHost()
        {
            return this.windowlessHost != null;
        }
        
        internal override bool IsSelectionMoving
        {
            get
            {
                return this.isMoving;
            }
        }
        
        internal override bool IsSizingActive
        {
            get
            {
                return this.isResizing;
            }
        }


    }
}
