using System.Collections.Generic;
using System.Xml;
using FarPoint.Win.Spread;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;

namespace HTKK
{
    public partial class WinDoWorkEvent
    {
        /// <summary>
        /// The data file of a sheet for the period: the original declaration's file (no prefix),
        /// or for supplementary declaration n the file "bs&lt;n&gt;_..." (the explanation sheet
        /// KHBS numbers its own files), in the given folder with the template version given.
        /// </summary>
        public static string GetFileNameBySheet(HTKKPeriodInfo periodInfo, string dataFile, string folder, string versionXML)
        {
            HTKKPeriodInfo period = periodInfo.Clone();
            period.VersionXML = versionXML;
            int soLan = ConvertHelpers.ConvertToInt(periodInfo.SoLan, 0);
            if (periodInfo.LoaiToKhai != "B")
                period.SoLan = "1";
            else if (dataFile.StartsWith("KHBS"))
                period.SoLan = soLan.ToString();
            else
                period.SoLan = (soLan + 1).ToString();
            return GetFileNameLoadKhbs(period, dataFile, folder, false);
        }

        /// <summary>
        /// Reads the workbook back into the declaration's sheets: the sheets whose indexes the
        /// dictionary holds, or every sheet taken when it is empty.
        /// </summary>
        public static void UpdateObjectValue(RalraNo winRalraNo, Dictionary<int, int> dicSheetIndex)
        {
            for (int i = 0; i < WinSettings.ToKhaiInfo.SheetInfos.Count && i < winRalraNo.Sheets.Count; i++)
            {
                if (WinSettings.ToKhaiInfo.SheetInfos[i] == null) continue;
                if (dicSheetIndex.Count > 0 && !dicSheetIndex.ContainsKey(i)) continue;
                WinSpreadProcess.ReadSheet(winRalraNo.Sheets[i], WinSettings.ToKhaiInfo.SheetInfos[i]);
            }
        }

        /// <summary>
        /// Fills a table node of the export template: one copy of its row node (RowPath) per
        /// table row holding data, each column's value at its Path, and the header and footer
        /// values. Without a RowPath the table node itself repeats.
        /// </summary>
        public static void ExportDataTableToTableNode(SheetView sView, XmlNode tableNode, HTKKCMCTableInfo tableInfo, HTKKCMCTableInfo rootTableInfo)
        {
            ExportTableStaticCells(sView, tableNode, tableInfo.Header.StaticCells);
            ExportTableStaticCells(sView, tableNode, tableInfo.Footer.StaticCells);

            string rowPath = tableInfo.RowsInfo.RowPath;
            XmlNode rowTemplate = string.IsNullOrEmpty(rowPath) ? tableNode : tableNode.SelectSingleNode(rowPath);
            if (rowTemplate == null)
                return;
            XmlNode clean = rowTemplate.Clone();
            XmlNode last = rowTemplate;
            bool first = true;
            for (int r = 0; r < tableInfo.RowsValues.Count; r++)
            {
                if (!GeneralFunctions.HaveToValidateRow(tableInfo.RowsInfo, tableInfo.RowsValues[r].RowValue.ToArray()))
                    continue;
                XmlNode rowNode = first && string.IsNullOrEmpty(rowPath) ? tableNode : clean.Clone();
                foreach (HTKKCMCTableCellInfo col in tableInfo.RowsInfo.Cells)
                {
                    if (string.IsNullOrEmpty(col.Path)) continue;
                    XmlNode valueNode = rowNode.SelectSingleNode(col.Path);
                    if (valueNode == null) continue;
                    string value = GeneralFunctions.GetValueExportXML(sView, col.Controltype, tableInfo.Location.DataLocationTemplateRowStart + r, col.CellTemplate.ColIndex, col.DefaultValue).ToString().Trim();
                    if (value != "")
                        valueNode.InnerText = value;
                    else if (col.Controltype == "14")
                    {
                        valueNode.InnerText = "";
                        XmlAttribute nil = valueNode.OwnerDocument.CreateAttribute("xsi", "nil", "http://www.w3.org/2001/XMLSchema-instance");
                        nil.Value = "true";
                        valueNode.Attributes.SetNamedItem(nil);
                    }
                }
                if (!(first && string.IsNullOrEmpty(rowPath)))
                {
                    last.ParentNode.InsertAfter(rowNode, last);
                    last = rowNode;
                }
                first = false;
            }
            // The template's own row node stays only as the first row of a table node that
            // repeats itself.
            if (!string.IsNullOrEmpty(rowPath))
                rowTemplate.ParentNode.RemoveChild(rowTemplate);
        }

