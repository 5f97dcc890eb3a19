/*
 * Builds and lays out the form where a declaration's period and filing options are chosen, driven
 * by one menu XML node and the period-kind code read from it. ControlInit reads the node, fills
 * the business-line combo from a catalogue file, sets up the appendix spread and collects the
 * child controls into typed lists. The ShowDetail methods set visibility and give controls X or Y
 * values one pixel apart; ArrangeHorizonPanel and ArrangeVerticalPanel sort visible children by
 * those values and turn them into real positions. Resize runs the arrangers on the inner panels
 * first, then on the outer ones, and then sizes the form and the host period panel. The official
 * and supplementary option handlers, and the day box's Leave handler, switch panels, reload the
 * appendix list and call UpdatePeriodByVerSion.
 */
#region Using directives
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml;
using System.Windows.Forms;
using System.IO;
using FarPoint.Win.Spread;
using System.Text.RegularExpressions;
using TAX.HTKK.Utilities.Core;
using FarPoint.Win.Spread.CellType;
using TAX.HTKK.Business;
#endregion

namespace HTKK
{
    public partial class frmHTKKPeriod : Form
    {
        #region Fucntion

        /// <summary>
        /// Lays out the panels from the inside out. Inner panels are arranged first so their sizes
        /// are final. Each is then given a Y one pixel after the panel it must follow, which only
        /// sets the order that ArrangeVerticalPanel(pnVT1) sorts by. Only after that is pnVT1
        /// stacked and the form sized. Running the outer arrange before the inner ones would stack
        /// panels using their old heights.
        /// </summary>
        private void Resize()
        {
            FormProcess.BeginControlUpdate(WinSettings.myHTKKSystems);

            // For period kind "9" the business-line panel is arranged and moved to pnVT1's own
            // position, so the checkbox row, placed at its Y+1 below, sorts after it.
            if (strKieuKy == "9")
            {
                this.ArrangeVerticalPanel(this.pnVT1_5DanhMucNghe);
                this.pnVT1_5DanhMucNghe.Location = new System.Drawing.Point(this.pnVT1.Location.X, this.pnVT1.Location.Y);
            }

            this.ArrangeHorizonPanel(this.pnVT1_1CheckBox);
            this.ArrangeHorizonPanel(this.pnVT1_2NgayThangQuyNam);
            this.ArrangeHorizonPanel(this.pnVT1_3TuNgayDenNgay);
            this.ArrangeVerticalPanel(this.pnVT1_2NgayThangQuyNam);

            // Other kinds arrange the business-line panel here; it is later ordered after the
            // first/supplement panel.
            if (strKieuKy != "9")
            {
                this.ArrangeVerticalPanel(this.pnVT1_5DanhMucNghe);
            }

            this.ArrangeVerticalPanel(this.pnVT1_4LanDauBoXung);

            // Menu "95" also stacks the first/supplement option panel. It is laid out horizontally
            // again further down.
            if (this.menuID == "95")
            {
                this.ArrangeVerticalPanel(this.pnRDLanDauBoXung);
            }


            // The +1 offsets chain the order: business line, checkbox row, date row, from-to row,
            // first/supplement panel. ArrangeVerticalPanel keeps X and rewrites Y, so only the
            // order of these Y values matters.
            this.pnVT1_1CheckBox.Location = new System.Drawing.Point(this.pnVT1_5DanhMucNghe.Location.X, this.pnVT1_5DanhMucNghe.Location.Y + 1);
            // Centres the date row inside pnVT1. For example, pnVT1 width 360 and row width 300
            // give posX_2 = 30. This X survives the later vertical arrange, which changes only Y.
            int posX_2 = (this.pnVT1.Width - this.pnVT1_2NgayThangQuyNam.Width) / 2;
            this.pnVT1_2NgayThangQuyNam.Location = new System.Drawing.Point(this.pnVT1.Location.X + posX_2, this.pnVT1_1CheckBox.Location.Y + 1);

            int posX_3 = (this.pnVT1.Width - this.pnVT1_3TuNgayDenNgay.Width) / 2;
            // The from-to row is centred the same way, then shifted right by ctrPadR.
            this.pnVT1_3TuNgayDenNgay.Location = new System.Drawing.Point(this.pnVT1.Location.X + posX_3 + this.ctrPadR, this.pnVT1_2NgayThangQuyNam.Location.Y + 1);

            this.pnVT1_4LanDauBoXung.Location = new System.Drawing.Point(this.pnVT1_4LanDauBoXung.Location.X, this.pnVT1_3TuNgayDenNgay.Location.Y + 1);

            if (strKieuKy != "9")
            {
                // For kinds other than "9", the business-line panel sorts after the
                // first/supplement panel.
                this.pnVT1_5DanhMucNghe.Location = new System.Drawing.Point(this.pnVT1_5DanhMucNghe.Location.X, this.pnVT1_4LanDauBoXung.Location.Y + 1);
            }

            // Menu "02" puts pnMaHSDNHT one pixel above the first/supplement panel, so it sorts
            // just before it.
            if (this.menuID == "02")
            {
                this.pnMaHSDNHT.Location = new System.Drawing.Point(this.pnMaHSDNHT.Location.X, this.pnVT1_4LanDauBoXung.Location.Y - 1);
            }
            // Menu "A4" replaces the kind-based order. The business-line panel follows the from-to
            // row at +1, and pnMaHSDNHT follows at +2, so it sorts after the business-line panel.
            if (this.menuID == "A4")
            {
                this.pnVT1_5DanhMucNghe.Location = new System.Drawing.Point(this.pnVT1_5DanhMucNghe.Location.X, this.pnVT1_3TuNgayDenNgay.Location.Y + 1);
                this.pnMaHSDNHT.Location = new System.Drawing.Point(this.pnMaHSDNHT.Location.X, this.pnVT1_3TuNgayDenNgay.Location.Y + 2);
            }
            // Menu "71" orders pnThuHo just before the first/supplement panel.
            if (this.menuID == "71")
            {

                this.pnThuHo.Location = new System.Drawing.Point(this.pnThuHo.Location.X, this.pnVT1_4LanDauBoXung.Location.Y - 1);
            }
            // With every child's order set, pnVT1 is stacked first, then panel1. panel1's
            // resulting height feeds the sizes computed below.
            this.ArrangeVerticalPanel(this.pnVT1);
            this.ArrangeVerticalPanel(this.panel1);
            // The option panel for menu "95" is spread horizontally and aligned to the date row's
            // left edge.
            if (this.menuID == "95")
            {
                this.ArrangeHorizonPanel(this.pnRDLanDauBoXung);
                this.pnRDLanDauBoXung.Location = new System.Drawing.Point(this.pnVT1_2NgayThangQuyNam.Location.X, this.pnRDLanDauBoXung.Location.Y);
            }

            // Width is pnVT1's width plus ctrPadR plus 4. Height is panel1's height plus
            // pnDenNgay's Y plus the header height plus 4.
            this.Size = new System.Drawing.Size(this.pnVT1.Size.Width + this.ctrPadR + 4, this.panel1.Size.Height + this.pnDenNgay.Location.Y + this.pbHeader.Height + 4);
            this.panel1.Width = this.Size.Width - 4;
            
            // widthPeriod keeps the first width this method computes. Later calls reuse it for the
            // host period panel, so that panel's width stays fixed while its height follows
            // panel1.
            if (widthPeriod == 0)
            {
                widthPeriod = this.Size.Width;
                WinSettings.myHTKKSystems.panelPeriod.Width = this.Size.Width;
            }
            else {
                WinSettings.myHTKKSystems.panelPeriod.Width = widthPeriod;
            }
           
            WinSettings.myHTKKSystems.panelPeriod.Height = this.panel1.Height + this.pbHeader.Height + 4;
            FormProcess.EndControlUpdate(WinSettings.myHTKKSystems);
        }
        /// <summary>
        /// Runs whenever the official option changes, on both check and uncheck. It hides the
        /// revision-count and supplement-date panels, then decides on the appendix list. The list
        /// is hidden for the listed period kinds and follows the monthly checkbox for kind "33".
        /// Otherwise it is shown when the official option is ticked or the menu ID is found in the
        /// list text, and only if elemList has more than two entries.
        /// </summary>
        private void OptChinhthuc_CheckedChanged(object sender, EventArgs e)
        {
            pnLan.Visible = false;
            pnNgayLap.Visible = false;

            if (strKieuKy == "12" || strKieuKy == "21" || strKieuKy == "6" || strKieuKy == "18" || strKieuKy == "24" || strKieuKy == "2" || strKieuKy == "29" || strKieuKy == "8" || strKieuKy == "30" || strKieuKy == "31" || strKieuKy == "36" || strKieuKy == "13")
                pnVT2_PhuLucKeKhai.Visible = false;
            else if (strKieuKy == "33")
            {
                if (chkTkhaiThang.Checked)
                {
                    pnVT2_PhuLucKeKhai.Visible = true;
                    LoadPhuLucSpread();
                }
                else
                {
                    pnVT2_PhuLucKeKhai.Visible = false;
                }
            }
            else
            {
                // Contains is a substring test on the comma-separated text, so menuID "01" matches
                // through ",01,". Any menu ID that occurs anywhere in that text counts.
                if (OptChinhthuc.Checked || "30,01,94,79,96,97,03,73,55".Contains(menuID))
                {
                    if (elemList.Count > 2)
                    {
                        pnVT2_PhuLucKeKhai.Visible = true;
                        LoadPhuLucSpread();
                    }
                }
                else
                {
                    // On this path every appendix row is unticked and unlocked.
                    axfpsPhuLucLockedSetAllValues(false);
                }
            }

            // Panel visibility has changed, so the first/supplement panel is restacked before the
            // period is refreshed.
            ArrangeVerticalPanel(this.pnVT1_4LanDauBoXung);
            isCheckOptions = true;
            UpdatePeriodByVerSion();

        }
        /// <summary>
        /// Acts only when value is false and the menu's Validity node has more than two children.
        /// It trims the spread to one row per child, then clears and unlocks column 0 of every row
        /// and clears and enables the select-all box. With value true it changes nothing. Any
        /// exception, such as one from a menu node with no Validity child, is logged and swallowed.
        /// </summary>
        private void axfpsPhuLucLockedSetAllValues(bool value)
        {
            try
            {
                XmlNodeList listSheet = xmlNode.SelectSingleNode("Validity").HasChildNodes ? xmlNode.SelectSingleNode("Validity").ChildNodes : null;

                if (!value && listSheet != null && listSheet.Count > 2)
                {
                    // Extra rows beyond the child count are dropped; if there are fewer rows, they
                    // are left as they are.
                    if (axfpsPhuLuc.Sheets[0].RowCount > listSheet.Count)
                        axfpsPhuLuc.Sheets[0].RowCount = listSheet.Count;

                    for (int i = 0; i < axfpsPhuLuc.Sheets[0].RowCount; i++)
                    {
                        axfpsPhuLuc.Sheets[0].Cells[i, 0].Value = value;
                        axfpsPhuLuc.Sheets[0].Cells[i, 0].Locked = value;
                    }
                    chkChonPhuLucKeKhaiAll.Checked = value;
                    chkChonPhuLucKeKhaiAll.Enabled = !value;
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// Shows the revision-count box (except for menu "G4") and the supplement date. The
        /// appendix list is shown for kinds "5" and "35" or for menus found in the list text.
        /// </summary>
        private void OptBosung_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                pnLan.Visible = true;
                if (menuID == "G4") pnLan.Visible = false;

                pnNgayLap.Visible = true;
                if (strKieuKy == "5" || strKieuKy == "35" || "30,01,94,79,96,97,03,73,55".Contains(menuID)) 
                {
                    pnVT2_PhuLucKeKhai.Visible = true;
                }  
                else pnVT2_PhuLucKeKhai.Visible = false;

                // Re-chains the Y order before restacking: the option panel follows the settlement
                // panel, and the date panel follows the option panel.
                pnRDLanDauBoXung.Location = new Point(pnRDLanDauBoXung.Location.X, pnQuyetToan_LienTuc.Location.Y + 1);
                pnNgayLap.Location = new Point(pnNgayLap.Location.X, pnRDLanDauBoXung.Location.Y + 1);

                ArrangeVerticalPanel(this.pnVT1_4LanDauBoXung);

                // The rest runs only when the supplementary option becomes checked, not when it is
                // cleared.
                if (OptBosung.Checked)
                {
                    // TTPeriodInfo must be filled first, because the file-name extension and the
                    // data file path below are derived from it.
                    GetPeriodInfo(WinSettings.TTPeriodInfo);
                    if (menuID != "G4")
                    {
                        strFileNameExtend = WinFnProcess.GetDataFileNameExtend(WinSettings.TTPeriodInfo);
                        // The main declaration's data file is looked up in the DATAFILES folder
                        // for HTKKHeaderInfo.mst. Its name and the extension give the revision
                        // count shown in txtLan.
                        fullNameDataFileToKhaiChinh = WinDoWorkEvent.GetFileNameBySheet(WinSettings.TTPeriodInfo, strDataFileToKhaiChinh, HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\", strVersionXML);
                        txtLan.Text = WinFnProcess.GetSoLanKeKhai(fullNameDataFileToKhaiChinh, strFileNameExtend);

                    }
                    // Today's date in dd/MM/yyyy form; day and month are padded to two digits, so
                    // day 5 becomes "05".
                    mskNgayLapKHBS.Text = DateTime.Now.Day.ToString().PadLeft(2, '0') + "/" + DateTime.Now.Month.ToString().PadLeft(2, '0') + "/" + DateTime.Now.Year;

                    // The supplement date is hidden for these kinds and for menu "G4". Kind "12"
                    // hides it except for menus 77, 87, 88 and 97.
                    if (strKieuKy == "24" || strKieuKy == "25" || strKieuKy == "5" || (strKieuKy == "12" && menuID != "77" && menuID != "87"
                        && menuID != "88" && menuID != "97") 
                        || (strKieuKy == "2" || strKieuKy == "29" || strKieuKy == "30" || strKieuKy == "31" || strKieuKy == "35" || menuID == "G4") 
                        || strKieuKy == "37")
                    {
                        pnNgayLap.Visible = false;
                    }
                    else pnNgayLap.Visible = true;

                    LoadPhuLucSpread();
                }
                // Restacked again because pnNgayLap's visibility may have changed in the checked
                // branch.
                ArrangeVerticalPanel(this.pnVT1_4LanDauBoXung);
                isCheckOptions = true;

                // Menu "G4" skips the period refresh.
                if (menuID != "G4")
                {
                    UpdatePeriodByVerSion();                    
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// Reads the menu node and sets up the form's data-bound parts. The ID, ParentID,
        /// PeriodTypeValue and KieuKy attributes are read directly, so a node without one of them
        /// throws here, uncaught.
        /// </summary>
        private void ControlInit(XmlNode _xmlNode)
        {
            XmlDocument doc = new XmlDocument();
            // Loading the node's XML into its own document lets the absolute paths "/Menu..."
            // resolve against it.
            doc.LoadXml(_xmlNode.OuterXml);
            XmlNodeList nodeList;
            nodeList = doc.SelectNodes("/Menu");

            foreach (XmlNode selectNode in nodeList)
            {
                menuID = selectNode.Attributes["ID"].Value;
                parentMenuID = selectNode.Attributes["ParentID"].Value;
                periodTypeValue = selectNode.Attributes["PeriodTypeValue"].Value;
                string strKyKeKhai = selectNode.Attributes["KieuKy"].Value;

                if (selectNode.Attributes["Class"] != null && selectNode.Attributes["VersionXML"] != null)
                {
                    // The instance name is Class, then APP_PREFIX, then VersionXML with its dots
                    // removed; for example, VersionXML "3.2.0" contributes "320".
                    string svalue = selectNode.Attributes["Class"].Value + HTKKConfig.APP_PREFIX + selectNode.Attributes["VersionXML"].Value.Replace(".", "");
                    if (svalue.Length > 0)
                        WinSettings.InstanceClass = WinDoWorkEvent.GetInstance(svalue);
                }

                WinSettings.TTPeriodInfo.KieuKy = strKyKeKhai;
                strKieuKy = strKyKeKhai;
            }
            nodeList = doc.SelectNodes("/Menu/Validity");
            foreach (XmlNode selectNode in nodeList)
            {
                // StartDate is empty when the attribute is absent. If there are several Validity
                // nodes, the last one wins.
                startDate = selectNode.Attributes["StartDate"] == null ? "" : selectNode.Attributes["StartDate"].Value;
            }
            nodeList = doc.SelectNodes("/Menu/Validity/Sheet");

            // The first Sheet's DataFile selects the catalogue group; menu "01" uses the "_240"
            // variant. A menu without a Sheet makes nodeList[0] null and the next line throws.
            XmlNode xn = nodeList[0];
            strDanhMucNgheFile = xn.Attributes["DataFile"].Value;
            XmlDataDocument xmldoc = new XmlDataDocument();
            if (menuID == "01")
                strDanhMucNgheFile += "_240";

            // Each catalogue Item's Value is split on "###" into group, code and display name;
            // only Items whose group matches strDanhMucNgheFile are kept.
            FileStream fs = new FileStream(HTKKConfig.INTERFACE_INI + "\\Catalogue_DM_NNKD.xml", FileMode.Open, FileAccess.Read);
            xmldoc.Load(fs);
            XmlNodeList lstNode = xmldoc.GetElementsByTagName("Item");
            Dictionary<string, string> dic = new Dictionary<string, string>();
            foreach (XmlNode xnode in lstNode)
            {
                // Kinds "26" and "38" ignore the catalogue. For each Item, the dictionary is
                // rebuilt as the two currency entries and the label is changed to a unit label.
                // With no Items at all, dic stays empty.
                if (strKieuKy == "26" || strKieuKy == "38")
                {
                    this.lblNganhKD.Text = "Đơn vị tính";
                    dic = new Dictionary<string, string>();
                    dic.Add("VND", "Việt Nam Đồng");
                    dic.Add("NT", "Ngoại tệ");
                }
                else
                {
                    string svalue = xnode.Attributes["Value"].Value;
                    string[] ssplit = Regex.Split(svalue, "###");
                    // Values with fewer than three parts are skipped. A code repeated within one
                    // group makes Add throw.
                    if (ssplit.Length >= 3)
                    {
                        if (strDanhMucNgheFile == ssplit[0])
                        {
                            // chỉ sử dụng các nhóm ngành kinh tế 1,2,3
                            if (menuID == "40" || menuID == "08") 
                            {
                                List<string> lstFilter = new List<string>();
                                lstFilter.AddRange(new string[] { "1", "2", "3" });
                                if (lstFilter.Contains(ssplit[1]))
                                    dic.Add(ssplit[1], ssplit[2]);
                            }
                            else 
                                dic.Add(ssplit[1], ssplit[2]);
                        }
                    }
                }
            }
            // Binds Key as the selected value and Value as the shown text. An empty dictionary
            // leaves the combo's previous contents in place.
            if (dic != null && dic.Count > 0)
            {
                cboNganhKD.DataSource = new BindingSource(dic, null);
                cboNganhKD.DisplayMember = "Value";
                cboNganhKD.ValueMember = "Key";
                cboNganhKD.Refresh();
            }

            // The appendix spread becomes a single 400-wide column with no headers or grid lines
            // and an always-visible horizontal scroll bar.
            axfpsPhuLuc.Sheets[0].Columns[0].Width = 400;
            axfpsPhuLuc.Sheets[0].Columns.Count = 1;

            WinSpreadProcess.WinSetupSpread(axfpsPhuLuc);

            GridLine horzGridLineSheet = new GridLine(GridLineType.Flat, Color.Empty);
            GridLine verGridLineSheet = new GridLine(GridLineType.Flat, Color.Empty);
            axfpsPhuLuc.Sheets[0].HorizontalGridLine = horzGridLineSheet;
            axfpsPhuLuc.Sheets[0].VerticalGridLine = verGridLineSheet;
            axfpsPhuLuc.Sheets[0].RowHeader.Visible = false;
            axfpsPhuLuc.Sheets[0].ColumnHeader.Visible = false;
            axfpsPhuLuc.BorderStyle = BorderStyle.FixedSingle;
            axfpsPhuLuc.RowSplitBoxPolicy = SplitBoxPolicy.Never;
            axfpsPhuLuc.HorizontalScrollBarPolicy = ScrollBarPolicy.Always;
            axfpsPhuLuc.Sheets[0].HorizontalGridLine = new GridLine();
            axfpsPhuLuc.FocusRenderer = null;
            // Runs last, so the typed control lists include everything created or added above.
            this.GetAllControls(this);
        }
        /// <summary>
        /// Walks the control tree depth first; each control's descendants are added before the
        /// control itself. The lists are appended to, not cleared, so a second walk would add each
        /// control again. SetWidthNgayThangNam runs on every call, so it runs once per container
        /// visited.
        /// </summary>
        private void GetAllControls(Control container)
        {
            this.SetWidthNgayThangNam(pnVT1_2NgayThangQuyNam);
            foreach (Control c in container.Controls)
            {
                GetAllControls(c);

                if (c is MaskedTextBox)
                    listMaskedTextBox.Add((MaskedTextBox)c);
                else if (c is CheckBox)
                    listCheckBox.Add((CheckBox)c);
                else if (c is ComboBox)
                    listComboBox.Add((ComboBox)c);
                else if (c is RadioButton)
                    listRadioButton.Add((RadioButton)c);
            }
        }

        /// <summary>
        /// Gives the period panels and the appendix panel a width of 360, keeping their heights.
        /// </summary>
        private void FormInit()
        {
            this.pnVT1_1CheckBox.Size = new System.Drawing.Size(360, this.pnVT1_1CheckBox.Size.Height);
            this.pnVT1_2NgayThangQuyNam.Size = new System.Drawing.Size(360, this.pnVT1_1CheckBox.Size.Height);
            this.pnVT1_3TuNgayDenNgay.Size = new System.Drawing.Size(360, this.pnVT1_3TuNgayDenNgay.Size.Height);
            this.pnVT1_5DanhMucNghe.Size = new System.Drawing.Size(360, this.pnVT1_5DanhMucNghe.Size.Height);
            this.pnVT1_4LanDauBoXung.Size = new System.Drawing.Size(360, this.pnVT1_4LanDauBoXung.Size.Height);
            this.pnVT1.Size = new System.Drawing.Size(360, this.pnVT1.Size.Height);
            this.pnVT2_PhuLucKeKhai.Size = new System.Drawing.Size(360, this.pnVT2_PhuLucKeKhai.Size.Height);
        }

        private int GetPanelHeight(Panel pn)
        {
            if (pn.Visible) return 0;
            else return pn.Size.Height;
        }

        /// <summary>
        /// Places the visible children of a panel side by side in X order and hides the panel when
        /// none is visible. Checkboxes go into columns per row, with rows keyed by their Y. Other
        /// controls get equal slots across the panel width.
        /// </summary>
        private void ArrangeHorizonPanel(Panel pn)
        {
            FormProcess.BeginControlUpdate(pn);
            List<ControlProperties> lst = new List<ControlProperties>();
            int counter = 0;
            int finalwidth = 0;
            ControlProperties cp = new ControlProperties();
            foreach (Control ctl in pn.Controls)
            {
                if (ctl.Visible == true)
                {
                    cp.Name = ctl.Name;
                    cp.X = ctl.Location.X;
                    cp.Y = ctl.Location.Y;
                    lst.Add(cp);
                    counter += 1;
                    finalwidth += ctl.Width;
                }
            }
            if (counter == 0)
            {
                pn.Visible = false;
            }
            else
            {
                pn.Visible = true;
                // Width is the sum of the visible children's widths plus ckbPadL. The checkbox row
                // instead takes its parent's full width.
                pn.Size = new Size(finalwidth + this.ckbPadL, pn.Height);

                if (pn.Name == "pnVT1_1CheckBox")
                {
                    int wdt = pn.Parent.Width;
                    pn.Width = wdt;
                }
                //sap xep theo thu tu
                for (int i = 0; i < lst.Count - 1; i++)
                {
                    // Pairwise exchange sort by X: afterwards lst runs from leftmost to rightmost.
                    // This is why the ShowDetail methods set X values one pixel apart.
                    for (int j = i + 1; j < lst.Count; j++)
                    {
                        if (lst[i].X > lst[j].X)
                        {
                            cp = lst[i];
                            lst[i] = lst[j];
                            lst[j] = cp;
                        }
                    }
                }
                // right maps each row's Y to the column index of the latest checkbox placed on
                // that row; the first checkbox on a row gets 0 and the next gets 1. optVal is the
                // column count chosen by ShowDetailpnVT1_1CheckBox.
                Dictionary<int, int> right = new Dictionary<int, int>();
                int optVal = numberColCheckBox;
                //Arrange
                for (int i = 0; i < lst.Count; i++)
                {
                    foreach (Control ctl in pn.Controls)
                    {
                        if (ctl.Name == lst[i].Name)
                        {
                            if (ctl is CheckBox)
                            {
                                if (right.Count > 0)
                                {
                                    if (right.ContainsKey(lst[i].Y))
                                    {
                                        int temp = right[lst[i].Y];
                                        right.Remove(lst[i].Y);
                                        right.Add(lst[i].Y, temp + 1);
                                    }
                                    else
                                        right.Add(lst[i].Y, 0);
                                }
                                else
                                    right.Add(lst[i].Y, 0);
                                int index = right[lst[i].Y];
                                if (ctl.Name == "chkToChucKhaiThay")
                                {
                                    // The agent checkbox always sits at a quarter of the panel
                                    // width, whatever its column index.
                                    ctl.Location = new Point(pn.Width / 4, lst[i].Y);
                                }
                                else if (ctl.Name == "chkTuQuyDenQuy")
                                {
                                    // For example, with width 360, ckbPadL 10 and 3 columns, the
                                    // column step is (360 - 20) / 3 = 113, so index 2 gives x =
                                    // 236. This checkbox is shifted a further 50 to the right.
                                    int x = index * ((pn.Width - (2 * ckbPadL)) / optVal) + ckbPadL;
                                    ctl.Location = new Point(x + 50, lst[i].Y);
                                }
                                else
                                {
                                    int x = index * ((pn.Width - (2 * ckbPadL)) / optVal) + ckbPadL;
                                    ctl.Location = new Point(x, lst[i].Y);
                                }
                            }
                            else
                            {
                                // Non-checkbox controls take equal slots by their sort position;
                                // three visible panels in width 360 land at 0, 120 and 240.
                                ctl.Location = new Point(i * (pn.Width / counter), ctl.Location.Y);
                            }
                        }
                    }
                }
                FormProcess.EndControlUpdate(pn);
            }
        }
        /// <summary>
        /// Stacks the visible children top to bottom in Y order, each ckbPadL below the previous,
        /// and sets the panel height to the stacked total. For example, heights 20 and 30 with pad
        /// 5 give Y values 0 and 25 and a height of 60. X is left unchanged, and a panel with no
        /// visible child gets height 0.
        /// </summary>
        private void ArrangeVerticalPanel(Panel pn)
        {
            FormProcess.BeginControlUpdate(pn);
            List<ControlProperties> lst = new List<ControlProperties>();
            int counter = 0;
            ControlProperties cp = new ControlProperties();
            foreach (Control ctl in pn.Controls)
            {
                if (ctl.Visible == true)
                {
                    cp.Name = ctl.Name;
                    cp.Y = ctl.Location.Y;
                    lst.Add(cp);
                    counter += 1;
                }
            }
            int i, j;
             //sap xep theo thu tu
            for (i = 0; i < lst.Count - 1; i++)
            {
                for (j = i + 1; j < lst.Count; j++)
                {
                    if (lst[i].Y > lst[j].Y)
                    {
                        cp = lst[i];
                        lst[i] = lst[j];
                        lst[j] = cp;
                    }
                }
            }
            int finalheight = 0;
            // The date row holds side-by-side panels, so its children are not moved. Its height
            // becomes the last sorted child's height plus the pad, not a sum.
            if (pn.Name == "pnVT1_2NgayThangQuyNam")
            {
                for (i = 0; i < lst.Count; i++)
                {
                    foreach (Control ctl in pn.Controls)
                    {
                        if (ctl.Name == lst[i].Name)
                        {
                            finalheight = ctl.Height + this.ckbPadL;
                        }
                    }
                }
            }
            else
            {
                for (i = 0; i < lst.Count; i++)
                {
                    foreach (Control ctl in pn.Controls)
                    {
                        if (ctl.Name == lst[i].Name)
                        {
                            ctl.Location = new Point(ctl.Location.X, finalheight);
                            finalheight = finalheight + ctl.Height + this.ckbPadL;
                        }
                    }
                }
            }

            pn.Size = new Size(pn.Size.Width, finalheight);
            FormProcess.EndControlUpdate(pn);
        }

        /// <summary>
        /// Sets visibility of the eight period checkboxes, then picks a column count and relative
        /// positions for ArrangeHorizonPanel. If only kind and year show, the layout is 2 columns
        /// with year first. If month, quarter, year and arising show together, it is two rows of
        /// two. Otherwise it is 3 columns on one row, in a fixed left-to-right order.
        /// </summary>
        private void ShowDetailpnVT1_1CheckBox(bool chkTKhaiLanXBShow, bool chkTkhaiThangShow, bool chkTKKyShow, bool chkTKQuyShow, bool ckNamShow, bool chkTuThangDenThangShow, bool chkTKLanPSShow, bool chkTuQuyDenQuyShow)
        {
            try
            {
                this.chkTKhaiLanXB.Visible = chkTKhaiLanXBShow;
                this.chkTkhaiThang.Visible = chkTkhaiThangShow;
                this.chkTKKy.Visible = chkTKKyShow;
                this.chkTKQuy.Visible = chkTKQuyShow;
                this.ckNam.Visible = ckNamShow;
                this.chkTuThangDenThang.Visible = chkTuThangDenThangShow;
                this.chkTuQuyDenQuy.Visible = chkTuQuyDenQuyShow;
                this.chkTKLanPS.Visible = chkTKLanPSShow;
                if (!chkTKhaiLanXBShow && !chkTkhaiThangShow && chkTKKyShow && !chkTKQuyShow && ckNamShow && !chkTuThangDenThangShow && !chkTKLanPSShow && !chkTuQuyDenQuyShow)
                {
                    // Year takes the first checkbox's X and kind sits one pixel to its right, so
                    // after sorting year is column 0 and kind is column 1.
                    this.ckNam.Location = new System.Drawing.Point(this.chkTKhaiLanXB.Location.X, this.ckNam.Location.Y);
                    this.chkTKKy.Location = new System.Drawing.Point(this.ckNam.Location.X + 1, this.ckNam.Location.Y);
                    numberColCheckBox = 2;
                }
                else if (chkTkhaiThangShow && chkTKQuyShow && ckNamShow && chkTKLanPSShow)
                {
                    numberColCheckBox = 2;
                    Control parent = this.ckNam.Parent;
                    // The container is made about twice as tall. The second row's Y is the first
                    // row's Y plus a checkbox height plus ctrPadR minus 3, which gives it its own
                    // key in ArrangeHorizonPanel's row dictionary.
                    parent.Height = parent.Height * 2 + this.ctrPadR - 5;
                    this.ckNam.Location = new System.Drawing.Point(this.chkTKhaiLanXB.Location.X, this.ckNam.Location.Y);
                    this.chkTKQuy.Location = new System.Drawing.Point(this.ckNam.Location.X + 1, this.ckNam.Location.Y);
                    this.chkTkhaiThang.Location = new System.Drawing.Point(this.ckNam.Location.X, this.ckNam.Location.Y + this.chkTkhaiThang.Height + this.ctrPadR - 3);
                    this.chkTKLanPS.Location = new System.Drawing.Point(this.ckNam.Location.X + 1, this.ckNam.Location.Y + this.chkTkhaiThang.Height + this.ctrPadR - 3);
                    // Kind "35" adds the agent checkbox as a third row; ArrangeHorizonPanel later
                    // sets its X to a quarter of the width.
                    if (strKieuKy == "35")
                    {
                        this.pnVT1_1CheckBox.Height = parent.Height + chkToChucKhaiThay.Height + this.ctrPadR - 5 ;
                        this.pnVT1_1CheckBox.Controls.Add(this.chkToChucKhaiThay);
                        this.chkToChucKhaiThay.Visible = true;
                        this.chkToChucKhaiThay.Location = new System.Drawing.Point(this.ckNam.Location.X, this.chkTkhaiThang.Location.Y + this.chkToChucKhaiThay.Height + this.ctrPadR - 3);
                    }
                }

                else
                {
                    numberColCheckBox = 3;
                    // All checkboxes share one Y, so they form one row; the rising X values fix
                    // their order. Column indexes count only visible boxes, so hidden ones leave
                    // no gap.
                    int topPos = chkTKhaiLanXB.Location.Y;
                    chkTkhaiThang.Location = new Point(chkTKhaiLanXB.Location.X + 1, topPos);
                    chkTKKy.Location = new Point(chkTkhaiThang.Location.X + 1, topPos);
                    chkTKQuy.Location = new Point(chkTKKy.Location.X + 1, topPos);
                    ckNam.Location = new Point(chkTKQuy.Location.X + 1, topPos);
                    chkTuThangDenThang.Location = new Point(ckNam.Location.X + 1, topPos);
                    chkTKLanPS.Location = new Point(chkTuThangDenThang.Location.X + 1, topPos);
                    chkTuQuyDenQuy.Location = new Point(chkTKLanPS.Location.X + 1, topPos);
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// Sets which date parts show and spaces their X one pixel apart, so a later horizontal
        /// arrange orders them day, month, kind, quarter, year.
        /// </summary>
        private void ShowDetailpnVT1_2NgayThangQuyNam(bool pnNgayShow, bool pnThangShow, bool pnKyShow, bool pnQuyShow, bool pnNamShow)
        {
            FormProcess.BeginControlUpdate(pnVT1_2NgayThangQuyNam);
            this.pnNam.Visible = pnNamShow;
            this.pnNgay.Visible = pnNgayShow;
            this.pnKy.Visible = pnKyShow;
            this.pnQuy.Visible = pnQuyShow;
            this.pnThang.Visible = pnThangShow;

            this.pnThang.Location = new System.Drawing.Point(this.pnNgay.Location.X + 1, this.pnThang.Location.Y);
            this.pnKy.Location = new System.Drawing.Point(this.pnThang.Location.X + 1, this.pnKy.Location.Y);
            this.pnQuy.Location = new System.Drawing.Point(this.pnKy.Location.X + 1, this.pnQuy.Location.Y);
            this.pnNam.Location = new System.Drawing.Point(this.pnQuy.Location.X + 1, this.pnNam.Location.Y);
            FormProcess.EndControlUpdate(pnVT1_2NgayThangQuyNam);
        }
        /// <summary>
        /// Same for the range panels, ordered publication count, from day, to day, from month, to
        /// month. The update bracket wraps the host period panel rather than this row.
        /// </summary>
        private void ShowDetailpnVT1_3TuNgayDenNgay(bool pnLanXuatBanShow, bool pnTuNgayShow, bool pnDenNgayShow, bool pnTuThangShow, bool pnDenThangShow)
        {
            FormProcess.BeginControlUpdate(WinSettings.myHTKKSystems);
            this.pnLanXuatBan.Visible = pnLanXuatBanShow;
            this.pnTuNgay.Visible = pnTuNgayShow;
            this.pnDenNgay.Visible = pnDenNgayShow;
            this.pnTuThang.Visible = pnTuThangShow;
            this.pnDenThang.Visible = pnDenThangShow;

            this.pnTuNgay.Location = new System.Drawing.Point(this.pnLanXuatBan.Location.X + 1, this.pnTuNgay.Location.Y);
            this.pnDenNgay.Location = new System.Drawing.Point(this.pnTuNgay.Location.X + 1, this.pnDenNgay.Location.Y);
            this.pnTuThang.Location = new System.Drawing.Point(this.pnDenNgay.Location.X + 1, this.pnTuThang.Location.Y);
            this.pnDenThang.Location = new System.Drawing.Point(this.pnTuThang.Location.X + 1, this.pnDenThang.Location.Y);
            FormProcess.EndControlUpdate(WinSettings.myHTKKSystems);
        }
        private void ShowDetailpnVT1_5DanhMucNghe(bool pnVT1_5DanhMucNgheShow)
        {
            this.pnVT1_5DanhMucNghe.Visible = pnVT1_5DanhMucNgheShow;
        }
        private void ShowDetailpnMaHSDADT(bool pnMaHSDADT)
        {
            this.pnMaHSDNHT.Visible = pnMaHSDADT;
        }
        /// <summary>
        /// Sets visibility of the settlement, first/supplement and supplement-date panels and
        /// chains their Y in that order for a later vertical stack. Menu "47" forces the settlement
        /// panel visible at height 20, showing only cbxCTDC and cbxLNDC.
        /// </summary>
        private void ShowDetailpnVT1_4LanDauBoXung(bool pnQuyetToan_LienTuc, bool pnRDLanDauBoXungShow, bool pnNgayLapShow)
        {
            this.pnQuyetToan_LienTuc.Visible = pnQuyetToan_LienTuc;

            pnRDLanDauBoXung.Visible = pnRDLanDauBoXungShow;
            if (this.menuID == "47")
            {
                this.pnQuyetToan_LienTuc.Height = 20;
                this.pnQuyetToan_LienTuc.Visible = true;
                this.cbxCTDC.Visible = true;
                this.cbxLNDC.Visible = true;
                this.chkQTTungNam_HoatDongLienTuc.Visible = false;
                this.chkQTNamDau_KhongHoatDongLienTuc.Visible = false;
            }

            this.pnNgayLap.Visible = pnNgayLapShow;
            this.pnRDLanDauBoXung.Location = new System.Drawing.Point(pnRDLanDauBoXung.Location.X, this.pnQuyetToan_LienTuc.Location.Y + 1);
            this.pnNgayLap.Location = new System.Drawing.Point(pnNgayLap.Location.X, pnRDLanDauBoXung.Location.Y + 1);
        }
        /// <summary>
        /// Sets visibility only; positions are set later by Resize.
        /// </summary>
        private void ShowDetailpnVT1(bool pnVT1_1CheckBoxShow, bool pnVT1_2NgayThangQuyNamShow, bool pnVT1_3TuNgayDenNgayShow, bool pnVT1_5DanhMucNgheShow, bool pnVT1_4LanDauBoXungShow)
        {
            this.pnVT1_1CheckBox.Visible = pnVT1_1CheckBoxShow;
            this.pnVT1_2NgayThangQuyNam.Visible = pnVT1_2NgayThangQuyNamShow;
            this.pnVT1_3TuNgayDenNgay.Visible = pnVT1_3TuNgayDenNgayShow;
            this.pnVT1_5DanhMucNghe.Visible = pnVT1_5DanhMucNgheShow;
            this.pnVT1_4LanDauBoXung.Visible = pnVT1_4LanDauBoXungShow;
        }
        /// <summary>
        /// Puts the appendix panel at pnQuy's Y+1 and the button panel at pnNam's Y+1, so a later
        /// sort by Y sees each right after those panels.
        /// </summary>
        private void ShowDetailpnVT2_PhuLucKeKhai(bool pnVT2_PhuLucKeKhaiShow)
        {
            this.pnVT2_PhuLucKeKhai.Visible = pnVT2_PhuLucKeKhaiShow;
            this.pnVT2_PhuLucKeKhai.Location = new System.Drawing.Point(this.pnVT1.Location.X, this.pnQuy.Location.Y + 1);
            this.pnVT3Button.Location = new System.Drawing.Point(this.pnVT2_PhuLucKeKhai.Location.X, this.pnNam.Location.Y + 1);
        }
        /// <summary>
        /// A sender that is not a CheckBox is replaced by a new unchecked CheckBox with an empty
        /// name before the reset call.
        /// </summary>
        private void CheckedQTChanged(object sender, EventArgs e)
        {
            try
            {
                CheckBox ckb = new CheckBox();
                if (sender is CheckBox)
                    ckb = (CheckBox)sender;
                this.ResetpnVT1_1CheckBox(ckb.Name, ckb.Checked, this.pnQuyetToan_LienTuc);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }


        private void chkChonPhuLucKeKhaiAll_CheckedChanged(object sender, EventArgs e)
        {
        }


        /// <summary>
        /// Sets the tick only on unlocked rows, so locked rows keep their value. The select-all box
        /// takes the value regardless.
        /// </summary>
        private void axfpsPhuLucSetAllValues(bool value)
        {
            for (int i = 0; i < axfpsPhuLuc.Sheets[0].RowCount; i++)
            {
                if (!axfpsPhuLuc.Sheets[0].Cells[i, 0].Locked)
                    axfpsPhuLuc.Sheets[0].Cells[i, 0].Value = value;
            }
            chkChonPhuLucKeKhaiAll.Checked = value;
        }

        /// <summary>
        /// Locks or unlocks every row; the select-all box is disabled while the rows are locked.
        /// </summary>
        private void axfpsPhuLucLockAllValues(bool value)
        {
            for (int i = 0; i < axfpsPhuLuc.Sheets[0].RowCount; i++)
            {
                axfpsPhuLuc.Sheets[0].Cells[i, 0].Locked = value;
            }
            chkChonPhuLucKeKhaiAll.Enabled = !value;
        }

        /// <summary>
        /// Pads the day to two digits before comparing it with TTPeriodInfo.Ngay, so "7" becomes
        /// "07". The appendix list reloads only when it is visible and the day differs; the period
        /// refresh always runs.
        /// </summary>
        private void mskDay_Leave(object sender, EventArgs e)
        {
            try
            {
                mskDay.Text = mskDay.Text.PadLeft(2, '0');
                if (this.pnVT2_PhuLucKeKhai.Visible)
                {
                    if (!mskDay.Text.Equals(WinSettings.TTPeriodInfo.Ngay))
                        this.LoadPhuLucSpread();
                }
                UpdatePeriodByVerSion();
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        #endregion
    }
}
