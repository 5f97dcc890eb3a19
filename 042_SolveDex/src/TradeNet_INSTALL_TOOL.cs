using Microsoft.VisualBasic;
using Microsoft.VisualBasic.ApplicationServices;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Deployment.Application;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

namespace SolveDex
{
    internal static class MOD_TGZ
    {
        public static void CompressFile(string OriFilePath, string DesFilePath)
        {
            byte[] dataToCompress;
            FileStream tFs;
            FileStream outFile = System.IO.File.OpenRead(OriFilePath);
            tFs = System.IO.File.Create(DesFilePath);
            dataToCompress = new byte[checked((int)outFile.Length)];
            outFile.Read(dataToCompress, 0, dataToCompress.Length);
            using (GZipStream OutZip = new GZipStream(tFs, CompressionMode.Compress))
            {
                OutZip.Write(dataToCompress, 0, dataToCompress.Length);
            }
            outFile.Close();
            tFs.Close();
        }

        public static bool UncompressFile(string OriFilePath, string DesFilePath)
        {
            byte[] dataToUnCompress;
            int n;
            FileStream outFile;
            FileStream inFile = new FileStream(OriFilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
            dataToUnCompress = new byte[checked((int)(inFile.Length - 1L) + 1)];
            n = inFile.Read(dataToUnCompress, 0, dataToUnCompress.Length);
            if (n != dataToUnCompress.Length)
            {
                inFile.Close();
                return false;
            }
            inFile.Close();
            inFile = System.IO.File.OpenRead(OriFilePath);
            outFile = System.IO.File.Create(DesFilePath);
            using (GZipStream InGZip = new GZipStream(inFile, CompressionMode.Decompress, false))
            {
                n = InGZip.Read(dataToUnCompress, 0, dataToUnCompress.Length);
                while (n > 0)
                {
                    outFile.Write(dataToUnCompress, 0, n);
                    n = InGZip.Read(dataToUnCompress, 0, dataToUnCompress.Length);
                }
            }
            inFile.Close();
            outFile.Close();
            return true;
        }
    }

    internal static class MOD_TYPE
    {
        public static string xLocal_FOLDER = "c:\\RALVATRO\\TradeNet";
        public static object xDownUrl = "http://download.example:7878/common/DownLoad";

        public static string xFLAG;
        public static bool xChkUp_SYSTEM = false;
        public static bool xChkUp_EXE = false;
        public static bool xChkUp_ETC = false;
        public static string newVer_SYSTEM;
        public static string newVer_EXE;
        public static string newVer_ETC;
        public static string oldVer_SYSTEM;
        public static string oldVer_EXE;
        public static string oldVer_ETC;
        public static string oldPgVer;
        public static string newPgVer;
        public static string xUserSite;
        public static string xUserID;
        public static string xUserPW;
        public static string xSiteServer;
        public static string xSiteDB;
        public static string xSiteDBPORT;
        public static string xSiteID;
        public static string xSitePW;
        public static string x1stCONTYPE;
        public static string x1stCompanyID;
        public static string x1stSEL;
        public static string x1stServer;
        public static string x1stDB;
        public static string x1stDBPORT;
        public static string x1stID;
        public static string x1stPW;
        public static string x1stCompanyPW;
        public static string x1stUSERID;
        public static string x1stServerOLD;
        public static string x1stCompanyIDout;
        public static string JC_DBSERVER;
        public static string JC_DBNAME;
        public static string JC_DBID;
        public static string JC_DBPW;
        public static string JC_RUNPG;
        public static string JC_RUNFOLDER;
        public static string JC_PGVER;
        public static string JC_LOGINEXE;
        public static string JC_DBPORT;
        public static string JC_FTP_PORT;
        public static string JC_FTP_ID;
        public static string JC_FTP_PW;
        public static string JC_FTP_FOLDER;
        public static string JC_HTTP_PORT;
        public static string JC_HTTP_ID;
        public static string JC_HTTP_PW;
        public static string JC_HTTP_FOLDER;
        public static string xRunPg;
        public static string xPgVer;
        public static string xRunFolder;
        public static string xLoginEXE;
        public static string xSiteFolderSYSTEM;
        public static string xSiteFolderEXE;
        public static string xSiteFolderETC;
        public static string xSiteDownServer;
        public static string xUpdateRunServer;
        public static string xLoginPC;
        public static string xMyPCName;
        public static TYPE_USER_COMPANY_LIST[] x_user_Clist;
        public static TYPE_USER_COMPANY_LIST x_user_now_company;
        public static TYPE_USER x_user;

