/*
 * Builds a tax-declaration XML file from the spreadsheet sheets and also saves each sheet's data.
 * WinDoWorkExportXML loads the first sheet's template through WinDoWorkGetExportSheetXML, fills
 * the common block with xmlExportTTinChung, attaches the other sheets under PLuc, and writes a
 * temporary copy. It then checks that copy with ValidateXmlAgainstXsd, stores a hash in
 * TTinDVu/ttinNhaCCapDVu, and saves the result to the requested path. Validation messages go to
 * log_valid.txt in the taxpayer's data folder through ValidationCallBack, and that file existing
 * is the failure signal. All steps read shared static state in WinSettings, so the declaration
 * settings must be loaded before any call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using TAX.HTKK.Utilities.Core;
using System.Xml;
using FarPoint.Win.Spread;
using TAX.HTKK.Utilities.Entity;
using System.Data;
using System.Reflection;
using TAX.HTKK.Business;
using System.Xml.Schema;

namespace HTKK
{
    public partial class WinDoWorkEvent
    {
        /// <summary>
        /// Pairs SheetInfos[i] with winRalraNo.Sheets[i] by position, so both lists must be in the
        /// same order. Null entries and sheets not registered in DicSheet are skipped. When an
        /// exception occurs, it is logged and false is returned, but sheets saved before it stay
        /// saved.
        /// </summary>
        public static bool WinDoWorkSave(RalraNo winRalraNo)
        {
            try
            {
                for (int i = 0; i < WinSettings.ToKhaiInfo.SheetInfos.Count; i++)
                {
                    if (WinSettings.ToKhaiInfo.SheetInfos[i] != null)
                    {
                        if (WinSettings.DicSheet.ContainsKey(WinSettings.ToKhaiInfo.SheetInfos[i].SheetName))
                        {
                            WinDoWorkSheetSave(winRalraNo.Sheets[i], WinSettings.ToKhaiInfo.SheetInfos[i]);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns an empty string on success. It returns "0279" when schema validation rejects the
        /// file and "0281" when an exception escapes. The returned code is the only result callers
        /// get, because errors are logged rather than thrown.
        /// </summary>
        public static string WinDoWorkExportXML(RalraNo winRalraNo, string fileName)
        {
            string result = "";
            try
            {
                // Cleared at the start so that nothing left from an earlier export is spliced into
                // the large menu "33" output further down.
                WinSettings.ExportingData = "";

                if (WinSettings.MenuID == "G4")
                {
                    // The text of this cell is kept in soLanTT. xmlExportTTinChung copies it into
                    // soLan for a "G4" declaration of type "T", so this read must come before that
                    // call.
                    soLanTT = winRalraNo.Sheets[0].Cells[1, HTKKFile.ColumnLettersToIndex("T") - 1].Text;
                }

                // The first sheet's template supplies the whole document skeleton, including the
                // root, the common block and PLuc. If the template cannot be loaded, the helper
                // returns null, the next call throws, and the outer catch returns "0281".
                XmlDocument _xmlExportContent = WinDoWorkGetExportSheetXML(winRalraNo.Sheets[0], WinSettings.ToKhaiInfo.SheetInfos[0]);

                XmlNode _XmlRootNode = _xmlExportContent.SelectSingleNode("HSoThueDTu");

                #region Khoi tao Namespace

                // The default namespace set here matches the one ValidateXmlAgainstXsd registers
                // the schema under, so the saved file is checked against that schema. The xsi
                // prefix is declared here so that xsi:nil attributes added elsewhere have a bound
                // prefix.
                XmlAttribute _AttrRoot = _xmlExportContent.CreateAttribute("xmlns:xsi");
                _AttrRoot.Value = "http://www.w3.org/2001/XMLSchema-instance";
                _XmlRootNode.Attributes.SetNamedItem(_AttrRoot);

                _AttrRoot = _xmlExportContent.CreateAttribute("xmlns");
                _AttrRoot.Value = "http://kekhaithue.gdt.gov.vn/TKhaiThue";
                _XmlRootNode.Attributes.SetNamedItem(_AttrRoot);

                // When there is no tax-agent code, the agent element is removed from the output,
                // except for menu "B2". The template must contain the DLyThue path in that case;
                // otherwise the ParentNode access throws and the export ends with "0281".
                if (HTKKFormater.isNullString(WinSettings.HTKKHeaderInfo.mstDLyThue))
                {
                    if (WinSettings.MenuID != "B2")
                    {
                        XmlNode nodeDLyThue = _xmlExportContent.SelectSingleNode("HSoThueDTu/HSoKhaiThue/TTinChung/TTinTKhaiThue/DLyThue").ParentNode;
                        XmlNode nodeMSTDLyThue = nodeDLyThue.SelectSingleNode("DLyThue");
                        if (nodeMSTDLyThue != null)
                            nodeDLyThue.RemoveChild(nodeMSTDLyThue);
                    }
                }


                #endregion

                #region Khoi tao gia tri

                XmlNode _tmpExportNode = _xmlExportContent.DocumentElement;

                // Order matters: the common block is filled first, then the header step and the
                // first sheet's ExportXML run on the main document, before any appendix sheet is
                // attached.
                xmlExportTTinChung(_xmlExportContent);

                ExportHeaderXML(_xmlExportContent, 0);

                ExportXML(_tmpExportNode, 0);

                // PLuc holds the appendix sheets. If the template has no PLuc, the first sheet
                // that qualifies below raises an exception that ends as "0281".
                XmlNode PLucNode = _xmlExportContent.SelectSingleNode("HSoThueDTu/HSoKhaiThue/PLuc");

                for (int i = 1; i < WinSettings.ToKhaiInfo.SheetInfos.Count; i++)
                {
                    // Sheets from index 1 onward are exported when they have data. Every
                    // registered sheet is exported, even an empty one, when the menu's ParentID is
                    // "101_6" or the common declaration type is "B".
                    if (WinSettings.ToKhaiInfo.SheetInfos[i] != null
                        && (WinSettings.ToKhaiInfo.SheetInfos[i].CoDuLieu
                            || (WinSettings.xmlMenuNode.Attributes["ParentID"] == null ? "" : WinSettings.xmlMenuNode.Attributes["ParentID"].Value) == "101_6"
                            || WinSettings.TTinChung.loaiTKhai == "B"))
                    {
                        if (WinSettings.DicSheet.ContainsKey(WinSettings.ToKhaiInfo.SheetInfos[i].SheetName))
                        {
                            // The Header sheet is never attached under PLuc.
                            if (WinSettings.ToKhaiInfo.SheetInfos[i].SheetName != "Header")
                            {
                                XmlDocument _xmlSheetExportContent = WinDoWorkGetExportSheetXML(winRalraNo.Sheets[i], WinSettings.ToKhaiInfo.SheetInfos[i]);
                                HTKKFile.LogRun("ExportXML", "WinDoWorkGetExportSheetXML");

                                XmlElement _sheetCurNode = _xmlSheetExportContent.DocumentElement;

                                ExportXML(_sheetCurNode, i);

                                // For a type "B" declaration under one of the listed menus, the
                                // KHBS sheet is placed first under PLuc while other sheets keep
                                // their sheet order. The list is checked with string Contains, so
                                // a menu id matches if it appears anywhere in that text.
                                if (WinSettings.TTPeriodInfo.LoaiToKhai == "B" && "30,01,94,79,96,97,03,73,55".Contains(WinSettings.MenuID)
                                    && WinSettings.ToKhaiInfo.SheetInfos[i].SheetName == "KHBS")
                                {
                                    // Nodes from another XmlDocument must be imported before
                                    // insertion. When PLuc has no children, FirstChild is null and
                                    // InsertBefore simply appends the node.
                                    PLucNode.InsertBefore(PLucNode.OwnerDocument.ImportNode(_sheetCurNode, true), PLucNode.FirstChild);
                                }
                                else
                                {
                                    XmlNode _importSheetNode = _xmlExportContent.ImportNode(_sheetCurNode, true);
                                    HTKKFile.LogRun("ExportXML", "ImportNode " + i);

                                    PLucNode.AppendChild(_importSheetNode);
                                    HTKKFile.LogRun("ExportXML", "AppendChild " + i);
                                }
                            }
                        }
                    }
                }

                // An appendix block that received no sheet is dropped rather than written as an
                // empty element.
                if (PLucNode != null)
                {
                    if (!PLucNode.HasChildNodes)
                    {
                        PLucNode.ParentNode.RemoveChild(PLucNode);
                    }
                }

                // The temporary copy goes to DATAFILES\<mst>\tmpExport.xml, next to the log file
                // that validation writes.
                string tmpFileName = "tmpExport.xml";
                string tmpPath = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst;

                string tmpFullPath = tmpPath + "\\" + tmpFileName;

                // An old log is deleted first, because validation treats any existing
                // log_valid.txt as a failure.
                string fx = tmpPath + "\\log_valid.txt";
                if (System.IO.File.Exists(fx))
                {
                    HTKKFile.DeleteFile(fx);
                }

                // The document is saved to disk because ValidateXmlAgainstXsd reads it back
                // through a file path.
                _xmlExportContent.Save(tmpFullPath);

                HTKKFile.LogRun("ExportXML", "Save");

                // Export continues when no XSD is configured or when the temporary file passes
                // validation. The second operand is evaluated only when the first is false, so
                // validation runs only when an XSD name exists.
                if (string.IsNullOrEmpty(WinSettings.ToKhaiInfo.XsdFileName) ||
                    (!string.IsNullOrEmpty(WinSettings.ToKhaiInfo.XsdFileName) & ValidateXmlAgainstXsd(tmpFullPath, WinSettings.ToKhaiInfo.XsdFileName)))
                {
                    HTKKFile.LogRun("ExportXML", "ValidateXmlAgainstXsd");

                    try
                    {
                        // For menu "33" with more than 70000 rows in the first table of sheet 1,
                        // the hashing step is skipped and the document is saved as it is.
                        if (WinSettings.MenuID == "33" && WinSettings.ToKhaiInfo.SheetInfos.Count > 1 &&
                            WinSettings.ToKhaiInfo.SheetInfos[1] != null && WinSettings.ToKhaiInfo.SheetInfos[1].Tables[0].RowsValues.Count > 70000)
                        {
                        }
                        else
                        {
                            XmlNode _HSoKhaiTNode = _xmlExportContent.SelectSingleNode("/HSoThueDTu/HSoKhaiThue");
                            if (_HSoKhaiTNode != null)
                            {
                                // The hash is computed on a separate copy of HSoKhaiThue with
                                // TTinDVu removed, so the hash does not cover the element that
                                // will hold it. Removing the node from the copy leaves the export
                                // document untouched.
                                XmlDocument _currentContent = new XmlDocument();
                                _currentContent.LoadXml(_HSoKhaiTNode.OuterXml);

                                XmlNode _signNode = _currentContent.SelectSingleNode("/HSoKhaiThue/TTinChung/TTinDVu");
                                if (_signNode != null)
                                {
                                    _signNode.ParentNode.RemoveChild(_signNode);

                                }
                                string _signedString = TAX.HTKK.ComputeHash.HashGenerator.GenerateKey(_currentContent.InnerXml, "YOUR_HASH_KEY");
                                if (!string.IsNullOrEmpty(_signedString))
                                {
                                    // If ttinNhaCCapDVu is missing, the exception is caught just
                                    // below, and the file is still saved without a hash.
                                    _xmlExportContent.SelectSingleNode("/HSoThueDTu/HSoKhaiThue/TTinChung/TTinDVu/ttinNhaCCapDVu").InnerText = _signedString;
                                }
                            }
                            HTKKFile.LogRun("ExportXML", "Process EnCrypt");
                        }
                    }
                    catch (Exception ex)
                    {
                        HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                    }

                    // The final file is written from the in-memory document, not copied from the
                    // temporary file.
                    _xmlExportContent.Save(fileName);
                    HTKKFile.LogRun("ExportXML", "Save Encrypt");
                }
                else
                {
                    // When validation failed, the large menu "33" export gets a second attempt.
                    // The temporary file is cut after the first opening PLuc_05_1_BK_QTT tag and
                    // resumed after the last one, with ExportingData inserted between them. For
                    // example, for "<A><PLuc_05_1_BK_QTT>x</PLuc_05_1_BK_QTT></A>", the head is
                    // "<A><PLuc_05_1_BK_QTT>" plus a newline, and the tail is
                    // "x</PLuc_05_1_BK_QTT></A>".
                    if (WinSettings.MenuID == "33" && WinSettings.ToKhaiInfo.SheetInfos.Count > 1 &&
                               WinSettings.ToKhaiInfo.SheetInfos[1] != null && WinSettings.ToKhaiInfo.SheetInfos[1].Tables[0].RowsValues.Count > 70000)
                    {
                        string readContent = System.IO.File.ReadAllText(tmpFullPath);
                        string fixedHeader = readContent.Substring(0, readContent.IndexOf("<PLuc_05_1_BK_QTT>") + "<PLuc_05_1_BK_QTT>".Length) + Environment.NewLine;
                        string fixedFooter = readContent.Substring(readContent.LastIndexOf("<PLuc_05_1_BK_QTT>") + "<PLuc_05_1_BK_QTT>".Length);
                        StringBuilder sb = new StringBuilder();
                        sb.Append(fixedHeader);
                        sb.Append(WinSettings.ExportingData);
                        sb.Append(fixedFooter);
                        System.IO.File.WriteAllText(tmpFullPath, sb.ToString(), Encoding.UTF8);

                        // The rebuilt text is validated again and copied to the output path only
                        // if it passes. This path adds no hash.
                        if (string.IsNullOrEmpty(WinSettings.ToKhaiInfo.XsdFileName) ||
                            (!string.IsNullOrEmpty(WinSettings.ToKhaiInfo.XsdFileName) & ValidateXmlAgainstXsd(tmpFullPath, WinSettings.ToKhaiInfo.XsdFileName)))
                        {
                            System.IO.File.WriteAllText(fileName, sb.ToString(), Encoding.UTF8);
                        }
                        else
                        {
                            result = "0279";
                        }
                    }
                    else
                    {
                        // Validation failure outside the large menu "33" case leaves the output
                        // file unwritten.
                        result = "0279";
                    }
                }

                #endregion
            }
            catch (Exception ex)
            {
                // Any exception in the export, including a null template document or a missing
                // XPath target, ends here.
                result = "0281";
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }

            return result;
        }

        /// <summary>
        /// Reads the file forward-only and lazily, yielding each element named "key" as an
        /// XElement. ReadFrom already moves the reader past the element it returns, so the loop
        /// calls Read only for nodes it does not yield. The file is opened when enumeration first
        /// starts, not when the method is called.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<System.Xml.Linq.XElement> StreamItem(string uri)
        {
            System.Xml.XmlReader reader = System.Xml.XmlReader.Create(uri);
            reader.MoveToContent();

            do
            {
                if (reader.NodeType == System.Xml.XmlNodeType.Element
                    && reader.Name == "key")
                    yield return (System.Xml.Linq.XElement)
                    System.Xml.Linq.XNode.ReadFrom(reader);
                else
                    reader.Read();
            }
            while (!reader.EOF && reader.ReadState == System.Xml.ReadState.Interactive);
        }

        /// <summary>
        /// Returns true only when the whole file is read without any validation message. Warnings
        /// count as failures too, because ReportValidationWarnings is set and the callback logs
        /// every severity. A missing XSD, malformed XML or an unreadable schema writes the reason
        /// to log_valid.txt and returns false.
        /// </summary>
        public static bool ValidateXmlAgainstXsd(string xmlPath, string xsdPath)
        {
            string nameFile = "log_valid.txt";

            string outPath;

            try
            {
                outPath = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst;
                // An earlier log is removed so that it cannot make a file that now passes look
                // like a failure.
                if (System.IO.File.Exists(HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\" + "log_valid.txt"))
                {
                    System.IO.File.Delete(HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\" + "log_valid.txt");
                }
                if (!System.IO.File.Exists(xsdPath))
                {
                    HTKKFile.saveFile(outPath, nameFile, "Chưa có file XSD");
                    return false;
                }

                // Set the validation settings.
                XmlReaderSettings settings = new XmlReaderSettings();
                // The schema is registered for the same target namespace that WinDoWorkExportXML
                // sets on the root element.
                settings.Schemas.Add("http://kekhaithue.gdt.gov.vn/TKhaiThue", xsdPath);
                settings.ValidationType = ValidationType.Schema;
                settings.ValidationFlags |= XmlSchemaValidationFlags.ProcessInlineSchema;
                settings.ValidationFlags |= XmlSchemaValidationFlags.ReportValidationWarnings;
                settings.ValidationEventHandler += new ValidationEventHandler(ValidationCallBack);

                // Create the XmlReader object.
                XmlReader reader = XmlReader.Create(xmlPath, settings);

                // Parse the file.             
                while (reader.Read()) ;
                // Reading to the end is what triggers every validation event. The callback creates
                // the log file during that read, so the log check after this loop is reliable.
                reader.Close();

                outPath = outPath + "\\" + nameFile;

                if (System.IO.File.Exists(outPath))
                {
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                outPath = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst;
                HTKKFile.saveFile(outPath, nameFile, ex.Message);
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return false;
            }
        }

        /// <summary>
        /// Both branches write the message to the same log file. So any warning or error produces
        /// log_valid.txt, and that file's existence is how ValidateXmlAgainstXsd detects failure.
        /// </summary>
        private static void ValidationCallBack(object sender, ValidationEventArgs args)
        {
            string nameFile = "log_valid.txt";

            string outPath = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst;

            if (args.Severity == XmlSeverityType.Warning)
                HTKKFile.saveFile(outPath, nameFile, args.Message);
            else
                HTKKFile.saveFile(outPath, nameFile, args.Message);
        }

        /// <summary>
        /// First copies WinSettings.TTinChung into the common block, then rewrites dates from
        /// d/m/yyyy to yyyy-MM-dd, then pads tax codes and applies menu-specific fixes. Everything
        /// runs in one try block, so the first exception is logged and every later step is skipped.
        /// </summary>
        public static void xmlExportTTinChung(XmlDocument xmlExportContent)
        {
            try
            {
                XmlNode nodeTTinChung = xmlExportContent.SelectSingleNode("HSoThueDTu/HSoKhaiThue/TTinChung");

                xmlExportTTinChungProcessNode(nodeTTinChung);

                XmlNode ndTKhaiThueNgayKy = nodeTTinChung.SelectSingleNode("TTinTKhaiThue/TKhaiThue/ngayKy");
                if (ndTKhaiThueNgayKy != null)
                {
                    string ngayKy = ndTKhaiThueNgayKy.InnerText;
                    // Menu "07" takes the signing date from the period's kyKKhai instead of the
                    // node text.
                    if (WinSettings.MenuID == "07")
                        ngayKy = WinSettings.TTPeriodInfo.kyKKhai;

                    // Text shorter than 8 characters is not converted: "5/3/23" has length 6 and
                    // stays as it is. Text of 8 or more characters without two slashes splits into
                    // fewer than three parts, and indexing part [2] throws.
                    if (ngayKy.Length >= 8)
                    {
                        string[] arrNgayKy = ngayKy.Split('/');

                        if (arrNgayKy.Length == 3)
                        {
                            // Dữ liệu truyền vào là dd/mm/yyyy
                            if (arrNgayKy[0].Length == 1)
                                arrNgayKy[0] = "0" + arrNgayKy[0];

                            if (arrNgayKy[1].Length == 1)
                                arrNgayKy[1] = "0" + arrNgayKy[1];

                            // A two-digit year gets "20" prepended. For example, "5/3/23" padded
                            // to "05/03/23" becomes "2023-03-05", while day 5, month 3 with a
                            // four-digit year gives "<year>-03-05".
                            if (arrNgayKy[2].Length == 2)
                                arrNgayKy[2] = "20" + arrNgayKy[2];
                        }

                        ndTKhaiThueNgayKy.InnerText = arrNgayKy[2] + "-" + arrNgayKy[1] + "-" + arrNgayKy[0];
                    }


                    // An empty signing date falls back to today's date in yyyy-MM-dd form, and the
                    // xsi:nil attribute is removed so that the element carries a value.
                    if (HTKKFormater.isNullString(ndTKhaiThueNgayKy.InnerText))
                    {
                        ndTKhaiThueNgayKy.InnerText = System.DateTime.Now.ToString("yyyy-MM-dd");
                        ndTKhaiThueNgayKy.Attributes.Remove(ndTKhaiThueNgayKy.Attributes["xsi:nil"]);
                    }
                }

                // Applies the same conversion to the ngayKy element that sits directly under
                // TTinTKhaiThue, used by templates laid out that way.
                XmlNode nodeTKhaiNgayKy = nodeTTinChung.SelectSingleNode("TTinTKhaiThue/ngayKy");
                if (nodeTKhaiNgayKy != null)
                {
                    string ngayKy = nodeTKhaiNgayKy.InnerText;
                    if (WinSettings.MenuID == "07")
                        ngayKy = WinSettings.TTPeriodInfo.kyKKhai;

                    if (ngayKy.Length >= 8)
                    {
                        string[] arrNgayKy = ngayKy.Split('/');

                        if (arrNgayKy.Length == 3)
                        {
                            // Dữ liệu truyền vào là dd/mm/yyyy
                            if (arrNgayKy[0].Length == 1)
                                arrNgayKy[0] = "0" + arrNgayKy[0];

                            if (arrNgayKy[1].Length == 1)
                                arrNgayKy[1] = "0" + arrNgayKy[1];

                            if (arrNgayKy[2].Length == 2)
                                arrNgayKy[2] = "20" + arrNgayKy[2];
                        }

                        nodeTKhaiNgayKy.InnerText = arrNgayKy[2] + "-" + arrNgayKy[1] + "-" + arrNgayKy[0];
                    }

                    if (HTKKFormater.isNullString(nodeTKhaiNgayKy.InnerText))
                    {
                        nodeTKhaiNgayKy.InnerText = System.DateTime.Now.ToString("yyyy-MM-dd");
                        nodeTKhaiNgayKy.Attributes.Remove(nodeTKhaiNgayKy.Attributes["xsi:nil"]);
                    }
                }

                // The preparation date is always replaced with today's date as year-MM-dd, with
                // the month and day padded to two digits.
                XmlNode nodeTKhaiNgayLapTKhai = nodeTTinChung.SelectSingleNode("TTinTKhaiThue/TKhaiThue/ngayLapTKhai");
                if (nodeTKhaiNgayLapTKhai != null)
                {
                    nodeTKhaiNgayLapTKhai.InnerText = System.DateTime.Now.Year + "-"
                        + System.DateTime.Now.Month.ToString().PadLeft(2, '0') + "-"
                        + System.DateTime.Now.Day.ToString().PadLeft(2, '0');
                }

                // An empty submission count is written as "0".
                XmlNode nodeTKhaiSoLan = nodeTTinChung.SelectSingleNode("TTinTKhaiThue/TKhaiThue/soLan");
                if (nodeTKhaiSoLan != null)
                {
                    if (string.IsNullOrEmpty(nodeTKhaiSoLan.InnerText))
                        nodeTKhaiSoLan.InnerText = "0";
                }

                XmlNode nodeDLyThueNgayKyHDDLyThue = nodeTTinChung.SelectSingleNode("TTinTKhaiThue/DLyThue/ngayKyHDDLyThue");
                if (nodeDLyThueNgayKyHDDLyThue != null)
                {
                    string strNgayKi;

                    strNgayKi = nodeDLyThueNgayKyHDDLyThue.InnerText;

                    // This conversion expects a d/m/yyyy or dd/mm/yyyy layout. 25/12/2023 becomes
                    // 2023-12-25 and 5/3/2023 becomes 2023-03-05.
                    if (strNgayKi.Length >= 8)
                    {
                        string[] arrNgayKi = strNgayKi.Split('/');
                        if (arrNgayKi.Length == 3)
                            nodeDLyThueNgayKyHDDLyThue.InnerText = arrNgayKi[2] + "-"
                            + arrNgayKi[1].PadLeft(2, '0') + "-"
                            + arrNgayKi[0].PadLeft(2, '0');
                        else
                            nodeDLyThueNgayKyHDDLyThue.InnerText = strNgayKi.Substring(6, 4) + "-"
                            + strNgayKi.Substring(3, 2).PadLeft(2, '0') + "-"
                            + strNgayKi.Substring(0, 2).PadLeft(2, '0');
                    }

                    // An empty contract date is marked with xsi:nil="true" so that the empty
                    // element can still pass a nillable schema type.
                    if (string.IsNullOrEmpty(strNgayKi))
                    {
                        XmlNode nodeDLyThueNgayKyHDDLyThue_Attr = nodeDLyThueNgayKyHDDLyThue.OwnerDocument.CreateNode(XmlNodeType.Attribute, "xsi:nil", "http://www.w3.org/2001/XMLSchema-instance");
                        nodeDLyThueNgayKyHDDLyThue_Attr.Value = "true";
                        nodeDLyThueNgayKyHDDLyThue.Attributes.SetNamedItem(nodeDLyThueNgayKyHDDLyThue_Attr);
                        nodeDLyThueNgayKyHDDLyThue.Normalize();
                    }
                }

                XmlNode nodeMST = nodeTTinChung.SelectSingleNode("TTinTKhaiThue/NNT/mst");

                if (nodeMST != null)
                {
                    // A 13-character tax code is split as 10 + "-" + 3, so "0123456789001" becomes
                    // "0123456789-001". Codes of any other length are left as they are.
                    if(nodeMST.InnerXml.Trim().Length==13)
                    {
                        nodeMST.InnerXml = nodeMST.InnerXml.Substring(0, 10) + "-" + nodeMST.InnerXml.Substring(10, 3);
                    }
                }   
                nodeMST = nodeTTinChung.SelectSingleNode("TTinTKhaiThue/DLyThue/mstDLyThue");

                if (nodeMST != null)
                {
                    if(nodeMST.InnerXml.Trim().Length==13)
                    {
                        nodeMST.InnerXml = nodeMST.InnerXml.Substring(0, 10) + "-" + nodeMST.InnerXml.Substring(10, 3);
                    }
                }

                // Only menu "B2" has a tax code directly under TTinTKhaiThue that needs the same
                // split.
                if (WinSettings.MenuID == "B2")
                {
                    nodeMST = nodeTTinChung.SelectSingleNode("TTinTKhaiThue/mst");

                    if (nodeMST != null)
                    {
                        if (nodeMST.InnerXml.Trim().Length == 13)
                        {
                            nodeMST.InnerXml = nodeMST.InnerXml.Substring(0, 10) + "-" + nodeMST.InnerXml.Substring(10, 3);
                        }
                    } 
                }

                // KieuKy "22" sets the period type to "Y". The menu "10" and "67" rule below runs
                // later, so it wins if both apply.
                if (WinSettings.KieuKy.Equals("22"))
                {
                    nodeTTinChung.SelectSingleNode("TTinTKhaiThue/TKhaiThue/KyKKhaiThue/kieuKy").InnerText = "Y";
                }

                if (WinSettings.MenuID == "10" || WinSettings.MenuID == "67")
                {
                    nodeTTinChung.SelectSingleNode("TTinTKhaiThue/TKhaiThue/KyKKhaiThue/kieuKy").InnerText = "D";
                }

                // For a "G4" declaration of type "T", the output is written as type "B", with
                // soLan taken from the cell value that WinDoWorkExportXML stored beforehand.
                if (WinSettings.MenuID == "G4" && WinSettings.TTPeriodInfo.LoaiToKhai == "T")
                {
                    nodeTTinChung.SelectSingleNode("TTinTKhaiThue/TKhaiThue/loaiTKhai").InnerText = "B";
                    nodeTTinChung.SelectSingleNode("TTinTKhaiThue/TKhaiThue/soLan").InnerText = soLanTT;
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }

        }

        /// <summary>
        /// Walks the node tree recursively. A node whose name equals a public property name of
        /// HTKKCMCTTinChungInfo gets that property's value from WinSettings.TTinChung, and its
        /// children are not visited. A node with no matching property passes the walk on to each of
        /// its children. An exception, such as a null property value, is logged inside this call,
        /// so the parent's loop continues with the next sibling.
        /// </summary>
        public static void xmlExportTTinChungProcessNode(XmlNode xChildNode)
        {
            try
            {
                bool checkNode = false;
                string fixedInputValue = "";

                foreach (PropertyInfo property in typeof(HTKKCMCTTinChungInfo).GetProperties())
                {
                    if (xChildNode.Name == property.Name)
                    {
                        // bỏ qua không gán giá trị cho thuộc tính Kỳ tính thuế Từ ngày và Đến ngày khi tkhai TTDB mẫu 01/TTDB
                        if ((xChildNode.Name == "kyKKhaiTuNgay" || xChildNode.Name == "kyKKhaiDenNgay")
                            && WinSettings.MenuID == "39")
                        {
                            break;
                        }
                        // Bỏ qua thuộc tính tenNVienDLyThue của 10/TAIN
                        if ((xChildNode.Name == "tenNVienDLyThue" || xChildNode.Name == "cchiHNghe")
                            && (WinSettings.MenuID == "91" || WinSettings.MenuID == "10"))
                        {
                            continue;
                        }

                        // Menu "07" fills a node only if it is still empty, while every other menu
                        // always overwrites it. The && binds before ||, so the condition reads as
                        // (empty and "07") or not "07".
                        if (HTKKFormater.isNullString(xChildNode.InnerXml) && WinSettings.MenuID == "07" || WinSettings.MenuID != "07")
                        {
                            fixedInputValue = property.GetValue(WinSettings.TTinChung, null).ToString();
                            if (!System.Security.SecurityElement.IsValidText(fixedInputValue))
                            {
                                // replace all invalid xml charactor by xml escape charactor
                                fixedInputValue = System.Security.SecurityElement.Escape(fixedInputValue);
                            }
                            // Escaping turns characters such as < and & into entities, so
                            // assigning the result to InnerXml stores them as text instead of
                            // markup.
                            xChildNode.InnerXml = System.Security.SecurityElement.Escape(property.GetValue(WinSettings.TTinChung, null).ToString());
                        }

                        checkNode = true;
                        break;
                    }
                }

                if (!checkNode)
                {
                    foreach (XmlNode child in xChildNode.ChildNodes)
                        xmlExportTTinChungProcessNode(child);
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Loads the sheet's XML template, writes each static cell into its XPath node, then
        /// expands repeating tables. On any exception it logs and returns null, so the caller must
        /// handle a null document.
        /// </summary>
        public static XmlDocument WinDoWorkGetExportSheetXML(SheetView sView, HTKKCMCSheetInfo sInfo)
        {
            XmlDocument _xmlExportContent = new XmlDocument();
            try
            {
                string xmlFilePath = WinSettings.ToKhaiInfo.InterfaceTemplateXml;
                // A KHBS sheet with KieuKHBS set uses a template chosen by MaFile. Any other sheet
                // uses InterfaceTemplateXml + DataFile + "_xml_" + the version without dots; for
                // example, DataFile "X" and version "2.5" give "...X_xml_25.xml".
                if (sInfo.SheetName.Equals("KHBS") && !WinSettings.ToKhaiInfo.KieuKHBS.Equals(""))
                {
                    xmlFilePath = GetFileNameKHBSTheoThongTu(xmlFilePath);
                }
                else
                {
                    xmlFilePath = string.Format("{0}_xml_{1}.xml", WinSettings.ToKhaiInfo.InterfaceTemplateXml + sInfo.DataFile, WinSettings.ToKhaiInfo.VersionXML.Replace(".", ""));
                }
                // load template file
                _xmlExportContent.Load(xmlFilePath);


                #region Export Static Cell

                // A static cell is written only when it has a non-empty Path, a CellTemplate, and
                // a matching node in the template.
                for (int i = 0; i < sInfo.StaticCells.Count; i++)
                {
                    if (sInfo.StaticCells[i].Path != null)
                    {
                        if (sInfo.StaticCells[i].Path.Length > 0)
                        {
                            if (sInfo.StaticCells[i].CellTemplate != null)
                            {
                                XmlNode _xNode = _xmlExportContent.SelectSingleNode(sInfo.StaticCells[i].Path);
                                if (_xNode != null)
                                {
                                    // gan gia tri mac dinh 0,00 cho chi tieu, bo qua kiem tra bac thang
                                    if (sInfo.StaticCells[i].Controltype == "16" && (WinSettings.MenuID == "78" || WinSettings.MenuID == "A1" || WinSettings.MenuID == "A3"))
                                        sInfo.StaticCells[i].DefaultValue = "0,00";
                                    
                                    string _tmpStatic = GeneralFunctions.GetValueExportXML(sView, sInfo.StaticCells[i].Controltype, sInfo.StaticCells[i].CellTemplate.RowIndex, sInfo.StaticCells[i].CellTemplate.ColIndex, sInfo.StaticCells[i].DefaultValue).ToString().Trim();
                                    // The common details' dates stay dd/MM/yyyy: xmlExportTTinChung writes them
                                    // in the XML form.
                                    if (sInfo.StaticCells[i].Controltype == "14" && sInfo.StaticCells[i].Path.Contains("/TTinChung/"))
                                        _tmpStatic = HTKKFormater.toDateDDMMYYYY(_tmpStatic, false);

                                    // Tax-code cells (type "26") get the same 13-character split
                                    // as the common block: 10 characters, a hyphen, then 3.
                                    if (sInfo.StaticCells[i].Controltype == "26")
                                    {
                                        if (_tmpStatic.Trim().Length == 13)
                                        {
                                            _tmpStatic = _tmpStatic.Substring(0, 10) + "-" + _tmpStatic.Substring(10, 3);
                                        }
                                    }
                                    
                                    // An empty cell value leaves the template's own text in place.
                                    if (!string.IsNullOrEmpty(_tmpStatic))
                                        _xNode.InnerText = _tmpStatic;

                                    // Boolean cells are normalised per menu. Menus "63" and "A4"
                                    // accept "1" or "true" (any case) as true, while menu "78"
                                    // treats only "1" as true; everything else becomes "false".
                                    if (sInfo.StaticCells[i].Controltype == "2")
                                    {
                                        if (WinSettings.MenuID == "63" || WinSettings.MenuID == "A4")
                                            _xNode.InnerXml = _xNode.InnerXml == "1" || _xNode.InnerXml.ToLower() == "true" ? "true" : "false";
                                        if (WinSettings.MenuID == "78")
                                            _xNode.InnerXml = _xNode.InnerXml.Equals("1").ToString().ToLower();
                                    }

                                    // Date, tax-code and type "33" cells that end up empty get
                                    // xsi:nil="true" instead of an empty value.
                                    if (string.IsNullOrEmpty(_xNode.InnerXml))
                                    {
                                        if (sInfo.StaticCells[i].Controltype == "14" || sInfo.StaticCells[i].Controltype == "26" || sInfo.StaticCells[i].Controltype == "33")
                                        {
                                            XmlNode attrNil = _xNode.OwnerDocument.CreateNode(XmlNodeType.Attribute, "xsi:nil", "http://www.w3.org/2001/XMLSchema-instance");
                                            attrNil.Value = "true";
                                            _xNode.Attributes.SetNamedItem(attrNil);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                #endregion

                #region Export Table

                if (sInfo.Tables != null && sInfo.Tables.Count > 0)
                {
                    for (int i = 0; i < sInfo.Tables.Count; i++)
                    {
                        string tableID = sInfo.Tables[i].TableID;
                        string tableName = sInfo.Tables[i].TableName;

                        HTKKCMCTableInfo tableInfo = sInfo.Tables[i];

                        // Only the table with TableID "1" acts as the base. Other tables that
                        // share its TableName are inserted from its template copy in the inner
                        // loop.
                        if (tableID == "1")
                        {
                            // tinh nguyen baseNode
                            XmlNode baseNode = _xmlExportContent.SelectSingleNode(tableInfo.TablePath);
                            // The clone is taken before filling, so each extra table is built from
                            // the untouched template node rather than from the filled one.
                            XmlNode cloneBaseNode = baseNode.Clone();

                            ExportDataTableToTableNode(sView, baseNode, tableInfo, tableInfo);

                            // replace ID
                            if (baseNode.Attributes["id"] != null)
                                baseNode.Attributes["id"].Value = "ID_" + tableID;

                            if (baseNode.Attributes["ID"] != null)
                                baseNode.Attributes["ID"].Value = "ID_" + tableID;

                            for (int j = 0; j < sInfo.Tables.Count; j++)
                                if (tableName == sInfo.Tables[j].TableName & tableID != sInfo.Tables[j].TableID)
                                {
                                    InsertExportTableNode(sView, _xmlExportContent.SelectSingleNode(tableInfo.TablePath), cloneBaseNode, sInfo.Tables[j], tableInfo);
                                }
                        }
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                // Returning null signals failure. WinDoWorkExportXML then fails on its next use of
                // the document and reports "0281".
                _xmlExportContent = null;
            }

            return _xmlExportContent;
        }

        /// <summary>
        /// Appends the KHBS template file name straight onto the given path. "01_GTGT" has its own
        /// file, the listed forms share a second file, and every other MaFile falls back to a
        /// third.
        /// </summary>
        private static string GetFileNameKHBSTheoThongTu(string xmlFilePath)
        {
            switch (WinSettings.ToKhaiInfo.MaFile)
            {
                case "01_GTGT":
                    xmlFilePath += "KHBS_01_GTGT_xml.xml";
                    break;
                case "02_GTGT":
                case "03_GTGT":
                case "04_GTGT":
                case "05_GTGT":
                case "01A_TNDN":
                case "01B_TNDN":
                case "02_TNDN":
                case "01_NTNN": 
                case "03_NTNN": 
                case "01_TAIN": 
                case "01_TTDB":
                case "01_TTDB_TT195": 
                case "01_BVMT": 
                case "01_TBVMT": 
                case "01_TD_GTGT": 
                case "01A_TNDN_DK": 
                case "01B_TNDN_DK": 
                case "01_TAIN_DK":
                case "02_TAIN_DK":
                case "03_TD_TAIN": 
                case "01_BCTL_DK": 
                case "01_PHLP": 
                case "04_TNDN": 
                case "01_MBAI": 
                case "03_TNDN_DK":
                case "02_TNDN_DK":
                case "01_TNDN_DK":
                case "01_QT_LNCL": 
                case "01_CTLNDC": 
                case "01_AC":
                    xmlFilePath += "KHBS_TT156_xml.xml";
                    break;
                default:
                    xmlFilePath += "KHBS_QT_TT156_xml.xml";
                    break;
            }

            return xmlFilePath;
        }
    }
}
