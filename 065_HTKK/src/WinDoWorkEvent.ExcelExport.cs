/*
 * Builds the tax declaration's barcode string, signs a declaration XML file, and copies form data
 * into an export workbook. It also lists a menu's sheets, calls per-form methods by name, and
 * converts a zipped set of older data files. Much of the shared state is read from the static
 * WinSettings: the logged-in tax code (HTKKHeaderInfo.mst), the menu IDs, and InstanceClass.
 * InstanceClass is the object on which every by-name method found through GetMethod is invoked.
 * Each call passes an argument array that must match that method's parameters. Most methods catch
 * every exception, log it through HTKKFile.Log and return quietly, so a failure part-way leaves
 * any work already done in place.
 */
using System;
using System.Collections.Generic;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Business;
using FarPoint.Win.Spread;
using TAX.HTKK.Utilities.Entity;
using System.Reflection;
using System.Xml;
using System.Windows.Forms;
using System.IO;
using System.Linq;
using TAX.HTKK.Utilities.Control;

namespace HTKK
{
    public partial class WinDoWorkEvent
    {
        /// <summary>
        /// Lay ma vach trong du lieu file xml
        /// </summary>
        /// <param name="xmlTableNode">Node xml table</param>
        /// <param name="tableInfo">table info</param>
        /// <returns>ma vach</returns>
        public static string GetBarcodeFromTable(SheetView sView, XmlNode xmlTableNode, HTKKCMCTableInfo tableInfo, HTKKCMCTableInfo rootTableInfo, HTKKCMCSheetInfo sInfo)
        {
            // Any exception here is logged and the whole barcode comes back empty. This includes a
            // data Path that has no match in RowsInfo.Cells, or a footer Path that has no match in
            // Footer.StaticCells, because the lookup then yields null.
            try
            {
                // The barcode is built up as values each followed by "~". The final character is
                // cut off at the end, so the separator is kept even after an empty value.
                string barcode = string.Empty;

                // Header cells marked Encode='1' in the XML take their text from the Value stored
                // in tableInfo.Header.StaticCells, matched by Path. They are not read from the
                // sheet.
                if (xmlTableNode.SelectSingleNode("Header") != null)
                {
                    XmlNodeList headerStaticCellNode = xmlTableNode.SelectSingleNode("Header").SelectNodes("Cell[@Encode='1']");
                    if (headerStaticCellNode != null)
                    {
                        for (int i = 0; i < headerStaticCellNode.Count; i++)
                        {
                            // A header cell with no Path, or whose Path is not found in
                            // StaticCells, adds nothing, not even a "~". A found cell with an
                            // empty value adds a bare "~". Example: found values "A" and "" give
                            // "A~~".
                            string cellPath = headerStaticCellNode[i].Attributes["Path"] != null ? headerStaticCellNode[i].Attributes["Path"].Value : "";
                            string value = "";
                            if (!string.IsNullOrEmpty(cellPath))
                            {
                                HTKKCMCCellInfo findCell = tableInfo.Header.StaticCells.Find(p => p.Path == cellPath);
                                if (findCell != null)
                                {
                                    string findValue = findCell.Value;
                                    value = !string.IsNullOrEmpty(findValue) ? findValue + "~" : "~";
                                }
                            }
                            barcode += value;
                        }
                    }
                }

                // Data cells are taken in the order of the Encode='1' nodes in the XML. For each
                // row, every one of them is read from the sheet and followed by "~".
                XmlNodeList dataCellNodes = xmlTableNode.SelectNodes("RowInfo/Cell[@Encode='1']");
                List<HTKKCMCRowValue> rowValue = tableInfo.RowsValues;
                // The row count comes from RowsValues, but the values themselves are read from
                // sheetView. RowsValues is consulted only for the menu "57" filter.
                for (int i = 0; i < tableInfo.RowsValues.Count; i++)
                {
                    List<string> rv = tableInfo.RowsValues[i].RowValue;
                    // Under menu "57", a row is left out of the barcode entirely when its first
                    // stored value does not convert to true.
                    if (WinSettings.MenuID == "57" && !ConvertHelpers.ConvertToBool(rv[0])) // Barcode only set hsyc (ko bao gom hscbnh)
                    {
                        continue;
                    }

                    for (int r = 0; r < dataCellNodes.Count; r++)
                    {
                        string cellPath = dataCellNodes[r].Attributes["Path"] != null ? dataCellNodes[r].Attributes["Path"].Value : "";
                        string value = "";
                        if (!string.IsNullOrEmpty(cellPath))
                        {
                            //get cell info
                            HTKKCMCTableCellInfo fc = tableInfo.RowsInfo.Cells.Find(p => p.Path == cellPath);

                            // The sheet row is the table's template start row plus the row index.
                            // Example: DataLocationTemplateRowStart 10 and i = 2 read row 12, at
                            // the column given by the cell template.
                            value = GeneralFunctions.GetValueCustom(sView, tableInfo.Location.DataLocationTemplateRowStart + i, fc.CellTemplate.ColIndex, fc.Controltype) + "~";
                        }
                        barcode += value;
                    }
                }

                // Footer cells are matched by Path in Footer.StaticCells like header cells. Unlike
                // header cells, their text is read from the sheet at the template's own row and
                // column.
                if (xmlTableNode.SelectSingleNode("Footer") != null)
                {
                    XmlNodeList footerStaticCellNode = xmlTableNode.SelectSingleNode("Footer").SelectNodes("Cell[@Encode='1']");
                    if (footerStaticCellNode != null)
                    {
                        for (int i = 0; i < footerStaticCellNode.Count; i++)
                        {
                            string cellPath = footerStaticCellNode[i].Attributes["Path"] != null ? footerStaticCellNode[i].Attributes["Path"].Value : "";
                            string value = "";
                            if (!string.IsNullOrEmpty(cellPath))
                            {
                                //get cell info
                                HTKKCMCCellInfo fc = tableInfo.Footer.StaticCells.Find(p => p.Path == cellPath);

                                value = GeneralFunctions.GetValueCustom(sView, fc.CellTemplate.RowIndex, fc.CellTemplate.ColIndex, fc.Controltype) + "~";
                            }
                            barcode += value;
                        }
                    }
                }

                // Checkbox text is mapped anywhere in the string, with "True" becoming "x" and
                // "False" becoming empty. Example: "True~5~False~" becomes "x~5~~".
                if (barcode.Contains("True") || barcode.Contains("False"))
                {
                    barcode = barcode.Replace("True", "x").Replace("False", "");
                }
                // This drops the trailing "~". Example: "x~5~~" returns "x~5~". A barcode of zero
                // or one character, such as a lone "~", returns empty.
                return barcode.Length - 1 > 0 ? barcode.Substring(0, barcode.Length - 1) : string.Empty;

            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// Asks for a signing certificate, then an XML file to sign. It appends the signature
        /// element to that file's root element and offers to save the result as a new file.
        /// </summary>
        public static void WinDoWorkSignXml()
        {
            try
            {
                System.Security.Cryptography.X509Certificates.X509Certificate2 cert;
                // The certificate prompt repeats until the certificate's tax code matches the
                // logged-in one and it is valid now. A null certificate ends the method without
                // opening any file dialog.
                while (true)
                {
                    cert = CA.CA_NORLELIO.GetCertificate();
                    if (cert == null)
                    {
                        return;
                    }
                    #region Kiem tra mã số thuế ký với mã số thuế đăng nhập
                    // An empty logged-in tax code is reported with the same mismatch message and
                    // the prompt is shown again.
                    if (string.IsNullOrEmpty(WinSettings.HTKKHeaderInfo.mst) | WinSettings.HTKKHeaderInfo.mst != CA.CA_NORLELIO.GetMaSoThueOfCA(cert))
                    {
                        MessageBox.Show("Mã số thuế đăng nhập khác với mã số thuế của CA. Hãy kiểm tra lại.", "Thông báo");
                    }
                    else
                    {
                        // Validity is checked against the local clock at the moment of signing.
                        bool kiemTraThoiHanCA = CA.CA_NORLELIO.CheckValidDate(cert, DateTime.Now);
                        if (kiemTraThoiHanCA)
                        {
                            break;
                        }
                        MessageBox.Show("CA đã hết hiệu lực. Hãy kiểm tra lại.", "Thông báo");
                    }
                    #endregion
                }

                OpenFileDialog ofd = new OpenFileDialog();
                ofd.Filter = "Xml file (.xml) |*.xml";
                ofd.Multiselect = false;
                ofd.Title = "Chọn file cần ký";

                // The file dialog reopens after a file that is already signed or lacks
                // HSoKhaiThue. It stops after one file is signed, or when the dialog is cancelled.
                while (ofd.ShowDialog() == DialogResult.OK)
                {
                    CA.XmlDsigEnveloping xmldsEnveloping = new CA.XmlDsigEnveloping(true);
                    string path = ofd.FileName;
                    // Strips the folder and ".xml" to suggest the save name. Example:
                    // "C:\data\tk01.xml" suggests "tk01_signed.xml".
                    string fullNameFile = path.Substring(path.LastIndexOf('\\') + 1).Replace(".xml", "");

                    XmlDocument xmlDoc = new XmlDocument();
                    // With no resolver, loading does not fetch external DTDs or entities
                    // referenced by the file.
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(path);

                    XmlNodeList xmlNodeRoot = xmlDoc.GetElementsByTagName("HSoKhaiThue");
                    if (xmlNodeRoot.Count > 0)
                    {
                        //Kiểm tra file xml dữ liệu đã ký
                        XmlNodeList xmlNodeCKyDTu = xmlDoc.GetElementsByTagName("CKyDTu");
                        // Any CKyDTu element anywhere in the document counts as an existing
                        // signature.
                        if (xmlNodeCKyDTu.Count > 0)
                        {
                            MessageBox.Show("File bạn chọn là file đã ký. Hãy chọn lại.", "Thông báo");
                            continue;
                        }
                        #region Ký XML
                        XmlDocument xmlSignDoc = new XmlDocument();
                        // The id attribute goes onto the first HSoKhaiThue element before its
                        // OuterXml is copied, so the copy handed to SignXml carries it. The
                        // attribute also stays in the document that is saved.
                        XmlAttribute idAtr = xmlDoc.CreateAttribute("id");
                        idAtr.Value = "_NODE_TO_SIGN";
                        
                        XmlNode tobesigned = xmlNodeRoot[0];
                        tobesigned.Attributes.Append(idAtr);

                        xmlSignDoc.LoadXml(tobesigned.OuterXml);
                        string signedXml = xmldsEnveloping.SignXml(xmlSignDoc, cert, "CKyDTu");//Ky file xml

                        XmlDocument xmlDocSigned = new XmlDocument();
                        xmlDocSigned.LoadXml(signedXml);    //File xml đã ký
                        // Only the first CKyDTu from the signed output is imported into the loaded
                        // document. It is appended as the last child of the document element,
                        // whichever element that is.
                        XmlNode nodeSigned = xmlDoc.ImportNode(xmlDocSigned.GetElementsByTagName("CKyDTu")[0], true);

                        //Append node ckydtu vào file gốc
                        xmlDoc.DocumentElement.AppendChild(nodeSigned);

                        var sfd = new SaveFileDialog();
                        sfd.Title = "Lưu file";
                        sfd.DefaultExt = "xml";
                        sfd.Filter = "Xml file (.xml) |*.xml";
                        sfd.FileName = fullNameFile + "_signed.xml";
                        // Cancelling the save dialog writes nothing. The loop still ends at the
                        // break below, so the user is not asked for another file.
                        if (sfd.ShowDialog() == DialogResult.OK)
                        {
                            xmlDoc.Save(sfd.FileName);
                            MessageBox.Show("Ký điện tử thành công.", "Thông báo");
                        }
                        #endregion

                        break;
                    }
                    else
                    {
                        MessageBox.Show("File xml dữ liệu không đúng cấu trúc. Hãy chọn lại.", "Thông báo");
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Xuất dữ liệu ra file excel, xml trong tờ khai
        /// </summary>
        /// <param name="winFpForm">Workbook trên Form</param>
        /// <param name="winFpExp">Workbook xuất</param>
        /// <param name="sheetInfos">Thông tin sheet</param>
        public static void SetRalraNoExpExcel(RalraNo winFpForm, RalraNo winFpExp, List<HTKKCMCSheetInfo> sheetInfos)
        {
            try
            {
                // Sheet index s is used for both sheetInfos and winFpExp.Sheets, so the export
                // workbook must have its sheets in the same order. A null entry skips that sheet
                // but keeps the indexes aligned.
                for (int s = 0; s < sheetInfos.Count; s++)
                {
                    if (sheetInfos[s] != null)
                    {
                        SheetView sView = winFpExp.Sheets[s];
                        // The sheet is unprotected before any write. Writes go in this order:
                        // sheet static cells, then each table's header, data rows and footer. A
                        // later write to the same cell replaces an earlier one.
                        sView.Protect = false;//co sản phẩm fill stt ở static cell
                        //Set du lieu sheet static
                        List<HTKKCMCCellInfo> sCells = sheetInfos[s].StaticCells;
                        for (int scl = 0; scl < sCells.Count; scl++)
                        {
                            SetCellExportExcel(sView,
                                                sCells[scl].CellTemplate.RowIndex,
                                                sCells[scl].CellTemplate.ColIndex,
                                                sCells[scl].Controltype,
                                                sCells[scl].Value,
                                                sCells[scl].DefaultValue);
                        }

                        //Set du lieu table
                        List<HTKKCMCTableInfo> tables = sheetInfos[s].Tables;
                        for (int t = 0; t < tables.Count; t++)
                        {
                            //Set header
                            for (int tHeader = 0; tHeader < tables[t].Header.StaticCells.Count; tHeader++)
                            {
                                SetCellExportExcel(sView,
                                                    tables[t].Header.StaticCells[tHeader].CellTemplate.RowIndex,
                                                    tables[t].Header.StaticCells[tHeader].CellTemplate.ColIndex,
                                                    tables[t].Header.StaticCells[tHeader].Controltype,
                                                    tables[t].Header.StaticCells[tHeader].Value,
                                                    tables[t].Header.StaticCells[tHeader].DefaultValue);
                            }

                            //Set data
                            if ("05-1BK-QTT-TNCN33;05-2BK-QTT-TNCN33;05-3BK-QTT-TNCN33;05-DS-TNCN39;BC26/AC68;02TH95;01-1/BK-XSBHĐC31".Split(';').Contains(sheetInfos[s].SheetName + WinSettings.ToKhaiInfo.MenuID) &&
                                sheetInfos[s].Tables[t].RowsValues.Count > 1000)
                            {
                                // Bulk binding is used only when the sheet name followed by the
                                // menu ID equals one of the listed keys and the table has more
                                // than 1000 rows. Example: 1000 rows go cell by cell and 1001 go
                                // through BindDataLargeExport. Layout and automatic calculation
                                // are paused around the call and turned back on after it.
                                sView.RalraNo.SuspendLayout();
                                sView.AutoCalculation = false;
                                WinSpreadProcess.BindDataLargeExport(sView, sheetInfos[s], t, null);
                                sView.AutoCalculation = true;
                                sView.RalraNo.ResumeLayout();
                            }
                            else
                            {
                                // Row r goes to sheet row DataLocationTemplateRowStart + r. Column
                                // c pairs RowsInfo.Cells[c] with RowValue[c] by position. A
                                // RowValue shorter than RowsInfo.Cells throws, and the outer catch
                                // then ends the whole export.
                                for (int r = 0; r < tables[t].RowsValues.Count; r++)
                                {
                                    for (int c = 0; c < tables[t].RowsInfo.Cells.Count; c++)
                                    {
                                        SetCellExportExcel(sView,
                                                            tables[t].Location.DataLocationTemplateRowStart + r,
                                                            tables[t].RowsInfo.Cells[c].CellTemplate.ColIndex,
                                                            tables[t].RowsInfo.Cells[c].Controltype,
                                                            tables[t].RowsValues[r].RowValue[c],
                                                            tables[t].RowsInfo.Cells[c].DefaultValue);
                                    }
                                }
                            }

                            //Set footer
                            for (int tFooter = 0; tFooter < tables[t].Footer.StaticCells.Count; tFooter++)
                            {
                                SetCellExportExcel(sView,
                                                    tables[t].Footer.StaticCells[tFooter].CellTemplate.RowIndex,
                                                    tables[t].Footer.StaticCells[tFooter].CellTemplate.ColIndex,
                                                    tables[t].Footer.StaticCells[tFooter].Controltype,
                                                    tables[t].Footer.StaticCells[tFooter].Value,
                                                    tables[t].Footer.StaticCells[tFooter].DefaultValue);
                            }
                        }
                    }
                }

                //Thu tuc SetCellspecial rieng cho tung to khai tai exe
                MethodInfo methodinfo = GetMethod("SetRalraNoExp");
                // After every sheet is filled, the form's own SetRalraNoExp method, if one is
                // found, gets the export workbook, the sheet infos and the four WinSettings
                // objects in this fixed order.
                if (methodinfo != null)
                {
                    object[] parametersArray = new object[] { winFpExp, sheetInfos, WinSettings.TTPeriodInfo, WinSettings.ToKhaiInfo, WinSettings.TTinChung, WinSettings.HTKKHeaderInfo };
                    methodinfo.Invoke(WinSettings.InstanceClass, parametersArray);
                }
            }
            catch (Exception ex)
            {
                // An exception on any sheet skips the remaining sheets and the SetRalraNoExp call.
                // It is only logged.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Xuất dữ liệu ra file excel, xml trong tờ khai
        /// </summary>
        /// <param name="winFpForm">Workbook trên Form</param>
        /// <param name="winFpExp">Workbook xuất</param>
        /// <param name="sheetInfos">Thông tin sheet</param>
        public static void SetRalraNoExpExcelAfterExport(RalraNo winFpForm, RalraNo winFpExp, List<HTKKCMCSheetInfo> sheetInfos)
        {
            try
            {
                for (int s = 0; s < sheetInfos.Count; s++)
                {
                    if (sheetInfos[s] != null)
                    {
                        SheetView sView = winFpExp.Sheets[s];
                        // This mirrors SetRalraNoExpExcel but protects each sheet and writes
                        // through SetCellAfterExportExcel. It then calls the same SetRalraNoExp
                        // hook.
                        sView.Protect = true;

                        //Set du lieu sheet static
                        List<HTKKCMCCellInfo> sCells = sheetInfos[s].StaticCells;
                        // Static cells, header, rows and footer are written through
                        // SetCellAfterExportExcel, in the same order and with the same positions
                        // as in SetRalraNoExpExcel.
                        for (int scl = 0; scl < sCells.Count; scl++)
                        {
                            SetCellAfterExportExcel(sView,
                                                sCells[scl].CellTemplate.RowIndex,
                                                sCells[scl].CellTemplate.ColIndex,
                                                sCells[scl].Controltype,
                                                sCells[scl].Value,
                                                sCells[scl].DefaultValue);
                        }

                        //Set du lieu table
                        List<HTKKCMCTableInfo> tables = sheetInfos[s].Tables;
                        for (int t = 0; t < tables.Count; t++)
                        {
                            //Set header
                            for (int tHeader = 0; tHeader < tables[t].Header.StaticCells.Count; tHeader++)
                            {
                                SetCellAfterExportExcel(sView,
                                                    tables[t].Header.StaticCells[tHeader].CellTemplate.RowIndex,
                                                    tables[t].Header.StaticCells[tHeader].CellTemplate.ColIndex,
                                                    tables[t].Header.StaticCells[tHeader].Controltype,
                                                    tables[t].Header.StaticCells[tHeader].Value,
                                                    tables[t].Header.StaticCells[tHeader].DefaultValue);
                            }

                            //Set data
                            if ("05-1BK-QTT-TNCN33;05-2BK-QTT-TNCN33;05-3BK-QTT-TNCN33;05-DS-TNCN39;BC26/AC68;02TH95;01-1/BK-XSBHĐC31".Split(';').Contains(sheetInfos[s].SheetName + WinSettings.ToKhaiInfo.MenuID) &&
                                sheetInfos[s].Tables[t].RowsValues.Count > 1000)
                            {
                                // Large tables use the same key list and more-than-1000-row rule,
                                // but bind through BindDataLargeAfterExport. Layout and
                                // calculation are again paused only around that call.
                                sView.RalraNo.SuspendLayout();
                                sView.AutoCalculation = false;
                                WinSpreadProcess.BindDataLargeAfterExport(sView, sheetInfos[s], t, null);
                                sView.AutoCalculation = true;
                                sView.RalraNo.ResumeLayout();
                            }
                            else
                            {
                                // Each RowValue is paired with RowsInfo.Cells by position here
                                // too, so both lists need matching lengths.
                                for (int r = 0; r < tables[t].RowsValues.Count; r++)
                                {
                                    for (int c = 0; c < tables[t].RowsInfo.Cells.Count; c++)
                                    {
                                        SetCellAfterExportExcel(sView,
                                                            tables[t].Location.DataLocationTemplateRowStart + r,
                                                            tables[t].RowsInfo.Cells[c].CellTemplate.ColIndex,
                                                            tables[t].RowsInfo.Cells[c].Controltype,
                                                            tables[t].RowsValues[r].RowValue[c],
                                                            tables[t].RowsInfo.Cells[c].DefaultValue);
                                    }
                                }
                            }

                            //Set footer
                            for (int tFooter = 0; tFooter < tables[t].Footer.StaticCells.Count; tFooter++)
                            {
                                SetCellAfterExportExcel(sView,
                                                    tables[t].Footer.StaticCells[tFooter].CellTemplate.RowIndex,
                                                    tables[t].Footer.StaticCells[tFooter].CellTemplate.ColIndex,
                                                    tables[t].Footer.StaticCells[tFooter].Controltype,
                                                    tables[t].Footer.StaticCells[tFooter].Value,
                                                    tables[t].Footer.StaticCells[tFooter].DefaultValue);
                            }
                        }
                    }
                }

                //Thu tuc SetCellspecial rieng cho tung to khai tai exe
                MethodInfo methodinfo = GetMethod("SetRalraNoExp");
                // Gets the same argument array as in SetRalraNoExpExcel, so the by-name method
                // cannot tell which of the two export passes called it.
                if (methodinfo != null)
                {
                    object[] parametersArray = new object[] { winFpExp, sheetInfos, WinSettings.TTPeriodInfo, WinSettings.ToKhaiInfo, WinSettings.TTinChung, WinSettings.HTKKHeaderInfo };
                    methodinfo.Invoke(WinSettings.InstanceClass, parametersArray);
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Lay danh sach cac sheet trong to khai
        /// gom id, ten vs tinh trang active
        /// </summary>
        /// <param name="nodeSheet">node list sheet</param>
        /// <returns>danh sach toan bo sheet</returns>
        public static List<HTKKSheetInMenu> getAllSheetInMenu(XmlNodeList nodeSheet)
        {
            // Returns one entry per node, in node order, with an empty list for an empty node
            // list. Any missing attribute becomes "".
            List<HTKKSheetInMenu> listMenu = new List<HTKKSheetInMenu>();
            for (int i = 0; i < nodeSheet.Count; i++)
            {
                HTKKSheetInMenu model = new HTKKSheetInMenu();

                // stt is the zero-based position of the node in the list, not a value read from
                // the XML.
                model.stt = i;
                model.dataFile = nodeSheet[i].Attributes["ID"] == null ? "" : nodeSheet[i].Attributes["ID"].Value;
                model.sheetName = nodeSheet[i].Attributes["SheetName"] == null ? "" : nodeSheet[i].Attributes["SheetName"].Value;
                model.Active = nodeSheet[i].Attributes["Active"] == null ? "" : nodeSheet[i].Attributes["Active"].Value;
                model.dataFile = nodeSheet[i].Attributes["DataFile"] == null ? "" : nodeSheet[i].Attributes["DataFile"].Value;
                // The version comes from the parent element's VersionXML, so sheets under the same
                // menu node share one version.
                model.version = nodeSheet[i].ParentNode.Attributes["VersionXML"] == null ? "" : nodeSheet[i].ParentNode.Attributes["VersionXML"].Value;

                listMenu.Add(model);
            }
            return listMenu;

        }

        public static void CreateButton(RalraNo winRalraNo, int sheetIndex)
        {
            try
            {
                // Looks up a per-sheet method by name. Example: sheet index 2 looks for
                // "CreateButton_2". If no such method exists, the call returns without doing
                // anything.
                MethodInfo methodinfo = GetMethod("CreateButton_" + sheetIndex);
                if (methodinfo == null) return;
                ParameterInfo[] parameters = methodinfo.GetParameters();
                object[] parametersArray = new object[parameters.Length];

                // Arguments are filled by parameter name, not by position, so the target method
                // may declare any subset of these names in any order. An unrecognised name is
                // passed as null.
                for (int i = 0; i < parameters.Length; i++)
                {
                    switch (parameters[i].Name)
                    {
                        case "winRalraNo":
                            parametersArray[i] = winRalraNo;
                            break;
                        case "sView":
                            // "sView" receives the export sheet at the same sheetIndex used to
                            // build the method name.
                            parametersArray[i] = winRalraNo.Sheets[sheetIndex];
                            break;
                        case "ToKhaiInfo":
                            parametersArray[i] = WinSettings.ToKhaiInfo;
                            break;
                        case "TTinChung":
                            parametersArray[i] = WinSettings.TTinChung;
                            break;
                        case "PeriodInfo":
                            parametersArray[i] = WinSettings.TTPeriodInfo;
                            break;
                        case "HeaderInfo":
                            parametersArray[i] = WinSettings.HTKKHeaderInfo;
                            break;

                    }
                }
                methodinfo.Invoke(WinSettings.InstanceClass, parametersArray);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Popup thong tin phu luc
        /// </summary>
        /// <param name="axfpsPhuLuc">Workbook chua thong tin form</param>
        /// <param name="listCheckBox">collection chua cac checkbox tren form</param>
        /// <param name="listMaskedTextBox">collection chua cac maskedtextbox tren form</param>
        /// <param name="listCombobox">collection chua cac combobox tren form</param>
        /// <param name="listRadioButton">collection chua cac radio button tren form</param>
        /// <param name="strFunction">Sự kiện tại Form</param>
        public static bool event_Leave(RalraNo axfpsPhuLuc, List<CheckBox> listCheckBox,
                                                List<MaskedTextBox> listMaskedTextBox,
                                                    List<ComboBox> listCombobox,
                                                       List<RadioButton> listRadioButton,
                                                        string strFunction)
        {
            bool check = false;

            try
            {
                // strFunction names the form's handler. When no handler exists, the method returns
                // true, which treats the event as passing.
                MethodInfo methodinfo = GetMethod(strFunction);
                if (methodinfo != null)
                {
                    // The handler must take these five arguments in this order and return a bool.
                    // A mismatch, a non-bool result or an error inside it is caught below and
                    // yields false.
                    object[] parametersArray = new object[] { axfpsPhuLuc, listCheckBox, listMaskedTextBox, listCombobox, listRadioButton };
                    check = (bool)methodinfo.Invoke(WinSettings.InstanceClass, parametersArray);
                }
                else
                    return true;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                check = false;
            }
            return check;
        }

        /// <summary>
        /// Lay vi tri cua menu trong Version XML 
        /// </summary>
        /// <param name="strMenuID">Ma menu</param>
        /// <returns>XmlNodeList</returns>
        public static XmlNodeList getMenuNode(string strMenuID)
        {
            // The relative file name is resolved against the process's current directory. The file
            // is opened read-only and closed once loading ends.
            string path = "VersionToKhai.XML";
            XmlDataDocument xmlDoc = new XmlDataDocument();
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
                xmlDoc.Load(fs);
            // Returns every Menu child of Root whose ID attribute equals strMenuID. If none match,
            // the list is empty rather than null.
            return xmlDoc.SelectNodes("/Root/Menu[@ID='" + strMenuID + "']");

        }

        public static void WinDoWorkConvert(string pathFile)
        {
            try
            {
                using (Ionic.Zip.ZipFile zip = Ionic.Zip.ZipFile.Read(pathFile))
                {
                    // The "Old" folder is deleted and recreated before extraction, so files left
                    // by an earlier run are not converted again.
                    HTKKFile.Delete_Folder(HTKKConfig.DATAFILES + "Old");
                    HTKKFile.Create_Folder(HTKKConfig.DATAFILES + "Old");
                    string extractDir = HTKKConfig.DATAFILES + "Old";
                    // A trailing separator is added so that a sibling folder such as "OldX" cannot
                    // pass the prefix test below.
                    string extractRoot = Path.GetFullPath(extractDir);
                    if (!extractRoot.EndsWith(Path.DirectorySeparatorChar.ToString()))
                        extractRoot += Path.DirectorySeparatorChar;
                    foreach (Ionic.Zip.ZipEntry entry in zip)
                    {
                        // Each entry's resolved path must lie under the "Old" folder. An entry
                        // whose name climbs out with ".." or is rooted elsewhere is skipped and
                        // not written.
                        string entryTarget = Path.GetFullPath(Path.Combine(extractDir, entry.FileName));
                        if (!entryTarget.StartsWith(extractRoot, StringComparison.OrdinalIgnoreCase))
                            continue;
                        entry.Extract(extractDir, Ionic.Zip.ExtractExistingFileAction.OverwriteSilently);
                    }

                    DirectoryInfo dwInfo = new DirectoryInfo(HTKKConfig.DATAFILES + "Old");
                    DirectoryInfo[] lstDir = dwInfo.GetDirectories();
                    bool isConvered = true;
                    string strMessage = "";
                    // The log file sits in the logged-in tax code's folder. It is deleted first,
                    // so the File.Exists check below is true only if this run wrote a new log.
                    string strLogFile = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\log_convert.txt";

                    HTKKFile.DeleteFile(strLogFile);

                    foreach (DirectoryInfo subDir in lstDir)
                    {
                        // Only the subfolder named exactly after the logged-in tax code is
                        // converted. Other tax codes found in the archive are ignored.
                        if (subDir.Name != WinSettings.HTKKHeaderInfo.mst)
                            continue;

                        FileInfo[] lstFile = subDir.GetFiles("*.xml");
                        foreach (FileInfo subFile in lstFile)
                        {
                            string fileXML = subFile.FullName;

                            try
                            {
                                String strLogFileTemp = "";
                                // Each XML file is converted in turn. Any non-empty log text it
                                // returns is added to the summary on its own line.
                                WinFnProcess.ConverDataVb6(fileXML, out strLogFileTemp);
                                if (!HTKKFormater.isNullString(strLogFileTemp))
                                    strMessage = strMessage + strLogFileTemp + "\r\n";
                            }
                            catch (Exception)
                            {
                                // The first failing file stops the remaining files and marks the
                                // run as failed. The summary gathered so far is still saved below.
                                isConvered = false;
                                break;
                            }
                        }
                    }

                    //Xuất thông báo ra file tóm tắt thực hiện giải pháp.
                    if (!HTKKFormater.isNullString(strMessage))
                        HTKKFile.saveFile(HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst, "log_convert.txt", strMessage);

                    // The extracted copies are removed before any message is shown, on both
                    // success and failure.
                    HTKKFile.Delete_Folder(HTKKConfig.DATAFILES + "Old");
                    // A failed run shows message "0439". A successful run with a summary shows
                    // "0457" and opens the log in Notepad if the user answers yes. A successful
                    // run without a summary shows "0440".
                    if (!isConvered)
                    {
                        frmMessage frm = new frmMessage("0439", "3", "1", "Thông báo");
                        frm.ShowDialog();
                        return;
                    }
                    else
                    {
                        if (File.Exists(strLogFile))
                        {
                            frmMessage frm = new frmMessage("0457", "2", "2", "Thông báo");
                            frm.ShowDialog();

                            if (frm.Yes)
                            {
                                System.Diagnostics.Process.Start("notepad.exe", strLogFile);
                            }
                        }
                        else
                        {
                            frmMessage frm = new frmMessage("0440", "3", "1", "Thông báo");
                            frm.ShowDialog();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A zip that cannot be read, or a folder that cannot be prepared, ends here with
                // only a log entry and no message to the user.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
    }
}