        public static TYPE_ProdPlan xPP;
        public static TYPE_Prod xProd;
        public static TYPE_Prod2 xProd2;
        public static TYPE_OutPlan xOP;
        public static TYPE_OUT xOUT;
        public static TYPE_OUT2 xOUT2;
        public static TYPE_TAX_DETAIL xTAX_DETAIL;
        public static TYPE_TAX xTaxW;

        public struct TYPE_ProdPlan
        {
            public string PlanKey;
            public string PDATE;
            public string SEQ;
            public string ODNO;
            public string MKIND;
            public string MACHINE;
            public string UNIT;
            public string QTY;
            public string ETC1;
            public string ETC2;
        }

        public struct TYPE_Prod
        {
            public string ProdKey;
            public string PDATE;
            public string SEQ;
            public string PTIME;
            public string ODNO;
            public string PUNIT;
            public string PQTY;
            public string MKIND;
            public string MACHINE;
            public string PlanKey;
            public string ETC1;
            public string ETC2;
        }

        public struct TYPE_Prod2
        {
            public string ProdKey;
            public string sel1;
            public string sel2;
            public string PDATE;
            public string PTIME;
            public string SEQ;
            public string ODNO;
            public string site;
            public string gsite;
            public string bsite;
            public string GOODS;
            public string PUNIT;
            public string PQTY;
            public string MKIND;
            public string MACHINE;
            public string PlanKey;
            public string REMARK;
            public string ETC1;
            public string ETC2;
        }

        public struct TYPE_OutPlan
        {
            public string OutPlanKey;
            public string ODATE;
            public string SEQ;
            public string ODNO;
            public string NSITE;
            public string UNIT;
            public string QTY;
            public string ETC1;
            public string ETC2;
        }

        public struct TYPE_OUT
        {
            public string OutKey;
            public string ODATE;
            public string SEQ;
            public string OTIME;
            public string ODNO;
            public string OUNIT;
            public string OQTY;
            public string NSITE;
            public string PlanKey;
            public string PlanSeq;
            public string RTNO;
            public string ETC1;
            public string ETC2;
        }

        public struct TYPE_OUT2
        {
            public string OutKey;
            public string ODATE;
            public string OTIME;
            public string SEQ;
            public string ODNO;
            public string SITE;
            public string GSITE;
            public string NSITE;
            public string GOODS;
            public string OUNIT;
            public string OQTY;
            public string OPRICE;
            public string PlanKey;
            public string PlanSeq;
            public string RTNO;
            public string RTREMARK;
            public string RTKIND;
            public string TAXKEY;
            public string REMARK;
            public string ETC1;
            public string ETC2;
        }

        public struct TYPE_TAX
        {
            public string TAXKEY;
            public string SS2_SEND;
            public string SS2_RECV;
            public string GUN;
            public string HO;
            public string NO1;
            public string NO2;
            public string TDATE;
            public string YEAR1;
            public string MON1;
            public string DAY1;
            public string ETC1;
            public string ETC2;
        }

        public struct TYPE_TAX_DETAIL
        {
            public string TAXDETAILKEY;
            public string TAXKEY;
            public string SEL;
            public string SEQ;
            public string YEAR1;
            public string MON1;
            public string DAY1;
            public string GOODS;
            public string UNIT;
            public string QTY;
            public string PRICE;
            public string AMOUNT;
            public string TAX;
            public string OUTKEY;
            public string ETC1;
            public string ETC2;
        }

