/*
 * Keeps the ordered list of SheetView objects shown by a spread view, and keeps other state in
 * step with that list: the owner's workbook worksheets, the designer's components when the control
 * sits on a design surface, and shared formula calculation between sheets when cross-sheet
 * references are enabled. Sheets enter through Add, Insert, the indexers and the Count setter.
 * Each path checks names, attaches the notes, drawing and control containers to the owner, may
 * register the sheet with the designer, and raises Changing and then Changed. Removal goes through
 * RemoveSheetCore, except when the Count setter shrinks the list. Owner and SpreadView must be set
 * before sheets are added or removed, because those paths dereference them.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections.Generic;
using System.Reflection;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// ListBindable(false) keeps the collection out of data-binding list pickers. The owner, the
    /// view and the Changed handler field are marked NonSerialized, so after deserialization they
    /// are null until Owner or SpreadView is set again.
    /// </summary>
    [ListBindable(false), Serializable()]
    public class SheetViewCollection : CollectionBase, IList, ICollection, IEnumerable, IEnumerable<IComponent>, IReadOnlyCollection<IComponent>
    {
        /// <summary>
        /// The spread whose named styles, table styles, skin, cross-sheet flag and workbook are
        /// applied to each sheet. It is set by the constructor, by the Owner setter, or indirectly
        /// by the SpreadView setter.
        /// </summary>
        [NonSerialized()]
        private RalraNo m_owner;

        /// <summary>
        /// The view that is added to each sheet's SpreadViews when the sheet joins and removed when
        /// it leaves. Its Owner receives the notes, drawing and control containers, and its Owner's
        /// Workbook receives the worksheets.
        /// </summary>
        [NonSerialized()]
        private SpreadView m_spreadView;

        /// <summary>
        /// When true, ClearSheets only empties the inner list and raises a Refresh, with no
        /// per-sheet teardown. AddSheetCore also checks it to apply legacy behaviors to a worksheet
        /// copied in from another workbook.
        /// </summary>
        internal bool clearInnerListOnly = false;
        /// <summary>
        /// Reentrancy guard for RemoveSheetCore. A removal that starts while another removal is
        /// running returns at once.
        /// </summary>
        private bool m_removing = false;
        /// <summary>
        /// While true, VerifyDuplicatedSheetName does no check and InsertSheetCore does not
        /// generate a name for a sheet whose name is empty.
        /// </summary>
        internal bool isLoading = false;
        /// <summary>
        /// Set by BeginProtectedOperation and cleared by EndProtectedOperation around Add and Clear
        /// calls that come from the designer while the owner's structure is protected.
        /// </summary>
        private bool m_protectedOperation = false;


        /// <summary>
        /// Exact match through string.Equals, so the comparison is case-sensitive, unlike Find,
        /// which ignores case. Each sheet in the list is expected to have a name.
        /// </summary>
        internal bool HasSheetName (string _sheetName)
        {
            int c = Count;
            for (int i = 0; i < c; i++)
            {
                if (((SheetView)InnerList[i]).SheetName.Equals(_sheetName))
                {
                    return true;
                }
            }
            return false;
        }

        internal RalraNo Owner
        {
            get
            {
                return m_owner;
            }
            // Assigning a non-null owner gives the owner's NamedStyles to sheets that have none
            // and gives the owner's TableStyleCollection to every sheet. Assigning null changes no
            // sheet.
            set
            {
                m_owner = value;
                if (m_owner != null)
                {
                    foreach (SheetView sheetView in this)
                    {
                        if (sheetView.NamedStyles == null)
                        {
                            sheetView.NamedStyles = m_owner.NamedStyles;
                        }
                        sheetView.TableStyleCollection = m_owner.TableStyleCollection;
                    }
                }
            }
        }
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SpreadView SpreadView
        {
            get
            {
                return m_spreadView;
            }
            // Assigning a view also assigns its Owner through the Owner setter, so the style
            // propagation there runs. A null view clears Owner.
            set
            {
                m_spreadView = value;
                if (m_spreadView == null)
                {
                    Owner = null;
                }
                else
                {
                    Owner = m_spreadView.Owner;
                }
            }
        }

        /// <summary>
        /// The number last chosen by GenerateSheetName. RegisterSheetComponent adds it to the hole
        /// list when the component name built from it is rejected.
        /// </summary>
        private int m_lastDefaultSheetNameNumber = -1;
        /// <summary>
        /// Numbers that GenerateSheetName and GenerateNameExcluding must skip.
        /// RegisterSheetComponent fills the list while it retries component names and clears it
        /// once a name is accepted.
        /// </summary>
        private System.Collections.ArrayList m_defaultSheetNameHole = new System.Collections.ArrayList();

        /// <summary>
        /// Stores both references directly, without running the Owner setter's style propagation,
        /// because the collection is empty at this point.
        /// </summary>
        internal SheetViewCollection(RalraNo owner, SpreadView spread)
        {
            m_owner = owner;
            m_spreadView = spread;
        }

        /// <summary>
        /// The collection grows and shrinks and can be written through its indexers, so both flags
        /// are false.
        /// </summary>
        public bool IsFixedSize {
            get { return false;  }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        object System.Collections.IList.this[int index]
        {
            get
            {
                return this[index];
            }
            // Outside the typed setter, this path also manages shared calculations. The outgoing
            // sheet's data model is unshared before it is replaced. The incoming sheet then shares
            // with the first sheet in list order whose data model is a DefaultSheetDataModel.
            set
            {
                if (value is SheetView)
                {
                    if (m_owner.EnableCrossSheetReference && this[index] != null && this[index].DataModel is DefaultSheetDataModel)
                    {
                        ((DefaultSheetDataModel)this[index].DataModel).UnshareCalculations();
                    }
                    // The typed indexer setter does the replacement by removing the old sheet and
                    // inserting the new one at the same position.
                    this[index] = (SheetView)value;
                    FarPoint.Win.Spread.Model.DefaultSheetDataModel sharedModel = null;
                    SheetView view;
                    foreach (SheetView sheetView in this)
                    {
                        if (sheetView.DataModel is DefaultSheetDataModel)
                        {
                            sharedModel = (DefaultSheetDataModel)sheetView.DataModel;
                            break;
                        }
                    }
                    view = (SheetView)value;
                    if (m_owner.EnableCrossSheetReference && sharedModel != null && view.DataModel is DefaultSheetDataModel)
                    {
                        ((DefaultSheetDataModel)view.DataModel).ShareCalculations(sharedModel);
                    }
                }
                else
                {
                    // Any value that is not a SheetView is rejected with an ArgumentException that
                    // names the value's runtime type.
                    throw new System.ArgumentException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.SheetViewRequired"), value.GetType().ToString()));
                }
            }
        }

        int System.Collections.IList.Add(object value)
        {
            if (value is SheetView)
            {
                // When the owner's structure is protected and the calling assembly's full name
                // contains either designer assembly name, the add is wrapped in
                // Begin/EndProtectedOperation. Other callers fall through to the plain Add below.
                if (m_owner.IsProtectedStructure)
                {
                    Assembly asm = System.Reflection.Assembly.GetCallingAssembly();
                    if (asm.FullName.Contains("FarPoint.Win.Spread.Design") ||
                        asm.FullName.Contains("GrapeCity.Win.Spread.Design.Surface.Core"))
                    {
                        try
                        {
                            BeginProtectedOperation();
                            return Add((SheetView)value);
                        }
                        catch (Exception e)
                        {
                            throw e;
                        }
                        finally
                        {
                            // The finally block clears the protected-operation flag even when Add
                            // throws.
                            EndProtectedOperation();
                        }
                    }
                }
                return Add((SheetView)value);
            }
            else
            {
                throw new System.ArgumentException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.SheetViewRequired"), value.GetType().ToString()));
            }
        }

        /// <summary>
        /// Values that are not SheetView, null included, give false instead of throwing.
        /// </summary>
        bool System.Collections.IList.Contains(object sheetView)
        {
            return sheetView is SheetView && Contains((SheetView)sheetView);
        }

        /// <summary>
        /// Determines whether the specified sheet is in the sheet collection.
        /// </summary>
        /// <param name="sheetView">The sheet to search for. </param>
        /// <returns>true if the sheet is found; otherwise, false.</returns>
        public virtual bool Contains(SheetView sheetView)
        {
            // True when IndexOf finds the sheet at any position, including 0.
            return IndexOf(sheetView) > -1;
        }

        /// <summary>
        /// The untyped overload returns -1 for values that are not SheetView, the same result as
        /// for a sheet that is not in the list.
        /// </summary>
        int IList.IndexOf(object sheetView)
        {
            if (sheetView is SheetView)
            {
                return IndexOf((SheetView)sheetView);
            }
            return -1;
        }

        /// <summary>
        /// Returns the index of a specified sheet in the collection.
        /// </summary>
        /// <param name="sheetView">The sheet for which to find the index.</param>
        /// <returns>An index that specifies the position of the sheet in the sheet collection or -1 if that sheet is not in the collection.</returns>
        public virtual int IndexOf(SheetView sheetView)
        {
            // ArrayList.IndexOf compares with Object.Equals and returns the first match.
            return InnerList.IndexOf(sheetView);
        }

        void System.Collections.IList.Insert(System.Int32 index, System.Object sheetView)
        {
            if (sheetView is SheetView)
            {
                Insert(index, (SheetView)sheetView);
            }
            else
            {
                throw new System.ArgumentException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.SheetViewRequired"), sheetView.GetType().ToString()));
            }
        }

        /// <summary>
        /// Inserts a sheet in the collection at a specified location.
        /// </summary>
        /// <param name="index">The location (index) where you want to insert the sheet.</param>
        /// <param name="sheetView">The sheet to insert.</param>
        public virtual void Insert(int index, SheetView sheetView)
        {
            // Passes resetSheet false, so inserting through the public API never applies the
            // owner's skin to the sheet.
            InsertSheetCore(index, sheetView, false);
        }

        /// <summary>
        /// The order matters. Changing is raised first, then the duplicate-name and drawing-object
        /// checks run, and either check can throw before the list changes. Calculations are shared,
        /// containers are attached and the name is settled before the sheet enters the list.
        /// Designer registration, worksheet placement, style and skin setup, and the name-change
        /// subscription follow. Changed is raised before zoom factors, shape refresh and chart
        /// loading.
        /// </summary>
        internal void InsertSheetCore(System.Int32 index, SheetView sheetView, bool resetSheet = false)
        {
            if (sheetView == null)
            {
                // A null sheet throws before Changing is raised, so listeners see nothing.
                throw new System.ArgumentNullException("sheetView");
            }
            OnChange(System.ComponentModel.CollectionChangeAction.Add, sheetView);

            string sheetName = sheetView.SheetName;
            VerifyDuplicatedSheetName(sheetName);

            VerifyStrayCellReferenceFormula(sheetView);

            if (!sheetView.IsWorksheetDataModel)
            {
                // The index passed is Count + 1, which is at least 1. ShareSheetCalculations
                // therefore always takes its non-first-sheet branch here, and reloadOthers true
                // reloads the formulas on the other sheets. Example: inserting into an empty
                // collection passes 1, not 0.
                ShareSheetCalculations(Count + 1, sheetView, true);
            }

            // This is computed before InnerList.Insert, so existing is true only when the new
            // sheet is the first one in the collection.
            var existing = Count == 0;
            sheetView.NotesContainer.AttachOwner(this.m_spreadView.Owner, true, existing);
            sheetView.DrawingContainer.AttachOwner(this.m_spreadView.Owner, true, existing);
            if (sheetView.dataValidationNote != null)
            {
              sheetView.dataValidationNote.AttachOwner(
                this.m_spreadView.Owner, true, existing);
            }
            if (sheetView.ControlContainer != null)
            {
                sheetView.ControlContainer.Owner = this.m_spreadView.Owner;
            }

            // During loading an empty name is kept as it is. Outside loading it is replaced with a
            // generated default.
            if (!isLoading)
            {
                if (sheetView.SheetName == null || sheetView.SheetName.Length == 0)
                {
                    // The worksheet's own name is passed as orgSheetName, so GenerateSheetName may
                    // pick that name even though the owner's workbook already reports a worksheet
                    // with it.
                    sheetView.SheetName = GenerateSheetName(Count, ((GrapeCity.Spreadsheet.WorksheetBase)sheetView.Worksheet).Name);
                }
            }

            // The view is added only once, so a sheet already attached to this view does not get a
            // duplicate entry.
            if (!sheetView.SpreadViews.Contains(m_spreadView))
            {
                sheetView.SpreadViews.Add(m_spreadView);
            }
            // From this point Count includes the new sheet. The Count > 1 test and the worksheet
            // move below rely on that.
            InnerList.Insert(index, sheetView);

            // Outside design mode, RegisterSheetComponent returns the same sheet unchanged.
            sheetView = RegisterSheetComponent(sheetView, index);

            if (sheetView.DataSource != null)
            {
                sheetView.LayoutAllColumns();
            }

            // A worksheet already in the owner's workbook is moved to the list index. A worksheet
            // from another workbook is copied into the owner's workbook at that index instead.
            if (sheetView.Worksheet.Workbook == m_spreadView.Owner.Workbook)
            {
                ((GrapeCity.Spreadsheet.Worksheet)sheetView.Worksheet).Move(index, false);
            }
            else
            {
                sheetView.CopyWorksheet(m_spreadView.Owner.Workbook, index);

                // The copied sheet's tab is deselected unless it is the only sheet, which keeps
                // the tab selection where it was before the insert.
                if (Count > 1)
                {
                    ((GrapeCity.Spreadsheet.Worksheet)sheetView.Worksheet).View.TabSelected = false;
                }
            }

            // Named styles, skins, expression loading, validations, table styles and cache
            // invalidation below apply only to worksheet-type sheets. Other sheet types skip all
            // of them.
            var isWorkSheet = sheetView.Worksheet.Type == GrapeCity.Spreadsheet.WorksheetType.Worksheet;
            if (isWorkSheet)
            {
                if (sheetView.NamedStyles == null
                    || sheetView.NamedStyles.Count == 0)
                {
                    if (m_owner != null)
                    {
                        sheetView.NamedStyles = m_owner.NamedStyles;
                    }
                }

                // The owner's skin is applied first and the sheet's ActiveSkin after it, unless
                // ActiveSkin is the default, so the sheet's own skin overrides the spread's skin.
                if (resetSheet && m_owner.Skin != null && m_owner.Skin != DefaultSpreadSkins.Default)
                {
                    m_owner.Skin.Apply(sheetView);
                    if (sheetView.ActiveSkin != DefaultSkins.Default)
                    {
                        sheetView.ActiveSkin.Apply(sheetView);
                    }
                }

                // While the owner is initializing, expression conditional formats are not loaded
                // here.
                if (!Owner.initializing)
                {
                    sheetView.LoadExpressionECF();
                    sheetView.WorksheetDataModelShareECF();
                }

                // Validations that were held from an import are loaded once the sheet is in place.
                if (sheetView.ValidationsInternal != null)
                {
                    sheetView.LoadValidationsAfterImport();
                }
            }

            // From now on, renaming the sheet runs OnSheetViewNameChanging. RemoveSheetCore and
            // the Count setter unsubscribe it.
            sheetView.NameChanging += new FarPoint.Win.Spread.Model.PropertyChangingEventHandler(OnSheetViewNameChanging);

            if (isWorkSheet)
            {
                if (m_owner != null)
                {
                    sheetView.TableStyleCollection = m_owner.TableStyleCollection;
                }

                // The cached range-axis data is invalidated after styles and table styles change,
                // so it is not reused as stale.
                sheetView.CachedLinearRangeAxisManager.InvalidateCaches();
            }

            OnChanged(CollectionChangeAction.Add, sheetView);

            // The notes and drawing layers take the sheet's horizontal scale as their zoom factor.
            if (sheetView.NotesContainer != null)
            {
                sheetView.NotesContainer.ZoomFactor = sheetView.ScaleDimensionX;
            }

            if (sheetView.DrawingContainer != null)
            {
                sheetView.DrawingContainer.ZoomFactor = sheetView.ScaleDimensionX;
            }

            // Shapes are redrawn only when the inserted worksheet lands on the owner's active
            // sheet index.
            if (isWorkSheet && Owner != null
                && index == Owner.ActiveSheetIndex
                && sheetView.DrawingContainer != null)
            {
                sheetView.DrawingContainer.RefreshAllShapes(false);
            }

            // Charts listed on the sheet are bound to this collection's owner once the sheet is
            // registered.
            if (sheetView.ChartList != null && sheetView.ChartList.Count > 0)
            {
                LoadCharts(sheetView, m_owner);
            }
        }

        /// <summary>
        /// Duplicate names are compared in lower case, so "SHEET1" is rejected when "Sheet1"
        /// exists. A null name is compared as an empty string, and sheets whose name is null are
        /// skipped. The whole check is skipped while loading.
        /// </summary>
        private void VerifyDuplicatedSheetName(String sheetName)
        {
            if (isLoading)
            {
                return;
            }

            // ToLower uses the current culture, so the case folding follows that culture's rules.
            String sheetNameLower = sheetName != null ? sheetName.ToLower() : string.Empty;
            foreach (SheetView sheet in InnerList)
            {
                if (!isLoading
                    && sheet.SheetName != null
                    && sheet.SheetName.ToLower() == sheetNameLower)
                {
                    // Duplicated sheet name
                    throw new Exception(SpreadResources.ResourceStrings2.GetString("RalraNo.DuplicatedSheetName"));
                }
            }
        }

        /// <summary>
        /// Unlike Contains, the untyped Remove throws ArgumentException for values that are not
        /// SheetView.
        /// </summary>
        void System.Collections.IList.Remove(object sheetView)
        {
            if (sheetView is SheetView)
            {
                Remove((SheetView)sheetView);
            }
            else
            {
                throw new System.ArgumentException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.SheetViewRequired"), sheetView.GetType().ToString()));
            }
        }

        /// <summary>
        /// Removes a specified sheet from the sheet collection.
        /// </summary>
        /// <param name="sheetView">The sheet to remove from the sheet collection.</param>
        public virtual void Remove(SheetView sheetView)
        {
            // A sheet that is not in the collection is ignored. Otherwise the full RemoveAt path
            // runs.
            int index = IndexOf(sheetView);
            if (index > -1)
            {
                RemoveAt(index);
            }
        }

        /// <summary>
        /// for reset
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void Remove(SheetView sheetView, bool reset)
        {
            // This path uses removeActiveSheetControl false. The reset flag therefore only selects
            // Choice.Second for the RemovedFromSpread event, and the worksheet is released, not
            // deleted or reinitialised.
            int index = IndexOf(sheetView);
            if (index > -1)
            {
                RemoveSheetCore(index, false, reset, true);
            }
        }

        /// <summary>
        /// Removes the sheet at a specified index from the sheet collection.
        /// </summary>
        /// <param name="index">The index of the sheet to be removed from the sheet collection.</param>
        public void RemoveAt (int index)
        {
            // Full removal: the spread's named styles are detached, the worksheet is copied out
            // with reset false, and the worksheet in the owner's workbook is deleted.
            RemoveSheetCore(index, true, false, true);
        }

        /// <summary>
        /// Removes the sheet but keeps its named styles, skips the copy and reinitialisation, and
        /// releases its worksheet instead of deleting it. ClearSheets(false) uses this path.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal void RemoveAtNoReset(int index)
        {
            RemoveSheetCore(index, false, false, true);
        }

        /// <summary>
        /// removeActiveSheetControl chooses between full teardown (detach named styles, copy or
        /// reinitialise, delete the worksheet, flag charts) and a light teardown (release the
        /// worksheet, detach and clear charts). reset picks InitializeSheet over CopyWorksheet in
        /// the full teardown and sets the event choice. handleContainer false leaves the worksheet
        /// untouched. An index outside 0 to Count - 1 throws IndexOutOfRangeException.
        /// </summary>
        internal void RemoveSheetCore(int index, bool removeActiveSheetControl, bool reset, bool handleContainer = true)
        {
            // A nested removal started by an event or callback during this one returns without
            // doing anything.
            if (m_removing)
            {
                // Called again from another place; Ignore. If not, it will cause problems.
                return;
            }

            if (0 <= index && index < Count)
            {
                m_removing = true;
                var view = (SheetView)InnerList[index];
                // When the license helper reports the view as expired, and the view's runtime type
                // is not the named wrapper type, the removal stops here.
                if (MessageBoxHelper.IsLicenseExpired(view) && !view.GetType().FullName.Equals("FarPoint.SpreadWrapper.SheetViewWrapper"))
                {
                    return;
                }
                // The finally block clears m_removing whether the teardown finishes or throws.
                try
                {
                view.ClearControls();
                var sheetStyleModel = view.Models.Style;
                if (sheetStyleModel is WorksheetStyleModel)
                {
                    (sheetStyleModel as WorksheetStyleModel).ClearAllExpressionView();
                }

                // Cell and filter-bar editing are stopped only when the sheet being removed is the
                // view's active sheet, so no editor stays open on a departing sheet.
                if (m_spreadView.ActiveSheetIndex == index)
                {
                    if (m_spreadView.EditingControl != null)
                    {
                        m_spreadView.StopCellEditing();
                    }
                    if (m_spreadView.FilterBarEditingControl != null)
                    {
                        m_spreadView.StopFilterBarEditing();
                    }
                }

                // If the sheet still shares the spread's named-style collection, both the sheet's
                // reference and its style model's reference are cleared, so the removed sheet no
                // longer points at the spread's styles.
                if (removeActiveSheetControl)
                {
                    RalraNo spread = view.RalraNo;

                    if (spread != null && view.NamedStyles == spread.NamedStyles)
                    {
                        var sheetStyle = view.StyleModel as WorksheetStyleModel;

                        if (sheetStyle != null && sheetStyle.namedStyles == view.namedStyles)
                        {
                            sheetStyle.namedStyles = null;
                        }
                        view.namedStyles = null;
                    }
                }

                // The tab strip is only used when the spread is not suspending sheet re-adding.
                // The tab at this index is removed after Changing is raised.
                TabStrip tabStrip = null;
                if (view.RalraNo != null && !view.RalraNo.isSuspendReAddSheet)
                {
                    tabStrip = view.RalraNo.TabStrip;
                }
                OnChange(CollectionChangeAction.Remove, view);
                if (tabStrip != null && tabStrip.Count > index)
                {
                    tabStrip.RemoveSheetTabAt(index);
                }

                // The worksheet reference is captured before CopyWorksheet or InitializeSheet
                // runs, so the later DeleteSheet acts on this reference.
                var worksheet = view.Worksheet;

                if (removeActiveSheetControl)
                {
                    if (reset)
                    {
                        view.InitializeSheet(null, false, null, false, true);
                    }
                    else
                    {
                        view.CopyWorksheet(null, -1);
                    }
                }
                // The validation note, table styles and control-container owner are cleared for
                // every removal, full or light.
                view.dataValidationNote = null;

                view.TableStyleCollection = null;

                if (view.ControlContainer != null)
                {
                    view.ControlContainer.Owner = null;
                }

                // With cross-sheet references on, the sheet's calculations are unshared. For a
                // grouped model the target model is used, and a WorksheetDataModel is left alone.
                // Every sheet in the owner's collection then drops conditional-format calculations
                // tied to this model's name.
                if (m_owner.EnableCrossSheetReference && view != null)
                {
                    FarPoint.Win.Spread.Model.DefaultSheetDataModel model = view.DataModel as DefaultSheetDataModel;
                    if (model == null && view.DataModel is IGroupSupport)
                    {
                        model = (DefaultSheetDataModel)((IGroupSupport)view.DataModel).TargetModel;
                    }

                    if (model != null && !(model is WorksheetDataModel))
                    {
                        model.UnshareCalculations();
                        foreach (SheetView sheet in m_owner.Sheets)
                        {
                            if (sheet.StyleModel is DefaultSheetStyleModel)
                            {
                                ((DefaultSheetStyleModel)sheet.StyleModel).UnshareConditionalFormatCalculations(model.Name, model);
                            }
                        }
                    }
                }
                // The designer component is destroyed first, then the view link is dropped, and
                // only then does the sheet leave the list.
                DestroySheetComponent(view, false);
                view.SpreadViews.Remove(m_spreadView);
                InnerList.RemoveAt(index);

                // The name-change handler is detached, so renaming the removed sheet no longer
                // checks against this collection.
                view.NameChanging -= new FarPoint.Win.Spread.Model.PropertyChangingEventHandler(OnSheetViewNameChanging);
                if (handleContainer)
                {
                    if (removeActiveSheetControl)
                    {
                        if (worksheet != null)
                            worksheet.DeleteSheet(true);
                    }
                    else
                    {
                        view.ReleaseWorksheet();
                    }
                }

                // Changed is raised after the list and the workbook are updated, and before the
                // chart cleanup and the RemovedFromSpread event.
                OnChanged(CollectionChangeAction.Remove, view);

                // In full teardown the charts are flagged for the duration of
                // RaiseRemovedFromSpread and unflagged afterward. In light teardown their
                // listeners are detached and the chart list is emptied.
                if (removeActiveSheetControl)
                {
                    if (view.ChartList != null && view.ChartList.Count > 0)
                    {
                        view.SetAllChartsFlag(true);
                    }
                }
                else
                {
                    foreach (FarPoint.Win.Spread.Chart.SpreadChart chart in view.Charts)
                    {
                        chart.DetachListeners();
                    }
                    view.Charts.Clear();
                }
                // Choice.Second is passed when reset is true, and Choice.First otherwise.
                view.RaiseRemovedFromSpread(new ObjectEventArgs(reset ? Choice.Second : Choice.First));

                if (removeActiveSheetControl && view.ChartList != null && view.ChartList.Count > 0)
                {
                    view.SetAllChartsFlag(false);
                }
                }
                finally
                {
                    m_removing = false;
                }
            }
            else
            {
                // The message reports both the bad index and the current Count.
                throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex2"), index.ToString(), Count.ToString()));
            }
        }

        /// <summary>
        /// Appends the specified object to the end of the sheet collection.
        /// </summary>
        /// <param name="obj">The sheet to add to the end of the collection.</param>
        public int Add(System.Object obj)
        {
            // The public add copies foreign worksheets in, moves the worksheet to the end and
            // applies the owner's skin.
            return AddSheetCore(obj, false, true, true);
        }

        /// <summary>
        /// Objects that are not SheetView, and sheets already in the list, change nothing. The
        /// return value is IndexOf(obj), so they give -1 or their existing index. Example: adding
        /// again a sheet already at position 2 returns 2. resetSheet true skips the final worksheet
        /// Move. moveToNextSheet false skips copying and moving entirely.
        /// </summary>
        internal int AddSheetCore(System.Object obj, bool resetSheet, bool moveToNextSheet, bool applySkin = true)
        {
            if (obj is SheetView && IndexOf((SheetView)obj) == -1)
            {
                SheetView view = (SheetView)obj;
                // A conditional-formatting model with no view is attached inside a formula-engine
                // context entered on the sheet's own worksheet at row 0, column 0. The context is
                // exited right after.
                if (view.conditionalFormattingModel != null && view.conditionalFormattingModel.SheetView == null)
                {
                    GrapeCity.CalcEngine.FormulaEngine engine = view.Worksheet.Workbook.FormulaEngine;
                    engine.EnterContext(view.Worksheet, 0, 0, false);
                    if (view.conditionalFormattingModel is SheetConditionalFormattingModel)
                    {
                        ((SheetConditionalFormattingModel)view.conditionalFormattingModel).AttachView(view, true, false);
                    }
                    engine.ExitContext();
                }

                VerifyStrayCellReferenceFormula(view);

                // Name rules only apply when the owner is not initializing. A sheet marked
                // renameEnabled, or one with no name, gets a generated name. The worksheet's own
                // name is offered only when the worksheet already belongs to the owner's workbook.
                // Any other name must not be a case-insensitive duplicate.
                if (!Owner.initializing)
                {
                    if (view.renameEnabled || view.SheetName == null || view.SheetName.Length == 0)
                    {
                        view.SheetName = GenerateSheetName(Count, (m_owner.AsWorkbook() == view.Worksheet.Workbook) ? ((GrapeCity.Spreadsheet.WorksheetBase)view.Worksheet).Name : "");
                    }
                    else
                    {
                        VerifyDuplicatedSheetName(view.SheetName);
                    }
                }

                // Captured before InnerList.Add, so it is the position the sheet takes. Example:
                // with 3 sheets it is 3.
                int newSheetIndex = Count;
                if (!view.SpreadViews.Contains(m_spreadView))
                {
                    view.SpreadViews.Add(m_spreadView);
                }
                InnerList.Add(view);

                // Count already includes the new sheet here, so the index passed is newSheetIndex
                // + 1.
                view = RegisterSheetComponent(view, Count);
                // A worksheet from another workbook is copied into the owner's workbook. With
                // clearInnerListOnly set, legacy behaviors are then applied. In design mode, edit
                // mode is applied from the owner's legacy flags instead. The worksheet is then
                // moved to newSheetIndex unless resetSheet is true.
                if (moveToNextSheet)
                {
                    if (view.Worksheet.Workbook != m_spreadView.Owner.Workbook)
                    {
                        view.CopyWorksheet(m_spreadView.Owner.Workbook, -1);
                        if (clearInnerListOnly)
                        {
                            view.ApplyLegacyBehaviors(Owner.LegacyBehaviors, false);
                        }
                        else if (Owner != null && Owner.Site != null && Owner.Site.DesignMode)
                        {
                            LegacyBehaviors lbs = Owner.LegacyBehaviors;
                            // The arguments are, in order: whether the PropertyDefaults bit is
                            // set, whether the Style bit is clear, whether the Protect bit is set,
                            // and the sheet's codeDomSetInt value.
                            view.ApplyEditMode(
                                (lbs & LegacyBehaviors.PropertyDefaults) != 0,
                                (lbs & LegacyBehaviors.Style) == 0,
                                (lbs & LegacyBehaviors.Protect) != 0,
                                view.codeDomSetInt);
                        }
                    }

                    if (!resetSheet)
                    {
                        ((GrapeCity.Spreadsheet.Worksheet)view.Worksheet).Move(newSheetIndex, true);
                    }
                }

                // Only the first sheet (index 0) keeps its tab selected. Every later addition is
                // deselected.
                if (newSheetIndex > 0)
                {
                    ((GrapeCity.Spreadsheet.Worksheet)view.Worksheet).View.TabSelected = false;
                }

                if (view.NamedStyles == null
                    || view.NamedStyles.Count == 0)
                {
                    if (m_owner != null)
                    {
                        view.NamedStyles = m_owner.NamedStyles;
                    }
                }

                if (view.DataSource != null)
                {
                    view.LayoutAllColumns();
                }
                // Unlike InsertSheetCore, Changing is raised here after the sheet is already in
                // the list.
                OnChange(System.ComponentModel.CollectionChangeAction.Add, view);

                if (!view.IsWorksheetDataModel)
                {
                    // newSheetIndex is 0 for the first sheet, so that sheet just loads its own
                    // formulas. Later sheets share calculations with an existing model, and
                    // reloadOthers is false, so other sheets are not reloaded.
                    ShareSheetCalculations(newSheetIndex, view, false);
                }

                if (!Owner.initializing)
                {
                    view.LoadExpressionECF();

                    if (view.ValidationsInternal != null)
                    {
                        view.LoadValidationsAfterImport();
                    }
                }

                // The sheet is already in the list at this point, so Count is at least 1 and
                // existing is false.
                var existing = Count == 0;
                view.NotesContainer.AttachOwner(this.m_spreadView.Owner, true, existing);
                view.DrawingContainer.AttachOwner(this.m_spreadView.Owner, true, existing);
                if (view.dataValidationNote != null)
                {
                  view.dataValidationNote.AttachOwner(
                    this.m_spreadView.Owner, true, existing);
                }
                if (view.ControlContainer != null)
                {
                    view.ControlContainer.Owner = this.m_spreadView.Owner;
                }

                // apply the skin to a new sheet.
                if (applySkin && m_owner.Skin != null && m_owner.Skin != DefaultSpreadSkins.Default)
                {
                    // The owner's skin is applied first and the sheet's ActiveSkin after it,
                    // unless ActiveSkin is the default.
                    m_owner.Skin.Apply(view);
                    if (view.ActiveSkin != DefaultSkins.Default)
                    {
                        view.ActiveSkin.Apply(view);
                    }
                }

                // Renames are validated from here on. RemoveSheetCore unsubscribes the handler.
                view.NameChanging += new FarPoint.Win.Spread.Model.PropertyChangingEventHandler(OnSheetViewNameChanging);

                if (m_owner != null)
                {
                    view.TableStyleCollection = m_owner.TableStyleCollection;
                }

                OnChanged(System.ComponentModel.CollectionChangeAction.Add, view);

                // Shapes are refreshed and the notes zoom is synced only when the added sheet is
                // the owner's active sheet.
                if (Owner != null && Owner.ActiveSheet == view)
                {
                    if (view.DrawingContainer != null)
                    {
                        view.DrawingContainer.RefreshAllShapes(false);
                    }

                    if (view.NotesContainer != null)
                    {
                        view.NotesContainer.ZoomFactor = view.ScaleDimensionX;
                    }
                }

                if (view.ChartList != null && view.ChartList.Count > 0)
                {
                    LoadCharts(view, m_owner);
                }

                // When the owner is neither initializing nor initialized, the new sheet's data,
                // formulas and selection are refreshed. Then every worksheet-type sheet with a
                // worksheet data model reloads its formulas.
                if (!Owner.initializing && !Owner.IsInitialized)
                {
                    view.RefreshDataModel();
                    view.ReloadFormulas();
                    view.RefreshSelectionModel();

                    foreach (SheetView sheet in this)
                    {
                        if (sheet.IsWorksheet && sheet.IsWorksheetDataModel)
                        {
                            sheet.LoadFormulas(false);
                        }
                    }
                }
            }
            // For an accepted sheet this is newSheetIndex. For input that was skipped it is -1 or
            // the existing index.
            return InnerList.IndexOf(obj);
        }

        /// <summary>
        /// Throws when any object in the incoming sheet's drawing container is found by
        /// FindSheetContaining on any sheet of the spread view. It runs before the sheet is stored,
        /// so a rejected sheet leaves the list unchanged.
        /// </summary>
        private void VerifyStrayCellReferenceFormula(SheetView view)
        {
            if (this.m_spreadView != null && view.DrawingContainer != null)
            {
                foreach (object containedObject in view.DrawingContainer.ContainedObjects)
                {
                    SheetView checkView = null;
                    foreach (SheetView containerSheet in m_spreadView.Sheets)
                    {
                        checkView = view.DrawingContainer.FindSheetContaining(containerSheet, containedObject);
                        if(checkView != null)
                            throw new Exception(SpreadResources.ResourceStrings2.GetString("RalraNo.ObjectAlreadyAdded"));
                    }
                }
            }
        }

        /// <summary>
        /// Nothing happens for sheets backed by a worksheet data model. Index 0 loads the sheet's
        /// own formulas unless parsing is suspended. Any other index shares calculations with
        /// another sheet's model when cross-sheet references are enabled. With reloadOthers, the
        /// other sheets and then this sheet reload their formulas.
        /// </summary>
        internal void ShareSheetCalculations(int index, SheetView sheetView, bool reloadOthers)
        {
            if (sheetView.GetWorksheetDataModel() != null)
            {
                return;
            }

            if (index == 0)
            {
                DefaultSheetDataModel model = sheetView.DataModel as DefaultSheetDataModel;
                if (model == null || !model.ParsingSuspended)
                {
                    // With reloadOthers true, the first sheet's data model is also refreshed after
                    // its formulas load.
                    sheetView.LoadFormulas(false);
                    if (reloadOthers)
                    {
                        sheetView.RefreshDataModel();
                    }
                }
            }
            else
            {
                // The scan keeps the last DefaultSheetDataModel seen, but stops at the first
                // grouped model and uses its target. Example: another sheet holds a plain
                // DefaultSheetDataModel. sharedModel becomes that model, it is not a
                // WorksheetDataModel, so onlyWorksheetModels turns false and the new sheet shares
                // with it.
                if (m_owner.EnableCrossSheetReference)
                {
                    DefaultSheetDataModel sharedModel = null;
                    bool onlyWorksheetModels = true;
                    foreach (SheetView view in this)
                    {
                        if (view != sheetView)
                        {
                            if (view.DataModel is DefaultSheetDataModel)
                            {
                                sharedModel = (DefaultSheetDataModel)view.DataModel;
                            }
                            else if (view.DataModel is IGroupSupport)
                            {
                                sharedModel = ((IGroupSupport)view.DataModel).TargetModel as DefaultSheetDataModel;
                                break;
                            }

                            if (!(sharedModel is WorksheetDataModel))
                            {
                                onlyWorksheetModels = false;
                            }
                        }
                    }

                    // Sharing happens only when some other sheet's model is not a
                    // WorksheetDataModel. With no other sheets, onlyWorksheetModels stays true and
                    // nothing is shared.
                    if (!onlyWorksheetModels)
                    {
                        if (sharedModel != null && sheetView.DataModel is DefaultSheetDataModel)
                        {
                            ((DefaultSheetDataModel)sheetView.DataModel).ShareCalculations(sharedModel);
                        }
                        else if (sharedModel != null && sheetView.DataModel is IGroupSupport)
                        {
                            DefaultSheetDataModel targetModel = ((IGroupSupport)sheetView.DataModel).TargetModel as DefaultSheetDataModel;
                            if (targetModel != null)
                            {
                                targetModel.ShareCalculations(sharedModel);
                            }
                        }
                    }
                }

                // The other sheets reload first, with true passed to LoadFormulas. This sheet
                // reloads last, with false. Sheets whose parsing is suspended or that use a
                // worksheet data model are skipped.
                if (reloadOthers && m_owner.EnableCrossSheetReference)
                {
                    DefaultSheetDataModel model;
                    foreach (SheetView view in this)
                    {
                        if (view != sheetView && view.GetWorksheetDataModel() == null)
                        {
                            model = view.DataModel as DefaultSheetDataModel;
                            if (model == null || !model.ParsingSuspended)
                            {
                                view.LoadFormulas(true);
                                view.RefreshDataModel();
                            }
                        }
                    }

                    model = sheetView.DataModel as DefaultSheetDataModel;
                    if (model == null || !model.ParsingSuspended)
                    {
                        sheetView.LoadFormulas(false);
                        sheetView.RefreshDataModel();
                    }
                }
            }
        }

        /// <summary>
        /// Empty names are filled with generated names. Every name is then checked for an exact,
        /// case-sensitive duplicate with ArrayList.Contains. A generated name joins the check like
        /// any other. The first duplicate throws, and names generated earlier in the loop stay
        /// assigned.
        /// </summary>
        internal void ValidateAllSheetNames()
        {
            System.Collections.ArrayList names = new System.Collections.ArrayList();
            foreach (SheetView view in this)
            {
                if (view.SheetName == null || view.SheetName.Length == 0)
                {
                    view.SheetName = GenerateSheetName(Count, ((GrapeCity.Spreadsheet.WorksheetBase)view.Worksheet).Name);
                }
                if (names.Contains(view.SheetName))
                {
                    throw new Exception(SpreadResources.ResourceStrings2.GetString("RalraNo.DuplicatedSheetName"));
                }
                names.Add(view.SheetName);
            }
        }

        /// <summary>
        /// Rejects a null or empty new name whenever Owner is set. Rejects an exact duplicate of
        /// another sheet's name unless the owner is initialized or initializing. This check is
        /// case-sensitive, so renaming to "sheet1" passes it when "Sheet1" exists, unlike
        /// VerifyDuplicatedSheetName.
        /// </summary>
        private void OnSheetViewNameChanging(object sender, FarPoint.Win.Spread.Model.PropertyChangingEventArgs e)
        {
            SheetView sheetView = sender as SheetView;
            if (sender == null)
            {
                return;
            }

            if (Owner != null)
            {
                if (e.NewValue == null || e.NewValue.ToString() == string.Empty)
                {
                    throw new Exception(SpreadResources.ResourceStrings2.GetString("RalraNo.NullOrBlankSheetName"));
                }
            }

            if (Owner.IsInitialized || Owner.initializing)
            {
                return;
            }

            foreach (SheetView view in this)
            {
                if (view != sheetView && view.SheetName == e.NewValue.ToString())
                {
                    throw new Exception(SpreadResources.ResourceStrings2.GetString("RalraNo.DuplicatedSheetName"));
                }
            }
        }

        /// <summary>
        /// Loads the charts.
        /// </summary>
        /// <param name="sheetView">The sheetView.</param>
        /// <param name="owner">The owner.</param>
        private void LoadCharts(SheetView sheetView, RalraNo owner)
        {
            // Each chart with no sheet is bound to this sheet and has its cell ranges resolved
            // against the owner. A chart that already has a sheet has its data sources
            // reinitialised. RegisterEvents runs only when that reinitialisation returns true.
            if (sheetView.Charts.Count > 0)
            {
                bool isContainReferenceError;
                foreach (FarPoint.Win.Spread.Chart.SpreadChart chart in sheetView.Charts)
                {
                    isContainReferenceError = false;

                    if (chart.SheetView == null)
                    {
                        chart.SheetView = sheetView;
                        //Get the right sheet from document
                        FarPoint.Win.Spread.Chart.SpreadChartExtension.Instance.FindSheetViewForSheetCellRanges(chart, owner);
                    }
                    else
                    {
                        isContainReferenceError |= InitializeChartDataSources(chart, Owner);
                    }

                    // When the owner's EnhancedShapeEngine feature is off, the chart is added to
                    // the drawing container unless a shape with its name already exists.
                    if (!owner.Features.EnhancedShapeEngine && sheetView.DrawingContainer.GetShape(chart.Name) == null)
                    {
                        sheetView.DrawingContainer.AddShape(chart);
                    }

                    if (isContainReferenceError)
                    {
                        chart.RegisterEvents();
                    }
                }
            }
        }

        /// <summary>
        /// Returns false when the chart has no model. Otherwise it returns true if the sheet-range
        /// lookup succeeded, if any series data source needed and got initialisation, or if any
        /// label-area SeriesDataField was given the owner or had its reference error cleared and
        /// its cache ranges updated.
        /// </summary>
        internal static bool InitializeChartDataSources(FarPoint.Win.Spread.Chart.SpreadChart chart, RalraNo owner)
        {
            if (chart.Model == null)
            {
                return false;
            }

            FarPoint.Win.Spread.Chart.SpreadChartExtension ext = FarPoint.Win.Spread.Chart.SpreadChartExtension.Instance;

            //Get the right sheet from document
            bool findSheetCellRanges = FarPoint.Win.Spread.Chart.SpreadChartExtension.Instance.FindSheetViewForSheetCellRanges(chart.Model, owner, false);
            //Get series the data from sheet cell ranges
            foreach (FarPoint.Win.Chart.Series series in chart.SeriesContainsData)
            {
                FarPoint.Win.Spread.Chart.SeriesDataSource sds = ext.CreateSeriesDataSource(series, chart);
                if (sds != null && sds.ShouldInitDataSource())
                {
                    sds.InitDataSource();
                    findSheetCellRanges = true;
                }
            }

            //Get LabelArea text from sheet cell ranges
            foreach (FarPoint.Win.Chart.LabelArea labelArea in chart.Model.LabelAreas)
            {
                if (labelArea.TextDataSource is FarPoint.Win.Spread.Chart.SeriesDataField)
                {
                    FarPoint.Win.Spread.Chart.SeriesDataField seriesDataField = ((FarPoint.Win.Spread.Chart.SeriesDataField)labelArea.TextDataSource);
                    if (seriesDataField.Spread == null)
                    {
                        seriesDataField.Spread = owner;
                        findSheetCellRanges = true;
                    }
                    else if (seriesDataField.ReferenceError)
                    {
                        seriesDataField.ReferenceError = false;
                        seriesDataField.UpdateCacheRanges();
                        findSheetCellRanges = true;
                    }
                }
            }

            return findSheetCellRanges;
        }

        /// <summary>
        /// Copies the elements of the specified sheet to the end of the sheet collection.
        /// </summary>
        /// <param name="c">The sheets to add to the end of the sheet collection.</param>
        public void AddRange(System.Collections.ICollection c)
        {
            // Each element goes through Add, so non-sheets and sheets already present are skipped.
            // A duplicate name throws partway through, and the elements added before it stay.
            foreach (Object obj in c)
            {
                this.Add(obj);
            }
        }

        /// <summary>
        /// Copies the elements of the specified array to the end of the sheet collection.
        /// </summary>
        /// <param name="sheets">The array whose elements are to be added to the end of the sheet collection.</param>
        public void AddRange(SheetView[] sheets)
        {
            // Same behavior as the ICollection overload. Each array element is added in order
            // through Add.
            foreach (SheetView sheet in sheets)
            {
                this.Add(sheet);
            }
        }

        /// <summary>
        /// Removes all sheets from the collection.
        /// </summary>
        public new void Clear()
        {
            // Hides CollectionBase.Clear. The same designer check as the untyped Add wraps the
            // clear in a protected operation. Other callers clear without it.
            if (m_owner.IsProtectedStructure)
            {
                Assembly asm = System.Reflection.Assembly.GetCallingAssembly();
                if (asm.FullName.Contains("FarPoint.Win.Spread.Design") ||
                    asm.FullName.Contains("GrapeCity.Win.Spread.Design.Surface.Core"))
                {
                    try
                    {
                        BeginProtectedOperation();
                        ClearSheets(true);
                        return;
                    }
                    catch (Exception e)
                    {
                        throw e;
                    }
                    finally
                    {
                        EndProtectedOperation();
                    }
                }
            }
            ClearSheets(true);
        }

        /// <summary>
        /// With clearInnerListOnly set, the list is emptied and a single Refresh Changed event is
        /// raised with the collection as its element, with no per-sheet teardown. Otherwise a
        /// snapshot is taken and sheets are removed from last to first, so the indices still to be
        /// visited stay valid. Example: 3 sheets are removed at 2, then 1, then 0.
        /// </summary>
        internal void ClearSheets(bool withActiveSheet)
        {
            if (clearInnerListOnly)
            {
                InnerList.Clear();
                OnChanged(CollectionChangeAction.Refresh, this);
                return;
            }

            int count = Count;

            if (count > 0)
            {
                SheetView[] views = new SheetView[count];
                CopyTo(views, 0);
                for (int index = Count - 1; index >= 0; --index)
                {
                    var view = views[index];
                    view.ClearControls();
                    // withActiveSheet true takes the full Remove path. False uses RemoveAtNoReset
                    // at the same index.
                    if (withActiveSheet)
                    {
                        Remove(view);
                    }
                    else
                    {
                        RemoveAtNoReset(index);
                    }
                }
            }
        }

        /// <summary>
        /// Copies the entire System.Collections.CollectionBase instance to a compatible one-dimensional System.Array, starting at the specified index of the target array.
        /// </summary>
        /// <param name="array">The one-dimensional System.Array that is the destination of the elements copied from System.Collections.CollectionBase. The System.Array must have zero-based indexing.</param>
        /// <param name="arrayIndex">The zero-based index in array at which copying begins.</param>
        public void CopyTo(Array array, int arrayIndex)
        {
            // Copies in list order, starting at arrayIndex. ArrayList.CopyTo throws when the array
            // is too small.
            InnerList.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Gets the number of sheets in the sheet collection.
        /// </summary>
        public int Count
        {
            // Reads the inner list's count. The setter also creates or destroys sheets to reach a
            // target count.
            get
            {
                return InnerList.Count;
            }
            // Growing creates new sheets with the owner's named styles. Shrinking removes sheets
            // from the end. Setting the current count does nothing.
            set
            {
                if (InnerList.Count < value)
                {
                    SheetView sheetView;
                    // The first existing sheet with a DefaultSheetDataModel. If there is none, the
                    // first sheet created below takes its place, and later new sheets share its
                    // calculations when cross-sheet references are enabled.
                    SheetView refModel = null;

                    foreach (SheetView view in this)
                    {
                        if (view.DataModel is DefaultSheetDataModel)
                        {
                            refModel = view;
                            break;
                        }
                    }

                    // Add
                    int cnt = value - InnerList.Count;
                    // Example: raising Count from 2 to 5 gives cnt 3 and creates sheets at indices
                    // 2, 3 and 4.
                    int index = InnerList.Count;
                    for (int i = 0; i < cnt; i++)
                    {
                        sheetView = m_owner.CreateSheetView(m_owner.NamedStyles);
                        // GenerateSheetName picks the lowest free default number, so the name does
                        // not follow the index. Example: with "Sheet1" and "Sheet3" present, the
                        // new sheet is "Sheet2".
                        sheetView.SheetName = GenerateSheetName(index, ((GrapeCity.Spreadsheet.WorksheetBase)sheetView.Worksheet).Name);

                        if (!sheetView.SpreadViews.Contains(m_spreadView))
                        {
                            sheetView.SpreadViews.Add(m_spreadView);
                        }
                        sheetView = RegisterSheetComponent(sheetView, index);

                        // When the Style legacy flag is clear, the row auto-size value is adjusted
                        // for gridlines and borders.
                        if ((m_owner.LegacyBehaviors & LegacyBehaviors.Style) == 0)
                        {
                            int w = sheetView.Worksheet.Layout.RowAxis.AutoSize;
                            sheetView.Worksheet.AdjustSizeWithGridLineAndBorder(ref w);
                            sheetView.Worksheet.Layout.RowAxis.AutoSize = w;
                        }

                        // Computed before InnerList.Add, so existing is true only for a sheet
                        // created into an empty collection.
                        var existing = Count == 0;
                        sheetView.NotesContainer.AttachOwner(this.m_spreadView.Owner, true, existing);
                        sheetView.DrawingContainer.AttachOwner(this.m_spreadView.Owner, true, existing);
                        if (sheetView.dataValidationNote != null)
                        {
                          sheetView.dataValidationNote.AttachOwner(
                            this.m_spreadView.Owner, true, existing);
                        }

                        if (m_owner.Skin != null && m_owner.Skin != DefaultSpreadSkins.Default)
                        {
                            m_owner.Skin.Apply(sheetView);
                            if (sheetView.ActiveSkin != DefaultSkins.Default)
                            {
                                sheetView.ActiveSkin.Apply(sheetView);
                            }
                        }

                        // Changing is raised before the sheet enters the list, and Changed after
                        // the sheet is subscribed and set up for sharing.
                        OnChange(System.ComponentModel.CollectionChangeAction.Add, sheetView);

                        InnerList.Add(sheetView);
                        sheetView.NameChanging += new FarPoint.Win.Spread.Model.PropertyChangingEventHandler(OnSheetViewNameChanging);

                        if (sheetView.ControlContainer != null)
                        {
                            sheetView.ControlContainer.Owner = this.m_spreadView.Owner;
                        }

                        if (refModel == null)
                        {
                            refModel = sheetView;
                        }
                        else if (m_owner.EnableCrossSheetReference)
                        {
                            if ((refModel != sheetView)
                                && refModel.DataModel is DefaultSheetDataModel
                                && sheetView.DataModel is DefaultSheetDataModel)
                            {
                                ((DefaultSheetDataModel)sheetView.DataModel).ShareCalculations(((DefaultSheetDataModel)refModel.DataModel));
                            }
                        }

                        OnChanged(System.ComponentModel.CollectionChangeAction.Add, sheetView);

                        index++;

                        // Legacy behaviors are applied last, after Changed has already been raised
                        // for this sheet.
                        sheetView.ApplyLegacyBehaviors(m_owner.LegacyBehaviors, true);
                    }

                    // Spread views are refreshed through refModel only when exactly one sheet was
                    // added. refModel cannot be null here because at least one sheet was created.
                    if (cnt == 1)
                    {
                        refModel.RefreshSpreadViews();
                    }
                }
                else if (InnerList.Count > value)
                {
                    int cnt = InnerList.Count - value;
                    SheetView[] tmpSheets = new SheetView[cnt];

                    // The tail sheets are copied out before any teardown. Example: shrinking 5 to
                    // 2 copies indices 2 to 4 into a 3-element array.
                    InnerList.CopyTo(value, tmpSheets, 0, cnt);

                    // When shrinking, an active index at or past the new count is moved back.
                    // Example: shrinking to 2 with sheet 4 active makes sheet 1 active. Shrinking
                    // to 0 gives index 0.
                    if (m_spreadView.ActiveSheetIndex >= value)
                    {
                        m_spreadView.ActiveSheetIndex = Math.Max(0, value - 1);
                    }

                    for (int i = 0; i < cnt; i++)
                    {
                        if (m_spreadView.ActiveSheetIndex == i)
                        {
                            if (m_spreadView.EditingControl != null)
                            {
                                m_spreadView.StopCellEditing();
                            }
                            if (m_spreadView.FilterBarEditingControl != null)
                            {
                                m_spreadView.StopFilterBarEditing();
                            }
                        }

                        // For each removed sheet: Changing is raised, its designer component is
                        // destroyed, the view link is dropped, calculations are unshared, the
                        // rename handler is detached and the worksheet is deleted.
                        OnChange(CollectionChangeAction.Remove, tmpSheets[i]);
                        DestroySheetComponent(tmpSheets[i], false);
                        tmpSheets[i].SpreadViews.Remove(m_spreadView);

                        SheetView view = tmpSheets[i];
                        if (view != null && view.DataModel is DefaultSheetDataModel)
                        {
                            ((DefaultSheetDataModel)view.DataModel).UnshareCalculations();
                        }
                        if (view != null)
                        {
                            view.NameChanging -= new FarPoint.Win.Spread.Model.PropertyChangingEventHandler(OnSheetViewNameChanging);
                            view.Worksheet.DeleteSheet(false);
                        }
                    }

                    // The inner list is trimmed in one call after all teardown. Changed events are
                    // then raised in the same order as the Changing events.
                    InnerList.RemoveRange(value, cnt);

                    for (int i = 0; i < cnt; i++)
                    {
                        OnChanged(CollectionChangeAction.Remove, tmpSheets[i]);
                    }
                }
            }
        }



        /// <summary>
        /// Gets or sets the System.Object at the specified index.
        /// </summary>
        public SheetView this[int index]
        {
            // An index outside 0 to Count - 1 throws a plain Exception whose message reports the
            // index and the count.
            get
            {
                if (index < 0 || InnerList.Count <= index)
                {
                    throw new Exception(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex3"), index, InnerList.Count));
                }

                return (SheetView)InnerList[index];
            }
            // Replacement is done as a Remove followed by an Insert at the same position.
            // Afterwards the owner's active sheet index and the old sheet's tab-selected state are
            // restored. Null throws, a bad index throws, and assigning the sheet already at that
            // position does nothing.
            set
            {
                if (value == null)
                {
                    throw new System.ArgumentNullException("value");
                }
                if (index < 0 || InnerList.Count <= index)
                {
                    throw new Exception(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex3"), index, InnerList.Count));
                }
                SheetView orgSheet = (SheetView)InnerList[index];
                if (orgSheet == value) return;

                // The named styles and the name are filled in before the old sheet is removed, so
                // Insert's duplicate-name check sees the final name.
                if (value.NamedStyles == null
                    || value.NamedStyles.Count == 0)
                {
                    if (m_owner != null)
                    {
                        value.NamedStyles = m_owner.NamedStyles;
                    }
                }

                if (value.SheetName == null || value.SheetName.Length == 0)
                {
                    value.SheetName = GenerateSheetName(index, ((GrapeCity.Spreadsheet.WorksheetBase)value.Worksheet).Name);
                }

                int activeIndex = m_owner != null ? m_owner.ActiveSheetIndex : -1;

                int insertIndex = IndexOf(orgSheet);

                bool tabSelect = ((GrapeCity.Spreadsheet.Worksheet)orgSheet.Worksheet).View.TabSelected;

                FarPoint.Win.Spread.Model.DefaultSheetDataModel sourceModel = orgSheet.DataModel as FarPoint.Win.Spread.Model.DefaultSheetDataModel;
                // When the new sheet has the old sheet's name and other sheets exist,
                // dependent-formula recalculation is switched off on the old model only for the
                // duration of Remove.
                if (orgSheet.SheetName == value.SheetName && Count > 1)
                {
                    if (sourceModel == null && orgSheet.DataModel is IGroupSupport)
                    {
                        sourceModel = (FarPoint.Win.Spread.Model.DefaultSheetDataModel)((IGroupSupport)orgSheet.DataModel).TargetModel;
                    }

                    if (sourceModel != null)
                    {
                        //When changing Sheet to victims with the same name, not recalculating dependent formulas.
                        sourceModel.NotRecalculateDependentFormulas = true;
                    }
                }
                // remove current
                Remove(orgSheet);

                if (sourceModel != null)
                {
                    sourceModel.NotRecalculateDependentFormulas = false;
                }

                // add new
                Insert(insertIndex, value);

                if (m_owner != null)
                {
                    m_owner.ActiveSheetIndex = activeIndex;

                    //Load Data after reset Sheet
                    FarPoint.Win.Spread.Chart.SpreadChartExtension ext = FarPoint.Win.Spread.Chart.SpreadChartExtension.Instance;
                    // After the swap, every sheet's chart series data sources are reinitialised.
                    // Formulas and selection are then reloaded with isLoading set.
                    foreach (SheetView sheet in m_owner.Sheets)
                    {
                        foreach (FarPoint.Win.Spread.Chart.SpreadChart chart in sheet.Charts)
                        {
                            foreach (FarPoint.Win.Chart.Series series in chart.SeriesContainsData)
                            {
                                FarPoint.Win.Spread.Chart.SeriesDataSource sds = ext.CreateSeriesDataSource(series, chart);
                                if (sds != null)
                                {
                                    sds.InitDataSource();
                                }
                            }
                        }

                        // The previous isLoading value is restored in the finally block, so a
                        // failing reload does not leave the sheet marked as loading.
                        bool onInitializing = sheet.isLoading;
                        sheet.isLoading = true;
                        try
                        {
                            sheet.ReloadFormulas();
                            sheet.RefreshSelectionModel();
                        }
                        finally
                        {
                            sheet.isLoading = onInitializing;
                        }
                    }
                }
                ((GrapeCity.Spreadsheet.Worksheet)value.Worksheet).View.TabSelected = tabSelect;
            }
        }

        /// <summary>
        /// Gets or sets a sheet at a specified index.
        /// </summary>
        /// <param name="index">The index of the element to get.</param>
        public SheetView this[string index]
        {
            // Returns the first sheet whose name matches exactly, case-sensitively. An unknown
            // name throws instead of returning null. Find is the lookup that ignores case and
            // returns null.
            get
            {
                int c = Count;
                for (int i = 0; i < c; i++)
                {
                    if (((SheetView)InnerList[i]).SheetName.Equals(index))
                    {
                        return (SheetView)InnerList[i];
                    }
                }
                throw new Exception(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.SheetNameNotFoundInSheetCollection"), index));
            }
            // Replaces the first sheet whose name matches exactly through the integer indexer. An
            // unknown name throws after the null check.
            set
            {
                int c = Count;
                bool isSheetNameExist = false;
                if (value == null)
                {
                    throw new System.ArgumentNullException("value");
                }
                for (int i = 0; i < c; i++)
                {
                    if (((SheetView)InnerList[i]).SheetName.Equals(index))
                    {
                        isSheetNameExist = true;
                        this[i] = value;
                        break;
                    }
                }
                if (!isSheetNameExist)
                {
                    throw new Exception(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.SheetNameNotFoundInSheetCollection"), index));
                }
            }
        }

        /// <summary>
        /// Occurs before this collection is changed.
        /// </summary>
        [field: NonSerialized()]
        public event CollectionChangeEventHandler Changing;

        /// <summary>
        /// Occurs before this collection is changed. 
        /// </summary> 
        private void OnChange(CollectionChangeAction action, object view)
        {
            // Changing is raised whenever there are handlers, while Changed can be suppressed by
            // the owner's state.
            if (Changing != null)
            {
                Changing(this, new CollectionChangeEventArgs(action, view));
            }
        }

        /// <summary>
        /// The explicit backing field lets the Changed accessors be marked Synchronized and keeps
        /// handlers out of serialization.
        /// </summary>
        [NonSerialized()]
        private CollectionChangeEventHandler eventHandlerChanged;
        /// <summary>
        /// Occurs when this collection is changed.
        /// </summary>
        public event System.ComponentModel.CollectionChangeEventHandler Changed
        {
            // Synchronized accessors lock on the collection instance while handlers are added or
            // removed.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                eventHandlerChanged += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                eventHandlerChanged -= value;
            }
        }

        /// <summary>
        /// Occurs after this collection is changed. 
        /// </summary> 
        private void OnChanged(CollectionChangeAction action, object view)
        {
            // Changed is suppressed when the owner exists and is either initialized or has layout
            // deferred. It is always raised when there is no owner.
            if (eventHandlerChanged != null)
            {
                RalraNo owner = Owner;
                if (owner == null
                    || (!owner.IsInitialized
                        && !owner.LayoutDeferred))
                {
                    eventHandlerChanged(this, new CollectionChangeEventArgs(action, view));
                }
            }
        }

        private static String m_defaultSheetNamePrefix = "Sheet";

        /// <summary>
        /// Tries "Sheet1", "Sheet2" and so on. A candidate is accepted when no sheet in the
        /// collection has it (compared ignoring case), its number is not in the hole list, and
        /// either it equals orgSheetName or the owner's Workbook indexer returns null for it. The
        /// accepted number is stored in m_lastDefaultSheetNameNumber.
        /// </summary>
        internal string GenerateSheetName(int orgIndex, String orgSheetName = "")
        {
            int i = 0;
            String tempName;
            while (true)
            {
                tempName = m_defaultSheetNamePrefix + (i + 1).ToString();
                ++i;
                if (Find(tempName) == null
                    && !m_defaultSheetNameHole.Contains(i)
                    && (tempName.Equals(orgSheetName) || m_owner.Workbook[tempName] == null))
                {
                    break;
                }
            }
            m_lastDefaultSheetNameNumber = i;
            return tempName;
        }

        /// <summary>
        /// Same search, but the candidate may never equal orgSheetName, the workbook is not
        /// consulted, and the last-number field is not updated. Example: with no sheets and
        /// orgSheetName "Sheet1", the result is "Sheet2".
        /// </summary>
        internal string GenerateNameExcluding(string orgSheetName)
        {
            int i = 0;
            String tempName;
            while (true)
            {
                tempName = m_defaultSheetNamePrefix + (i + 1).ToString();
                ++i;
                if (!tempName.Equals(orgSheetName) && Find(tempName) == null && !m_defaultSheetNameHole.Contains(i))
                {
                    break;
                }
            }
            return tempName;
        }

        /// <summary>
        /// Ordinal comparison that ignores case, first match wins. Returns null when there is no
        /// match.
        /// </summary>
        public SheetView Find(string name)
        {
            int c = Count;
            for (int i = 0; i < c; i++)
            {
                if (((SheetView)InnerList[i]).SheetName.Equals(name, StringComparison.OrdinalIgnoreCase))
                {
                    return (SheetView)InnerList[i];
                }
            }
            return null;
        }

        /// <summary>
        /// A name is invalid when the designer's name service rejects it or any container
        /// component's site name equals it exactly. Without a name service, only the component
        /// check runs.
        /// </summary>
        private bool IsValidName(System.ComponentModel.IComponent[] components, System.ComponentModel.Design.Serialization.INameCreationService nameService, string name)
        {
            if (nameService != null && !nameService.IsValidName(name))
            {
                return false;
            }

            if (components != null && components.Length != 0)
            {
                for (int i = 0; i < components.Length; i++)
                {
                    if (name.Equals(components[i].Site.Name))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Only acts in design mode with a site and container and with layout not deferred.
        /// Otherwise the sheet comes back unchanged. It chooses a component name, then either adds
        /// the sheet to the container or, for a sheet already in the container, renames its site
        /// during an undo.
        /// </summary>
        internal SheetView RegisterSheetComponent(SheetView sheetView, int index)
        {
            if (this.Owner.Site == null || this.Owner.Site.Container == null || !this.Owner.Site.DesignMode || this.Owner.LayoutDeferred)
            {
                return sheetView;
            }
            System.ComponentModel.IComponent[] components;
            System.ComponentModel.Design.Serialization.INameCreationService nameService =
                (System.ComponentModel.Design.Serialization.INameCreationService)this.Owner.Site.GetService(typeof(System.ComponentModel.Design.Serialization.INameCreationService));
            components = new System.ComponentModel.IComponent[this.Owner.Site.Container.Components.Count];
            this.Owner.Site.Container.Components.CopyTo(components, 0);
            string name = "";

            // Names of sheets already in this collection. On the Add and Insert paths this
            // includes the sheet being registered, since it is stored before registration.
            List<string> exist_names = new List<string>();
            if (Count > 0)
            {
                foreach (SheetView view in this)
                {
                    if (!string.IsNullOrEmpty(view.sheetName))
                    {
                        exist_names.Add(view.sheetName);
                    }
                }
            }

            if (!string.IsNullOrEmpty(sheetView.sheetName))
            {
                // The sheet is not yet a container component and its name is taken. A SheetView
                // component of the same spread, or of no spread, that holds the name is destroyed,
                // and its name is reused.
                if (Array.IndexOf(components, sheetView) < 0 && !IsValidName(components, nameService, sheetView.sheetName))
                {
                    foreach (IComponent item in this.Owner.Site.Container.Components)
                    {
                        if (item is SheetView)
                        {
                            SheetView v = item as SheetView;
                            if (v.RalraNo == null || v.RalraNo == this.Owner)
                            {
                                if (sheetView.sheetName.Equals(v.Site.Name))
                                {
                                    DestroySheetComponent(v, true);
                                    name = sheetView.sheetName;
                                    break;
                                }
                            }
                        }
                    }
                }
                else if (IsValidName(components, nameService, sheetView.sheetName))
                {
                    name = sheetView.sheetName;
                }
            }
            if (string.IsNullOrEmpty(name))
            {
                // The fallback component name is the owner's site name joined to the sheet name,
                // for example "ralraNo1_Sheet1". A newly generated default name is used when that
                // one is invalid or already held by a sheet.
                name = this.Owner.Site.Name + "_" + sheetView.SheetName;
                if ((nameService != null && !nameService.IsValidName(name)) ||
                    exist_names.Contains(name))
                {
                    name = this.Owner.Site.Name + "_" + GenerateSheetName(index, "");
                }
                if (nameService != null)
                {
                    // Each rejected name's number goes into the hole list, so the next
                    // GenerateSheetName call moves past it. Example: if "ralraNo1_Sheet2" is
                    // rejected, 2 is recorded and the next try is "ralraNo1_Sheet3".
                    while (!nameService.IsValidName(name) || exist_names.Contains(name))
                    {
                        this.m_defaultSheetNameHole.Add(this.m_lastDefaultSheetNameNumber);
                        name = this.Owner.Site.Name + "_" + GenerateSheetName(index, "");
                    }
                    // The hole list is cleared once a name is accepted, so later generation starts
                    // again from the lowest free numbers.
                    if (nameService.IsValidName(name))
                    {
                        this.m_defaultSheetNameHole.Clear();
                    }
                }
            }
            // A sheet not yet in the container is added under the chosen name. When the designer
            // host has an open transaction whose description contains "SheetView", the add is
            // skipped and the sheet is returned as it is.
            if (Array.IndexOf(components, sheetView) < 0)
            {
                try
                {
                    sheetView.sheetName = name;
                    if (sheetView.renameEnabled)
                    {
                        IDesignerHost dh = this.Owner.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
                        if (dh != null && dh.InTransaction && dh.TransactionDescription.Contains("SheetView"))
                        {
                            return sheetView;
                        }
                        this.Owner.Site.Container.Add(sheetView, name);
                        // After a renameEnabled sheet is added, the flag is cleared, so later
                        // registrations keep its name.
                        sheetView.renameEnabled = false;
                    }
                    else
                    {
                        IDesignerHost dh = this.Owner.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
                        if (dh != null && dh.InTransaction && dh.TransactionDescription.Contains("SheetView"))
                        {
                            return sheetView;
                        }
                        this.Owner.Site.Container.Add(sheetView, sheetView.sheetName);
                    }
                }
                catch (Exception)
                {
                    throw;
                }
            }
            else if (sheetView.renameEnabled)
            {
                // The designer's UndoEngine type is looked up by name and its UndoInProgress
                // property is read through reflection. The site is renamed only while an undo
                // runs, and renameEnabled is cleared either way.
                Type undoType = Type.GetType("System.ComponentModel.Design.UndoEngine, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a");

                bool flag = false;
                if (undoType != null)
                {
                    var newUndoObj = this.Owner.Site.GetService(undoType);

                    if (newUndoObj != null)
                    {
                        PropertyInfo property = undoType.GetProperty("UndoInProgress");

                        if (property != null)
                        {
                            flag = (bool)property.GetValue(newUndoObj, null);
                        }
                    }
                }
                if (flag)
                {
                    sheetView.Site.Name = name;
                }
                sheetView.renameEnabled = false;
            }
            return sheetView;
        }

        /// <summary>
        /// Does nothing when the license helper reports the sheet as expired or there is no
        /// designer host. It also skips during a transaction unless forProperty is true, and during
        /// a transaction described as "Reset_" plus the owner's site name. The site name is copied
        /// into sheetName before the component is destroyed.
        /// </summary>
        internal void DestroySheetComponent(SheetView sheetView, bool forProperty = false)
        {
            if (MessageBoxHelper.IsLicenseExpired(sheetView))
            {
                return;
            }
            IDesignerHost dh = sheetView.GetDesignerHost();
            if (dh != null)
            {
                bool InDesignerUndoBuild = (dh != null && dh.InTransaction && dh.TransactionDescription == "Reset_" + Owner.Site.Name);
                if (dh.InTransaction && !forProperty || InDesignerUndoBuild)
                {
                    return;
                }
                sheetView.sheetName = sheetView.Site.Name;
                try
                {
                    // A NullReferenceException from DestroyComponent is caught and ignored.
                    dh.DestroyComponent(sheetView);
                }
                catch (NullReferenceException)
                {// silent a exception
                }
            }
        }

        public void Move(int from, int to)
        {
            // Only the worksheet is moved to the target position. The inner list and the tab strip
            // are not reordered by this method. An invalid from throws from the inner ArrayList.
            SheetView view = this.InnerList[from] as SheetView;
            view.Worksheet.Move(to);
        }

        /// <summary>
        /// Moves a sheet and its sheet tab from one index to another.
        /// </summary>
        /// <param name="from">Original sheet begin index.</param>
        /// <param name="to">Target sheet begin index.</param>
        internal void MoveSheetTabInternal(int from, int to)
        {
            // Rotates the range between from and to by one place, for both the sheets and the
            // tabs. Example: [A,B,C,D] with from 1 and to 3 becomes [A,C,D,B]. Equal or
            // out-of-range indices do nothing.
            int count = this.InnerList.Count;
            if (from != to && 0 <= from && from < count && 0 <= to && to < count)
            {
                SheetView item = this.InnerList[from] as SheetView;
                // The tabs are synced first, so the tab at from matches the sheet at from before
                // both are shifted.
                this.Owner.TabStrip.SyncSheetTabs();
                SheetTab SheetTab = this.Owner.TabStrip[from];

                if (from < to)
                {
                    for (int i = from; i < to; i++)
                    {
                        this.InnerList[i] = this.InnerList[i + 1];
                        this.Owner.TabStrip.SetSheetTab(this.Owner.TabStrip[i + 1], i);
                    }
                }
                else
                {
                    for (int i = from; i > to; i--)
                    {
                        this.InnerList[i] = this.InnerList[i - 1];
                        this.Owner.TabStrip.SetSheetTab(this.Owner.TabStrip[i - 1], i);
                    }
                }

                this.InnerList[to] = item;
                this.Owner.TabStrip.SetSheetTab(SheetTab, to);
                // A single Refresh Changed event with a null element reports the reorder.
                this.OnChanged(CollectionChangeAction.Refresh, null);
            }
        }

        /// <summary>
        /// Gets or sets a value determining if the sheets in the sheet collection can be cleared without the Remove method being called.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ClearInnerListOnly
        {
            // Exposes the internal clearInnerListOnly field, which decides whether ClearSheets
            // skips per-sheet removal.
            get
            {
                return clearInnerListOnly;
            }
            set
            {
                clearInnerListOnly = value;
            }
        }

        internal void BeginProtectedOperation()
        {
            // Marks the start of a protected operation. IList.Add and Clear pair it with
            // EndProtectedOperation in a finally block.
            m_protectedOperation = true;
        }

        internal void EndProtectedOperation()
        {
            m_protectedOperation = false;
        }

        /// <summary>
        /// Yields each sheet as an IComponent in list order. Changing the list during enumeration
        /// makes the ArrayList enumerator throw InvalidOperationException.
        /// </summary>
        IEnumerator<IComponent> IEnumerable<IComponent>.GetEnumerator()
        {
            foreach (SheetView item in this.InnerList)
            {
                yield return item;
            }
        }
    }
}
