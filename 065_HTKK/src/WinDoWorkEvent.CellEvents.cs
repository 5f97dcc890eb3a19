/*
 * Builds the list of document-number labels for the current form, and sends spreadsheet, button,
 * key and export events to handler methods that it finds by name on the object held in
 * WinSettings.InstanceClass. Each dispatcher makes a fixed handler name, most of them with a sheet
 * or export index appended, and gets the method through GetMethod. It fills an argument array by
 * matching each declared parameter name against shared WinSettings objects and event data, then
 * invokes the method on that instance. A missing handler takes a quiet early exit. Every
 * dispatcher logs failures through HTKKFile.Log and swallows them, while getMucLucNganSach logs
 * and rethrows. ButtonClick and SetActivePrintSheet read the last argument slot back after the
 * call, so their handlers return results through their final parameter.
 */
using FarPoint.Win.Spread;
using System;
using System.Collections.Generic;
using System.Xml;
using TAX.HTKK.Utilities.Core;
using System.Reflection;
using TAX.HTKK.Utilities.Entity;
using System.Windows.Forms;

namespace HTKK
{
    public partial class WinDoWorkEvent
    {
        /// <summary>
        /// Returns the label texts for the document-number choices of the current form, chosen by
        /// the menu ID and the sub-item value stored in WinSettings.TTPeriodInfo. Slot 0 is message
        /// 0127 in most branches, but menu 59 starts with 0231 and menu 47 has only the single
        /// entry 0448. The array length runs from one to seven, so callers must read its Length and
        /// not assume two. The result is null when no branch matches, including a known menu whose
        /// sub-item value fits none of its inner cases.
        /// </summary>
        public static string[] getMucLucNganSach()
        {
            try
            {
                // A null menu ID would throw on the first Equals call below, and the catch then
                // logs and rethrows it.
                string menuId = WinSettings.TTPeriodInfo.menuID;
                // This value picks among alternative labels for menus 01, 03, 11, 12, 98, 08, 92,
                // 40, 93, 44, 89 and 42, and it gates menus 05 and 79.
                string tieuMucHachToan = WinSettings.TTPeriodInfo.TieuMucHachToanVal;
                // Stays null unless a branch assigns it, and that null is the result for any
                // unrecognized menu.
                string[] arrSo = null;
                // The message file is loaded again on every call, from a relative path, and each
                // label below is looked up by its four-digit key.
                XMLMessage xmlallMessage = new XMLMessage("../Project/Message.xml");
                if (menuId.Equals("15") || menuId.Equals("16"))
                {
                    // Menus 15 and 16 share one two-entry set: 0127 followed by 0178.
                    arrSo = new string[2];
                    arrSo[0] = xmlallMessage.GetMessage("0127");//Số thu
                    arrSo[1] = xmlallMessage.GetMessage("0178");//Khoản
                }
                else if (menuId.Equals("37"))
                {
                    // Menu 37 pairs 0127 with 0128. Menus 35 and 36 further down use 0134 for
                    // their second slot.
                    arrSo = new string[2];
                    arrSo[0] = xmlallMessage.GetMessage("0127");//Số thu
                    arrSo[1] = xmlallMessage.GetMessage("0128");//Số chứng từ
                }
                else if (menuId.Equals("48") || menuId.Equals("49"))
                {
                    // Menus 48 and 49 share keys 0127 and 0190.
                    arrSo = new string[2];
                    arrSo[0] = xmlallMessage.GetMessage("0127");//Số thu
                    arrSo[1] = xmlallMessage.GetMessage("0190");//Số thu phí, lệ phí
                }
                else if (menuId.Equals("50") || menuId.Equals("51"))
                {
                    // Menus 50 and 51 get six labels, the largest set after menu 34.
                    arrSo = new string[6];
                    arrSo[0] = xmlallMessage.GetMessage("0127");//Số thu
                    arrSo[1] = xmlallMessage.GetMessage("0179");//Số thu lệ phí trước bạ ô tô và trì xe máy
                    arrSo[2] = xmlallMessage.GetMessage("0180");//Số biên lai thu thuế
                    arrSo[3] = xmlallMessage.GetMessage("0181");//Số biên lai thu phí, lệ phí
                    arrSo[4] = xmlallMessage.GetMessage("0182");//Số giấy nộp tiền
                    arrSo[5] = xmlallMessage.GetMessage("0287");//Số, ký hiệu, ngày chứng từ
                }
                else if (menuId.Equals("36") || menuId.Equals("35"))
                {
                    // Menus 35 and 36 share this pair of keys, 0127 and 0134.
                    arrSo = new string[2];
                    arrSo[0] = xmlallMessage.GetMessage("0127");//Số thu
                    arrSo[1] = xmlallMessage.GetMessage("0134");//Số chứng từ
                }
                else if (menuId.Equals("31"))
                {
                    // Menu 31 gets three labels, keys 0127, 0366 and 0367.
                    arrSo = new string[3];
                    arrSo[0] = xmlallMessage.GetMessage("0127"); //Số thu
                    arrSo[1] = xmlallMessage.GetMessage("0366"); //Số, ngày quyết định hải quan …./…(checkbox)
                    arrSo[2] = xmlallMessage.GetMessage("0367"); //Số, ngày biên lai thu thuế …./…(checkbox)
                }
                else if (menuId.Equals("70"))
                {
                    // Menu 70 also gets three labels, with its own keys 0191 and 0192 after 0127.
                    arrSo = new string[3];
                    arrSo[0] = xmlallMessage.GetMessage("0127");//Số thu
                    arrSo[1] = xmlallMessage.GetMessage("0191");//Số quyết định HQ ngày ……tháng…. năm …
                    arrSo[2] = xmlallMessage.GetMessage("0192");//Số biên lai thu thuế ngày …/…/…
                }
                else if (menuId.Equals("81"))
                {
                    // Menus 81 and 82 below each get one fixed pair that does not depend on the
                    // sub-item value.
                    arrSo = new string[2];
                    arrSo[0] = xmlallMessage.GetMessage("0127");//Số thu
                    arrSo[1] = xmlallMessage.GetMessage("0258");//Số phương tiện vận tải/tờ khai
                }
                else if (menuId.Equals("82"))
                {
                    arrSo = new string[2];
                    arrSo[0] = xmlallMessage.GetMessage("0127");//Số thu
                    arrSo[1] = xmlallMessage.GetMessage("0289");//Công văn ….(số) ngày…..tháng……năm……
                }
                else if (menuId.Equals("04"))
                {
                    // Menu 04 uses key 0193 for slot 1. Menu 94 near the end reuses that same key.
                    arrSo = new string[2];
                    arrSo[0] = xmlallMessage.GetMessage("0127");//Số thu
                    arrSo[1] = xmlallMessage.GetMessage("0193");//Số, ký hiệu, ngày, tháng, năm CTGS/Giấy nộp tiền/biên lai thu thuế
                }
                else if ((menuId.Equals("05") || menuId.Equals("79")) && !tieuMucHachToan.Equals("0"))
                {
                    // For menu 79 the value must also differ from "0000". If it equals "0000",
                    // neither inner branch assigns and the result is null. Menu 05 always takes
                    // the second branch once past the outer test. Example: menu 79 with value
                    // "1001" gets 0127 and 0194, but with "0000" it gets null.
                    if (!WinSettings.TTPeriodInfo.TieuMucHachToanVal.Equals("0000") && menuId.Equals("79"))
                    {
                        arrSo = new string[2];
                        arrSo[0] = xmlallMessage.GetMessage("0127");//Số thu
                        arrSo[1] = xmlallMessage.GetMessage("0194");//Số ký hiệu ngày thu thuế TNCN
                    }
                    else if (!menuId.Equals("79"))
                    {
                        arrSo = new string[2];
                        arrSo[0] = xmlallMessage.GetMessage("0127");//Số thu
                        arrSo[1] = xmlallMessage.GetMessage("0194");//Số ký hiệu ngày thu thuế TNCN
                    }
                }
                else if (menuId.Equals("11"))
                {
                    // Menus 11, 12 and 03 recognize only the values 1052, 1056 and 1057. Any other
                    // value leaves the result null.
                    if (tieuMucHachToan.Equals("1052"))
                    {
                        arrSo = new string[2];
                        arrSo[0] = xmlallMessage.GetMessage("0127");//Số thu
                        arrSo[1] = xmlallMessage.GetMessage("0195");//Số quyết định xuất ngũ
                    }
                    else if (tieuMucHachToan.Equals("1056"))
                    {
                        arrSo = new string[2];
                        arrSo[0] = xmlallMessage.GetMessage("0127");//Số thu
                        arrSo[1] = xmlallMessage.GetMessage("0196");//Số giấy báo nghỉ
                    }
                    else if (tieuMucHachToan.Equals("1057"))
                    {
                        arrSo = new string[2];
                        arrSo[0] = xmlallMessage.GetMessage("0127");//Số thu
                        arrSo[1] = xmlallMessage.GetMessage("0197");//Số quyết định phục viên chuyển ngành
                    }
                }
                else if (menuId.Equals("12"))
                {
                    // Same three values as menu 11, but they map to keys 0198, 0199 and 0200.
                    if (tieuMucHachToan.Equals("1052"))
                    {
                        arrSo = new string[2];
                        arrSo[0] = xmlallMessage.GetMessage("0127");//Số thu
                        arrSo[1] = xmlallMessage.GetMessage("0198");//Số quyết định xuất cảnh
                    }
                    else if (tieuMucHachToan.Equals("1056"))
                    {
                        arrSo = new string[2];
                        arrSo[0] = xmlallMessage.GetMessage("0127");//Số thu
                        arrSo[1] = xmlallMessage.GetMessage("0199");//Số thu
                    }
                    else if (tieuMucHachToan.Equals("1057"))
                    {
                        arrSo = new string[2];
                        arrSo[0] = xmlallMessage.GetMessage("0127");//Số thu
                        arrSo[1] = xmlallMessage.GetMessage("0200");//Số quyết phép xuất cảnh
                    }
                }
                else if (menuId.Equals("03"))
                {
                    // Menu 03 maps 1052, 1056 and 1057 to keys 0249, 0250 and 0251.
                    if (tieuMucHachToan.Equals("1052"))
                    {
                        arrSo = new string[2];
                        arrSo[0] = xmlallMessage.GetMessage("0127");//Số thu
                        arrSo[1] = xmlallMessage.GetMessage("0249");//Số giấy tờ xuất khẩu lao động
                    }
                    else if (tieuMucHachToan.Equals("1056"))
                    {
                        arrSo = new string[2];
                        arrSo[0] = xmlallMessage.GetMessage("0127");//Số thu
                        arrSo[1] = xmlallMessage.GetMessage("0250");//Số giấy tờ giảm thời hạn
                    }
                    else if (tieuMucHachToan.Equals("1057"))
                    {
                        arrSo = new string[2];
                        arrSo[0] = xmlallMessage.GetMessage("0127");//Số thu
                        arrSo[1] = xmlallMessage.GetMessage("0251");//Số quyết định phục viên chuyển ngành
                    }
                }
                else if (menuId.Equals("01"))
                {
                    // Menu 01 tests two groups of three codes and ends with an else, so it is the
                    // one sub-item menu that always gets a two-entry array. Example: value "08"
                    // yields 0202, "09" yields 0203, and "1001" falls through to 0201.
                    if (tieuMucHachToan.Equals("1704") || tieuMucHachToan.Equals("05") || tieuMucHachToan.Equals("08"))
                    {
                        arrSo = new string[2];
                        arrSo[0] = xmlallMessage.GetMessage("0127");//Số thu
                        arrSo[1] = xmlallMessage.GetMessage("0202");//Số quyết định XK, ngày, tháng , năm
                    }
                    else if (tieuMucHachToan.Equals("1705") || tieuMucHachToan.Equals("01") || tieuMucHachToan.Equals("09"))
                    {
                        arrSo = new string[2];
                        arrSo[0] = xmlallMessage.GetMessage("0127");//Số thu
                        arrSo[1] = xmlallMessage.GetMessage("0203");//Số quyết định NK, ngày, tháng, năm
                    }
                    else
                    {
                        arrSo = new string[2];
                        arrSo[0] = xmlallMessage.GetMessage("0127");//Số thu
                        arrSo[1] = xmlallMessage.GetMessage("0201");//Số quyết định XNK, ngày, tháng , năm
                    }
                }
                else if (menuId.Equals("73"))
                {
                    // Menus 73 and 56 each get a fixed pair, keys 0348 and 0355 after 0127.
                    arrSo = new string[2];
                    arrSo[0] = xmlallMessage.GetMessage("0127");//Số thu
                    arrSo[1] = xmlallMessage.GetMessage("0348");//Số chứng từ nộp tiền
                }
                else if (menuId.Equals("56"))
                {
                    arrSo = new string[2];
                    arrSo[0] = xmlallMessage.GetMessage("0127");//Số thu
                    arrSo[1] = xmlallMessage.GetMessage("0355");//Số, ngày chứng từ nộp tiền
                }
                else if (menuId.Equals("59"))
                {
                    // Menu 59 is the only five-entry set and the only one that does not start with
                    // 0127. Slots 1 and 4 both read message 0232.
                    arrSo = new string[5];
                    arrSo[0] = xmlallMessage.GetMessage("0231");//Số thu
                    arrSo[1] = xmlallMessage.GetMessage("0232");// Số, ngày chứng từ nộp tiền
                    arrSo[2] = xmlallMessage.GetMessage("0233");//Số ngày, tháng, năm lập hóa đơn
                    arrSo[3] = xmlallMessage.GetMessage("0234");// Số, ngày chứng từ nộp thuế
                    arrSo[4] = xmlallMessage.GetMessage("0232");// Số, ngày chứng từ nộp tiền
                }
                else if (menuId.Equals("98"))
                {
                    // Values "1", "2" and "3" map to 0300, 0302 and 0301, so the second key is not
                    // in value order. Any other value returns null. The same 1/2/3 pattern, each
                    // with its own keys, repeats for the next five menu groups.
                    if (tieuMucHachToan.Equals("1"))
                    {
                        arrSo = new string[2];
                        arrSo[0] = xmlallMessage.GetMessage("0127");//Số thu
                        arrSo[1] = xmlallMessage.GetMessage("0300");// Số quyết định XK, ngày, tháng, năm
                    }
                    else if (tieuMucHachToan.Equals("2"))
                    {
                        arrSo = new string[2];
                        arrSo[0] = xmlallMessage.GetMessage("0127");//Số thu
                        arrSo[1] = xmlallMessage.GetMessage("0302");// Số quyết định NK, ngày, tháng, năm
                    }
                    else if (tieuMucHachToan.Equals("3"))
                    {
                        arrSo = new string[2];
                        arrSo[0] = xmlallMessage.GetMessage("0127");//Số thu
                        arrSo[1] = xmlallMessage.GetMessage("0301");//Số quyết định XNK, ngày, tháng, năm
                    }
                }
                else if (menuId.Equals("08"))
                {
                    // Here "1" gives 0420, "2" gives 0422 and "3" gives 0421.
                    if (tieuMucHachToan.Equals("1"))
                    {
                        arrSo = new string[2];
                        arrSo[0] = xmlallMessage.GetMessage("0127");//Số thu
                        arrSo[1] = xmlallMessage.GetMessage("0420");// Số tờ khai, liên … 
                    }
                    else if (tieuMucHachToan.Equals("2"))
                    {
                        arrSo = new string[2];
                        arrSo[0] = xmlallMessage.GetMessage("0127");//Số thu
                        arrSo[1] = xmlallMessage.GetMessage("0422");// Phương tiện vận tải
                    }
                    else if (tieuMucHachToan.Equals("3"))
                    {
                        arrSo = new string[2];
                        arrSo[0] = xmlallMessage.GetMessage("0127");//Số thu
                        arrSo[1] = xmlallMessage.GetMessage("0421");//Số tờ khai, liên …, phương tiện vạn tải
                    }
                }
                else if (menuId.Equals("92") || menuId.Equals("40"))
                {
                    // Menus 92 and 40 share the keys 0303, 0305 and 0304 for values 1, 2 and 3.
                    if (tieuMucHachToan.Equals("1"))
                    {
                        arrSo = new string[2];
                        arrSo[0] = xmlallMessage.GetMessage("0127");//Số thu
                        arrSo[1] = xmlallMessage.GetMessage("0303");//Số tờ khai, liên … 
                    }
                    else if (tieuMucHachToan.Equals("2"))
                    {
                        arrSo = new string[2];
                        arrSo[0] = xmlallMessage.GetMessage("0127");//Số thu
                        arrSo[1] = xmlallMessage.GetMessage("0305");//Phương tiện vận tải
                    }
                    else if (tieuMucHachToan.Equals("3"))
                    {
                        arrSo = new string[2];
                        arrSo[0] = xmlallMessage.GetMessage("0127");//Số thu
                        arrSo[1] = xmlallMessage.GetMessage("0304");//Số tờ khai, liên …, phương tiện vạn tải
                    }
                }
                else if (menuId.Equals("93"))
                {
                    // Menu 93 uses 0326, 0328 and 0327 for values 1, 2 and 3.
                    if (tieuMucHachToan.Equals("1"))
                    {
                        arrSo = new string[2];
                        arrSo[0] = xmlallMessage.GetMessage("0127");//Số thu
                        arrSo[1] = xmlallMessage.GetMessage("0326");//Số tờ khai, liên …
                    }
                    else if (tieuMucHachToan.Equals("2"))
                    {
                        arrSo = new string[2];
                        arrSo[0] = xmlallMessage.GetMessage("0127");//Số thu
                        arrSo[1] = xmlallMessage.GetMessage("0328");//Phương tiện vận tải
                    }
                    else if (tieuMucHachToan.Equals("3"))
                    {
                        arrSo = new string[2];
                        arrSo[0] = xmlallMessage.GetMessage("0127");//Số thu
                        arrSo[1] = xmlallMessage.GetMessage("0327");//Số tờ khai, liên …, phương tiện vạn tải
                    }
                }
                else if (menuId.Equals("44"))
                {
                    // Menu 44 uses 0417, 0419 and 0418 for values 1, 2 and 3.
                    if (tieuMucHachToan.Equals("1"))
                    {
                        arrSo = new string[2];
                        arrSo[0] = xmlallMessage.GetMessage("0127");//Số thu
                        arrSo[1] = xmlallMessage.GetMessage("0417");//Số tờ khai, liên …
                    }
                    else if (tieuMucHachToan.Equals("2"))
                    {
                        arrSo = new string[2];
                        arrSo[0] = xmlallMessage.GetMessage("0127");//Số thu
                        arrSo[1] = xmlallMessage.GetMessage("0419");//Phương tiện vận tải
                    }
                    else if (tieuMucHachToan.Equals("3"))
                    {
                        arrSo = new string[2];
                        arrSo[0] = xmlallMessage.GetMessage("0127");//Số thu
                        arrSo[1] = xmlallMessage.GetMessage("0418");//Số tờ khai, liên …, phương tiện vạn tải
                    }
                }
                else if (menuId.Equals("89") || menuId.Equals("42"))
                {
                    // Menus 89 and 42 share 0329, 0331 and 0330 for values 1, 2 and 3.
                    if (tieuMucHachToan.Equals("1"))
                    {
                        arrSo = new string[2];
                        arrSo[0] = xmlallMessage.GetMessage("0127");//Số thu
                        arrSo[1] = xmlallMessage.GetMessage("0329");//Số tờ khai, liên … 
                    }
                    else if (tieuMucHachToan.Equals("2"))
                    {
                        arrSo = new string[2];
                        arrSo[0] = xmlallMessage.GetMessage("0127");//Số thu
                        arrSo[1] = xmlallMessage.GetMessage("0331");//Phương tiện vận tải
                    }
                    else if (tieuMucHachToan.Equals("3"))
                    {
                        arrSo = new string[2];
                        arrSo[0] = xmlallMessage.GetMessage("0127");//Số thu
                        arrSo[1] = xmlallMessage.GetMessage("0330");//Số tờ khai, liên …, phương tiện vạn tải
                    }
                }
                else if (menuId.Equals("99"))
                {
                    // Menus 99 and 32 each get a fixed pair, keys 0306 and 0359 after 0127.
                    arrSo = new string[2];
                    arrSo[0] = xmlallMessage.GetMessage("0127");//Số thu
                    arrSo[1] = xmlallMessage.GetMessage("0306");//Số hoá đơn bán hàng, GTGT
                }
                else if (menuId.Equals("32"))
                {
                    arrSo = new string[2];
                    arrSo[0] = xmlallMessage.GetMessage("0127");//Số thu
                    arrSo[1] = xmlallMessage.GetMessage("0359");//Số tờ khai hàng hoá XNK
                }
                else if (menuId.Equals("34"))
                {
                    // Menu 34 has the largest set, seven labels. Slot 2 uses key 0496 and slot 6
                    // uses key 0495, outside the 0360 to 0363 run used by the other slots.
                    arrSo = new string[7];
                    arrSo[0] = xmlallMessage.GetMessage("0127");//Số thu
                    arrSo[1] = xmlallMessage.GetMessage("0360");//Số thông báo
                    arrSo[2] = xmlallMessage.GetMessage("0496");//Số thông báo HQ ngày,tháng,năm
                    arrSo[3] = xmlallMessage.GetMessage("0361");//Số,ngày biên lai thu thuế
                    arrSo[4] = xmlallMessage.GetMessage("0362");//Số,ngày biên lai phạt
                    arrSo[5] = xmlallMessage.GetMessage("0363");//Số,ngày CTGS thuế
                    arrSo[6] = xmlallMessage.GetMessage("0495");//Số, ngày CTGS phạt
                }
                else if (menuId.Equals("96"))
                {
                    arrSo = new string[2];
                    arrSo[0] = xmlallMessage.GetMessage("0127");//Số thu
                    arrSo[1] = xmlallMessage.GetMessage("0308");//Số của báo
                }
                else if (menuId.Equals("25"))
                {
                    // Menus 25, 26 and 80 each get three labels, with 0127 first and two
                    // menu-specific keys after it.
                    arrSo = new string[3];
                    arrSo[0] = xmlallMessage.GetMessage("0127");//Số thu
                    arrSo[1] = xmlallMessage.GetMessage("0322");//Số,ngày CTGS, giấy nộp tiền, BL thu thuế (gốc)
                    arrSo[2] = xmlallMessage.GetMessage("0323");  //Số,ngày CTGS, giấy nộp tiền, BL thu thuế (phạt)
                } 
                else if (menuId.Equals("26"))
                {
                    arrSo = new string[3];
                    arrSo[0] = xmlallMessage.GetMessage("0127");//Số thu
                    arrSo[1] = xmlallMessage.GetMessage("0320");//Số quyết định 
                    arrSo[2] = xmlallMessage.GetMessage("0321");  //Số giấy nộp tiền /BL thu thuế
                } 
                else if (menuId.Equals("80"))
                {
                    arrSo = new string[3];
                    arrSo[0] = xmlallMessage.GetMessage("0127");//Số thu
                    arrSo[1] = xmlallMessage.GetMessage("0333");//Số quyết định thu phí …. Ngày…. tháng…. Năm…
                    arrSo[2] = xmlallMessage.GetMessage("0334"); //Số thu phí …. Ngày…. tháng…. Năm…
                } 
                else if (menuId.Equals("29"))
                {
                    // Menus 29 and 21 each get a fixed pair, keys 0374 and 0444 after 0127.
                    arrSo = new string[2];
                    arrSo[0] = xmlallMessage.GetMessage("0127");//Số thu
                    arrSo[1] = xmlallMessage.GetMessage("0374");//Số tờ khai, ngày nhập khẩu, ngày HQ kiểm tra
                }               
                else if (menuId.Equals("21"))
                {
                    arrSo = new string[2];
                    arrSo[0] = xmlallMessage.GetMessage("0127");//Số thu
                    arrSo[1] = xmlallMessage.GetMessage("0444"); //Số, ngày biên lai thu thuế
                }         
                else if (menuId.Equals("47"))
                {
                    // Menu 47 returns a one-element array without the 0127 label, so callers must
                    // not assume that index 1 exists.
                    arrSo = new string[1];
                    arrSo[0] = xmlallMessage.GetMessage("0448");//Số quyết định
                }
                else if (menuId.Equals("94"))
                {
                    arrSo = new string[2];
                    arrSo[0] = xmlallMessage.GetMessage("0127");//Số thu
                    arrSo[1] = xmlallMessage.GetMessage("0193");//Số, ký hiệu, ngày, tháng, năm CTGS/Giấy nộp tiền/biên lai thu thuế
                } 
                else if (menuId.Equals("97"))
                {
                    // Menu 97 gets 0127 and 0455. No branch exists after this one, so every other
                    // menu ID falls through to a null result.
                    arrSo = new string[2];
                    arrSo[0] = xmlallMessage.GetMessage("0127");//Số thu
                    arrSo[1] = xmlallMessage.GetMessage("0455");//Số chứng từ thu tiền
                }

                // Reaching this point without any branch match returns null, not an empty array.
                return arrSo;
            }
            catch (Exception exc)
            {
                // Logs the failure under this method's name and rethrows it, so unlike the
                // dispatchers below, callers see the failure.
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, exc);
                throw exc;
            }
        }

