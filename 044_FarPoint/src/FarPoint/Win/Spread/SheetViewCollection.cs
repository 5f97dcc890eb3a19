/*
 * Keeps the ordered list of SheetView objects for a RalraNo control and its SpreadView in step
 * with the workbook's worksheets, the calculation engines, the notes, drawing and control
 * containers, the tab strip and, in design mode, the designer's component container. Adding goes
 * through AddSheet or InsertSheet and removal through RemoveSheetAt; the int indexer setter
 * removes and then inserts, while the Count setter creates and deletes sheets with its own copy of
 * those steps. List changes are bracketed by the Changing and Changed events. Sheet names are
 * checked against each other when a sheet is added and again through the NameChanging handler on
 * rename, and empty names are filled from GenerateSheetName as "Sheet" plus the lowest free
 * number. When the owner's EnableCrossSheetReference is on, DefaultSheetDataModel instances are
 * made to share one calculation engine as sheets arrive, and stop sharing when they leave or are
 * replaced.
 */
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Reflection;
using PropertyChangingEventArgs = FarPoint.Win.Spread.Model.PropertyChangingEventArgs;
using PropertyChangingEventHandler = FarPoint.Win.Spread.Model.PropertyChangingEventHandler;
using Worksheet = GrapeCity.Spreadsheet.Worksheet;
using WorksheetType = GrapeCity.Spreadsheet.WorksheetType;

namespace FarPoint.Win.Spread
{
    [System.Serializable]
    [ListBindable(false)]
    public class SheetViewCollection : CollectionBase, IList, IReadOnlyCollection<IComponent>, IEnumerable<IComponent>
    {
        /// <summary>
        /// Owning spread control; source of the named styles, table styles, skin, legacy behaviors,
        /// protection flag and EnableCrossSheetReference switch read throughout. Not serialized, so
        /// it must be set again through Owner or SpreadView after deserialization.
        /// </summary>
        [NonSerialized]
        private RalraNo _owner;
        /// <summary>
        /// View whose Owner becomes _owner when assigned through the SpreadView property; added to
        /// each incoming sheet's SpreadViews and removed from each outgoing one.
        /// </summary>
        [NonSerialized]
        private SpreadView _spreadView;
        /// <summary>
        /// When true, ClearSheets just empties the list and raises one Refresh Changed event with
        /// no per-sheet teardown, and AddSheet applies legacy behaviors instead of protection state
        /// to sheets copied in from another workbook.
        /// </summary>
        internal bool clearInnerListOnly;
        /// <summary>
        /// Last number tried by GenerateSheetName. RegisterSheetComponent records it in
        /// m_skippedNumbers when the component name built from it is rejected, so the next
        /// generated name moves past that number.
        /// </summary>
        private int _lastSheetID = -1;
        private bool m_bInCollectionClear;
        /// <summary>
        /// When true, CheckForDuplicateSheetName returns at once and InsertSheet leaves an empty
        /// sheet name as it is.
        /// </summary>
        internal bool suppressNameChecks;
        /// <summary>
        /// Raised by BeginDesignerAdd and lowered by EndDesignerAdd, bracketing adds and clears
        /// that come from the design assembly while the structure is protected.
        /// </summary>
        private bool isDesignerAdding;
        /// <summary>
        /// Sheet numbers that GenerateSheetName and GenerateUniqueSheetName must pass over.
        /// RegisterSheetComponent fills it while hunting for a valid component name and clears it
        /// once one is found; for example, with {1} in the list and no sheets yet, the next
        /// generated name is Sheet2.
        /// </summary>
        private System.Collections.ArrayList m_skippedNumbers = new System.Collections.ArrayList();

        /// <summary>
        /// Prefix for generated names; the number after it starts at 1, giving Sheet1, Sheet2 and
        /// so on.
        /// </summary>
        private static string defaultSheetName = "Sheet";
        /// <summary>
        /// Backing delegate for the Changing event; not serialized, so handlers are not carried
        /// through serialization.
        /// </summary>
        [NonSerialized]
        private CollectionChangeEventHandler _onChanging;
        /// <summary>
        /// Backing delegate for the Changed event; its add and remove accessors lock the instance.
        /// </summary>
        [NonSerialized]
        private CollectionChangeEventHandler _onChanged;