        public struct TYPE_TAX_RECV
        {
            public string TAXRECVKEY;
            public string TAXKEY;
            public string RDATE;
            public string RAMOUNT;
            public string REMARK;
            public string RSITE;
            public string RSITE2;
            public string ETC1;
            public string ETC2;
        }

        public struct TYPE_USER
        {
            public string GP;
            public string ID;
            public string PW;
            public string name;
            public string gpname;
        }

        public struct TYPE_USER_COMPANY_LIST
        {
            public string GP;
            public string ID;
            public string CID;
            public string RIP;
            public string DNAME;
            public string DID;
            public string DPW;
            public string PNO;
            public string RPORT;
        }

        public static bool DB_INSERT(string TableName)
        {
            Interaction.MsgBox(x_user.ToString());
            return false;
        }
    }

    internal static class MOD_XML
    {
        public static void CreateXmlVer()
        {
            MOD_DOWNLOAD.MakeFolderRPT(MOD_TYPE.JC_RUNFOLDER);
            XmlTextWriter xmlDoc = new XmlTextWriter(MOD_TYPE.JC_RUNFOLDER + "\\ver.xml", Encoding.UTF8);
            xmlDoc.WriteStartDocument();
            xmlDoc.WriteStartElement("APPINFO");
            xmlDoc.WriteStartElement("PGVER");
            xmlDoc.WriteValue(MOD_TYPE.JC_PGVER);
            xmlDoc.WriteEndElement();
            xmlDoc.WriteEndElement();
            xmlDoc.Close();
        }

        public static void CreateXml1stInfo(string Pt = "")
        {
            MOD_DOWNLOAD.MakeFolderRPT(MOD_TYPE.JC_RUNFOLDER);
            string xRpt;
            if (Operators.CompareString(Pt, "", false) == 0)
            {
                xRpt = MOD_TYPE.JC_RUNFOLDER + "\\1stinfo.xml";
            }
            else
            {
                xRpt = Pt + "\\1stinfo.xml";
            }
            if (System.IO.File.Exists(xRpt))
            {
                System.IO.File.Delete(xRpt);
            }
            XmlTextWriter xmlDoc = new XmlTextWriter(xRpt, Encoding.UTF8);
            xmlDoc.WriteStartDocument();
            xmlDoc.WriteStartElement("APPINFO");
            xmlDoc.WriteStartElement("CONTYPE");
            xmlDoc.WriteValue(MOD_TYPE.x1stCONTYPE);
            xmlDoc.WriteEndElement();
            xmlDoc.WriteStartElement("COMPANYID");
            xmlDoc.WriteValue(MOD_TYPE.x1stCompanyID);
            xmlDoc.WriteEndElement();
            xmlDoc.WriteStartElement("SEL");
            xmlDoc.WriteValue(MOD_TYPE.x1stSEL);
            xmlDoc.WriteEndElement();
            xmlDoc.WriteStartElement("FIRSTSERVER");
            xmlDoc.WriteValue(MOD_TYPE.x1stServer);
            xmlDoc.WriteEndElement();
            xmlDoc.WriteStartElement("FIRSTDB");
            xmlDoc.WriteValue(MOD_TYPE.x1stDB);
            xmlDoc.WriteEndElement();
            xmlDoc.WriteStartElement("FIRSTDBPORT");
            xmlDoc.WriteValue(MOD_TYPE.x1stDBPORT);
            xmlDoc.WriteEndElement();
            xmlDoc.WriteStartElement("FIRSTID");
            xmlDoc.WriteValue(MOD_3DES.MakeENC(MOD_TYPE.x1stID));
            xmlDoc.WriteEndElement();
            xmlDoc.WriteStartElement("FIRSTPW");
            xmlDoc.WriteValue(MOD_3DES.MakeENC(MOD_TYPE.x1stPW));
            xmlDoc.WriteEndElement();
            xmlDoc.WriteEndElement();
            xmlDoc.Close();
        }

