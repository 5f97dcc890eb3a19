/*
 * Runs sign-in through shared static state. Load reads the installation's settings first. Each
 * button then calls CheckUser, which opens the login connection MOD_DB.scn2 and looks up the typed
 * user. A login chains ReadMyCompanyList, SelectCompany and ReadCompanyProgram in that order,
 * because the later steps read what the earlier ones stored in MOD_TYPE; it then closes scn2,
 * hides the form, shows the updater modally and closes. The setup path closes scn2 right after the
 * user check and decides on the stored group alone. Queries reuse the shared command SCMD2 and
 * table DT01.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace SolveDex
{
    /// <summary>
    /// The start form. Logging in checks the user against a_webcrm_user, finds the company of this installation
    /// (1stinfo.xml) among the user's companies, takes the company's database and program settings into the
    /// MOD_TYPE.JC_* fields and runs the updater. An administrator may open the connection settings editor.
    /// </summary>
    [DesignerGenerated]
    public class frmLOGIN : Form
    {
        /// <summary>The a_webcrm_user group whose members may edit the connection settings.</summary>
        private const string ADMIN_GP = "ADMIN";

        /// <summary>
        /// Disposed with the form only when set; InitializeComponent here never assigns it, so it
        /// stays null.
        /// </summary>
        private IContainer components;
        /// <summary>
        /// Each control field is reached through the property named in its attribute; the three
        /// button properties also move their Click handlers in the setter.
        /// </summary>
        [AccessedThroughProperty("Label1")]
        private Label _Label1;
        [AccessedThroughProperty("Label2")]
        private Label _Label2;
        [AccessedThroughProperty("txtID")]
        private TextBox _txtID;
        [AccessedThroughProperty("txtPW")]
        private TextBox _txtPW;
        [AccessedThroughProperty("btnLOGIN")]
        private Button _btnLOGIN;
        [AccessedThroughProperty("btnSETUP")]
        private Button _btnSETUP;
        [AccessedThroughProperty("btnEXIT")]
        private Button _btnEXIT;
        [AccessedThroughProperty("labMSG")]
        private Label _labMSG;
        /// <summary>
        /// Shared by all instances; every constructed form adds a weak reference to itself under a
        /// lock, and a weak reference does not keep a closed form alive.
        /// </summary>
        private static ArrayList __ENCList = new ArrayList();

        [DebuggerNonUserCode()]
        public frmLOGIN()
        {
            // Subscribed before the controls exist, so the settings file is read when the form
            // first loads, before any button can be clicked.
            base.Load += new EventHandler(this.frmLOGIN_Load);
            ArrayList obj = __ENCList;
            lock (obj)
            {
                __ENCList.Add(new WeakReference(this));
            }
            // The controls are assigned through the properties, so the button setters run here and
            // attach the Click handlers.
            this.InitializeComponent();
        }

        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            // The finally block makes sure base disposal runs even if disposing the components
            // throws.
            try
            {
                if (disposing && this.components != null)
                {
                    this.components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Builds the fixed-size, non-maximizable window; AcceptButton is the login button, so
        /// Enter in either text box logs in, and the password box masks input with '*'.
        /// </summary>
        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            this.Label1 = new Label();
            this.Label2 = new Label();
            this.txtID = new TextBox();
            this.txtPW = new TextBox();
            this.btnLOGIN = new Button();
            this.btnSETUP = new Button();
            this.btnEXIT = new Button();
            this.labMSG = new Label();
            this.SuspendLayout();
            this.Label1.BackColor = Color.FromArgb(255, 255, 192);
            this.Label1.BorderStyle = BorderStyle.FixedSingle;
            this.Label1.Location = new Point(12, 12);
            this.Label1.Name = "Label1";
            this.Label1.Size = new Size(110, 21);
            this.Label1.TabIndex = 0;
            this.Label1.Text = "아이디";
            this.Label1.TextAlign = ContentAlignment.MiddleCenter;
            this.txtID.Location = new Point(128, 12);
            this.txtID.Name = "txtID";
            this.txtID.Size = new Size(220, 21);
            this.txtID.TabIndex = 1;
            this.Label2.BackColor = Color.FromArgb(255, 255, 192);
            this.Label2.BorderStyle = BorderStyle.FixedSingle;
            this.Label2.Location = new Point(12, 39);
            this.Label2.Name = "Label2";
            this.Label2.Size = new Size(110, 21);
            this.Label2.TabIndex = 2;
            this.Label2.Text = "비밀번호";
            this.Label2.TextAlign = ContentAlignment.MiddleCenter;
            this.txtPW.Location = new Point(128, 39);
            this.txtPW.Name = "txtPW";
            this.txtPW.PasswordChar = '*';
            this.txtPW.Size = new Size(220, 21);
            this.txtPW.TabIndex = 3;
            this.btnLOGIN.Location = new Point(12, 72);
            this.btnLOGIN.Name = "btnLOGIN";
            this.btnLOGIN.Size = new Size(110, 34);
            this.btnLOGIN.TabIndex = 4;
            this.btnLOGIN.Text = "로그인";
            this.btnLOGIN.UseVisualStyleBackColor = true;
            this.btnSETUP.Location = new Point(128, 72);
            this.btnSETUP.Name = "btnSETUP";
            this.btnSETUP.Size = new Size(107, 34);
            this.btnSETUP.TabIndex = 5;
            this.btnSETUP.Text = "접속설정";
            this.btnSETUP.UseVisualStyleBackColor = true;
            this.btnEXIT.Location = new Point(241, 72);
            this.btnEXIT.Name = "btnEXIT";
            this.btnEXIT.Size = new Size(107, 34);
            this.btnEXIT.TabIndex = 6;
            this.btnEXIT.Text = "종료";
            this.btnEXIT.UseVisualStyleBackColor = true;
            this.labMSG.ForeColor = Color.Red;
            this.labMSG.Location = new Point(12, 115);
            this.labMSG.Name = "labMSG";
            this.labMSG.Size = new Size(336, 21);
            this.labMSG.TabIndex = 7;
            this.labMSG.TextAlign = ContentAlignment.MiddleCenter;
            this.AcceptButton = this.btnLOGIN;
            this.AutoScaleDimensions = new SizeF(7f, 12f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(360, 145);
            this.Controls.Add(this.labMSG);
            this.Controls.Add(this.btnEXIT);
            this.Controls.Add(this.btnSETUP);
            this.Controls.Add(this.btnLOGIN);
            this.Controls.Add(this.txtPW);
            this.Controls.Add(this.Label2);
            this.Controls.Add(this.txtID);
            this.Controls.Add(this.Label1);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "frmLOGIN";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "DradaRa Login";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        internal virtual Label Label1
        {
            get
            {
                return this._Label1;
            }
            // Synchronized makes each setter lock on the form instance while it stores the
            // control.
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._Label1 = value;
            }
        }

        internal virtual Label Label2
        {
            get
            {
                return this._Label2;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._Label2 = value;
            }
        }

        internal virtual TextBox txtID
        {
            get
            {
                return this._txtID;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._txtID = value;
            }
        }

        internal virtual TextBox txtPW
        {
            get
            {
                return this._txtPW;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._txtPW = value;
            }
        }

        internal virtual Button btnLOGIN
        {
            get
            {
                return this._btnLOGIN;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // The handler is removed from the old button and added to the new one, so
                // replacing the button moves the handler and assigning null unhooks it; removal
                // matches because delegates with the same target and method are equal.
                EventHandler value2 = new EventHandler(this.btnLOGIN_Click);
                if (this._btnLOGIN != null)
                {
                    this._btnLOGIN.Click -= value2;
                }
                this._btnLOGIN = value;
                if (this._btnLOGIN != null)
                {
                    this._btnLOGIN.Click += value2;
                }
            }
        }

        internal virtual Button btnSETUP
        {
            get
            {
                return this._btnSETUP;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // Same pattern as btnLOGIN: the setup handler follows whichever button is
                // assigned.
                EventHandler value2 = new EventHandler(this.btnSETUP_Click);
                if (this._btnSETUP != null)
                {
                    this._btnSETUP.Click -= value2;
                }
                this._btnSETUP = value;
                if (this._btnSETUP != null)
                {
                    this._btnSETUP.Click += value2;
                }
            }
        }

        internal virtual Button btnEXIT
        {
            get
            {
                return this._btnEXIT;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // Same pattern for the exit handler.
                EventHandler value2 = new EventHandler(this.btnEXIT_Click);
                if (this._btnEXIT != null)
                {
                    this._btnEXIT.Click -= value2;
                }
                this._btnEXIT = value;
                if (this._btnEXIT != null)
                {
                    this._btnEXIT.Click += value2;
                }
            }
        }

        internal virtual Label labMSG
        {
            get
            {
                return this._labMSG;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._labMSG = value;
            }
        }

        private void frmLOGIN_Load(object sender, EventArgs e)
        {
            // The login later compares against MOD_TYPE.x1stCompanyID and x1stSEL as this
            // installation's company and program.
            MOD_XML.Read1stInfoXML();
        }

        private void btnLOGIN_Click(object sender, EventArgs e)
        {
            // Cleared first so a message from an earlier attempt does not stay on screen.
            this.labMSG.Text = "";
            // CheckUser has already shown its own message, and has closed scn2 where it opened it.
            if (!this.CheckUser())
            {
                return;
            }
            // Short-circuit: SelectCompany runs only when the company list was read, and both
            // failures show the same message.
            if (!MOD_DB.ReadMyCompanyList() || !this.SelectCompany(MOD_TYPE.x1stCompanyID))
            {
                this.labMSG.Text = "이 업체에 등록된 사용자가 아닙니다.";
                return;
            }
            // Uses the CID of the company SelectCompany just stored, so this step must come after
            // it.
            if (!this.ReadCompanyProgram(MOD_TYPE.x_user_now_company.CID, MOD_TYPE.x1stSEL))
            {
                this.labMSG.Text = "업체 프로그램 정보가 없습니다.";
                return;
            }
            // The login connection is closed before the updater runs.
            MOD_DB.scn2.Close();
            // Hidden rather than closed while the modal updater runs; the form closes only after
            // the updater dialog returns and is disposed.
            this.Hide();
            A_ReportDownload updater = new A_ReportDownload();
            updater.ShowDialog();
            updater.Dispose();
            this.Close();
        }

        /// <summary>
        /// The connection settings are for administrators only: the ID and password typed must be an ADMIN_GP
        /// user's.
        /// </summary>
        private void btnSETUP_Click(object sender, EventArgs e)
        {
            this.labMSG.Text = "";
            if (!this.CheckUser())
            {
                return;
            }
            // Closed at once, because the group check below reads only MOD_TYPE.x_user and not the
            // database.
            MOD_DB.scn2.Close();
            // CompareString with false compares exactly and case-sensitively and returns 0 on a
            // match, so a group stored as "admin" is refused.
            if (Operators.CompareString(MOD_TYPE.x_user.GP, ADMIN_GP, false) != 0)
            {
                this.labMSG.Text = "관리자만 접속설정을 바꿀 수 있습니다.";
                return;
            }
            frm1stInfo_EDIT editor = new frm1stInfo_EDIT();
            editor.ShowDialog();
            editor.Dispose();
        }

        private void btnEXIT_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>Opens the login database and looks the user up; a refusal is shown and the password cleared.</summary>
        private bool CheckUser()
        {
            // If the connection cannot be opened, there is nothing to close before returning.
            if (!MOD_DB.DB_CONNECTION2())
            {
                this.labMSG.Text = "로그인 서버에 연결할 수 없습니다.";
                return false;
            }
            // A refusal closes scn2 so the next attempt opens it anew; the password box is emptied
            // and focused for retyping.
            if (!MOD_DB.ReadUserList(this.txtID.Text, this.txtPW.Text))
            {
                MOD_DB.scn2.Close();
                this.labMSG.Text = "아이디 또는 비밀번호가 맞지 않습니다.";
                this.txtPW.Text = "";
                this.txtPW.Focus();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Takes the user's company tCID from MOD_TYPE.x_user_Clist as the current one, with its database
        /// settings.
        /// </summary>
        private bool SelectCompany(string tCID)
        {
            // With three companies the loop visits indexes 0 to 2; with an empty array loopLmt is
            // -1, the loop does not run and the result is false.
            int loopLmt = MOD_TYPE.x_user_Clist.Length - 1;
            for (int i = 0; i <= loopLmt; i++)
            {
                // Exact, case-sensitive match on CID; if two entries share the CID, the first one
                // wins.
                if (Operators.CompareString(MOD_TYPE.x_user_Clist[i].CID, tCID, false) == 0)
                {
                    MOD_TYPE.x_user_now_company = MOD_TYPE.x_user_Clist[i];
                    // The chosen company's server, database name, login, password and port become
                    // the JC_* database settings.
                    MOD_TYPE.JC_DBSERVER = MOD_TYPE.x_user_now_company.RIP;
                    MOD_TYPE.JC_DBNAME = MOD_TYPE.x_user_now_company.DNAME;
                    MOD_TYPE.JC_DBID = MOD_TYPE.x_user_now_company.DID;
                    MOD_TYPE.JC_DBPW = MOD_TYPE.x_user_now_company.DPW;
                    MOD_TYPE.JC_DBPORT = MOD_TYPE.x_user_now_company.RPORT;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads the company's program settings (run folder, version, FTP and HTTP servers) from
        /// view_CompanyInfo, the view the updater also reads, through the login connection SCMD2.
        /// </summary>
        private bool ReadCompanyProgram(string tCID, string tSEL)
        {
            // The company and program values go in as the parameters @CID and @SEL, not as text in
            // the SQL.
            MOD_DB.SQL = "";
            MOD_DB.SQL += " Select * from view_CompanyInfo ";
            MOD_DB.SQL += " where cid=@CID";
            MOD_DB.SQL += "   and cidpgname=@SEL ";
            MOD_DB.SCMD2.CommandText = MOD_DB.SQL;
            // SCMD2 is shared, so earlier parameters are cleared; adding @CID again without this
            // would give a duplicate name.
            MOD_DB.SCMD2.Parameters.Clear();
            // A null id is sent as an empty string, which finds only rows whose cid is empty.
            MOD_DB.SCMD2.Parameters.AddWithValue("@CID", tCID ?? "");
            MOD_DB.SCMD2.Parameters.AddWithValue("@SEL", tSEL ?? "");
            // Reset drops the rows and columns from the table's last use, and Load then rebuilds
            // the schema from this reader.
            MOD_DB.DT01.Reset();
            MOD_DB.DT01.Load(MOD_DB.SCMD2.ExecuteReader());
            // No row means the company has no such program; if several rows match, only the first
            // is used.
            if (MOD_DB.DT01.Rows.Count == 0)
            {
                MOD_DB.DT01.Dispose();
                return false;
            }
            DataRow row = MOD_DB.DT01.Rows[0];
            // A DBNull column gives an empty string through ToString, so a missing setting becomes
            // "".
            MOD_TYPE.JC_RUNPG = row["RUNPG"].ToString();
            MOD_TYPE.JC_RUNFOLDER = row["RUNFOLDER"].ToString();
            MOD_TYPE.JC_PGVER = row["PGVER"].ToString();
            MOD_TYPE.JC_LOGINEXE = row["LOGINEXE"].ToString();
            MOD_TYPE.JC_FTP_PORT = row["FTP_PORT"].ToString();
            MOD_TYPE.JC_FTP_ID = row["FTP_ID"].ToString();
            MOD_TYPE.JC_FTP_PW = row["FTP_PW"].ToString();
            MOD_TYPE.JC_FTP_FOLDER = row["FTP_FOLDER"].ToString();
            MOD_TYPE.JC_HTTP_PORT = row["HTTP_PORT"].ToString();
            MOD_TYPE.JC_HTTP_ID = row["HTTP_ID"].ToString();
            MOD_TYPE.JC_HTTP_PW = row["HTTP_PW"].ToString();
            MOD_TYPE.JC_HTTP_FOLDER = row["HTTP_FOLDER"].ToString();
            // DT01 is disposed on both exits; the next call starts again with Reset.
            MOD_DB.DT01.Dispose();
            return true;
        }
    }
}
