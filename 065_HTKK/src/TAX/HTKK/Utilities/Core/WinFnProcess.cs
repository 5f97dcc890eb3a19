using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Entity;

namespace TAX.HTKK.Utilities.Core
{
    /// <summary>
    /// Reading the form catalogue and the sheet templates into the declaration's entities, and
    /// the period parts of data file names.
    ///
    /// A sheet template (and a saved sheet, which has the same layout with its values filled) is
    /// a Sections document. A Section with Dynamic="0" lists fixed cells; one with Dynamic="1" is
    /// a table (attributes id, TableName, TablePath, TemplateRow, DataRow, ImportRow, Length,
    /// ColumnSTT) with Header and Footer cells, a RowInfo (RowPath) of column cells and the Rows
    /// entered. A Cell carries CellID ("E_12"), Path, ControlType, DefaultValue and Value, and may
    /// link to other cells: CellID2, ChildCell, ParentCell and SelectedValue (cell ids for fixed
    /// cells, column letters for table columns).
    /// </summary>
    public static class WinFnProcess
    {
        /// <summary>
        /// Builds the declaration's description from its Menu element and the Validity chosen
        /// for the period. Sheets are added later, one slot per Sheet element.
        /// </summary>
        public static HTKKCMCToKhaiInfo GetToKhaiInfo(XmlNode menuNode, XmlNode validityNode)
        {
            HTKKCMCToKhaiInfo toKhai = new HTKKCMCToKhaiInfo();
            toKhai.MenuID = Attr(menuNode, "ID");
            toKhai.MaFile = Attr(menuNode, "MaFile");
            toKhai.FolderName = Attr(menuNode, "FolderName");
            toKhai.VersionXML = Attr(validityNode, "VersionXML") != "" ? Attr(validityNode, "VersionXML") : Attr(menuNode, "VersionXML");
            toKhai.VersionKBSXML = Attr(validityNode, "VersionKBSXML") != "" ? Attr(validityNode, "VersionKBSXML") : toKhai.VersionXML;
            toKhai.Version = toKhai.VersionXML;
            toKhai.KieuKHBS = Attr(menuNode, "KieuKHBS");
            toKhai.StartDate = Attr(validityNode, "StartDate");
            toKhai.UseDate = Attr(menuNode, "UseDate") != "" ? Attr(menuNode, "UseDate") : "0";
            toKhai.InterfaceTemplateXml = Path.Combine(HTKKConfig.INTERFACE_TEMPLATE, toKhai.FolderName) + Path.DirectorySeparatorChar;
            string xsd = Attr(validityNode, "Xsd") != "" ? Attr(validityNode, "Xsd") : Attr(menuNode, "Xsd");
            toKhai.XsdFileName = xsd == "" ? "" : toKhai.InterfaceTemplateXml + xsd;
            foreach (XmlNode sheet in validityNode.SelectNodes("Sheet"))
                toKhai.SheetInfos.Add(null);
            return toKhai;
        }

        /// <summary>
        /// The common part of the exported declaration for the chosen period and taxpayer.
        /// </summary>
        public static HTKKCMCTTinChungInfo GetTTinChung(XmlNode menuNode, HTKKCMCToKhaiInfo toKhai, HTKKPeriodInfo period, HTKKHeaderInfo header)
        {
            HTKKCMCTTinChungInfo tt = new HTKKCMCTTinChungInfo();
            tt.maTKhai = Attr(menuNode, "MaTKhai");
            tt.tenTKhai = Attr(menuNode, "Name");
            tt.moTaBMau = Attr(menuNode, "MoTaBMau");
            tt.pbanTKhaiXML = toKhai.VersionXML;
            tt.loaiTKhai = period.LoaiToKhai;
            tt.soLan = period.LoaiToKhai == "C" ? "0" : period.SoLan;
            tt.kieuKy = period.KieuKy;
            tt.kyKKhai = period.kyKKhai;
            tt.kyKKhaiTuNgay = period.TuNgay;
            tt.kyKKhaiDenNgay = period.DenNgay;
            tt.kyKKhaiTuThang = period.TuThang;
            tt.kyKKhaiDenThang = period.DenThang;
            tt.mst = header.mst;
            tt.tenNNT = header.tenNNT;
            tt.mstDLyThue = header.mstDLyThue;
            string[] cqt = (header.tenCQTCapCuc ?? "").Split(new string[] { " - " }, 2, StringSplitOptions.None);
            tt.maCQTNoiNop = cqt[0].Trim();
            tt.tenCQTNoiNop = cqt.Length > 1 ? cqt[1].Trim() : "";
            return tt;
        }