        /// <summary>
        /// Adds another copy of a repeated table to the export after the copies already there,
        /// filled from the clean template node.
        /// </summary>
        public static void InsertExportTableNode(SheetView sView, XmlNode tableNode, XmlNode cloneBaseNode, HTKKCMCTableInfo tableInfo, HTKKCMCTableInfo rootTableInfo)
        {
            XmlNode copy = cloneBaseNode.Clone();
            ExportDataTableToTableNode(sView, copy, tableInfo, rootTableInfo);
            if (copy.Attributes != null && copy.Attributes["id"] != null)
                copy.Attributes["id"].Value = "ID_" + tableInfo.TableID;
            if (copy.Attributes != null && copy.Attributes["ID"] != null)
                copy.Attributes["ID"].Value = "ID_" + tableInfo.TableID;
            XmlNode last = tableNode;
            while (last.NextSibling != null && last.NextSibling.Name == tableNode.Name)
                last = last.NextSibling;
            tableNode.ParentNode.InsertAfter(copy, last);
        }

        private static void ExportTableStaticCells(SheetView sView, XmlNode tableNode, List<HTKKCMCCellInfo> cells)
        {
            foreach (HTKKCMCCellInfo cell in cells)
            {
                if (string.IsNullOrEmpty(cell.Path) || cell.CellTemplate == null) continue;
                XmlNode valueNode = tableNode.SelectSingleNode(cell.Path.Remove(0, cell.Path.IndexOf('/') + 1));
                if (valueNode == null) continue;
                string value = GeneralFunctions.GetValueExportXML(sView, cell.Controltype, cell.CellTemplate.RowIndex, cell.CellTemplate.ColIndex, cell.DefaultValue).ToString().Trim();
                if (value != "")
                    valueNode.InnerText = value;
            }
        }

        /// <summary>
        /// Writes a sheet's values into its copy in a print or export workbook as the printed
        /// form shows them (SetCellExport): fixed cells, and each table's header, rows and footer.
        /// </summary>
        public static void SetSheetExport(SheetView sView, HTKKCMCSheetInfo sInfo)
        {
            List<HTKKCMCCellInfo> cells = new List<HTKKCMCCellInfo>(sInfo.StaticCells);
            foreach (HTKKCMCTableInfo table in sInfo.Tables)
            {
                cells.AddRange(table.Header.StaticCells);
                cells.AddRange(table.Footer.StaticCells);
                for (int r = 0; r < table.RowsValues.Count; r++)
                    for (int c = 0; c < table.RowsInfo.Cells.Count; c++)
                        SetCellExport(sView, table.Location.DataLocationTemplateRowStart + r, table.RowsInfo.Cells[c].CellTemplate.ColIndex, table.RowsInfo.Cells[c].Controltype, table.RowsValues[r].RowValue[c], table.RowsInfo.Cells[c].DefaultValue);
            }
            foreach (HTKKCMCCellInfo cell in cells)
                if (cell.CellTemplate != null)
                    SetCellExport(sView, cell.CellTemplate.RowIndex, cell.CellTemplate.ColIndex, cell.Controltype, cell.Value, cell.DefaultValue);
        }
    }
}
