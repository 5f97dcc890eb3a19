using System;
using System.Xml;
using FarPoint.Win.Spread;
using TAX.HTKK.Utilities.Entity;

namespace TAX.HTKK.Utilities.Core
{
    /// <summary>
    /// A sheet's Sections document (see WinFnProcess) being written from the workbook when the
    /// declaration is saved.
    /// </summary>
    public class HTKKCMCXML
    {
        public XmlDocument XDocument { get; private set; }

        public HTKKCMCXML(string fileName)
        {
            XDocument = new XmlDocument();
            XDocument.Load(fileName);
        }

        /// <summary>
        /// Writes a table into its Section: the copy number, where it now stands, the values of
        /// its header and footer cells and one Row per table row, read from the sheet.
        /// </summary>
        public void BindDataTableToTableNode(SheetView sView, XmlNode tableNode, HTKKCMCTableInfo tableInfo, HTKKCMCTableInfo rootTableInfo)
        {
            XmlElement section = (XmlElement)tableNode;
            section.SetAttribute("id", tableInfo.TableID);
            section.SetAttribute("TemplateRow", tableInfo.Location.TableTemplateRowStart.ToString());
            section.SetAttribute("DataRow", tableInfo.Location.DataLocationTemplateRowStart.ToString());
            WriteCells(sView, section.SelectSingleNode("Header"), tableInfo.Header.StaticCells);
            WriteCells(sView, section.SelectSingleNode("Footer"), tableInfo.Footer.StaticCells);

            XmlNode rows = section.SelectSingleNode("Rows");
            if (rows != null)
                section.RemoveChild(rows);
            rows = XDocument.CreateElement("Rows");
            for (int r = 0; r < tableInfo.RowsValues.Count; r++)
            {
                XmlElement row = XDocument.CreateElement("Row");
                foreach (HTKKCMCTableCellInfo col in tableInfo.RowsInfo.Cells)
                {
                    XmlElement cell = XDocument.CreateElement("Cell");
                    cell.SetAttribute("Value", WinSpreadProcess.GetCellValue(sView, tableInfo.Location.DataLocationTemplateRowStart + r, col.CellTemplate.ColIndex, col.Controltype));
                    row.AppendChild(cell);
                }
                rows.AppendChild(row);
            }
            section.AppendChild(rows);
        }

        /// <summary>
        /// Adds a Section for another copy of a repeated table after node (which then names the
        /// new Section), written from the clean copy of the template Section.
        /// </summary>
        public void InsertTableNode(SheetView sView, ref XmlNode node, XmlNode cloneNode, HTKKCMCTableInfo tableInfo, HTKKCMCTableInfo rootTableInfo)
        {
            XmlNode copy = cloneNode.Clone();
            BindDataTableToTableNode(sView, copy, tableInfo, rootTableInfo);
            node.ParentNode.InsertAfter(copy, node);
            node = copy;
        }

        private static void WriteCells(SheetView sView, XmlNode parent, System.Collections.Generic.List<HTKKCMCCellInfo> cells)
        {
            if (parent == null) return;
            foreach (XmlElement cell in parent.SelectNodes("Cell"))
            {
                HTKKCMCCellInfo info = cells.Find(c => c.Path == cell.GetAttribute("Path"));
                if (info == null || info.CellTemplate == null) continue;
                cell.SetAttribute("CellID", HTKKFile.ColumnIndexToLetters(info.CellTemplate.ColIndex) + "_" + info.CellTemplate.RowIndex);
                cell.SetAttribute("Value", WinSpreadProcess.GetCellValue(sView, info.CellTemplate.RowIndex, info.CellTemplate.ColIndex, info.Controltype));
            }
        }
    }
}