        /// <summary>
        /// Completes the period's label and its date and month ranges from the parts chosen on
        /// the period form: a month gives 01/MM/yyyy to its last day, a quarter its three months,
        /// a year its twelve; ranges already typed are kept.
        /// </summary>
        public static void SetKyKeKhai(HTKKPeriodInfo period)
        {
            int year = ConvertHelpers.ConvertToInt(period.Nam, 0);
            if (year <= 0) return;
            DateTime from, to;
            switch (period.KieuKy)
            {
                case "M":
                    from = new DateTime(year, ConvertHelpers.ConvertToInt(period.Thang, 1), 1);
                    to = from.AddMonths(1).AddDays(-1);
                    period.kyKKhai = from.ToString("MM/yyyy", CultureInfo.InvariantCulture);
                    break;
                case "Q":
                    from = GeneralFunctions.GetNgayDauQuy(ConvertHelpers.ConvertToInt(period.Quy, 1), year, 1, 1);
                    to = from.AddMonths(3).AddDays(-1);
                    period.kyKKhai = period.Quy + "/" + period.Nam;
                    break;
                case "D":
                    period.kyKKhai = period.Ngay + "/" + period.Thang + "/" + period.Nam;
                    if (period.TuNgay == "") period.TuNgay = period.kyKKhai;
                    if (period.DenNgay == "") period.DenNgay = period.kyKKhai;
                    return;
                case "D_D":
                    period.kyKKhai = period.TuNgay + "_" + period.DenNgay;
                    return;
                default:
                    from = new DateTime(year, 1, 1);
                    to = new DateTime(year, 12, 31);
                    period.kyKKhai = period.Nam;
                    break;
            }
            if (HTKKFormater.isNullString(period.TuNgay)) period.TuNgay = from.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
            if (HTKKFormater.isNullString(period.DenNgay)) period.DenNgay = to.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
            if (HTKKFormater.isNullString(period.TuThang)) period.TuThang = from.ToString("MM/yyyy", CultureInfo.InvariantCulture);
            if (HTKKFormater.isNullString(period.DenThang)) period.DenThang = to.ToString("MM/yyyy", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The taxpayer's header as saved by the header form (HTKKHeader.xml of the taxpayer's
        /// data folder, cells named by their Path); only the tax code when it was never saved.
        /// </summary>
        public static HTKKHeaderInfo ReadHeaderInfo(string mst)
        {
            HTKKHeaderInfo header = new HTKKHeaderInfo();
            header.mst = mst;
            string fileName = Path.Combine(Path.Combine(HTKKConfig.DATAFILES, mst), "HTKKHeader.xml");
            if (!File.Exists(fileName))
                return header;
            HTKKCMCSheetInfo sInfo = new HTKKCMCSheetInfo();
            ReadSheetInfo(sInfo, fileName);
            foreach (HTKKCMCCellInfo cell in sInfo.StaticCells)
            {
                switch (cell.Path)
                {
                    case "tenNNT": header.tenNNT = cell.Value; break;
                    case "maCQTCapCuc": header.tenCQTCapCuc = HTKKWinDictionaryDiaDanh.GetTenCoQuanThueCapCuc(cell.Value, true); break;
                    case "NgayBatDauNamTaiChinh": if (!HTKKFormater.isNullString(cell.Value)) header.NgayBatDauNamTaiChinh = cell.Value; break;
                    case "mstDLyThue": header.mstDLyThue = cell.Value; break;
                }
            }
            return header;
        }

        /// <summary>
        /// Reads sheet number stt of the menu's Sheet elements from its template.
        /// </summary>
        public static HTKKCMCSheetInfo GetHTKKSheetInfo(HTKKCMCToKhaiInfo toKhaiInfo, XmlNodeList sheets, int stt, bool isReadDataFile, HTKKPeriodInfo periodInfo)
        {
            XmlNode sheet = sheets[stt];
            HTKKCMCSheetInfo sInfo = new HTKKCMCSheetInfo();
            sInfo.SheetID = Attr(sheet, "SheetID") != "" ? Attr(sheet, "SheetID") : (stt + 1).ToString();
            sInfo.SheetName = Attr(sheet, "SheetName");
            sInfo.DataFile = Attr(sheet, "DataFile");
            ReadSheetInfo(sInfo, GetTemplateFileName(toKhaiInfo, sInfo.DataFile));
            sInfo.IsReadDataFile = isReadDataFile;
            return sInfo;
        }

        /// <summary>
        /// The Sections template of a sheet: the form's template folder, the data file name and
        /// the template version without dots ("01_GTGT_200.xml").
        /// </summary>
        public static string GetTemplateFileName(HTKKCMCToKhaiInfo toKhaiInfo, string dataFile)
        {
            if (toKhaiInfo.MenuID == "100_1")
                return toKhaiInfo.InterfaceTemplateXml + dataFile + ".xml";
            string version = dataFile.StartsWith("KHBS") ? toKhaiInfo.VersionKBSXML : toKhaiInfo.VersionXML;
            return toKhaiInfo.InterfaceTemplateXml + dataFile + "_" + version.Replace(".", "") + ".xml";
        }

        /// <summary>
        /// Fills the sheet's fixed cells and tables from a Sections document (a template or a
        /// saved sheet). A table without saved rows gets one row of defaults.
        /// </summary>
        public static void ReadSheetInfo(HTKKCMCSheetInfo sInfo, string fileName)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(fileName);
            sInfo.StaticCells.Clear();
            sInfo.Tables.Clear();
            sInfo.CoDuLieu = false;
            foreach (XmlNode section in doc.SelectNodes("/Sections/Section"))
            {
                if (Attr(section, "Dynamic") != "1")
                {
                    foreach (XmlNode cell in section.SelectNodes("Cells/Cell"))
                    {
                        HTKKCMCCellInfo cellInfo = ReadCell(cell, sInfo.StaticCells.Count);
                        if (cellInfo.Value != "" && cellInfo.Value != cellInfo.DefaultValue) sInfo.CoDuLieu = true;
                        sInfo.StaticCells.Add(cellInfo);
                    }
                }
                else
                {
                    HTKKCMCTableInfo table = new HTKKCMCTableInfo();
                    table.TableID = Attr(section, "id") != "" ? Attr(section, "id") : "1";
                    table.TableName = Attr(section, "TableName");
                    table.id = Attr(section, "Code") != "" ? Attr(section, "Code") : table.TableName;
                    table.TablePath = Attr(section, "TablePath");
                    table.Location.TableTemplateRowStart = ConvertHelpers.ConvertToInt(Attr(section, "TemplateRow"), 0);
                    table.Location.DataLocationTemplateRowStart = ConvertHelpers.ConvertToInt(Attr(section, "DataRow"), table.Location.TableTemplateRowStart + 1);
                    table.Location.DataLocationTaiBangKeRowStart = ConvertHelpers.ConvertToInt(Attr(section, "ImportRow"), 0);
                    table.TableLength = ConvertHelpers.ConvertToInt(Attr(section, "Length"), 0);
                    table.iColumnSTT = Attr(section, "ColumnSTT") == "" ? 0 : HTKKFile.ColumnLettersToIndex(Attr(section, "ColumnSTT"));
                    foreach (XmlNode cell in section.SelectNodes("Header/Cell"))
                        table.Header.StaticCells.Add(ReadCell(cell, table.Header.StaticCells.Count));
                    foreach (XmlNode cell in section.SelectNodes("Footer/Cell"))
                        table.Footer.StaticCells.Add(ReadCell(cell, table.Footer.StaticCells.Count));
                    XmlNode rowInfo = section.SelectSingleNode("RowInfo");
                    if (rowInfo != null)
                    {
                        table.RowsInfo.RowPath = rowInfo.Attributes["RowPath"] == null ? null : rowInfo.Attributes["RowPath"].Value;
                        foreach (XmlNode cell in rowInfo.SelectNodes("Cell"))
                        {
                            HTKKCMCTableCellInfo col = new HTKKCMCTableCellInfo();
                            col.CellTemplate = new HTKKCMCCellBasicInfo(Attr(cell, "CellID"));
                            col.CellTemplate.Index = table.RowsInfo.Cells.Count;
                            col.Path = Attr(cell, "Path");
                            col.Controltype = Attr(cell, "ControlType");
                            col.DefaultValue = Attr(cell, "DefaultValue");
                            col.indexColumnSelectedValue = NullIfEmpty(Attr(cell, "SelectedValue"));
                            col.ChildValue = NullIfEmpty(Attr(cell, "ChildCell"));
                            col.ParentValue = NullIfEmpty(Attr(cell, "ParentCell"));
                            if (Attr(cell, "Color") != "")
                                col.Validate.ColorDefault = System.Drawing.ColorTranslator.FromHtml(Attr(cell, "Color"));
                            table.RowsInfo.Cells.Add(col);
                        }
                    }
                    foreach (XmlNode row in section.SelectNodes("Rows/Row"))
                    {
                        HTKKCMCRowValue rowValue = new HTKKCMCRowValue();
                        foreach (XmlNode value in row.SelectNodes("Cell"))
                            rowValue.RowValue.Add(Attr(value, "Value"));
                        while (rowValue.RowValue.Count < table.RowsInfo.Cells.Count)
                            rowValue.RowValue.Add(table.RowsInfo.Cells[rowValue.RowValue.Count].DefaultValue);
                        if (!table.IsEqualDefaultValue(rowValue)) sInfo.CoDuLieu = true;
                        table.RowsValues.Add(rowValue);
                    }
                    if (table.RowsValues.Count == 0 && table.RowsInfo.Cells.Count > 0)
                        table.RowsValues.Add(table.getDefaultRowValue());
                    sInfo.Tables.Add(table);
                }
            }
            // Links between fixed cells name positions; give each link the index of the cell at
            // that position so the cells can be found by index.
            foreach (HTKKCMCCellInfo cell in sInfo.StaticCells)
            {
                foreach (HTKKCMCCellBasicInfo link in new HTKKCMCCellBasicInfo[] { cell.CellSelectedValue, cell.ChildCell, cell.ParentCell, cell.CellReport })
                {
                    if (link == null) continue;
                    HTKKCMCCellInfo target = sInfo.StaticCells.Find(c => c.CellTemplate.RowIndex == link.RowIndex && c.CellTemplate.ColIndex == link.ColIndex);
                    link.Index = target == null ? -1 : target.Index;
                    if (target != null) link.Value = target.Value;
                }
            }
        }

        private static HTKKCMCCellInfo ReadCell(XmlNode cell, int index)
        {
            HTKKCMCCellInfo cellInfo = new HTKKCMCCellInfo();
            cellInfo.Index = index;
            cellInfo.CellTemplate = new HTKKCMCCellBasicInfo(Attr(cell, "CellID"));
            cellInfo.CellTemplate.Index = index;
            cellInfo.Path = NullIfEmpty(Attr(cell, "Path"));
            cellInfo.Controltype = Attr(cell, "ControlType");
            cellInfo.DefaultValue = Attr(cell, "DefaultValue");
            cellInfo.Value = cell.Attributes["Value"] == null ? cellInfo.DefaultValue : cell.Attributes["Value"].Value;
            if (Attr(cell, "CellID2") != "") cellInfo.CellReport = new HTKKCMCCellBasicInfo(Attr(cell, "CellID2"));
            if (Attr(cell, "ChildCell") != "") cellInfo.ChildCell = new HTKKCMCCellBasicInfo(Attr(cell, "ChildCell"));
            if (Attr(cell, "ParentCell") != "") cellInfo.ParentCell = new HTKKCMCCellBasicInfo(Attr(cell, "ParentCell"));
            if (Attr(cell, "SelectedValue") != "") cellInfo.CellSelectedValue = new HTKKCMCCellBasicInfo(Attr(cell, "SelectedValue"));
            return cellInfo;
        }

        /// <summary>
        /// The fixed cell at a 0-based sheet position, or null.
        /// </summary>
        public static HTKKCMCCellInfo GetStaticCell(int row, int col, List<HTKKCMCCellInfo> staticCells)
        {
            return staticCells.Find(c => c.CellTemplate != null && c.CellTemplate.RowIndex - 1 == row && c.CellTemplate.ColIndex - 1 == col);
        }

        /// <summary>
        /// The period and version part of a data file name, after the data file's own name:
        /// "_032024_200.xml" for March 2024 with template 2.0.0.
        /// </summary>
        public static string GetDataFileNameExtend(HTKKPeriodInfo periodInfo)
        {
            string period;
            switch (periodInfo.KieuKy)
            {
                case "M": period = periodInfo.Thang + periodInfo.Nam; break;
                case "Q": period = "Q0" + periodInfo.Quy + periodInfo.Nam; break;
                case "D": period = periodInfo.Ngay + periodInfo.Thang + periodInfo.Nam; break;
                case "D_D": period = periodInfo.TuNgay.Replace("/", "") + "_" + periodInfo.DenNgay.Replace("/", ""); break;
                default: period = periodInfo.Nam; break;
            }
            return "_" + period + "_" + periodInfo.VersionXML.Replace(".", "") + ".xml";
        }

        /// <summary>
        /// The number of the next supplementary declaration for the declaration saved as
        /// fullNameDataFileToKhaiChinh: one more than the highest "bs&lt;n&gt;_" file of it in the
        /// same folder, 1 when there is none.
        /// </summary>
        public static string GetSoLanKeKhai(string fullNameDataFileToKhaiChinh, string strFileNameExtend)
        {
            string folder = Path.GetDirectoryName(fullNameDataFileToKhaiChinh);
            string name = Path.GetFileName(fullNameDataFileToKhaiChinh);
            if (name.StartsWith("bs") && name.IndexOf('_') > 0)
                name = name.Substring(name.IndexOf('_') + 1);
            int max = 0;
            if (Directory.Exists(folder))
            {
                foreach (string file in Directory.GetFiles(folder, "bs*_" + name))
                {
                    string fileName = Path.GetFileName(file);
                    if (!fileName.EndsWith(strFileNameExtend)) continue;
                    int n = ConvertHelpers.ConvertToInt(fileName.Substring(2, fileName.IndexOf('_') - 2), 0);
                    if (n > max) max = n;
                }
            }
            return (max + 1).ToString();
        }

        /// <summary>
        /// Takes a declaration file of an earlier installation into the taxpayer's data folder.
        /// Saved sheets (Sections documents) are copied as they are; any other file is left out
        /// and named in the returned log text.
        /// </summary>
        public static void ConverDataVb6(string fileXML, out string strLogFile)
        {
            strLogFile = "";
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(fileXML);
            if (doc.DocumentElement == null || doc.DocumentElement.Name != "Sections")
            {
                strLogFile = Path.GetFileName(fileXML) + ": không phải tệp tờ khai, không chuyển đổi.";
                return;
            }
            string folder = Path.Combine(HTKKConfig.DATAFILES, WinSettings.HTKKHeaderInfo.mst);
            Directory.CreateDirectory(folder);
            File.Copy(fileXML, Path.Combine(folder, Path.GetFileName(fileXML)), true);
        }

        private static string Attr(XmlNode node, string name)
        {
            return node == null || node.Attributes == null || node.Attributes[name] == null ? "" : node.Attributes[name].Value;
        }

        private static string NullIfEmpty(string text)
        {
            return string.IsNullOrEmpty(text) ? null : text;
        }
    }
}