        /// <summary>
        /// Exact, case-sensitive match using string.Equals, unlike Find, which ignores case;
        /// "Sheet1" here does not match a sheet named "SHEET1".
        /// </summary>
        internal bool ContainsSheetName(string sheetName)
        {
            int nSheetCount = Count;
            for (int i = 0; i < nSheetCount; i++)
            {
                if (((SheetView)InnerList[i]).SheetName.Equals(sheetName))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Setting a non-null owner gives its NamedStyles to every sheet that has none and its
        /// TableStyleCollection to every sheet; setting null only clears the field and leaves the
        /// sheets as they are.
        /// </summary>
        internal RalraNo Owner
        {
            get
            {
                return _owner;
            }
            set
            {
                _owner = value;
                if (_owner != null)
                {
                    // Runs over the sheets already in the list, so an owner assigned after sheets
                    // were added still reaches them.
                    foreach (SheetView sheet in this)
                    {
                        if (sheet.NamedStyles == null)
                            sheet.NamedStyles = _owner.NamedStyles;
                        sheet.TableStyleCollection = _owner.TableStyleCollection;
                    }
                }

            }
        }


        /// <summary>
        /// Hidden from the property grid, the editor and designer serialization; the setter keeps
        /// Owner in step with the view.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SpreadView SpreadView
        {
            get
            {
                return this._spreadView;
            }
            set
            {
                this._spreadView = value;
                if (this._spreadView == null)
                {
                    Owner = null;
                    return;
                }
                // Goes through the Owner setter rather than the field, so the new owner's styles
                // are pushed into the sheets already held.
                this.Owner = this._spreadView.Owner;
            }
        }



        // Methods

        internal SheetViewCollection(RalraNo owner, SpreadView spreadView)
        {
            // Fields are set directly, so no styles are pushed into sheets here.
            _owner = owner;
            this._spreadView = spreadView;
        }


        #region IList Members
        /// <summary>
        /// The list grows and shrinks freely, so IList callers may use Add, Insert and Remove.
        /// </summary>
        public bool IsFixedSize
        {
            get { return false; }
        }
        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Untyped indexer for IList callers; the getter forwards to the typed indexer, and the
        /// setter replaces through it and then redoes calculation sharing.
        /// </summary>
        object IList.this[int index]
        {
            get
            {
                return this[index];
            }
            set
            {
                // Any value that is not a SheetView is rejected with an ArgumentException naming
                // its type.
                if (value is SheetView)
                {
                    // We need to reset SheetDataModel as we are resetting SheetView. If the SheetView have contained DefaultSheetDataModel, unshare calculation engine. 
                    if (_owner.EnableCrossSheetReference && this[index] != null && this[index].DataModel is DefaultSheetDataModel)
                        ((DefaultSheetDataModel)this[index].DataModel).UnshareCalculations();

                    // The typed setter removes the old sheet and inserts the new one in its place,
                    // keeping the active sheet index and tab selection.
                    this[index] = (SheetView)value;

                    // Reset shared calculation engine
                    DefaultSheetDataModel dataModelToShare = null;
                    // The first sheet in list order whose model is a DefaultSheetDataModel
                    // supplies the engine that the new sheet's model is told to share.
                    foreach (SheetView sheet in this)
                    {
                        if (sheet.DataModel is DefaultSheetDataModel)
                        {
                            dataModelToShare = (DefaultSheetDataModel)sheet.DataModel;
                            break;
                        }
                    }
                    SheetView thisSheet = (SheetView)value;
                    if (_owner.EnableCrossSheetReference && dataModelToShare != null && (thisSheet.DataModel is DefaultSheetDataModel))
                        ((DefaultSheetDataModel)thisSheet.DataModel).ShareCalculations(dataModelToShare);
                }
                else
                {
                    throw new System.ArgumentException(String.Format(SpreadResources.Strings.GetString("RalraNo.SheetViewRequired"), value.GetType().ToString()));
                }
            }
        }

        /// <summary>
        /// Untyped add; a SheetView is added and its index returned, anything else raises
        /// ArgumentException.
        /// </summary>
        int IList.Add(object value)
        {
            if (value is SheetView)
            {
                // Only under a protected structure does the caller's assembly matter; otherwise
                // every call falls through to the plain Add below.
                if (_owner.IsProtectedStructure)
                {
                    //  In design time and if the protection feature is on, sheets can be added by the user but not by the designer.
                    //  This case handles such situation

                    // By setting a flag, this routine will be able to bypass the protection.
                    Assembly callingAssembly = Assembly.GetCallingAssembly();
                    // Assembly.GetCallingAssembly names the assembly of the method that called
                    // this one, so only calls made from the design assembly get the designer flag.
                    if (callingAssembly.FullName.Contains("FarPoint.Win.Spread.Design"))
                    {
                        try
                        {
                            BeginDesignerAdd();
                            return this.Add((SheetView)value);
                        }
                        catch (Exception e)
                        {
                            throw e;
                        }
                        finally
                        {
                            // Runs whether Add returns or throws, so the designer flag is always
                            // lowered.
                            EndDesignerAdd();
                        }
                    }
                }
                return this.Add((SheetView)value);
            }
            else
            {
                throw new System.ArgumentException(String.Format(SpreadResources.Strings.GetString("RalraNo.SheetViewRequired"), value.GetType().ToString()));
            }
        }

        /// <summary>
        /// A value of any other type gives false instead of an exception.
        /// </summary>
        bool IList.Contains(object value)
        {
            return (value is SheetView) ? this.Contains((SheetView)value) : false;
        }

        /// <summary>
        /// Found by reference through the inner list's IndexOf, not by sheet name.
        /// </summary>
        public virtual bool Contains(SheetView sheetView)
        {
            return (this.IndexOf(sheetView) > -1);
        }

        /// <summary>
        /// Returns -1 for anything that is not a SheetView, the same as for a sheet not in the
        /// list.
        /// </summary>
        int IList.IndexOf(object value)
        {
            if (value is SheetView)
            {
                return IndexOf((SheetView)value);
            }
            return -1;
        }

        public virtual int IndexOf(SheetView sheetView)
        {
            return base.InnerList.IndexOf(sheetView);
        }

        /// <summary>
        /// Untyped insert; anything that is not a SheetView raises ArgumentException, so nothing
        /// invalid reaches InsertSheet.
        /// </summary>
        void IList.Insert(int index, object value)
        {
            if (value is SheetView)
            {
                Insert(index, (SheetView)value);
            }
            else
            {
                throw new System.ArgumentException(String.Format(SpreadResources.Strings.GetString("RalraNo.SheetViewRequired"), value.GetType().ToString()));
            }
        }

        /// <summary>
        /// Passes resetLoadedValues as false, so the spread and sheet skins are not reapplied to
        /// the inserted sheet.
        /// </summary>
        public virtual void Insert(int index, SheetView sheetView)
        {
            InsertSheet(index, sheetView, false);
        }

        /// <summary>
        /// Checks run before the list changes, so a null sheet, a duplicate name or a drawing
        /// object already owned by another sheet stops the insert with nothing added. Changing is
        /// raised before those checks, so a listener can see Changing with no Changed after it.
        /// After the insert, the sheet's worksheet is moved or copied to the same position in the
        /// workbook.
        /// </summary>
        internal void InsertSheet(int index, SheetView sheetView, bool resetLoadedValues = false)
        {

            if (sheetView == null)
            {
                throw new System.ArgumentNullException("sheetView");
            }
            // Raised before any validation or change to the list.
            OnCollectionChanging(CollectionChangeAction.Add, sheetView);

            string sheetName = sheetView.SheetName;
            CheckForDuplicateSheetName(sheetName);
            CheckSheetViewExistence(sheetView);
            // The index passed is Count + 1, which is never zero, so LoadSheetFormulas takes its
            // sharing branch; with an empty list that branch finds no other model and only loads
            // this sheet's own formulas.
            if (!sheetView.IsWorksheetDataModel)
                LoadSheetFormulas(Count + 1, sheetView, true);

            // True only when the collection is still empty, i.e. when this is the first sheet; it
            // is passed as the third argument to each container below.
            bool addToSpreadView = Count == 0;
            sheetView.NotesContainer.m_bi(_spreadView.Owner, true, addToSpreadView);
            sheetView.DrawingContainer.m_bi(_spreadView.Owner, true, addToSpreadView);

            if (sheetView.validationNote != null)
                sheetView.validationNote.m_bi(_spreadView.Owner, true, addToSpreadView);

            if (sheetView.ControlContainer != null)
                sheetView.ControlContainer.Owner = _spreadView.Owner;

            //When open new spread file or reset spread without designer support addNew sheet to the sheet collection, should set the sheet name by using the order in sheets collection. 
            if (!suppressNameChecks)
            {
                // The worksheet's own name is passed so it is not counted as a clash when the
                // workbook is checked.
                if (sheetView.SheetName == null || sheetView.SheetName.Length == 0)
                    sheetView.SheetName = GenerateSheetName(Count, ((Worksheet)sheetView.Worksheet).Name);
            }
            // A view is listed once per sheet, even if the sheet was already attached to it.
            if (!sheetView.SpreadViews.Contains(_spreadView))
                sheetView.SpreadViews.Add(_spreadView);
            // Inserted before RegisterSheetComponent, so the component-name scan there already
            // includes this sheet.
            InnerList.Insert(index, sheetView);


            // The returned reference replaces the local variable; in design mode the sheet is also
            // added to the site container under a generated name.
            sheetView = RegisterSheetComponent(sheetView, index);
            if (sheetView.DataSource != null)
                sheetView.InitializeColumnsLayout();
            // A worksheet already in the owner's workbook is moved to the matching position; one
            // from elsewhere is copied into the workbook at that index, and its tab is deselected
            // if other sheets exist.
            if (sheetView.Worksheet.SpreadBook == _spreadView.Owner.Workbook)
                ((Worksheet)sheetView.Worksheet).Move(index, false);
            else
            {
                sheetView.DuplicateSheet(_spreadView.Owner.Workbook, index);
                if (Count > 1) // the other sheet (unsaved) has been selected
                    ((Worksheet)sheetView.Worksheet).View.TabSelected = false;
            }

            // Only real worksheets get named styles, skins, expression and validation loading,
            // table styles and the cache refresh below.
            bool b = sheetView.Worksheet.Type == WorksheetType.Worksheet;
            if (b)
            {
                if (sheetView.NamedStyles == null || sheetView.NamedStyles.Count == 0)
                {
                    if (_owner != null)
                        sheetView.NamedStyles = _owner.NamedStyles;
                }

                // The spread skin is applied first and the sheet's own non-default skin after it,
                // so the sheet skin wins where both set a value.
                if (resetLoadedValues && _owner.Skin != null && _owner.Skin != DefaultSpreadSkins.Default)
                {
                    _owner.Skin.Apply(sheetView);
                    if (sheetView.ActiveSkin != DefaultSkins.Default)
                        sheetView.ActiveSkin.Apply(sheetView);
                }
                // Expression-based conditional formats and reference-style recalculation are put
                // off while the owner is initializing.
                if (!Owner.IsInitializing)
                {
                    sheetView.LoadExpressionECF();
                    sheetView.RecalculateWithReferenceStyle();
                }

                if (sheetView.ValidationsInternal != null)
                {
                    sheetView.LoadValidationsAfterImport();
                }
            }

            // Subscribed only once the sheet is in the list, so later renames are checked against
            // the other sheets here.
            sheetView.NameChanging += new PropertyChangingEventHandler(OnNameChanging);
            if (b)
            {                

                if (_owner != null)
                    sheetView.TableStyleCollection = _owner.TableStyleCollection;
                sheetView.CachedLinearRangeAxisManager.CleanAndRefreshCachedResults();
            }
            
            // Raised before the zoom factors and charting are updated, so Changed handlers see the
            // sheet before those steps.
            OnCollectionChanged(CollectionChangeAction.Add, sheetView);

            if (sheetView.NotesContainer != null)
                sheetView.NotesContainer.ZoomFactor = sheetView.ScaleDimensionX;
            if (sheetView.DrawingContainer != null)
                sheetView.DrawingContainer.ZoomFactor = sheetView.ScaleDimensionX;
            // Charting is resumed only when the inserted sheet sits at the owner's active sheet
            // index.
            if (b && Owner != null && index == Owner.ActiveSheetIndex)
            {
                if (sheetView.DrawingContainer != null)
                    sheetView.DrawingContainer.SuspendCharting(false);
            }
            // Sheets that carry charts have them bound to this sheet and to their cell ranges.
            if (sheetView.chartList != null && sheetView.chartList.Count > 0)
            {
                LoadFormulasToBackTableColumns(sheetView, _owner);
            }
        }

        /// <summary>
        /// Case-insensitive duplicate check used when a sheet joins the list; it throws instead of
        /// returning a result.
        /// </summary>
        private void CheckForDuplicateSheetName(string name)
        {
            if (suppressNameChecks)
                return;
            // ToLower uses the current culture; a null name is compared as the empty string, so it
            // clashes only with a sheet whose name is empty.
            string sheetname = name != null ? name.ToLower() : string.Empty;
            foreach (SheetView sheet in InnerList)
            {
                if (!this.suppressNameChecks)
                {
                    // Example: adding "sheet1" while "Sheet1" is present throws, because both
                    // lower to "sheet1".
                    if (sheet.SheetName != null && sheet.SheetName.ToLower() == sheetname)
                    {
                        throw new Exception(SpreadResources.Strings.GetString("RalraNo.DuplicatedSheetName"));
                    }
                }
            }
        }

        /// <summary>
        /// Untyped remove; anything that is not a SheetView raises ArgumentException.
        /// </summary>
        void IList.Remove(object value)
        {
            if (value is SheetView)
            {
                Remove((SheetView)value);
            }
            else
            {
                throw new System.ArgumentException(String.Format(SpreadResources.Strings.GetString("RalraNo.SheetViewRequired"), value.GetType().ToString()));
            }
        }

        /// <summary>
        /// A sheet not in the list is ignored; a listed one goes through RemoveAt with full
        /// teardown, including deleting its worksheet from the workbook.
        /// </summary>
        public virtual void Remove(SheetView sheetView)
        {
            int index = IndexOf(sheetView);
            if (index > -1)
            {
                RemoveAt(index);
            }
        }

        /// <summary>
        /// bRaiseEvents is false here, so the worksheet is detached instead of deleted, charts are
        /// detached and cleared, named styles are left alone, and reset only picks the ResizeMode
        /// passed to OnGotCoreActiveSheet.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
        public void Remove(SheetView sheetView, bool reset)
        {
            int index = IndexOf(sheetView);
            if (index > -1)
            {
                RemoveSheetAt(index, false, reset, true);
            }
        }

        /// <summary>
        /// Full removal: named styles are released, the worksheet is reset or copied away and then
        /// deleted from the workbook, and table formulas of chart sheets are removed from the
        /// calculation engine.
        /// </summary>
        public void RemoveAt(int index)
        {
            RemoveSheetAt(index, true, false, true);
        }

        /// <summary>
        /// Removal without the event-side cleanup; the worksheet is detached rather than deleted.
        /// ClearSheets uses it when asked not to raise events.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal void RemoveSheetAtInternal(int index)
        {
            RemoveSheetAt(index, false, false, true);
        }

        /// <summary>
        /// m_bInCollectionClear guards against re-entry: a nested removal started by the events or
        /// cleanup below returns at once. The flag is set before the inheritance check and is
        /// cleared on every exit, including that early return.
        /// </summary>
        internal void RemoveSheetAt(int index, bool bRaiseEvents, bool bResetWorksheet, bool bCoreUpdate = true)
        {
            if (this.m_bInCollectionClear)
            {
                return;
            }
            // An index outside 0 to Count - 1 raises IndexOutOfRangeException before the re-entry
            // flag is set or any event is raised.
            if (0 <= index && index < Count)
            {
                this.m_bInCollectionClear = true;
                try
                {
                SheetView sheet = (SheetView)InnerList[index];

                // Sheets that MessageHelper reports as inherited stay in the list unless their
                // type is the wrapper named here; nothing is torn down and no event is raised for
                // them.
                if (MessageHelper.IsInherited(sheet)
                    && !sheet.GetType().FullName.Equals("FarPoint.SpreadWrapper.SheetViewWrapper"))
                    return;

                // Remove controls on the sheet before we cleanup the view manager'
                sheet.ClearControls();
                // Only a WorksheetStyleModel has its expression views cleared; other style models
                // skip this step.
                ISheetStyleModel styleModel = sheet.Models.Style as ISheetStyleModel;
                if (styleModel is WorksheetStyleModel)
                    (styleModel as WorksheetStyleModel).ClearAllExpressionView();

                // When the sheet being removed is the active one, cell and filter bar editing end
                // first so no editor stays on it.
                if (_spreadView.ActiveSheetIndex == index)
                {
                    if (_spreadView.EditingControl != null)
                        _spreadView.StopCellEditing();

                    if (_spreadView.FilterBarEditingControl != null)
                        _spreadView.StopFilterBarEditing();
                }

                // If the sheet shares the spread's NamedStyles, the sheet and, where it holds the
                // same collection, its style model drop that reference, so the removed sheet no
                // longer points at the spread's shared styles.
                if (bRaiseEvents)
                {
                    RalraNo spread = sheet.RalraNo;
                    if (spread != null
                        && sheet.NamedStyles == spread.NamedStyles)
                    {
                        WorksheetStyleModel wsStyleModel = sheet.StyleModel as WorksheetStyleModel;
                        if (wsStyleModel != null)
                        {
                            if (wsStyleModel.namedStyles == sheet.namedStyles)
                            {
                                wsStyleModel.namedStyles = null;
                            }
                        }
                        sheet.namedStyles = null;
                    }
                }

                // The tab strip is only touched when touch support is off; otherwise tabStrip
                // stays null and no tab is removed.
                TabStrip tabStrip = null;
                if (sheet.RalraNo != null && !sheet.RalraNo.isTouchEnabled)
                {
                    tabStrip = sheet.RalraNo.TabStrip;
                }

                // Raise Changing - Remove event
                OnCollectionChanging(CollectionChangeAction.Remove, sheet);
                // The tab is removed after Changing and only when a tab exists at that index.
                if (tabStrip != null
                        && tabStrip.Count > index)
                {
                    // remove tab
                    tabStrip.RemoveSheetTab(index);
                }

                // Captured before the worksheet cleanup below and used later for DeleteSheet.
                var worksheet = sheet.Worksheet;

                // Clean Up Worksheet
                if (bRaiseEvents)
                {
                    // When resetting, the sheet's worksheet is set to null; otherwise the sheet is
                    // copied away from the workbook with DuplicateSheet(null, -1).
                    if (bResetWorksheet)
                    {
                        sheet.SetSheet(null, false, null, false, true);
                    }
                    else
                    {
                        sheet.DuplicateSheet(null, -1);
                    }
                }
                // Validation note, table styles and control container owner are released whether
                // or not events are raised.
                sheet.validationNote = null;
                sheet.TableStyleCollection = null;

                if (sheet.ControlContainer != null)
                    sheet.ControlContainer.Owner = null;

                // Models that are not WorksheetDataModel stop sharing the calculation engine; a
                // model wrapped by IGroupSupport is reached through its TargetModel.
                if (_owner.EnableCrossSheetReference && sheet != null)
                {
                    DefaultSheetDataModel dataModel = sheet.DataModel as DefaultSheetDataModel;

                    if (dataModel == null && sheet.DataModel is IGroupSupport)
                        dataModel = (DefaultSheetDataModel)((IGroupSupport)sheet.DataModel).TargetModel;

                    // Remove the DefaultSheetDataModel's calcEngine and reset with sheet.FormulaEngine. 
                    if (dataModel != null && !(dataModel is WorksheetDataModel))
                    {
                        dataModel.UnshareCalculations();

                        // Unshare CFC      
                        foreach (SheetView sv in _owner.Sheets)
                        {
                            // Every sheet's DefaultSheetStyleModel drops conditional format
                            // calculations that refer to the removed model by name.
                            if (sv.StyleModel is DefaultSheetStyleModel)
                                ((DefaultSheetStyleModel)sv.StyleModel).UnshareConditionalFormatCalculations(dataModel.Name, dataModel);
                        }
                    }
                }

                // Remove parent
                DestroySheetComponent(sheet, false);
                // The view is detached and the sheet removed from the list after designer
                // teardown, so the component is destroyed while the sheet is still listed.
                sheet.SpreadViews.Remove(_spreadView);
                InnerList.RemoveAt(index);
                sheet.NameChanging -= new PropertyChangingEventHandler(OnNameChanging);

                // With events the captured worksheet is deleted from the workbook; without them
                // the sheet only detaches it. With bCoreUpdate false neither happens.
                if (bCoreUpdate)
                {
                    if (bRaiseEvents)
                    {
                        if (worksheet != null)
                        {
                            worksheet.DeleteSheet(true);
                        }
                    }
                    else
                    {
                        sheet.DetachWorksheet();
                    }
                }

                // Raise Changed - Remove event
                OnCollectionChanged(CollectionChangeAction.Remove, sheet);

                // With events, table formulas of chart sheets are removed in two calls around
                // OnGotCoreActiveSheet, first with true and then with false; without events, every
                // chart's listeners are detached and the chart list emptied.
                if (bRaiseEvents)
                {
                    if (sheet.chartList != null && sheet.chartList.Count > 0)
                    {
                        sheet.RemoveTableFormulasFromCalcEngine(true);
                    }
                }
                else
                {
                    foreach (SpreadChart chart in sheet.Charts)
                    {
                        chart.DetachListeners();
                    }
                    sheet.Charts.Clear();
                }

                // ResizeMode.Resizable when the worksheet was reset, ResizeMode.Fixed otherwise.
                sheet.OnGotCoreActiveSheet(new ModelEventArgs(bResetWorksheet ? ResizeMode.Resizable : ResizeMode.Fixed));

                if (bRaiseEvents)
                {
                    if (sheet.chartList != null && sheet.chartList.Count > 0)
                    {
                        sheet.RemoveTableFormulasFromCalcEngine(false);
                    }
                }

                }
                finally
                {
                    this.m_bInCollectionClear = false;
                }
            }
            else
            {
                throw new System.IndexOutOfRangeException(String.Format(SpreadResources.Strings.GetString("RalraNo.InvalidIndex2"), index.ToString(), Count.ToString()));
            }
        }

        /// <summary>
        /// Public add: resets loaded values and updates the core workbook. An object that is not a
        /// SheetView, or a sheet already listed, adds nothing, and the result is IndexOf(obj): the
        /// existing index or -1.
        /// </summary>
        public int Add(object obj)
        {
            return AddSheet(obj, false, true, true);
        }
        /// <summary>
        /// Unlike InsertSheet, the sheet is appended before Changing is raised. aLreadyMoved skips
        /// the workbook move, bResetLoadedValues controls copying the worksheet into this workbook,
        /// and bCoreUpdate controls skin application.
        /// </summary>
        internal int AddSheet(object obj, bool aLreadyMoved, bool bResetLoadedValues, bool bCoreUpdate = true)
        {
            if ((obj is SheetView) && IndexOf((SheetView)obj) == -1)
            {
                SheetView sheetView = (SheetView)obj;
                // Update the CalcEngine's sheetView
                if (sheetView.conditionalFormatting != null && sheetView.conditionalFormatting.SheetView == null)
                {
                    // The engine of the worksheet's own book is entered at row 0, column 0 around
                    // the update of the conditional formatting calc cell, and left afterwards.
                    GrapeCity.CalcEngine.FormulaEngine calcEngine = sheetView.Worksheet.SpreadBook.FormulaEngine;
                    calcEngine.EnterContext(sheetView.Worksheet, 0, 0, false);
                    if (sheetView.conditionalFormatting is ConditionalFormattingHost)
                        (sheetView.conditionalFormatting as ConditionalFormattingHost).UpdateCalcCell(sheetView, true, false);
                    calcEngine.ExitContext();
                }

                // Throws before the list changes if any drawing object of the sheet is already
                // owned by a sheet in the view.
                CheckSheetViewExistence(sheetView);
                // While the owner initializes, names are neither generated nor checked.
                if (!Owner.IsInitializing)
                {
                    if (sheetView.isPrinting || sheetView.SheetName == null || sheetView.SheetName.Length == 0)
                    {
                        // A sheet flagged isPrinting or with an empty name gets a generated name;
                        // the worksheet's name is passed only when the worksheet belongs to the
                        // owner's workbook, so it is not taken as a clash.
                        sheetView.SheetName = GenerateSheetName(Count, _owner.AsWorkbook() == sheetView.Worksheet.SpreadBook ? ((Worksheet)sheetView.Worksheet).Name : ""); // Ensure that the SheetName has been set before adding the sheet. When open existing *.sjs, the sheetName hasn't been set.
                    }
                    else
                        CheckForDuplicateSheetName(sheetView.SheetName);
                }

                // Count before the add, which is the new sheet's final index; used for the
                // workbook move, tab selection and formula loading.
                int Count_0 = this.Count;
                if (!sheetView.SpreadViews.Contains((SpreadView)_spreadView))
                {
                    sheetView.SpreadViews.Add((SpreadView)_spreadView);
                }
                InnerList.Add(sheetView);
                // Count after the add is passed, one past the sheet's index; GenerateSheetName,
                // the only user of that index, does not depend on it.
                sheetView = RegisterSheetComponent(sheetView, Count);
                // A worksheet from another workbook is copied into the owner's, then the workbook
                // copy is moved to position Count_0 unless the caller already moved it.
                if (bResetLoadedValues)
                {
                    if (sheetView.Worksheet.SpreadBook != _spreadView.Owner.Workbook)
                    {
                        sheetView.DuplicateSheet(_spreadView.Owner.Workbook, -1);
                        if (this.clearInnerListOnly)
                            sheetView.ApplyLegacyBehaviors(Owner.LegacyBehaviors, false);
                        else if (Owner != null && Owner.Site != null && Owner.Site.DesignMode)
                        {
                            LegacyBehaviors lbeh = Owner.LegacyBehaviors;
                            // Arguments follow the owner's LegacyBehaviors flags: PropertyDefaults
                            // set gives true, Style unset gives true, Protect set gives true.
                            sheetView.ApplyProtectionState(((lbeh & LegacyBehaviors.PropertyDefaults) != 0), ((lbeh & LegacyBehaviors.Style) == 0), ((lbeh & LegacyBehaviors.Protect) != 0), sheetView.PropertyCodeDomSetInt);
                        }
                    }
                    if (!aLreadyMoved)
                        ((Worksheet)sheetView.Worksheet).Move(Count_0, true);
                }
                // Any sheet added after the first starts with its tab deselected.
                if (Count_0 > 0) // the other sheet (unsaved) has been selected
                    ((Worksheet)sheetView.Worksheet).View.TabSelected = false;

                // A sheet with no or empty named styles takes the owner's collection.
                if (sheetView.NamedStyles == null || sheetView.NamedStyles.Count == 0)
                {
                    if (_owner != null)
                        sheetView.NamedStyles = _owner.NamedStyles;
                }
                if (sheetView.DataSource != null)
                    sheetView.InitializeColumnsLayout();

                // Raise Changing - Add event
                OnCollectionChanging(CollectionChangeAction.Add, sheetView);

                // Count_0 of 0 makes this sheet load its own formulas; otherwise its model shares
                // an existing engine. coreUpdate is false, so the other sheets are not reloaded
                // here.
                if (!sheetView.IsWorksheetDataModel)
                    LoadSheetFormulas(Count_0, sheetView, false);

                // Expression conditional formats and imported validations load only outside
                // initialization.
                if (!Owner.IsInitializing)
                {
                    sheetView.LoadExpressionECF();
                    if (sheetView.ValidationsInternal != null)
                        sheetView.LoadValidationsAfterImport();
                }

                bool addToSpreadView = Count == 0;
                sheetView.NotesContainer.m_bi(_spreadView.Owner, true, addToSpreadView);
                sheetView.DrawingContainer.m_bi(_spreadView.Owner, true, addToSpreadView);

                if (sheetView.validationNote != null)
                    sheetView.validationNote.m_bi(_spreadView.Owner, true, addToSpreadView);

                if (sheetView.ControlContainer != null)
                    sheetView.ControlContainer.Owner = _spreadView.Owner;

                // Spread skin first, then the sheet's own skin when it is not the default, so the
                // sheet skin takes precedence.
                if (bCoreUpdate && _owner.Skin != null && _owner.Skin != DefaultSpreadSkins.Default)
                {
                    _owner.Skin.Apply(sheetView);

                    if (sheetView.ActiveSkin != DefaultSkins.Default)
                        sheetView.ActiveSkin.Apply(sheetView);
                }

                sheetView.NameChanging += new PropertyChangingEventHandler(OnNameChanging);
                if (_owner != null)
                    sheetView.TableStyleCollection = _owner.TableStyleCollection;

                OnCollectionChanged(CollectionChangeAction.Add, sheetView);

                // Only when the new sheet is the owner's active sheet are charting resumed and the
                // notes zoom matched to ScaleDimensionX.
                if (Owner != null && Owner.ActiveSheet == sheetView)
                {
                    if (sheetView.DrawingContainer != null)
                        sheetView.DrawingContainer.SuspendCharting(false);

                    if (sheetView.NotesContainer != null)
                        sheetView.NotesContainer.ZoomFactor = sheetView.ScaleDimensionX;
                }
                if (sheetView.chartList != null && sheetView.chartList.Count > 0)
                {
                    LoadFormulasToBackTableColumns(sheetView, _owner);
                }
                // Outside both initialization states the new sheet's data model, sparklines and
                // selection are refreshed, then every worksheet-model sheet with suspended
                // calculation reloads its formulas.
                if (!Owner.IsInitializing && !Owner.IsInitialized2)
                {
                    sheetView.RefreshDataModel();
                    sheetView.ReloadSparklineFormulas();
                    sheetView.RefreshSelectionHandler();

                    foreach (SheetView s in this)
                    {
                        if (s.IsCalculationSuspended && s.IsWorksheetDataModel)
                        {
                            s.LoadFormulas(false);  // Load formula might not recalc.
                        }
                    }
                }
            }
            // Index of the sheet just added, or the existing index or -1 when nothing was added.
            return InnerList.IndexOf(obj);
        }

        /// <summary>
        /// Each drawing object of the incoming sheet is checked against every sheet in the view; a
        /// hit throws, so one drawing object cannot belong to two sheets. Work grows with objects
        /// times sheets.
        /// </summary>
        private void CheckSheetViewExistence(SheetView sheetView)
        {
            if (_spreadView != null && sheetView.DrawingContainer != null)
            {
                foreach (object drawing in sheetView.DrawingContainer.ContainedObjects)
                {
                    SheetView ownerSheet = null;

                    foreach (SheetView sheet in _spreadView.Sheets)
                    {
                        ownerSheet = sheetView.DrawingContainer.GetSheetViewFromDrawingObject(sheet, drawing);
                        if (ownerSheet != null)
                        {
                            throw new Exception(SpreadResources.Strings.GetString("RalraNo.ObjectAlreadyAdded"));
                        }
                    }                    
                }
            }
        }

        /// <summary>
        /// Sets up formula loading for a sheet being added. Index 0 loads the sheet's own formulas;
        /// any other index shares an engine with the other sheets and, with coreUpdate, reloads
        /// every sheet.
        /// </summary>
        internal void LoadSheetFormulas(int index, SheetView sheetView, bool coreUpdate)
        {
            // Sheets backed by a worksheet data model are skipped entirely.
            if (sheetView.GetWorksheetDataModel() != null) return;

            // Parsing-suspended models are left unloaded; a model that is not a
            // DefaultSheetDataModel loads anyway.
            if (index == 0)
            {
                DefaultSheetDataModel sheetModel = null;
                sheetModel = sheetView.DataModel as DefaultSheetDataModel;
                if (sheetModel == null || !sheetModel.ParsingSuspended)
                {
                    sheetView.LoadFormulas(false);
                    if (coreUpdate)
                        sheetView.RefreshDataModel();
                }
            }
            else
            {
                // Share calculation engine.
                if (_owner.EnableCrossSheetReference)
                {
                    // The candidate ends up as the last DefaultSheetDataModel among the other
                    // sheets, unless a sheet with an IGroupSupport model comes first, whose target
                    // is taken and the scan stops. The flag turns false as soon as a visited
                    // candidate is not a WorksheetDataModel, including a null candidate.
                    DefaultSheetDataModel dataModelToShare = null;
                    bool referAllWorkSheetDataModel = true;
                    foreach (SheetView sheet in this)
                    {
                        if (sheet != sheetView)
                        {
                            if (sheet.DataModel is DefaultSheetDataModel)
                                dataModelToShare = (DefaultSheetDataModel)sheet.DataModel;
                            else if (sheet.DataModel is IGroupSupport)
                            {
                                 dataModelToShare = ((IGroupSupport)sheet.DataModel).TargetModel as DefaultSheetDataModel;
                                 break;
                            }

                            if (!(dataModelToShare is WorksheetDataModel))
                                referAllWorkSheetDataModel = false;
                        }
                    }

                    // Example: other sheets hold only WorksheetDataModel instances, so the flag
                    // stays true and nothing is shared; one plain DefaultSheetDataModel clears the
                    // flag and the new model shares with the candidate.
                    if (!referAllWorkSheetDataModel)
                    {
                        if (dataModelToShare != null && (sheetView.DataModel is DefaultSheetDataModel))
                            ((DefaultSheetDataModel)sheetView.DataModel).ShareCalculations(dataModelToShare);
                        else if ((dataModelToShare != null) && (sheetView.DataModel is IGroupSupport))
                        {
                            DefaultSheetDataModel model = ((IGroupSupport)sheetView.DataModel).TargetModel as DefaultSheetDataModel;
                            if (model != null)
                                model.ShareCalculations(dataModelToShare);
                        }
                    }
                }

                // Load formulas to all sheets
                if (coreUpdate && _owner.EnableCrossSheetReference)
                {
                    // Every other non-worksheet sheet whose parsing is not suspended reloads its
                    // formulas with true and refreshes; the new sheet then loads with false, so
                    // cross-sheet references resolve in both directions.
                    foreach (SheetView sheet in this)
                    {
                        if (sheet != sheetView && sheet.GetWorksheetDataModel() == null)
                        {
                            DefaultSheetDataModel sheetModel = sheet.DataModel as DefaultSheetDataModel;
                            if (sheetModel == null || !sheetModel.ParsingSuspended)
                            {
                                sheet.LoadFormulas(true);
                                sheet.RefreshDataModel(); // For the sheet already in the SheetCollection
                            }
                        }
                    }
                    DefaultSheetDataModel dataModel = sheetView.DataModel as DefaultSheetDataModel;
                    if (dataModel == null || !dataModel.ParsingSuspended)
                    {
                        sheetView.LoadFormulas(false);
                        sheetView.RefreshDataModel(); // For the sheet just add to the sheet collection
                    }
                }
            }
        }

        /// <summary>
        /// Fills empty names, then throws on the first repeated name. The comparison is exact, so
        /// "Sheet1" and "sheet1" both pass here although Find treats them as the same.
        /// </summary>
        internal void ValidateSheetNames()
        {
            System.Collections.ArrayList list = new System.Collections.ArrayList();
            foreach (SheetView sheet in this)
            {
                if (sheet.SheetName == null || sheet.SheetName.Length == 0)
                    sheet.SheetName = GenerateSheetName(Count, ((Worksheet)sheet.Worksheet).Name);
                // ArrayList.Contains compares the names with Equals, so only exact repeats count.
                if (list.Contains(sheet.SheetName))
                {
                    throw new Exception(SpreadResources.Strings.GetString("RalraNo.DuplicatedSheetName"));
                }
                list.Add(sheet.SheetName);
            }
        }

        /// <summary>
        /// Handler attached to each listed sheet's NameChanging; it rejects a null or empty new
        /// name when an owner exists and, outside initialization, a name already used by another
        /// sheet.
        /// </summary>
        private void OnNameChanging(object sender, PropertyChangingEventArgs e)
        {
            SheetView sheetView = sender as SheetView;

            if (sender == null)
                return;

            // The blank-name check runs even during initialization; only the duplicate check below
            // is skipped then.
            if (Owner != null)
            {
                if (e.NewValue == null || e.NewValue.ToString() == string.Empty)
                {
                    throw new Exception(SpreadResources.Strings.GetString("RalraNo.NullOrBlankSheetName"));
                }
            }

            // Both initialization states skip the duplicate scan.
            if (Owner.IsInitialized2 || Owner.IsInitializing)
                return;
            foreach (SheetView sheet in this)
            {
                if (sheet != sheetView)
                {
                    // Exact, case-sensitive comparison; renaming to "SHEET1" while "Sheet1" exists
                    // passes this check.
                    if (sheet.SheetName == e.NewValue.ToString())
                    {                   
                            throw new Exception(SpreadResources.Strings.GetString("RalraNo.DuplicatedSheetName"));                               
                    }
                }
            }
        }

        /// <summary>
        /// Rebinds a chart to the spread and reports whether anything changed: sheet cell ranges
        /// located, series data sources initialized, or label text fields attached or cleared of a
        /// reference error. A chart with no model gives false.
        /// </summary>
        internal static bool BindSpreadChart(SpreadChart spreadChart, RalraNo spread)
        {
            if (spreadChart.Model == null)
                return false;
            SpreadChartExtension spreadChartExtension = SpreadChartExtension.Instance;

            bool sheetViewUpdated = SpreadChartExtension.Instance.FindSheetViewForSheetCellRanges(spreadChart.Model, spread, false);
            // find spreadview for series using SheetCellRange
            foreach (FarPoint.Win.Chart.Series series in spreadChart.SeriesContainsData)
            {
                // Only series whose data source says it needs it are initialized, and only those
                // mark the chart as updated.
                SeriesDataSource seriesDataSource = spreadChartExtension.CreateSeriesDataSource(series, spreadChart);
                if (seriesDataSource != null)
                {
                    if (seriesDataSource.ShouldInitDataSource())
                    {
                        seriesDataSource.InitDataSource();
                        sheetViewUpdated = true;
                    }
                }
            }
            // find spreadview for series text using CellName
            foreach (FarPoint.Win.Chart.LabelArea labelArea in spreadChart.Model.LabelAreas)
            {
                // A label field with no spread is attached to this one; one with a reference error
                // is reset and reloaded.
                if (labelArea.TextDataSource is SeriesDataField)
                {
                    SeriesDataField seriesDataField = (SeriesDataField)labelArea.TextDataSource;
                    if (seriesDataField.Spread == null)
                    {
                        seriesDataField.Spread = spread;
                        sheetViewUpdated = true;
                    }
                    else if (seriesDataField.ReferenceError)
                    {
                        seriesDataField.ReferenceError = false;
                        seriesDataField.SetChartDataField();
                        sheetViewUpdated = true;
                    }
                }
            }
            // True if any step above changed the binding; callers use it to decide whether to
            // notify chart data changed.
            return sheetViewUpdated;
        }

        /// <summary>
        /// Binds each chart of a sheet joining the list. A chart with no sheet is given this one
        /// and its ranges located; others are rebound and notified if changed. Without the enhanced
        /// shape engine, a chart with no shape of its name in the drawing container gets one.
        /// </summary>
        private void LoadFormulasToBackTableColumns(SheetView sheetView, RalraNo spread)
        {
            if (sheetView.Charts.Count > 0)
            {
                bool bChartDataChanged;
                foreach (SpreadChart spreadChart in sheetView.Charts)
                {
                    bChartDataChanged = false;
                    // Chart object which is newly added does not have SheetView. SheetView can be inferred by looking at SheetCellRange.
                    if (spreadChart.SheetView == null)
                    {
                        // Newly assigned charts do not set the change flag, so they get no
                        // data-changed notification here.
                        spreadChart.SheetView = sheetView;
                        // A spread chart should have only one sheet to refer sheet cell range.
                        // And it does not monitor sheet cell range change.
                        SpreadChartExtension.Instance.FindSheetViewForSheetCellRanges(spreadChart, spread);
                    }
                    else
                    {
                        bChartDataChanged |= BindSpreadChart(spreadChart, Owner);
                    }

                    // Shapes are looked up by chart name, so a chart whose name already has a
                    // shape is not added again.
                    if (!spread.Features.EnhancedShapeEngine && sheetView.DrawingContainer.GetShape(spreadChart.Name) == null)
                    {
                        sheetView.DrawingContainer.AddShape(spreadChart);
                    }

                    if (bChartDataChanged)
                        spreadChart.NotifyChartDataChanged();
                }
            }
        }

        /// <summary>
        /// Each item goes through Add, so non-SheetView items and sheets already listed are
        /// skipped; if one Add throws, the items before it stay added.
        /// </summary>
        public void AddRange(System.Collections.ICollection c)
        {
            foreach (object obj in c)
            {
                this.Add(obj);
            }
        }

        /// <summary>
        /// Same as the collection overload, using the typed array.
        /// </summary>
        public void AddRange(SheetView[] sheets)
        {
            foreach (SheetView sheet in sheets)
            {
                this.Add(sheet);
            }
        }

        /// <summary>
        /// Removes every sheet with events; calls from the design assembly under a protected
        /// structure are wrapped in BeginDesignerAdd and EndDesignerAdd like IList.Add.
        /// </summary>
        public void Clear()
        {
            // Without protection, and for any other caller, the call falls through to
            // ClearSheets(true).
            if (_owner.IsProtectedStructure)
            {
                //  In design time and if the protection feature is on, sheets can be added by the user but not by the designer.
                //  This case handles such situation

                // By setting a flag, this routine will be able to bypass the protection.
                Assembly callingAssembly = Assembly.GetCallingAssembly();
                if (callingAssembly.FullName.Contains("FarPoint.Win.Spread.Design"))
                {
                    try
                    {
                        BeginDesignerAdd();
                        ClearSheets(true);
                        return;
                    }
                    catch (Exception e)
                    {
                        throw e;
                    }
                    finally
                    {
                        EndDesignerAdd();
                    }
                }

            }

            ClearSheets(true);
        }

        /// <summary>
        /// With clearInnerListOnly only the list is emptied and one Refresh Changed event raised;
        /// otherwise each sheet is removed one by one, with full teardown when bRaiseEvents is true
        /// and detach-only removal when false.
        /// </summary>
        internal void ClearSheets(bool bRaiseEvents)
        {
            if (this.clearInnerListOnly)
            {
                InnerList.Clear();
                OnCollectionChanged(CollectionChangeAction.Refresh, this);
                return;
            }

            // An empty list makes this a no-op with no events.
            int sheetCount = this.Count;
            if (sheetCount > 0)
            {
                SheetView[] sheets = new SheetView[sheetCount];
                this.CopyTo(sheets, 0);
                // The snapshot is walked from last to first, so index i still names the right
                // sheet for RemoveSheetAtInternal as the list shrinks from the end.
                for (int i = this.Count - 1; i >= 0; i--) // iterate backward for performance
                {
                    SheetView sheet = sheets[i];

                    // Remove controls on the sheet before we cleanup the view manager'
                    sheet.ClearControls();

                    if (bRaiseEvents)
                    {
                        Remove(sheet);
                    }
                    else
                    {
                        // Uses the position, so no lookup by reference is needed on this path.
                        RemoveSheetAtInternal(i);
                    }
                }
            }
        }

        /// <summary>
        /// Copies the current sheet references; the array must have room from arrayIndex on.
        /// </summary>
        public void CopyTo(System.Array array, int arrayIndex)
        {
            InnerList.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Reading returns the list size; setting it creates sheets at the end or deletes sheets
        /// from the end until the list has that many, and a value equal to the current size does
        /// nothing.
        /// </summary>
        public int Count
        {
            get { return InnerList.Count; }
            // Example: from 2 sheets to 5, three sheets are created at indices 2, 3 and 4; from 5
            // to 2, the sheets at indices 2, 3 and 4 are deleted.
            set
            {
                if (InnerList.Count < value)
                {
                    SheetView sheet;
                    SheetView dataModel = null;
                    // The first sheet with a DefaultSheetDataModel becomes the engine anchor; if
                    // none exists, the first created sheet takes that role.
                    foreach (SheetView sheetTemp in this)
                    {
                        if (sheetTemp.DataModel is DefaultSheetDataModel)
                        {
                            dataModel = sheetTemp;
                            break;
                        }
                    }
                    int count_1 = value - InnerList.Count;
                    int Count_0 = InnerList.Count;                 
                    for (int i = 0; i < count_1; i++)
                    {
                        // New sheets are made by the owner with its named styles and get generated
                        // names before being listed.
                        sheet = _owner.CreateSheetView(_owner.NamedStyles);
                        sheet.SheetName = GenerateSheetName(Count_0, ((Worksheet)sheet.Worksheet).Name);
                        if (!sheet.SpreadViews.Contains((SpreadView)_spreadView))
                        {
                            sheet.SpreadViews.Add((SpreadView)_spreadView);
                        }
                        
                        sheet = RegisterSheetComponent(sheet, Count_0);
                        
                        // Without the Style legacy behavior, the row auto size is adjusted for
                        // grid line and border.
                        if ((_owner.LegacyBehaviors & LegacyBehaviors.Style) == 0)
                        {
                            int size = sheet.Worksheet.SpreadLayout.RowAxis.AutoSize;
                            sheet.Worksheet.AdjustSizeWithGridLineAndBorder(ref size);
                            sheet.Worksheet.SpreadLayout.RowAxis.AutoSize = size;
                        }

                        // Count is read before InnerList.Add, so this is true only for the first
                        // sheet created into an empty collection.
                        bool addToSpreadView = Count == 0;
                        sheet.NotesContainer.m_bi(_spreadView.Owner, true, addToSpreadView);
                        sheet.DrawingContainer.m_bi(_spreadView.Owner, true, addToSpreadView);

                        if (sheet.validationNote != null)
                            sheet.validationNote.m_bi(_spreadView.Owner, true, addToSpreadView);

                        if (_owner.Skin != null && _owner.Skin != DefaultSpreadSkins.Default)
                        {
                            _owner.Skin.Apply(sheet);

                            if (sheet.ActiveSkin != DefaultSkins.Default)
                                sheet.ActiveSkin.Apply(sheet);
                        }

                        // Changing comes before the sheet is listed and Changed after it is
                        // subscribed, given its control owner and engine sharing.
                        OnCollectionChanging(CollectionChangeAction.Add, sheet);

                        InnerList.Add(sheet);

                        sheet.NameChanging += new PropertyChangingEventHandler(OnNameChanging);

                        if (sheet.ControlContainer != null)
                            sheet.ControlContainer.Owner = _spreadView.Owner;

                        // Share dataModel
                        if (dataModel == null)
                            dataModel = sheet;
                        else
                        {
                            // Later sheets share the anchor's engine only with cross-sheet
                            // references on and both models being DefaultSheetDataModel.
                            if (_owner.EnableCrossSheetReference && dataModel != sheet && dataModel.DataModel is DefaultSheetDataModel && sheet.DataModel is DefaultSheetDataModel)
                                ((DefaultSheetDataModel)sheet.DataModel).ShareCalculations(((DefaultSheetDataModel)dataModel.DataModel));
                        }
                        OnCollectionChanged(CollectionChangeAction.Add, sheet);
                        Count_0++;
                        // Legacy behaviors are applied after Changed is raised for each new sheet.
                        sheet.ApplyLegacyBehaviors(this._owner.LegacyBehaviors, true);
                    }
                    // Only when exactly one sheet was added does the anchor refresh its owning
                    // views; at least one loop pass has run here, so the anchor is set.
                    if (count_1 == 1)
                        dataModel.RefreshOwningViews();
                    return;
                }
                // Removal path: the sheets beyond the new size are copied out first so they can be
                // torn down after the list shrinks.
                if (InnerList.Count > value)
                {
                    int count = InnerList.Count - value;
                    SheetView[] sheets = new SheetView[count];
                    InnerList.CopyTo(value, sheets, 0, count);

                    // The active index is clamped before any removal; example: 5 sheets, active 4,
                    // new size 2 gives active 1; new size 0 gives 0.
                    if (_spreadView.ActiveSheetIndex >= value)
                        _spreadView.ActiveSheetIndex = Math.Max(0, value - 1);

                    for (int i = 0; i < count; i++)
                    {
                        if (_spreadView.ActiveSheetIndex == i)
                        {
                            if (_spreadView.EditingControl != null)
                                _spreadView.StopCellEditing();

                            if (_spreadView.FilterBarEditingControl != null)
                                _spreadView.StopFilterBarEditing();
                        }

                        // Each removed sheet gets Changing, designer destruction, view detach,
                        // calculation unsharing, handler removal and worksheet deletion with
                        // DeleteSheet(false), in that order.
                        OnCollectionChanging(CollectionChangeAction.Remove, sheets[i]);
                        DestroySheetComponent(sheets[i], false);
                        sheets[i].SpreadViews.Remove(_spreadView);
                        SheetView s = sheets[i] as SheetView;

                        if (s !=null && s.DataModel is DefaultSheetDataModel)
                            ((DefaultSheetDataModel)s.DataModel).UnshareCalculations();

                        if (s != null)
                        {
                            s.NameChanging -= new PropertyChangingEventHandler(OnNameChanging);
                            s.Worksheet.DeleteSheet(false);
                        }
                    }
                    // All trailing sheets leave the list in one range removal, then Changed is
                    // raised for each in order.
                    InnerList.RemoveRange(value, count);
                    for (int i = 0; i < count; i++)
                    {
                        OnCollectionChanged(CollectionChangeAction.Remove, sheets[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Typed indexer; both accessors reject an index outside 0 to Count - 1 with a plain
        /// Exception rather than IndexOutOfRangeException.
        /// </summary>
        public SheetView this[int index]
        {
            // Replaces by removing the old sheet and inserting the new one at its index, then
            // restores the active sheet index and tab selection and rebinds chart series and
            // sparklines on every sheet. Assigning the same instance does nothing; null raises
            // ArgumentNullException.
            set
            {
                if (value == null)
                    throw new System.ArgumentNullException("value");

                if (index < 0 || InnerList.Count <= index)
                    throw new Exception(String.Format(SpreadResources.Strings.GetString("RalraNo.InvalidIndex3"), index, InnerList.Count));

                SheetView sheet = InnerList[index] as SheetView;
                if (sheet == value)
                    return;

                // The incoming sheet takes the owner's named styles if it has none, and a
                // generated name if it has none.
                if (value.NamedStyles == null || value.NamedStyles.Count == 0)
                {
                    if (_owner != null)
                        value.NamedStyles = _owner.NamedStyles;
                }
                if (value.SheetName == null || value.SheetName.Length == 0)
                    value.SheetName = GenerateSheetName(index, ((Worksheet)value.Worksheet).Name);

                // Active index, position and tab selection are captured before Remove changes
                // them.
                int activeSheetIndex = _owner != null ? _owner.ActiveSheetIndex : -1;
                int i = IndexOf(sheet);
                bool tabSelected = (sheet.Worksheet as Worksheet).View.TabSelected;
                
                DefaultSheetDataModel dataModel = sheet.DataModel as DefaultSheetDataModel;
                // When the new sheet has the same name and other sheets exist, the old model's
                // NotRecalculateDependentFormulas is set for the removal and cleared right after
                // it; example: replacing "Sheet2" with another "Sheet2".
                if (sheet.SheetName == value.SheetName && Count > 1 )
                {
                    if (dataModel == null && sheet.DataModel is IGroupSupport)
                        dataModel = (DefaultSheetDataModel)((IGroupSupport)sheet.DataModel).TargetModel;

                    if (dataModel != null)
                        dataModel.NotRecalculateDependentFormulas = true;
                }

                // Full removal with events, so the old worksheet is deleted from the workbook
                // before Insert adds the new one.
                Remove(sheet);

                if (dataModel != null)
                    dataModel.NotRecalculateDependentFormulas = false;

                // Insert passes resetLoadedValues false, so skins are not reapplied to the new
                // sheet.
                Insert(i, value);
                if (_owner != null)
                {
                    _owner.ActiveSheetIndex = activeSheetIndex;

                    // Every chart series data source on every sheet is rebuilt and initialized,
                    // since series may have referred to the replaced sheet.
                    SpreadChartExtension spreadChartExtension = SpreadChartExtension.Instance;
                    // find spreadview for series using SheetCellRange
                    foreach (SheetView sheetView in _owner.Sheets)
                    {
                        foreach (SpreadChart spreadChart in sheetView.Charts)
                        {
                            foreach (FarPoint.Win.Chart.Series series in spreadChart.SeriesContainsData)
                            {
                                SeriesDataSource seriesDataSource = spreadChartExtension.CreateSeriesDataSource(series, spreadChart);
                                if (seriesDataSource != null)
                                    seriesDataSource.InitDataSource();
                            }
                        }
                        // isCellBusy is forced true during the sparkline and selection reload and
                        // restored in finally to its earlier value, even if a reload throws.
                        bool b = sheetView.isCellBusy;
                        sheetView.isCellBusy = true;
                        try
                        {
                            sheetView.ReloadSparklineFormulas();
                            sheetView.RefreshSelectionHandler();
                        }
                        finally
                        {
                            sheetView.isCellBusy = b;
                        }
                    }
                }
                ((Worksheet)value.Worksheet).View.TabSelected = tabSelected;
            }
            // Returns the stored reference; no copy is made.
            get
            {
                if (index < 0 || InnerList.Count <= index)
                    throw new Exception(String.Format(SpreadResources.Strings.GetString("RalraNo.InvalidIndex3"), index, InnerList.Count));
                return (SheetView)InnerList[index];
            }
        }

        /// <summary>
        /// Name-keyed indexer using exact, case-sensitive matching, unlike Find; an unknown name
        /// throws in both accessors.
        /// </summary>
        public SheetView this[string index]
        {
            set
            {
                int nSheetCount = Count;
                bool sheetFound = false;
                if (value == null)
                    throw new System.ArgumentNullException("value");
              
                // Only the first sheet with that name is replaced, through the int indexer and its
                // full replace steps.
                for (int i = 0; i < nSheetCount; i++)
                {
                    if (((SheetView)InnerList[i]).SheetName.Equals(index))
                    {
                        sheetFound = true;
                        this[i] = value;
                        break;
                    }
                }
                if (!sheetFound)
                    throw new Exception(String.Format(SpreadResources.Strings.GetString("RalraNo.SheetNameNotFoundInSheetCollection"), index));
            }
            // Returns the first exact match; use Find for a case-insensitive lookup that returns
            // null instead of throwing.
            get
            {
                int nSheetCount = Count;
                for (int i = 0; i < nSheetCount; i++)
                {
                    if (((SheetView)InnerList[i]).SheetName.Equals(index))
                        return (SheetView)InnerList[i];
                }

                throw new Exception(String.Format(SpreadResources.Strings.GetString("RalraNo.SheetNameNotFoundInSheetCollection"), index));
            }
        }

        /// <summary>
        /// Raised before a sheet is added or removed, with the action and the sheet as the element.
        /// </summary>
        public event System.ComponentModel.CollectionChangeEventHandler Changing
        {
            add
            {
                _onChanging += value;
            }
            remove
            {
                _onChanging -= value;
            }
        }

        /// <summary>
        /// Handlers run synchronously on the caller's thread, and an exception from a handler goes
        /// to the caller.
        /// </summary>
        private void OnCollectionChanging(CollectionChangeAction action, object element)
        {
            if (_onChanging != null)
            {
                _onChanging(this, new CollectionChangeEventArgs(action, element));
            }
        }

        /// <summary>
        /// Raised after a sheet is added or removed, or with Refresh after a clear or reorder.
        /// Unlike Changing, its accessors are synchronized on the instance.
        /// </summary>
        public event CollectionChangeEventHandler Changed
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                _onChanged += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                _onChanged -= value;
            }
        }

        private void OnCollectionChanged(CollectionChangeAction action, object element)
        {
            if (_onChanged != null)
            {
                RalraNo owner = Owner;
                // Changed is skipped while the owner is in its IsInitialized2 state or has touch
                // focus; with no owner it is always raised.
                if (owner == null || !owner.IsInitialized2 && !owner.hasTouchFocus)
                    _onChanged(this, new CollectionChangeEventArgs(action, element));
            }
        }

        /// <summary>
        /// Picks the lowest number n such that "Sheet" + n is not in the list (ignoring case), not
        /// in m_skippedNumbers, and not an existing workbook sheet unless it equals
        /// targetWorksheetName.
        /// </summary>
        internal string GenerateSheetName(int count, string targetWorksheetName = "")   // NOTE: Call this BEFORE adding the sheet to the collection.
        {
            // The count argument is reset, so the search always starts at Sheet1 whatever index is
            // passed.
            count = 0;
            string sheetName;
            do
            {
                // Example: list has Sheet1 and Sheet3, m_skippedNumbers holds 2: Sheet1 taken, 2
                // skipped, Sheet3 taken, so Sheet4 is returned and _lastSheetID becomes 4.
                sheetName = defaultSheetName + (count + 1).ToString();
                count++;

            } while (Find(sheetName) != null || m_skippedNumbers.Contains(count) || (!sheetName.Equals(targetWorksheetName) && _owner.Workbook[sheetName] != null));

            // After the loop count equals the number in the returned name, which
            // RegisterSheetComponent can mark as skipped.
            _lastSheetID = count;
            return sheetName;
        }

        /// <summary>
        /// Same numbering as GenerateSheetName, but the workbook is not consulted, oldBaseSheetName
        /// is passed over by exact match, and _lastSheetID is left unchanged.
        /// </summary>
        internal string GenerateUniqueSheetName(string oldBaseSheetName)
        {
            int count = 0;
            string sheetName;
            // create a new sheet name based on old sheetName, so that it will refer the last sheet.
            do
            {
                // Example: old name Sheet1 and Sheet2 already listed gives Sheet3.
                sheetName = defaultSheetName + (count + 1).ToString();
                count++;
            } while (sheetName.Equals(oldBaseSheetName) || (Find(sheetName) != null || m_skippedNumbers.Contains(count)));
            return sheetName;
        }

        /// <summary>
        /// Case-insensitive ordinal lookup returning the first match, or null when no sheet has
        /// that name.
        /// </summary>
        public SheetView Find(string name)
        {
            int numSheets = Count;
            for (int i = 0; i < numSheets; i++)
            {
                if (((SheetView)InnerList[i]).SheetName.Equals(name, System.StringComparison.OrdinalIgnoreCase))
                    return (SheetView)InnerList[i];
            }
            return null;
        }

        //******************************************
        // START OF: design-time stuff
        //******************************************

        private bool IsSheetNameValid(System.ComponentModel.IComponent[] components, INameCreationService nameCreationService, string sheetName)
        {
            // A name is valid when the name creation service, if present, accepts it and no
            // container component's site name equals it exactly.
            if (nameCreationService != null && !nameCreationService.IsValidName(sheetName))
                return false;

            if (components != null && components.Length != 0)
            {
                for (int i = 0; i < components.Length; i++)
                {
                    if (sheetName.Equals(components[i].Site.Name))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Outside design mode, or with no site container or with touch focus, the sheet is
        /// returned untouched. Otherwise a component name is chosen and the sheet is added to the
        /// site container if it is not already there.
        /// </summary>
        internal SheetView RegisterSheetComponent(SheetView sheet, int index)
        {
            if (_owner.Site == null || _owner.Site.Container == null || !_owner.Site.DesignMode || _owner.hasTouchFocus)
                return sheet;

            // The service may be null; then only the clash checks against component and sheet
            // names apply.
            INameCreationService nameCreationService = (INameCreationService)_owner.Site.GetService(typeof(INameCreationService));
            System.ComponentModel.IComponent[] components = new System.ComponentModel.IComponent[_owner.Site.Container.Components.Count];
            _owner.Site.Container.Components.CopyTo(components, 0);
            string name = "";
            List<string> controlName = new List<string>() ;
            // Names already given to listed sheets; a candidate in this list is treated as taken.
            if (Count > 0)
            {
                foreach (SheetView sheetView in this)
                {
                    if (!String.IsNullOrEmpty(sheetView.cultureName))
                    {
                        controlName.Add(sheetView.cultureName);
                    }
                }
            }
            // A sheet that already carries a name tries to keep it: if another component holds it,
            // a leftover SheetView of this owner or of no owner under that name is destroyed and
            // the name reused.
            if (!String.IsNullOrEmpty(sheet.cultureName))
            {
                if (!((IList)components).Contains(sheet) && !IsSheetNameValid(components, nameCreationService, sheet.cultureName))
                {
                    // a new instance of the sheetviewwrapper control was created by way of accouplement edits (the sheetview was added to the spread before the designer was done initializing)
                    foreach (IComponent c in _owner.Site.Container.Components)
                    {
                        if (c is SheetView)
                        {
                            SheetView sheetViewF = c as SheetView;
                            if (sheetViewF.RalraNo == null || sheetViewF.RalraNo == Owner)
                            {
                                if (sheet.cultureName.Equals(sheetViewF.Site.Name))
                                {
                                    this.DestroySheetComponent(sheetViewF, true);
                                    name = sheet.cultureName;
                                    break;
                                }
                            }
                        }
                    }
                }
                else if (IsSheetNameValid(components, nameCreationService, sheet.cultureName))
                    name = sheet.cultureName;
            }
            // Fallback name is the owner's site name, an underscore and the sheet name, for
            // example spread1_Sheet1; if that is invalid or taken, a generated sheet name is used
            // instead.
            if (string.IsNullOrEmpty(name))
            {
                name = _owner.Site.Name + "_" + sheet.SheetName;
                if ((nameCreationService != null && !nameCreationService.IsValidName(name)) || controlName.Contains(name))
                {
                    name = _owner.Site.Name + "_" + GenerateSheetName(index, "");
                }
                // make sure name is valid
                if (nameCreationService != null)
                {
                    // Each rejected candidate marks its number skipped so the next
                    // GenerateSheetName call returns a different name; the list is emptied once a
                    // valid name is found.
                    while (!nameCreationService.IsValidName(name) || controlName.Contains(name))
                    {
                        m_skippedNumbers.Add(_lastSheetID);
                        name = _owner.Site.Name + "_" + GenerateSheetName(index, "");
                    }
                    if (nameCreationService.IsValidName(name))
                        m_skippedNumbers.Clear();
                }
            }

            // add sheetview to _owner if not already added
            if (!((IList)components).Contains(sheet))
            {
                // The chosen name is stored on the sheet before the sheet is added to the site
                // container under it; the isPrinting flag is cleared after such an add.
                try
                {
                    sheet.cultureName = name;
                    if (sheet.isPrinting)
                    {
                        _owner.Site.Container.Add(sheet, name);
                        sheet.isPrinting = false;
                    }
                    else
                    {
                        _owner.Site.Container.Add(sheet, sheet.cultureName);
                    }
                }
                catch (Exception) { throw; }
            }
            else
            {
                // For a sheet already registered with isPrinting set, the site is renamed only
                // while the designer's UndoEngine reports an undo in progress; the engine is found
                // by reflection.
                if (sheet.isPrinting)
                {
                    // fix for undo rename of sheet
                    Type undoEngineType = Type.GetType("System.ComponentModel.Design.UndoEngine, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a");
                    // Stays false when the UndoEngine type, service or property cannot be found,
                    // so no rename happens then.
                    bool undoInProgress = false;
                    if (undoEngineType != null)
                    {
                        object undoEngine = _owner.Site.GetService(undoEngineType);
                        if (undoEngine != null)
                        {
                            PropertyInfo undoInProg = undoEngineType.GetProperty("UndoInProgress");
                            if (undoInProg != null)
                                undoInProgress = (bool)undoInProg.GetValue(undoEngine, null);
                        }
                    }
                    if (undoInProgress)
                        sheet.Site.Name = name;

                    sheet.isPrinting = false;
                }
            }
            return sheet;
        }

        /// <summary>
        /// Removes the sheet from the designer; inherited sheets and sheets with no designer host
        /// are left alone.
        /// </summary>
        internal void DestroySheetComponent(SheetView sheet, bool undo = false)
        {
            if (MessageHelper.IsInherited(sheet))
                return;
            IDesignerHost host = sheet.GetDesignerHost();
            if (host != null)
            {
                // Inside a transaction the component is kept unless undo is requested; during the
                // reset transaction for this owner's site it is kept in all cases.
                bool isReset = host != null && host.InTransaction && host.TransactionDescription == "Reset_" + Owner.Site.Name;
                if ((host.InTransaction && !undo) || isReset)
                    return;
                // The site name is saved before destruction so RegisterSheetComponent can reuse it
                // if the sheet is registered again.
                sheet.cultureName = sheet.Site.Name;

                // A NullReferenceException from DestroyComponent is swallowed; any other exception
                // reaches the caller.
                try
                {
                    host.DestroyComponent(sheet);
                }
                catch (NullReferenceException) { }
            }
        }

        /// <summary>
        /// Only the sheet's worksheet is moved here; the order of this list is changed by
        /// ReorderSheets. An invalid from index raises ArgumentOutOfRangeException from the inner
        /// list.
        /// </summary>
        public void Move(int from, int to)
        {
            SheetView sheet = this.InnerList[from] as SheetView;
            ((GrapeCity.Spreadsheet.ISheet)sheet.Worksheet).Move(to);
        }

        /// <summary>
        /// Moves one sheet and its tab, shifting those in between; equal or out-of-range indices do
        /// nothing and raise no event.
        /// </summary>
        internal void ReorderSheets(int from, int to)
        {
            int nSheetCount = InnerList.Count;
            if (from != to && 0 <= from && from < nSheetCount && 0 <= to && to < nSheetCount)
            {
                SheetView sheetView = InnerList[from] as SheetView;
                Owner.TabStrip.SyncSheetTabs();
                SheetTab tab = Owner.TabStrip[from];

                // Example: [A, B, C, D] from 1 to 3: B is held, C and D shift to 1 and 2, B lands
                // at 3, giving [A, C, D, B]; tabs shift the same way.
                if (from < to)
                {
                    for (int i = from; i < to; i++)
                    {
                        this.InnerList[i] = this.InnerList[i + 1];
                        Owner.TabStrip.SetSheetTab(Owner.TabStrip[i + 1], i);
                    }
                }
                else
                {
                    for (int i = from; i > to; i--)
                    {
                        this.InnerList[i] = this.InnerList[i - 1];
                        Owner.TabStrip.SetSheetTab(Owner.TabStrip[i - 1], i);
                    }
                }
                this.InnerList[to] = sheetView;
                Owner.TabStrip.SetSheetTab(tab, to);
                // One Refresh event with a null element is raised for the whole reorder.
                OnCollectionChanged(CollectionChangeAction.Refresh, null);
            }
        }

        /// <summary>
        /// Public access to clearInnerListOnly, hidden from the designer and editor.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ClearInnerListOnly
        {
            get { return this.clearInnerListOnly; }
            set { this.clearInnerListOnly = value; }
        }

        /// <summary>
        /// Must be paired with EndDesignerAdd; the callers here do so in finally blocks.
        /// </summary>
        internal void BeginDesignerAdd()
        {
            isDesignerAdding = true;
        }

        internal void EndDesignerAdd()
        {
            isDesignerAdding = false;
        }
        #endregion

        #region IEnumerable<IComponent> Members
        /// <summary>
        /// Yields the live inner list, so changing the collection while enumerating raises
        /// InvalidOperationException from the ArrayList enumerator.
        /// </summary>
        IEnumerator<IComponent> IEnumerable<IComponent>.GetEnumerator()
        {
            foreach (SheetView sheetView in this.InnerList)
            {
                yield return sheetView;
            }
        }
        #endregion
    }
}