        /// <summary>
        /// Reads the 1stinfo.xml that frm1stInfo_EDIT writes beside the program through CreateXml1stInfo into the
        /// MOD_TYPE.x1st* fields, the ID and password decrypted. Returns false, changing nothing, when there is none.
        /// </summary>
        public static bool Read1stInfoXML()
        {
            XmlNodeList nodeCateList;
            XmlDocument doc = new XmlDocument();
            string xRpt = Application.StartupPath + "\\1stinfo.xml";
            if (!System.IO.File.Exists(xRpt))
            {
                return false;
            }
            doc.Load(xRpt);
            nodeCateList = doc.GetElementsByTagName("APPINFO");
            MOD_TYPE.x1stCONTYPE = nodeCateList[0]["CONTYPE"].InnerText;
            MOD_TYPE.x1stCompanyID = nodeCateList[0]["COMPANYID"].InnerText;
            MOD_TYPE.x1stSEL = nodeCateList[0]["SEL"].InnerText;
            MOD_TYPE.x1stServer = nodeCateList[0]["FIRSTSERVER"].InnerText;
            MOD_TYPE.x1stDB = nodeCateList[0]["FIRSTDB"].InnerText;
            MOD_TYPE.x1stDBPORT = nodeCateList[0]["FIRSTDBPORT"].InnerText;
            MOD_TYPE.x1stID = MOD_3DES.MakeDEC(nodeCateList[0]["FIRSTID"].InnerText);
            MOD_TYPE.x1stPW = MOD_3DES.MakeDEC(nodeCateList[0]["FIRSTPW"].InnerText);
            return true;
        }

        public static bool ReadOldVerXML()
        {
            XmlNodeList nodeCateList;
            XmlDocument doc = new XmlDocument();
            if (System.IO.File.Exists(MOD_TYPE.JC_RUNFOLDER + "\\VER.xml"))
            {
                doc.Load(MOD_TYPE.JC_RUNFOLDER + "\\VER.xml");
                nodeCateList = doc.GetElementsByTagName("APPINFO");
                MOD_TYPE.oldPgVer = Conversions.ToString(nodeCateList[0]["PGVER"].InnerText);
            }
            else
            {
                MOD_TYPE.oldPgVer = "";
            }
            return true;
        }

        public static void UpdateFolderXMLCreater()
        {
            string filePath = "c:\\tool.xml";
            XmlTextWriter xmlDoc = new XmlTextWriter(filePath, Encoding.UTF8);
            xmlDoc.WriteStartDocument();
            xmlDoc.WriteStartElement("ROOT");
            xmlDoc.WriteEndElement();
            xmlDoc.Close();
        }

