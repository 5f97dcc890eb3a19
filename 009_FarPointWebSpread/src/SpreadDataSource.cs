using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Web;
using System.Web.UI;

using FarPoint.Web.Spread;
using FarPoint.Web.Spread.Model;
using FarPoint.Web.Spread.Data;

namespace FarPoint.Web.Spread {
	/// <summary>
	/// Creates a relationship between an RalraNo component and DataList controls.
	/// </summary>
	[ToolboxBitmap(typeof(SpreadDataSource), "SpreadDataSource.bmp")]	
	public class SpreadDataSource : Control, IDataSource {

		private EventHandler dataSourceChangedHandler;

		/// <summary>
		/// Occurs when the underlying data changes.
		/// </summary>
		public event EventHandler DataSourceChanged {
			// The synchronized accessors lock the instance, so adding and removing handlers from
			// several threads cannot lose an update.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				dataSourceChangedHandler += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				dataSourceChangedHandler -= value;
			}
		}

		/// <summary>
		/// Obtains a named data view.
		/// </summary>
		/// <param name="viewName">The name of the view to retrieve. This data source has a single view, so the name is ignored.</param>
		/// <returns>The view of this data source.</returns>
		public DataSourceView GetView(string viewName) {
			// A new view is made on every call and the view name is ignored, so each call scans
			// the whole range again.
			return new SpreadDataSourceView(this);
		}

		/// <summary>
		/// Starts listening for changes in the associated sheet.
		/// </summary>
		/// <param name="e">The OnInit Event.</param>
		protected override void OnInit(EventArgs e) {
			base.OnInit(e);
			this.InstallListener();
		}

		/// <summary>
		/// Gets the Spread object associated with this data source.
		/// </summary>
		[Browsable(false)]
		public RalraNo Spread {
			get {
				if (SpreadID == null) return null;
				// Returns null when no control with this ID is found or the control is not an
				// RalraNo.
				return RalraNo.FindControl(this, SpreadID) as RalraNo;
			}
		}

		/// <summary>
		/// Gets the SheetView associated with this data source.
		/// </summary>
		[Browsable(false)]
		public SheetView SheetView {

			get {
				RalraNo ralraNo = Spread;

				if (ralraNo == null) return null;

				// The first sheet whose name matches exactly is used; with no match, or with no
				// Spread, the result is null.
				foreach (SheetView result in ralraNo.Sheets) {
					if (result.SheetName == SheetName) {
						return result;
					}
				}
				return null;
			}
		}


		/// <summary>
		/// Returns a collection of view names supported by this data source.
		/// Since data sources may require more than one view, this method will
		/// return a list of names for those views.
		/// For this control this is a empty string.
		/// </summary>
		/// <returns>A collection of (string) view names.</returns>
		public System.Collections.ICollection GetViewNames() {
			return new string[] { string.Empty };
		}


		/// <summary>
		/// Gets or sets the range of cells for this data source.
		/// </summary>
		[
		Description("Gets or sets the range of cells for this data source.")
		]
		public CellRange CellRange {
			get {
				CellRange result = ViewState["cellRange"] as CellRange;

				if (result == null) {
					// When no range has been stored this returns a 0x0 range and does not store
					// it, so the view treats it as empty.
					result = new CellRange(0, 0,0,0);
				}

				return result;
			}
			set {
				ViewState["cellRange"] = value;
			}
		}

		/// <summary>
		/// Gets or sets the identifier of the FarPoint Spread component associated with this data source.
		/// </summary>
		[
		Description("Gets or sets the identifier of the FarPoint Spread component associated with this data source.")
		]
		public string SpreadID {
			get {
				return ViewState["spreadID"] as string;
			}
			set {
				// The listener is removed from the old sheet before the ID changes, since after
				// the change this.SheetView would find a different sheet and the old handler could
				// not be removed.
				this.UninstallListener();
				ViewState["spreadID"] = value;
				this.InstallListener();
			}
		}

		/// <summary>
		/// Gets or sets the name of the sheet associated with this data source.
		/// </summary>
		[
		Description("Gets or sets the name of the sheet associated with this data source.")
		]
		public string SheetName {
			get {
				return ViewState["sheetName"] as string;
			}
			set {
				// Same order as SpreadID: unhook from the current sheet, change the name, then
				// hook up to the newly named sheet.
				this.UninstallListener();
				ViewState["sheetName"] = value;
				this.InstallListener();
			}
		}

		/// <summary>
		/// Raises the <code>Page.Load</code> event.
		/// </summary>
		/// <param name="e">The Load Event.</param>
		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);
			// Installing again here, after OnInit, hooks up to a sheet that could not be found
			// during init. Installing removes any earlier copy first, so the handler is attached
			// only once.
			this.InstallListener();
		}


		/// <summary>
		/// Called by the ASP.NET page infrastructure to notify server controls that they should write out their markup.
		/// </summary>
		/// <param name="writer">An <see cref="T:System.Web.UI.HtmlTextWriter" /> object that represents the output stream to render HTML content on the client.</param>
		protected override void Render(HtmlTextWriter writer) {

			if (Site != null && Site.DesignMode) {
				writer.WriteLine("SpreadDataSource: " + this.ID);
			}

		}

		/// <summary>
		/// Releases all resources used by the System.ComponentModel.Component.
		/// </summary>
		public override void Dispose() {
			this.UninstallListener();
			base.Dispose();
		}

		private void UninstallListener() {
			SheetView sheetView = this.SheetView;
			if (sheetView != null) {
				sheetView.DataModel.Changed -= new SheetDataModelEventHandler(this.DataModel_Changed);
			}
		}

		private void InstallListener() {
			SheetView sheetView = this.SheetView;
			if (sheetView != null) {
				sheetView.DataModel.Changed -= new SheetDataModelEventHandler(this.DataModel_Changed);
				sheetView.DataModel.Changed += new SheetDataModelEventHandler(this.DataModel_Changed);
			}
		}

		private void DataModel_Changed(object sender, SheetDataModelEventArgs e) {
			if (e.Type == SheetDataModelEventType.CellsUpdated) {
				// Value edits outside the range are ignored. Every other kind of model change
				// always reselects and raises DataSourceChanged.
				if (!this.CellRange.Intersects(e.Row, e.Column, e.RowCount, e.ColumnCount)) {
					return;
				}
			}
			// The select fills cachedData through the callback before listeners are told, so a
			// handler that calls GetData sees the new rows.
			this.GetView(string.Empty).Select(new DataSourceSelectArguments(), new DataSourceViewSelectCallback(this.DataSelectCallback));
			if (dataSourceChangedHandler != null) {
				dataSourceChangedHandler(this, EventArgs.Empty);
			}
		}

		// Store data for the IEnumerable GetData() method
		private IEnumerable cachedData;

		// Store the data in a place the IDataSource can retrieve it
		private void DataSelectCallback(IEnumerable data) {
			this.cachedData = data;
		}

		public IEnumerable GetData() {
			// Data is selected only on the first call. After that it is refreshed only when the
			// sheet changes, and it stays null while the range is empty.
			if (this.cachedData == null) {
				this.GetView(string.Empty).Select(new DataSourceSelectArguments(), new DataSourceViewSelectCallback(this.DataSelectCallback));
			}
			return this.cachedData;
		}

	}
}