        /// <summary>
        /// Calls the export handler named "ExportXML_" plus the index on WinSettings.InstanceClass,
        /// passing the XML node to write into. Arguments are bound by parameter name: ToKhaiInfo,
        /// TTinChung, PeriodInfo, xmlNode and header. Any other parameter receives null. Example:
        /// index 2 looks for ExportXML_2, and a handler declared as (XmlNode xmlNode, object
        /// header) receives the node and WinSettings.HTKKHeaderInfo. A missing handler does
        /// nothing. Any failure, including one thrown inside the handler, is logged and swallowed,
        /// so the caller carries on without that part of the export.
        /// </summary>
        public static void ExportXML(XmlNode xmlNode, int index)
        {
            try
            {
                // GetMethod returns null both when no such public method exists and when its own
                // lookup fails, and both cases end here without a log entry from this method.
                MethodInfo method = GetMethod("ExportXML" + "_" + index);
                if (method == null)
                    return;
                ParameterInfo[] paramInfos = method.GetParameters();
                // There is one slot per declared parameter, in declaration order, so a handler may
                // take any subset of the known names in any order.
                object[] pArrs = new object[paramInfos.Length];
                for (int i = 0; i < paramInfos.Length; i++)
                {
                    // Matching is exact and case-sensitive. A misspelt parameter name is left null
                    // instead of raising an error, and Invoke passes a zero value for a null slot
                    // of value type.
                    switch (paramInfos[i].Name)
                    {
                        case "ToKhaiInfo":
                            pArrs[i] = WinSettings.ToKhaiInfo;
                            break;
                        case "TTinChung":
                            pArrs[i] = WinSettings.TTinChung;
                            break;
                        case "PeriodInfo":
                            pArrs[i] = WinSettings.TTPeriodInfo;
                            break;
                        case "xmlNode":
                            pArrs[i] = xmlNode;
                            break;
                        // The key here is "header", but the cell, key and bind dispatchers below
                        // use "HeaderInfo". A handler must use the spelling of the dispatcher that
                        // calls it.
                        case "header":
                            pArrs[i] = WinSettings.HTKKHeaderInfo;
                            break;
                    }
                }
                // The handler runs on the shared instance, so changes it makes to that object's
                // fields remain for later handlers on the same instance. An exception thrown
                // inside the handler arrives wrapped by Invoke and is caught below.
                method.Invoke(WinSettings.InstanceClass, pArrs);
            }
            catch (Exception exc)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, exc);
            }

        }
        /// <summary>
        /// Uses the same dispatch as ExportXML for the "ExportHeaderXML_" handler family, but binds
        /// only ToKhaiInfo, TTinChung, PeriodInfo and xmlNode. A header parameter would receive
        /// null here.
        /// </summary>
        public static void ExportHeaderXML(XmlNode xmlNode, int index)
        {
            try
            {
                MethodInfo method = GetMethod("ExportHeaderXML" + "_" + index);
                if (method == null)
                    return;
                ParameterInfo[] paramInfos = method.GetParameters();
                object[] pArrs = new object[paramInfos.Length];
                for (int i = 0; i < paramInfos.Length; i++)
                {
                    switch (paramInfos[i].Name)
                    {
                        case "ToKhaiInfo":
                            pArrs[i] = WinSettings.ToKhaiInfo;
                            break;
                        case "TTinChung":
                            pArrs[i] = WinSettings.TTinChung;
                            break;
                        case "PeriodInfo":
                            pArrs[i] = WinSettings.TTPeriodInfo;
                            break;
                        case "xmlNode":
                            pArrs[i] = xmlNode;
                            break;
                    }
                }
                // No value is read back, so header handlers pass on results only by writing into
                // the node or into the shared objects.
                method.Invoke(WinSettings.InstanceClass, pArrs);
            }
            catch (Exception exc)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, exc);
            }
        }

        /// <summary>
        /// Runs the button handler for the active sheet, named "ButtonClick_" plus
        /// winRalraNo.ActiveSheetIndex. The clicked idxRow and idxCol are forwarded but do not pick
        /// the handler. After the call, two menus read the handler's result from its last parameter
        /// slot: menu 95 expects a list of rows to insert, and menu 01 expects a flag that clears
        /// sheets 1 and 3. For these menus the result parameter must be declared last and be out or
        /// ref, so that Invoke copies its value back into the array.
        /// </summary>
        public static void ButtonClick(RalraNo winRalraNo, int idxRow, int idxCol)
        {
            try
            {
                string METHOD_NAME = "ButtonClick" + "_";
                // The handler is chosen by the sheet the control currently shows, not by a sheet
                // argument, unlike the cell dispatchers below.
                int idxSheet = winRalraNo.ActiveSheetIndex;
                MethodInfo method = GetMethod(METHOD_NAME+idxSheet.ToString());
                // Only this no-handler path calls ResumeLayout. When a handler runs, no layout
                // call is made here.
                if (method == null)                    
                    { winRalraNo.ResumeLayout(); return; }
                ParameterInfo[] paramInfos = method.GetParameters();
                object[] pArrs = new object[paramInfos.Length];
                for (int i = 0; i < paramInfos.Length; i++)
                {
                    switch (paramInfos[i].Name)
                    {
                        case "winRalraNo":
                            pArrs[i] = winRalraNo;
                            break;
                        case "ToKhaiInfo":
                            pArrs[i] = WinSettings.ToKhaiInfo;
                            break;
                        case "TTinChung":
                            pArrs[i] = WinSettings.TTinChung;
                            break;
                        case "PeriodInfo":
                            pArrs[i] = WinSettings.TTPeriodInfo;
                            break;
                        // DicSheet and HeaderInfo are bound here as in AutoBindData, so button
                        // handlers can reach other sheets and the header data.
                        case "DicSheet":
                            pArrs[i] = WinSettings.DicSheet;
                            break;
                        case "HeaderInfo":
                            pArrs[i] = WinSettings.HTKKHeaderInfo;
                            break;
                        case "idxRow":
                            pArrs[i] = idxRow;
                            break;
                        case "idxCol":
                            pArrs[i] = idxCol;
                            break;
                        // A parameter named Obj starts as null, so a handler can use it as the
                        // out-style result slot that is read back below.
                        case "Obj":
                            pArrs[i] = null;
                            break;
                    }
                }
                method.Invoke(WinSettings.InstanceClass, pArrs);

                // The menu test uses WinSettings.MenuID, not the TTPeriodInfo.menuID read by
                // getMucLucNganSach.
                if (WinSettings.MenuID == "95")
                {
                    // The last slot is cast directly. A handler whose last parameter holds another
                    // type causes an invalid cast, and one with no parameters causes an index
                    // error; the catch logs both.
                    List<HTKKCMCRowValue> lstHTKKRows = (List<HTKKCMCRowValue>)pArrs[paramInfos.Length - 1];
                    if (lstHTKKRows != null && lstHTKKRows.Count > 0)
                    {
                        // New rows go into sheet 0 using the layout in SheetInfos[0]. Each table
                        // of that sheet info is then reindexed on the active sheet, one call per
                        // table.
                        WinSpreadProcess.InserRowTKDkNPT(winRalraNo.Sheets[0], WinSettings.ToKhaiInfo.SheetInfos[0], lstHTKKRows);
                        for (int i = 0; i < WinSettings.ToKhaiInfo.SheetInfos[0].Tables.Count; i++)
                            WinSpreadProcess.fpSpReindexingTableTemplate(winRalraNo.ActiveSheet, WinSettings.ToKhaiInfo.SheetInfos[0].Tables[i]);
                    }
                }
                else if (WinSettings.MenuID =="01")
                {
                    // Menu 01 reads the last slot as a boolean. When it is true, sheets 1 and 3
                    // are cleared if they are visible, which requires the control to hold at least
                    // four sheets.
                    bool isClear = ConvertHelpers.ConvertToBool(pArrs[paramInfos.Length - 1]);
                    if (isClear)
                    {
                        if (winRalraNo.Sheets[1].Visible) WinSpreadProcess.ClearData(winRalraNo, 1, false);
                        if (winRalraNo.Sheets[3].Visible) WinSpreadProcess.ClearData(winRalraNo, 3, false);
                    }
                }
            }
            catch (Exception exc)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, exc);
            }

        }

        /// <summary>
        /// Sends a committed cell change to the handler named "CellChange_" plus sheetIndex. Row
        /// and column arrive as long values, so the handler's iRow and iCol parameters must accept
        /// a long. Otherwise Invoke rejects the arguments, and the failure is only logged.
        /// </summary>
        public static void CellChange(RalraNo winRalraNo, int sheetIndex, long iRow, long iCol)
        {
            try
            {
                // Example: a change on sheet 1 looks for CellChange_1. Handlers for other sheets
                // are never considered.
                MethodInfo method = GetMethod("CellChange"+"_"+sheetIndex.ToString());
                if (method == null)
                    return;
                ParameterInfo[] paramInfos = method.GetParameters();
                object[] pArrs = new object[paramInfos.Length];
                for (int i = 0; i < paramInfos.Length; i++)
                {
                    switch (paramInfos[i].Name)
                    {
                        case "winRalraNo":
                            pArrs[i] = winRalraNo;
                            break;
                        case "ToKhaiInfo":
                            pArrs[i] = WinSettings.ToKhaiInfo;
                            break;
                        case "TTinChung":
                            pArrs[i] = WinSettings.TTinChung;
                            break;
                        case "PeriodInfo":
                            pArrs[i] = WinSettings.TTPeriodInfo;
                            break;
                        case "iRow":
                            pArrs[i] = iRow;
                            break;
                        case "iCol":
                            pArrs[i] = iCol;
                            break;
                    }
                }
                // Nothing is read back; a handler acts only through the control and the shared
                // objects it receives.
                method.Invoke(WinSettings.InstanceClass, pArrs);
            }
            catch (Exception exc)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, exc);
            }
        }
        /// <summary>
        /// Runs the CellChange handler only while menu "33" is active, and otherwise returns at
        /// once. It adds no arguments of its own, so the CellChange_ handler for that sheet cannot
        /// tell that it was reached this way.
        /// </summary>
        public static void CellChangeBeforClickTab(RalraNo winRalraNo, int sheetIndex, long iRow, long iCol)
        {
            try
            {
                if (WinSettings.MenuID != "33")
                    return;
                // CellChange already catches its own errors, so the catch here only sees a failure
                // in the menu check.
                WinDoWorkEvent.CellChange(winRalraNo, sheetIndex, iRow, iCol);
            }
            catch (Exception exc)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, exc);
            }
        }
        /// <summary>
        /// Sends an in-progress edit to the handler named "CellEditchange_" plus sheetIndex, with
        /// the same argument names as CellChange. The name keeps the lower-case c, and because the
        /// lookup is case-sensitive, a handler named CellEditChange_1 would never be found.
        /// </summary>
        public static void CellEditchange(RalraNo winRalraNo, int sheetIndex, long iRow, long iCol)
        {
            try
            {
                MethodInfo method = GetMethod("CellEditchange" + "_" + sheetIndex.ToString());
                if (method == null)
                    return;
                ParameterInfo[] paramInfos = method.GetParameters();
                object[] pArrs = new object[paramInfos.Length];
                for (int i = 0; i < paramInfos.Length; i++)
                {
                    switch (paramInfos[i].Name)
                    {
                        case "winRalraNo":
                            pArrs[i] = winRalraNo;
                            break;
                        case "ToKhaiInfo":
                            pArrs[i] = WinSettings.ToKhaiInfo;
                            break;
                        case "TTinChung":
                            pArrs[i] = WinSettings.TTinChung;
                            break;
                        case "PeriodInfo":
                            pArrs[i] = WinSettings.TTPeriodInfo;
                            break;
                        case "iRow":
                            pArrs[i] = iRow;
                            break;
                        case "iCol":
                            pArrs[i] = iCol;
                            break;
                    }
                }
                method.Invoke(WinSettings.InstanceClass, pArrs);
            }
            catch (Exception exc)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, exc);
            }

        }

        /// <summary>
        /// The click version of CellChange: it calls the handler named "CellClick_" plus
        /// sheetIndex, binds the same six names, and reads nothing back.
        /// </summary>
        public static void CellClick(RalraNo winRalraNo, int sheetIndex, long iRow, long iCol)
        {
            try
            {
                MethodInfo method = GetMethod("CellClick" + "_" + sheetIndex.ToString());
                if (method == null)
                    return;
                ParameterInfo[] paramInfos = method.GetParameters();
                object[] pArrs = new object[paramInfos.Length];
                for (int i = 0; i < paramInfos.Length; i++)
                {
                    switch (paramInfos[i].Name)
                    {
                        case "winRalraNo":
                            pArrs[i] = winRalraNo;
                            break;
                        case "ToKhaiInfo":
                            pArrs[i] = WinSettings.ToKhaiInfo;
                            break;
                        case "TTinChung":
                            pArrs[i] = WinSettings.TTinChung;
                            break;
                        case "PeriodInfo":
                            pArrs[i] = WinSettings.TTPeriodInfo;
                            break;
                        case "iRow":
                            pArrs[i] = iRow;
                            break;
                        case "iCol":
                            pArrs[i] = iCol;
                            break;
                    }
                }
                method.Invoke(WinSettings.InstanceClass, pArrs);
            }
            catch (Exception exc)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, exc);
            }
        }

        /// <summary>
        /// Calls the handler named "LeaveCell_" plus sheetIndex when the cursor leaves a cell. It
        /// adds iNewRow and iNewCol for the destination beside the iRow and iCol of the cell being
        /// left. As with the other cell handlers, all four parameters must accept long values.
        /// </summary>
        public static void LeaveCell(RalraNo winRalraNo, int sheetIndex, long iRow, long iCol, long iNewRow, long iNewCol)
        {
            try
            {
                MethodInfo method = GetMethod("LeaveCell" + "_" + sheetIndex.ToString());
                if (method == null)
                    return;
                ParameterInfo[] paramInfos = method.GetParameters();
                object[] pArrs = new object[paramInfos.Length];
                for (int i = 0; i < paramInfos.Length; i++)
                {
                    switch (paramInfos[i].Name)
                    {
                        case "winRalraNo":
                            pArrs[i] = winRalraNo;
                            break;
                        case "ToKhaiInfo":
                            pArrs[i] = WinSettings.ToKhaiInfo;
                            break;
                        case "TTinChung":
                            pArrs[i] = WinSettings.TTinChung;
                            break;
                        case "PeriodInfo":
                            pArrs[i] = WinSettings.TTPeriodInfo;
                            break;
                        case "iRow":
                            pArrs[i] = iRow;
                            break;
                        case "iCol":
                            pArrs[i] = iCol;
                            break;
                        // The destination coordinates are bound only under these exact names, so a
                        // handler that declares them otherwise receives null for them.
                        case "iNewRow":
                            pArrs[i] = iNewRow;
                            break;
                        case "iNewCol":
                            pArrs[i] = iNewCol;
                            break;
                    }
                }
                method.Invoke(WinSettings.InstanceClass, pArrs);
            }
            catch (Exception exc)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, exc);
            }
        }

        /// <summary>
        /// Calls the sheet's "SetActivePrintSheet_" handler and returns the flag the handler leaves
        /// in its last argument slot. With no handler the result is true, and on any failure it is
        /// false. The handler's final parameter must therefore be the out or ref result. A
        /// parameter named output starts as null for this purpose.
        /// </summary>
        public static bool SetActivePrintSheet(RalraNo winRalraNo, int sheetIndex)
        {
            try
            {
                MethodInfo method = GetMethod("SetActivePrintSheet" + "_" + sheetIndex.ToString());
                // A missing handler means true, so sheets without a handler keep the default
                // behaviour.
                if (method == null)
                    return true;
                ParameterInfo[] paramInfos = method.GetParameters();
                object[] pArrs = new object[paramInfos.Length];
                for (int i = 0; i < paramInfos.Length; i++)
                {
                    switch (paramInfos[i].Name)
                    {
                        case "winRalraNo":
                            pArrs[i] = winRalraNo;
                            break;
                        case "ToKhaiInfo":
                            pArrs[i] = WinSettings.ToKhaiInfo;
                            break;
                        case "TTinChung":
                            pArrs[i] = WinSettings.TTinChung;
                            break;
                        case "PeriodInfo":
                            pArrs[i] = WinSettings.TTPeriodInfo;
                            break;
                        case "output":
                            pArrs[i] = null;
                            break;
                    }
                }
                method.Invoke(WinSettings.InstanceClass, pArrs);
                // Example: a handler declared as (RalraNo winRalraNo, out bool output) that sets
                // output to false makes this method return false. A handler with no parameters
                // makes the index -1, and the access throws, so the catch returns false.
                return ConvertHelpers.ConvertToBool(pArrs[pArrs.Length - 1]);
            }
            catch (Exception exc)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, exc);
                return false;
            }
        }

        /// <summary>
        /// Forwards a key press to a single handler named KeyPress with no sheet suffix. The sheet,
        /// row and column come as the idxSheet, idxRow and idxCol arguments instead. The
        /// KeyPressEventArgs object itself is passed, so changes the handler makes to it are
        /// visible to the caller after this method returns.
        /// </summary>
        public static void KeyPress(RalraNo winRalraNo, int idxSheet, int idxRow, int idxCol, System.Windows.Forms.KeyPressEventArgs e)
        {
            try
            {
                // One handler serves every sheet, so it must branch on idxSheet itself.
                MethodInfo method = GetMethod("KeyPress");
                if (method == null)
                    return;
                ParameterInfo[] paramInfos = method.GetParameters();
                object[] pArrs = new object[paramInfos.Length];
                for (int i = 0; i < paramInfos.Length; i++)
                {
                    switch (paramInfos[i].Name)
                    {
                        case "winRalraNo":
                            pArrs[i] = winRalraNo;
                            break;
                        case "ToKhaiInfo":
                            pArrs[i] = WinSettings.ToKhaiInfo;
                            break;
                        case "TTinChung":
                            pArrs[i] = WinSettings.TTinChung;
                            break;
                        case "PeriodInfo":
                            pArrs[i] = WinSettings.TTPeriodInfo;
                            break;
                        case "HeaderInfo":
                            pArrs[i] = WinSettings.HTKKHeaderInfo;
                            break;
                        case "idxSheet":
                            pArrs[i] = idxSheet;
                            break;
                        case "idxRow":
                            pArrs[i] = idxRow;
                            break;
                        case "idxCol":
                            pArrs[i] = idxCol;
                            break;
                        case "e":
                            pArrs[i] = e;
                            break;
                    }
                }
                method.Invoke(WinSettings.InstanceClass, pArrs);
            }
            catch (Exception exc)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, exc);
            }
        }

        /// <summary>
        /// Runs the "AutoBindData_" handler for one sheet. Besides the shared objects and DicSheet,
        /// it can bind sView, the sheet object at sheetIndex, which is looked up only when the
        /// handler declares a parameter of that name.
        /// </summary>
        public static void AutoBindData(RalraNo winRalraNo, int sheetIndex)
        {
            try
            {
                MethodInfo method = GetMethod("AutoBindData"+"_"+sheetIndex.ToString());
                if (method == null)
                    return;
                ParameterInfo[] paramInfos = method.GetParameters();
                object[] pArrs = new object[paramInfos.Length];
                for (int i = 0; i < paramInfos.Length; i++)
                {
                    switch (paramInfos[i].Name)
                    {
                        case "winRalraNo":
                            pArrs[i] = winRalraNo;
                            break;
                        case "ToKhaiInfo":
                            pArrs[i] = WinSettings.ToKhaiInfo;
                            break;
                        case "TTinChung":
                            pArrs[i] = WinSettings.TTinChung;
                            break;
                        case "PeriodInfo":
                            pArrs[i] = WinSettings.TTPeriodInfo;
                            break;
                        case "HeaderInfo":
                            pArrs[i] = WinSettings.HTKKHeaderInfo;
                            break;
                        case "DicSheet":
                            pArrs[i] = WinSettings.DicSheet;
                            break;
                        case "sView":
                            // The sheet is fetched from the control at call time, so it matches
                            // the sheet whose index picked the handler.
                            pArrs[i] = winRalraNo.Sheets[sheetIndex];
                            break;
                    }
                }
                method.Invoke(WinSettings.InstanceClass, pArrs);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Runs a single handler named PreBindData for the whole control, with no sheet index and
        /// no cell arguments. Only winRalraNo and the shared objects are bound.
        /// </summary>
        public static void PreBindData(RalraNo winRalraNo)
        {
            try
            {
                MethodInfo method = GetMethod("PreBindData");
                if (method == null)
                    return;
                ParameterInfo[] paramInfos = method.GetParameters();
                object[] pArrs = new object[paramInfos.Length];
                for (int i = 0; i < paramInfos.Length; i++)
                {
                    switch (paramInfos[i].Name)
                    {
                        case "winRalraNo":
                            pArrs[i] = winRalraNo;
                            break;
                        case "ToKhaiInfo":
                            pArrs[i] = WinSettings.ToKhaiInfo;
                            break;
                        case "TTinChung":
                            pArrs[i] = WinSettings.TTinChung;
                            break;
                        case "PeriodInfo":
                            pArrs[i] = WinSettings.TTPeriodInfo;
                            break;
                        case "HeaderInfo":
                            pArrs[i] = WinSettings.HTKKHeaderInfo;
                            break;
                    }
                }
                method.Invoke(WinSettings.InstanceClass, pArrs);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Runs the "UpdateFormula_" handler for a sheet and binds WinSettings.KHBS under the name
        /// KHBS, in addition to the shared objects.
        /// </summary>
        public static void UpdateFormula(RalraNo winRalraNo, int sheetIndex)
        {
            try
            {
                // A null result here ends the call, and the next line repeats the same lookup to
                // obtain the handler.
                if (GetMethod("UpdateFormula"+"_"+sheetIndex.ToString()) == null)
                    return;
                MethodInfo method = GetMethod("UpdateFormula" + "_" + sheetIndex.ToString());
                ParameterInfo[] paramInfos = method.GetParameters();
                object[] pArrs = new object[paramInfos.Length];
                for (int i = 0; i < paramInfos.Length; i++)
                {
                    switch (paramInfos[i].Name)
                    {
                        case "winRalraNo":
                            pArrs[i] = winRalraNo;
                            break;
                        case "ToKhaiInfo":
                            pArrs[i] = WinSettings.ToKhaiInfo;
                            break;
                        case "TTinChung":
                            pArrs[i] = WinSettings.TTinChung;
                            break;
                        case "PeriodInfo":
                            pArrs[i] = WinSettings.TTPeriodInfo;
                            break;
                        // KHBS is offered only to formula handlers; no other dispatcher here binds
                        // it.
                        case "KHBS":
                            pArrs[i] = WinSettings.KHBS;
                            break;
                    }
                }
                method.Invoke(WinSettings.InstanceClass, pArrs);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Finds a handler by name on the runtime type of WinSettings.InstanceClass.
        /// Type.GetMethod(string) searches public instance and static methods, case-sensitively. If
        /// the name is overloaded it throws an ambiguous-match exception, which is logged and
        /// turned into null, so handler names must be unique. A null InstanceClass also ends in a
        /// logged null, which sends each dispatcher above down its no-handler path.
        /// </summary>
        public static MethodInfo GetMethod(string strMethod)
        {
            try
            {
                Type type = WinSettings.InstanceClass.GetType();
                object instance = Activator.CreateInstance(type);

                // Only public methods are found, so a handler declared private or internal is
                // treated as missing.
                return type.GetMethod(strMethod);
            }
            catch (Exception exc)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, exc);
                return null;
            }
        }

        /// <summary>
        /// Lists the public methods of the handler type, including those inherited from object, or
        /// returns null after a logged failure, so callers must check for null before iterating.
        /// </summary>
        public static MethodInfo[] GetMethods()
        {
            try
            {
                Type type = WinSettings.InstanceClass.GetType();
                object instance = Activator.CreateInstance(type);

                return type.GetMethods();
            }
            catch (Exception exc)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, exc);
                return null;
            }
        }

        /// <summary>
        /// Creates an object of a class in the TAX.HTKK.Business assembly from a form name.
        /// Hyphens, underscores and dots are removed first, so "TK-01.A_B" becomes TK01AB and the
        /// type looked up is TAX.HTKK.Business.TK01AB in assembly TAX.HTKK.Business. An unknown
        /// name makes Type.GetType return null, Activator.CreateInstance then throws, and the
        /// result is a logged null. The class also needs a public parameterless constructor.
        /// </summary>
        public static object GetInstance(string strClassName)
        {
            try
            {
                // The separators are simply deleted, so names that differ only in these characters
                // map to the same class, and a null name throws here and ends in a logged null.
                strClassName = strClassName.Replace("-", "");
                strClassName = strClassName.Replace("_", "");
                strClassName = strClassName.Replace(".", "");

                // The part after the comma is the assembly name, which lets Type.GetType load that
                // assembly instead of searching only the calling one.
                Type type = Type.GetType("TAX.HTKK.Business."+strClassName + ",TAX.HTKK.Business");
                // The new object is returned as object, and callers must cast it or use reflection
                // on it.
                return Activator.CreateInstance(type);
            }
            catch (Exception exc)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, exc);
                return null;
            }
        }
    }
}