        public static void UpdateFolderXMLAppend()
        {
            object myDocument = new XmlDocument();
            if (System.IO.File.Exists("c:\\tool.xml"))
            {
                NewLateBinding.LateCall(myDocument, null, "Load", new object[] {
                    "c:\\tool.xml"
                }, null, null, null, true);
            }
            else
            {
                MOD_XML.UpdateFolderXMLCreater();
                NewLateBinding.LateCall(myDocument, null, "Load", new object[] {
                    "c:\\tool.xml"
                }, null, null, null, true);
            }
            XmlNode y = (XmlNode)NewLateBinding.LateGet(myDocument, null, "DocumentElement", new object[0], null, null, null);
            int i = 0;
            do
            {
                XmlElement xmlNewItem = (XmlElement)NewLateBinding.LateGet(myDocument, null, "CreateElement", new object[] {
                    "ABC"
                }, null, null, null);
                XmlElement xmlNewField1 = (XmlElement)NewLateBinding.LateGet(myDocument, null, "CreateElement", new object[] {
                    "Name"
                }, null, null, null);
                XmlElement xmlNewField2 = (XmlElement)NewLateBinding.LateGet(myDocument, null, "CreateElement", new object[] {
                    "ColumnFilters"
                }, null, null, null);
                int j = 0;
                do
                {
                    XmlElement ColumnFilter = (XmlElement)NewLateBinding.LateGet(myDocument, null, "CreateElement", new object[] {
                        "ColumnFilter"
                    }, null, null, null);
                    XmlAttribute ColumnNameAttr = (XmlAttribute)NewLateBinding.LateGet(myDocument, null, "CreateAttribute", new object[] {
                        "ColumnName"
                    }, null, null, null);
                    XmlAttribute LogicalOperationAttr = (XmlAttribute)NewLateBinding.LateGet(myDocument, null, "CreateAttribute", new object[] {
                        "LogicalOperation"
                    }, null, null, null);
                    ColumnNameAttr.InnerText = "CoumnName" + Conversions.ToString(j);
                    LogicalOperationAttr.InnerText = "LogicalOperation" + Conversions.ToString(j);
                    ColumnFilter.Attributes.Append(ColumnNameAttr);
                    ColumnFilter.Attributes.Append(LogicalOperationAttr);
                    int k = 0;
                    do
                    {
                        XmlElement FilterCondition = (XmlElement)NewLateBinding.LateGet(myDocument, null, "CreateElement", new object[] {
                            "FilterCondition"
                        }, null, null, null);
                        XmlAttribute ComparisonOperatorAttr = (XmlAttribute)NewLateBinding.LateGet(myDocument, null, "CreateAttribute", new object[] {
                            "ComparisonOperator"
                        }, null, null, null);
                        XmlAttribute CompareValueAttr = (XmlAttribute)NewLateBinding.LateGet(myDocument, null, "CreateAttribute", new object[] {
                            "CompareValue"
                        }, null, null, null);
                        ComparisonOperatorAttr.InnerText = "ComparisonOperator" + Conversions.ToString(k);
                        CompareValueAttr.InnerText = "CompareValue" + Conversions.ToString(k);
                        FilterCondition.Attributes.Append(ComparisonOperatorAttr);
                        FilterCondition.Attributes.Append(CompareValueAttr);
                        ColumnFilter.AppendChild(FilterCondition);
                        checked
                        {
                            k++;
                        }
                    }
                    while (k <= 3);
                    xmlNewField2.AppendChild(ColumnFilter);
                    checked
                    {
                        j++;
                    }
                }
                while (j <= 5);
                xmlNewItem.AppendChild(xmlNewField1);
                xmlNewField1.InnerText = "sample" + Conversions.ToString(i);
                xmlNewItem.AppendChild(xmlNewField2);
                y.AppendChild(xmlNewItem);
                checked
                {
                    i++;
                }
            }
            while (i <= 2);
            NewLateBinding.LateCall(myDocument, null, "Save", new object[] {
                "c:\\tool.xml"
            }, null, null, null, true);
        }
    }

    namespace My.Resources
    {
        [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0"), DebuggerNonUserCode, StandardModule, HideModuleName]
        internal static class Resources
        {
            private static ResourceManager resourceMan;

            private static CultureInfo resourceCulture;
            [EditorBrowsable(EditorBrowsableState.Advanced)]
            internal static ResourceManager ResourceManager
            {
                get
                {
                    if (Resources.resourceMan == null)
                    {
                        ResourceManager tempManager = new ResourceManager("SolveDex.Resources", typeof(Resources).Assembly);
                        Resources.resourceMan = tempManager;
                    }
                    return Resources.resourceMan;
                }
            }
            [EditorBrowsable(EditorBrowsableState.Advanced)]
            internal static CultureInfo Culture
            {
                get
                {
                    return Resources.resourceCulture;
                }
                set
                {
                    Resources.resourceCulture = value;
                }
            }
        }
    }

    namespace My
    {
        [EditorBrowsable(EditorBrowsableState.Advanced), GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "8.0.0.0")]
        internal sealed class MySettings : global::System.Configuration.ApplicationSettingsBase
        {
            private static bool addedHandler;

