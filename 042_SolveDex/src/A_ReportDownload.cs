/*
 * Shows a small progress window that, on its first activation, downloads every file listed for the
 * current site and selection, then closes. Load prepares the run folder, the first Activated event
 * enables a 200 ms timer, and the timer's first tick stops the timer and runs DownStart on the UI
 * thread. DownStart reads the startup XML settings and calls FileDownLoad. On success it writes
 * the version XML and closes the form; on failure it shows an error and ends the whole
 * application. FileDownLoad gets its connection data and file list through the shared MOD_DB.DT00
 * table and the MOD_TYPE globals, and fetches each file through MOD_DOWNLOAD while updating the
 * per-file and total progress controls.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using static DevExpress.XtraEditors.BaseEdit;
using Timer = System.Windows.Forms.Timer;

namespace SolveDex
{
    [DesignerGenerated]
    public class A_ReportDownload : Form
    {
        /// <summary>
        /// The Load and Activated handlers are wired before InitializeComponent, so they catch
        /// events raised once the form is shown. The instance is also added to the static list as a
        /// weak reference, under a lock on that list, so the list does not keep the form alive.
        /// </summary>
        [DebuggerNonUserCode()]
        public A_ReportDownload() : base()
        {
            Load += A_ReportDownload_Load;
            Activated += A_ReportDownload_Activated;

            ArrayList instanceList = __ENCList;
            lock (instanceList)
                __ENCList.Add(new WeakReference(this));
            InitializeComponent();
        }

        /// <summary>
        /// The designer container, which owns Timer1, is disposed only on explicit disposal.
        /// base.Dispose runs in finally, so the form's own cleanup still happens if disposing the
        /// container throws.
        /// </summary>
        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            // 구성 요소 목록을 정리합니다.
            try
            {
                if (disposing && components is object)
                {
                    components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Shared by every instance of this form and locked while adding; the shown code only ever
        /// adds weak references to it.
        /// </summary>
        private static ArrayList __ENCList = new ArrayList();
        // Windows Form 디자이너에 필요합니다.
        private IContainer components;
        // 참고: 다음 프로시저는 Windows Form 디자이너에 필요합니다.
        // 수정하려면 Windows Form 디자이너를 사용하십시오.  
        // 코드 편집기를 사용하여 수정하지 마십시오.
        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            components = new Container();
            var resources = new ComponentResourceManager(typeof(A_ReportDownload));
            GroupControl1 = new DevExpress.XtraEditors.GroupControl();
            PbarSingle = new DevExpress.XtraEditors.ProgressBarControl();
            LabelControl1 = new DevExpress.XtraEditors.LabelControl();
            labTOTAL = new DevExpress.XtraEditors.LabelControl();
            labSingle = new DevExpress.XtraEditors.LabelControl();
            PbarTOTAL = new DevExpress.XtraEditors.ProgressBarControl();
            Timer1 = new Timer(components);
            ((ISupportInitialize)GroupControl1).BeginInit();
            GroupControl1.SuspendLayout();
            ((ISupportInitialize)PbarSingle.Properties).BeginInit();
            ((ISupportInitialize)PbarTOTAL.Properties).BeginInit();
            SuspendLayout();
            // 
            // GroupControl1
            // 
            GroupControl1.Controls.Add(PbarSingle);
            GroupControl1.Controls.Add(LabelControl1);
            GroupControl1.Controls.Add(labTOTAL);
            GroupControl1.Controls.Add(labSingle);
            GroupControl1.Controls.Add(PbarTOTAL);
            GroupControl1.Location = new Point(12, 12);
            GroupControl1.Name = "GroupControl1";
            GroupControl1.Size = new Size(515, 194);
            GroupControl1.TabIndex = 62;
            GroupControl1.Text = "checking and download";
            // 
            // PbarSingle
            // 
            PbarSingle.Location = new Point(15, 88);
            PbarSingle.Name = "PbarSingle";
            PbarSingle.Properties.ShowTitle = true;
            PbarSingle.Size = new Size(485, 22);
            PbarSingle.TabIndex = 63;
            // 
            // LabelControl1
            // 
            LabelControl1.Appearance.BackColor = ColorTranslator.FromHtml("#FFFFC0");
            LabelControl1.Appearance.Options.UseBackColor = true;
            LabelControl1.Appearance.Options.UseTextOptions = true;
            LabelControl1.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            LabelControl1.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            LabelControl1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Flat;
            LabelControl1.Location = new Point(15, 155);
            LabelControl1.Name = "LabelControl1";
            LabelControl1.Size = new Size(485, 21);
            LabelControl1.TabIndex = 66;
            LabelControl1.Text = "Auto close when checking compleated";
            // 
            // labTOTAL
            // 
            this.labTOTAL.Appearance.BackColor = ColorTranslator.FromHtml("#C0C0FF");
            this.labTOTAL.Appearance.Options.UseBackColor = true;
            this.labTOTAL.Appearance.Options.UseTextOptions = true;
            this.labTOTAL.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.labTOTAL.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.labTOTAL.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Flat;
            this.labTOTAL.Location = new Point(15, 34);
            this.labTOTAL.Name = "labTOTAL";
            this.labTOTAL.Size = new Size(485, 21);
            this.labTOTAL.TabIndex = 65;
            this.labTOTAL.Text = "Download Status";
            // 
            // labSingle
            // 
            this.labSingle.Appearance.BackColor = ColorTranslator.FromHtml("#FFFFC0");
            this.labSingle.Appearance.Options.UseBackColor = true;
            this.labSingle.Appearance.Options.UseTextOptions = true;
            this.labSingle.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.labSingle.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.labSingle.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.labSingle.Location = new Point(15, 116);
            this.labSingle.Name = "labSingle";
            this.labSingle.Size = new Size(485, 23);
            this.labSingle.TabIndex = 64;
            this.labSingle.Text = "Download file";
            // 
            // PbarTOTAL
            // 
            PbarTOTAL.Location = new Point(15, 62);
            PbarTOTAL.Name = "PbarTOTAL";
            PbarTOTAL.Size = new Size(485, 24);
            PbarTOTAL.TabIndex = 62;
            // 
            // Timer1
            // 
            Timer1.Interval = 200;
            // 
            // A_ReportDownload
            // 
            AutoScaleMode = AutoScaleMode.None;
            ClientSize = new Size(539, 223);
            this.Controls.Add(GroupControl1);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Icon = (Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "A_ReportDownload";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Program version checking..        ";
            ((ISupportInitialize)GroupControl1).EndInit();
            GroupControl1.ResumeLayout(false);
            ((ISupportInitialize)PbarSingle.Properties).EndInit();
            ((ISupportInitialize)PbarTOTAL.Properties).EndInit();
            ResumeLayout(false);
        }

        /// <summary>
        /// Each designer control is exposed through a property whose setter is synchronized on the
        /// instance. FileDownLoad writes PbarSingle and labSingle back through these setters after
        /// passing them by ref.
        /// </summary>
        internal virtual DevExpress.XtraEditors.GroupControl GroupControl1
        {
            [DebuggerNonUserCode()]
            get
            {
                return _GroupControl1;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            [DebuggerNonUserCode()]
            set
            {
                _GroupControl1 = value;
            }
        }

        internal virtual DevExpress.XtraEditors.LabelControl labTOTAL
        {
            [DebuggerNonUserCode()]
            get
            {
                return _labTOTAL;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            [DebuggerNonUserCode()]
            set
            {
                _labTOTAL = value;
            }
        }

        internal virtual DevExpress.XtraEditors.LabelControl labSingle
        {
            [DebuggerNonUserCode()]
            get
            {
                return _labSingle;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            [DebuggerNonUserCode()]
            set
            {
                _labSingle = value;
            }
        }

        internal virtual DevExpress.XtraEditors.ProgressBarControl PbarSingle
        {
            [DebuggerNonUserCode()]
            get
            {
                return _PbarSingle;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            [DebuggerNonUserCode()]
            set
            {
                _PbarSingle = value;
            }
        }

        internal virtual DevExpress.XtraEditors.ProgressBarControl PbarTOTAL
        {
            [DebuggerNonUserCode()]
            get
            {
                return _PbarTOTAL;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            [DebuggerNonUserCode()]
            set
            {
                _PbarTOTAL = value;
            }
        }

        internal virtual DevExpress.XtraEditors.LabelControl LabelControl1
        {
            [DebuggerNonUserCode()]
            get
            {
                return _LabelControl1;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            [DebuggerNonUserCode()]
            set
            {
                _LabelControl1 = value;
            }
        }

        /// <summary>
        /// Unlike the other properties, this setter moves the Tick handler from the old timer to
        /// the new one. Assigning the timer in InitializeComponent is therefore what connects
        /// Timer1_Tick, and assigning null only detaches it.
        /// </summary>
        internal virtual Timer Timer1
        {
            [DebuggerNonUserCode()]
            get
            {
                return _Timer1;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            [DebuggerNonUserCode()]
            set
            {
                if (_Timer1 != null)
                {
                    _Timer1.Tick -= Timer1_Tick;
                }

                _Timer1 = value;
                if (_Timer1 != null)
                {
                    _Timer1.Tick += Timer1_Tick;
                }
            }
        }

        [AccessedThroughProperty("Timer1")]
        private Timer _Timer1;
        [AccessedThroughProperty("GroupControl1")]
        private DevExpress.XtraEditors.GroupControl _GroupControl1;
        [AccessedThroughProperty("labTOTAL")]
        private DevExpress.XtraEditors.LabelControl _labTOTAL;
        [AccessedThroughProperty("labSingle")]
        private DevExpress.XtraEditors.LabelControl _labSingle;
        [AccessedThroughProperty("PbarSingle")]
        private DevExpress.XtraEditors.ProgressBarControl _PbarSingle;
        [AccessedThroughProperty("PbarTOTAL")]
        private DevExpress.XtraEditors.ProgressBarControl _PbarTOTAL;
        [AccessedThroughProperty("LabelControl1")]
        private DevExpress.XtraEditors.LabelControl _LabelControl1;
        /// <summary>
        /// Acts only once the window handle exists. The timer is disabled before DownStart because
        /// DownStart blocks and FileDownLoad pumps messages with DoEvents, so a still-enabled timer
        /// could tick again and start a second download pass.
        /// </summary>
        private void Timer1_Tick(object sender, EventArgs e)
        {
            if (Created)
            {
                Timer1.Enabled = false;
                DownStart();
            }
        }

        /// <summary>
        /// Activated is raised each time the form regains focus. ActCheck, reset in Load, lets only
        /// the first activation start the timer, so later focus changes do not restart the update.
        /// </summary>
        private void A_ReportDownload_Activated(object sender, EventArgs e)
        {
            if (ActCheck == true)
                return;
            else
                ActCheck = true;
            MOD_COMMON.Delay(0.5f);

            // Update 시작.
            Timer1.Enabled = true;
        }

        /// <summary>
        /// The XML settings are read first because FileDownLoad uses the MOD_TYPE values they fill
        /// in. A false result, which includes any exception inside FileDownLoad, gets one generic
        /// message and ends the application.
        /// </summary>
        private void DownStart()
        {
            MOD_XML.Read1stInfoXML();
            if (FileDownLoad())
            {
                MOD_XML.CreateXmlVer();
                this.Close();
            }
            else
            {
                Interaction.MsgBox("Update error.", MsgBoxStyle.OkOnly, "DradaRaUpdate");
                this.Close();
                ProjectData.EndApp();
            }
        }

        private bool ActCheck;
        private string VerCheck;
        /// <summary>
        /// Load runs before the first Activated event, so the run folder is prepared before any
        /// download writes into it.
        /// </summary>
        private void A_ReportDownload_Load(object sender, EventArgs e)
        {
            ActCheck = false;
            MOD_DOWNLOAD.MakeFolderRPT(MOD_TYPE.JC_RUNFOLDER);
        }

        /// <summary>
        /// Returns true only when every row of the update list is processed without an exception.
        /// An empty lookup shows a message and returns false. Any exception abandons the remaining
        /// rows and returns false with no message.
        /// </summary>
        public bool FileDownLoad()
        {
            bool FileDownLoadRetVal = default;
            ProjectData.ClearProjectError();
            try
            {
                string UpFile;
                short mx;
                string mUpFile;
                string mTmpFile;
                short i;
                string mFromExt;
                string mToExt;
                string JC_HTTP;
                string mFolderDown;
                string mFolderUp;
                // Null MOD_TYPE values become empty strings, and each single quote is doubled
                // before the values go into the two queries below; for example, O'K becomes O''K.
                string companyId = (MOD_TYPE.x1stCompanyID ?? "").Replace("'", "''");
                string selection = (MOD_TYPE.x1stSEL ?? "").Replace("'", "''");

                // Exact, case-sensitive comparison, and the non-short-circuit | evaluates both
                // sides. Either literal selects the remote path, which overwrites the MOD_TYPE
                // connection globals from the first matching company row. Otherwise x1stServer and
                // the other globals keep their current values.
                if (Operators.CompareString(MOD_TYPE.x1stCONTYPE, "외부연결", false) == 0 | Operators.CompareString(MOD_TYPE.x1stCONTYPE, "REMOTE", false) == 0)
                {
                    MOD_DB.DT00 = MOD_DB.CustomSelectQueryJoinServer("select * from view_CompanyInfo where cid = '" + companyId + "'  and cidpgname = '" + selection + "' ");
                    // DT00 is disposed and left null instead of holding the empty result.
                    if (MOD_DB.DT00.Rows.Count == 0)
                    {
                        Interaction.MsgBox("Main Code  mismatch. ", MsgBoxStyle.OkOnly, "DradaRa Login");
                        MOD_DB.DT00.Dispose();
                        MOD_DB.DT00 = null;
                        return FileDownLoadRetVal;
                    }

                    MOD_TYPE.x1stServer = MOD_DB.DT00.Rows[0]["REMOTEIP"].ToString();
                    MOD_TYPE.x1stDB = MOD_DB.DT00.Rows[0]["dbname"].ToString();
                    MOD_TYPE.x1stDBPORT = MOD_DB.DT00.Rows[0]["dbport"].ToString();
                    MOD_TYPE.x1stID = MOD_DB.DT00.Rows[0]["dbid"].ToString();
                    MOD_TYPE.x1stPW = MOD_DB.DT00.Rows[0]["dbpw"].ToString();
                }

                // The update list is fetched for both connection types, and its rows stay in the
                // shared MOD_DB.DT00 after this method returns.
                MOD_DB.DT00 = MOD_DB.CustomSelectQuery("select * from A_1st_UpdateList where site = '" + companyId + "' and SEL = '" + selection + "' ");
                if (MOD_DB.DT00.Rows.Count == 0)
                {
                    Interaction.MsgBox("Code not found. ", MsgBoxStyle.OkOnly, "DradaRa Login");
                    MOD_DB.DT00.Dispose();
                    MOD_DB.DT00 = null;
                    return FileDownLoadRetVal;
                }

                // mx is the last row index, and i is a short. With 32,768 rows or more, a checked
                // cast throws OverflowException, which the catch below turns into a false result.
                mx = checked((short)(MOD_DB.DT00.Rows.Count - 1));
                for (i = 0; i <= mx; i = checked((short)(i + 1)))
                {
                    // Names and folders are upper-cased, so the URL and the local path both use
                    // upper-case forms however the values are stored.
                    UpFile = Strings.UCase(MOD_DB.DT00.Rows[i]["UPFILENAME"].ToString());
                    mFromExt = Strings.UCase(MOD_DB.DT00.Rows[i]["extfrom"].ToString());
                    mToExt = Strings.UCase(MOD_DB.DT00.Rows[i]["extto"].ToString());
                    JC_HTTP = "HTTP://" + MOD_TYPE.x1stServer + ":" + MOD_TYPE.JC_HTTP_PORT + "/" + MOD_TYPE.JC_HTTP_FOLDER;
                    mFolderUp = Strings.UCase(MOD_DB.DT00.Rows[i]["upfolder"].ToString());
                    mFolderDown = Strings.UCase(MOD_DB.DT00.Rows[i]["downfolder"].ToString());
                    if (Operators.CompareString(Strings.Trim(mFolderUp), "", false) == 0)
                    {
                        mUpFile = JC_HTTP + "/" + UpFile + ".ZIP";
                    }
                    else
                    {
                        mUpFile = JC_HTTP + "/" + mFolderUp + "/" + UpFile + ".ZIP";
                    }

                    // The local target has no .ZIP suffix: JC_RUNFOLDER\ABC, or JC_RUNFOLDER\D\ABC
                    // with download folder D. The last argument to RptDownLoad always appends
                    // mFolderDown, so it ends in a backslash when that folder is empty.
                    if (Operators.CompareString(Strings.Trim(mFolderDown), "", false) == 0)
                    {
                        mTmpFile = MOD_TYPE.JC_RUNFOLDER + @"\" + UpFile;
                    }
                    else
                    {
                        mTmpFile = MOD_TYPE.JC_RUNFOLDER + @"\" + mFolderDown + @"\" + UpFile;
                    }

                    // Properties cannot be passed by ref, so both controls are copied to locals
                    // and written back afterwards. This keeps the form's references in step if
                    // RptDownLoad replaces either one.
                    var buffer = PbarSingle;
                    var buffer2 = labSingle;
                    MOD_DOWNLOAD.RptDownLoad(ref buffer, ref buffer2, mUpFile, mTmpFile, MOD_TYPE.JC_RUNFOLDER + @"\" + mFolderDown);
                    labSingle = buffer2;
                    PbarSingle = buffer;
                    // Lets the form repaint and handle input between files while this loop holds
                    // the UI thread.
                    Application.DoEvents();
                    // Total progress after file i+1 of mx+1, rounded. With 4 rows, after the
                    // second file (i = 1) this is 2/4*100 = 50, shown as Progress : 2/4 ( 50% ).
                    short percent = checked((short)Math.Round((double)(i + 1) / (double)(mx + 1) * 100d));
                    labTOTAL.Text = "Progress : " + Conversions.ToString(checked(i + 1)) + "/" + Conversions.ToString(checked(mx + 1)) + " ( " + Conversions.ToString((int)percent) + "% )";
                    PbarTOTAL.Text = Conversions.ToString((int)percent);
                    // Blocks the UI thread for 200 ms after each file, so n files add n × 200 ms
                    // to the run.
                    Thread.Sleep(200);
                }

                // Reached only after the loop has finished every row.
                FileDownLoadRetVal = true;
            }
            catch (Exception ex)
            {
                // The exception is recorded and immediately cleared, so nothing of it survives and
                // the caller sees only the false result.
                ProjectData.SetProjectError(ex);
                ProjectData.ClearProjectError();
            }

            return FileDownLoadRetVal;
        }
    }
}
