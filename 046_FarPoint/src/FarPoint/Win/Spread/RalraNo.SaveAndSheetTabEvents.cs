using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

using System.Linq;

using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.UndoRedo;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.Design;
using FarPoint.Excel;
using FarPoint.Win.Touch;
using GrapeCity.Common;
using PCI = GrapeCity.Spreadsheet.PivotTables;
using SC = GrapeCity.Spreadsheet;
using SCCommands = GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Win;
namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Provides an Microsoft Windows spreadsheet control.
    /// </summary>
    public partial class RalraNo : Control, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2,
        ISerializePresentation, IInternalCommunication, ISupportInitialize, ISerializeSupport3, ISerializeStyles2, ISerializeDrawing,
        IWindowlessChildSupport, IHostChildControls, IManipulationEvents, ITouchEvents, ITouchStatusProvider, ISheetViewInitializer, ICustomTypeDescriptor
    {
        #region GcFile

        internal bool LoadExcelWorkbook(SpreadWorkbookImpl dest, int destindex, int srcindex, FarPoint.Excel.ExcelOpenFlags flags)
        {
            // A destindex of -1 makes dest the control's whole workbook and adds a view for every
            // sheet in it. Any other value imports one sheet of dest into the existing sheet at
            // destindex.
            if (destindex == -1)
            {
                this.Workbook = dest;
                dest.AttachSpread(this, this.spreadView);

                //named style
                this.NamedStyles = new NamedStyleCollection((SC.Win.SpreadWorkbook)dest);
                // Unhooks the handler from the previous style collection before it is replaced, so
                // the replaced collection no longer calls OnTableStylesChanged.
                TableStyleCollection tscOldStyles = TableStyleCollection;
                if (tscOldStyles != null)
                    tscOldStyles.CollectionChanged -= new TableStyleCollectionChangedEventHandler(OnTableStylesChanged);

                this.TableStyleCollection = new TableStyleCollection(dest);
                this.TableStyleCollection.CollectionChanged += new TableStyleCollectionChangedEventHandler(OnTableStylesChanged);
                

                for (int i = 0, count = ((SC.Workbook)this.Workbook).Sheets.Count; i < count; i++)
                {
                    SpreadWorksheet2 foundsheet = Workbook[i];
                    // Sheets without a view are not added to Sheets, so the Sheets indexes can
                    // differ from the workbook's sheet indexes.
                    if (null != foundsheet.SheetView)
                    {
                        this.Sheets.AddSheetCore(foundsheet.SheetView, true, true, true);
                            foundsheet.SheetView.ApplyOpenFlags(flags, this.legacyBehaviors);
                    }
                }

                PCI.IPivotCaches pivotCaches = this.AsWorkbook().PivotCaches;
                // Stays null when no pivot cache refreshes on open, so no refresh command is built
                // or sent to the undo manager.
                List<int> caches = null;
                for (int h = 0, hcount = pivotCaches.Count; h < hcount; h++)
                {
                    SC.PivotTables.IPivotCache cache = pivotCaches[h];
                    if (cache.RefreshOnFileOpen)
                    {
                        if (caches == null)
                            caches = new List<int>();

                        caches.Add(h);

                    }
                }

                if (caches != null)
                {
                    // The refresh runs as a command through UndoManager rather than directly on
                    // the caches.
                    SCCommands.Command cmd = SCCommands.PivotTables.PivotTableCommand.RefreshCaches(dest, caches);


                    UndoManager.Execute(cmd);
                }


            }
            else
            {
                // A srcindex of -1 takes the first sheet of the source workbook.
                if (srcindex == -1)
                    srcindex = 0;

                SpreadWorksheet2 src = dest[srcindex];

               
                SheetView spreadsheet = Sheets[destindex];


                // Reads this before the sheet is reinitialised, so the new sheet can be activated
                // again at the end if it replaced the active sheet.
                bool bactive = ActiveSheet == spreadsheet;

                SC.ISheets selSheets = ((SC.Workbook)this.workbook).SelectedSheets;

                
                // The selected sheets are saved by index because the sheet objects in the
                // selection can change while the sheet is rebuilt. The selection is restored by
                // these indexes after the defined names are parsed.
                int[] nSelectedIndex = new int[selSheets.Count];

                for (int index = 0; index < selSheets.Count; index++)
                    nSelectedIndex[index] = selSheets[index].Index;

             
                // Walks the source workbook from the last sheet down to mark every sheet except
                // the one being imported as detached, so only srcindex takes part in the copy that
                // follows.
                for (int h = ((SC.Workbook)dest).Sheets.Count - 1; h >= 0; h--)
                {
                    if (h != srcindex)
                    {
                        SpreadWorksheet2 extension = ((SC.Workbook)dest).Sheets[h] as SpreadWorksheet2;
                        extension.SetDetached(true);
                    }
                }

                // The imported sheet keeps the source sheet's name unless this workbook already
                // has a sheet with that name; in that case the name of the sheet being replaced is
                // kept.
                string stringOldName = src.Name;

                //set sheet unique name
                if (((SC.Workbook)Workbook).Sheets[stringOldName] != null)
                    stringOldName = spreadsheet.SheetName;


                SpreadWorksheet2 sheetCurrent = Workbook.CreateSheet(src.RowCount, src.ColumnCount, null, destindex, ((SC.ISheet)src).Type, -1, -1, -1);


                // The random name gives the source sheet and the new sheet the same placeholder
                // name while CopyTo runs. The loop repeats only while the candidate exists in both
                // collections, so a name found in just one of them is still accepted.
                string name = this.GenerateUniqueSheetName(((SC.Workbook)Workbook).Sheets, ((SC.Workbook)dest).Sheets);
                //set temp name
                src.Name = name;
                sheetCurrent.Name = name;


                //inter-exchange data
                src.SpreadWinCopyTo(sheetCurrent, out int[] sheetStyle, out int[] cellTableStyle, true);

                //reset name
                src.Name = stringOldName;

                if (((SC.Workbook)src.WorkbookImpl).TableStyles.Count > 0)
                {
                    global::GrapeCity.Spreadsheet.Win.SCStyleExtensions.CopyTableStylesTo((SC.Workbook)src.WorkbookImpl, Workbook, cellTableStyle);
                }

                PrintInfo print = src.SheetView.PrintInfo;
                // When the Excel page setup prints headings, both row and column headers are
                // turned on in the source view's PrintInfo.
                if (((SC.Worksheet)src).PageSetup.PrintHeadings)
                {
                    print.ShowColumnHeaders = print.ShowRowHeaders = true;
                }


                // InitializeSheet binds the existing SheetView at destindex to the new sheet, so
                // the SheetView object is kept and only its contents come from the import.
                spreadsheet.InitializeSheet(sheetCurrent, false, null, false, false);

                // The final name is set after InitializeSheet so that InitializeSheet runs while
                // the sheet still has the placeholder name.
                sheetCurrent.Name = stringOldName;

                sheetCurrent.SheetView.ApplyOpenFlags(flags, this.legacyBehaviors);
                SheetView srcsheet = sheetCurrent.SheetView;

                //drawing zoomfactor
                if (null != srcsheet.DrawingContainer)
                    srcsheet.DrawingContainer.ZoomFactor = srcsheet.ScaleDimensionX;

                //note zoomfactor
                if (null != srcsheet.NotesContainer)
                    srcsheet.NotesContainer.ZoomFactor = srcsheet.ScaleDimensionX;

                // Defined names are parsed again only after the sheet has its final name, so
                // references by sheet name resolve against it.
                Workbook.ParseDefinedNames(false);

                ((SC.Workbook)this.workbook).Select(true, Array.ConvertAll(nSelectedIndex, selIndex => ((SC.Workbook)this.workbook).Worksheets[selIndex]));

                if (bactive)
                    ((SC.Worksheet)sheetCurrent).Activate();
            }


            // Both import paths end by detaching and then reattaching every sheet view model of
            // the root workbook, so views pick up the new set of sheets.
            GetRootWorkbook().DetachSheetViewModels();

            GetRootWorkbook().AttachSheetViewModels();

            return true;
        }

        /// <summary>
        /// Builds an 8-character name from lowercase letters and digits, using a new Random
        /// instance on each call.
        /// </summary>
        private string GenerateUniqueSheetName(GrapeCity.Spreadsheet.ISheets sheets1, GrapeCity.Spreadsheet.ISheets sheets2)
        {
            System.Random _rand = new System.Random();
            string uniquename = string.Empty;
            do
            {
                string chars = "abcdefghijklmnopqrstuvwxyz0123456789";

                uniquename = new string(chars.Select(t => chars[_rand.Next(chars.Length)]).Take(8).ToArray());

            } while (sheets1[uniquename]!=null && sheets2[uniquename] != null);



            return uniquename;

        }

        /// <summary>
        /// Reads the Excel sheet names from the specified Excel file.
        /// </summary>
        /// <param name="fileName">Specifies the full name of the Excel file.</param>
        /// <returns>Returns a <see cref="String"/> array indicating a list of sheet names in the Excel file.</returns>
        /// <exception cref="ArgumentNullException">
        /// The file name parameter is null.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// The file name parameter is a zero-length string, contains only white space, or contains one or more invalid characters.
        /// The file name parameter references a device that is not a file system such as LPT1:.
        /// </exception>
        public static string[] GetExcelSheetNames(String fileName)
        {
            return GetExcelSheetNames(fileName, null);
        }

        /// <summary>
        /// Reads the Excel sheet names from the specified Excel file.
        /// </summary>
        /// <param name="fileName">Specifies the full name of the Excel file.</param>
        /// <param name="password">Specifies a password to be used in reading the Excel file.</param>
        /// <returns>Returns a <see cref="String"/> array indicating a list of sheet names in the Excel file.</returns>
        /// <exception cref="ArgumentNullException">
        /// The file name parameter is null.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// The file name parameter is a zero-length string, contains only white space, or contains one or more invalid characters.
        /// The file name parameter references a device that is not a file system such as LPT1:.
        /// </exception>
        public static string[] GetExcelSheetNames(String fileName, String password)
        {
            // These checks run before the file is opened. A null name throws ArgumentNullException
            // and an empty name throws ArgumentException, while names made only of whitespace are
            // passed on to the reader.
            if (fileName == null)
                throw new ArgumentNullException("fileName");
            if (fileName.Length == 0)
                throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("RalraNo.FileNameRequired"), "fileName");

            return ExcelFileOperations.GetSheetNamesFromFile(fileName, password);
        }

        
        /// <summary>
        /// Saves to the specified Excel file.
        /// </summary>
        /// <param name="fileName"> Specifies the full name of the file. </param>
        /// <returns></returns>
        public bool SaveExcel(String fileName)
        {
            return SaveExcel(fileName, (String)null);
        }

        /// <summary>
        /// Saves to the specified Excel file.
        /// </summary>
        /// <param name="fileName"> Specifies the full name of the file. </param>
        /// <param name="password"> Specifies the password to be used in crypting/uncrypting the Excel file. </param>
        /// <returns></returns>
        public bool SaveExcel(String fileName, String password)
        {
            // Unlike GetExcelSheetNames, an invalid name is first reported through the error
            // event. The method throws only when RaiseErrorWithDefaults returns false; otherwise
            // it returns false without saving.
            if (fileName == null)
            {
                ArgumentNullException argEx = new ArgumentNullException("fileName");
                if (!RaiseErrorWithDefaults(this.spreadView, false, default(FarPoint.Win.Spread.EditError), -1, -1, argEx.Message, argEx, false))
                    throw argEx;
                return false;
            }
            if (fileName.Length == 0)
            {
                ArgumentException argEx = new ArgumentException(SpreadResources.ResourceStrings2.GetString("RalraNo.FileNameRequired"), "fileName");
                if (!RaiseErrorWithDefaults(this.spreadView, false, default(FarPoint.Win.Spread.EditError), -1, -1, argEx.Message, argEx, false))
                    throw argEx;
                return false;
            }
            // The ExcelFileOperations helper is created on first use and reused by the later save
            // calls.
            if (this.cachedState == null) this.cachedState = new ExcelFileOperations(this);
            return SaveExcel(fileName, ExcelSaveFlags.NoFlagsSet, (ExcelWarningList)null, password);
        }

        /// <summary>
        /// Saves to the specified Excel file.
        /// </summary>
        /// <param name="fileName"> Specifies the full name of the file. </param>
        /// <param name="warningList"></param>
        /// <returns></returns>
        public bool SaveExcel(String fileName, ExcelWarningList warningList)
        {
            if (fileName == null)
            {
                ArgumentNullException argEx = new ArgumentNullException("fileName");
                if (!RaiseErrorWithDefaults(this.spreadView, false, default(FarPoint.Win.Spread.EditError), -1, -1, argEx.Message, argEx, false))
                    throw argEx;
                return false;
            }
            if (fileName.Length == 0)
            {
                ArgumentException argEx = new ArgumentException(SpreadResources.ResourceStrings2.GetString("RalraNo.FileNameRequired"), "fileName");
                if (!RaiseErrorWithDefaults(this.spreadView, false, default(FarPoint.Win.Spread.EditError), -1, -1, argEx.Message, argEx, false))
                    throw argEx;
                return false;
            }
            // This overload passes an empty string as the password, while SaveExcel(fileName,
            // password) may pass null.
            return SaveExcel(fileName, ExcelSaveFlags.NoFlagsSet, warningList, string.Empty);
        }

        /// <summary>
        /// Saves to the specified Excel file.
        /// </summary>
        /// <param name="fileName"> Specifies the full name of the file. </param>
        /// <param name="includeHeaders">True to include headers in the exported data</param>
        /// <returns></returns>
        public bool SaveExcel(String fileName, Model.IncludeHeaders includeHeaders)
        {
            if (fileName == null)
            {
                ArgumentNullException argEx = new ArgumentNullException("fileName");
                if (!RaiseErrorWithDefaults(this.spreadView, false, default(FarPoint.Win.Spread.EditError), -1, -1, argEx.Message, argEx, false))
                    throw argEx;
                return false;
            }
            if (fileName.Length == 0)
            {
                ArgumentException argEx = new ArgumentException(SpreadResources.ResourceStrings2.GetString("RalraNo.FileNameRequired"), "fileName");
                if (!RaiseErrorWithDefaults(this.spreadView, false, default(FarPoint.Win.Spread.EditError), -1, -1, argEx.Message, argEx, false))
                    throw argEx;
                return false;
            }
            return SaveExcel(fileName, includeHeaders, (ExcelWarningList)null);
        }
        
        /// <summary>
        /// Saves to the specified Excel file.
        /// </summary>
        /// <param name="fileName"> Specifies the full name of the file. </param>
        /// <param name="includeHeaders"> True to include headers in the exported data. </param>
        /// <returns></returns>        
        /// <param name="warningList"></param>
        public bool SaveExcel(String fileName, Model.IncludeHeaders includeHeaders, ExcelWarningList warningList)
        {
            if (fileName == null)
            {
                ArgumentNullException argEx = new ArgumentNullException("fileName");
                if (!RaiseErrorWithDefaults(this.spreadView, false, default(FarPoint.Win.Spread.EditError), -1, -1, argEx.Message, argEx, false))
                    throw argEx;
                return false;
            }
            if (fileName.Length == 0)
            {
                ArgumentException argEx = new ArgumentException(SpreadResources.ResourceStrings2.GetString("RalraNo.FileNameRequired"), "fileName");
                if (!RaiseErrorWithDefaults(this.spreadView, false, default(FarPoint.Win.Spread.EditError), -1, -1, argEx.Message, argEx, false))
                    throw argEx;
                return false;
            }
            if (this.cachedState == null) this.cachedState = new ExcelFileOperations(this);
            return this.cachedState.SaveWithHeaders(fileName, includeHeaders, warningList);
        }
        #endregion GcFile

        #region Xml
        /// <summary>
        /// Saves the specified file using the specified save option.
        /// </summary>
        /// <param name="fileName">Specifies xml file name.</param>
        /// <param name="saveOption">Specifies xml save option.</param>
        /// <returns>True if saves successfully.</returns>
        public bool Save(String fileName, SaveXMLOptions saveOption)
        {
            return SpreadSerializer.SaveXml(this, fileName, saveOption);
        }
        /// <summary>
        /// Saves the specified file.
        /// </summary>
        /// <param name="fileName">Specifies xml file name.</param>
        /// <param name="dataOnly">Specifies to save all or data only.</param>
        /// <returns>True if saves successfully.</returns>
        public bool Save(String fileName, bool dataOnly)
        {
            return SpreadSerializer.SaveXml(this, fileName, dataOnly);
        }
        /// <summary>
        /// Saves the specified stream using the specified save option.
        /// </summary>
        /// <param name="stream">Specifies xml stream.</param>
        /// <param name="saveOption">Specifies xml save option.</param>
        /// <returns>True if saves successfully.</returns>
        public bool Save(Stream stream, SaveXMLOptions saveOption)
        {
            return SpreadSerializer.SaveXml(this, stream, saveOption);
        }
        /// <summary>
        /// Saves the specified file.
        /// </summary>
        /// <param name="stream">Specifies xml stream.</param>
        /// <param name="dataOnly">Specifies to save all or data only.</param>
        /// <returns>True if saves successfully.</returns>
        public bool Save(Stream stream, bool dataOnly)
        {
            return SpreadSerializer.SaveXml(this, stream, dataOnly);
        }
        #endregion Xml

        #region ClipboardPasting && ClipboardPasted
        /// <summary>
        /// Be fired when clipboard is pasting to the spread.
        /// </summary>
        [
        FpDescription("RalraNo.ClipboardPasting"),			
        ]
        public event ClipboardPastingEventHandler ClipboardPasting
        {
            add { clipboardPastingHandlers += value; }
            remove { clipboardPastingHandlers -= value; }
        }

        /// <summary>
        /// Raises the <see cref="ClipboardPasting"/> event.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnClipboardPasting(ClipboardPastingEventArgs e)
        {
            if (clipboardPastingHandlers != null)
                clipboardPastingHandlers(this, e);
        }

        internal bool PasteClipboard(CellRange range)
        {
            return this.PasteClipboardWithBehavior(ClipboardBehavior.Unknown, this.ActiveSheet, range);
        }

        /// <summary>
        /// Only raises ClipboardPasting. The return value is the handler's Handled flag, and false
        /// means no handler took over the paste.
        /// </summary>
        internal bool PasteClipboardWithBehavior(ClipboardBehavior behavior, object Obj, CellRange range)
        {
            ClipboardPastingEventArgs e = new ClipboardPastingEventArgs(behavior);
            e.TargetObject = Obj;
            e.CellRange = range;
            OnClipboardPasting(e);
            return e.Handled;
        }

        /// <summary>
        /// Be fired when clipboard is pasted to the spread.
        /// </summary>
        [
        FpDescription("RalraNo.ClipboardPasted"),		
        ]
        public event ClipboardPastedEventHandler ClipboardPasted
        {
            add { clipboardPastedHandlers += value; }
            remove { clipboardPastedHandlers -= value; }
        }

        /// <summary>
        /// Raises the <see cref="ClipboardPasted"/> event.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnClipboardPasted(ClipboardPastedEventArgs e)
        {
            if (clipboardPastedHandlers != null)
                clipboardPastedHandlers(this, e);
        }

        internal void RaiseClipboardPasted(SheetView obj, ClipboardPasteOptions pasteOption, CellRange range, System.Windows.Forms.IDataObject ido)
        {
            this.OnClipboardPasted(new ClipboardPastedEventArgs(obj, pasteOption, range, ido));
        }

        #endregion ClipboardPasting

        #region SheetTab
        /// <summary>
        /// Fires when one sheet tabs is clicked
        /// </summary>
        [
        FpDescription("RalraNo.SheetTabClick"),
        ]
        public event SheetTabClickEventHandler SheetTabClick
        {
            add { sheetTabClickHandlers += value; }
            remove { sheetTabClickHandlers -= value; }
        }

        /// <summary>
        /// Raises the <see cref="SheetTabClick"/> event.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnSheetTabClick(SheetTabClickEventArgs e)
        {
            if (null != sheetTabClickHandlers)
                sheetTabClickHandlers(this, e);
        }

        internal void RaiseSheetTabClick(int nTab)
        {
            SheetTabClickEventArgs evt = new SheetTabClickEventArgs(nTab);
            this.OnSheetTabClick(evt);
        }

        /// <summary>
        /// Fires when the dragging sheet tabs is moving
        /// </summary>
        [
        FpDescription("RalraNo.SheetDragMoving"),
        ]
        public event SheetDragMovingEventHandler SheetDragMoving
        {
            add { sheetDragMovingHandlers += value; }
            remove { sheetDragMovingHandlers -= value; }
        }

        /// <summary>
        /// Raises the <see cref="SheetDragMoving"/> event.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnSheetDragMoving(SheetDragMovingEventArgs e)
        {
            if (null != sheetDragMovingHandlers)
                sheetDragMovingHandlers(this, e);
        }

        /// <summary>
        /// Returns Cancel from the handlers. The Restrict value they set is passed back through
        /// bRestrict.
        /// </summary>
        internal bool RaiseSheetDragMoving(int nFromIndex, int nToIndex, out bool bRestrict)
        {
            SheetDragMovingEventArgs evt = new SheetDragMovingEventArgs(nFromIndex, nToIndex);

            this.OnSheetDragMoving(evt);

            bRestrict = evt.Restrict;

            return evt.Cancel;
        }

        /// <summary>
        /// Fires when the sheet tab is moved
        /// </summary>
        [
        FpDescription("RalraNo.SheetDragMoved"),
        ]
        public event SheetDragMovedEventHandler SheetDragMoved
        {
            add { sheetDragMovedHandlers += value; }
            remove { sheetDragMovedHandlers -= value; }
        }

        /// <summary>
        /// Raises the <see cref="SheetDragMoved"/> event.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnSheetDragMoved(SheetDragMovedEventArgs e)
        {
            if (null != sheetDragMovedHandlers)
                sheetDragMovedHandlers(this, e);
        }

        internal void RaiseSheetDragMoved(int nFromIndex, int nToIndex)
        {
            SheetDragMovedEventArgs evt = new SheetDragMovedEventArgs(nFromIndex, nToIndex);

            this.OnSheetDragMoved(evt);
        }

        /// <summary>
        /// Fires when one sheet tabs is double clicked
        /// </summary>
        [
        FpDescription("RalraNo.SheetTabDoubleClick"),
        ]
        public event SheetTabDoubleClickEventHandler SheetTabDoubleClick
        {
            add { sheetTabDoubleClickHandlers += value; }
            remove { sheetTabDoubleClickHandlers -= value; }
        }

        /// <summary>
        /// Raises the <see cref="SheetTabDoubleClick"/> event.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnSheetTabDoubleClick(SheetTabDoubleClickEventArgs e)
        {
            if (null != sheetTabDoubleClickHandlers)
                sheetTabDoubleClickHandlers(this, e);
        }

        internal bool RaiseSheetTabDoubleClick(int nTab)
        {
            SheetTabDoubleClickEventArgs evt = new SheetTabDoubleClickEventArgs(nTab);

            this.OnSheetTabDoubleClick(evt);

            return evt.Cancel;
        }

        #endregion SheetTab

        #region ActiveSheetChanging && ActiveSheetChanged

        /// <summary>
        /// Fires when the active sheet is changing.
        /// </summary>
        [
        FpDescription("RalraNo.ActiveSheetChanging"),
        ]
        public event ActiveSheetChangingEventHandler ActiveSheetChanging
        {
            add { activeSheetChangingHandlers += value; }
            remove { activeSheetChangingHandlers -= value; }
        }
        /// <summary>
        /// Raises the <see cref="ActiveSheetChanging"/> event.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnActiveSheetChanging(ActiveSheetChangingEventArgs e)
        {
            if (activeSheetChangingHandlers != null)
                activeSheetChangingHandlers(this, e);
        }
        /// <summary>
        /// Handlers may replace the target index through ActivatedSheetIndex, and the caller sees
        /// the new index through the ref parameter. The return value is Cancel.
        /// </summary>
        internal bool RaiseActiveSheetChanging(ref int sheetIndex)
        {
            ActiveSheetChangingEventArgs argsAsc = new ActiveSheetChangingEventArgs(sheetIndex);
            OnActiveSheetChanging(argsAsc);
            sheetIndex = argsAsc.ActivatedSheetIndex;
            return argsAsc.Cancel;
        }

        /// <summary>
        /// Raises when active sheet changed
        /// </summary>
        [
        FpDescription("RalraNo.ActiveSheetChanged"),
        ]
        public event EventHandler ActiveSheetChanged
        {
            add { activeSheetChangedHandlers += value; }
            remove { activeSheetChangedHandlers -= value; }
        }
        /// <summary>
        /// Raises the <see cref="ActiveSheetChanged"/> event.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnActiveSheetChanged(EventArgs e)
        {
            // Activates the workbook-level sheet before the handlers are called, so handlers see
            // the model and the view agreeing on the active sheet.
            UpdateAccessibleDescription();
            SheetView sheetActive = ActiveSheet;
            if (sheetActive != null)
                ((SC.Worksheet)sheetActive.Worksheet).Activate();

            if (activeSheetChangedHandlers != null)
                activeSheetChangedHandlers(this, e);
        }

        /// <summary>
        /// With b_widthWorkbook false, the workbook is not told about the sheet activation; only
        /// the view-side refresh runs.
        /// </summary>
        internal void RefreshActiveSheet(bool b_widthWorkbook = true)
        {
            SheetView sheetActive = ActiveSheet;

            if ((b_widthWorkbook) &&(null != sheetActive))
                ((SC.Workbook)this.workbook).OnSheetActivate((SC.ISheet)sheetActive.Worksheet);

            OnActiveSheetChanged(EventArgs.Empty);

            if(sheetActive!=null)
            {
               // Returns early, before the UI state refresh, when the active sheet is not attached
               // to an RalraNo.
               if (null != sheetActive.RalraNo)
               {
                  spreadView.SetAutoImeMode();
                  spreadView.ApplyImeMode();
                  // Leaving formula-edit mode is part of every sheet change that reaches this
                  // point.
                  IsEditFormulaActive = false;
               }
               else
                  return;
            }

            if (HasUIManager())
                RefreshState(SC.UI.StateType.Worksheet);
        }

        /// <summary>
        /// Raises when active sheet changing
        /// </summary>
        [FpDescription("RalraNo.ActiveSpreadViewChanging")]
        public event EventHandler ActiveSpreadViewChanging
        {
            add { activeSpreadViewChangingHandlers += value; }
            remove { activeSpreadViewChangingHandlers -= value; }
        }
        /// <summary>
        /// Raises the <see cref="ActiveSpreadViewChanging"/> event.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnActiveSpreadViewChanging(EventArgs e)
        {
            if (activeSpreadViewChangingHandlers != null)
                activeSpreadViewChangingHandlers(this, e);
        }

        internal void RaiseActiveSpreadViewChanging()
        {
            OnActiveSpreadViewChanging(EventArgs.Empty);
        }

        /// <summary>
        /// Raises when active sheet changed
        /// </summary>
        [FpDescription("RalraNo.ActiveSpreadViewChanged")]
        public event EventHandler ActiveSpreadViewChanged
        {
            add { activeSpreadViewChangedHandlers += value; }
            remove { activeSpreadViewChangedHandlers -= value; }
        }
        /// <summary>
        /// Raises the <see cref="ActiveSpreadViewChanged"/> event.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnActiveSpreadViewChanged(EventArgs e)
        {
            if (activeSpreadViewChangedHandlers != null)
                activeSpreadViewChangedHandlers(this, e);
        }


        internal void RaiseActiveSpreadViewChanged()
        {
            OnActiveSpreadViewChanged(EventArgs.Empty);
        }

        private SpreadView GetActiveSpreadView()
        {
            SpreadView root = GetRootWorkbook();
            if (root != null)
                return root.GetActiveWorkbook();
            return null;
        }
        #endregion ActiveSheetChanging && ActiveSheetChanged

        #region IME

        internal bool CanInteract
      {
         get
         {
                // Interaction is always allowed outside editing; while editing it depends on
                // allowSelection.
                return !this.isEditing || this.allowSelection;
         }
         set
         {
            if (allowSelection != value)
            {
               allowSelection = value;
            }
         }
      }

        internal bool IsEditFormulaActive
        {
            get { return this.isEditing; }
            set
            {
                SpreadView root = null;

                root = GetActiveSpreadView();

                if (this.isEditing != value)
                {
                    // The selection state is reset before the editing flag is cleared, and only
                    // when editing is actually turned off.
                    if (root != null && value == false)
                    {
                        root.ResetSelectionState(!root.EditModePermanentInternal);
                    }
                    this.isEditing = value;
                    // All four edit flags always take the same value, so they change together.
                    this.editFlagTertiary = value;
                    this.NativeFeatureFlags = value;
                    this.editFlagSecondary = value;
                    if (root != null)
                    {
                        // Switching editing on extends every selection in the active view before
                        // it is repainted.
                        if (this.isEditing)
                            root.ExtendAllSelections();
                        Invalidate();
                    }
                }

                // A pending focus restore is cleared whenever editing is set to false, even when
                // the value has not changed.
                if (!value)
                {
                    if (restoreFocusPending)
                    {
                        restoreFocusPending = false;
                        if (root != null)
                        {
                            root.InvalidateAutoFillIndicator();
                        }
                    }
                }


            }
        }

        #endregion

        #region Touch

        /// <summary>
        /// Gets or sets whether the selection optimized for touch is used.
        /// </summary>
        [
        Category("Behavior"),
        DefaultValue(true),
        FpDescription("RalraNo.UseOptimizedSelectionForTouch")
        ]
        public bool UseOptimizedSelectionForTouch
        {
            get
            {
                return selectionEnabled;
            }
            set
            {
                if (value != selectionEnabled)
                {
                    selectionEnabled = value;
                    SpreadView spview = GetActiveSpreadView();
                    // Selection is repainted only while editing, but the change event is raised
                    // whenever the value changes.
                    if (spview != null && isEditing)
                    {
                        spview.RefreshSelectionPaint();
                    }
                    RaiseUseOptimizedSelectionForTouchChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Determines IME status of the touch textbox, which is invoked on the Spread while focused.
        /// This value is used to configure the dictionaries that are used by the system to correct input errors, make predictions, and the like.
        /// </summary>
        [
        Category("Behavior"),
        DefaultValue(typeof(InputScopeNameValue), "Default"),
        FpDescription("RalraNo.InputScope")
        ]
        public InputScopeNameValue InputScope
        {
            get
            {
                return this.inputScope;
            }
            set
            {
                if (this.inputScope != value)
                {
                    this.inputScope = value;
                    RaiseInputScopeChangedAndRefresh(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the selection handle's thickness. 
        /// </summary>
        [
        Category("Appearance"),
        DefaultValue(0),
        FpDescription("RalraNo.TouchSelectionGripperThickness")
        ]
        public int TouchSelectionGripperThickness
        {
            get { return cellPadding; }
            set
            {
                // Only values from 0 to 4 are accepted; anything else throws before any state
                // changes.
                if (value < 0 || 4 < value)
                {
                    throw new ArgumentOutOfRangeException();
                }

                if (cellPadding != value)
                {
                    cellPadding = value;
                    SpreadView spview = GetActiveSpreadView();
                    if (isEditing && spview != null)
                    {
                        spview.RefreshSelectionPaint();
                    }
                    RaiseTouchSelectionGripperThicknessChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the selection handle's line's color. 
        /// </summary>
        [
        Category("Appearance"),
        DefaultValue(typeof(Color), ""),
        FpDescription("RalraNo.TouchSelectionGripperLineColor")
        ]
        public Color TouchSelectionGripperLineColor
        {
            get { return this.gridColor; }
            set
            {
                if (this.gridColor != value)
                {
                    this.gridColor = value;

                    SpreadView spview = GetActiveSpreadView();
                    if (isEditing && spview != null)
                    {
                        spview.RefreshSelectionPaint();
                    }
                    RaiseTouchSelectionGripperLineColorChanged(EventArgs.Empty);
                }
            }
        }

        #endregion

    }
}
