/*
 * Reads and writes spreadsheet data for the RalraNo control. It covers a binary reader for older
 * Spread files, file-type probes, and many OpenExcel and SaveExcel overloads that validate a
 * stream or file name and pass the work to a few core methods. An argument error goes to m_kv
 * first; the exception is thrown only when m_kv returns false, and otherwise the method returns
 * false. Excel work is handed to the shared _viewportHost handler, which is created on demand and
 * usually set to null after each open or save, so the next call starts with a new handler.
 * LoadWorkbookIntoView either installs a whole source workbook or copies one of its sheets into an
 * existing slot.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
    public partial class RalraNo : Control
    {
        /// <summary>
        /// A flag bit tested by both open cores. When it is set, the open runs through a temporary
        /// handler built on a new RalraNo, and the main handler is kept afterwards.
        /// </summary>
        private const FarPoint.Excel.ExcelOpenFlags ExcelOpenInSecondarySpread = (FarPoint.Excel.ExcelOpenFlags)2048;
        /// <summary>
        /// When this bit is set in the open flags, the core open methods leave _viewportHost in
        /// place instead of clearing it, so the next Excel call reuses the same handler.
        /// </summary>
        private const FarPoint.Excel.ExcelOpenFlags ExcelOpenKeepHandler = (FarPoint.Excel.ExcelOpenFlags)512;

        /// <summary>
        /// The nestable partner of ResumeRedraw: LayoutVersion counts outstanding suspends, and
        /// only the first one, taking the count from 0 to 1, makes the native call with a zero
        /// argument. Before the window handle exists it does nothing at all, so the count stays 0
        /// and a later ResumeRedraw returns early.
        /// </summary>
        internal void SuspendRedraw()
        {
            if (IsHandleCreated)
            {
                if (this.LayoutVersion == 0)
                {
                    global::NativeMethods.m_ag(Handle, global::NativeMethods.o.j, IntPtr.Zero, IntPtr.Zero);
                }
                // Every call increments the count, nested ones too, so each SuspendRedraw needs
                // exactly one matching ResumeRedraw.
                this.LayoutVersion++;
            }
        }

        /// <summary>
        /// Undoes one SuspendRedraw. Calls made with the count already at 0 are ignored. The native
        /// call with a value of 1 goes out only when the last outstanding suspend is released:
        /// after two suspends, only the second resume sends it.
        /// </summary>
        internal void ResumeRedraw()
        {
            if (this.LayoutVersion == 0)
            {
                return;
            }
            this.LayoutVersion--;
            if (this.LayoutVersion == 0)
            {
                global::NativeMethods.m_ag(Handle, global::NativeMethods.o.j, new IntPtr(1), IntPtr.Zero);
            }
        }

        /// <summary>
        /// Reads an older binary Spread file from s in chunks. The header of the first chunk picks
        /// the mode: if the second byte is 4, the file is processed as records by m_fy, each call
        /// reporting how many bytes to read next; otherwise every chunk goes as text to
        /// ReadTextData of the target sheet. A sheetIndex of -1 means the active sheet. Returns
        /// false if s cannot be read or a text parse fails.
        /// </summary>
        private bool LoadSpreadFileStream(System.IO.FileStream s, int sheetIndex)
        {
            // flag holds the result. flag2 records that the first header marked a workbook, which
            // sends later chunks down the m_fy path. count is the offset into buffer and stays 0.
            bool flag = false;
            int count = 0;
            bool flag2 = false;
            int num;
            int length = 0;
            // The chunk size for the next Read. It starts at 4096 and is replaced by each length
            // m_fy reports, as long as that length fits in the rest of the file.
            int bufLength = 4096;
            // The first header byte, kept so that every later m_fy call receives it.
            byte a = 0;
            Cursor old = Cursor.Current;
            if (s.CanRead)
            {
                flag = true;
                // Switches to the wait cursor only if it is not already showing; the cursor found
                // on entry is restored at the end.
                if (old != Cursors.WaitCursor)
                    Cursor.Current = Cursors.WaitCursor;
                while (s.Position < s.Length)
                {
                    // Each pass gets a fresh zeroed buffer, so the bytes past num in a short final
                    // read are zero and not left over from the previous chunk.
                    byte[] buffer = new byte[bufLength];
                    // Only the pass at offset 0 reads and consumes the six-byte header: one byte
                    // kept, one byte skipped, one Int32.
                    if (s.Position == 0)
                    {
                        num = s.Read(buffer, count, bufLength);
                        // The header is read through a reader over this buffer, not over s. That
                        // is why the file position has to be moved back afterwards to the byte the
                        // reader actually stopped at.
                        System.IO.MemoryStream ms = new MemoryStream(buffer);
                        System.IO.BinaryReader br = new System.IO.BinaryReader(ms);
                        a = br.ReadByte();
                        br.ReadByte();
                        br.ReadInt32();// header 
                        //number of bytes to read next time around;
                        if (4 == buffer[1])//spreadsheet 3.x workbook
                        {
                            // Workbook branch. After m_fy parses from the buffer, the file
                            // position moves back by the bytes read but not consumed. With num at
                            // 4096 and the reader at 40, Position drops by 4056, so the next Read
                            // starts at byte 40. A reported length becomes the next chunk size
                            // only if it is positive and no larger than what remains; otherwise
                            // the size falls back to 4096.
                            length = m_fy(br, sheetIndex, a);
                            s.Position -= (num - br.BaseStream.Position);
                            if (length > 0 && length <= s.Length - s.Position)
                                bufLength = length;
                            else
                                bufLength = 4096;
                            // From here on, every chunk goes to m_fy instead of ReadTextData.
                            flag2 = true;
                            br.Close();
                        }
                        else//assume it's a spreadsheet 3.x sheet
                        {
                            // Text branch: the whole first chunk, header bytes included, is parsed
                            // by the chosen sheet. A parse exception goes to m_kv with the message
                            // "Invalid file type" and sets the result to false, but the loop still
                            // reads the remaining chunks.
                            SheetView activeSheet = sheetIndex == -1 ? ActiveSheet : Sheets[sheetIndex];
                            try
                            {
                                flag = activeSheet.ReadTextData(buffer);
                            }
                            catch (Exception ex)
                            {
                                flag = false;
                                m_kv(spreadView, false, EditError.NoReason, -1, -1, "Invalid file type", ex, false);
                            }
                        }
                    }
                    else
                    {
                        // Later chunks. In workbook mode a chunk is parsed only when more than 6
                        // bytes came back. A shorter read is skipped, and since Read has already
                        // advanced the position by num, the loop moves on.
                        num = s.Read(buffer, count, bufLength);
                        if (num > 6 && flag2)
                        {
                            System.IO.MemoryStream ms = new MemoryStream(buffer);
                            System.IO.BinaryReader br = new System.IO.BinaryReader(ms);
                            length = m_fy(br, sheetIndex, a);
                            // The same rewind-and-resize step as on the first pass, keeping the
                            // file aligned with where m_fy stopped.
                            s.Position -= (num - br.BaseStream.Position);
                            if (length > 0 && length <= s.Length - s.Position)
                                bufLength = length;
                            else
                                bufLength = 4096;
                            br.Close();
                        }
                        else if (!flag2)
                        {
                            // In text mode each later raw chunk also goes to ReadTextData. flag is
                            // overwritten each time, so the returned result reflects only the last
                            // chunk parsed.
                            SheetView activeSheet = sheetIndex == -1 ? ActiveSheet : Sheets[sheetIndex];
                            try
                            {
                                flag = activeSheet.ReadTextData(buffer);
                            }
                            catch (Exception ex)
                            {
                                flag = false;
                                m_kv(spreadView, false, EditError.NoReason, -1, -1, "Invalid file type", ex, false);
                            }
                        }
                    }
                }

                // After loading, walks the sheets from last to first and sets fontCache and
                // heightCache to null on each. Only for the sheet at index 0, when heightCache is
                // present and its first entry is 0, is the first fontCache entry disposed before
                // that.
                for (int i = Sheets.Count - 1; i >= 0; i--)
                {
                    var k = Sheets[i];
                    if (i == 0)
                    {
                        if (k.heightCache != null && k.heightCache[i] == 0)
                            k.fontCache[i].Dispose();
                    }
                    k.fontCache = null;
                    k.heightCache = null;
                }

            }
            // Restores the cursor that was current on entry. This is also reached when s cannot be
            // read, in which case flag stays false.
            Cursor.Current = old;
            return flag;
        }

        /// <summary> 
        /// Determines if the specified file is a Spread XML document
        /// </summary>
        /// <param name="fileName">The file to read</param>
        public bool IsSpreadXmlFile(string fileName)
        {
            // Delegates fully to the serializer; no null or empty check is made here.
            return Model.SpreadSerializer.IsSpreadXmlFile(fileName);
        }

        /// <summary> 
        /// Determines if the specified file is a Spread 3.0 Sheet
        /// </summary>
        /// <param name="fileName">The file to read from</param>
        public bool IsSpreadSSFile(string fileName)
        {
            // Opens the file read-only and looks only at its first bytes. It returns true when at
            // least 3 bytes are read and the second is 4, the same test LoadSpreadFileStream uses
            // to choose its workbook path. A missing or locked file throws from the FileStream
            // constructor; the catch rethrows it unchanged, and the finally closes the stream only
            // if it was opened.
            bool flag = false;
            System.IO.FileStream s = null;
            try
            {
                s = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                if (s.CanRead)
                {
                    byte[] buffer = new byte[4];
                    // A file of 0 to 2 bytes gives num of 2 or less and therefore false.
                    int num = s.Read(buffer, 0, 4);
                    //check for a 3.x workbook:SPREADSHEET:WORKBOOK or 3.x sheet
                    if (num > 2 && 4 == buffer[1])
                        flag = true;
                    else
                        flag = false;

                }
                return flag;
            }
            catch
            {
                throw;
            }
            finally
            {
                if (s != null)
                {
                    s.Close();
                }
            }
        }

        /// <summary>
        /// Determines if the specified file is an Excel file. Excel 97 to 2010 files are supported. Excel files will be identified and returned EXCEL_97, EXCEL_2007 or EXCEL_2010.
        /// </summary>
        /// <param name="fileName">The file to read</param>
        /// <returns>True if file is an Excel file, else false</returns>
        public bool IsExcelFile(string fileName)
        {
            // The detected workbook type is thrown away; only the yes or no answer is returned.
            FarPoint.Excel.ExcelWorkbookType workbookType = 0;
            return IsExcelFile(fileName, ref workbookType);
        }

        /// <summary>
        /// Determines if the specified file is an Excel file. Excel 97 to 2010 files are supported. Excel files will be identified and returned EXCEL_97, EXCEL_2007 or EXCEL_2010.
        /// </summary>
        /// <param name="fileName">The file to read</param>
        /// <param name="workbookType">Out: Returns Excel workbook type, excel version and excel format</param>
        /// <param name="isEncrypt">Out: Returns true if the Excel file is encrypted.</param>
        /// <returns>True if file is an Excel file, else false</returns>
        public bool IsExcelFile(string fileName, ref FarPoint.Excel.ExcelWorkbookType workbookType, out bool isEncrypt)
        {
            // Validation runs before the handler is touched. A null or empty name goes to m_kv,
            // and the exception is thrown only when m_kv returns false; otherwise the result is
            // false with isEncrypt false.
            bool isExcelFile = true;
            isEncrypt = false;
            if (fileName == null)
            {
                Exception ex = new ArgumentNullException("fileName");
                if (!m_kv(spreadView, false, EditError.NoReason, -1, -1, ex.Message, ex, false))
                {
                    throw ex;
                }
                return false;
            }
            if (fileName != null && fileName.Length == 0)
            {
                Exception ex2 = new ArgumentException(global::SpreadResources.Strings.GetString("RalraNo.FileNameRequired"), "fileName");
                if (!m_kv(spreadView, false, EditError.NoReason, -1, -1, ex2.Message, ex2, false))
                {
                    throw ex2;
                }
                return false;
            }

            // Creates the handler on demand. Unlike the open and save paths, this method leaves it
            // set afterwards, so the next Excel call reuses it.
            if (_viewportHost == null)
            {
                _viewportHost = new global::ExcelIoHandler(this);
            }
            // m_c supplies the answer and fills workbookType and isEncrypt. Because workbookType
            // is passed by ref, the caller's value goes in as the starting value.
            isExcelFile = _viewportHost.m_c(fileName, ref workbookType, out isEncrypt);
            return isExcelFile;
        }

        /// <summary>
        /// Determines if the specified file is an Excel file. Excel 97 to 2010 files are supported. Excel files will be identified and returned EXCEL_97, EXCEL_2007 or EXCEL_2010.
        /// </summary>
        /// <param name="fileName">The file to read</param>
        /// <param name="workbookType">Out: Returns Excel workbook type, excel version and excel format</param>
        /// <returns>True if file is an Excel file, else false</returns>
        public bool IsExcelFile(string fileName, ref FarPoint.Excel.ExcelWorkbookType workbookType)
        {
            bool isEncrypt;
            // Drops the encryption result of the full overload.
            return IsExcelFile(fileName, ref workbookType, out isEncrypt);
        }

        /// <summary>
        /// Determines if the specified stream is an Excel file. Excel 97 to 2010 files are supported. 
        /// Excel files will be identified and returned EXCEL_97, EXCEL_2007 or EXCEL_2010.
        /// </summary>
        /// <param name="stream">The stream to read</param>
        /// <param name="workbookType">Out: Returns Excel workbook type, excel version and excel format</param>
        /// <returns>True if file is an Excel file, else false</returns>
        public bool IsExcelStream(System.IO.Stream stream, ref FarPoint.Excel.ExcelWorkbookType workbookType)
        {
            // Drops the encryption result of the full overload.
            bool isEncrypt;
            return IsExcelStream(stream, ref workbookType, out isEncrypt);
        }

        /// <summary>
        /// Determines if the specified stream is an Excel file. Excel 97 to 2010 files are supported.
        /// </summary>
        /// <param name="stream">The stream to read</param>
        /// <returns>True if file is an Excel file, else false</returns>
        public bool IsExcelStream(System.IO.Stream stream)
        {
            FarPoint.Excel.ExcelWorkbookType workbookType = 0;
            return IsExcelStream(stream, ref workbookType);
        }

        /// <summary>
        /// Determines if the specified stream is an Excel file. Excel 97 to 2010 files are supported. 
        /// Excel files will be identified and returned EXCEL_97, EXCEL_2007 or EXCEL_2010.
        /// </summary>
        /// <param name="stream">The stream to read</param>
        /// <param name="workbookType">Out: Returns Excel workbook type, excel version and excel format</param>
        /// <param name="isEncrypt">Out: Returns true if the Excel file is encrypted.</param>
        /// <returns>True if file is an Excel file, else false</returns>
        public bool IsExcelStream(System.IO.Stream stream, ref FarPoint.Excel.ExcelWorkbookType workbookType, out bool isEncrypt)
        {
            // Same validation as IsExcelFile, except that a stream of zero length counts as empty.
            // Reading Length needs a stream that supports seeking; on one that does not, .NET
            // throws NotSupportedException before any check here can run.
            bool isExcelFile = true;
            isEncrypt = false;
            if (stream == null)
            {
                Exception ex = new ArgumentNullException("stream");
                if (!m_kv(spreadView, false, EditError.NoReason, -1, -1, ex.Message, ex, false))
                {
                    throw ex;
                }
                return false;
            }

            if (stream.Length == 0)
            {
                Exception ex2 = new ArgumentException(global::SpreadResources.Strings.GetString("RalraNo.StreamRequired"), "stream");
                if (!m_kv(spreadView, false, EditError.NoReason, -1, -1, ex2.Message, ex2, false))
                {
                    throw ex2;
                }
                return false;
            }

            if (_viewportHost == null)
            {
                _viewportHost = new global::ExcelIoHandler(this);
            }
            // m_s does the detection. The handler created here stays in _viewportHost afterwards.
            isExcelFile = _viewportHost.m_s(stream, ref workbookType, out isEncrypt);
            return isExcelFile;
        }

        public bool OpenExcel(System.IO.Stream stream, FarPoint.Excel.ExcelOpenFlags openFlags)
        {
            // Passes string.Empty as the password, while the stream overloads without a password
            // parameter pass null.
            return OpenExcel(stream, openFlags, string.Empty);
        }

        /// <summary>
        /// Validates stream, then goes through OpenExcelStreamInternal, which always opens the
        /// whole workbook with no warning list and with isClearInputMapKey true.
        /// </summary>
        public bool OpenExcel(System.IO.Stream stream, FarPoint.Excel.ExcelOpenFlags openFlags, string password)
        {
            if (stream == null)
            {
                Exception ex = new ArgumentNullException("stream");
                if (!m_kv(spreadView, false, EditError.NoReason, -1, -1, ex.Message, ex, false))
                {
                    throw ex;
                }
                return false;
            }
            if (stream.Length == 0)
            {
                Exception ex2 = new ArgumentException(global::SpreadResources.Strings.GetString("RalraNo.StreamRequired"), "stream");
                if (!m_kv(spreadView, false, EditError.NoReason, -1, -1, ex2.Message, ex2, false))
                {
                    throw ex2;
                }
                return false;
            }

            return OpenExcelStreamInternal(stream, -1, null, -1, null, openFlags, null, password);
        }

        public bool OpenExcel(System.IO.Stream stream, FarPoint.Excel.ExcelOpenFlags openFlags, FarPoint.Excel.ExcelWarningList warningList)
        {
            // Chains to the four-argument overload with a null password, which in turn adds
            // isClearInputMapKey true.
            return OpenExcel(stream, openFlags, warningList, (string)null);
        }

        public bool OpenExcel(System.IO.Stream stream, FarPoint.Excel.ExcelOpenFlags openFlags, FarPoint.Excel.ExcelWarningList warningList, string password)
        {
            return OpenExcel(stream, openFlags, warningList, password, true);
        }

        /// <summary>
        /// The full public stream overload. After validation it calls OpenExcelStreamCore directly,
        /// so this is the route by which a caller's isClearInputMapKey value reaches the core; the
        /// Internal forwarder always passes true.
        /// </summary>
        public bool OpenExcel(System.IO.Stream stream, FarPoint.Excel.ExcelOpenFlags openFlags, FarPoint.Excel.ExcelWarningList warningList, string password, bool isClearInputMapKey)
        {
            if (stream == null)
            {
                Exception ex = new ArgumentNullException("stream");
                if (!m_kv(spreadView, false, EditError.NoReason, -1, -1, ex.Message, ex, false))
                {
                    throw ex;
                }
                return false;
            }
            if (stream.Length == 0)
            {
                Exception ex2 = new ArgumentException(global::SpreadResources.Strings.GetString("RalraNo.StreamRequired"), "stream");
                if (!m_kv(spreadView, false, EditError.NoReason, -1, -1, ex2.Message, ex2, false))
                {
                    throw ex2;
                }
                return false;
            }

            return OpenExcelStreamCore(stream, -1, null, -1, null, openFlags, warningList, password, isClearInputMapKey);
        }

        /// <summary>
        /// A fixed-argument forwarder. The sheetId, sheetId2, bookOrSheetId and bookOrSheetId2
        /// values it receives are not passed on; the core always gets -1, null, -1, null and
        /// isClearInputMapKey true.
        /// </summary>
        private bool OpenExcelStreamInternal(System.IO.Stream inputStream, int sheetId, string sheetId2, int bookOrSheetId, string bookOrSheetId2, FarPoint.Excel.ExcelOpenFlags openFlags, FarPoint.Excel.ExcelWarningList warningList, string password)
        {
            return OpenExcelStreamCore(inputStream, -1, null, -1, null, openFlags, warningList, password, true);
        }

        /// <summary>
        /// Core of every stream open. It rechecks the stream, makes sure _viewportHost exists, and
        /// reads the workbook either directly into this control or through a temporary handler,
        /// depending on ExcelOpenInSecondarySpread. On success it syncs each sheet's view type and
        /// repaints on the UI thread. At the end it clears the shared handler unless
        /// ExcelOpenKeepHandler or ExcelOpenInSecondarySpread is set.
        /// </summary>
        private bool OpenExcelStreamCore(System.IO.Stream inputStream, int sheetId, string sheetId2, int bookOrSheetId, string bookOrSheetId2, FarPoint.Excel.ExcelOpenFlags openFlags, FarPoint.Excel.ExcelWarningList warningList, string password, bool isClearInputMapKey)
        {
            if (inputStream == null)
            {
                Exception ex = new ArgumentNullException("stream");
                if (!m_kv(spreadView, false, EditError.NoReason, -1, -1, ex.Message, ex, false))
                {
                    throw ex;
                }
                return false;
            }
            if (inputStream.Length == 0)
            {
                Exception ex2 = new ArgumentException(global::SpreadResources.Strings.GetString("RalraNo.StreamRequired"), "stream");
                if (!m_kv(spreadView, false, EditError.NoReason, -1, -1, ex2.Message, ex2, false))
                {
                    throw ex2;
                }
                return false;
            }

            // Created before the flag test because both branches use it: the secondary branch
            // hands the temporary result to it through m_v.
            if (_viewportHost == null)
            {
                _viewportHost = new global::ExcelIoHandler(this);
            }
            bool result = false;
            // With this flag the file is read into a handler built on a new, separate RalraNo,
            // and m_v then hands the result to this control's handler. That happens whether or not
            // the open succeeded.
            if ((openFlags & ExcelOpenInSecondarySpread) == ExcelOpenInSecondarySpread)
            {
                //opens file in secondary spread, commits to main
                global::ExcelIoHandler tempHandler = new global::ExcelIoHandler(new RalraNo());
                // Passes null for the file name along with inputStream; the file core does the
                // reverse.
                result = tempHandler.m_e(null, inputStream, sheetId, sheetId2, bookOrSheetId, bookOrSheetId2, openFlags, warningList, password, isClearInputMapKey);
                _viewportHost.m_v(tempHandler);
            }
            else
            {
                // Direct path: reads into this control's own handler.
                result = _viewportHost.m_e(null, inputStream, sheetId, sheetId2, bookOrSheetId, bookOrSheetId2, openFlags, warningList, password, isClearInputMapKey);
                // The formula name box is refreshed only after a successful direct open, on its
                // own UI thread when the call comes from another thread. The secondary-spread path
                // skips this step.
                NameBox nameBox = FormulaNameBox;
                if (result && nameBox != null)
                {
                    if (nameBox.InvokeRequired)
                    {
                        nameBox.Invoke(new Action(() => nameBox.RefreshNameList()));
                    }
                    else
                    {
                        nameBox.RefreshNameList();
                    }
                }
            }
            // Runs after either branch, including a successful secondary-spread open.
            if (result)
            {
                Action afterOpen = () =>
                {
                    // Each SheetView takes its View setting from the view type of its underlying
                    // worksheet. In design mode, sheets that are not yet sited are registered as
                    // components with their index, and their drawing container, if any, gets m_cd.
                    bool designMode = DesignMode;
                    for (int i = 0; i < SheetCount; i++)
                    {
                        SheetView sheet = Sheets[i];
                        sheet.View = ((GrapeCity.Spreadsheet.Worksheet)Sheets[i].Worksheet).View.Type;
                        if (designMode && sheet.Site == null)
                        {
                            Sheets.RegisterSheetComponent(sheet, i);
                            if ((object)sheet.DrawingContainer != null)
                            {
                                sheet.DrawingContainer.m_cd();
                            }
                        }
                    }
                    // The status bar is updated through m_d only when SheetViewDefaults is true;
                    // Invalidate then queues a full repaint.
                    if (SheetViewDefaults)
                    {
                        statusBar.m_d();
                    }
                    Invalidate();
                };
                // The sheet sync, the status bar and the repaint must run on the UI thread, so
                // calls from another thread are marshalled through Invoke.
                if (InvokeRequired)
                {
                    Invoke(afterOpen);
                }
                else
                {
                    afterOpen();
                }
            }
            // Cleanup rule: with NoFlagsSet the handler is set to null; with ExcelOpenKeepHandler,
            // ExcelOpenInSecondarySpread, or both, it survives. This happens whether or not the
            // open succeeded.
            if ((openFlags & ExcelOpenKeepHandler) != ExcelOpenKeepHandler && (openFlags & ExcelOpenInSecondarySpread) != ExcelOpenInSecondarySpread)
            {
                _viewportHost = null;
            }
            return result;
        }

        public bool OpenExcel(System.IO.Stream stream)
        {
            // Null password. The string overload validates and then opens with NoFlagsSet, so the
            // handler is discarded afterwards.
            return OpenExcel(stream, (string)null);
        }

        public bool OpenExcel(System.IO.Stream stream, bool isClearInputMapKey)
        {
            // Goes through the full overload so that the caller's isClearInputMapKey reaches
            // OpenExcelStreamCore, with no flags, no warning list and no password.
            return OpenExcel(stream, FarPoint.Excel.ExcelOpenFlags.NoFlagsSet, (FarPoint.Excel.ExcelWarningList)null, (string)null, isClearInputMapKey);
        }

        public bool OpenExcel(System.IO.Stream stream, string password)
        {
            if (stream == null)
            {
                Exception ex = new ArgumentNullException("stream");
                if (!m_kv(spreadView, false, EditError.NoReason, -1, -1, ex.Message, ex, false))
                {
                    throw ex;
                }
                return false;
            }
            if (stream.Length == 0)
            {
                Exception ex2 = new ArgumentException(global::SpreadResources.Strings.GetString("RalraNo.StreamRequired"), "stream");
                if (!m_kv(spreadView, false, EditError.NoReason, -1, -1, ex2.Message, ex2, false))
                {
                    throw ex2;
                }
                return false;
            }
            return OpenExcelStreamInternal(stream, -1, null, -1, null, FarPoint.Excel.ExcelOpenFlags.NoFlagsSet, null, password);
        }

        /// <summary>
        /// Passes warningList on, but with a null password and NoFlagsSet.
        /// </summary>
        public bool OpenExcel(System.IO.Stream stream, FarPoint.Excel.ExcelWarningList warningList)
        {
            if (stream == null)
            {
                Exception ex = new ArgumentNullException("stream");
                if (!m_kv(spreadView, false, EditError.NoReason, -1, -1, ex.Message, ex, false))
                {
                    throw ex;
                }
                return false;
            }
            if (stream.Length == 0)
            {
                Exception ex2 = new ArgumentException(global::SpreadResources.Strings.GetString("RalraNo.StreamRequired"), "stream");
                if (!m_kv(spreadView, false, EditError.NoReason, -1, -1, ex2.Message, ex2, false))
                {
                    throw ex2;
                }
                return false;
            }
            return OpenExcelStreamInternal(stream, -1, null, -1, null, FarPoint.Excel.ExcelOpenFlags.NoFlagsSet, warningList, null);
        }

        public static string[] GetExcelSheetNames(System.IO.Stream stream)
        {
            return GetExcelSheetNames(stream, (string)null);
        }

        /// <summary>
        /// Static, so there is no control instance to report to: a null or empty stream always
        /// throws instead of going through m_kv. The names come from ExcelIoHandler.m_t without
        /// creating or touching any instance handler.
        /// </summary>
        public static string[] GetExcelSheetNames(System.IO.Stream stream, string password)
        {
            if (stream == null)
            {
                Exception ex = new ArgumentNullException("stream");
                throw ex;
            }
            if (stream.Length == 0)
            {
                Exception ex2 = new ArgumentException(global::SpreadResources.Strings.GetString("RalraNo.StreamRequired"), "stream");
                throw ex2;
            }
            return global::ExcelIoHandler.m_t(stream, password);
        }

        public bool SaveExcel(System.IO.Stream stream)
        {
            return SaveExcel(stream, (string)null);
        }

        /// <summary>
        /// Creates the handler here, although the four-argument overload it calls would also create
        /// it. The save still ends with the handler cleared.
        /// </summary>
        public bool SaveExcel(System.IO.Stream stream, string password)
        {
            if (stream == null)
            {
                Exception ex = new ArgumentNullException("stream");
                if (!m_kv(spreadView, false, EditError.NoReason, -1, -1, ex.Message, ex, false))
                {
                    throw ex;
                }
                return false;
            }
            if (_viewportHost == null)
            {
                _viewportHost = new global::ExcelIoHandler(this);
            }
            return SaveExcel(stream, FarPoint.Excel.ExcelSaveFlags.NoFlagsSet, (FarPoint.Excel.ExcelWarningList)null, password);
        }

        /// <summary>
        /// None of the save overloads checks for zero length, so an empty stream is accepted as the
        /// target to write into.
        /// </summary>
        public bool SaveExcel(System.IO.Stream stream, FarPoint.Excel.ExcelWarningList warningList)
        {
            if (stream == null)
            {
                Exception ex = new ArgumentNullException("stream");
                if (!m_kv(spreadView, false, EditError.NoReason, -1, -1, ex.Message, ex, false))
                {
                    throw ex;
                }
                return false;
            }
            return SaveExcel(stream, FarPoint.Excel.ExcelSaveFlags.NoFlagsSet, warningList, (string)null);
        }

        public bool SaveExcel(System.IO.Stream stream, FarPoint.Excel.ExcelSaveFlags saveFlags)
        {
            return SaveExcel(stream, saveFlags, (string)null);
        }

        public bool SaveExcel(System.IO.Stream stream, FarPoint.Excel.ExcelSaveFlags saveFlags, string password)
        {
            if (stream == null)
            {
                Exception ex = new ArgumentNullException("stream");
                if (!m_kv(spreadView, false, EditError.NoReason, -1, -1, ex.Message, ex, false))
                {
                    throw ex;
                }
                return false;
            }
            return SaveExcel(stream, saveFlags, (FarPoint.Excel.ExcelWarningList)null, password);
        }

        public bool SaveExcel(System.IO.Stream stream, FarPoint.Excel.ExcelSaveFlags saveFlags, FarPoint.Excel.ExcelWarningList warningList)
        {
            return SaveExcel(stream, saveFlags, warningList, (string)null);
        }

        /// <summary>
        /// Core of the stream saves: m_u writes the workbook with the given flags, warning list and
        /// password. _viewportHost is set to null after every save, whatever the flags, so a
        /// handler kept by an earlier open with ExcelOpenKeepHandler does not survive a save.
        /// </summary>
        public bool SaveExcel(System.IO.Stream stream, FarPoint.Excel.ExcelSaveFlags saveFlags, FarPoint.Excel.ExcelWarningList warningList, string password)
        {
            bool result;
            if (stream == null)
            {
                Exception ex = new ArgumentNullException("stream");
                if (!m_kv(spreadView, false, EditError.NoReason, -1, -1, ex.Message, ex, false))
                {
                    throw ex;
                }
                return false;
            }
            if (_viewportHost == null)
            {
                _viewportHost = new global::ExcelIoHandler(this);
            }
            result = _viewportHost.m_u(stream, saveFlags, warningList, password);
            _viewportHost = null;
            return result;
        }

        public bool SaveExcel(string fileName, FarPoint.Excel.ExcelSaveFlags saveFlags)
        {
            // string.Empty as the password, matching the stream overload with flags.
            return SaveExcel(fileName, saveFlags, string.Empty);
        }

        public bool SaveExcel(string fileName, FarPoint.Excel.ExcelSaveFlags saveFlags, string password)
        {
            if (fileName == null)
            {
                Exception ex = new ArgumentNullException("fileName");
                if (!m_kv(spreadView, false, EditError.NoReason, -1, -1, ex.Message, ex, false))
                {
                    throw ex;
                }
                return false;
            }
            if (fileName.Length == 0)
            {
                Exception ex2 = new ArgumentException(global::SpreadResources.Strings.GetString("RalraNo.FileNameRequired"), "fileName");
                if (!m_kv(spreadView, false, EditError.NoReason, -1, -1, ex2.Message, ex2, false))
                {
                    throw ex2;
                }
                return false;
            }
            return SaveExcel(fileName, saveFlags, (FarPoint.Excel.ExcelWarningList)null, password);
        }

        public bool SaveExcel(string fileName, FarPoint.Excel.ExcelSaveFlags saveFlags, FarPoint.Excel.ExcelWarningList warningList)
        {
            return SaveExcel(fileName, saveFlags, warningList, (string)null);
        }

        /// <summary>
        /// File counterpart of the stream save core. It follows the same validation pattern plus an
        /// empty-name check, writes through m_p, and then always clears the handler.
        /// </summary>
        public bool SaveExcel(string fileName, FarPoint.Excel.ExcelSaveFlags saveFlags, FarPoint.Excel.ExcelWarningList warningList, string password)
        {
            bool result;
            if (fileName == null)
            {
                Exception ex = new ArgumentNullException("fileName");
                if (!m_kv(spreadView, false, EditError.NoReason, -1, -1, ex.Message, ex, false))
                {
                    throw ex;
                }
                return false;
            }
            if (fileName.Length == 0)
            {
                Exception ex2 = new ArgumentException(global::SpreadResources.Strings.GetString("RalraNo.FileNameRequired"), "fileName");
                if (!m_kv(spreadView, false, EditError.NoReason, -1, -1, ex2.Message, ex2, false))
                {
                    throw ex2;
                }
                return false;
            }
            if (_viewportHost == null)
            {
                _viewportHost = new global::ExcelIoHandler(this);
            }
            result = _viewportHost.m_p(fileName, saveFlags, warningList, password);
            _viewportHost = null;
            return result;
        }

        public bool OpenExcel(string fileName, FarPoint.Excel.ExcelOpenFlags openFlags)
        {
            return OpenExcel(fileName, openFlags, string.Empty);
        }

        /// <summary>
        /// Validates the name, then opens through OpenExcelFileInternal with no warning list and
        /// with isClearInputMapKey true.
        /// </summary>
        public bool OpenExcel(string fileName, FarPoint.Excel.ExcelOpenFlags openFlags, string password)
        {
            if (fileName == null)
            {
                Exception ex = new ArgumentNullException("fileName");
                if (!m_kv(spreadView, false, EditError.NoReason, -1, -1, ex.Message, ex, false))
                {
                    throw ex;
                }
                return false;
            }
            if (fileName.Length == 0)
            {
                Exception ex2 = new ArgumentException(global::SpreadResources.Strings.GetString("RalraNo.FileNameRequired"), "fileName");
                if (!m_kv(spreadView, false, EditError.NoReason, -1, -1, ex2.Message, ex2, false))
                {
                    throw ex2;
                }
                return false;
            }
            return OpenExcelFileInternal(fileName, -1, null, -1, null, openFlags, null, password);
        }

        public bool OpenExcel(string fileName, FarPoint.Excel.ExcelOpenFlags openFlags, FarPoint.Excel.ExcelWarningList warningList)
        {
            return OpenExcel(fileName, openFlags, warningList, (string)null);
        }

        public bool OpenExcel(string fileName, FarPoint.Excel.ExcelOpenFlags openFlags, FarPoint.Excel.ExcelWarningList warningList, string password)
        {
            return OpenExcel(fileName, openFlags, warningList, password, true);
        }

        /// <summary>
        /// The file route by which the caller's isClearInputMapKey reaches OpenExcelFileCore; no
        /// custom file handler is passed.
        /// </summary>
        public bool OpenExcel(string fileName, FarPoint.Excel.ExcelOpenFlags openFlags, FarPoint.Excel.ExcelWarningList warningList, string password, bool isClearInputMapKey)
        {
            if (fileName == null)
            {
                Exception ex = new ArgumentNullException("fileName");
                if (!m_kv(spreadView, false, EditError.NoReason, -1, -1, ex.Message, ex, false))
                {
                    throw ex;
                }
                return false;
            }
            if (fileName.Length == 0)
            {
                Exception ex2 = new ArgumentException(global::SpreadResources.Strings.GetString("RalraNo.FileNameRequired"), "fileName");
                if (!m_kv(spreadView, false, EditError.NoReason, -1, -1, ex2.Message, ex2, false))
                {
                    throw ex2;
                }
                return false;
            }
            return OpenExcelFileCore(fileName, -1, null, -1, null, openFlags, warningList, password, null, isClearInputMapKey);
        }

        public bool OpenExcel(string fileName)
        {
            return OpenExcel(fileName, (string)null);
        }

        public bool OpenExcel(string fileName, bool isClearInputMapKey)
        {
            // No flags, warning list or password; only isClearInputMapKey comes from the caller.
            return OpenExcel(fileName, FarPoint.Excel.ExcelOpenFlags.NoFlagsSet, (FarPoint.Excel.ExcelWarningList)null, (string)null, isClearInputMapKey);
        }

        public bool OpenExcel(string fileName, string password)
        {
            if (fileName == null)
            {
                Exception ex = new ArgumentNullException("fileName");
                if (!m_kv(spreadView, false, EditError.NoReason, -1, -1, ex.Message, ex, false))
                {
                    throw ex;
                }
                return false;
            }
            if (fileName.Length == 0)
            {
                Exception ex2 = new ArgumentException(global::SpreadResources.Strings.GetString("RalraNo.FileNameRequired"), "fileName");
                if (!m_kv(spreadView, false, EditError.NoReason, -1, -1, ex2.Message, ex2, false))
                {
                    throw ex2;
                }
                return false;
            }
            return OpenExcelFileInternal(fileName, -1, null, -1, null, FarPoint.Excel.ExcelOpenFlags.NoFlagsSet, null, password);
        }

        public bool OpenExcel(string fileName, FarPoint.Excel.ExcelWarningList warningList)
        {
            if (fileName == null)
            {
                Exception ex = new ArgumentNullException("fileName");
                if (!m_kv(spreadView, false, EditError.NoReason, -1, -1, ex.Message, ex, false))
                {
                    throw ex;
                }
                return false;
            }
            if (fileName.Length == 0)
            {
                Exception ex2 = new ArgumentException(global::SpreadResources.Strings.GetString("RalraNo.FileNameRequired"), "fileName");
                if (!m_kv(spreadView, false, EditError.NoReason, -1, -1, ex2.Message, ex2, false))
                {
                    throw ex2;
                }
                return false;
            }
            return OpenExcelFileInternal(fileName, -1, null, -1, null, FarPoint.Excel.ExcelOpenFlags.NoFlagsSet, warningList, null);
        }

        /// <summary>
        /// Unlike the stream forwarder, this one passes its sheet and book ids through. It adds a
        /// null fileHandler.
        /// </summary>
        private bool OpenExcelFileInternal(string fileName, int sheetId, string sheetId2, int bookOrSheetId, string bookOrSheetId2, FarPoint.Excel.ExcelOpenFlags openFlags, FarPoint.Excel.ExcelWarningList warningList, string password)
        {
            return OpenExcelFileWithHandler(fileName, sheetId, sheetId2, bookOrSheetId, bookOrSheetId2, openFlags, warningList, password, null);
        }

        /// <summary>
        /// Passes its fileHandler to the core, with isClearInputMapKey fixed to true.
        /// </summary>
        private bool OpenExcelFileWithHandler(string fileName, int sheetId, string sheetId2, int bookOrSheetId, string bookOrSheetId2, FarPoint.Excel.ExcelOpenFlags openFlags, FarPoint.Excel.ExcelWarningList warningList, string password, FarPoint.Excel.ExcelFileHandler fileHandler)
        {
            return OpenExcelFileCore(fileName, sheetId, sheetId2, bookOrSheetId, bookOrSheetId2, openFlags, warningList, password, fileHandler, true);
        }

        /// <summary>
        /// Core of every file open, parallel to OpenExcelStreamCore with some differences.
        /// fileHandler is given to any handler built here. After a successful direct open it
        /// refreshes the name box, then either marshals m_oe onto the UI thread or updates the
        /// status bar and calls ResetAllLayouts inline. The secondary path does neither, and there
        /// is no per-sheet view sync here. The same handler cleanup rule applies at the end.
        /// </summary>
        private bool OpenExcelFileCore(string fileName, int sheetId, string sheetId2, int bookOrSheetId, string bookOrSheetId2, FarPoint.Excel.ExcelOpenFlags openFlags, FarPoint.Excel.ExcelWarningList warningList, string password, FarPoint.Excel.ExcelFileHandler fileHandler, bool isClearInputMapKey)
        {
            if (fileName == null)
            {
                Exception ex = new ArgumentNullException("fileName");
                if (!m_kv(spreadView, false, EditError.NoReason, -1, -1, ex.Message, ex, false))
                {
                    throw ex;
                }
                return false;
            }
            if (fileName.Length == 0)
            {
                Exception ex2 = new ArgumentException(global::SpreadResources.Strings.GetString("RalraNo.FileNameRequired"), "fileName");
                if (!m_kv(spreadView, false, EditError.NoReason, -1, -1, ex2.Message, ex2, false))
                {
                    throw ex2;
                }
                return false;
            }
            if (_viewportHost == null)
            {
                // An existing handler, such as one kept by ExcelOpenKeepHandler, is reused as it
                // is, so fileHandler only reaches a handler built here or the temporary one.
                _viewportHost = new global::ExcelIoHandler(this, fileHandler);
            }
            bool result = false;
            if ((openFlags & ExcelOpenInSecondarySpread) == ExcelOpenInSecondarySpread)
            {
                //opens file in secondary spread, commits to main
                global::ExcelIoHandler tempHandler = new global::ExcelIoHandler(new RalraNo(), fileHandler);
                // The file name is passed and the stream argument is null.
                result = tempHandler.m_e(fileName, null, sheetId, sheetId2, bookOrSheetId, bookOrSheetId2, openFlags, warningList, password, isClearInputMapKey);
                _viewportHost.m_v(tempHandler);
            }
            else
            {
                result = _viewportHost.m_e(fileName, null, sheetId, sheetId2, bookOrSheetId, bookOrSheetId2, openFlags, warningList, password, isClearInputMapKey);
                if (result)
                {
                    NameBox nameBox = FormulaNameBox;
                    if (nameBox != null)
                    {
                        if (nameBox.InvokeRequired)
                        {
                            nameBox.Invoke(new Action(() => nameBox.RefreshNameList()));
                        }
                        else
                        {
                            nameBox.RefreshNameList();
                        }
                    }
                    // From another thread the whole post-open step is m_oe, run through Invoke. On
                    // the UI thread the status bar update and ResetAllLayouts(false) run directly.
                    if (InvokeRequired)
                    {
                        Invoke(new Action(m_oe));
                    }
                    else
                    {
                        if (SheetViewDefaults)
                        {
                            statusBar.m_d();
                        }
                        spreadView.ResetAllLayouts(false);
                    }
                }
            }
            // Same rule as in the stream core: the handler is cleared unless it is kept or the
            // open went through a secondary spread.
            if ((openFlags & ExcelOpenKeepHandler) != ExcelOpenKeepHandler && (openFlags & ExcelOpenInSecondarySpread) != ExcelOpenInSecondarySpread)
            {
                _viewportHost = null;
            }
            return result;
        }

        /// <summary>
        /// Installs data from sourceBook. With sheetId -1 the whole book becomes this control's
        /// workbook. Otherwise the sheet at bookOrSheetId (0 when it is -1) replaces the contents
        /// of this control's sheet at sheetId. Both paths end with m_jk and m_jh on the root
        /// workbook and return true.
        /// </summary>
        internal bool LoadWorkbookIntoView(global::RalraNoWorkbook sourceBook, int sheetId, int bookOrSheetId, FarPoint.Excel.ExcelOpenFlags openFlags)
        {
            if (sheetId == -1)
            {
                // Whole-book path: the source becomes Workbook and is attached to this control and
                // its view before the style collections are rebuilt from it.
                Workbook = sourceBook;
                sourceBook.AttachSpread(this, spreadView);
                this.NamedStyles = new NamedStyleCollection((GrapeCity.Spreadsheet.Win.SpreadWorkbook)sourceBook);
                // The old table style collection is unhooked before it is replaced, so only the
                // new collection calls m_aj. Without this step, the replaced collection would
                // still hold the delegate and keep delivering change events here.
                var oldTableStyles = this.TableStyleCollection;
                if (oldTableStyles != null)
                    oldTableStyles.CollectionChanged -= new TableStyleCollectionChangedEventHandler(m_aj);
                this.TableStyleCollection = new TableStyleCollection(sourceBook);
                this.TableStyleCollection.CollectionChanged += new TableStyleCollectionChangedEventHandler(m_aj);

                // A SheetView is added only for worksheets that have an ActiveView, and each added
                // view has its axes reset according to openFlags and legacyBehaviors.
                for (int i = 0, count = ((GrapeCity.Spreadsheet.Workbook)Workbook).Sheets.Count; i < count; i++)
                {
                    global::SpreadWorksheetAdapter sheet = Workbook[i];
                    if (sheet.ActiveView != null)
                    {
                        Sheets.AddSheet(sheet.ActiveView, true, true, true);
                        sheet.ActiveView.ResetAxesForOpen(openFlags, legacyBehaviors);
                    }
                }

                // Collects the indexes of pivot caches marked RefreshOnFileOpen. With four caches
                // where 1 and 3 are marked, the list is [1, 3]. The list is created only when
                // needed, so when none is marked no command runs. The refresh runs as one command
                // through UndoManager.
                GrapeCity.Spreadsheet.PivotTables.IPivotCaches pivotCaches = AsWorkbook().PivotCaches;
                List<int> refreshIndexes = null;
                for (int i = 0, count = pivotCaches.Count; i < count; i++)
                {
                    GrapeCity.Spreadsheet.PivotTables.IPivotCache cache = pivotCaches[i];
                    if (cache.RefreshOnFileOpen)
                    {
                        if (refreshIndexes == null)
                        {
                            refreshIndexes = new List<int>();
                        }
                        refreshIndexes.Add(i);
                    }
                }
                if (refreshIndexes != null)
                {
                    GrapeCity.Spreadsheet.Commands.Command command = GrapeCity.Spreadsheet.Commands.PivotTables.PivotTableCommand.RefreshCaches((GrapeCity.Spreadsheet.Workbook)sourceBook, refreshIndexes);
                    UndoManager.Execute(command);
                }
            }
            else
            {
                // Single sheet copy a sheet from other workbook
                if (bookOrSheetId == -1) { bookOrSheetId = 0; }
                // Captured before the sheet is replaced: whether the target is the active sheet,
                // and the indexes of all selected sheets, so both can be restored at the end.
                global::SpreadWorksheetAdapter newInputSheet = sourceBook[bookOrSheetId];
                SheetView outputSheet = this.Sheets[sheetId];
                bool isSelectedSheet = (object)this.ActiveSheet == (object)outputSheet;
                GrapeCity.Spreadsheet.ISheets activeSheets = ((GrapeCity.Spreadsheet.Workbook)this.workbook).SelectedSheets;
                int[] groupIndexes = new int[activeSheets.Count];
                for (int i = 0; i < activeSheets.Count; i++)
                {
                    groupIndexes[i] = activeSheets[i].Index;
                }
                // Deletes every source sheet except the chosen one. It goes from the last index
                // down so that each deletion does not shift the indexes still to be visited.
                for (int i = ((GrapeCity.Spreadsheet.Workbook)sourceBook).Sheets.Count - 1; i >= 0; i--)
                {
                    if (i != bookOrSheetId)
                    {
                        global::SpreadWorksheetAdapter otherSheet = (object)((GrapeCity.Spreadsheet.Workbook)sourceBook).Sheets[i] as global::SpreadWorksheetAdapter;
                        otherSheet.DeleteSheet(true);
                    }
                }
                // Keeps the source sheet's name unless this workbook already has a sheet by that
                // name; in that case the target slot's current name is used.
                string sheetName = ((GrapeCity.Spreadsheet.WorksheetBase)newInputSheet).Name;
                if ((object)((GrapeCity.Spreadsheet.Workbook)Workbook).Sheets[sheetName] != null)
                {
                    sheetName = outputSheet.SheetName;
                }
                // Creates the new sheet at sheetId with the source's row count, column count and
                // type.
                global::SpreadWorksheetAdapter newSheet = Workbook.CreateSheet(((GrapeCity.Spreadsheet.WorksheetBase)newInputSheet).RowCount, ((GrapeCity.Spreadsheet.WorksheetBase)newInputSheet).ColumnCount, null, sheetId, ((GrapeCity.Spreadsheet.ISheet)newInputSheet).Type, -1, -1, -1);
                // The name from m_gi, computed from both sheet collections, is set on both sheets
                // for the duration of the copy; afterwards each gets sheetName back.
                string mergedNames = m_gi(((GrapeCity.Spreadsheet.Workbook)Workbook).Sheets, ((GrapeCity.Spreadsheet.Workbook)sourceBook).Sheets);
                newInputSheet.DesignSheetName = mergedNames;
                newSheet.DesignSheetName = mergedNames;
                int[] rowMap;
                int[] styleMap;
                // CopyWorksheetTo fills rowMap and styleMap. styleMap is then used to copy table
                // styles when the source book has any.
                newInputSheet.CopyWorksheetTo(newSheet, out rowMap, out styleMap);
                newInputSheet.DesignSheetName = sheetName;
                if (((GrapeCity.Spreadsheet.Workbook)newInputSheet.SpreadBook).TableStyles.Count > 0)
                {
                    GrapeCity.Spreadsheet.Win.SCStyleExtensions.CopyTableStylesTo((GrapeCity.Spreadsheet.Workbook)newInputSheet.SpreadBook, (GrapeCity.Spreadsheet.Workbook)Workbook, styleMap);
                }
                // The PrintInfo comes from the source sheet's view. Row and column headers are
                // switched on in it when the source page setup prints headings.
                PrintInfo printInfo = newInputSheet.ActiveView.PrintInfo;
                if (((GrapeCity.Spreadsheet.Worksheet)newInputSheet).PageSetup.PrintHeadings)
                {
                    printInfo.ShowColumnHeaders = printInfo.ShowRowHeaders = true;
                }
                // The target SheetView now wraps the new sheet. Its drawing and notes containers,
                // where present, then take ScaleDimensionX as their zoom factor.
                outputSheet.SetSheet(newSheet, false, null, false, false);
                newSheet.DesignSheetName = sheetName;
                newSheet.ActiveView.ResetAxesForOpen(openFlags, legacyBehaviors);
                SheetView target = newSheet.ActiveView;
                if ((object)target.DrawingContainer != null)
                {
                    target.DrawingContainer.ZoomFactor = target.ScaleDimensionX;
                }
                if ((object)target.NotesContainer != null)
                {
                    target.NotesContainer.ZoomFactor = target.ScaleDimensionX;
                }
                // Defined names are reparsed with false. Then the saved group of selected sheets
                // is reselected by index, and the new sheet is activated if the target was active
                // before.
                Workbook.ParseDefinedNames(false);
                ((GrapeCity.Spreadsheet.Workbook)this.workbook).Sheets[groupIndexes].Select(true);
                if (isSelectedSheet) { ((GrapeCity.Spreadsheet.Worksheet)newSheet).Activate(); }
            }
            // Runs after both paths, on the root workbook.
            this.GetRootWorkbook().m_jk();
            this.GetRootWorkbook().m_jh();
            return true;
        }
    }
}
