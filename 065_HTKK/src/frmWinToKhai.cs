/*
 * Reacts when a dropdown closes on a cell of the winRalraNo spread. A non-empty pick is first
 * compared with the text last remembered for that cell, and an unchanged pick ends the handler
 * unless TTPeriodInfo.menuID is one of four listed values. The cell is then treated either as a
 * static cell from the active sheet's StaticCells or as a table cell from GetTableCellInfo. Its
 * Controltype string chooses a catalogue lookup that turns the shown text into a code, or a code
 * into text, and the result goes into a linked cell; for place and tax-office types the next combo
 * in the chain is also handed a new list. The fields selectValueOld, maTinhTP and maQuanHuyen
 * persist between calls, so a district or ward lookup with no named parent cell uses the code left
 * by an earlier pick. Any exception is logged and ends the handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

// khai thác thư viện spread
using FarPoint.Win.Spread;

using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;

// Global using.
using ShortToKhaiInfo = TAX.HTKK.Utilities.Entity.HTKKCMCToKhaiInfo;

namespace HTKK
{
    public partial class frmWinToKhai : Form
    {
        /// <summary>
        /// e.Row and e.Column are the spread's zero-based indexes of the cell whose dropdown
        /// closed. The cell metadata used below counts from one, which is why the handler adds or
        /// subtracts one whenever it moves between the two.
        /// </summary>
        private void winRalraNo_ComboCloseUp(object sender, EditorNotifyEventArgs e)
        {
            // An empty text leaves the handler at once, so clearing a combo neither updates the
            // remembered value nor clears any linked cell.
            if (!string.IsNullOrEmpty(winRalraNo.ActiveSheet.Cells[e.Row, e.Column].Text))
            {
                try
                {
                    // The cache key joins row and column with a separator, so each cell keeps its
                    // own remembered value.
                    string oldText = "";
                    // The remembered text stops repeat work. For example, choosing the same item
                    // again in row 5, column 3 finds key "5_3" holding that text and returns. The
                    // exception is when TTPeriodInfo.menuID is "91", "79", "G1" or "G4": there the
                    // lookups run again even for an unchanged pick. The outer if has no braces, so
                    // the return belongs only to the inner condition.
                    if (selectValueOld.TryGetValue(e.Row.ToString() + "_" + e.Column.ToString(),out oldText))
                        if (oldText.Equals(winRalraNo.ActiveSheet.Cells[e.Row, e.Column].Text) 
                                        && WinSettings.TTPeriodInfo.menuID != "91"
                            && WinSettings.TTPeriodInfo.menuID != "79"
                            && WinSettings.TTPeriodInfo.menuID != "G1"
                            && WinSettings.TTPeriodInfo.menuID != "G4")
                            return;

                    // The pick is stored before any lookup runs. If a later step throws, the new
                    // text is still remembered, and choosing it again returns at the check above
                    // (outside the four listed menus).
                    HTKKFile.AddOrUpdateDicStr(selectValueOld, e.Row.ToString() + "_" + e.Column.ToString(), winRalraNo.ActiveSheet.Cells[e.Row, e.Column].Text);
                    // The static cell is looked up with the zero-based event position in the
                    // active sheet's StaticCells. A null result sends control to the table-cell
                    // branch below.
                    HTKKCMCCellInfo staticCell = WinFnProcess.GetStaticCell(e.Row, e.Column, WinSettings.ToKhaiInfo.SheetInfos[winRalraNo.ActiveSheetIndex].StaticCells);
                    if (staticCell != null)
                    {
                        // strReturn starts empty and is written to CellSelectedValue at the end. A
                        // static type whose lookup finds no entry therefore blanks that target
                        // cell instead of leaving its old code.
                        string strReturn = string.Empty;
                        //Tìm được các cell sẽ binding dữ liệu
                        if (staticCell.Controltype == "8")
                        {
                            // Static type 8 acts only when the shown text is a key of
                            // CoQuanThueCapCuc. Any other text leaves strReturn empty and skips
                            // the child combo.
                            if (HTKKWinDictionaryDiaDanh.CoQuanThueCapCuc.ContainsKey(winRalraNo.ActiveSheet.Cells[e.Row, e.Column].Text))
                            {
                                strReturn = HTKKWinDictionaryDiaDanh.CoQuanThueCapCuc[winRalraNo.ActiveSheet.Cells[e.Row, e.Column].Text];
                                // ChildCell holds one-based RowIndex and ColIndex. WinInsertCombox
                                // receives them unchanged, while the direct Cells access on the
                                // next line subtracts one from each.
                                if (staticCell.ChildCell != null)
                                {
                                    WinSpreadProcess.WinInsertCombox(winRalraNo.ActiveSheet, staticCell.ChildCell.RowIndex,
                                                         staticCell.ChildCell.ColIndex, HTKKWinDictionaryDiaDanh.getCoQuanThueQuanLybyMaCoQuanThueCapCuc(strReturn));
                                    // After the managed-office list for the chosen code is handed
                                    // to the child combo, the child's shown text is blanked. The
                                    // child then shows nothing until an entry from the new list is
                                    // picked.
                                    winRalraNo.ActiveSheet.Cells[staticCell.ChildCell.RowIndex - 1, staticCell.ChildCell.ColIndex - 1].Text = "";
                                }
                            }
                        }
                        else if (staticCell.Controltype == "9")
                        {
                            // Static type 9 resolves its own text against the code belonging to
                            // the parent cell's text. Nothing happens when ParentCell is null or
                            // the parent's text is not a CoQuanThueCapCuc key.
                            if (staticCell.ParentCell != null && HTKKWinDictionaryDiaDanh.CoQuanThueCapCuc.ContainsKey(winRalraNo.ActiveSheet.Cells[staticCell.ParentCell.RowIndex - 1, staticCell.ParentCell.ColIndex - 1].Text))
                            {
                                // CanFocus is turned off for the lookup and back on afterwards,
                                // with no finally block. An exception from either dictionary call
                                // therefore leaves this cell unfocusable.
                                winRalraNo.ActiveSheet.Cells[e.Row, e.Column].CanFocus = false;
                                string maCoQuanCapCuc = HTKKWinDictionaryDiaDanh.CoQuanThueCapCuc[winRalraNo.ActiveSheet.Cells[staticCell.ParentCell.RowIndex - 1, staticCell.ParentCell.ColIndex - 1].Text];
                                strReturn = HTKKWinDictionaryDiaDanh.getMaCoQuanThueQuanLy(maCoQuanCapCuc, winRalraNo.ActiveSheet.Cells[e.Row, e.Column].Text);
                                winRalraNo.ActiveSheet.Cells[e.Row, e.Column].CanFocus = true;
                            }
                            // This test reads WinSettings.MenuID, a different property from
                            // TTPeriodInfo.menuID used at the top. For "100_1" a second lookup
                            // reads the parent's row but the current column e.Column instead of
                            // the parent's column. When it matches, its result replaces strReturn
                            // from the first lookup.
                            if (WinSettings.MenuID == "100_1")
                            {
                                if (staticCell.ParentCell != null && HTKKWinDictionaryDiaDanh.CoQuanThueCapCuc.ContainsKey(winRalraNo.ActiveSheet.Cells[staticCell.ParentCell.RowIndex - 1, e.Column].Text))
                                {
                                    winRalraNo.ActiveSheet.Cells[e.Row, e.Column].CanFocus = false;
                                    string maCoQuanCapCuc = HTKKWinDictionaryDiaDanh.CoQuanThueCapCuc[winRalraNo.ActiveSheet.Cells[staticCell.ParentCell.RowIndex - 1, e.Column].Text];
                                    strReturn = HTKKWinDictionaryDiaDanh.getMaCoQuanThueQuanLy(maCoQuanCapCuc, winRalraNo.ActiveSheet.Cells[e.Row, e.Column].Text);
                                    winRalraNo.ActiveSheet.Cells[e.Row, e.Column].CanFocus = true;
                                }
                            }
                        }
                        else if (staticCell.Controltype == "29")
                        {
                            // The catalogue is loaded from the named XML file on every close-up of
                            // a type 29 cell. Its indexer takes the shown text as key, so a text
                            // missing from the file throws and the catch logs it.
                            var liLydoGiahan = Functions.getDictionary("Catalogue_DM_Lydo_GH_TT16.xml");
                            strReturn = liLydoGiahan[winRalraNo.ActiveSheet.Cells[e.Row, e.Column].Text];
                        }
                        else if (staticCell.Controltype == "11")
                        {
                            // Types 11 and 23 search by value and return the key. The first entry
                            // whose value equals the shown text wins; no match leaves strReturn
                            // empty.
                            foreach (KeyValuePair<string, string> kvp in HTKKWinDictionaryDiaDanh.DMNganhNgheCoDoanhThuCaoNhat)
                            {
                                if (winRalraNo.ActiveSheet.Cells[e.Row, e.Column].Text == kvp.Value)
                                {
                                    strReturn = kvp.Key;
                                    break;
                                }
                            }
                        }
                        else if (staticCell.Controltype == "23")
                        {
                            // DMTaiNguyen() is called anew on each close-up, and its entries are
                            // scanned in order until the first equal value.
                            foreach (KeyValuePair<string, string> kvp in WinSpreadProcess.DMTaiNguyen())
                            {
                                if (winRalraNo.ActiveSheet.Cells[e.Row, e.Column].Text == kvp.Value)
                                {
                                    strReturn = kvp.Key;
                                    break;
                                }
                            }
                        }
                        else if (staticCell.Controltype == "10")
                        {
                            // Type 10 searches the other way: the shown text is matched against
                            // keys, and the value becomes strReturn.
                            foreach (KeyValuePair<string, string> kvp in HTKKWinDictionaryDiaDanh.LyDoGiaHan)
                            {
                                if (winRalraNo.ActiveSheet.Cells[e.Row, e.Column].Text == kvp.Key)
                                {
                                    strReturn = kvp.Value;
                                    break;
                                }
                            }
                        }

                        // A second, separate chain starts here. Controltype holds a single value,
                        // so at most one branch of the two chains runs; types 6 and 7 further down
                        // are tested on their own.
                        if (staticCell.Controltype == "59")
                        {
                            string sNameMucLePhi = winRalraNo.ActiveSheet.Cells[e.Row, e.Column].Text;
                            // ContainsValue first confirms the name exists, then the loop finds
                            // its key. GetDanhMuc is called twice with the same name, once for the
                            // check and once for the scan.
                            if (WinSpreadProcess.GetDanhMuc("GetDMMucLePhiMonBaiCT22").ContainsValue(sNameMucLePhi))
                            {
                                foreach (KeyValuePair<string, string> keyValuePair in WinSpreadProcess.GetDanhMuc("GetDMMucLePhiMonBaiCT22"))
                                {
                                    if (keyValuePair.Value.Equals(sNameMucLePhi))
                                    {
                                        strReturn = keyValuePair.Key;
                                        break;
                                    }
                                }
                            }
                        }
                        else if (staticCell.Controltype == "54")
                        {
                            // In this static branch, types 54, 55, 64 and 61 match the text
                            // against keys and return values. The same types in the table branch
                            // below do the reverse: they match values and write keys.
                            foreach (KeyValuePair<string, string> keyValuePair in HTKKWinDictionaryDiaDanh.GioiTinh)
                            {
                                if (winRalraNo.ActiveSheet.Cells[e.Row, e.Column].Text == keyValuePair.Key)
                                {
                                    strReturn = keyValuePair.Value;
                                    break;
                                }
                            }
                        }
                        else if (staticCell.Controltype == "55")
                        {
                            // As with type 54, a text that is not a key of LoaiGiayToTuyThan
                            // leaves strReturn empty, and the target cell is blanked at the end.
                            foreach (KeyValuePair<string, string> keyValuePair in HTKKWinDictionaryDiaDanh.LoaiGiayToTuyThan)
                            {
                                if (winRalraNo.ActiveSheet.Cells[e.Row, e.Column].Text == keyValuePair.Key)
                                {
                                    strReturn = keyValuePair.Value;
                                    break;
                                }
                            }
                        }
                        else if (staticCell.Controltype == "64")
                        {
                            foreach (KeyValuePair<string, string> keyValuePair in HTKKWinDictionaryDiaDanh.LinhVucHD)
                            {
                                if (winRalraNo.ActiveSheet.Cells[e.Row, e.Column].Text == keyValuePair.Key)
                                {
                                    strReturn = keyValuePair.Value;
                                    break;
                                }
                            }
                        }
                        else if (staticCell.Controltype == "61")
                        {
                            foreach (KeyValuePair<string, string> keyValuePair in HTKKWinDictionaryDiaDanh.NoiCap)
                            {
                                if (winRalraNo.ActiveSheet.Cells[e.Row, e.Column].Text == keyValuePair.Key)
                                {
                                    strReturn = keyValuePair.Value;
                                    break;
                                }
                            }
                        }
                        else if (staticCell.Controltype == "53")
                        {
                            // Types 53, 56, 57, 65, 66, 49 and 48 match the shown text against
                            // catalogue values and return the key of the first match.
                            foreach (KeyValuePair<string, string> keyValuePair in WinSpreadProcess.GetDMYKienKiemToan())
                            {
                                if (winRalraNo.ActiveSheet.Cells[e.Row, e.Column].Text == keyValuePair.Value)
                                {
                                    strReturn = keyValuePair.Key;
                                    break;
                                }
                            }
                        }
                        else if (staticCell.Controltype == "56")
                        {
                            // GetDMQuocGia() here serves static cells. The table branch uses both
                            // this catalogue and HTKKWinDictionaryDiaDanh.QuocGia for its type 56.
                            foreach (KeyValuePair<string, string> keyValuePair in WinSpreadProcess.GetDMQuocGia())
                            {
                                if (winRalraNo.ActiveSheet.Cells[e.Row, e.Column].Text == keyValuePair.Value)
                                {
                                    strReturn = keyValuePair.Key;
                                    break;
                                }
                            }
                        }
                        else if (staticCell.Controltype == "57")
                        {
                            foreach (KeyValuePair<string, string> keyValuePair in WinSpreadProcess.GetDMPPLK())
                            {
                                if (winRalraNo.ActiveSheet.Cells[e.Row, e.Column].Text == keyValuePair.Value)
                                {
                                    strReturn = keyValuePair.Key;
                                    break;
                                }
                            }
                        }
                        else if (staticCell.Controltype == "65")
                        {
                            // Type 65 follows the type 57 pattern but scans GetDMPPLKND132()
                            // instead of GetDMPPLK().
                            foreach (KeyValuePair<string, string> keyValuePair in WinSpreadProcess.GetDMPPLKND132())
                            {
                                if (winRalraNo.ActiveSheet.Cells[e.Row, e.Column].Text == keyValuePair.Value)
                                {
                                    strReturn = keyValuePair.Key;
                                    break;
                                }
                            }
                        }
                        else if (staticCell.Controltype == "66")
                        {
                            foreach (KeyValuePair<string, string> keyValuePair in WinSpreadProcess.GetDMTM())
                            {
                                if (winRalraNo.ActiveSheet.Cells[e.Row, e.Column].Text == keyValuePair.Value)
                                {
                                    strReturn = keyValuePair.Key;
                                    break;
                                }
                            }
                        }
                        else if (staticCell.Controltype == "49")
                        {
                            foreach (KeyValuePair<string, string> keyValuePair in HTKKWinDictionaryDiaDanh.LyDoHoanThue)
                            {
                                if (winRalraNo.ActiveSheet.Cells[e.Row, e.Column].Text == keyValuePair.Value)
                                {
                                    strReturn = keyValuePair.Key;
                                    break;
                                }
                            }
                        }
                        else if (staticCell.Controltype == "48")
                        {
                            // Type 48 scans LoaiHoanThue exactly as type 49 scans LyDoHoanThue:
                            // value in, key out.
                            foreach (KeyValuePair<string, string> keyValuePair in HTKKWinDictionaryDiaDanh.LoaiHoanThue)
                            {
                                if (winRalraNo.ActiveSheet.Cells[e.Row, e.Column].Text == keyValuePair.Value)
                                {
                                    strReturn = keyValuePair.Key;
                                    break;
                                }
                            }
                        }
                        else if (staticCell.Controltype == "5")
                        {
                            // Type 5 indexes dicTinhTP directly. A province name that is not a key
                            // throws, and the catch logs it before anything is written.
                            strReturn = HTKKWinDictionaryDiaDanh.dicTinhTP[winRalraNo.ActiveSheet.Cells[e.Row, e.Column].Text];
                        }

                        // Types 6 and 7 take the parent code from the spread when ParentCell is
                        // set. Otherwise they reuse the maTinhTP or maQuanHuyen field left by an
                        // earlier call, so the result can depend on what was picked before, even
                        // in another part of the sheet.
                        if (staticCell.Controltype == "6")
                        {
                            if (staticCell.ParentCell != null)
                            {
                                // The parent text is stored in the shared field. A later call for
                                // a cell without ParentCell, or a table-cell district lookup, then
                                // reads this value.
                                maTinhTP = winRalraNo.ActiveSheet.Cells[staticCell.ParentCell.RowIndex - 1, staticCell.ParentCell.ColIndex - 1].Text;
                            }
                            // getMaQuanHuyen receives the picked district name and the province
                            // value. getMaPhuongXa below follows the same pattern with the
                            // district value.
                            strReturn = HTKKWinDictionaryDiaDanh.getMaQuanHuyen(winRalraNo.ActiveSheet.Cells[e.Row, e.Column].Text, maTinhTP);
                        }
                        if (staticCell.Controltype == "7")
                        {
                            if (staticCell.ParentCell != null)
                            {
                                maQuanHuyen = winRalraNo.ActiveSheet.Cells[staticCell.ParentCell.RowIndex - 1, staticCell.ParentCell.ColIndex - 1].Text;
                            }
                            // The ward code depends on maQuanHuyen, which a table type 6 pick also
                            // sets. The order of picks across both branches therefore affects this
                            // result.
                            strReturn = HTKKWinDictionaryDiaDanh.getMaPhuongXa(winRalraNo.ActiveSheet.Cells[e.Row, e.Column].Text, maQuanHuyen);
                        }
                        // CellSelectedValue names the one-based cell that receives the code.
                        // Without it, strReturn is discarded and only side effects such as the
                        // child combo update remain.
                        if (staticCell.CellSelectedValue != null)
                            winRalraNo.ActiveSheet.Cells[staticCell.CellSelectedValue.RowIndex - 1, staticCell.CellSelectedValue.ColIndex - 1].Text = strReturn;
                    }
                    else
                    {

                        // Table cells are addressed one-based, hence e.Row + 1 and e.Column + 1.
                        // The returned info names its linked columns by strings passed to
                        // ColumnLettersToIndex, not by numbers.
                        HTKKCMCTableCellInfo cell = WinSettings.ToKhaiInfo.SheetInfos[winRalraNo.ActiveSheetIndex].GetTableCellInfo((e.Row + 1), (e.Column + 1));
                        // Unlike the static branch, these checks are independent ifs. A type
                        // listed twice, as 56 is, runs every matching block in order.
                        if (cell.Controltype == "3")
                        {
                            if (cell.indexColumnSelectedValue != null)
                            {
                                // QuanHe is indexed by the shown text, so an unknown text throws
                                // before anything is written.
                                string strReturn = HTKKWinDictionaryDiaDanh.QuanHe[winRalraNo.ActiveSheet.Cells[e.Row, e.Column].Text];
                                // The code goes to the row of ActiveCell, not e.Row.
                                // ColumnLettersToIndex minus one gives the spread's zero-based
                                // column; for example, letters mapping to 5 put the code in column
                                // index 4.
                                winRalraNo.ActiveSheet.Cells[winRalraNo.ActiveSheet.ActiveCell.Row.Index, HTKKFile.ColumnLettersToIndex(cell.indexColumnSelectedValue) - 1].Text = strReturn;
                            }
                        }
                        if (cell.Controltype == "4")
                        {
                            string vTmp = "";

                            // A "QuocTich" entry in GeneralFunctions.dicVar that converts to true
                            // ends the whole handler here. The row-height step at the end is
                            // skipped as well.
                            GeneralFunctions.dicVar.TryGetValue("QuocTich", out vTmp);
                            if (ConvertHelpers.ConvertToBool(vTmp)) return;

                            if (cell.indexColumnSelectedValue != null)
                            {
                                // QuocTich maps the shown nationality to a code. That code both
                                // fills the linked column and, through getTinhTP, selects the
                                // provinces handed to the ChildValue combo.
                                string strReturn = HTKKWinDictionaryDiaDanh.QuocTich[winRalraNo.ActiveSheet.Cells[e.Row, e.Column].Text];
                                winRalraNo.ActiveSheet.Cells[winRalraNo.ActiveSheet.ActiveCell.Row.Index, HTKKFile.ColumnLettersToIndex(cell.indexColumnSelectedValue) - 1].Text = strReturn;
                                if (cell.ChildValue != null)
                                {
                                    // WinInsertComboxKey takes the one-based row e.Row + 1 and
                                    // ColumnLettersToIndex without the minus one, the same
                                    // convention as the WinInsertCombox calls.
                                    WinSpreadProcess.WinInsertComboxKey(winRalraNo.ActiveSheet, (e.Row + 1), HTKKFile.ColumnLettersToIndex(cell.ChildValue), HTKKWinDictionaryDiaDanh.getTinhTP(strReturn));
                                };
                                
                                // When the code is "02" under MenuID "37" or "95", the address
                                // chain is also preset: province text, district combo and text,
                                // then the ward combo.
                                if (WinSettings.MenuID == "37" || WinSettings.MenuID == "95") // Theo yêu cầu đặc thù của menu Quyết toán thuế TNCN
                                {
                                    // Chọn Quốc gia - Việt Nam // Tự động chọn tỉnh/Thành phố - Vãng Lai
                                    if (strReturn == "02")
                                    {
                                        // These Cells indexes are not reduced by one. With the
                                        // combos at one-based positions n, n+2 and n+4, the texts
                                        // land in zero-based columns n and n+2, just right of the
                                        // province and district combos.
                                        winRalraNo.ActiveSheet.Cells[winRalraNo.ActiveSheet.ActiveCell.Row.Index, HTKKFile.ColumnLettersToIndex(cell.ChildValue)].Text = "99999";
                                        // Load quận huyện
                                        WinSpreadProcess.WinInsertCombox(winRalraNo.ActiveSheet, (e.Row + 1), HTKKFile.ColumnLettersToIndex(cell.ChildValue) + 2, HTKKWinDictionaryDiaDanh.dicQuanHuyenByTinhTP["ALL"]);
                                        // Tự động chọn quận Huyện - Vãng lai
                                        winRalraNo.ActiveSheet.Cells[winRalraNo.ActiveSheet.ActiveCell.Row.Index, HTKKFile.ColumnLettersToIndex(cell.ChildValue) + 2].Text = "9999999";
                                        // Load phường Xã
                                        WinSpreadProcess.WinInsertCombox(winRalraNo.ActiveSheet, (e.Row + 1), HTKKFile.ColumnLettersToIndex(cell.ChildValue) + 4, HTKKWinDictionaryDiaDanh.getPhuongXa("999", "Khác"));
                                    }
                                }
                            }
                        }

                        // This first type 56 block uses HTKKWinDictionaryDiaDanh.QuocGia and the
                        // active row. The second type 56 block further down then runs with
                        // GetDMQuocGia and e.Row, unless the "QuocTich" flag returns first.
                        if(cell.Controltype == "56")
                        {
                            string vTmp = "";

                            GeneralFunctions.dicVar.TryGetValue("QuocTich", out vTmp);
                            if (ConvertHelpers.ConvertToBool(vTmp)) return;
                            if (cell.indexColumnSelectedValue != null)
                            {
                                // FirstOrDefault on a dictionary yields a default pair when no
                                // value matches. strReturn is then null, and the linked cell
                                // receives null text.
                                string strReturn = HTKKWinDictionaryDiaDanh.QuocGia.FirstOrDefault(c => c.Value == winRalraNo.ActiveSheet.Cells[e.Row, e.Column].Text).Key;
                                winRalraNo.ActiveSheet.Cells[winRalraNo.ActiveSheet.ActiveCell.Row.Index, HTKKFile.ColumnLettersToIndex(cell.indexColumnSelectedValue) - 1].Text = strReturn;
                                if (cell.ChildValue != null)
                                {
                                    WinSpreadProcess.WinInsertComboxKey(winRalraNo.ActiveSheet, (e.Row + 1), HTKKFile.ColumnLettersToIndex(cell.ChildValue), HTKKWinDictionaryDiaDanh.getTinhTP(strReturn));
                                }
                            }
                        }

                        if (cell.Controltype == "5")
                        {
                            // The province code is kept in the maTinhTP field, which a later type
                            // 6 pick without ParentValue reuses.
                            maTinhTP = HTKKWinDictionaryDiaDanh.dicTinhTP[winRalraNo.ActiveSheet.Cells[e.Row, e.Column].Text];
                            // Column link: tỉnh thành phố
                            if (cell.indexColumnSelectedValue != null)
                            {
                                winRalraNo.ActiveSheet.Cells[winRalraNo.ActiveSheet.ActiveCell.Row.Index, HTKKFile.ColumnLettersToIndex(cell.indexColumnSelectedValue) - 1].Text = maTinhTP;
                            }
                            // Column link: quận huyện
                            if (cell.ChildValue != null)
                            {
                                // dicQuanHuyenByTinhTP is indexed by the new code to get the
                                // districts for the ChildValue combo. A code without an entry
                                // throws.
                                WinSpreadProcess.WinInsertCombox(winRalraNo.ActiveSheet, (e.Row + 1), HTKKFile.ColumnLettersToIndex(cell.ChildValue), HTKKWinDictionaryDiaDanh.dicQuanHuyenByTinhTP[maTinhTP]);
                            }
                        }
                        if (cell.Controltype == "6")
                        {
                            // With ParentValue set, the province value is read from the active
                            // row. Otherwise maTinhTP keeps whatever an earlier type 5 or 6 call
                            // stored, possibly from another row.
                            if (cell.ParentValue != null)
                            {
                                maTinhTP = winRalraNo.ActiveSheet.Cells[winRalraNo.ActiveSheet.ActiveCell.Row.Index, HTKKFile.ColumnLettersToIndex(cell.ParentValue) - 1].Text;
                            }
                            // The result is also stored in the maQuanHuyen field, which type 7
                            // reuses when it has no ParentValue.
                            maQuanHuyen = HTKKWinDictionaryDiaDanh.getMaQuanHuyen(winRalraNo.ActiveSheet.Cells[e.Row, e.Column].Text, maTinhTP);
                            // Column link: quận huyện
                            if (cell.indexColumnSelectedValue != null)
                            {
                                winRalraNo.ActiveSheet.Cells[winRalraNo.ActiveSheet.ActiveCell.Row.Index, HTKKFile.ColumnLettersToIndex(cell.indexColumnSelectedValue) - 1].Text = maQuanHuyen;
                            }
                            // Column link: Phường xã
                            if (cell.ChildValue != null && !cell.ChildValue.Equals(""))
                            {
                                // The ward list is built from the province value and the district
                                // name just picked. Then the cell at
                                // ColumnLettersToIndex(ChildValue) - 2, one column left of the
                                // ward combo's zero-based position, is blanked.
                                WinSpreadProcess.WinInsertCombox(winRalraNo.ActiveSheet, (e.Row + 1), HTKKFile.ColumnLettersToIndex(cell.ChildValue), HTKKWinDictionaryDiaDanh.getPhuongXa(maTinhTP, winRalraNo.ActiveSheet.Cells[e.Row, e.Column].Text));
                                winRalraNo.ActiveSheet.Cells[e.Row, (HTKKFile.ColumnLettersToIndex(cell.ChildValue) - 2)].Text = "";
                            }
                        }
                        if (cell.Controltype == "7")
                        {
                            if (cell.ParentValue != null)
                            {
                                // The parent read is the district value from the active row.
                                // Without ParentValue, the maQuanHuyen field from an earlier call
                                // is used.
                                maQuanHuyen = winRalraNo.ActiveSheet.Cells[winRalraNo.ActiveSheet.ActiveCell.Row.Index, HTKKFile.ColumnLettersToIndex(cell.ParentValue) - 1].Text;
                            }
                            string maPhuongXa = HTKKWinDictionaryDiaDanh.getMaPhuongXa(winRalraNo.ActiveSheet.Cells[e.Row, e.Column].Text, maQuanHuyen);
                            // Column link: Phường xã
                            if (cell.indexColumnSelectedValue != null)
                            {
                                // The ward code from getMaPhuongXa is written without any check,
                                // so an empty or null result also overwrites the target.
                                winRalraNo.ActiveSheet.Cells[winRalraNo.ActiveSheet.ActiveCell.Row.Index, HTKKFile.ColumnLettersToIndex(cell.indexColumnSelectedValue) - 1].Text = maPhuongXa;
                            }
                        }
                        // Table type 8 indexes CoQuanThueCapCuc directly. Unlike static type 8,
                        // which checks ContainsKey first, an unknown text throws here.
                        if (cell.Controltype == "8")
                        {
                            // Column link: Cơ quan thuế cấp cục
                            string maCoQuanThueCapCuc = HTKKWinDictionaryDiaDanh.CoQuanThueCapCuc[winRalraNo.ActiveSheet.Cells[e.Row, e.Column].Text];
                            if (cell.indexColumnSelectedValue != null)
                            {
                                winRalraNo.ActiveSheet.Cells[winRalraNo.ActiveSheet.ActiveCell.Row.Index, HTKKFile.ColumnLettersToIndex(cell.indexColumnSelectedValue) - 1].Text = maCoQuanThueCapCuc;
                            }
                            // Column link: Cơ Quan thuế quản lý
                            if (cell.ChildValue != null)
                            {
                                // The ChildValue combo receives the offices for the new code, but
                                // unlike static type 8 its shown text is not blanked.
                                WinSpreadProcess.WinInsertCombox(winRalraNo.ActiveSheet, (e.Row + 1), HTKKFile.ColumnLettersToIndex(cell.ChildValue), HTKKWinDictionaryDiaDanh.getCoQuanThueQuanLybyMaCoQuanThueCapCuc(maCoQuanThueCapCuc));
                            }  
                         }

                        // This loop has no break. When several entries share the shown text, each
                        // key is written in turn and the last match remains in the cell.
                        if (cell.Controltype == "9")
                        {
                            foreach (KeyValuePair<string, string> keyValuePair in HTKKWinDictionaryDiaDanh.CoQuanThueQuanLy)
                            {
                                if (keyValuePair.Value == winRalraNo.ActiveSheet.Cells[e.Row, e.Column].Text)
                                {
                                    // Column link: Cơ Quan thuế quản lý
                                    string maCoquanThueQuanLy = keyValuePair.Key;
                                    if (cell.indexColumnSelectedValue != null)
                                    {
                                        winRalraNo.ActiveSheet.Cells[winRalraNo.ActiveSheet.ActiveCell.Row.Index, HTKKFile.ColumnLettersToIndex(cell.indexColumnSelectedValue) - 1].Text = maCoquanThueQuanLy;
                                    }
                                }
                            }
                        }

                        // Type 20 turns a mineral name from the "GetDMKhoangSan" catalogue into
                        // its code, then uses the code to fill the unit column named by
                        // ChildValue.
                        if (cell.Controltype == "20")
                        { 
                            // Sự kiện nhấn vào Tên khoáng sản
                            string maColumnKhoangSan = "";
                            foreach (KeyValuePair<string, string> keyValuePair in WinSpreadProcess.DMKhoangSan("GetDMKhoangSan"))
                            {
                                if (keyValuePair.Value == winRalraNo.ActiveSheet.Cells[e.Row, e.Column].Text)
                                {
                                    maColumnKhoangSan = keyValuePair.Key;
                                    break;
                                }
                            }

                            // Both the target letters and a found code must be non-empty, so an
                            // unknown name leaves the code column as it was.
                            if (!string.IsNullOrEmpty(cell.indexColumnSelectedValue) && !string.IsNullOrEmpty(maColumnKhoangSan))
                            {
                                winRalraNo.ActiveSheet.Cells[e.Row, (HTKKFile.ColumnLettersToIndex(cell.indexColumnSelectedValue) - 1)].Text = maColumnKhoangSan;
                            }
                            // Đơn vị tính
                            if (!string.IsNullOrEmpty(maColumnKhoangSan) && !string.IsNullOrEmpty(cell.ChildValue))
                            {
                                Dictionary<string, string> dicDonViTinh = new Dictionary<string, string>();
                                // DMKhoangSanDonVi is called once for the ContainsKey check and
                                // again for the read. dicDonViTinh is passed by ref and is not
                                // used further in this handler.
                                Dictionary<string, string> dicKhoangSanDonVi = WinSpreadProcess.DMKhoangSanDonVi(ref dicDonViTinh, "GetDMKhoangSan");
                                if (dicKhoangSanDonVi != null && dicKhoangSanDonVi.ContainsKey(maColumnKhoangSan))
                                {
                                    string maColumnDonVi = WinSpreadProcess.DMKhoangSanDonVi(ref dicDonViTinh, "GetDMKhoangSan")[maColumnKhoangSan];
                                    // Type 20 writes to e.Row, while the address types above write
                                    // to ActiveCell's row.
                                    winRalraNo.ActiveSheet.Cells[e.Row, (HTKKFile.ColumnLettersToIndex(cell.ChildValue) - 1)].Text = maColumnDonVi;
                                }
                            }
                        }

                        // Type 62 repeats type 20 with the "GetDMKSBVMT" catalogue. It reads the
                        // unit map without ContainsKey, so a code lacking a unit throws and is
                        // logged.
                        if (cell.Controltype == "62")
                        {
                            // Sự kiện nhấn vào Tên khoáng sản
                            string maColumnKhoangSan = "";
                            foreach (KeyValuePair<string, string> keyValuePair in WinSpreadProcess.DMKhoangSan("GetDMKSBVMT"))
                            {
                                if (keyValuePair.Value == winRalraNo.ActiveSheet.Cells[e.Row, e.Column].Text)
                                {
                                    maColumnKhoangSan = keyValuePair.Key;
                                    break;
                                }
                            }
                            if (!string.IsNullOrEmpty(cell.indexColumnSelectedValue) && !string.IsNullOrEmpty(maColumnKhoangSan))
                            {
                                winRalraNo.ActiveSheet.Cells[e.Row, (HTKKFile.ColumnLettersToIndex(cell.indexColumnSelectedValue) - 1)].Text = maColumnKhoangSan;
                            }
                            // Đơn vị tính
                            if (!string.IsNullOrEmpty(maColumnKhoangSan) && !string.IsNullOrEmpty(cell.ChildValue))
                            {
                                Dictionary<string, string> dicDonViTinh = new Dictionary<string, string>();
                                string maColumnDonVi = WinSpreadProcess.DMKhoangSanDonVi(ref dicDonViTinh, "GetDMKSBVMT")[maColumnKhoangSan];
                                winRalraNo.ActiveSheet.Cells[e.Row, (HTKKFile.ColumnLettersToIndex(cell.ChildValue) - 1)].Text = maColumnDonVi;
                            }
                        }

                        // Types 53, 56, 57, 65 and 66 share one pattern: find the first catalogue
                        // key whose value equals the shown text. The key is written to e.Row's
                        // indexColumnSelectedValue column only when both the letters and the key
                        // are non-empty.
                        if (cell.Controltype == "53")
                        {
                            string maKiemToan = "";
                            foreach (KeyValuePair<string, string> keyValuePair in WinSpreadProcess.GetDMYKienKiemToan())
                            {
                                if (keyValuePair.Value == winRalraNo.ActiveSheet.Cells[e.Row, e.Column].Text)
                                {
                                    maKiemToan = keyValuePair.Key;
                                    break;
                                }
                            }
                            if (!string.IsNullOrEmpty(cell.indexColumnSelectedValue) && !string.IsNullOrEmpty(maKiemToan))
                            {
                                winRalraNo.ActiveSheet.Cells[e.Row, (HTKKFile.ColumnLettersToIndex(cell.indexColumnSelectedValue) - 1)].Text = maKiemToan;
                            }
                        }
                        if (cell.Controltype == "56")
                        {
                            string maQuocGia = "";
                            foreach (KeyValuePair<string, string> keyValuePair in WinSpreadProcess.GetDMQuocGia())
                            {
                                if (keyValuePair.Value == winRalraNo.ActiveSheet.Cells[e.Row, e.Column].Text)
                                {
                                    maQuocGia = keyValuePair.Key;
                                    break;
                                }
                            }
                            // If the first type 56 block above already wrote a code, this write
                            // replaces it only when GetDMQuocGia also finds a match.
                            if (!string.IsNullOrEmpty(cell.indexColumnSelectedValue) && !string.IsNullOrEmpty(maQuocGia))
                            {
                                winRalraNo.ActiveSheet.Cells[e.Row, (HTKKFile.ColumnLettersToIndex(cell.indexColumnSelectedValue) - 1)].Text = maQuocGia;
                            }
                        }
                        if (cell.Controltype == "57")
                        {
                            string maPPLK = "";
                            foreach (KeyValuePair<string, string> keyValuePair in WinSpreadProcess.GetDMPPLK())
                            {
                                if (keyValuePair.Value == winRalraNo.ActiveSheet.Cells[e.Row, e.Column].Text)
                                {
                                    maPPLK = keyValuePair.Key;
                                    break;
                                }
                            }
                            if (!string.IsNullOrEmpty(cell.indexColumnSelectedValue) && !string.IsNullOrEmpty(maPPLK))
                            {
                                winRalraNo.ActiveSheet.Cells[e.Row, (HTKKFile.ColumnLettersToIndex(cell.indexColumnSelectedValue) - 1)].Text = maPPLK;
                            }
                        }
                        if (cell.Controltype == "65")
                        {
                            string maPPLKND = "";
                            foreach (KeyValuePair<string, string> keyValuePair in WinSpreadProcess.GetDMPPLKND132())
                            {
                                if (keyValuePair.Value == winRalraNo.ActiveSheet.Cells[e.Row, e.Column].Text)
                                {
                                    maPPLKND = keyValuePair.Key;
                                    break;
                                }
                            }
                            if (!string.IsNullOrEmpty(cell.indexColumnSelectedValue) && !string.IsNullOrEmpty(maPPLKND))
                            {
                                winRalraNo.ActiveSheet.Cells[e.Row, (HTKKFile.ColumnLettersToIndex(cell.indexColumnSelectedValue) - 1)].Text = maPPLKND;
                            }
                        }
                        if (cell.Controltype == "66")
                        {
                            string maTM = "";
                            foreach (KeyValuePair<string, string> keyValuePair in WinSpreadProcess.GetDMTM())
                            {
                                if (keyValuePair.Value == winRalraNo.ActiveSheet.Cells[e.Row, e.Column].Text)
                                {
                                    maTM = keyValuePair.Key;
                                    break;
                                }
                            }
                            if (!string.IsNullOrEmpty(cell.indexColumnSelectedValue) && !string.IsNullOrEmpty(maTM))
                            {
                                winRalraNo.ActiveSheet.Cells[e.Row, (HTKKFile.ColumnLettersToIndex(cell.indexColumnSelectedValue) - 1)].Text = maTM;
                            }
                        }
                        // Type 23 maps the name through DMTaiNguyen and writes only the code; it
                        // fills no child column.
                        if (cell.Controltype == "23")
                        {
                            // Sự kiện nhấn vào Tên khoáng sản
                            string maColumnTaiNguyen = "";
                            foreach (KeyValuePair<string, string> keyValuePair in WinSpreadProcess.DMTaiNguyen())
                            {
                                if (keyValuePair.Value == winRalraNo.ActiveSheet.Cells[e.Row, e.Column].Text)
                                {
                                    maColumnTaiNguyen = keyValuePair.Key;
                                    break;
                                }
                            }

                            if (!string.IsNullOrEmpty(cell.indexColumnSelectedValue) && !string.IsNullOrEmpty(maColumnTaiNguyen))
                            {
                                winRalraNo.ActiveSheet.Cells[e.Row, (HTKKFile.ColumnLettersToIndex(cell.indexColumnSelectedValue) - 1)].Text = maColumnTaiNguyen;
                            }
                        }

                        // Type 22 maps the name through DMPhiLephi. When ChildValue is set,
                        // DMPhiLephi_TieuMuc indexed by the found code supplies the child column's
                        // text.
                        if (cell.Controltype == "22")
                        {
                            string maColumnTaiNguyen = "";
                            foreach (KeyValuePair<string, string> keyValuePair in WinSpreadProcess.DMPhiLephi())
                            {
                                if (keyValuePair.Value == winRalraNo.ActiveSheet.Cells[e.Row, e.Column].Text)
                                {
                                    maColumnTaiNguyen = keyValuePair.Key;
                                    break;
                                }
                            }

                            if (!string.IsNullOrEmpty(cell.indexColumnSelectedValue) && !string.IsNullOrEmpty(maColumnTaiNguyen))
                            {
                                winRalraNo.ActiveSheet.Cells[e.Row, (HTKKFile.ColumnLettersToIndex(cell.indexColumnSelectedValue) - 1)].Text = maColumnTaiNguyen;
                            }
                            if (!string.IsNullOrEmpty(maColumnTaiNguyen) && !string.IsNullOrEmpty(cell.ChildValue))
                            {
                                // A code present in DMPhiLephi but missing from DMPhiLephi_TieuMuc
                                // throws here, after the code column has already been written.
                                string strColTieuMucValue = WinSpreadProcess.DMPhiLephi_TieuMuc()[maColumnTaiNguyen];
                                winRalraNo.ActiveSheet.Cells[e.Row, (HTKKFile.ColumnLettersToIndex(cell.ChildValue) - 1)].Text = strColTieuMucValue;
                            }
                        }

                        //Thông tư 133 - Tờ khai rượu bia (25-28)
                        if (cell.Controltype == "25")
                        {
                            // Type 25 treats the shown text as a key of DMLoaiTemRuou and writes
                            // its value. DMLoaiTemRuou() is called once for the check and once for
                            // the read.
                            string maTemRuou = winRalraNo.ActiveSheet.Cells[e.Row, e.Column].Text;
                            if (WinSpreadProcess.DMLoaiTemRuou().ContainsKey(maTemRuou))
                            {
                                if (!string.IsNullOrEmpty(cell.indexColumnSelectedValue) && !string.IsNullOrEmpty(maTemRuou))
                                {
                                    winRalraNo.ActiveSheet.Cells[e.Row, (HTKKFile.ColumnLettersToIndex(cell.indexColumnSelectedValue) - 1)].Text = WinSpreadProcess.DMLoaiTemRuou()[maTemRuou];
                                }
                            }
                            // The ChildValue column receives the raw shown text whether or not the
                            // key exists.
                            if (!string.IsNullOrEmpty(cell.ChildValue))
                            {
                                winRalraNo.ActiveSheet.Cells[e.Row, (HTKKFile.ColumnLettersToIndex(cell.ChildValue) - 1)].Text = maTemRuou;
                            }
                        }

                        // Types 28, 35, 54, 55, 64, 61, 50, 51, 59 and 60 check ContainsValue
                        // before scanning, so an unknown text writes nothing. Otherwise the first
                        // key with the equal value goes to e.Row's target column.
                        if (cell.Controltype == "28")
                        {
                            if (!string.IsNullOrEmpty(cell.indexColumnSelectedValue))
                            {
                                string maGhiChuTemRuou = winRalraNo.ActiveSheet.Cells[e.Row, e.Column].Text;
                                if (WinSpreadProcess.DMGhiChuTemRuou().ContainsValue(maGhiChuTemRuou))
                                {
                                    string maGhiChu = "";
                                    foreach (KeyValuePair<string, string> keyValuePair in WinSpreadProcess.DMGhiChuTemRuou())
                                    {
                                        if (keyValuePair.Value.Equals(maGhiChuTemRuou))
                                        {
                                            maGhiChu = keyValuePair.Key;
                                            break;
                                        }
                                    }
                                    winRalraNo.ActiveSheet.Cells[e.Row, (HTKKFile.ColumnLettersToIndex(cell.indexColumnSelectedValue) - 1)].Text = maGhiChu;
                                }
                            }
                        }

                        if (cell.Controltype == "35")
                        {
                            if (!string.IsNullOrEmpty(cell.indexColumnSelectedValue))
                            {
                                string tenThueBVMB = winRalraNo.ActiveSheet.Cells[e.Row, e.Column].Text;
                                if (WinSpreadProcess.GetDanhMuc("GetDMThueBVMT").ContainsValue(tenThueBVMB))
                                {
                                    string maThueBVMT = "";
                                    foreach (KeyValuePair<string, string> keyValuePair in WinSpreadProcess.GetDanhMuc("GetDMThueBVMT"))
                                    {
                                        if (keyValuePair.Value.Equals(tenThueBVMB))
                                        {
                                            maThueBVMT = keyValuePair.Key;
                                            break;
                                        }
                                    }
                                    winRalraNo.ActiveSheet.Cells[e.Row, (HTKKFile.ColumnLettersToIndex(cell.indexColumnSelectedValue) - 1)].Text = maThueBVMT;
                                }
                            }
                        }
                        // In this branch type 54 matches the shown text against GioiTinh values
                        // and writes the key, the opposite direction from static type 54.
                        if (cell.Controltype == "54")
                        {
                            if (!string.IsNullOrEmpty(cell.indexColumnSelectedValue))
                            {
                                string gioiTinh = winRalraNo.ActiveSheet.Cells[e.Row, e.Column].Text;
                                if (HTKKWinDictionaryDiaDanh.GioiTinh.ContainsValue(gioiTinh))
                                {
                                    string maGioiTinh = "";
                                    foreach (KeyValuePair<string, string> kvp in HTKKWinDictionaryDiaDanh.GioiTinh)
                                    {
                                        if (kvp.Value.Equals(gioiTinh))
                                        {
                                            maGioiTinh = kvp.Key;
                                            break;
                                        }
                                    }
                                    winRalraNo.ActiveSheet.Cells[e.Row, (HTKKFile.ColumnLettersToIndex(cell.indexColumnSelectedValue) - 1)].Text = maGioiTinh;
                                }
                            }
                        }

                        if (cell.Controltype == "55")
                        {
                            if (!string.IsNullOrEmpty(cell.indexColumnSelectedValue))
                            {
                                string loaiGiayToTuyThan = winRalraNo.ActiveSheet.Cells[e.Row, e.Column].Text;
                                if (HTKKWinDictionaryDiaDanh.LoaiGiayToTuyThan.ContainsValue(loaiGiayToTuyThan))
                                {
                                    string maGioiTinh = "";
                                    foreach (KeyValuePair<string, string> kvp in HTKKWinDictionaryDiaDanh.LoaiGiayToTuyThan)
                                    {
                                        if (kvp.Value.Equals(loaiGiayToTuyThan))
                                        {
                                            maGioiTinh = kvp.Key;
                                            break;
                                        }
                                    }
                                    winRalraNo.ActiveSheet.Cells[e.Row, (HTKKFile.ColumnLettersToIndex(cell.indexColumnSelectedValue) - 1)].Text = maGioiTinh;
                                }
                            }
                        }

                        if (cell.Controltype == "64")
                        {
                            if (!string.IsNullOrEmpty(cell.indexColumnSelectedValue))
                            {
                                string linhVucHoatDong = winRalraNo.ActiveSheet.Cells[e.Row, e.Column].Text;
                                if (HTKKWinDictionaryDiaDanh.LinhVucHD.ContainsValue(linhVucHoatDong))
                                {
                                    string maLinhVucHoatDong = "";
                                    foreach (KeyValuePair<string, string> kvp in HTKKWinDictionaryDiaDanh.LinhVucHD)
                                    {
                                        if (kvp.Value.Equals(linhVucHoatDong))
                                        {
                                            maLinhVucHoatDong = kvp.Key;
                                            break;
                                        }
                                    }
                                    winRalraNo.ActiveSheet.Cells[e.Row, (HTKKFile.ColumnLettersToIndex(cell.indexColumnSelectedValue) - 1)].Text = maLinhVucHoatDong;
                                }
                            }
                        }

                        if (cell.Controltype == "61")
                        {
                            if (!string.IsNullOrEmpty(cell.indexColumnSelectedValue))
                            {
                                string noiCap = winRalraNo.ActiveSheet.Cells[e.Row, e.Column].Text;
                                if (HTKKWinDictionaryDiaDanh.NoiCap.ContainsValue(noiCap))
                                {
                                    string maNoiCap = "";
                                    foreach (KeyValuePair<string, string> kvp in HTKKWinDictionaryDiaDanh.NoiCap)
                                    {
                                        if (kvp.Value.Equals(noiCap))
                                        {
                                            maNoiCap = kvp.Key;
                                            break;
                                        }
                                    }
                                    winRalraNo.ActiveSheet.Cells[e.Row, (HTKKFile.ColumnLettersToIndex(cell.indexColumnSelectedValue) - 1)].Text = maNoiCap;
                                }
                            }
                        }

                        if (cell.Controltype == "50")
                        {
                            if (!string.IsNullOrEmpty(cell.indexColumnSelectedValue))
                            {
                                string khoanNopNS = winRalraNo.ActiveSheet.Cells[e.Row, e.Column].Text;
                                // The catalogue is read once into a local and used for both the
                                // check and the scan. The blocks above instead call their source
                                // for each use.
                                var dictKhoanNopNS = HTKKWinDictionaryDiaDanh.KhoanNopNSSHoanThue;
                                if (dictKhoanNopNS.ContainsValue(khoanNopNS))
                                {
                                    string maKhoanNopNS = "";
                                    foreach (KeyValuePair<string, string> kvp in dictKhoanNopNS)
                                    {
                                        if (kvp.Value.Equals(khoanNopNS))
                                        {
                                            maKhoanNopNS = kvp.Key;
                                            break;
                                        }
                                    }
                                    winRalraNo.ActiveSheet.Cells[e.Row, (HTKKFile.ColumnLettersToIndex(cell.indexColumnSelectedValue) - 1)].Text = maKhoanNopNS;
                                }
                            }
                        }

                        if (cell.Controltype == "51")
                        {
                            if (!string.IsNullOrEmpty(cell.indexColumnSelectedValue))
                            {
                                string kyPhatSinhHT = winRalraNo.ActiveSheet.Cells[e.Row, e.Column].Text;
                                var dictKyPhatSinhHT = HTKKWinDictionaryDiaDanh.KyPhatSinhHoanThue;
                                if (dictKyPhatSinhHT.ContainsValue(kyPhatSinhHT))
                                {
                                    string maKyPhatSinhHT = "";
                                    foreach (KeyValuePair<string, string> kvp in dictKyPhatSinhHT)
                                    {
                                        if (kvp.Value.Equals(kyPhatSinhHT))
                                        {
                                            maKyPhatSinhHT = kvp.Key;
                                            break;
                                        }
                                    }
                                    winRalraNo.ActiveSheet.Cells[e.Row, (HTKKFile.ColumnLettersToIndex(cell.indexColumnSelectedValue) - 1)].Text = maKyPhatSinhHT;
                                }
                            }
                        }

                        // Type 43 rejects a pick already present in the same column of another
                        // data row of the first table on sheet 0. It always reads sheet 0,
                        // whichever sheet is active.
                        if (cell.Controltype == "43")
                        {
                            ShortToKhaiInfo toKhai = WinSettings.ToKhaiInfo;
                            var sheet = winRalraNo.Sheets[0];
                            // Value.ToString() is used here instead of Text, so a cell whose Value
                            // is null throws and the catch logs it.
                            string currentCellText = sheet.Cells[e.Row, e.Column].Value.ToString();

                            HTKKCMCSheetInfo sheetInfo = toKhai.SheetInfos[0];
                            HTKKCMCTableInfo tableInfo = sheetInfo.Tables[0];
                            //Phần lấy vị trí các dòng (diều chỉnh trường hợp cột và hàng không theo thứ tự)
                            int rowStart = tableInfo.Location.DataLocationTemplateRowStart;
                            // Rows run one-based from DataLocationTemplateRowStart over
                            // RowsValues.Count rows. For example, rowStart 10 with 4 rows gives
                            // rowEnd 13, and the loop reads spread rows 9 to 12.
                            int rowEnd = (rowStart + tableInfo.RowsValues.Count - 1);
                            string currentText = string.Empty;

                            for (int i = rowStart; i <= rowEnd; i++)
                            {
                                currentText = sheet.Cells[(i - 1), e.Column].Text;
                                // The edited row is skipped by comparing i - 1 with e.Row. On the
                                // first duplicate, message "0445" is shown modally and the loop
                                // stops.
                                if (currentText.Equals(currentCellText) && (i - 1) != e.Row)
                                {
                                    frmMessage FrmMessage = new frmMessage("0445", "3", "1", "Thông báo");
                                    FrmMessage.ShowDialog();
                                    // Clearing covers the picked text, its code column and the
                                    // fixed column "AA" of the same row. Clearing the picked text
                                    // does not update selectValueOld, which still holds the
                                    // rejected text.
                                    sheet.Cells[e.Row, e.Column].Text = "";
                                    sheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(cell.indexColumnSelectedValue) - 1].Text = "";
                                    sheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex("AA") - 1].Text = "";
                                    break;
                                }
                            }
                        }

                        // Type 58 runs the same duplicate check as type 43 and clears the same
                        // three cells.
                        if (cell.Controltype == "58")
                        {
                            ShortToKhaiInfo toKhai = WinSettings.ToKhaiInfo;
                            var sheet = winRalraNo.Sheets[0];
                            string currentCellText = sheet.Cells[e.Row, e.Column].Value.ToString();

                            HTKKCMCSheetInfo sheetInfo = toKhai.SheetInfos[0];
                            HTKKCMCTableInfo tableInfo = sheetInfo.Tables[0];
                            //Phần lấy vị trí các dòng (diều chỉnh trường hợp cột và hàng không theo thứ tự)
                            int rowStart = tableInfo.Location.DataLocationTemplateRowStart;
                            int rowEnd = (rowStart + tableInfo.RowsValues.Count - 1);
                            string currentText = string.Empty;

                            for (int i = rowStart; i <= rowEnd; i++)
                            {
                                currentText = sheet.Cells[(i - 1), e.Column].Text;
                                if (currentText.Equals(currentCellText) && (i - 1) != e.Row)
                                {
                                    frmMessage FrmMessage = new frmMessage("0445", "3", "1", "Thông báo");
                                    FrmMessage.ShowDialog();
                                    sheet.Cells[e.Row, e.Column].Text = "";
                                    sheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(cell.indexColumnSelectedValue) - 1].Text = "";
                                    sheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex("AA") - 1].Text = "";
                                    break;
                                }
                            }
                        }

                        // Types 59 and 60 differ only in catalogue name, "GetDMMucLePhiMonBaiCT22"
                        // or "GetDMMucLePhiMonBaiCT23".
                        if (cell.Controltype == "59")
                        {
                            if (!string.IsNullOrEmpty(cell.indexColumnSelectedValue))
                            {
                                string tenColDamChi = winRalraNo.ActiveSheet.Cells[e.Row, e.Column].Text;
                                if (WinSpreadProcess.GetDanhMuc("GetDMMucLePhiMonBaiCT22").ContainsValue(tenColDamChi))
                                {
                                    string maColDamChi = "";
                                    foreach (KeyValuePair<string, string> keyValuePair in WinSpreadProcess.GetDanhMuc("GetDMMucLePhiMonBaiCT22"))
                                    {
                                        if (keyValuePair.Value.Equals(tenColDamChi))
                                        {
                                            maColDamChi = keyValuePair.Key;
                                            break;
                                        }
                                    }
                                    winRalraNo.ActiveSheet.Cells[e.Row, (HTKKFile.ColumnLettersToIndex(cell.indexColumnSelectedValue) - 1)].Text = maColDamChi;
                                }
                            }
                        }
                        if (cell.Controltype == "60")
                        {
                            if (!string.IsNullOrEmpty(cell.indexColumnSelectedValue))
                            {
                                string tenColDamChi = winRalraNo.ActiveSheet.Cells[e.Row, e.Column].Text;
                                if (WinSpreadProcess.GetDanhMuc("GetDMMucLePhiMonBaiCT23").ContainsValue(tenColDamChi))
                                {
                                    string maColDamChi = "";
                                    foreach (KeyValuePair<string, string> keyValuePair in WinSpreadProcess.GetDanhMuc("GetDMMucLePhiMonBaiCT23"))
                                    {
                                        if (keyValuePair.Value.Equals(tenColDamChi))
                                        {
                                            maColDamChi = keyValuePair.Key;
                                            break;
                                        }
                                    }
                                    winRalraNo.ActiveSheet.Cells[e.Row, (HTKKFile.ColumnLettersToIndex(cell.indexColumnSelectedValue) - 1)].Text = maColDamChi;
                                }
                            }
                        }

                        // Type 42 checks for duplicates in the table whose id is "01_TTDB_II",
                        // located with Find. If no table has that id, tableInfo is null and the
                        // next access throws.
                        if (cell.Controltype == "42")
                        {
                            ShortToKhaiInfo toKhai = WinSettings.ToKhaiInfo;
                            var sheet = winRalraNo.Sheets[0];
                            string currentCellText = sheet.Cells[e.Row, e.Column].Value.ToString();

                            // The array holds a single id, so the loop body runs once.
                            string[] lisTable = { "01_TTDB_II" };
                            foreach (string item in lisTable)
                            {
                                HTKKCMCSheetInfo sheetInfo = toKhai.SheetInfos[0];
                                HTKKCMCTableInfo tableInfo = sheetInfo.Tables.Find((t) => t.id == item);
                                //Phần lấy vị trí các dòng (diều chỉnh trường hợp cột và hàng không theo thứ tự)
                                int rowStart = tableInfo.Location.DataLocationTemplateRowStart;
                                int rowEnd = (rowStart + tableInfo.RowsValues.Count - 1);
                                string currentText = string.Empty;

                                for (int i = rowStart; i <= rowEnd; i++)
                                {
                                    currentText = sheet.Cells[(i - 1), e.Column].Text;
                                    // A duplicate counts only when e.Row itself lies between
                                    // rowStart and rowEnd as given. For example, rowStart 10 with
                                    // 5 rows scans spread rows 9 to 13 but acts only for e.Row 10
                                    // to 14. Unlike types 43 and 58, column "AA" is left alone and
                                    // the message is "0261".
                                    if (currentText.Equals(currentCellText) && (i - 1) != e.Row && e.Row >= rowStart && e.Row <= rowEnd)
                                    {
                                        frmMessage FrmMessage = new frmMessage("0261", "3", "1", "Thông báo");
                                        FrmMessage.ShowDialog();
                                        sheet.Cells[e.Row, e.Column].Text = "";
                                        sheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex(cell.indexColumnSelectedValue) - 1].Text = "";
                                        break;
                                    }
                                }
                            }
                        }

                        //Sự kiện thay đổi combobox tỉnh/TP khi chon ngoài lãnh thổ
                        if (WinSettings.MenuID == "B2" && e.Column == 21 && e.Row >= 42)
                        {
                            var sheet = winRalraNo.Sheets[0];
                            // The text in column "R" of the same row decides the mode. "1020"
                            // treats the pick as a country name mapped with GetDMQuocGia; any
                            // other value treats it as a province name looked up in dicTinhTP.
                            string currentCellText = sheet.Cells[e.Row, HTKKFile.ColumnLettersToIndex("R")-1].Text;
                            if (currentCellText == "1020")
                            {
                                //Columns Quốc Gia
                                string maQuocGia = "";
                                foreach (KeyValuePair<string, string> keyValuePair in WinSpreadProcess.GetDMQuocGia())
                                {
                                    if (keyValuePair.Value == winRalraNo.ActiveSheet.Cells[e.Row, e.Column].Text)
                                    {
                                        maQuocGia = keyValuePair.Key;
                                        break;
                                    }
                                }
                                // The country code goes to e.Row, while the province branch below
                                // writes to ActiveCell's row.
                                if (!string.IsNullOrEmpty(cell.indexColumnSelectedValue) && !string.IsNullOrEmpty(maQuocGia))
                                {
                                    winRalraNo.ActiveSheet.Cells[e.Row, (HTKKFile.ColumnLettersToIndex(cell.indexColumnSelectedValue) - 1)].Text = maQuocGia;
                                }
                            }
                            else
                            {
                                // Column link: tỉnh thành phố
                                maTinhTP = HTKKWinDictionaryDiaDanh.dicTinhTP[winRalraNo.ActiveSheet.Cells[e.Row, e.Column].Text];
                                // The dicTinhTP lookup just above throws for an unknown name;
                                // otherwise its code is kept in maTinhTP for later district picks.
                                if (cell.indexColumnSelectedValue != null)
                                {
                                    winRalraNo.ActiveSheet.Cells[winRalraNo.ActiveSheet.ActiveCell.Row.Index, HTKKFile.ColumnLettersToIndex(cell.indexColumnSelectedValue) - 1].Text = maTinhTP;
                                }
                            }
                        }


                        // Only table cells reach this step, and any earlier return or exception
                        // skips it.
                        Row currentRow = winRalraNo.ActiveSheet.Rows[e.Row];
                        float RowPreferredHeight = currentRow.GetPreferredHeight();
                        // The height is reset only when it is more than 5 away from the preferred
                        // height. With a preferred height of 40, heights from 35 to 45 are kept
                        // and 30 becomes 40.
                        if (currentRow.Height < RowPreferredHeight - 5 || currentRow.Height > RowPreferredHeight + 5)
                            currentRow.Height = RowPreferredHeight;
                    }

                }
                catch (Exception ex)
                {
                    // Every exception inside the try, such as a missing dictionary key, is logged
                    // under this method's name and swallowed. The remaining steps are skipped and
                    // nothing is shown to the user.
                    HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                }
            }
        }
    }
}
