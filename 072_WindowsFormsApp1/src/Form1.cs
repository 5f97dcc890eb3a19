/*
 * Builds two in-memory DataTables that share a twelve-column schema, and lets the buttons bind
 * them to the ralraNo1 grid in two ways: as two workbook tables stacked on one sheet, or as a
 * single sheet bound column by column. Load hides everything beyond a small corner of the sheet,
 * so each binding path re-shows the rows and columns its data covers. Save detaches every table's
 * data source into datasourceList before writing CertifPath, and Open reattaches them by table
 * index, so Open restores bindings only after a Save in the same session. Sorting and row-adding
 * act on whatever tables or sheet the earlier buttons set up.
 */
using System;
using System.Collections.Generic;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Data;
using GrapeCity.Spreadsheet;
using System.Windows.Forms;
using WindowsFormsApp1.Properties;
using System.Data;

namespace WindowsFormsApp1
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// SetDataTable replaces this with 12 columns and 10 rows, and btnAddDataRow appends to it.
        /// </summary>
        DataTable dt = new DataTable();
        /// <summary>
        /// dt2 copies dt's schema and adds four more columns, 16 in all, which is why
        /// btnSetDataTable widens the visible columns when dt2 is bound.
        /// </summary>
        DataTable dt2 = new DataTable();
        DataTable dt3 = new DataTable();
        public Form1()
        {
            InitializeComponent();
        }
        //创建证书文件路径            
        string CertifPath = AppDomain.CurrentDomain.BaseDirectory + "12.xml";
      
        private void Form1_Load(object sender, EventArgs e)
        {
            SetDataTable();
            // With 100 columns, the next two lines leave only rows 0–1 and columns 0–9 visible
            // until a binding button shows more.
            ralraNo1.ActiveSheet.ColumnCount = 100;
            ralraNo1.ActiveSheet.Rows[2, ralraNo1.ActiveSheet.Rows.Count - 1].Visible = false;
            ralraNo1.ActiveSheet.Columns[10, ralraNo1.ActiveSheet.Columns.Count - 1].Visible = false;
        }
        /// <summary>
        /// 设置数据源，表1和表2
        /// </summary>
        private void SetDataTable()
        {
            //设置表1数据
            dt = new DataTable();
            // btnAddDataRow fills rows by these column names, so renaming a column here means
            // renaming it there too.
            dt.Columns.Add("true");
            dt.Columns.Add("记录模板编号");
            dt.Columns.Add("证书模板编号");
            dt.Columns.Add("记录编号");
            dt.Columns.Add("证书编号");
            dt.Columns.Add("委托单位");
            dt.Columns.Add("证书类型");
            dt.Columns.Add("证书单位");
            dt.Columns.Add("样品名称");
            dt.Columns.Add("规格型号");
            dt.Columns.Add("出厂编号");
            dt.Columns.Add("制造厂家");
            //设置表2数据
            dt2 = dt.Clone();
            dt3 = dt.Clone();
            dt2.Columns.Add("结论");
            dt2.Columns.Add("温度");
            dt2.Columns.Add("湿度");
            dt2.Columns.Add("其它");
            // Each dt row gets 10 values, so 出厂编号 and 制造厂家 keep their defaults, while dt2 rows get
            // all 16. Ids come from string concatenation: i = 3 gives "2023400003" and i = 10
            // gives "20234000010".
            for (int i = 1; i <= 10; i++)
            {
                dt.Rows.Add(true, 1, 1, "202340000" + i, "", "测试单位" + i, "检定证书", "测试单位" + i, "压力表", "A-0" + i);
                dt2.Rows.Add(true, 2, 1, "202350000" + i, "", "测试单位" + i, "测试证书", "测试单位" + i, "电子台秤" + i, "C-00" + i, "0982", "中国", "合格", "23", "88", "样品完好");
            }
        }
        /// <summary>
        /// 绑定表1和表2源，一二表分开对待，
        /// 隐藏不相关的行列，因为绑定后可能会对其它列显示，需要重新隐藏
        /// 不需要让数据表的字段都显示，因为spread行 列数有限制
        /// </summary>
        private void btnSetDataTable_Click(object sender, EventArgs e)
        {
            // Both tables are created through the workbook view of the active sheet, and auto
            // filter is turned off for the sheet here and for each table below.
            var sheet1 = ralraNo1.AsWorkbook().ActiveSheet;
            sheet1.AutoFilterMode = false;
            //绑定表1数据
            ITable iTable1 = sheet1.Range("A1:G2").CreateTable(true);
            iTable1.ShowAutoFilter = false;
            iTable1.AutoGenerateColumns = true;
            iTable1.DataSource = dt;
            //表1列可见
            ralraNo1.ActiveSheet.Columns[0, dt.Columns.Count - 1].Visible = true;

            //绑定表2数据
            string range2 = "A" + (dt.Rows.Count + 2).ToString() + ":G" + (dt.Rows.Count + dt2.Rows.Count + 2).ToString();
            // range2 puts table 2 below table 1: with 10 rows in each table it is "A12:G22", since
            // 10 + 2 = 12 and 10 + 10 + 2 = 22.
            ITable iTable2 = sheet1.Range(range2).CreateTable(true);
            iTable2.AutoGenerateColumns = true;
            iTable2.ShowAutoFilter = false;
            iTable2.DataSource = dt2;
            //表2
            ralraNo1.ActiveSheet.Rows[0, dt.Rows.Count + dt2.Rows.Count + 1].Visible = true;
            // Rows 0 through 21 (10 + 10 + 1) were shown just above; columns only need widening
            // when dt2 has more fields, here 16 against 12, so columns 0–15 become visible.
            if (dt2.Columns.Count > dt.Columns.Count)
                ralraNo1.ActiveSheet.Columns[0, dt2.Columns.Count - 1].Visible = true;
            //设置保护
            //表1
            ralraNo1.AsWorkbook().ActiveSheet.UsedRange.Locked = false;
            // The used range was just unlocked so that only the locks set from here on apply. Row
            // 2 and column 2 are zero-based, meaning the third row and column C, and range2 below
            // locks all of table 2 before Protect turns the locks on.
            ralraNo1.ActiveSheet.Rows[2].Locked = true;
            ralraNo1.ActiveSheet.Columns[2].Locked = true;//锁定移动列，和更改标题

            //表2
            sheet1.Range(range2).Locked = true;
            //启动保护
            ralraNo1.ActiveSheet.Protect = true;
            //冻结列
            ralraNo1.ActiveSheet.FrozenColumnCount = 3;//注释这一行，滚动条可以左右滚动
            ralraNo1.ScrollBarTrackPolicy = ScrollBarTrackPolicy.Both;//同时选择，另外有隐藏和水平，和水平垂直都选上    
        }
        private void btnSetDataTable2_Click(object sender, EventArgs e)
        {

            // Sheet 0 is replaced by a fresh SheetView rather than reusing the one that held the
            // earlier tables. With AutoGenerateColumns off, each of dt's 12 columns is bound by
            // name in the loop below, in dt's order.
            ralraNo1.Sheets[0] = new SheetView();
            ralraNo1.Sheets[0].AutoGenerateColumns = false;
            ralraNo1.Sheets[0].DataSource = dt;
            ralraNo1.Sheets[0].ColumnCount = dt.Columns.Count;
            for (int i = 0; i < dt.Columns.Count; i++)
                ralraNo1.Sheets[0].BindDataColumn(i, dt.Columns[i].ColumnName);
            // Rows 0–9 and columns 0–11 are shown for dt's 10 rows and 12 columns.
            ralraNo1.Sheets[0].Rows[0, dt.Rows.Count - 1].Visible = true;
            ralraNo1.Sheets[0].Columns[0, dt.Columns.Count - 1].Visible = true;
            ralraNo1.ActiveSheet.Protect = false;
            // Column 0 is bound to dt's "true" field, and its header is given its own text.
            ralraNo1.Sheets[0].ColumnHeader.Cells[0, 0].Text = "学号";
        }

        /// <summary>
        /// btnSave fills this in table-index order and btnOpen reads it back by the same index, so
        /// the i-th stored source goes back to the i-th table of the reopened sheet.
        /// </summary>
        List<object> datasourceList = new List<object>();

        /// <summary>
        /// 保存
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            //这段代码可以保存绑定源
            for (int i = 0; i < ralraNo1.AsWorkbook().ActiveSheet.Tables.Count; i++)
            {
                // Each table's source is kept before its DataSource is cleared, so the DataTable
                // objects stay in memory for btnOpen while the file is written without a binding.
                var table = ralraNo1.AsWorkbook().ActiveSheet.Tables[i];
                datasourceList.Add(table.DataSource);
                table.Range.Resize(1, table.Range.ColumnCount);//用于保存时删除绑定数据
                table.DataSource = null;
                
            }
            ralraNo1.Save(CertifPath.ToString(), false);
        }
        /// <summary>
        /// 打开
        /// </summary>
        private void btnOpen_Click(object sender, EventArgs e)
        {
            ralraNo1.Open(CertifPath);
            // The loop stops at the smaller of the two counts. A file with more tables than stored
            // sources, or an Open before any Save, leaves the extra tables unbound.
            for (int i = 0; i < ralraNo1.AsWorkbook().ActiveSheet.Tables.Count && i < datasourceList.Count; i++)
            {
                ralraNo1.AsWorkbook().ActiveSheet.Tables[i].DataSource = datasourceList[i];
            }
        }
        /// <summary>
        /// 导出数据
        /// </summary>
        private void btnGetDataTable_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < ralraNo1.AsWorkbook().ActiveSheet.Tables.Count; i++)
            {
                var table = ralraNo1.AsWorkbook().ActiveSheet.Tables[i];
            }
        }
        /// <summary>
        /// 排序
        /// </summary>
        private void btnSort_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < ralraNo1.AsWorkbook().ActiveSheet.Tables.Count; i++)
            {
                // Each table is looked up again by name through the SheetView so Sort can be
                // called on it. Both tables start in column A, so key index 3 falls on 记录编号 in
                // either case.
                var table = ralraNo1.ActiveSheet.GetTable(ralraNo1.AsWorkbook().ActiveSheet.Tables[i].Name);
                ComplexSortInfo[] sorts = new ComplexSortInfo[1];
                sorts[0] = new ComplexSortInfo(3, false);
                table.Sort(sorts);
            }
        }

        private void btnAddDataRow_Click(object sender, EventArgs e)
        {
            // The insert index is read before dt grows: with 10 rows, the unbound row goes in at
            // index 11.
            ralraNo1.Sheets[0].AddUnboundRows(dt.Rows.Count + 1, 1);
            DataRow rowTemp = dt.NewRow();
            rowTemp["true"] = true;
            rowTemp["记录模板编号"] = "1";
            rowTemp["证书模板编号"] = "1";
            rowTemp["记录编号"] = "2023400007";
            rowTemp["证书编号"] = "";
            rowTemp["委托单位"] = "测试7";
            rowTemp["证书类型"] = "校准证书";
            rowTemp["证书单位"] = "测试7";
            rowTemp["样品名称"] = "电子台秤";
            rowTemp["规格型号"] = "001";
            rowTemp["出厂编号"] = "002";
            rowTemp["制造厂家"] = "中星";
            dt.Rows.Add(rowTemp);

            // Only dt's 12 fields are set on this dt2 row, so 结论, 温度, 湿度 and 其它 stay empty.
            rowTemp = dt2.NewRow();
            rowTemp["true"] = true;
            rowTemp["记录模板编号"] = "1";
            rowTemp["证书模板编号"] = "1";
            rowTemp["记录编号"] = "2023400008";
            rowTemp["证书编号"] = "";
            rowTemp["委托单位"] = "测试8";
            rowTemp["证书类型"] = "校准证书";
            rowTemp["证书单位"] = "测试8";
            rowTemp["样品名称"] = "电子台秤8";
            rowTemp["规格型号"] = "008";
            rowTemp["出厂编号"] = "008";
            rowTemp["制造厂家"] = "中星8"; dt2.Rows.Add(rowTemp);
            // After both adds each table has 11 rows, so rows 0 through 22 are shown.
            ralraNo1.ActiveSheet.Rows[0, dt.Rows.Count + dt2.Rows.Count].Visible = true;
        }
        /// <summary>
        /// 复制添加一个新的Spread
        /// </summary>
        private void btnCopySpread_Click(object sender, EventArgs e)
        {
            // The new grid gets one sheet at index 0 and is added to the form with no data or
            // binding.
            var newSpread = new RalraNo();
            newSpread.AddNewSheetView(0);
            this.Controls.Add(newSpread);
            newSpread.Dock = DockStyle.Top;
            // The new grid is docked at the top; this keeps ralraNo1 in front of it in z-order.
            ralraNo1.BringToFront();
        }

        private void Get()
        {

        }
    }
}
