/*
 * Static helpers for the spread designer, built around a node tree whose root holds the designer
 * and whose named children hold the spread, the client-side spread element, the selection, the
 * settings and the command manager. Open and Save wrap file I/O in property filter work. Open
 * unloads the filter, takes an in-memory backup, loads the file and rolls back on failure, then
 * reloads the filter and saves and resets the shadowed properties. Save refreshes the spread,
 * applies the shadows, writes the file and resets the shadows again. The other helpers cover
 * streams, font conversion, late-bound calls, cell references and the formula function list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Resources;
using System.Text;
using System.Web.UI;
using System.Web.UI.Design.WebControls;
using System.Web.UI.WebControls;
using System.Reflection;
using System.Globalization;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Xml;
using FarPoint.Web.Spread.Model;
using EnvDTE;
using System.Drawing;
using FarPoint.Excel;
using System.Web.UI.Design;

using Path = System.IO.Path;
using Control = System.Windows.Forms.Control;

namespace FarPoint.Web.Spread.Design4
{
    /// <summary>
    /// Provides the utility methods for spread designer.
    /// </summary>
    internal static class Util
    {
        /// <summary>
        /// Sets the property filter according to the environment.
        /// </summary>
        /// <param name="root">The node with <see cref="IWebBasedDesigner"/> instance.</param>
        public static void SetPropertyFilter(Node root)
        {
            // The external spread node is optional. Whether it is present decides below which
            // extra properties are shadowed, and whether URL editor attributes are attached
            // instead.
            RalraNo externalSpread = GetValue<RalraNo>(root, "ExternalSpread");
            // The lock image and tooltip come from the designer assembly's resources and are
            // attached to the Visible property of rows and columns at the end of the method.
            ResourceManager rm = new ResourceManager("FarPoint.Web.Spread.Design4.Description", typeof(DesignerForm).Assembly);
            System.Drawing.Image image = (System.Drawing.Image)rm.GetObject("lock2");
            string tooltip = rm.GetString("Designer.RowColumnVisibleTooltip");

            // Clearing first lets the method run more than once: each call rebuilds the whole
            // filter set rather than adding to what an earlier call registered.
            PropertyFilter.Clear();
            // Each AddFilter call names one type followed by the properties of that type to
            // filter. Here these are the data-binding and page-level properties of the spread
            // itself.
            PropertyFilter.AddFilter(typeof(RalraNo), "DataSource", "DataMember", "DataSourceID",
                "EnableViewState", "ClientEvents", "Visible", "CssClass", "ID", "Enabled",
                "EnableTheming", "SkinID", "ToolTip");
            // The combo box, multi-column combo box and tag cloud cell types have their
            // data-binding field properties filtered the same way.
            PropertyFilter.AddFilter(typeof(MultiColumnComboBoxCellType), "DataMember", "DataColumn", "DataColumnName");
            PropertyFilter.AddFilter(typeof(ComboBoxCellType), "DataSourceID", "DataMember", "DataTextField", "DataValueField");
            PropertyFilter.AddFilter(typeof(TagCloudCellType), "DataSourceID", "DataMember", "DataTextField", "DataWeightField",
                "DataDisplayTextField", "DataHrefField", "DataTitleField", "DataItemDataField", "DataTextFormatString",
                "DataTitleFormatString", "DataHrefFormatString");


            // These shadowed properties are the ones SaveSpreadShadows writes and
            // ResetSpreadShadows sets to fixed values, so the lists here and in those two methods
            // have to stay in step.
            PropertyFilter.SetShadow(typeof(RalraNo), "SaveViewStateToSession", "EnableClientScript",
                "EnableAjaxCall", "HorizontalScrollBarPolicy", "VerticalScrollBarPolicy");
            PropertyFilter.SetShadow(typeof(SheetView), "Visible", "OperationMode", "SelectionPolicy",
                "RenderEditors", "AutoPostBack");
            // With an external spread, the two template properties are shadowed as well, matching
            // the extra copy loop in SaveSpreadShadows. Without one, URL properties get editor
            // attributes instead.
            if (externalSpread != null)
            {
                PropertyFilter.SetShadow(typeof(SheetView), "RowEditTemplate");
                PropertyFilter.SetShadow(typeof(SheetView), "PreviewRowTemplate");
            }
            else
            {
                // The editor type for the gray-area cursor URL is taken from the property's own
                // EditorAttribute. If the property carries none, no attribute filter is added for
                // it.
                PropertyInfo pi = typeof(SheetView).GetProperty("GrayAreaCursorImageUrl");
                EditorAttribute ea = Attribute.GetCustomAttribute(pi, typeof(EditorAttribute)) as EditorAttribute;
                if (ea != null)
                {
                    PropertyFilter.AddAttributeFilter(typeof(SheetView), "GrayAreaCursorImageUrl", ea.EditorTypeName);
                }

                // The image URL properties get the image URL editor and NavigateUrl gets the plain
                // URL editor. Editor types are passed as assembly-qualified names.
                PropertyFilter.AddAttributeFilter(typeof(Background), "BackgroundImageUrl", typeof(ImageUrlEditor).AssemblyQualifiedName);
                PropertyFilter.AddAttributeFilter(typeof(Background), "SelectedBackgroundImageUrl", typeof(ImageUrlEditor).AssemblyQualifiedName);
                PropertyFilter.AddAttributeFilter(typeof(ButtonCellType), "ImageUrl", typeof(ImageUrlEditor).AssemblyQualifiedName);
                PropertyFilter.AddAttributeFilter(typeof(ImageCellType), "ImageUrl", typeof(ImageUrlEditor).AssemblyQualifiedName);
                PropertyFilter.AddAttributeFilter(typeof(HyperLinkCellType), "ImageUrl", typeof(ImageUrlEditor).AssemblyQualifiedName);
                PropertyFilter.AddAttributeFilter(typeof(HyperLinkCellType), "NavigateUrl", typeof(UrlEditor).AssemblyQualifiedName);
            }

            PropertyFilter.SetPropertyIcon(typeof(Column), "Visible", image, tooltip);
            PropertyFilter.SetPropertyIcon(typeof(Row), "Visible", image, tooltip);
        }

        /// <summary>
        /// Sets the shadows of properties of spread and sheet view.
        /// </summary>
        /// <param name="root">The node with <see cref="IWebBasedDesigner"/> instance.</param>
        public static void SaveSpreadShadows(Node root)
        {
            RalraNo spread = GetSpread(root);
            RalraNo externalSpread = GetValue<RalraNo>(root, "ExternalSpread");

            PropertyDescriptorCollection spreadPdc = TypeDescriptor.GetProperties(typeof(RalraNo));

            // ViewState is non-public, so it is read through reflection. When the bag exists,
            // EnableClientScript is taken from its raw entry, which is null if the key was never
            // stored. Otherwise it comes from the public property.
            StateBag viewState = typeof(RalraNo)
                .GetProperty("ViewState", BindingFlags.Instance | BindingFlags.NonPublic)
                .GetValue(spread, null) as StateBag;
            if (viewState != null)
            {
                spreadPdc["EnableClientScript"].SetValue(spread, (viewState["EnableClientScript"]));
            }
            else
            {
                spreadPdc["EnableClientScript"].SetValue(spread, spread.EnableClientScript);
            }
            // Each value is read from the property and written back through the type descriptor
            // rather than the property setter. Per the summary, this is how the shadow for that
            // property gets set.
            spreadPdc["EnableAjaxCall"].SetValue(spread, spread.EnableAjaxCall);
            spreadPdc["HorizontalScrollBarPolicy"].SetValue(spread, spread.HorizontalScrollBarPolicy);
            spreadPdc["VerticalScrollBarPolicy"].SetValue(spread, spread.VerticalScrollBarPolicy);
            spreadPdc["SaveViewStateToSession"].SetValue(spread, spread.SaveViewStateToSession);

            PropertyDescriptorCollection sheetViewPdc = TypeDescriptor.GetProperties(typeof(SheetView));
            // Every sheet has the same five properties handled, matching the SheetView list given
            // to SetShadow in SetPropertyFilter.
            foreach (SheetView sheetView in spread.Sheets)
            {
                sheetViewPdc["Visible"].SetValue(sheetView, sheetView.Visible);
                sheetViewPdc["OperationMode"].SetValue(sheetView, sheetView.OperationMode);
                sheetViewPdc["SelectionPolicy"].SetValue(sheetView, sheetView.SelectionPolicy);
                sheetViewPdc["RenderEditors"].SetValue(sheetView, sheetView.RenderEditors);
                sheetViewPdc["AutoPostBack"].SetValue(sheetView, sheetView.AutoPostBack);
            }

            if (externalSpread != null)
            {
                // Templates come from the external spread's sheet at the same index, not from the
                // spread's own sheet. Only indices present in both are copied: 3 sheets against 2
                // copies indices 0 and 1 only.
                for (int i = 0; i < Math.Min(spread.Sheets.Count, externalSpread.Sheets.Count); i++)
                {
                    sheetViewPdc["RowEditTemplate"].SetValue(spread.Sheets[i], externalSpread.Sheets[i].RowEditTemplate);
                    sheetViewPdc["PreviewRowTemplate"].SetValue(spread.Sheets[i], externalSpread.Sheets[i].PreviewRowTemplate);
                }
            }
        }

        /// <summary>
        /// Resets the shadows of properties of spread and sheet view.
        /// </summary>
        /// <param name="root">The node with <see cref="IWebBasedDesigner"/> instance.</param>
        public static void ResetSpreadShadows(Node root)
        {
            // Sets fixed design-time values: client script and AJAX on, both scroll bars always
            // shown, view state kept in session, and every sheet visible in normal mode with range
            // selection, no rendered editors, no auto postback and no templates. Open calls this
            // right after SaveSpreadShadows, and Save calls it after writing.
            RalraNo spread = GetSpread(root);
            spread.EnableClientScript = true;
            spread.EnableAjaxCall = true;
            spread.HorizontalScrollBarPolicy = ScrollBarPolicy.Always;
            spread.VerticalScrollBarPolicy = ScrollBarPolicy.Always;
            spread.SaveViewStateToSession = true;

            foreach (SheetView sheetView in spread.Sheets)
            {
                sheetView.Visible = true;
                sheetView.OperationMode = OperationMode.Normal;
                sheetView.SelectionPolicy = FarPoint.Web.Spread.Model.SelectionPolicy.Range;
                sheetView.RenderEditors = false;
                sheetView.AutoPostBack = false;
                sheetView.RowEditTemplate = null;
                sheetView.PreviewRowTemplate = null;
            }
        }

        /// <summary>
        /// Creates a backup which can be used to reset the spread if some error occurs.
        /// </summary>
        /// <returns>The created backup.</returns>
        public static StringBuilder CreateBackup(object obj)
        {
            // Null input returns an empty builder, and so does any exception during serialization,
            // since the catch keeps whatever was appended, normally nothing. RestoreBackup treats
            // an empty builder as nothing to restore.
            StringBuilder sb = new StringBuilder();
            if (obj == null)
            {
                return sb;
            }

            XmlTextWriter writer = null;
            MemoryStream stream = null;
            try
            {
                stream = new MemoryStream();
                // Spread and sheet objects save themselves into the stream. Any other
                // ISerializeSupport object is written inside a cache element holding an Object
                // element. An object of none of these types leaves the stream empty, giving an
                // empty backup.
                if (obj is RalraNo)
                {
                    ((RalraNo)obj).Save(stream, false);
                }
                else if (obj is SheetView)
                {
                    ((SheetView)obj).Save(stream, false);
                }
                else if (obj is ISerializeSupport)
                {
                    ISerializeSupport so = obj as ISerializeSupport;
                    // The XML writer writes into the same memory stream. Flush pushes its buffered
                    // output into the stream before the stream is rewound and read back.
                    writer = new XmlTextWriter(stream, Encoding.UTF8);
                    writer.WriteStartElement("cache");
                    writer.WriteStartElement("Object");
                    so.Serialize(writer);
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.Flush();
                }

                // Rewinding lets the reader start at the first byte written. The UTF-8 reader
                // skips a leading byte-order mark if the writer emitted one.
                stream.Position = 0;
                using (StreamReader sr = new StreamReader(stream, Encoding.UTF8))
                {
                    sb.Append(sr.ReadToEnd());
                }
            }
            catch
            {
                // Lost backup file
            }
            finally
            {
                // Close failures are ignored so that an error while closing cannot replace the
                // backup text already collected.
                try
                {
                    if (writer != null)
                    {
                        writer.Close();
                    }
                    if (stream != null)
                    {
                        stream.Close();
                    }
                }
                catch
                {
                    // ignore the exception thrown by when close the stream
                }
            }
            return sb;
        }

        /// <summary>
        /// Restores the backup created by <see cref="CreateBackup"/>.
        /// </summary>
        /// <param name="backup">The backup string.</param>
        public static void RestoreBackup(object obj, StringBuilder backup)
        {
            // A null target, a null backup, or an empty backup such as the one CreateBackup
            // returns on failure leaves the object unchanged.
            if (obj == null || backup == null || backup.Length == 0)
            {
                return;
            }

            StreamWriter sw = null;
            try
            {
                // The backup text is encoded as UTF-8 into a memory stream, which is rewound so
                // the loader reads it from the beginning.
                MemoryStream ms = new MemoryStream();
                sw = new StreamWriter(ms, Encoding.UTF8);
                sw.Write(backup.ToString());
                sw.Flush();
                ms.Position = 0;
                // After a spread or sheet is reloaded, its cached default styles are rebuilt from
                // the freshly loaded style models through UpdateDefaultStyleCache.
                if (obj is RalraNo)
                {
                    RalraNo spread = (RalraNo)obj;
                    spread.Open(ms);
                    Util.UpdateDefaultStyleCache(spread);
                }
                else if (obj is SheetView)
                {
                    SheetView sheetView = (SheetView)obj;
                    sheetView.Open(ms);
                    Util.UpdateDefaultStyleCache(sheetView);
                }
                else if (obj is ISerializeSupport)
                {
                    ISerializeSupport so = obj as ISerializeSupport;
                    XmlDocument xmldoc = new XmlDocument();
                    xmldoc.Load(ms);
                    // Reading starts at the document's first child, which for a backup from
                    // CreateBackup is the cache element. The first Read positions the reader on
                    // that node before Deserialize continues.
                    using (XmlNodeReader reader = new XmlNodeReader(xmldoc.FirstChild))
                    {
                        reader.Read();
                        so.Deserialize(reader);
                    }
                }

            }
            catch
            {
                // Does nothing
            }
            finally
            {
                // Closing the writer also closes the memory stream it wraps. Any exception from
                // the load itself has already been swallowed by the catch above.
                if (sw != null)
                {
                    sw.Close();
                }
            }
        }

        /// <summary>
        /// Updates the default style cache of sheet view and its components (<see cref="ColumnHeader"/>,
        /// <see cref="RowHeader"/>, <see cref="SheetCorner"/> and <see cref="ColumnFooter"/>).
        /// This method forces the sheet view and its component to create a new style info.
        /// </summary>
        /// <param name="sv">The sheetview to update..</param>
        public static void UpdateDefaultStyleCache(SheetView sv)
        {
            // refine the default style.
            StyleInfo si = sv.StyleModel.GetDirectInfo(-1, -1, null);
            // The same (-1, -1) lookup and assignment is repeated for the column header, row
            // header, sheet corner and column footer models, so all five defaults are rebuilt from
            // what their models now hold.
            sv.DefaultStyle = si;

            // refine the default style of header.
            si = sv.ColumnHeaderStyleModel.GetDirectInfo(-1, -1, null);
            sv.ColumnHeader.DefaultStyle = si;

            // refine the default style of RowHeader.
            si = sv.RowHeaderStyleModel.GetDirectInfo(-1, -1, null);
            sv.RowHeader.DefaultStyle = si;

            // refine the default style of CornerHeader.
            si = sv.SheetCornerStyleModel.GetDirectInfo(-1, -1, null);
            sv.SheetCorner.DefaultStyle = si;

            // refine the default style of ColumnFooter.
            si = sv.ColumnFooterStyleModel.GetDirectInfo(-1, -1, null);
            sv.ColumnFooter.DefaultStyle = si;
        }

        /// <summary>
        /// Rebuilds the default style caches of every sheet in the spread by handing each one to
        /// the sheet overload. A spread with no sheets is left as it is.
        /// </summary>
        public static void UpdateDefaultStyleCache(RalraNo spread)
        {
            foreach (SheetView sv in spread.Sheets)
            {
                UpdateDefaultStyleCache(sv);
            }
        }

        /// <summary>
        /// Opens or saves a file using <see cref="FileDialog"/>.
        /// </summary>
        /// <param name="fileName">
        /// The default filename or an XML filename to be opened or saved.
        /// </param>
        /// <param name="useDialog">
        /// <c>true</c> to open a <see cref="FileDialog"/>, <c>false</c> to use <paramref name="fileName"/>.
        /// </param>
        /// <param name="isOpen">
        /// Determines whether the dialog is a <see cref="OpenFileDialog"/> or a <see cref="SaveFileDialog"/>.
        /// </param>
        /// <returns>
        /// The chosen file name, or <c>null</c> otherwise.
        /// </returns>
        public static string OpenSave(string fileName, bool useDialog, bool isOpen)
        {
            string chosenFileName;
            FileDialog fd = null;
            if (useDialog)
            {
                if (isOpen)
                {
                    fd = new OpenFileDialog();
                }
                else
                {
                    fd = new SaveFileDialog();
                }
                fd.AddExtension = true;
                // Filter entries are pairs of display text and pattern separated by bars. The open
                // dialog puts an all-supported entry in front, which shifts every format's
                // position by one compared with the save dialog.
                fd.Filter = "Spread XML (*.xml)|*.xml|" +
                    "Excel 2003 (*.xls)|*.xls|" +
                    "Excel 2007 (*.xlsx)|*.xlsx|" +
                    "Tab-delimited Text (*.txt)|*.txt";
                if (isOpen)
                {
                    fd.Filter = "All Supported Files (*.xml; *.xls; *.xlsx; *.txt)|*.xml;*.xls;*.xlsx;*.txt|" + fd.Filter;
                }
                if (!string.IsNullOrEmpty(fileName))
                {
                    fd.FileName = fileName;
                }

                // Cancelling yields an empty string. It is returned unchanged below, and Open and
                // Save treat it as a quiet failure.
                if (fd.ShowDialog() == DialogResult.OK)
                {
                    chosenFileName = fd.FileName;
                }
                else
                {
                    chosenFileName = string.Empty;
                }
            }
            else
            {
                chosenFileName = fileName;
            }

            // Null or empty names are returned as they are. Without a dialog, the given name is
            // returned with no extension check.
            if (string.IsNullOrEmpty(chosenFileName))
            {
                return chosenFileName;
            }

            if (useDialog)
            {
                // Only the four supported extensions are accepted as they stand. The comparison
                // ignores case because the extension is lower-cased first.
                string extension = Path.GetExtension(chosenFileName).ToLowerInvariant();
                bool bContains = extension.Equals(".xml") || extension.Equals(".xls")
                    || extension.Equals(".xlsx") || extension.Equals(".txt");
                if (!bContains)
                {
                    // if open dialog do not contain this extension, return value is null
                    if (isOpen)
                    {
                        return null;
                    }

                    // if the user choose a file without extension in save dialog ...
                    string defaultExtension = fd.Filter.Split('|')[fd.FilterIndex * 2 - 1].Substring(1);
                    // The default extension is the pattern of the chosen filter entry. FilterIndex
                    // is one-based and patterns sit at odd positions after splitting on bars, so
                    // index 2 picks element 3, "*.xls", and Substring(1) leaves ".xls". It is
                    // appended only when no file of the typed name exists, so "book.csv" with
                    // entry 1 becomes "book.csv.xml".
                    if (!File.Exists(chosenFileName))
                    {
                        chosenFileName += defaultExtension;
                    }
                }
            }

            return chosenFileName;
        }

        /// <summary>
        /// Creates a backup, then opens a spread file, applies shadow to its childrens
        /// and create a new backup file.
        /// </summary>
        /// <param name="root">The node with <see cref="IWebBasedDesigner"/> instance.</param>
        /// <param name="fileName">The file to open.</param>
        /// <returns><c>true</c> if the operation succesed, <c>false</c> otherwise.</returns>
        public static bool Open(Node root, string fileName)
        {
            // A null name is reported as an error. An empty name, as returned when the dialog is
            // cancelled, returns false without a message and before anything is changed.
            if (fileName == null)
            {
                MessageBox.Show("FileName should not be null.", "Spread Designer", 
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            else if (fileName == string.Empty)
            {
                return false;
            }

            RalraNo spread = Util.GetSpread(root);
            // The filter is unloaded before loading and loaded again in finally. That finally
            // block also runs for the early return on an unknown extension.
            PropertyFilter.Unload();
            // The backup is taken before anything changes, so a failed or throwing load can be
            // rolled back to the previous content.
            StringBuilder backup = Util.CreateBackup(spread);
            // The lower-cased extension alone selects the loader. Content that does not match the
            // extension is left to the loader to reject.
            string extension = Path.GetExtension(fileName).ToLowerInvariant();
            try
            {
                bool bOpenSuccess;
                if (extension.Equals(".xml"))
                {
                    bOpenSuccess = spread.Open(fileName);
                }
                else if (extension.Equals(".xls") || extension.Equals(".xlsx"))
                {
                    bOpenSuccess = spread.OpenExcel(fileName);
                }
                else if (extension.Equals(".txt"))
                {
                    // For text, the user chooses between resetting to a single sheet first and
                    // writing into the current active sheet. The file is read as UTF-8 unless a
                    // byte-order mark says otherwise.
                    if (MessageBox.Show("Yes to reset the Spread before open clip text, No to set clip text to ActiveSheetView.",
                        "Spread Designer", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        spread.Reset();
                        spread.Sheets.Count = 1;
                    }

                    string str;
                    using (StreamReader sr = new StreamReader(fileName, Encoding.UTF8, true))
                    {
                        str = sr.ReadToEnd();
                    }
                    // The whole file is handed to SetClipValue of the active sheet, and the text
                    // branch always counts as success.
                    spread.ActiveSheetView.SetClipValue(-1, -1, -1, -1, str);
                    bOpenSuccess = true;
                }
                else
                {
                    // An unknown extension returns before the spread is touched, but finally still
                    // reloads the filter and runs the shadow save and reset.
                    MessageBox.Show("Invalid file format!", "Spread Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                // A loader that reports failure gets the backup restored, and the designer
                // refreshes the spread through the Update command with the NotAjax flag. The same
                // happens when a loader throws.
                if (!bOpenSuccess)
                {
                    MessageBox.Show("Invalid file format!", "Spread Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    Util.RestoreBackup(spread, backup);
                    Util.UpdateSpread(root, UpdateFlag.NotAjax);
                    return false;
                }

                return true;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "Spread Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Util.RestoreBackup(spread, backup);
                Util.UpdateSpread(root, UpdateFlag.NotAjax);
            }
            finally
            {
                // Order matters here. The filter is loaded again, then the values now in the
                // spread are moved into the shadows, and only then are the properties set back to
                // design-time values. Resetting first would overwrite the loaded values before
                // they were saved.
                PropertyFilter.Load();
                Util.SaveSpreadShadows(root);
                Util.ResetSpreadShadows(root);
            }
            return false;
        }

        /// <summary>
        /// Exports the spread view to a file.
        /// </summary>
        /// <param name="root">The node with <see cref="IWebBasedDesigner"/> instance.</param>
        /// <param name="fileName">The destination file name.</param>
        /// <returns><c>true</c> if the operation succesed, <c>false</c> otherwise.</returns>
        public static bool Save(Node root, string fileName)
        {
            // A null name is reported as an error, while an empty name from a cancelled dialog
            // fails quietly.
            if (fileName == null)
            {
                MessageBox.Show("Invalid file format!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            else if (fileName == string.Empty)
            {
                return false;
            }

            RalraNo spread = Util.GetSpread(root);

            string extension = Path.GetExtension(fileName).ToLowerInvariant();
            // The spread is refreshed through the Update command with no flags before anything is
            // written.
            Util.UpdateSpread(root);
            DesignerSettings ds = Util.GetValue<DesignerSettings>(root, "DesignerSettings");
            // When the settings node exists and SaveSelection is off, the selection is cleared and
            // the active cell set to -1 on every sheet so they are not saved. With no settings
            // node, the selection is kept.
            if (ds != null && !ds.SaveSelection)
            {
                foreach (SheetView sv in spread.Sheets)
                {
                    sv.SelectionModel.ClearSelection();
                    sv.ActiveRow = -1;
                    sv.ActiveColumn = -1;
                }
            }
            // ApplyShadows is paired with ResetSpreadShadows in finally, so the spread returns to
            // its design-time values on every exit, including the early return for a spread
            // without sheets.
            PropertyFilter.ApplyShadows();
            try
            {
                // Only the Excel writers fill the warning list. If the save fails, its first
                // entry, when it is an ExcelWarning, supplies the message shown.
                ExcelWarningList warningList = new ExcelWarningList();
                bool bSaveSuccess = false;
                if (extension.Equals(".xml"))
                {
                    bSaveSuccess = spread.Save(fileName, false);
                }
                else if (extension.Equals(".xls"))
                {
                    // Both Excel branches save as viewed with document caching. Only the .xlsx
                    // branch adds the OOXML flag.
                    bSaveSuccess = spread.SaveExcel(fileName,
                        FarPoint.Excel.ExcelSaveFlags.SaveAsViewed | FarPoint.Excel.ExcelSaveFlags.DocumentCaching,
                        warningList);
                }
                else if (extension.Equals(".xlsx"))
                {
                    bSaveSuccess = spread.SaveExcel(fileName,
                        FarPoint.Excel.ExcelSaveFlags.SaveAsViewed | FarPoint.Excel.ExcelSaveFlags.UseOOXMLFormat
                        | FarPoint.Excel.ExcelSaveFlags.DocumentCaching, warningList);
                }
                else if (extension.Equals(".txt"))
                {
                    // Text export needs an active sheet. Its clip text is written as UTF-8,
                    // replacing any existing file.
                    if (spread.ActiveSheetView == null)
                    {
                        MessageBox.Show("Spread must contain at least one sheet to save to an txt file.",
                            "Spread Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                    string str = spread.ActiveSheetView.GetClip(-1, -1, -1, -1);
                    using (StreamWriter sw = new StreamWriter(fileName, false, Encoding.UTF8))
                    {
                        sw.Write(str);
                    }
                    bSaveSuccess = true;
                }

                // An unrecognized extension leaves bSaveSuccess false, since no branch above
                // matches it, and so ends here with the generic message.
                if (!bSaveSuccess)
                {
                    string errorMessage = "Unknown Error when saving " + fileName;
                    if (warningList.Count > 0 && warningList.WarningList[0] is ExcelWarning)
                    {
                        errorMessage = (warningList.WarningList[0] as ExcelWarning).Message;
                    }
                    MessageBox.Show(errorMessage, "Spread Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Spread Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                Util.ResetSpreadShadows(root);
            }
            return false;
        }

        /// <summary>
        /// Updates the recent file list with designer settings.
        /// </summary>
        /// <param name="root">The node with <see cref="IWebBasedDesigner"/> instance.</param>
        /// <param name="fileName">The file name to be added.</param>
        public static void UpdateRecentFiles(Node root, string fileName)
        {
            // The list is kept most recent first, with the limit taken from the RecentFilesCount
            // startup setting. With a limit of 4 and [a,b,c,d], adding e gives [e,a,b,c] by
            // inserting and then dropping the last entry. Adding c moves it to the front, giving
            // [c,a,b,d] with no change in count.
            DesignerSettings settings = Util.GetValue<DesignerSettings>(root, "DesignerSettings");
            IList<string> recentFiles = settings.RecentFilesList;
            int recentFilesCount = Convert.ToInt32(settings.StartupSettings["RecentFilesCount"]);
            if (!recentFiles.Contains(fileName))
            {
                recentFiles.Insert(0, fileName);
                if (recentFiles.Count > recentFilesCount)
                {
                    recentFiles.RemoveAt(recentFiles.Count - 1);
                }
            }
            else
            {
                recentFiles.Remove(fileName);
                recentFiles.Insert(0, fileName);
            }
        }

        /// <summary>
        /// Copies all the content of input stream to output stream.
        /// </summary>
        /// <param name="input">The input stream.</param>
        /// <param name="output">The output stream.</param>
        public static void StreamCopy(Stream input, Stream output)
        {
            // A buffer size of 0 falls through to the 1024-byte minimum of the other overload.
            StreamCopy(input, output, 0);
        }

        /// <summary>
        /// Displays a prompt in a dialog box, waits for the user to enter a string or click a button,
        /// and then returns the string in the text box.
        /// </summary>
        /// <param name="prompt">Specifies the message to be displayed in the input box.</param>
        /// <param name="title">Specifies the title to be displayed in the input box's title bar.</param>
        /// <param name="defaultResponse">
        /// Optional. Specifies the text to be displayed in the input box's text box if no other input is provided. 
        /// If this argument is omitted, the text box will be displayed empty.
        /// </param>
        /// <returns>Value containing the contents of the text box.</returns>
        public static string InputBox(string prompt, string title, string defaultResponse)
        {
            // Value is read inside the using block, before the dialog is disposed. Any result
            // other than OK returns an empty string, the same as an empty entry.
            using (FarPoint.Web.Spread.Design4.Editor.InputBox ib = new FarPoint.Web.Spread.Design4.Editor.InputBox())
            {
                ib.Value = defaultResponse;
                ib.Prompt = prompt;
                ib.Text = title;
                if (ib.ShowDialog() == DialogResult.OK) return ib.Value;
            }
            return string.Empty;
        }

        /// <summary>
        /// Copies the specified number of bytes from the input stream to the output stream.
        /// </summary>
        /// <param name="input">The input stream.</param>
        /// <param name="output">The output stream.</param>
        /// <param name="bufferSize">The size of buffer that will be used to read from input stream.</param>
        public static void StreamCopy(Stream input, Stream output, int bufferSize)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }
            if (output == null)
            {
                throw new ArgumentNullException("output");
            }
            // Sizes of 1024 or less, including zero and negatives, use 1024 bytes; 4096 reads 4096
            // at a time. The loop starts at 1 so it runs at least once and copies from the input's
            // current position until Read returns 0. The final zero-length Write writes nothing.
            byte[] buffer = new byte[bufferSize > 1024 ? bufferSize : 1024];
            int bytesRead = 1;
            while (bytesRead > 0)
            {
                bytesRead = input.Read(buffer, 0, buffer.Length);
                output.Write(buffer, 0, bytesRead);
            }
        }

        /// <summary>
        /// Copies all the bytes from the input stream to an array and return that array.
        /// </summary>
        /// <param name="input">The input stream.</param>
        /// <returns>A byte array that contains all the bytes read from input stream.</returns>
        public static byte[] StreamReadAll(Stream input)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }
            // The array is sized by the stream's Length, so the stream must report a length.
            // Reading starts at the current position. Reads repeat because one Read may return
            // fewer bytes than asked, and if Read returns 0 early, the rest of the array stays
            // zero.
            byte[] output = new byte[input.Length];
            int offset = 0;
            int remainBytesNumber = output.Length;
            while (remainBytesNumber > 0)
            {
                int bytesRead = input.Read(output, offset, remainBytesNumber);
                if (bytesRead == 0)
                {
                    break;
                }
                offset += bytesRead;
                remainBytesNumber -= bytesRead;
            }

            return output;
        }

        /// <summary>
        /// Sets the <see cref="System.Drawing.Font"/> properties to the specified <see cref="System.Web.UI.WebControls.FontInfo"/> object.
        /// </summary>
        /// <param name="font">The <see cref="System.Drawing.Font"/> object used to set the font properties.</param>
        /// <param name="fontInfo">The <see cref="System.Web.UI.WebControls.FontInfo"/> object to be setted.</param>
        public static void SetFontInfoByFont(Font font, FontInfo fontInfo)
        {
            // Size is always stored in points via SizeInPoints, whatever unit the font was created
            // with, which is the form CreateFontByFontInfo accepts.
            fontInfo.Name = font.FontFamily.Name;
            fontInfo.Size = new FontUnit(font.SizeInPoints, UnitType.Point);
            fontInfo.Bold = font.Bold;
            fontInfo.Italic = font.Italic;
            fontInfo.Underline = font.Underline;
            fontInfo.Strikeout = font.Strikeout;
        }

        /// <summary>
        /// Creates a instance of <see cref="System.Drawing.Font"/> object based on the specified
        /// <see cref="System.Web.UI.WebControls.FontInfo"/> object.
        /// </summary>
        /// <param name="fontInfo">The source <see cref="System.Web.UI.WebControls.FontInfo"/> object.</param>
        /// <returns>The instance of <see cref="System.Drawing.Font"/> object created.</returns>
        public static Font CreateFontByFontInfo(FontInfo fontInfo)
        {
            // Only a positive point size produces a font. Any other unit, or a size of zero or
            // less, returns null, so callers must handle null. Style flags are combined with OR,
            // so bold and underline give Bold | Underline.
            if (fontInfo.Size.Unit.Type == UnitType.Point && fontInfo.Size.Unit.Value > 0)
            {
                FontStyle fs = FontStyle.Regular;
                if (fontInfo.Bold) fs |= FontStyle.Bold;
                if (fontInfo.Italic) fs |= FontStyle.Italic;
                if (fontInfo.Underline) fs |= FontStyle.Underline;
                if (fontInfo.Strikeout) fs |= FontStyle.Strikeout;
                return new Font(fontInfo.Name, (float)fontInfo.Size.Unit.Value, fs, GraphicsUnit.Point);
            }

            return null;
        }

        /// <summary>
        /// Calls a method by name on the runtime type of obj through Type.InvokeMember with the
        /// invariant culture. obj must not be null, and an exception thrown by the called method
        /// arrives wrapped in TargetInvocationException.
        /// </summary>
        public static object InvokeMethod(object obj, string methodName, params object[] parameter)
        {
            return obj.GetType().InvokeMember(methodName, BindingFlags.InvokeMethod, null, obj, parameter,
                CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reads a property by name on the runtime type of obj through Type.InvokeMember, with the
        /// same null and exception rules as InvokeMethod.
        /// </summary>
        public static object GetProperty(object obj, string propertyName)
        {
            return obj.GetType().InvokeMember(propertyName, BindingFlags.GetProperty, null, obj, null,
                CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Writes a property by name, passing the value as the single argument of the setter.
        /// </summary>
        public static void SetProperty(object obj, string propertyName, object value)
        {
            obj.GetType().InvokeMember(propertyName, BindingFlags.SetProperty, null, obj, new object[] { value },
                CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Gets the Visual Studio DTE service from the spread's design-time site and uses the
        /// project of the active document. A project name ending in a slash or backslash is
        /// returned as the path itself; otherwise the folder of the project file is returned.
        /// Without a site or the service, the result is null.
        /// </summary>
        public static string GetProjectPath(RalraNo spread)
        {
            if (spread != null && spread.Site != null)
            {
                DTE dte = spread.Site.GetService(typeof(DTE)) as DTE;
                if (dte != null)
                {
                    Project project = dte.ActiveDocument.ProjectItem.ContainingProject;
                    if (project.Name.EndsWith("/") || project.Name.EndsWith("\\"))
                    {
                        return project.Name;
                    }
                    return Path.GetDirectoryName(project.FullName);
                }
            }
            return null;
        }

        /// <summary>
        /// Scans every type in the executing assembly and calls the action once per attribute of
        /// type T declared directly on that type, ignoring inherited ones. A type carrying several
        /// T attributes is passed once per attribute.
        /// </summary>
        public static void ActionByAttribute<T>(AttributeAction<T> action) where T : Attribute
        {
            foreach (Type attrType in Assembly.GetExecutingAssembly().GetTypes())
            {
                Attribute[] attrs = Attribute.GetCustomAttributes(attrType, typeof(T), false);
                foreach (Attribute attr in attrs)
                {
                    T t = (T)attr;
                    action(attrType, t);
                }
            }
        }

        /// <summary>
        /// Runs the RalraNo.Update command of the command manager held in the root's Commands node,
        /// forwarding any flags such as the NotAjax flag used by Open.
        /// </summary>
        public static void UpdateSpread(Node root, params object[] parameter)
        {
            ((ICommandManager)root["Commands"].Value).Execute("RalraNo.Update", parameter);
        }

        /// <summary>
        /// Asks the client-side spread element to finish editing and returns the boolean from the
        /// script. With no client element, or a result that is not a boolean, it throws
        /// InvalidOperationException rather than returning false.
        /// </summary>
        public static bool EndEdit(Node root)
        {

            System.Windows.Forms.HtmlElement spreadElement = GetClientSpread(root);
            if (spreadElement != null)
            {
                object result = spreadElement.InvokeMember("EndEdit");
                if (result is bool)
                {
                    return (bool)result;
                }
            }
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Reuses an existing child of that name and creates one only when missing, then sets its
        /// value either way, so repeated calls overwrite rather than add nodes.
        /// </summary>
        public static Node CreateNode(Node root, string name, object value)
        {
            Node child = root[name];
            if (child == null)
            {
                child = Node.Create(name);
                root[name] = child;
            }

            child.Value = value;
            return child;
        }

        /// <summary>
        /// Follows Parent links from the active sheet until reaching a sheet without a parent, so a
        /// child sheet resolves to its top-level sheet. Returns null when there is no active sheet.
        /// </summary>
        public static SheetView GetActiveSheetView(RalraNo spread)
        {
            SheetView sv = spread.ActiveSheetView;
            while (sv != null && sv.Parent != null)
            {
                sv = sv.Parent;
            }
            return sv;
        }

        /// <summary>
        /// Looks up a child by path and casts its value to T. A null root or missing child gives
        /// default(T). A value of another type throws InvalidCastException, and a null value with a
        /// non-nullable value type for T throws as well.
        /// </summary>
        public static T GetValue<T>(Node root, string path)
        {
            if (root == null)
            {
                return default(T);
            }

            Node child = root[path];
            if (child != null)
            {
                return (T)child.Value;
            }
            return default(T);
        }

        /// <summary>
        /// This and the following accessors read fixed child names under the root. Each returns
        /// null when its node is absent, including the nullable Range.
        /// </summary>
        public static RalraNo GetSpread(Node root)
        {
            return GetValue<RalraNo>(root, "Spread");
        }

        public static HtmlElement GetClientSpread(Node root)
        {
            return GetValue<System.Windows.Forms.HtmlElement>(root, "ClientSpread");
        }

        public static Range? GetRange(Node root)
        {
            return GetValue<Range?>(root, "ClientSelection");
        }

        public static HtmlDocument GetDocument(Node root)
        {
            return GetValue<System.Windows.Forms.HtmlDocument>(root, "Document");
        }

        public static string GetCurrentFileName(Node root)
        {
            return GetValue<string>(root, "CurrentFileName");
        }

        /// <summary>
        /// Unlike the accessors above, this reads the root's own value as the designer and returns
        /// the form hosting its browser, so it throws when the root or its value is missing.
        /// </summary>
        public static Form GetMainForm(Node root)
        {
            return ((IWebBasedDesigner)root.Value).Browser.FindForm();
        }

        /// <summary>
        /// A1 turns the zero-based index into letters by adding one, then repeatedly taking the
        /// last letter and inserting it at the front. Index 27 becomes 28, giving 'B' ((28-1) % 26
        /// = 1), then index becomes 1 and gives 'A', so "AB". 0 gives "A", 25 gives "Z", and -1
        /// gives an empty string. R1C1 gives "C" plus the one-based number; other styles give an
        /// empty string.
        /// </summary>
        public static string GetColumnFormulaLetter(int index, ReferenceStyle rs)
        {
            if (rs == ReferenceStyle.A1)
            {
                StringBuilder letters = new StringBuilder();
                int insertPosition = letters.Length;
                index++;
                while (index > 0)
                {
                    letters.Insert(insertPosition, (char)('A' + (index - 1) % 26));
                    index = (index - 1) / 26;
                }
                return letters.ToString();
            }
            if (rs == ReferenceStyle.R1C1)
            {
                return string.Format("C{0}", index + 1);
            }
            return string.Empty;
        }

        /// <summary>
        /// Rows are one-based in both styles, so index 4 gives "5" in A1 and "R5" in R1C1. Other
        /// styles give an empty string.
        /// </summary>
        public static string GetRowFormulaLetter(int index, ReferenceStyle rs)
        {
            if (rs == ReferenceStyle.A1)
            {
                return (index + 1).ToString();
            }
            if (rs == ReferenceStyle.R1C1)
            {
                return string.Format("R{0}", index + 1);
            }
            return string.Empty;
        }

        /// <summary>
        /// A1 puts the column first and R1C1 the row first. Row 4 and column 27 give "AB5" in A1
        /// and "R5C28" in R1C1.
        /// </summary>
        public static string GetFormulaLetter(int rowIndex, int colIndex, ReferenceStyle rs)
        {
            if (rs == ReferenceStyle.A1)
            {
                return GetColumnFormulaLetter(colIndex, rs) + GetRowFormulaLetter(rowIndex, rs);
            }
            if (rs == ReferenceStyle.R1C1)
            {
                return GetRowFormulaLetter(rowIndex, rs) + GetColumnFormulaLetter(colIndex, rs);
            }
            return string.Empty;
        }

        /// <summary>
        /// Treats every public static field of the calc engine's FunctionInfo type as a function
        /// entry. Description and category come from attributes on the runtime type of each field's
        /// value, and the collection is sorted before it is returned.
        /// </summary>
        public static IntellisenseCollection GetDefinedFunctions()
        {
            IntellisenseCollection functions = new IntellisenseCollection();
            FieldInfo[] fields = typeof(FarPoint.CalcEngine.FunctionInfo).GetFields(
                BindingFlags.Static | BindingFlags.Public | BindingFlags.GetField);
            foreach (FieldInfo field in fields)
            {
                FarPoint.CalcEngine.FunctionInfo functionInfo = field.GetValue(null) as FarPoint.CalcEngine.FunctionInfo;
                string description = null;
                string category = null;
                object[] attributes = functionInfo.GetType().GetCustomAttributes(true);
                // If a type has attributes but neither of these two kinds, both values stay null;
                // only a type with no attributes at all gets empty strings. When several
                // attributes of one kind appear, the last one read wins.
                if (attributes != null && attributes.Length > 0)
                {
                    foreach (object attribute in attributes)
                    {
                        DescriptionAttribute descriptionAttribute = attribute as DescriptionAttribute;
                        CategoryAttribute categoryAttribute = attribute as CategoryAttribute;
                        if (descriptionAttribute != null)
                        {
                            description = descriptionAttribute.Description;
                        }
                        else if (categoryAttribute != null)
                        {
                            category = categoryAttribute.Category;
                        }
                    }
                }
                else
                {
                    description = string.Empty;
                    category = string.Empty;
                }
                IntellisenseInfo info = new IntellisenseInfo(functionInfo, description, category);
                functions.Add(info);
            }
            functions.Sort();
            return functions;
        }

        /// <summary>
        /// Keeps only the entries marked as functions, in the order of the list, and puts the
        /// prefix in front of each name. For example, prefix "=" and name SUM give "=SUM".
        /// </summary>
        public static List<string> GetDefinedFunctionNames(string prefix, IntellisenseCollection funcList)
        {
            List<string> names = new List<string>();
            foreach (IntellisenseInfo info in funcList)
            {
                if (info.IsFunction)
                {
                    names.Add(prefix + info.Name);
                }
            }
            return names;
        }

        /// <summary>
        /// Displays a help window for the spread component designer.
        /// </summary>
        /// <param name="owner">The form that owns this help window.</param>
        /// <param name="topic">The topic that should be displayed in the help window.</param>
        public static void DisplayHelp(Form owner, string topic)
        {
            // A fixed install folder is the fallback. If the HTML Help key exists under the local
            // machine registry, a value named after the help file replaces it when present. Folder
            // and file are joined with a backslash, and the topic is passed to Help.ShowHelp.
            string defaultLocation = @"C:\Program Files\FarPoint Technologies\Spread.ASP.4.dotNet20\docs";
            string helpFile = "FarPoint.Web.Spread.4.0.VS2005.chm";

            RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows\HTML Help");
            if (key != null)
            {
                defaultLocation =
                    (string)Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows\HTML Help").
                    GetValue(helpFile, defaultLocation);
            }

            Help.ShowHelp(owner, defaultLocation + @"\" + helpFile, topic);
        }
    }
}
