using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.Model;
using System;
using System.Windows.Forms;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Represents a Spread control.
    /// </summary>
    public partial class RalraNo : Control, ISerializeSupport, ISerializeSettings,
    ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation,
    IInternalCommunication, System.ComponentModel.ISupportInitialize,
    ISerializeSupport3, ISerializeStyles2, ISerializeDrawing, IWindowlessChildSupport, IHostChildControls,
    FarPoint.Win.Touch.IManipulationEvents, FarPoint.Win.Touch.ITouchEvents, ITouchStatusProvider, ISheetViewInitializer,
    System.ComponentModel.ICustomTypeDescriptor
    {
        /// <summary>
        /// Open flag bit: the workbook is read by a throwaway RalraNo and then copied into this
        /// control's cached state.
        /// </summary>
        private const int SeparateWorkbookFlag = 2048;
        /// <summary>
        /// Open flag bit: keeps the cached file operations after an open instead of dropping them.
        /// </summary>
        private const int KeepFileHandlerFlag = 512;

        /// <summary>
        /// Nestable start of a batch update. Only the outermost call turns redrawing off.
        /// ColumnCount counts the nesting depth and is changed only once the handle exists.
        /// </summary>
        internal void BeginUpdate2()
        {
            // Without a handle, nothing is counted, so a later EndUpdate2 finds 0 and does
            // nothing.
            if (this.IsHandleCreated)
            {
                if (this.ColumnCount == 0)
                {
                    NativeMethods2.SendMessage(this.Handle, NativeMethods2.WindowMessage.SetRedraw, IntPtr.Zero, IntPtr.Zero);
                }
                this.ColumnCount++;
            }
        }

        /// <summary>
        /// Pairs with BeginUpdate2. Redrawing is turned back on only when the count returns to 0,
        /// and extra calls at 0 are ignored.
        /// </summary>
        internal void EndUpdate2()
        {
            if (this.ColumnCount == 0)
                return;
            this.ColumnCount--;
            if (this.ColumnCount == 0)
            {
                NativeMethods2.SendMessage(this.Handle, NativeMethods2.WindowMessage.SetRedraw, new IntPtr(1), IntPtr.Zero);
            }
        }

        /// <summary>
        /// Loads a legacy native file into the sheet at sheetIndex, or into the active sheet when
        /// sheetIndex is -1. Returns false for an unreadable stream or a text load that fails. The
        /// wait cursor is shown during the load and the previous cursor is put back on every path.
        /// </summary>
        private bool ReadSpreadFile(System.IO.FileStream stream, int sheetIndex)
        {
            bool result = false;
            int offset = 0;
            bool isBinaryFile = false;
            int bytesRead;
            int recordSize = 0;
            int bufferSize = 4096;
            byte fileVersion = 0;
            System.Windows.Forms.Cursor oldCursor = System.Windows.Forms.Cursor.Current;
            if (stream.CanRead)
            {
                result = true;
                if (oldCursor != Cursors.WaitCursor)
                {
                    System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
                }
                // Ends when the position reaches the length. Each pass must move the position
                // forward; a ReadRecord that consumes nothing would leave the position where it
                // was.
                while (stream.Position < stream.Length)
                {
                    byte[] buffer = new byte[bufferSize];
                    if (stream.Position == 0L)
                    {
                        bytesRead = stream.Read(buffer, offset, bufferSize);
                        System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(buffer);
                        System.IO.BinaryReader reader = new System.IO.BinaryReader(memoryStream);
                        fileVersion = reader.ReadByte();
                        reader.ReadByte();
                        reader.ReadInt32();
                        // A second byte of 4 selects the record-by-record path, and the first byte
                        // is kept as the version passed to every ReadRecord call. Any other value
                        // treats the whole first buffer as text. IsSpreadSSFile applies the same
                        // test.
                        if (4 == buffer[1])
                        {
                            recordSize = this.ReadRecord(reader, sheetIndex, fileVersion);
                            // Rewinds the file stream by the bytes the reader did not consume, so
                            // the next pass starts exactly at the first unread record. For
                            // example, with 4096 bytes read and the reader at position 300, the
                            // stream moves back 3796 bytes.
                            stream.Position -= bytesRead - reader.BaseStream.Position;
                            if (recordSize != 0)
                            {
                                // A nonzero record size sizes the next read to that record. Zero
                                // falls back to 4096, so the buffer is never zero-length.
                                bufferSize = recordSize;
                            }
                            else
                            {
                                bufferSize = 4096;
                            }
                            isBinaryFile = true;
                            reader.Close();
                        }
                        else
                        {
                            // -1 means the active sheet. Any other value indexes Sheets directly.
                            SheetView sheet = sheetIndex == -1 ? this.ActiveSheet : this.Sheets[sheetIndex];
                            try
                            {
                                result = sheet.LoadTextData(buffer);
                            }
                            catch (Exception ex)
                            {
                                result = false;
                                // The load error is routed through RaiseErrorWithDefaults instead
                                // of being thrown, and the method returns false.
                                RaiseErrorWithDefaults(this.spreadView, false, 0, -1, -1, "Invalid file type", ex, false);
                            }
                        }
                    }
                    else
                    {
                        bytesRead = stream.Read(buffer, offset, bufferSize);
                        // More than 6 bytes are needed before a record is read. A shorter tail on
                        // the binary path is read but not parsed, and the loop still ends because
                        // the position has reached the length.
                        if (bytesRead > 6 && isBinaryFile)
                        {
                            System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(buffer);
                            System.IO.BinaryReader reader = new System.IO.BinaryReader(memoryStream);
                            recordSize = this.ReadRecord(reader, sheetIndex, fileVersion);
                            // Same rewind as on the first pass. Without it, the bytes of the
                            // following record that were read into this buffer would be skipped.
                            stream.Position -= bytesRead - reader.BaseStream.Position;
                            if (recordSize != 0)
                            {
                                bufferSize = recordSize;
                            }
                            else
                            {
                                bufferSize = 4096;
                            }
                            reader.Close();
                        }
                        else if (!isBinaryFile)
                        {
                            SheetView sheet = sheetIndex == -1 ? this.ActiveSheet : this.Sheets[sheetIndex];
                            try
                            {
                                result = sheet.LoadTextData(buffer);
                            }
                            catch (Exception ex)
                            {
                                result = false;
                                RaiseErrorWithDefaults(this.spreadView, false, 0, -1, -1, "Invalid file type", ex, false);
                            }
                        }
                    }
                }
                // Runs from the last sheet down to the first. Every sheet's legacy load state is
                // cleared, but the resource is disposed only at index 0, and only when its flag is
                // 0.
                for (int n = this.Sheets.Count - 1; n >= 0; n--)
                {
                    SheetView sheet = this.Sheets[n];
                    if (n == 0 && sheet.cachedFontHeights != null && sheet.cachedFontHeights[n] == 0)
                    {
                        sheet.cachedFonts[n].Dispose();
                    }
                    sheet.cachedFonts = null;
                    sheet.cachedFontHeights = null;
                }
            }
            System.Windows.Forms.Cursor.Current = oldCursor;
            return result;
        }

        /// <summary>
        /// Checks if the specified file is a SPREAD XML file.
        /// </summary>
        /// <param name="fileName">The name of the file to check.</param>
        /// <returns>
        /// true, if the file is a SPREAD XML file; otherwise, false.
        /// </returns>
        public bool IsSpreadXmlFile(string fileName)
        {
            return FarPoint.Win.Spread.Model.SpreadSerializer.IsSpreadXmlFile(fileName);
        }

        /// <summary>
        /// Checks if the specified file is a SPREAD SS file.
        /// </summary>
        /// <param name="fileName">The file to check.</param>
        /// <returns>True, if the file is a Spread SS file; otherwise, false.</returns>
        public bool IsSpreadSSFile(string fileName)
        {
            bool flag = false;
            System.IO.FileStream fileStream = null;
            try
            {
                fileStream = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                if (fileStream.CanRead)
                {
                    byte[] buffer = new byte[4];
                    int nBuffer = fileStream.Read(buffer, 0, 4);
                    if (nBuffer > 2 && 4 == buffer[1])
                    {
                        flag = true;
                    }
                    else
                    {
                        flag = false;
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                }
            }
            return flag;
        }

        /// <summary>
        ///  Checks if the specified file is an Excel file.
        /// </summary>
        /// <param name="fileName">The name of the file to check.</param>
        /// <returns>true, if the named file is an Excel file; otherwise, false.</returns>
        public bool IsExcelFile(string fileName)
        {
            FarPoint.Excel.ExcelWorkbookType wbType = default(FarPoint.Excel.ExcelWorkbookType);
            return this.IsExcelFile(fileName, ref wbType);
        }

        /// <summary>
        ///  Checks if the specified file is an Excel file.
        /// </summary>
        /// <param name="fileName">The name of the file to check.</param>
        /// <param name="workbookType">The type of Excel workbook file.</param>
        /// <param name="isEncrypt">True, if file is encrypt. Otherwise, false.</param>
        /// <returns>true, if the named file is an Excel file; otherwise, false.</returns>
        public bool IsExcelFile(string fileName, ref FarPoint.Excel.ExcelWorkbookType workbookType, out bool isEncrypt)
        {
            bool fisExcel = true;
            isEncrypt = false;
            if (fileName == null)
            {
                ArgumentNullException ex = new ArgumentNullException("filename");
                if (!RaiseErrorWithDefaults(this.spreadView, false, 0, -1, -1, ex.Message, ex, false))
                    throw ex;
                return false;
            }
            if (fileName != null && fileName.Length == 0)
            {
                ArgumentException ex = new ArgumentException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.FileNameRequired"), "fileName");
                if (!RaiseErrorWithDefaults(this.spreadView, false, 0, -1, -1, ex.Message, ex, false))
                    throw ex;
                return false;
            }
            // The cached operations object is created lazily and kept after this check. It is
            // later reused by open or save calls, which may drop it.
            if (this.cachedState == null)
                this.cachedState = new global::ExcelFileOperations(this);
            fisExcel = this.cachedState.TryReadWorkbookType(fileName, ref workbookType, out isEncrypt);
            return fisExcel;
        }

        /// <summary>
        ///  Checks if the specified file is an Excel file.
        /// </summary>
        /// <param name="fileName">The name of the file to check.</param>
        /// <param name="workbookType">The type of Excel workbook file.</param>
        /// <returns>true, if the named file is an Excel file; otherwise, false.</returns>
        public bool IsExcelFile(string fileName, ref FarPoint.Excel.ExcelWorkbookType workbookType)
        {
            bool isEncry;
            return this.IsExcelFile(fileName, ref workbookType, out isEncry);
        }

        /// <summary>
        ///  Checks if the specified stream is an Excel file.
        /// </summary>
        /// <param name="stream">The stream to check.</param>
        /// <param name="workbookType">The type of Excel workbook file.</param>
        /// <returns>true, if the named stream is an Excel file; otherwise, false.</returns>
        public bool IsExcelStream(System.IO.Stream stream, ref FarPoint.Excel.ExcelWorkbookType workbookType)
        {
            bool isEncry;
            return this.IsExcelStream(stream, ref workbookType, out isEncry);
        }

        /// <summary>
        ///  Checks if the specified stream is an Excel file.
        /// </summary>
        /// <param name="stream">The stream to check.</param>
        /// <returns>true, if the named stream is an Excel file; otherwise, false.</returns>
        public bool IsExcelStream(System.IO.Stream stream)
        {
            FarPoint.Excel.ExcelWorkbookType wbType = default(FarPoint.Excel.ExcelWorkbookType);
            return this.IsExcelStream(stream, ref wbType);
        }

        /// <summary>
        ///  Checks if the specified stream is an Excel file.
        /// </summary>
        /// <param name="stream">The stream to check.</param>
        /// <param name="workbookType">The type of Excel workbook file.</param>
        /// <param name="isEncrypt">True, if file is encrypt. Otherwise, false.</param>
        /// <returns>true, if the named stream is an Excel file; otherwise, false.</returns>
        public bool IsExcelStream(System.IO.Stream stream, ref FarPoint.Excel.ExcelWorkbookType workbookType, out bool isEncrypt)
        {
            bool fisExcel = true;
            isEncrypt = false;

            if (stream == null)
            {
                ArgumentNullException ex = new ArgumentNullException("stream");
                if (!RaiseErrorWithDefaults(this.spreadView, false, 0, -1, -1, ex.Message, ex, false))
                    throw ex;
                return false;
            }

            if (stream.Length == 0)
            {
                ArgumentException ex = new ArgumentException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.StreamRequired"), "stream");
                if (!RaiseErrorWithDefaults(this.spreadView, false, 0, -1, -1, ex.Message, ex, false))
                    throw ex;
                return false;
            }

            if (this.cachedState == null)
                this.cachedState = new global::ExcelFileOperations(this);
            fisExcel = this.cachedState.TryReadWorkbookTypeFromStream(stream, ref workbookType, out isEncrypt);
            return fisExcel;
        }

        /// <summary>
        /// Opens a Microsoft Excel 2003 or Excel 2007 file from the specified stream.
        /// </summary>
        /// <param name="stream">The file stream to open.</param>
        /// <param name="openFlags">Conditions that must be true when the file is opened</param>
        /// <returns>true if the Excel file is opened; otherwise, false.</returns>
        public bool OpenExcel(System.IO.Stream stream, FarPoint.Excel.ExcelOpenFlags openFlags)
        {
            return this.OpenExcel(stream, openFlags, String.Empty);
        }

        /// <summary>
        /// Opens a Microsoft Excel 2003 or Excel 2007 file from the specified stream.
        /// </summary>
        /// <param name="stream">The file stream to open.</param>
        /// <param name="openFlags">Conditions that must be true when the file is opened</param>
        /// <param name="password">A string value that represents the encryption password</param>
        /// <returns>true if the Excel file is opened; otherwise, false.</returns>
        public bool OpenExcel(System.IO.Stream stream, FarPoint.Excel.ExcelOpenFlags openFlags, string password)
        {
            if (stream == null)
            {
                ArgumentNullException ex = new ArgumentNullException("stream");
                if (!RaiseErrorWithDefaults(this.spreadView, false, 0, -1, -1, ex.Message, ex, false))
                    throw ex;
                return false;
            }

            if (stream.Length == 0)
            {
                ArgumentException ex = new ArgumentException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.StreamRequired"), "stream");
                if (!RaiseErrorWithDefaults(this.spreadView, false, 0, -1, -1, ex.Message, ex, false))
                    throw ex;
                return false;
            }

            return this.OpenExcelStreamBasic(stream, -1, null, -1, null, openFlags, null, password);
        }

        /// <summary>
        /// Opens a Microsoft Excel 2003 or Excel 2007 file from the specified stream.
        /// </summary>
        /// <param name="stream">The file stream to open.</param>
        /// <param name="openFlags">Conditions that must be true when the file is opened</param>
        /// <param name="warningList">List of items or features that cannot be converted during the save.</param>
        /// <returns>true if the Excel file is opened; otherwise, false.</returns>
        public bool OpenExcel(System.IO.Stream stream, FarPoint.Excel.ExcelOpenFlags openFlags, FarPoint.Excel.ExcelWarningList warningList)
        {
            return this.OpenExcel(stream, openFlags, warningList, null);
        }

        /// <summary>
        ///  Opens a Microsoft Excel 2003 or Excel 2007 file from the specified stream.
        /// </summary>
        /// <param name="stream">The file stream to open.</param>
        /// <param name="openFlags">Conditions that must be true when the file is opened</param>
        /// <param name="warningList">List of items or features that cannot be converted during the save.</param>
        /// <param name="password">A string value that represents the encryption password</param>
        /// <returns>true if the Excel file is opened; otherwise, false.</returns>
        public bool OpenExcel(System.IO.Stream stream, FarPoint.Excel.ExcelOpenFlags openFlags, FarPoint.Excel.ExcelWarningList warningList, string password)
        {
            return OpenExcel(stream, openFlags, warningList, password, true);
        }
        /// <summary>
        ///  Opens a Microsoft Excel 2003 or Excel 2007 file from the specified stream.
        /// </summary>
        /// <param name="stream">The file stream to open.</param>
        /// <param name="openFlags">Conditions that must be true when the file is opened</param>
        /// <param name="warningList">List of items or features that cannot be converted during the save.</param>
        /// <param name="password">A string value that represents the encryption password</param>
        /// <param name="isClearInputMapKey">Gets values indicating whether an input key map is being used.</param>
        /// <returns>true if the Excel file is opened; otherwise, false.</returns>
        public bool OpenExcel(System.IO.Stream stream, FarPoint.Excel.ExcelOpenFlags openFlags, FarPoint.Excel.ExcelWarningList warningList, string password, bool isClearInputMapKey)
        {
            if (stream == null)
            {
                ArgumentNullException ex = new ArgumentNullException("stream");
                if (!RaiseErrorWithDefaults(this.spreadView, false, 0, -1, -1, ex.Message, ex, false))
                    throw ex;
                return false;
            }

            if (stream.Length == 0)
            {
                ArgumentException ex = new ArgumentException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.StreamRequired"), "stream");
                if (!RaiseErrorWithDefaults(this.spreadView, false, 0, -1, -1, ex.Message, ex, false))
                    throw ex;
                return false;
            }

            return this.OpenExcelStreamInternal(stream, -1, null, -1, null, openFlags, warningList, password, isClearInputMapKey);
        }
        /// <summary>
        /// The index and name arguments are ignored: the call always passes -1 and null, so the
        /// whole workbook is opened. The input-map flag is always true.
        /// </summary>
        private bool OpenExcelStreamBasic(System.IO.Stream stream, int sourceSheetIndex, string sourceSheetName, int targetSheetIndex, string targetSheetName, FarPoint.Excel.ExcelOpenFlags openFlags, FarPoint.Excel.ExcelWarningList warningList, string password)
        {
            return this.OpenExcelStreamInternal(stream, -1, null, -1, null, openFlags, warningList, password, true);
        }

        /// <summary>
        /// Shared stream open path. Afterwards the cached state is kept only if the keep flag or
        /// the separate-workbook flag is set.
        /// </summary>
        private bool OpenExcelStreamInternal(System.IO.Stream stream, int sourceSheetIndex, string sourceSheetName, int targetSheetIndex, string targetSheetName, FarPoint.Excel.ExcelOpenFlags openFlags, FarPoint.Excel.ExcelWarningList warningList, string password, bool isClearInputMapKey)
        {
            if (stream == null)
            {
                ArgumentNullException ex = new ArgumentNullException("stream");
                if (!RaiseErrorWithDefaults(this.spreadView, false, 0, -1, -1, ex.Message, ex, false))
                    throw ex;
                return false;
            }
            if (stream.Length == 0)
            {
                ArgumentException ex = new ArgumentException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.StreamRequired"), "stream");
                if (!RaiseErrorWithDefaults(this.spreadView, false, 0, -1, -1, ex.Message, ex, false))
                    throw ex;
                return false;
            }
            if (this.cachedState == null)
                this.cachedState = new ExcelFileOperations(this);
            bool res = false;
            if (((int)openFlags & SeparateWorkbookFlag) == SeparateWorkbookFlag)
            {
                // A separate RalraNo reads the workbook, so this control's sheets are changed
                // only through CopyFrom. The name box is not refreshed on this path.
                ExcelFileOperations m = new ExcelFileOperations(new RalraNo());
                res = m.OpenWorkbookCore(null, stream, sourceSheetIndex, sourceSheetName, targetSheetIndex, targetSheetName, openFlags, warningList, password, isClearInputMapKey);
                // Copies even when the open failed, so whatever state m holds is taken over.
                this.cachedState.CopyFrom(m);
            }
            else
            {
                res = this.cachedState.OpenWorkbookCore(null, stream, sourceSheetIndex, sourceSheetName, targetSheetIndex, targetSheetName, openFlags, warningList, password, isClearInputMapKey);
                NameBox nameBox = this.NameBoxControl;
                if (res && nameBox != null)
                {
                    if (nameBox.InvokeRequired)
                        nameBox.Invoke(new System.Action(delegate { nameBox.RefreshNameList(); }));
                    else
                        nameBox.RefreshNameList();
                }
            }
            if (res)
            {
                System.Action afterOpen = delegate
                {
                    var designmode = DesignMode;
                    for (int n = 0; n < this.SheetCount; n++)
                    {
                        var s = this.Sheets[n];
                        // Each sheet's view type is synced from its underlying worksheet after a
                        // successful open.
                        s.View = ((GrapeCity.Spreadsheet.Worksheet)Sheets[n].Worksheet).View.Type;
                        // In design mode, sheets without a site are registered so the designer can see
                        // them and their drawings.
                        if (designmode && s.Site == null)
                        {
                            this.Sheets.RegisterSheetComponent(s, n);
                            if (s.DrawingContainer != null)
                                s.DrawingContainer.EnsureChartNames();
                        }
                    }
                    if (this.showStatusBar)
                        this.RefreshStatusBar();
                    this.Invalidate();
                };
                // Off the UI thread, the sheet sync, status bar refresh and repaint are marshalled to it.
                if (this.InvokeRequired)
                    this.Invoke(afterOpen);
                else
                    afterOpen();
            }
            // The cached state is dropped unless a flag asks to keep it, so the next call builds a
            // new one.
            if (((int)openFlags & KeepFileHandlerFlag) != KeepFileHandlerFlag
                && ((int)openFlags & SeparateWorkbookFlag) != SeparateWorkbookFlag)
                this.cachedState = null;
            return res;
        }

        /// <summary>
        /// Opens a Microsoft Excel 2003 or Excel 2007 file from the specified stream.
        /// </summary>
        /// <param name="stream">The file stream to open.</param>
        /// <returns>true if the Excel file is opened; otherwise, false.</returns>
        public bool OpenExcel(System.IO.Stream stream)
        {
            return this.OpenExcel(stream, (string)null);
        }
        /// <summary>
        /// Opens a Microsoft Excel 2003 or Excel 2007 file from the specified stream.
        /// </summary>
        /// <param name="stream">The file stream to open.</param>
        /// <param name="isClearInputMapKey">Gets values indicating whether an input key map is being used.</param>
        /// <returns>true if the Excel file is opened; otherwise, false.</returns>
        public bool OpenExcel(System.IO.Stream stream, bool isClearInputMapKey)
        {
            // The input-map overload goes through the flags overload with default flags and no
            // warning list or password.
            return this.OpenExcel(stream, default(FarPoint.Excel.ExcelOpenFlags), null, null, isClearInputMapKey);
        }

        /// <summary>
        /// Opens a Microsoft Excel 2003 or Excel 2007 file from the specified stream.
        /// </summary>
        /// <param name="stream">The file stream to open.</param>
        /// <param name="password">A string value that represents the encryption password</param>
        /// <returns>true if the Excel file is opened; otherwise, false.</returns>
        public bool OpenExcel(System.IO.Stream stream, string password)
        {
            if (stream == null)
            {
                ArgumentNullException ex = new ArgumentNullException("stream");
                if (!RaiseErrorWithDefaults(this.spreadView, false, 0, -1, -1, ex.Message, ex, false))
                    throw ex;
                return false;
            }

            if (stream.Length == 0)
            {
                ArgumentException ex = new ArgumentException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.StreamRequired"), "stream");
                if (!RaiseErrorWithDefaults(this.spreadView, false, 0, -1, -1, ex.Message, ex, false))
                    throw ex;
                return false;
            }

            return this.OpenExcelStreamBasic(stream, -1, null, -1, null, default(FarPoint.Excel.ExcelOpenFlags), null, password);
        }

        /// <summary>
        /// Opens a Microsoft Excel 2003 or Excel 2007 file from the specified stream.
        /// </summary>
        /// <param name="stream">The file stream to open.</param>
        /// <param name="warningList">List of items or features that cannot be converted during the open.</param>
        /// <returns>true if the Excel file is opened; otherwise, false.</returns>
        public bool OpenExcel(System.IO.Stream stream, FarPoint.Excel.ExcelWarningList warningList)
        {
            if (stream == null)
            {
                ArgumentNullException ex = new ArgumentNullException("stream");
                if (!RaiseErrorWithDefaults(this.spreadView, false, 0, -1, -1, ex.Message, ex, false))
                    throw ex;
                return false;
            }

            if (stream.Length == 0)
            {
                ArgumentException ex = new ArgumentException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.StreamRequired"), "stream");
                if (!RaiseErrorWithDefaults(this.spreadView, false, 0, -1, -1, ex.Message, ex, false))
                    throw ex;
                return false;
            }

            return this.OpenExcelStreamBasic(stream, -1, null, -1, null, default(FarPoint.Excel.ExcelOpenFlags), warningList, null);
        }

        /// <summary>
        /// Gets the names of all worksheets in an Excel workbook file.
        /// </summary>
        /// <param name="stream">The file stream to get</param>
        /// <returns>
        /// An array of System.String objects that represent the name
        /// of each sheet in the Excel workbook file.
        /// </returns>
        public static string[] GetExcelSheetNames(System.IO.Stream stream)
        {
            return GetExcelSheetNames(stream, null);
        }

        /// <summary>
        /// Gets the names of all worksheets in an Excel workbook file.
        /// </summary>
        /// <param name="stream">The file stream to get</param>
        /// <param name="password">A string value that represents the encryption password</param>
        /// <returns>
        /// An array of System.String objects that represent the name
        /// of each sheet in the Excel workbook file.
        /// </returns>
        public static string[] GetExcelSheetNames(System.IO.Stream stream, string password)
        {
            if (stream == null)
            {
                ArgumentNullException ex = new ArgumentNullException("stream");
                throw ex;
            }
            if (stream.Length == 0)
            {
                ArgumentException ex = new ArgumentException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.StreamRequired"), "stream");
                throw ex;
            }

            return ExcelFileOperations.GetSheetNamesFromStream(stream, password);
        }

        /// <summary>
        /// Saves to a Microsoft Excel workbook file to the specified stream.
        /// </summary>
        /// <param name="stream">The file stream to save.</param>
        /// <returns>true if the Excel file is saved; otherwise, false.</returns>
        public bool SaveExcel(System.IO.Stream stream)
        {
            return SaveExcel(stream, (string)null);
        }

        /// <summary>
        /// Saves to a Microsoft Excel workbook file to the specified stream.
        /// </summary>
        /// <param name="stream">The file stream to save.</param>
        /// <param name="password">A string value that represents the encryption password</param>
        /// <returns>true if the Excel file is saved; otherwise, false.</returns>
        public bool SaveExcel(System.IO.Stream stream, string password)
        {
            if (stream == null)
            {
                ArgumentNullException ex = new ArgumentNullException("stream");
                if (!RaiseErrorWithDefaults(this.spreadView, false, 0, -1, -1, ex.Message, ex, false))
                    throw ex;
                return false;
            }

            // This creation is redundant with the overload called next, which creates the cached
            // state if it is missing and drops it afterwards.
            if (this.cachedState == null)
                this.cachedState = new global::ExcelFileOperations(this);
            return this.SaveExcel(stream, default(FarPoint.Excel.ExcelSaveFlags), null, password);
        }

        /// <summary>
        /// Saves to a Microsoft Excel workbook file to the specified stream.
        /// </summary>
        /// <param name="stream">The file stream to save</param>
        /// <param name="warningList">List of items or features that cannot be converted during the save.</param>
        /// <returns>true if the Excel file is saved; otherwise, false.</returns>
        public bool SaveExcel(System.IO.Stream stream, FarPoint.Excel.ExcelWarningList warningList)
        {
            if (stream == null)
            {
                ArgumentNullException ex = new ArgumentNullException("stream");
                if (!RaiseErrorWithDefaults(this.spreadView, false, 0, -1, -1, ex.Message, ex, false))
                    throw ex;
                return false;
            }

            return SaveExcel(stream, default(FarPoint.Excel.ExcelSaveFlags), warningList, null);
        }

        /// <summary>
        ///  Saves to a Microsoft Excel workbook file to the specified stream.
        /// </summary>
        /// <param name="stream">The file stream to save.</param>
        /// <param name="saveFlags">Conditions that must be true when the file is saved.</param>
        /// <returns>true if the Excel file is saved; otherwise, false.</returns>
        public bool SaveExcel(System.IO.Stream stream, FarPoint.Excel.ExcelSaveFlags saveFlags)
        {
            return SaveExcel(stream, saveFlags, (string)null);
        }

        /// <summary>
        ///  Saves to a Microsoft Excel workbook file to the specified stream.
        /// </summary>
        /// <param name="stream">The file stream to save.</param>
        /// <param name="saveFlags">Conditions that must be true when the file is saved.</param>
        /// <param name="password">A string value that represents the encryption password</param>
        /// <returns>true if the Excel file is saved; otherwise, false.</returns>
        public bool SaveExcel(System.IO.Stream stream, FarPoint.Excel.ExcelSaveFlags saveFlags, string password)
        {
            if (stream == null)
            {
                ArgumentNullException ex = new ArgumentNullException("stream");
                if (!RaiseErrorWithDefaults(this.spreadView, false, 0, -1, -1, ex.Message, ex, false))
                    throw ex;
                return false;
            }

            return SaveExcel(stream, saveFlags, null, password);
        }

        /// <summary>
        ///  Saves to a Microsoft Excel workbook file to the specified stream.
        /// </summary>
        /// <param name="stream">The file stream to save.</param>
        /// <param name="saveFlags">Conditions that must be true when the file is saved.</param>
        /// <param name="warningList">List of items or features that cannot be converted during the save.</param>
        /// <returns>true if the Excel file is saved; otherwise, false.</returns>
        public bool SaveExcel(System.IO.Stream stream, FarPoint.Excel.ExcelSaveFlags saveFlags, FarPoint.Excel.ExcelWarningList warningList)
        {
            return SaveExcel(stream, saveFlags, warningList, null);
        }

        /// <summary>
        ///  Saves to a Microsoft Excel workbook file to the specified stream.
        /// </summary>
        /// <param name="stream">The file stream to save.</param>
        /// <param name="saveFlags">Conditions that must be true when the file is saved.</param>
        /// <param name="warningList">List of items or features that cannot be converted during the save.</param>
        /// <param name="password">A string value that represents the encryption password</param>
        /// <returns>true if the Excel file is saved; otherwise, false.</returns>
        public bool SaveExcel(System.IO.Stream stream, FarPoint.Excel.ExcelSaveFlags saveFlags, FarPoint.Excel.ExcelWarningList warningList, string password)
        {
            if (stream == null)
            {
                ArgumentNullException ex = new ArgumentNullException("stream");
                if (!RaiseErrorWithDefaults(this.spreadView, false, 0, -1, -1, ex.Message, ex, false))
                    throw ex;
                return false;
            }
            if (this.cachedState == null)
                this.cachedState = new global::ExcelFileOperations(this);
            bool fsuccess = this.cachedState.SaveToStream(stream, saveFlags, warningList, password);
            this.cachedState = null;   // release again
            return fsuccess;
        }

        /// <summary>
        /// Saves to a Microsoft Excel workbook file to the specified file.
        /// </summary>
        /// <param name="fileName">The name of the file to save.</param>
        /// <param name="saveFlags">Conditions that must be true when the file is saved.</param>
        /// <returns>true if the Excel file is saved; otherwise, false.</returns>
        public bool SaveExcel(string fileName, FarPoint.Excel.ExcelSaveFlags saveFlags)
        {
            return this.SaveExcel(fileName, saveFlags, string.Empty);
        }

        /// <summary>
        /// Saves to a Microsoft Excel workbook file to the specified file.
        /// </summary>
        /// <param name="fileName">The name of the file to save.</param>
        /// <param name="saveFlags">Conditions that must be true when the file is saved.</param>
        /// <param name="password">A string value that represents the encryption password</param>
        /// <returns>true if the Excel file is saved; otherwise, false.</returns>
        public bool SaveExcel(string fileName, FarPoint.Excel.ExcelSaveFlags saveFlags, string password)
        {
            if (fileName == null)
            {
                ArgumentNullException ex = new ArgumentNullException("fileName");
                if (!RaiseErrorWithDefaults(this.spreadView, false, 0, -1, -1, ex.Message, ex, false))
                    throw ex;
                return false;
            }
            if (fileName.Length == 0)
            {
                ArgumentException ex = new ArgumentException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.FileNameRequired"), "fileName");
                if (!RaiseErrorWithDefaults(this.spreadView, false, 0, -1, -1, ex.Message, ex, false))
                    throw ex;
                return false;
            }

            return SaveExcel(fileName, saveFlags, null, password);
        }

        /// <summary>
        /// Saves to a Microsoft Excel workbook file to the specified file.
        /// </summary>
        /// <param name="fileName">The name of the file to save.</param>
        /// <param name="saveFlags">Conditions that must be true when the file is saved.</param>
        /// <param name="warningList">List of items or features that cannot be converted during the save.</param>
        /// <returns>true if the Excel file is saved; otherwise, false.</returns>
        public bool SaveExcel(string fileName, FarPoint.Excel.ExcelSaveFlags saveFlags, FarPoint.Excel.ExcelWarningList warningList)
        {
            return SaveExcel(fileName, saveFlags, warningList, null);
        }

        /// <summary>
        /// Saves to a Microsoft Excel workbook file to the specified file.
        /// </summary>
        /// <param name="fileName">The name of the file to save.</param>
        /// <param name="saveFlags">Conditions that must be true when the file is saved.</param>
        /// <param name="warningList">List of items or features that cannot be converted during the save.</param>
        /// <param name="password">A string value that represents the encryption password</param>
        /// <returns>true if the Excel file is saved; otherwise, false.</returns>
        public bool SaveExcel(string fileName, FarPoint.Excel.ExcelSaveFlags saveFlags, FarPoint.Excel.ExcelWarningList warningList, string password)
        {
            if (fileName == null)
            {
                ArgumentNullException ex = new ArgumentNullException("fileName");
                if (!RaiseErrorWithDefaults(this.spreadView, false, 0, -1, -1, ex.Message, ex, false))
                    throw ex;
                return false;
            }
            if (fileName.Length == 0)
            {
                ArgumentException ex = new ArgumentException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.FileNameRequired"), "fileName");
                if (!RaiseErrorWithDefaults(this.spreadView, false, 0, -1, -1, ex.Message, ex, false))
                    throw ex;
                return false;
            }
            if (this.cachedState == null)
                this.cachedState = new global::ExcelFileOperations(this);
            bool fsuccess = this.cachedState.SaveAsFile(fileName, saveFlags, warningList, password);
            this.cachedState = null;   // release again
            return fsuccess;
        }

        /// <summary>
        /// Opens a Microsoft Excel 2003 or Excel 2007 file from the specified file name.
        /// </summary>
        /// <param name="fileName">The name of the file to open.</param>
        /// <param name="openFlags">Conditions that must be true when the file is opened</param>
        /// <returns>true if the specified Excel file is opened; otherwise, false.</returns>
        public bool OpenExcel(string fileName, FarPoint.Excel.ExcelOpenFlags openFlags)
        {
            return this.OpenExcel(fileName, openFlags, String.Empty);
        }

        /// <summary>
        /// Opens a Microsoft Excel 2003 or Excel 2007 file from the specified file name.
        /// </summary>
        /// <param name="fileName">The name of the file to open.</param>
        /// <param name="openFlags">Conditions that must be true when the file is opened</param>
        /// <param name="password">A string value that represents the encryption password</param>
        /// <returns>true if the specified Excel file is opened; otherwise, false.</returns>
        public bool OpenExcel(string fileName, FarPoint.Excel.ExcelOpenFlags openFlags, string password)
        {
            if (fileName == null)
            {
                ArgumentNullException ex = new ArgumentNullException("fileName");
                if (!RaiseErrorWithDefaults(this.spreadView, false, 0, -1, -1, ex.Message, ex, false))
                    throw ex;
                return false;
            }
            if (fileName.Length == 0)
            {
                ArgumentException ex = new ArgumentException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.FileNameRequired"), "fileName");
                if (!RaiseErrorWithDefaults(this.spreadView, false, 0, -1, -1, ex.Message, ex, false))
                    throw ex;
                return false;
            }

            return this.OpenExcelFileBasic(fileName, -1, null, -1, null, openFlags, null, password);
        }

        /// <summary>
        /// Opens a Microsoft Excel 2003 or Excel 2007 file from the specified file name.
        /// </summary>
        /// <param name="fileName">The name of the file to open.</param>
        /// <param name="openFlags">Conditions that must be true when the file is opened</param>
        /// <param name="warningList">List of items or features that cannot be converted during the save.</param>
        /// <returns>true if the specified Excel file is opened; otherwise, false.</returns>
        public bool OpenExcel(string fileName, FarPoint.Excel.ExcelOpenFlags openFlags, FarPoint.Excel.ExcelWarningList warningList)
        {
            return this.OpenExcel(fileName, openFlags, warningList, null);
        }

        /// <summary>
        /// Opens a Microsoft Excel 2003 or Excel 2007 file from the specified file name.
        /// </summary>
        /// <param name="fileName">The name of the file to open.</param>
        /// <param name="openFlags">Conditions that must be true when the file is opened</param>
        /// <param name="warningList">List of items or features that cannot be converted during the save.</param>
        /// <param name="password">A string value that represents the encryption password</param>
        /// <returns>true if the specified Excel file is opened; otherwise, false.</returns>
        public bool OpenExcel(string fileName, FarPoint.Excel.ExcelOpenFlags openFlags, FarPoint.Excel.ExcelWarningList warningList, string password)
        {
            return OpenExcel(fileName, openFlags, warningList, password, true);
        }
        /// <summary>
        /// Opens a Microsoft Excel 2003 or Excel 2007 file from the specified file name.
        /// </summary>
        /// <param name="fileName">The name of the file to open.</param>
        /// <param name="openFlags">Conditions that must be true when the file is opened</param>
        /// <param name="warningList">List of items or features that cannot be converted during the save.</param>
        /// <param name="password">A string value that represents the encryption password</param>
        /// <param name="isClearInputMapKey">Gets values indicating whether an input key map is being used.</param>
        /// <returns>true if the specified Excel file is opened; otherwise, false.</returns>
        public bool OpenExcel(string fileName, FarPoint.Excel.ExcelOpenFlags openFlags, FarPoint.Excel.ExcelWarningList warningList, string password, bool isClearInputMapKey)
        {
            if (fileName == null)
            {
                ArgumentNullException ex = new ArgumentNullException("fileName");
                if (!RaiseErrorWithDefaults(this.spreadView, false, 0, -1, -1, ex.Message, ex, false))
                    throw ex;
                return false;
            }
            if (fileName.Length == 0)
            {
                ArgumentException ex = new ArgumentException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.FileNameRequired"), "fileName");
                if (!RaiseErrorWithDefaults(this.spreadView, false, 0, -1, -1, ex.Message, ex, false))
                    throw ex;
                return false;
            }

            return this.OpenExcelFileInternal(fileName, -1, null, -1, null, openFlags, warningList, password, null, isClearInputMapKey);
        }


        /// <summary>
        /// Opens a Microsoft Excel 2003 or Excel 2007 file from the specified file name.
        /// </summary>
        /// <param name="fileName">The name of the file to open</param>
        /// <returns>true if the specified Excel file is opened; otherwise, false.</returns>
        public bool OpenExcel(string fileName)
        {
            return this.OpenExcel(fileName, (string)null);
        }
        /// <summary>
        /// Opens a Microsoft Excel 2003 or Excel 2007 file from the specified file name.
        /// </summary>
        /// <param name="fileName">The name of the file to open</param>
        /// <param name="isClearInputMapKey">Gets values indicating whether an input key map is being used.</param>
        /// <returns>true if the specified Excel file is opened; otherwise, false.</returns>
        public bool OpenExcel(string fileName, bool isClearInputMapKey)
        {
            return this.OpenExcel(fileName, default(FarPoint.Excel.ExcelOpenFlags), null, null, isClearInputMapKey);
        }
        /// <summary>
        /// Opens a Microsoft Excel 2003 or Excel 2007 file from the specified file name.
        /// </summary>
        /// <param name="fileName">The name of the file to open</param>
        /// <param name="password">A string value that represents the encryption password</param>
        /// <returns>true if the specified Excel file is opened; otherwise, false.</returns>
        public bool OpenExcel(string fileName, string password)
        {
            if (fileName == null)
            {
                ArgumentNullException ex = new ArgumentNullException("fileName");
                if (!RaiseErrorWithDefaults(this.spreadView, false, 0, -1, -1, ex.Message, ex, false))
                    throw ex;
                return false;
            }
            if (fileName.Length == 0)
            {
                ArgumentException ex = new ArgumentException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.FileNameRequired"), "fileName");
                if (!RaiseErrorWithDefaults(this.spreadView, false, 0, -1, -1, ex.Message, ex, false))
                    throw ex;
                return false;
            }

            return this.OpenExcelFileBasic(fileName, -1, null, -1, null, default(FarPoint.Excel.ExcelOpenFlags), null, password);
        }

        /// <summary>
        /// Opens a Microsoft Excel 2003 or Excel 2007 file from the specified file name.
        /// </summary>
        /// <param name="fileName">The name of the file to open</param>
        /// <param name="warningList">List of items or features that cannot be converted during the open.</param>
        /// <returns>true if the specified Excel file is opened; otherwise, false.</returns>
        public bool OpenExcel(string fileName, FarPoint.Excel.ExcelWarningList warningList)
        {
            if (fileName == null)
            {
                ArgumentNullException ex = new ArgumentNullException("fileName");
                if (!RaiseErrorWithDefaults(this.spreadView, false, 0, -1, -1, ex.Message, ex, false))
                    throw ex;
                return false;
            }
            if (fileName.Length == 0)
            {
                ArgumentException ex = new ArgumentException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.FileNameRequired"), "fileName");
                if (!RaiseErrorWithDefaults(this.spreadView, false, 0, -1, -1, ex.Message, ex, false))
                    throw ex;
                return false;
            }

            return this.OpenExcelFileBasic(fileName, -1, null, -1, null, default(FarPoint.Excel.ExcelOpenFlags), warningList, null);
        }
        private bool OpenExcelFileBasic(string fileName, int sourceSheetIndex, string sourceSheetName, int targetSheetIndex, string targetSheetName, FarPoint.Excel.ExcelOpenFlags openFlags, FarPoint.Excel.ExcelWarningList warningList, string password)
        {
            return this.OpenExcelFileWithHandler(fileName, sourceSheetIndex, sourceSheetName, targetSheetIndex, targetSheetName, openFlags, warningList, password, null);
        }

        private bool OpenExcelFileWithHandler(string fileName, int sourceSheetIndex, string sourceSheetName, int targetSheetIndex, string targetSheetName, FarPoint.Excel.ExcelOpenFlags openFlags, FarPoint.Excel.ExcelWarningList warningList, string password, FarPoint.Excel.ExcelFileHandler fileHandler)
        {
            return this.OpenExcelFileInternal(fileName, sourceSheetIndex, sourceSheetName, targetSheetIndex, targetSheetName, openFlags, warningList, password, fileHandler, true);
        }

        /// <summary>
        /// Shared file open path. A file handler is used only when a new cached state is built
        /// here; an existing cached state keeps its own.
        /// </summary>
        private bool OpenExcelFileInternal(string fileName, int sourceSheetIndex, string sourceSheetName, int targetSheetIndex, string targetSheetName, FarPoint.Excel.ExcelOpenFlags openFlags, FarPoint.Excel.ExcelWarningList warningList, string password, FarPoint.Excel.ExcelFileHandler fileHandler, bool isClearInputMapKey)
        {
            if (fileName == null)
            {
                ArgumentNullException ex = new ArgumentNullException("fileName");
                if (!RaiseErrorWithDefaults(this.spreadView, false, 0, -1, -1, ex.Message, ex, false))
                    throw ex;
                return false;
            }
            if (fileName.Length == 0)
            {
                ArgumentException ex = new ArgumentException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.FileNameRequired"), "fileName");
                if (!RaiseErrorWithDefaults(this.spreadView, false, 0, -1, -1, ex.Message, ex, false))
                    throw ex;
                return false;
            }
            if (this.cachedState == null)
                this.cachedState = new ExcelFileOperations(this, fileHandler);
            bool res = false;
            if (((int)openFlags & SeparateWorkbookFlag) == SeparateWorkbookFlag)
            {
                // The handler also goes to the separate reader, so both the reading object and the
                // cached state use it.
                ExcelFileOperations m = new ExcelFileOperations(new RalraNo(), fileHandler);
                try
                {
                    res = m.OpenWorkbookCore(fileName, null, sourceSheetIndex, sourceSheetName, targetSheetIndex, targetSheetName, openFlags, warningList, password, isClearInputMapKey);
                }
                catch (Exception)
                {
                    throw;
                }
                // Copied even when res is false, matching the stream path.
                this.cachedState.CopyFrom(m);
            }
            else
            {
                try
                {
                    res = this.cachedState.OpenWorkbookCore(fileName, null, sourceSheetIndex, sourceSheetName, targetSheetIndex, targetSheetName, openFlags, warningList, password, isClearInputMapKey);

                    if (res)
                    {
                        // The control is read once into a local so the delegate refreshes the same
                        // instance.
                        NameBox nameBox = this.NameBoxControl;
                        if (nameBox != null)
                        {
                            if (nameBox.InvokeRequired)
                            {
                                nameBox.Invoke(new System.Action(delegate { nameBox.RefreshNameList(); }));
                            }
                            else
                            {
                                nameBox.RefreshNameList();
                            }
                        }

                        // Off the UI thread, the whole reset is marshalled through
                        // ResetSpreadView. On it, the status bar and layouts are refreshed
                        // directly here.
                        if (this.InvokeRequired)
                        {
                            this.Invoke(new System.Action(this.ResetSpreadView));
                        }
                        else
                        {
                            if (this.showStatusBar)
                            {
                                this.statusBar.RecalculateElements();
                            }
                            this.spreadView.ResetAllLayouts(false);
                        }
                    }
                }
                catch (Exception)
                {
                    throw;
                }
            }
            // Same release rule as the stream path: without the keep flag or the separate-workbook
            // flag, the cached state is dropped.
            if (((int)openFlags & KeepFileHandlerFlag) != KeepFileHandlerFlag
                && ((int)openFlags & SeparateWorkbookFlag) != SeparateWorkbookFlag)
                this.cachedState = null;
            return res;
        }
    }
}
