/*
 * Imports a tax declaration XML file into the open form, whose state lives in the shared
 * WinSettings objects. It first checks that the file belongs to the current taxpayer, form and
 * period. WinDoWorkImportFormXml cleans the text and runs those checks. It then fills sheet 0 from
 * the whole document and rebuilds the appendix sheets from the PLuc children, matching each
 * child's element name against the root name of a per-sheet template file. Per-form behaviour is
 * reached by reflection: StartImportXML and the FinishImport methods look up hooks by name, fill
 * arguments by parameter name from WinSettings, and invoke them on WinSettings.InstanceClass.
 * ProcessSelectedCell runs after each sheet is filled and turns stored codes into display values
 * through the two GetValueFromSelectedCell overloads and GetValueFromChildCell.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;
using TAX.HTKK.Utilities.Control;
using System.Collections.Generic;
using System.Reflection;
using FarPoint.Win.Spread.CellType;
namespace HTKK
{
    public partial class WinDoWorkEvent
    {
        /// <summary>
        /// Returns true only when every check passes and all sheets are filled. Each rejection
        /// shows a numbered message and returns false, and any exception is logged and also returns
        /// false. Sheet 0 and the shared sheet registry are changed in place, so an exception after
        /// the checks can return false with part of the data already loaded.
        /// </summary>
        public static bool WinDoWorkImportFormXml(FarPoint.Win.Spread.RalraNo winRalraNo, string fileName)
        {
            try
            {
                // A null or empty fileName gives empty text, which LoadXml rejects, so that case
                // ends in the catch as false.
                string fileContent = string.IsNullOrEmpty(fileName) ? "" : HTKKFile.LoadFile(fileName);
                // Namespace declarations are removed as plain text so the unprefixed XPath paths
                // below match elements; with a default namespace in place, SelectSingleNode
                // without a namespace manager would find nothing.
                if (fileContent.IndexOf("xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"") != -1)
                    fileContent = fileContent.Replace("xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"", "");
                if (fileContent.IndexOf("xmlns=\"http://kekhaithue.gdt.gov.vn/TKhaiThue\"") != -1)
                    fileContent = fileContent.Replace("xmlns=\"http://kekhaithue.gdt.gov.vn/TKhaiThue\"", "");
                // Once the xsi prefix declaration is gone, any leftover xsi:nil attribute would
                // use an undeclared prefix and make LoadXml throw, so those attributes are
                // stripped too.
                if (fileContent.IndexOf("xsi:nil=\"true\"") != -1)
                    fileContent = fileContent.Replace("xsi:nil=\"true\"", "");

                XmlDocument doc = new XmlDocument();
                // With no resolver, external DTDs and entities referenced by the file are not
                // fetched while loading.
                doc.XmlResolver = null;
                doc.LoadXml(fileContent);
                //Chỗ này xử lý so sánh hoạt động trong kỳ
                if (WinSettings.MenuID == "78")
                {
                    // For menu "78" the file's hoatDongLienTuc flag becomes "LT" when true and
                    // "KL" when false, and it must equal the period's DoanhNghiepHoatDongLienTuc,
                    // otherwise message "0278" is shown.
                    bool hdlt = ConvertHelpers.ConvertToBool(doc.SelectSingleNode("HSoThueDTu/HSoKhaiThue/CTieuTKhaiChinh/hoatDongLienTuc").InnerText.Trim());
                    string sHDLT = "";
                    if (hdlt)
                        sHDLT = "LT";
                    else
                        sHDLT = "KL";
                    if (!WinSettings.TTPeriodInfo.DoanhNghiepHoatDongLienTuc.Equals(sHDLT))
                    {
                        // Every rejection path below follows the same order: resume the grid's
                        // layout, show the modal message, return false.
                        winRalraNo.ResumeLayout();
                        frmMessage msBox = new frmMessage("0278", "3", "3", "Thông báo");
                        msBox.ShowDialog();
                        return false;
                    }
                }
                // The taxpayer id is compared after trimming and dropping hyphens, so
                // "0101234567-001" becomes "0101234567001" and must equal TTinChung.mst exactly.
                // For menu "B2", mst may sit directly under TTinTKhaiThue, so that path is tried
                // when the NNT path finds nothing.
                XmlNode nodeTax = doc.SelectSingleNode("HSoThueDTu/HSoKhaiThue/TTinChung/TTinTKhaiThue/NNT/mst");
                if (nodeTax == null && WinSettings.MenuID == "B2")
                    nodeTax = doc.SelectSingleNode("HSoThueDTu/HSoKhaiThue/TTinChung/TTinTKhaiThue/mst");
                if (nodeTax.InnerText.Trim().Replace("-", "") != WinSettings.TTinChung.mst)
                {
                    winRalraNo.ResumeLayout();
                    frmMessage msBox = new frmMessage("0437", "3", "3", "Thông báo");
                    msBox.ShowDialog();
                    return false;
                }
                // Form code check: menu "68" declared with KieuKy "Q" accepts only code "102";
                // every other case needs the file's maTKhai to equal TTinChung.maTKhai. Both
                // failures show message "0350".
                XmlNode nodeMa = doc.SelectSingleNode("HSoThueDTu/HSoKhaiThue/TTinChung/TTinTKhaiThue/TKhaiThue/maTKhai");
                if (nodeMa == null && WinSettings.MenuID == "B2")
                    nodeMa = doc.SelectSingleNode("HSoThueDTu/HSoKhaiThue/TTinChung/TTinTKhaiThue/maTKhai");
                if (WinSettings.MenuID == "68" && WinSettings.TTPeriodInfo.KieuKy == "Q")
                {
                    if (nodeMa.InnerText.Trim() != "102")
                    {
                        winRalraNo.ResumeLayout();
                        frmMessage msBox = new frmMessage("0350", "3", "3", "Thông báo");
                        msBox.ShowDialog();
                        return false;
                    }
                }
                else
                {
                    if (nodeMa.InnerText.Trim() != WinSettings.TTinChung.maTKhai)
                    {
                        winRalraNo.ResumeLayout();
                        frmMessage msBox = new frmMessage("0350", "3", "3", "Thông báo");
                        msBox.ShowDialog();
                        return false;
                    }
                }
                // The listed menus, and "B2", skip every period check and go straight to loading
                // data.
                if ("66;67;09;10;60;61;".IndexOf(WinSettings.MenuID) == -1)
                {
                    if (WinSettings.MenuID != "B2")
                    {
                        // All seven period fields are read unconditionally, so a file missing any
                        // of them throws here and the import returns false through the catch,
                        // without a message box.
                        string kieuKy = doc.SelectSingleNode("HSoThueDTu/HSoKhaiThue/TTinChung/TTinTKhaiThue/TKhaiThue/KyKKhaiThue/kieuKy").InnerText.Trim();
                        string kyKhai = doc.SelectSingleNode("HSoThueDTu/HSoKhaiThue/TTinChung/TTinTKhaiThue/TKhaiThue/KyKKhaiThue/kyKKhai").InnerText.Trim();
                        string tuNgay = doc.SelectSingleNode("HSoThueDTu/HSoKhaiThue/TTinChung/TTinTKhaiThue/TKhaiThue/KyKKhaiThue/kyKKhaiTuNgay").InnerText.Trim();
                        string denNgay = doc.SelectSingleNode("HSoThueDTu/HSoKhaiThue/TTinChung/TTinTKhaiThue/TKhaiThue/KyKKhaiThue/kyKKhaiDenNgay").InnerText.Trim();
                        string tuThang = doc.SelectSingleNode("HSoThueDTu/HSoKhaiThue/TTinChung/TTinTKhaiThue/TKhaiThue/KyKKhaiThue/kyKKhaiTuThang").InnerText.Trim();
                        string denThang = doc.SelectSingleNode("HSoThueDTu/HSoKhaiThue/TTinChung/TTinTKhaiThue/TKhaiThue/KyKKhaiThue/kyKKhaiDenThang").InnerText.Trim();
                        string pLoaiTK = doc.SelectSingleNode("HSoThueDTu/HSoKhaiThue/TTinChung/TTinTKhaiThue/TKhaiThue/loaiTKhai").InnerText.Trim();
                        // For menu "G4" a file type "B" is compared as "T" in the type check
                        // below.
                        if (WinSettings.MenuID == "G4" && pLoaiTK == "B")
                        {
                            pLoaiTK = "T";
                        }
                        if ("66;67;09;10;60;61;".IndexOf(WinSettings.MenuID) != -1)
                        {
                            //Không kiểm tra kỳ ko khớp
                        }
                        else
                        {
                            // Rejects with "0437" when either part holds. First, for menus other
                            // than "10" and "35", kieuKy, the from/to day or the from/to month
                            // differs from TTinChung; a session kieuKy of "D_D" is compared as
                            // "Y". Second, for menus outside the long list and not "95", the
                            // file's loaiTKhai differs from TTPeriodInfo.LoaiToKhai. Example:
                            // session kieuKy "D_D", file kieuKy "Y" and equal dates pass the first
                            // part.
                            if (((WinSettings.MenuID != "10") && (WinSettings.MenuID != "35") &&
                                ((kieuKy != (WinSettings.TTinChung.kieuKy.Equals("D_D") ? "Y" : WinSettings.TTinChung.kieuKy)) ||
                                (tuNgay != WinSettings.TTinChung.kyKKhaiTuNgay) ||
                                (denNgay != WinSettings.TTinChung.kyKKhaiDenNgay) ||
                                (tuThang != WinSettings.TTinChung.kyKKhaiTuThang) ||
                                (denThang != WinSettings.TTinChung.kyKKhaiDenThang))) ||
                                ("78;A1;A3;53;19,22;64;65;66;67;68;18;27;91;07;13;09;10;14;60;61;62;38;17".IndexOf(WinSettings.MenuID) == -1 && pLoaiTK != WinSettings.TTPeriodInfo.LoaiToKhai && !WinSettings.MenuID.Equals("95")))
                            {
                                winRalraNo.ResumeLayout();
                                frmMessage msBox = new frmMessage("0437", "3", "3", "Thông báo");
                                msBox.ShowDialog();
                                return false;
                            }
                            else
                            {
                                // The period number kyKKhai is checked last. It is skipped for
                                // menu "30" when the session kieuKy is "Q", and for menu "A4".
                                if (WinSettings.MenuID == "30" && WinSettings.TTinChung.kieuKy == "Q")
                                {
                                    //Không kiểm tra
                                }
                                else
                                {
                                    if (WinSettings.MenuID == "A4")
                                    {
                                        //Không kiểm tra
                                    }
                                    else
                                    {
                                        if (kyKhai != WinSettings.TTinChung.kyKKhai)
                                        {
                                            winRalraNo.ResumeLayout();
                                            frmMessage msBox = new frmMessage("0437", "3", "3", "Thông báo");
                                            msBox.ShowDialog();
                                            return false;
                                        }
                                    }

                                }
                            }

                        }
                    }
                }
                // Runs the form's optional "StartImportXML_0" hook on the root element before any
                // sheet is filled.
                XmlNode TKhaiNode = doc.DocumentElement;
                StartImportXML(TKhaiNode, 0);
                // Sheet 0 always receives the whole HSoThueDTu element with isCreateNew false. Its
                // selected-value cells are then resolved and it is flagged as read from file.
                ProcessXMLNode(WinSettings.ToKhaiInfo.SheetInfos[0], doc.SelectSingleNode("HSoThueDTu"), false);
                ProcessSelectedCell(WinSettings.ToKhaiInfo.SheetInfos[0]);
                WinSettings.ToKhaiInfo.SheetInfos[0].IsReadDataFile = true;
                // PLuc children are captured here but only used after the appendix slots are
                // cleared below; a missing or empty PLuc leaves pLucNodes null and no appendix is
                // built.
                XmlNode pLucNode = doc.SelectSingleNode("HSoThueDTu/HSoKhaiThue/PLuc");
                XmlNodeList pLucNodes = null;
                if (pLucNode != null && pLucNode.HasChildNodes)
                    pLucNodes = pLucNode.ChildNodes;
                // Every appendix slot from index 1 up is emptied and its name removed from
                // DicSheet. After import, the appendix set therefore comes only from this file's
                // PLuc children, not from sheets loaded earlier.
                for (int i = 1; i < WinSettings.ToKhaiInfo.SheetInfos.Count; i++)
                {
                    if (WinSettings.ToKhaiInfo.SheetInfos[i] != null)
                        if (WinSettings.DicSheet.ContainsKey(WinSettings.ToKhaiInfo.SheetInfos[i].SheetName))
                            WinSettings.DicSheet.Remove(WinSettings.ToKhaiInfo.SheetInfos[i].SheetName);
                    WinSettings.ToKhaiInfo.SheetInfos[i] = null;
                }
                if (pLucNodes != null && pLucNodes.Count > 0)
                {
                    #region Tạo toàn phần phụ lục
                    XmlNodeList sheets = null;
                    XmlDocument docmenu = new XmlDocument();
                    // The menu XML is copied into a fresh document and its Sheet elements form the
                    // sheet list. getAllSheetInMenu turns that list into HTKKShInMenu, whose entry
                    // 0 the loop below never visits because j starts at 1.
                    docmenu.LoadXml(WinSettings.xmlMenuNode.OuterXml);
                    sheets = docmenu.GetElementsByTagName("Sheet");

                    List<HTKKSheetInMenu> HTKKShInMenu = getAllSheetInMenu(sheets);
                    if (pLucNodes.Count > 0)
                    {
                        // Each PLuc child is compared with every menu sheet from index 1. The
                        // inner loop does not stop at a match, so one child fills every sheet
                        // whose template has the same root name.
                        for (int i = 0; i < pLucNodes.Count; i++)
                        {
                            XmlNode nnn = pLucNodes[i];
                            string pLucNodeName = nnn.Name;
                            for (int j = 1; j < HTKKShInMenu.Count; j++)
                            {
                                string fileNameXml = "";
                                string fileNodeName = "";
                                bool isCreateNew = false;
                                // For a declaration of type "B", the listed menus shift template
                                // lookup by one: sheet j uses the template of menu entry j-1, and
                                // j == 1 uses the KHBS template. Other menus use the KHBS template
                                // for every sheet when KieuKHBS is empty, and only for the last
                                // menu sheet when it is not.
                                if (WinSettings.TTPeriodInfo.LoaiToKhai == "B")
                                {
                                    if ("30,01,94,79,96,97,03,73,55".Contains(WinSettings.MenuID))
                                    {
                                        //Ap dung rieng cho phu luc 01/CNKD
                                        //Ki ke khai bo sung phu luc 2012/BCX (01) va 2012/BCX (02)
                                        if (j > 1 )
                                            fileNameXml = WinSettings.ToKhaiInfo.InterfaceTemplateXml + HTKKShInMenu[j - 1].dataFile + "_xml_" + WinSettings.ToKhaiInfo.VersionXML.Replace(".", "") + ".xml";
                                        else if (j == 1)
                                            fileNameXml = GetFileNameKHBSTheoThongTu(WinSettings.ToKhaiInfo.InterfaceTemplateXml);
                                        // isCreateNew, passed on to ProcessXMLNode, is true only
                                        // when KieuKHBS is "2".
                                        isCreateNew = (WinSettings.ToKhaiInfo.KieuKHBS == "2");
                                    }
                                    else if (WinSettings.ToKhaiInfo.KieuKHBS != "" && j != (HTKKShInMenu.Count - 1))
                                    {
                                        continue;
                                    }
                                    else
                                    {
                                        fileNameXml = GetFileNameKHBSTheoThongTu(WinSettings.ToKhaiInfo.InterfaceTemplateXml);
                                        isCreateNew = (WinSettings.ToKhaiInfo.KieuKHBS == "2");
                                    }
                                }
                                // Type "C" and menus 31;30;39;33;28 skip the last menu sheet and
                                // use sheet j's own template. This block runs after the one above,
                                // so for a listed menu with type "B" it replaces the file name
                                // chosen there.
                                if (WinSettings.TTPeriodInfo.LoaiToKhai == "C" || "31;30;39;33;28".IndexOf(WinSettings.MenuID) > -1)
                                {
                                    if (j == (HTKKShInMenu.Count - 1))
                                        continue;
                                    fileNameXml = WinSettings.ToKhaiInfo.InterfaceTemplateXml + HTKKShInMenu[j].dataFile + "_xml_" + WinSettings.ToKhaiInfo.VersionXML.Replace(".", "") + ".xml"; //k tao moi
                                }
                                XmlDocument fileDoc = new XmlDocument();
                                fileDoc.Load(fileNameXml);
                                // The compared name is the template's first top-level node for the
                                // "C"/listed-menu case and for the shifted j > 1 templates. It is
                                // the second top-level node for the KHBS templates and all
                                // remaining cases.
                                if (WinSettings.TTPeriodInfo.LoaiToKhai == "C" || "31;30;39;33;28".IndexOf(WinSettings.MenuID) > -1)
                                    fileNodeName = fileDoc.ChildNodes[0].Name;
                                else
                                {
                                    //Ap dung rieng cho phu luc 01/CNKD
                                    //Ki ke khai bo sung phu luc 2012/BCX (01) va 2012/BCX (02)
                                    if ("30,01,94,79,96,97,03,73,55".Contains(WinSettings.MenuID) && j > 1)
                                    {
                                        fileNodeName = fileDoc.ChildNodes[0].Name;
                                    }
                                    else
                                    {
                                        fileNodeName = fileDoc.ChildNodes[1].Name;
                                    }
                                }
                                // On a match the sheet definition is built from the menu Sheet at
                                // that entry's stt. It is stored in that SheetInfos slot,
                                // registered in DicSheet under its SheetName with value 2, flagged
                                // as read, filled from this PLuc child, and its selected-value
                                // cells are resolved.
                                if (pLucNodeName == fileNodeName)
                                {
                                    HTKKCMCSheetInfo sheetInfo;
                                    // For the listed menus when TTinChung.loaiTKhai is "B", the
                                    // target slot follows the same shift as the template: j > 1
                                    // fills menu entry j-1, and j == 1, matched against the KHBS
                                    // template, fills the last menu entry.
                                    if ("30,01,94,79,96,97,03,73,55".Contains(WinSettings.MenuID) && WinSettings.TTinChung.loaiTKhai == "B")
                                    {
                                        if (j > 1)
                                        {
                                            sheetInfo = WinFnProcess.GetHTKKSheetInfo(WinSettings.ToKhaiInfo, sheets, HTKKShInMenu[j - 1].stt, true, WinSettings.TTPeriodInfo);
                                            WinSettings.ToKhaiInfo.SheetInfos[HTKKShInMenu[j - 1].stt] = sheetInfo;
                                            WinSettings.DicSheet.Add(sheets[HTKKShInMenu[j - 1].stt].Attributes["SheetName"].Value, 2);
                                            WinSettings.ToKhaiInfo.SheetInfos[HTKKShInMenu[j - 1].stt].IsReadDataFile = true;
                                            ProcessXMLNode(WinSettings.ToKhaiInfo.SheetInfos[HTKKShInMenu[j - 1].stt], pLucNodes[i], isCreateNew);
                                            ProcessSelectedCell(WinSettings.ToKhaiInfo.SheetInfos[HTKKShInMenu[j - 1].stt]);
                                        }
                                        else
                                        {
                                            sheetInfo = WinFnProcess.GetHTKKSheetInfo(WinSettings.ToKhaiInfo, sheets, HTKKShInMenu[HTKKShInMenu.Count - 1].stt, true, WinSettings.TTPeriodInfo);
                                            WinSettings.ToKhaiInfo.SheetInfos[HTKKShInMenu[HTKKShInMenu.Count - 1].stt] = sheetInfo;
                                            WinSettings.DicSheet.Add(sheets[HTKKShInMenu[(HTKKShInMenu.Count - 1)].stt].Attributes["SheetName"].Value, 2);
                                            WinSettings.ToKhaiInfo.SheetInfos[HTKKShInMenu[(HTKKShInMenu.Count - 1)].stt].IsReadDataFile = true;
                                            ProcessXMLNode(WinSettings.ToKhaiInfo.SheetInfos[HTKKShInMenu[(HTKKShInMenu.Count - 1)].stt], pLucNodes[i], isCreateNew);
                                            ProcessSelectedCell(WinSettings.ToKhaiInfo.SheetInfos[HTKKShInMenu[(HTKKShInMenu.Count - 1)].stt]);
                                        }
                                    }
                                    else
                                    {
                                        // In all other cases the PLuc child fills the slot of the
                                        // menu entry it was matched against.
                                        sheetInfo = WinFnProcess.GetHTKKSheetInfo(WinSettings.ToKhaiInfo, sheets, HTKKShInMenu[j].stt, true, WinSettings.TTPeriodInfo);
                                        WinSettings.ToKhaiInfo.SheetInfos[HTKKShInMenu[j].stt] = sheetInfo;
                                        WinSettings.DicSheet.Add(sheets[HTKKShInMenu[j].stt].Attributes["SheetName"].Value, 2);
                                        WinSettings.ToKhaiInfo.SheetInfos[HTKKShInMenu[j].stt].IsReadDataFile = true;
                                        ProcessXMLNode(WinSettings.ToKhaiInfo.SheetInfos[HTKKShInMenu[j].stt], pLucNodes[i], isCreateNew);
                                        ProcessSelectedCell(WinSettings.ToKhaiInfo.SheetInfos[HTKKShInMenu[j].stt]);
                                    }
                                }
                            }
                        }
                    }
                    #endregion
                }


                return true;
            }
            catch (Exception e)
            {
                // Any exception from parsing, the checks or sheet loading is logged under this
                // method's name and reported as false.
                HTKKFile.Log("WinDoWorkImportFormXml", e);
                return false;
            }
        }

        /// <summary>
        /// Invokes the first method from GetMethods whose name contains "FinishImportXML", then
        /// stops. Arguments are matched by parameter name: winRalraNo gets the grid, and
        /// ToKhaiInfo, TTinChung, PeriodInfo and HeaderInfo get the shared WinSettings objects; any
        /// other parameter stays null. There is no try here, so an exception from the hook reaches
        /// the caller, wrapped by reflection in a TargetInvocationException.
        /// </summary>
        public static void FinishImportXML(FarPoint.Win.Spread.RalraNo winRalraNo, HTKKCMCToKhaiInfo ToKhaiInfo)
        {
            MethodInfo[] methods = GetMethods();
            for (int i = 0; i < methods.Length; i++)
            {
                if (methods[i].Name.IndexOf("FinishImportXML") != -1)
                {
                    ParameterInfo[] param = methods[i].GetParameters();
                    object[] _params = new object[param.Length];
                    for (int j = 0; j < param.Length; j++)
                    {
                        switch (param[j].Name)
                        {
                            case "winRalraNo":
                                _params[j] = winRalraNo;
                                break;
                            case "ToKhaiInfo":
                                _params[j] = WinSettings.ToKhaiInfo;
                                break;
                            case "TTinChung":
                                _params[j] = WinSettings.TTinChung;
                                break;
                            case "PeriodInfo":
                                _params[j] = WinSettings.TTPeriodInfo;
                                break;
                            case "HeaderInfo":
                                _params[j] = WinSettings.HTKKHeaderInfo;
                                break;
                        }
                    }
                    // The hook runs on WinSettings.InstanceClass; the break means only one
                    // matching method runs, even if several names contain the text.
                    methods[i].Invoke(WinSettings.InstanceClass, _params);
                    break;
                }
            }
        }

        /// <summary>
        /// Looks up "StartImportXML_" + index, so index 0 gives "StartImportXML_0"; when no such
        /// method exists nothing happens. Parameters are filled by name like the finish hooks, with
        /// xmlNode receiving the given node and unknown names left null. Exceptions, including
        /// those thrown inside the hook, are logged and swallowed, so the import goes on.
        /// </summary>
        public static void StartImportXML(XmlNode xmlNode, int index)
        {
            try
            {
                MethodInfo methodInfo = GetMethod("StartImportXML_" + index);
                if (methodInfo == null) return;
                ParameterInfo[] param = methodInfo.GetParameters();
                object[] _params = new object[param.Length];
                for (int j = 0; j < param.Length; j++)
                {
                    switch (param[j].Name)
                    {
                        case "ToKhaiInfo":
                            _params[j] = WinSettings.ToKhaiInfo;
                            break;
                        case "TTinChung":
                            _params[j] = WinSettings.TTinChung;
                            break;
                        case "PeriodInfo":
                            _params[j] = WinSettings.TTPeriodInfo;
                            break;
                        case "xmlNode":
                            _params[j] = xmlNode;
                            break;
                    }
                }
                methodInfo.Invoke(WinSettings.InstanceClass, _params);
            }
            catch (Exception e)
            {
                HTKKFile.Log("StartImportXML", e);
            }
        }

        /// <summary>
        /// Same dispatch as FinishImportXML, but for the first method whose name contains
        /// "FinishImportExcel".
        /// </summary>
        public static void FinishImportExcel(FarPoint.Win.Spread.RalraNo winRalraNo, HTKKCMCToKhaiInfo ToKhaiInfo)
        {
            MethodInfo[] methods = GetMethods();
            for (int i = 0; i < methods.Length; i++)
            {
                if (methods[i].Name.IndexOf("FinishImportExcel") != -1)
                {
                    ParameterInfo[] param = methods[i].GetParameters();
                    object[] _params = new object[param.Length];
                    for (int j = 0; j < param.Length; j++)
                    {
                        switch (param[j].Name)
                        {
                            case "winRalraNo":
                                _params[j] = winRalraNo;
                                break;
                            case "ToKhaiInfo":
                                _params[j] = WinSettings.ToKhaiInfo;
                                break;
                            case "TTinChung":
                                _params[j] = WinSettings.TTinChung;
                                break;
                            case "PeriodInfo":
                                _params[j] = WinSettings.TTPeriodInfo;
                                break;
                            case "HeaderInfo":
                                _params[j] = WinSettings.HTKKHeaderInfo;
                                break;
                        }
                    }
                    methods[i].Invoke(WinSettings.InstanceClass, _params);
                    break;
                }
            }
        }
        /// <summary>
        /// Turns stored codes into display values after a sheet is filled. Static cells whose
        /// CellSelectedValue points at another static cell, matched by Index, take a looked-up
        /// value from it. Table header and footer cells do the same with their own
        /// CellSelectedValue, and row cells use column mappings built for each table. Any exception
        /// stops the rest of this sheet's work and is only logged.
        /// </summary>
        public static void ProcessSelectedCell(HTKKCMCSheetInfo sInfo)
        {            
            try
            {
                List<HTKKCMCCellInfo> lstCbxCell = sInfo.StaticCells.FindAll(cell => cell.CellSelectedValue != null);
                for (int i = 0; i < lstCbxCell.Count; i++)
                {
                    HTKKCMCCellInfo cell = sInfo.StaticCells.Find(mCell => mCell.Index == lstCbxCell[i].CellSelectedValue.Index);
                    if (cell != null)
                        GetValueFromSelectedCell(lstCbxCell[i], cell);

                    // When the selecting cell also has a ParentCell, the cell with that Index is
                    // updated from the source cell's value through GetValueFromChildCell, using
                    // that cell's own Controltype. Nothing happens if either cell is missing.
                    if (lstCbxCell[i].ParentCell != null)
                    {
                        HTKKCMCCellInfo childCell = sInfo.StaticCells.Find(l => l.Index == lstCbxCell[i].ParentCell.Index);
                        if (childCell != null && cell != null)
                            GetValueFromChildCell(childCell, childCell.Controltype, cell.Value);
                    }
                }
                for (int i = 0; i < sInfo.Tables.Count; i++)
                {
                    HTKKCMCTableInfo sTable = sInfo.Tables[i];
                    //Header
                    for (int j = 0; j < sTable.Header.StaticCells.Count; j++)
                    {
                        if (sTable.Header.StaticCells[j].CellSelectedValue != null)
                        {
                            GetValueFromSelectedCell(sTable.Header.StaticCells[j], sTable.Header.StaticCells[j].CellSelectedValue);
                        }
                    }
                    // dic maps a row-template column position k to three numbers: its Controltype
                    // as an int, the position of the column named by indexColumnSelectedValue, and
                    // the position of the column named by ChildValue. Each position is -1 when the
                    // name is not set or not found.
                    Dictionary<int, int[]> dic = new Dictionary<int, int[]>();
                    int[] arr = new int[3];
                    //init Selected Value
                    for (int k = 0; k < sTable.RowsInfo.Cells.Count; k++)
                    {
                        HTKKCMCTableCellInfo cell = sTable.RowsInfo.Cells[k];
                        if (!string.IsNullOrEmpty(cell.indexColumnSelectedValue) || !string.IsNullOrEmpty(cell.ChildValue))
                        {
                            arr = new int[3] { 0, -1, -1 };
                            // Convert.ToInt32 throws on a non-numeric Controltype, which ends
                            // processing of the whole sheet in the catch.
                            arr[0] = Convert.ToInt32(cell.Controltype);
                            bool isAdd = false, isAdd2 = false;
                            // Positions are found by comparing each column's ColIndex with the
                            // converted column letters. Example: column k has Controltype "8",
                            // indexColumnSelectedValue "C" and no ChildValue, and the column at
                            // position 2 has the ColIndex that "C" converts to; dic[k] then
                            // becomes [8, 2, -1]. The scan stops early only after both names are
                            // found.
                            for (int l = 0; l < sTable.RowsInfo.Cells.Count; l++)
                            {
                                if (!isAdd && !string.IsNullOrEmpty(cell.indexColumnSelectedValue))
                                    if (sTable.RowsInfo.Cells[l].CellTemplate.ColIndex == HTKKFile.ColumnLettersToIndex(cell.indexColumnSelectedValue))
                                    {
                                        arr[1] = l;
                                        isAdd = true;
                                    }
                                    else
                                        arr[1] = -1;
                                if (!isAdd2 && !string.IsNullOrEmpty(cell.ChildValue))
                                    if (sTable.RowsInfo.Cells[l].CellTemplate.ColIndex == HTKKFile.ColumnLettersToIndex(cell.ChildValue))
                                    {
                                        arr[2] = l;
                                        isAdd2 = true;
                                    }
                                    else arr[2] = -1;
                                if (isAdd && isAdd2)
                                {
                                    break;
                                }
                            }
                            dic.Add(k, arr);
                        }
                    }
                    //set Selected Value
                    for (int j = 0; j < sTable.RowsValues.Count; j++)
                    {
                        for (int k = 0; k < sTable.RowsInfo.Cells.Count; k++)
                        {
                            /*Load comboBox Dynamic */
                            if (dic.ContainsKey(k))
                            {
                                arr = dic[k];
                                if (arr[1] != -1)
                                {
                                    GetValueFromSelectedCell(sTable.RowsValues[j], arr[0].ToString(), k, arr[1]);
                                    if (ConvertHelpers.IsNulOrEmpty(sTable.RowsValues[j].RowValue[arr[1]]) && arr[2] != -1)
                                    {
                                        GetValueFromChildCell(sTable.RowsValues[j], arr[0].ToString(), k, arr[2]);
                                    }
                                }
                                else if (arr[2] != -1)
                                    GetValueFromChildCell(sTable.RowsValues[j], arr[0].ToString(), k, arr[2]);
                            }
                        }
                    }
                    //Foodter
                    for (int j = 0; j < sTable.Footer.StaticCells.Count; j++)
                    {
                        // Footer cells are resolved like header cells, after all rows.
                        if (sTable.Footer.StaticCells[j].CellSelectedValue != null)
                        {
                            GetValueFromSelectedCell(sTable.Footer.StaticCells[j], sTable.Footer.StaticCells[j].CellSelectedValue);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                HTKKFile.Log("ProcessSelectedCell", e);
            }
        }

        /// <summary>
        /// Sets StaticCell.Value from ChildCell.Value according to StaticCell.Controltype. "8" and
        /// "9" go through the HTKKWinDictionaryDiaDanh lookups, and "8" also passes whether
        /// FolderName is "header" in any letter case. "35" and "29" do a reverse lookup in a
        /// catalogue. Any other Controltype, or a catalogue with no matching value, leaves
        /// StaticCell.Value unchanged. ChildCell is read before the try, so a null ChildCell throws
        /// to the caller instead of being logged.
        /// </summary>
        public static void GetValueFromSelectedCell(HTKKCMCCellInfo StaticCell, HTKKCMCCellInfo ChildCell)
        {
            string sValue = ChildCell.Value;
            try
            {

                if (StaticCell.Controltype == "8")
                {
                    StaticCell.Value = HTKKWinDictionaryDiaDanh.GetTenCoQuanThueCapCuc(sValue, WinSettings.ToKhaiInfo.FolderName.ToLower() == "header");
                }
                else if (StaticCell.Controltype == "9")
                {
                    StaticCell.Value = HTKKWinDictionaryDiaDanh.GetTenCoQuanThueQuanLy(sValue);
                }
                else if (StaticCell.Controltype == "35")
                {
                    // Reverse lookup: the first key, in enumeration order, whose value equals the
                    // source wins. With a catalogue {"01":"A","02":"B"} and sValue "B", the cell
                    // gets "02".
                    Dictionary<string, string> list = WinSpreadProcess.GetDanhMuc("GetDMThueBVMT");
                    if (list.ContainsValue(sValue))
                    {
                        foreach (KeyValuePair<string, string> pair in list)
                        {
                            if (pair.Value.Equals(sValue))
                            {
                                StaticCell.Value = pair.Key;
                                break;
                            }
                        }
                    }
                }
                else if (StaticCell.Controltype == "29")
                {
                    Dictionary<string, string> list;
                    // The "29" catalogue is read from the named XML file on every call, and is
                    // matched in the same way as "35".
                    list = Functions.getDictionary("Catalogue_DM_Lydo_GH_TT16.xml");
                    if (list.ContainsValue(sValue))
                    {
                        foreach (KeyValuePair<string, string> pair in list)
                        {
                            if (pair.Value.Equals(sValue))
                            {
                                StaticCell.Value = pair.Key;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log("GetValueFromSelectedCell", ex);
            }
        }

        /// <summary>
        /// Same mapping as the overload above, for a source typed HTKKCMCCellBasicInfo. The two
        /// bodies must stay in step when a Controltype is added or changed.
        /// </summary>
        public static void GetValueFromSelectedCell(HTKKCMCCellInfo StaticCell, HTKKCMCCellBasicInfo ChildCell)
        {
            string sValue = ChildCell.Value;
            try
            {
                if (StaticCell.Controltype == "8")
                {
                    StaticCell.Value = HTKKWinDictionaryDiaDanh.GetTenCoQuanThueCapCuc(sValue, WinSettings.ToKhaiInfo.FolderName.ToLower() == "header");
                }
                else if (StaticCell.Controltype == "9")
                {
                    StaticCell.Value = HTKKWinDictionaryDiaDanh.GetTenCoQuanThueQuanLy(sValue);
                }
                else if (StaticCell.Controltype == "35")
                {
                    // Reverse lookup as in the first overload: the first key whose value equals
                    // sValue becomes the cell value, and no match leaves it unchanged.
                    Dictionary<string, string> list = WinSpreadProcess.GetDanhMuc("GetDMThueBVMT");
                    if (list.ContainsValue(sValue))
                    {
                        foreach (KeyValuePair<string, string> pair in list)
                        {
                            if (pair.Value.Equals(sValue))
                            {
                                StaticCell.Value = pair.Key;
                                break;
                            }
                        }
                    }
                }
                else if (StaticCell.Controltype == "29")
                {
                    Dictionary<string, string> list;
                    list = Functions.getDictionary("Catalogue_DM_Lydo_GH_TT16.xml");
                    
                    if (list.ContainsValue(sValue))
                    {
                        foreach (KeyValuePair<string, string> pair in list)
                        {
                            if (pair.Value.Equals(sValue))
                            {
                                StaticCell.Value = pair.Key;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log("GetValueFromSelectedCell", ex);
            }
        }
    }
}