            private static object addedHandlerLockObject = RuntimeHelpers.GetObjectValue(new object());

            private static MySettings defaultInstance = (MySettings)global::System.Configuration.ApplicationSettingsBase.Synchronized(new MySettings());
            [DebuggerNonUserCode, EditorBrowsable(EditorBrowsableState.Advanced)]
            private static void AutoSaveSettings(object sender, EventArgs e)
            {
                if (MyProject.Application.SaveMySettingsOnExit)
                {
                    MySettingsProperty.Settings.Save();
                }
            }
            public static MySettings Default
            {
                get
                {
                    if (!MySettings.addedHandler)
                    {
                        object obj = MySettings.addedHandlerLockObject;
                        ObjectFlowControl.CheckForSyncLockOnValueType(obj);
                        Monitor.Enter(obj);
                        try
                        {
                            if (!MySettings.addedHandler)
                            {
                                MyProject.Application.Shutdown += new ShutdownEventHandler(MySettings.AutoSaveSettings);
                                MySettings.addedHandler = true;
                            }
                        }
                        finally
                        {
                            Monitor.Exit(obj);
                        }
                    }
                    return MySettings.defaultInstance;
                }
            }
            [DebuggerNonUserCode]
            public MySettings()
            {
            }

            /// <summary>Host (and ",port") of the login and company database server; app.config points it here.</summary>
            [global::System.Configuration.ApplicationScopedSetting, DebuggerNonUserCode, global::System.Configuration.DefaultSettingValue("db.tradenet.example")]
            public string JoinServer
            {
                get
                {
                    return (string)this["JoinServer"];
                }
            }

            /// <summary>Login and password the company lookup (MOD_DB.CustomSelectQueryJoinServer) uses on the JoinServer; app.config holds them.</summary>
            [global::System.Configuration.ApplicationScopedSetting, DebuggerNonUserCode]
            public string JoinServerID
            {
                get
                {
                    return (string)this["JoinServerID"];
                }
            }

            [global::System.Configuration.ApplicationScopedSetting, DebuggerNonUserCode]
            public string JoinServerPW
            {
                get
                {
                    return (string)this["JoinServerPW"];
                }
            }

            /// <summary>Login and password of the user and company lists (MOD_DB.DB_CONNECTION2) on the JoinServer; app.config holds them.</summary>
            [global::System.Configuration.ApplicationScopedSetting, DebuggerNonUserCode]
            public string CrmID
            {
                get
                {
                    return (string)this["CrmID"];
                }
            }

            [global::System.Configuration.ApplicationScopedSetting, DebuggerNonUserCode]
            public string CrmPW
            {
                get
                {
                    return (string)this["CrmPW"];
                }
            }

            /// <summary>Login and password of the application database (MOD_DB.xDBid/xDBpass, DB_CONNECTION); app.config holds them.</summary>
            [global::System.Configuration.ApplicationScopedSetting, DebuggerNonUserCode]
            public string AppDBID
            {
                get
                {
                    return (string)this["AppDBID"];
                }
            }

            [global::System.Configuration.ApplicationScopedSetting, DebuggerNonUserCode]
            public string AppDBPW
            {
                get
                {
                    return (string)this["AppDBPW"];
                }
            }
        }

        [Microsoft.VisualBasic.HideModuleName, DebuggerNonUserCode, StandardModule]
        internal sealed class MySettingsProperty
        {
            [HelpKeyword("My.Settings")]
            internal static MySettings Settings
            {
                get
                {
                    return MySettings.Default;
                }
            }
        }
    }
}

namespace SolveDex
{
    [StandardModule]
    internal sealed class MOD_API
    {
        [DllImport("user32.dll", CharSet = CharSet.Ansi, EntryPoint = "SetParent", ExactSpelling = true, SetLastError = true)]
        public static extern int SetParent(int hWndChild, int hWndNewParent);
    }

    [StandardModule]
    internal sealed class MOD_HELP
    {
        public static string hReturnStr;
    }
}
