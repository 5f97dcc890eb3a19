/*
 * Spread-level designer commands: applying an edited spread to a destination, refreshing the
 * hosted browser page, opening and saving files, adding, removing and resetting sheets, printing,
 * find, named styles and size mode. The commands share state through nodes on Root, read with
 * Util.GetValue and written with Util.CreateNode. Examples are Dirty, ResetDirty, CurrentFileName,
 * SavedFileName, NoSheet, SpreadWidth and SpreadHeight. Most changes end with Util.UpdateSpread,
 * which takes an UpdateFlag that chooses between an in-place update and a full page reload. Where
 * the object model is rebuilt wholesale, PropertyFilter is unloaded first and loaded again
 * afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Web.UI;
using System.Web.UI.Design;
using System.Windows.Forms;
using FarPoint.Web.Spread;

using FarPoint.Web.Spread.Model;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;
using System.IO;
using System.Web;
using System.Web.UI.WebControls;
using System.Data;
using System.Text;

namespace FarPoint.Web.Spread.Design4
{
	/// <summary>
	/// Copies an edited source spread onto a destination spread, then copies style parents and data
	/// binding, and reports or saves the change.
	/// </summary>
	[global::FarPoint.Web.Spread.Design4.Command("RalraNo.Apply", NotifyTargetChangedToManager = true)]
	class IxvaRolyCommand : Command
	{
		/// <summary>
		/// Caches only a positive lookup: once an ExternalSpread node has been found, the lookup
		/// stops, while a null result is retried on every query.
		/// </summary>
		bool _canExecute;

		public override bool CanExecute
		{
			get
			{
				if (!_canExecute)
				{
					_canExecute = Util.GetValue<RalraNo>(Root, "ExternalSpread") != null;
				}
				return TargetAvailable && _canExecute;
			}
		}

		public override void Execute(params object[] parameter)
		{
			// Expects exactly two non-null arguments, the source spread followed by the
			// destination; any other input makes the command return silently.
			if (parameter == null || parameter.Length != 2
				|| parameter[0] == null || parameter[1] == null)
				return;

			RalraNo sourceSpread = (RalraNo)parameter[0];
			RalraNo destSpread = (RalraNo)parameter[1];

			FarPoint.Web.Spread.Design.SpreadDesigner designer = Util.GetValue<FarPoint.Web.Spread.Design.SpreadDesigner>(Root, "SpreadDesigner");
			DesignerSettings settings = Util.GetValue<DesignerSettings>(Root, "DesignerSettings");
			
			// Design mode means the destination has a site on a design surface. It decides whether
			// selections are cleared here and whether the change is reported through
			// IComponentChangeService or kept by saving shadows.
			bool designMode = destSpread.Site != null && destSpread.Site.DesignMode;
			if(designMode)
			{
				// ResetDirty is set and the page updated before any sheet is inspected or the
				// spread is copied.
				Util.CreateNode(Root, "ResetDirty", true);
				Util.UpdateSpread(Root);
				foreach (SheetView sheet in sourceSpread.Sheets)
				{
					bool editMode = false;
					// The range comes from Root, not from the sheet, so every sheet is judged by
					// the designer's current range.
					Range range = Util.GetRange(Root).Value;
					// Edit mode is a row-template sheet whose current range is a cell with a row
					// but a negative column, for example Row 2 and Col -1. Such a sheet loses its
					// selection even when SaveSelection is on.
					if (sheet.LayoutMode == SheetView.LayoutModeType.RowTemplateLayoutMode
						&& range.Type == "Cell" && range.Row >= 0 && range.Col < 0)
					{
						editMode = true;
					}
					if((settings != null && !settings.SaveSelection) || editMode)
					{
						// This runs before the backup is taken, so the cleared selection and the
						// -1 active cell are what reach the destination.
						sheet.SelectionModel.ClearSelection();
						sheet.ActiveRow = -1;
						sheet.ActiveColumn = -1;
					}
				}
			}

			// Unloaded only for the backup and restore pair, and loaded again right after it.
			PropertyFilter.Unload();

			// The source is written into a StringBuilder, which RestoreBackup then reads into the
			// destination.
			StringBuilder builder = Util.CreateBackup(sourceSpread);

			SheetView[] sheets = new SheetView[sourceSpread.Sheets.Count];
			sourceSpread.Sheets.CopyTo(sheets, 0);

			Util.RestoreBackup(destSpread, builder);

			PropertyFilter.Load();

			// In custom size mode the source's size is also copied and recorded in SpreadHeight
			// and SpreadWidth, the nodes that RalraNoSizeModeCommand reads back.
			if (settings != null && settings.CustomSizeMode)
			{
				destSpread.Height = sourceSpread.Height;
				destSpread.Width = sourceSpread.Width;
				Util.CreateNode(Root, "SpreadHeight", sourceSpread.Height);
				Util.CreateNode(Root, "SpreadWidth", sourceSpread.Width);
			}

			// Style parents are reassigned by index after the restore, so each destination sheet's
			// header, corner, footer and sheet default styles share the parents of the matching
			// source sheet. The destination must have at least as many sheets as the source.
			for (int i = 0; i < sourceSpread.Sheets.Count; i++)
			{
				destSpread.Sheets[i].ColumnHeader.DefaultStyle.Parent = sourceSpread.Sheets[i].ColumnHeader.DefaultStyle.Parent;
				destSpread.Sheets[i].RowHeader.DefaultStyle.Parent = sourceSpread.Sheets[i].RowHeader.DefaultStyle.Parent;
				destSpread.Sheets[i].SheetCorner.DefaultStyle.Parent = sourceSpread.Sheets[i].SheetCorner.DefaultStyle.Parent;
				destSpread.Sheets[i].ColumnFooter.DefaultStyle.Parent = sourceSpread.Sheets[i].ColumnFooter.DefaultStyle.Parent;
				destSpread.Sheets[i].DefaultStyle.Parent = sourceSpread.Sheets[i].DefaultStyle.Parent;
			}

			// Data binding is copied after the restore, first for the spread and then for each
			// sheet.
			destSpread.DataSourceID = sourceSpread.DataSourceID;
			destSpread.DataSource = sourceSpread.DataSource;
			destSpread.DataMember = sourceSpread.DataMember;

			for (int i = 0; i < sourceSpread.Sheets.Count; i++)
			{
				string dataSourceId = sourceSpread.Sheets[i].DataSourceID;
				object dataSource = sourceSpread.Sheets[i].DataSource;
				string dataMember = sourceSpread.Sheets[i].DataMember;
				// Outside design mode, a sheet bound only by DataSourceID gets design-time data
				// from the designer, sized by its RowCount. Any failure is swallowed and the sheet
				// keeps a null DataSource.
				if (!string.IsNullOrEmpty(dataSourceId) && dataSource == null
					&& !designMode && designer != null)
				{
					try
					{
						dataSource = designer.GetDesignTimeDataSource(dataSourceId, dataMember, sourceSpread.Sheets[i].RowCount);
					}
					catch
					{
					}
				}
				destSpread.Sheets[i].DataSourceID = dataSourceId;
				destSpread.Sheets[i].DataSource = dataSource;
				destSpread.Sheets[i].DataMember = dataMember;
			}

			if (designMode)
			{
				// Without a change service, the shadow relations and the change notification are
				// both skipped.
				IComponentChangeService changeService = destSpread.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
				if (changeService != null)
				{
					// Relations pair each source object with its destination for ApplyShadows. The
					// sheet relations are removed right afterwards, while the spread-level
					// relation is left in place.
					PropertyFilter.ShadowPropertyInfo spreadInfo = PropertyFilter.Filters[typeof(RalraNo)].ShadowPropertyInfo;
					spreadInfo.CreateRelation(sourceSpread, destSpread);
					PropertyFilter.ShadowPropertyInfo sheetInfo = PropertyFilter.Filters[typeof(SheetView)].ShadowPropertyInfo;
					for (int i = 0; i < sourceSpread.Sheets.Count; i++)
					{
						sheetInfo.CreateRelation(sourceSpread.Sheets[i], destSpread.Sheets[i]);
					}

					PropertyFilter.ApplyShadows();

					for (int i = 0; i < sourceSpread.Sheets.Count; i++)
					{
						sheetInfo.RemoveRelation(sourceSpread.Sheets[i]);
					}

					// ASP.NET bogus: changeService will not raise ComponentChanged event on
					// the current thread. So make a trick for this situation here.
					HttpContext context = HttpContext.Current;
					HttpContext.Current = null;
					// HttpContext.Current is restored in finally, so it comes back even if the
					// notification or the refresh throws.
					try
					{
						changeService.OnComponentChanged(destSpread, null, null, null);
						if (designer != null)
						{
							// The designer refresh is bracketed by Unload and Load, like the
							// restore above.
							PropertyFilter.Unload();
							designer.Refresh();
							PropertyFilter.Load();
						}
					}
					finally
					{
						HttpContext.Current = context;
					}
				}
			}
			else
			{
				// Without a design surface, the change is kept by saving the spread shadows
				// instead.
				Util.SaveSpreadShadows(Root);
			}

			// Both paths end by resetting the shadows and clearing Dirty.
			Util.ResetSpreadShadows(Root);
			Util.CreateNode(Root, "Dirty", false);
		}
	}

	/// <summary>
	/// Refreshes the hosted page after model changes, either in place through the client spread
	/// element or by reloading the page. The optional UpdateFlag argument chooses the path.
	/// </summary>
	[global::FarPoint.Web.Spread.Design4.Command("RalraNo.Update", NotifyTargetChangedToManager = true)]
	class RalraNoUpdateCommand : Command
	{
		/// <summary>
		/// Only warns and never blocks the update. In a hierarchical view whose active sheet has
		/// child relations, it searches the cell spans and then the row header spans over the whole
		/// sheet. It stops at the first span covering more than one row and shows a single warning.
		/// </summary>
		private void EnsureSafe()
		{
			RalraNo spread = Util.GetSpread(Root);
			SheetView sheet = spread.ActiveSheetView;
			bool hasSpanCell = false;
			if (sheet != null && spread.HierarchicalView && sheet.ChildRelationCount > 0)
			{
				IEnumerator enumerator = sheet.SpanModel.GetEnumerator(0, 0, sheet.RowCount, sheet.ColumnCount);
				while (enumerator.MoveNext())
				{
					CellRange range = (CellRange)enumerator.Current;
					if (range.RowCount > 1)
					{
						hasSpanCell = true;
						break;
					}
				}
				if (!hasSpanCell)
				{
					enumerator = sheet.RowHeaderSpanModel.GetEnumerator(0, 0, sheet.RowCount, sheet.RowHeader.ColumnCount);
					while (enumerator.MoveNext())
					{
						CellRange range = (CellRange)enumerator.Current;
						if (range.RowCount > 1)
						{
							hasSpanCell = true;
							break;
						}
					}
				}
			}
			if (hasSpanCell)
			{
				MessageBox.Show(SR.GetString("Designer.RowSpanInHierPrompt"),
					"Spread Designer", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		private void Navigate()
		{
			FpWebBrowser browser = ((IWebBasedDesigner)Root.Value).Browser;
			// Reloads the current page, or the main designer page when none has loaded yet. Then
			// it reports to the script manager that editing stopped for the spread's client
			// element.
			Uri url = (browser.Url == null) ? new Uri("fpdesign:page:main.htm") : browser.Url;
			browser.Navigate(url.AbsoluteUri);

			RalraNo spread = Util.GetSpread(Root);
			WebBasedDesigner designer = (WebBasedDesigner)Root.Value;
			designer.ScriptManager.WindowExternal.OnEditStopped(spread.ClientID, null);
		}

		private bool TestFlag(UpdateFlag flags, UpdateFlag flag)
		{
			// True only when every bit of flag is set; for example, NotAjax|Navigate tested
			// against Navigate gives true.
			return (flags & flag) == flag;
		}

		public override void Execute(params object[] parameter)
		{
			// Defaults when no flag is given: an AJAX update, commands notified, no reload, and
			// post data neither disabled nor exclusive.
			bool ajax = true;
			bool notifyChange = true;
			bool navigate = false;
			bool disablePostData = false;
			bool onlyPostData = false;

			// parameter must not be null; an empty array or NotSet keeps all the defaults.
			if (parameter.Length >= 1)
			{
				UpdateFlag flags = (UpdateFlag)parameter[0];
				if (flags != UpdateFlag.NotSet)
				{
					// Each bit maps to one switch; for example, NotAjax|OnlyPostData gives ajax
					// false and onlyPostData true, and the rest stay at their defaults.
					ajax = !TestFlag(flags, UpdateFlag.NotAjax);
					notifyChange = !TestFlag(flags, UpdateFlag.NotNotifyChange);
					navigate = TestFlag(flags, UpdateFlag.Navigate);
					disablePostData = TestFlag(flags, UpdateFlag.DisablePostData);
					onlyPostData = TestFlag(flags, UpdateFlag.OnlyPostData);
				}
			}
			HtmlDocument doc = Util.GetDocument(Root);
			RalraNo spread = Util.GetSpread(Root);
			HtmlElement clientSpread = doc == null ? null : doc.GetElementById(spread.ClientID);

			// If the spread element is missing from the page (or no page has loaded), an in-place
			// update is impossible, so the page is reloaded and flags like NotNotifyChange are
			// ignored.
			if (clientSpread == null)
			{
				Navigate();
				return;
			}

			if (navigate)
			{
				Navigate();
			}
			else if (spread.ActiveSheetView != null)
			{
				// NoSheet is set below when the page was rendered without an active sheet, so the
				// first update after a sheet exists again reloads the page instead of updating it
				// in place.
				Node noSheetNode = Root["NoSheet"];
				if (noSheetNode != null && (bool)noSheetNode.Value)
				{
					Navigate();
				}
				else
				{
					EnsureSafe();
					// EndEdit on the client element must return true before anything is sent.
					// Otherwise the update is skipped, but NoSheet is still cleared and commands
					// are still notified.
					object ret = clientSpread.InvokeMember("EndEdit");
					if (ret is bool && (bool)ret)
					{
						IPageFactory pageFactory = Util.GetValue<IPageFactory>(Root, "PageFactory");
						if (pageFactory != null)
						{
							if (disablePostData)
							{
								// The extra headers apply only to this request and are set back to
								// False in finally, whether or not the update throws.
								pageFactory.AddtionalHeaders["disable_postdata"] = "True";
							}
							if (onlyPostData)
							{
								pageFactory.AddtionalHeaders["only_postdata"] = "True";
							}
						}
						try
						{
							doc.InvokeScript("fireDocumentEvent", new object[] { "onmousedown" });
							doc.InvokeScript("fireDocumentEvent", new object[] { "onmouseup" });
							doc.InvokeScript("fireDocumentEvent", new object[] { "onclick" });
							if (ajax)
							{
								// The AJAX path asks the client control to update itself.
								// Otherwise a full postback is raised with the spread's ClientID
								// as target and Update as argument.
								clientSpread.InvokeMember("Update");
							}
							else
							{
								doc.InvokeScript("__doPostBack", new object[] { spread.ClientID, "Update" });
							}
						}
						finally
						{
							if (pageFactory != null)
							{
								if (disablePostData)
								{
									pageFactory.AddtionalHeaders["disable_postdata"] = "False";
								}
								if (onlyPostData)
								{
									pageFactory.AddtionalHeaders["only_postdata"] = "False";
								}
							}
						}
					}
				}
				Util.CreateNode(Root, "NoSheet", false);
			}
			else
			{
				Util.CreateNode(Root, "NoSheet", true);
				Navigate();
			}

			// Reached on every path except the early return for a missing client element.
			if (notifyChange)
			{
				((ICommandManager)Root["Commands"].Value).Execute("NotifyAllCommands");
			}
		}
	}

	[global::FarPoint.Web.Spread.Design4.Command("RalraNo.Save", NotifyTargetChangedToManager = true)]
	class RalraNoSaveCommand : Command
	{
		public override void Execute(params object[] parameter)
		{
			string savedFileName = Util.GetValue<string>(Root, "SavedFileName");
			string previousFileName;
			// With no earlier save, a null name goes to OpenSave; for example, an empty
			// SavedFileName gives OpenSave(null, true, false).
			if (string.IsNullOrEmpty(savedFileName))
			{
				previousFileName = null;
			}
			else
			{
				previousFileName = Util.GetCurrentFileName(Root);
			}
			string saveFileName = Util.OpenSave(previousFileName, string.IsNullOrEmpty(previousFileName), false);
			if (Util.Save(Root, saveFileName))
			{
				Util.CreateNode(Root, "CurrentFileName", saveFileName);
				Util.CreateNode(Root, "SavedFileName", saveFileName);
				// Save clears Dirty directly when no ExternalSpread node is set, while Save As and
				// Open set ResetDirty instead.
				if (Util.GetValue<RalraNo>(Root, "ExternalSpread") == null)
				{
					Util.CreateNode(Root, "Dirty", false);
				}

				Util.UpdateRecentFiles(Root, saveFileName);
			}
		}
	}

	[global::FarPoint.Web.Spread.Design4.Command("RalraNo.SaveAs", NotifyTargetChangedToManager = true)]
	class RalraNoSaveAsCommand : Command
	{
		public override void Execute(params object[] parameter)
		{
			// OpenSave always gets a null name here, unlike Save, which can reuse the current file
			// name.
			string saveFileName = Util.OpenSave(null, true, false);
			if (Util.Save(Root, saveFileName))
			{
				Util.CreateNode(Root, "CurrentFileName", saveFileName);
				Util.CreateNode(Root, "SavedFileName", saveFileName);
				if (Util.GetValue<RalraNo>(Root, "ExternalSpread") == null)
				{
					Util.CreateNode(Root, "ResetDirty", true);
				}

				Util.UpdateRecentFiles(Root, saveFileName);
			}
		}
	}

	[global::FarPoint.Web.Spread.Design4.Command("RalraNo.Open", NotifyTargetChangedToManager = true)]
	class RalraNoOpenCommand : Command
	{
		public override void Execute(params object[] parameter)
		{
			bool dirty = Util.GetValue<bool>(Root, "Dirty");
			// With unsaved changes, anything but Yes returns before the current spread is touched.
			if (dirty && MessageBox.Show(SR.GetString("Designer.OpenPrompt"),
				"Spread Designer", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
			{
				return;
			}

			string openFileName = null;
			if (parameter != null && parameter.Length > 0)
			{
				// An optional first argument is converted with the invariant culture; when it is
				// missing or empty, OpenSave's second argument is true.
				openFileName = Convert.ToString(parameter[0], CultureInfo.InvariantCulture);
			}

			string savedFileName = Util.OpenSave(openFileName, string.IsNullOrEmpty(openFileName), true);
			if (Util.Open(Root, savedFileName))
			{
				try
				{
					// Reads and removes a bad_extender item from the current HTTP context. Any
					// exception, including one from a null HttpContext.Current, is swallowed so
					// the open still completes.
					if (HttpContext.Current.Items.Contains("bad_extender"))
					{
						HttpContext.Current.Items.Remove("bad_extender");
						MessageBox.Show("This file contains AjaxExtender cell types which cannot be deserialized.\n" + "They are dropped by the designer.", "Spread Designer", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					}
				}
				catch { }
				// We will not set currentFileName for .txt file extension.
				string ext = Path.GetExtension(savedFileName).ToLowerInvariant();
				// Only .xml files are recorded as saved, so a later Save of any other file passes
				// a null name to OpenSave. For example, data.txt gives an empty SavedFileName and
				// leaves CurrentFileName unchanged.
				Util.CreateNode(Root, "SavedFileName", ext.Equals(".xml") ? savedFileName : "");
				if (Util.GetValue<RalraNo>(Root, "ExternalSpread") == null)
				{
					Util.CreateNode(Root, "ResetDirty", true);
				}
				if (!ext.Equals(".txt"))
				{
					Util.CreateNode(Root, "CurrentFileName", savedFileName);
				}

				Util.UpdateRecentFiles(Root, savedFileName);

				// Opening always ends with a full page reload.
				Util.UpdateSpread(Root, UpdateFlag.Navigate);
			}
		}
	}

	[global::FarPoint.Web.Spread.Design4.Command("RalraNo.AdvancedSettings", NotifyTargetChangedToManager = true)]
	class RalraNoAdvancedSettingsCommand : Command
	{
		public override void Execute(params object[] parameter)
		{
			DesignerSettings settings = Util.GetValue<DesignerSettings>(Root, "DesignerSettings");
			using (DesignerSettingForm form = new DesignerSettingForm(settings))
			{
				// BaseUrl is copied to FpDesignProtocolHandler and the page is reloaded only when
				// the dialog returns OK.
				if (form.ShowDialog() == DialogResult.OK)
				{
					FpDesignProtocolHandler.BaseUrl = settings.BaseUrl;
					Util.UpdateSpread(Root, UpdateFlag.Navigate);
				}
			}
		}
	}

	[global::FarPoint.Web.Spread.Design4.Command("RalraNo.Settings", NotifyTargetChangedToManager = true)]
	class RalraNoSettingsCommand : Command
	{
		/// <summary>
		/// Shared by all instances: later runs reuse the dialog until it has been disposed.
		/// </summary>
		static SpreadSettings s_form;

		public override void Execute(params object[] parameter)
		{
			if (s_form == null || s_form.IsDisposed)
			{
				s_form = new SpreadSettings(Root);
				s_form.Owner = Util.GetMainForm(Root);
			}
			s_form.ShowDialog();
		}
	}

	[global::FarPoint.Web.Spread.Design4.Command("RalraNo.AddSheet", NotifyTargetChangedToManager = true)]
	class RalraNoAddSheetCommand : Command
	{
		public override void Execute(params object[] parameter)
		{
			// The update before the change passes OnlyPostData and the one after passes
			// DisablePostData, the flags behind the only_postdata and disable_postdata headers in
			// RalraNoUpdateCommand.
			Util.UpdateSpread(Root, UpdateFlag.OnlyPostData);
			RalraNo spread = (RalraNo)Target;
			spread.Sheets.Add(new SheetView());
			// The new sheet is last, so with three sheets before the add, Count becomes 4 and
			// index 3 is made active.
			spread.ActiveSheetViewIndex = spread.Sheets.Count - 1;
			Util.UpdateSpread(Root, UpdateFlag.DisablePostData);
		}
	}

	[global::FarPoint.Web.Spread.Design4.Command("RalraNo.RemoveSheet", NotifyTargetChangedToManager = true)]
	class RalraNoRemoveSheetCommand : Command
	{
		public override bool CanExecute
		{
			get
			{
				// Enabled only while at least one sheet exists; after a Yes, Execute removes the
				// active sheet.
				return base.CanExecute && ((RalraNo)Target).Sheets.Count > 0;
			}
		}

		public override void Execute(params object[] parameter)
		{
			if (MessageBox.Show(SR.GetString("Designer.RemoveSheetPrompt"),
				"Spread Designer", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
			{
				RalraNo spread = (RalraNo)Target;
				spread.Sheets.Remove(spread.ActiveSheetView);
				Util.UpdateSpread(Root, UpdateFlag.DisablePostData);
			}
		}
	}

	[global::FarPoint.Web.Spread.Design4.Command("RalraNo.Reset", NotifyTargetChangedToManager = true)]
	class RalraNoResetCommand : Command
	{
		public override void Execute(params object[] parameter)
		{
			if (MessageBox.Show(SR.GetString("Designer.ResetPrompt"),
				"Spread Designer", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
			{
				// The reset runs with PropertyFilter unloaded and keeps one sheet. When no
				// SpreadDesigner node exists, that sheet gets 10 rows and 6 columns.
				PropertyFilter.Unload();
				RalraNo spread = (RalraNo)Target;
				spread.Reset();
				spread.Sheets.Count = 1;
				if (Util.GetValue<object>(Root, "SpreadDesigner") == null)
				{
					spread.ActiveSheetView.RowCount = 10;
					spread.ActiveSheetView.ColumnCount = 6;
				}
				PropertyFilter.Load();
				// The shadows are saved and then reset, after which CurrentFileName is cleared and
				// the page reloaded.
				Util.SaveSpreadShadows(Root);
				Util.ResetSpreadShadows(Root);

				Util.CreateNode(Root, "CurrentFileName", "");
				Util.UpdateSpread(Root, UpdateFlag.Navigate);
			}
		}
	}

	[global::FarPoint.Web.Spread.Design4.Command("RalraNo.Print", NotifyTargetChangedToManager = true)]
	class RalraNoPrintCommand : Command
	{
		public override bool CanExecute
		{
			get
			{
				return base.CanExecute && ((RalraNo)Target).ActiveSheetView != null;
			}
		}

		public override void Execute(params object[] parameter)
		{
			HtmlElement spread = Util.GetClientSpread(Root);
			spread.InvokeMember("Print");
		}
	}

	[global::FarPoint.Web.Spread.Design4.Command("RalraNo.PrintPreview", NotifyTargetChangedToManager = true)]
	class RalraNoPrintPreviewCommand : Command
	{
		/// <summary>
		/// _firstEnter tells the first completed load from the next one. The first load starts the
		/// printPreview script; the next shows the dialog and removes the extra browser.
		/// </summary>
		FpWebBrowser _browser;
		bool _firstEnter;

		public override bool CanExecute
		{
			get
			{
				return base.CanExecute && ((RalraNo)Target).ActiveSheetView != null;
			}
		}

		public override void Execute(params object[] parameter)
		{
			_firstEnter = true;
			_browser = new FpWebBrowser();

			((IWebBasedDesigner)Root.Value).Browser.Parent.Controls.Add(_browser);
			_browser.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(browser_DocumentCompleted);
			// The IsPrint node is set before navigating. After the dialog both it and the spread's
			// IsPrint are set back to false.
			Util.CreateNode(Root, "IsPrint", true);
			_browser.Navigate("fpdesign:page:main.htm");
		}

		private void browser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
		{
			if (_firstEnter)
			{
				_firstEnter = false;
				RalraNo spread = Util.GetSpread(Root);
				_browser.Document.InvokeScript("printPreview", new object[] { spread.ClientID });
			}
			else
			{
				_browser.ShowPrintPreviewDialog();

				((IWebBasedDesigner)Root.Value).Browser.Parent.Controls.Remove(_browser);
				_browser = null;
				Util.GetSpread(Root).IsPrint = false;
				Root["IsPrint"].Value = false;
			}
		}
	}

	[global::FarPoint.Web.Spread.Design4.Command("RalraNo.PrintPdf", NotifyTargetChangedToManager = true)]
	class RalraNoPrintPdfCommand : Command
	{
		public override bool CanExecute
		{
			get
			{
				return base.CanExecute && ((RalraNo)Target).ActiveSheetView != null;
			}
		}

		public override void Execute(params object[] parameter)
		{
			SaveFileDialog dlg = new SaveFileDialog();
			dlg.AddExtension = true;
			dlg.Filter = "Adobe PDF (*.pdf)|*.pdf";
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				Util.UpdateSpread(Root);
				string resultFileName = dlg.FileName;
				// .pdf is appended only when the chosen file does not exist and lacks that
				// extension. For example, report becomes report.pdf, while an existing file or
				// report.PDF keeps its name.
				if (!File.Exists(resultFileName) && !Path.GetExtension(resultFileName).ToLowerInvariant().Equals(".pdf"))
				{
					resultFileName += ".pdf";
				}
				try
				{
					((RalraNo)Target).SavePdf(resultFileName);
				}
				catch (Exception ex)
				{
					// Save failures are shown in a message box instead of propagating.
					MessageBox.Show(ex.Message, "Spread Designer", MessageBoxButtons.OK, MessageBoxIcon.Stop);
				}
			}
		}
	}

	[global::FarPoint.Web.Spread.Design4.Command("RalraNo.Find", NotifyTargetChangedToManager = true)]
	class RalraNoFindCommand : Command
	{
		public override void Execute(params object[] parameter)
		{
			object browser = ((IWebBasedDesigner)Root.Value).Browser.ActiveXInstance;
			// ExecWB with the find command and the prompt-user option asks the hosted browser to
			// show its own Find dialog.
			Util.InvokeMethod(browser, "ExecWB",
				NativeMethods.OLECMDID.OLECMDID_FIND,
				NativeMethods.OLECMDEXECOPT.OLECMDEXECOPT_PROMPTUSER,
				null, IntPtr.Zero);
		}
	}

	[global::FarPoint.Web.Spread.Design4.Command("RalraNo.NamedStyle", NotifyTargetChangedToManager = true)]
	class EvveRioamedStyleCommand : Command
	{
		public override void Execute(params object[] parameter)
		{
			using (StyleManForm form = new StyleManForm(Root, null))
			{
				form.Owner = Util.GetMainForm(Root);
				form.ShowDialog();
				form.Owner = null;
			}
		}
	}

	[global::FarPoint.Web.Spread.Design4.Command("RalraNo.SizeMode", NotifyTargetChangedToManager = true)]
	class RalraNoSizeModeCommand : Command
	{
		public override void Execute(params object[] parameter)
		{
			bool sizeMode = false;
			// With no argument the requested mode is false. A missing settings object or an
			// unchanged mode returns before any update.
			if (parameter.Length > 0)
			{
				sizeMode = Convert.ToBoolean(parameter[0]);
			}

			DesignerSettings settings = Util.GetValue<DesignerSettings>(Root, "DesignerSettings");
			if (settings == null || settings.CustomSizeMode == sizeMode)
			{
				return;
			}

			Util.UpdateSpread(Root, UpdateFlag.OnlyPostData);
			// Save & Restore size.
			Unit width;
			Unit height;
			// Switching to custom size restores the last recorded size. An empty width falls back
			// to the ExternalSpread's width, or to 400 pixels when there is none, and an empty
			// height to its height or 200 pixels. Switching back records the spread's current
			// size.
			if (sizeMode)
			{
				RalraNo externalSpread = Util.GetValue<RalraNo>(Root, "ExternalSpread");
				width = Util.GetValue<Unit>(Root, "SpreadWidth");
				height = Util.GetValue<Unit>(Root, "SpreadHeight");
				if (width.IsEmpty)
				{
					width = externalSpread != null ? externalSpread.Width : 400;
				}
				if (height.IsEmpty)
				{
					height = externalSpread != null ? externalSpread.Height : 200;
				}
			}
			else
			{
				RalraNo spread = Util.GetSpread(Root);
				width = spread.Width;
				height = spread.Height;
			}
			// Both branches store the chosen size in the nodes, so toggling the mode back and
			// forth keeps the last size. The browser's scroll bars follow the new mode.
			Util.CreateNode(Root, "SpreadHeight", height);
			Util.CreateNode(Root, "SpreadWidth", width);
			settings.CustomSizeMode = sizeMode;
			((WebBasedDesigner)Root.Value).Browser.ScrollBarsEnabled = sizeMode;
			Util.UpdateSpread(Root, UpdateFlag.Navigate);
		}
	}
}
