/*
 * Lets a user view and change the stored first connection settings: server, database, port, login,
 * password, the two company codes, the user ID and the connection type. On Load,
 * MOD_XML.Read1stInfoXML fills the shared static fields of MOD_TYPE, and those values are copied
 * into the edit boxes. The apply button copies the boxes back into the same MOD_TYPE fields, has
 * MOD_XML.CreateXml1stInfo write them under the application's startup folder, and closes. The
 * cancel button closes without touching MOD_TYPE or the file.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace SolveDex
{
    /// <summary>
    /// Each control lives in a private field behind an internal property; the two button properties
    /// also attach their Click handlers.
    /// </summary>
    [DesignerGenerated]
    public class frm1stInfo_EDIT : Form
    {
        /// <summary>
        /// Nothing in this class ever assigns this container, so it stays null and Dispose skips
        /// it.
        /// </summary>
        private IContainer components;
        /// <summary>
        /// The attribute ties each backing field to the property of that name. Code assigns through
        /// the property, so the button setters can wire their events.
        /// </summary>
        [AccessedThroughProperty("Label5")]
        private Label _Label5;
        [AccessedThroughProperty("ComboBox1")]
        private ComboBox _ComboBox1;
        [AccessedThroughProperty("txtDBSERVER")]
        private DevExpress.XtraEditors.TextEdit _txtDBSERVER;
        [AccessedThroughProperty("Label1")]
        private Label _Label1;
        [AccessedThroughProperty("txtDBNAME")]
        private DevExpress.XtraEditors.TextEdit _txtDBNAME;
        [AccessedThroughProperty("Label6")]
        private Label _Label6;
        [AccessedThroughProperty("txtDBID")]
        private DevExpress.XtraEditors.TextEdit _txtDBID;
        [AccessedThroughProperty("Label7")]
        private Label _Label7;
        [AccessedThroughProperty("txtDBPASS")]
        private DevExpress.XtraEditors.TextEdit _txtDBPASS;
        [AccessedThroughProperty("txtCOMPANYIDOUT")]
        private DevExpress.XtraEditors.TextEdit _txtCOMPANYIDOUT;
        [AccessedThroughProperty("txtCOMPANYID")]
        private DevExpress.XtraEditors.TextEdit _txtCOMPANYID;
        [AccessedThroughProperty("txtUSERID")]
        private DevExpress.XtraEditors.TextEdit _txtUSERID;
        [AccessedThroughProperty("Label8")]
        private Label _Label8;
        [AccessedThroughProperty("Label9")]
        private Label _Label9;
        [AccessedThroughProperty("Label10")]
        private Label _Label10;
        [AccessedThroughProperty("Label11")]
        private Label _Label11;
        [AccessedThroughProperty("Button1")]
        private Button _Button1;
        [AccessedThroughProperty("Button2")]
        private Button _Button2;
        [AccessedThroughProperty("txtDBPORT")]
        private DevExpress.XtraEditors.TextEdit _txtDBPORT;
        [AccessedThroughProperty("Label2")]
        private Label _Label2;
        /// <summary>
        /// Holds a weak reference to every instance the constructor creates; entries are only added
        /// here, never removed.
        /// </summary>
        private static ArrayList __ENCList = new ArrayList();

        [DebuggerNonUserCode()]
        public frm1stInfo_EDIT()
        {
            // Subscribed before InitializeComponent but raised only when the form is first shown.
            // By then the designer defaults are set, so the saved values replace them.
            base.Load += new EventHandler(this.frm1stInfo_EDIT_Load);
            ArrayList obj = __ENCList;
            // The list is static and shared by all instances, so additions are serialized on it.
            lock (obj)
            {
                __ENCList.Add(new WeakReference(this));
            }
            // The designer code assigns controls through the properties, and that assignment is
            // what hooks Button1 and Button2 to their handlers.
            this.InitializeComponent();
        }

        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try
            {
                // Only managed disposal with a live container does work here; a finalizer call
                // with disposing false skips it.
                if (disposing && this.components != null)
                {
                    this.components.Dispose();
                }
            }
            finally
            {
                // Runs in finally so the base form is still released if disposing the container
                // throws.
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Builds the layout with each TextEdit's Properties inside BeginInit/EndInit and layout
        /// suspended until the end. The EditValue set on every box is overwritten on Load. Tab
        /// order follows TabIndex, not position: ComboBox1 (22) first, then the boxes top to
        /// bottom, the two buttons (38, 39), and txtDBPORT (41) last. EnterMoveNextControl makes
        /// Enter follow that order. ComboBox1's DropDownStyle is left at the default, DropDown,
        /// which allows free text.
        /// </summary>
        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            this.Label5 = new Label();
            this.ComboBox1 = new ComboBox();
            this.txtDBSERVER = new DevExpress.XtraEditors.TextEdit();
            this.Label1 = new Label();
            this.txtDBNAME = new DevExpress.XtraEditors.TextEdit();
            this.Label6 = new Label();
            this.txtDBID = new DevExpress.XtraEditors.TextEdit();
            this.Label7 = new Label();
            this.txtDBPASS = new DevExpress.XtraEditors.TextEdit();
            this.txtCOMPANYIDOUT = new DevExpress.XtraEditors.TextEdit();
            this.txtCOMPANYID = new DevExpress.XtraEditors.TextEdit();
            this.txtUSERID = new DevExpress.XtraEditors.TextEdit();
            this.Label8 = new Label();
            this.Label9 = new Label();
            this.Label10 = new Label();
            this.Label11 = new Label();
            this.Button1 = new Button();
            this.Button2 = new Button();
            this.txtDBPORT = new DevExpress.XtraEditors.TextEdit();
            this.Label2 = new Label();
            ((System.ComponentModel.ISupportInitialize)this.txtDBSERVER.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.txtDBNAME.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.txtDBID.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.txtDBPASS.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.txtCOMPANYIDOUT.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.txtCOMPANYID.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.txtUSERID.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.txtDBPORT.Properties).BeginInit();
            this.SuspendLayout();
            this.Label5.BackColor = Color.FromArgb(255, 255, 192);
            this.Label5.BorderStyle = BorderStyle.FixedSingle;
            this.Label5.Location = new Point(12, 220);
            this.Label5.Name = "Label5";
            this.Label5.Size = new Size(143, 21);
            this.Label5.TabIndex = 23;
            this.Label5.Text = "접속구분";
            this.Label5.TextAlign = ContentAlignment.MiddleCenter;
            this.ComboBox1.FormattingEnabled = true;
            this.ComboBox1.Items.AddRange(new object[] { "내부연결", "외부연결" });
            this.ComboBox1.Location = new Point(161, 220);
            this.ComboBox1.Name = "ComboBox1";
            this.ComboBox1.Size = new Size(260, 20);
            this.ComboBox1.TabIndex = 22;
            this.txtDBSERVER.EditValue = "ralvatroTrdTest";
            this.txtDBSERVER.EnterMoveNextControl = true;
            this.txtDBSERVER.Location = new Point(161, 9);
            this.txtDBSERVER.Name = "txtDBSERVER";
            this.txtDBSERVER.Size = new Size(260, 21);
            this.txtDBSERVER.TabIndex = 25;
            this.Label1.BackColor = Color.FromArgb(255, 255, 192);
            this.Label1.BorderStyle = BorderStyle.FixedSingle;
            this.Label1.Location = new Point(12, 9);
            this.Label1.Name = "Label1";
            this.Label1.Size = new Size(143, 21);
            this.Label1.TabIndex = 24;
            this.Label1.Text = "데이타서버";
            this.Label1.TextAlign = ContentAlignment.MiddleCenter;
            this.txtDBNAME.EditValue = "ralvatroTrdTest";
            this.txtDBNAME.EnterMoveNextControl = true;
            this.txtDBNAME.Location = new Point(161, 36);
            this.txtDBNAME.Name = "txtDBNAME";
            this.txtDBNAME.Size = new Size(260, 21);
            this.txtDBNAME.TabIndex = 27;
            this.Label6.BackColor = Color.FromArgb(255, 255, 192);
            this.Label6.BorderStyle = BorderStyle.FixedSingle;
            this.Label6.Location = new Point(12, 36);
            this.Label6.Name = "Label6";
            this.Label6.Size = new Size(143, 21);
            this.Label6.TabIndex = 26;
            this.Label6.Text = "디비명";
            this.Label6.TextAlign = ContentAlignment.MiddleCenter;
            this.txtDBID.EditValue = "ralvatroTrdTest";
            this.txtDBID.EnterMoveNextControl = true;
            this.txtDBID.Location = new Point(161, 85);
            this.txtDBID.Name = "txtDBID";
            this.txtDBID.Size = new Size(260, 21);
            this.txtDBID.TabIndex = 29;
            this.Label7.BackColor = Color.FromArgb(255, 255, 192);
            this.Label7.BorderStyle = BorderStyle.FixedSingle;
            this.Label7.Location = new Point(12, 85);
            this.Label7.Name = "Label7";
            this.Label7.Size = new Size(143, 21);
            this.Label7.TabIndex = 28;
            this.Label7.Text = "디비아이디";
            this.Label7.TextAlign = ContentAlignment.MiddleCenter;
            this.txtDBPASS.EditValue = "ralvatroTrdTest";
            this.txtDBPASS.EnterMoveNextControl = true;
            this.txtDBPASS.Location = new Point(161, 112);
            this.txtDBPASS.Name = "txtDBPASS";
            this.txtDBPASS.Size = new Size(260, 21);
            this.txtDBPASS.TabIndex = 30;
            this.txtCOMPANYIDOUT.EditValue = "ralvatroTrdTest";
            this.txtCOMPANYIDOUT.EnterMoveNextControl = true;
            this.txtCOMPANYIDOUT.Location = new Point(161, 139);
            this.txtCOMPANYIDOUT.Name = "txtCOMPANYIDOUT";
            this.txtCOMPANYIDOUT.Size = new Size(260, 21);
            this.txtCOMPANYIDOUT.TabIndex = 31;
            this.txtCOMPANYID.EditValue = "ralvatroTrdTest";
            this.txtCOMPANYID.EnterMoveNextControl = true;
            this.txtCOMPANYID.Location = new Point(161, 166);
            this.txtCOMPANYID.Name = "txtCOMPANYID";
            this.txtCOMPANYID.Size = new Size(260, 21);
            this.txtCOMPANYID.TabIndex = 32;
            this.txtUSERID.EditValue = "ralvatroTrdTest";
            this.txtUSERID.EnterMoveNextControl = true;
            this.txtUSERID.Location = new Point(161, 193);
            this.txtUSERID.Name = "txtUSERID";
            this.txtUSERID.Size = new Size(260, 21);
            this.txtUSERID.TabIndex = 33;
            this.Label8.BackColor = Color.FromArgb(255, 255, 192);
            this.Label8.BorderStyle = BorderStyle.FixedSingle;
            this.Label8.Location = new Point(12, 112);
            this.Label8.Name = "Label8";
            this.Label8.Size = new Size(143, 21);
            this.Label8.TabIndex = 34;
            this.Label8.Text = "디비암호";
            this.Label8.TextAlign = ContentAlignment.MiddleCenter;
            this.Label9.BackColor = Color.FromArgb(255, 255, 192);
            this.Label9.BorderStyle = BorderStyle.FixedSingle;
            this.Label9.Location = new Point(12, 139);
            this.Label9.Name = "Label9";
            this.Label9.Size = new Size(143, 21);
            this.Label9.TabIndex = 35;
            this.Label9.Text = "외부접속용 회사코드";
            this.Label9.TextAlign = ContentAlignment.MiddleCenter;
            this.Label10.BackColor = Color.FromArgb(255, 255, 192);
            this.Label10.BorderStyle = BorderStyle.FixedSingle;
            this.Label10.Location = new Point(12, 166);
            this.Label10.Name = "Label10";
            this.Label10.Size = new Size(143, 21);
            this.Label10.TabIndex = 36;
            this.Label10.Text = "업체코드";
            this.Label10.TextAlign = ContentAlignment.MiddleCenter;
            this.Label11.BackColor = Color.FromArgb(255, 255, 192);
            this.Label11.BorderStyle = BorderStyle.FixedSingle;
            this.Label11.Location = new Point(12, 193);
            this.Label11.Name = "Label11";
            this.Label11.Size = new Size(143, 21);
            this.Label11.TabIndex = 37;
            this.Label11.Text = "사용자아이디";
            this.Label11.TextAlign = ContentAlignment.MiddleCenter;
            this.Button1.Location = new Point(161, 257);
            this.Button1.Name = "Button1";
            this.Button1.Size = new Size(121, 39);
            this.Button1.TabIndex = 38;
            this.Button1.Text = "적용";
            this.Button1.UseVisualStyleBackColor = true;
            this.Button2.Location = new Point(303, 257);
            this.Button2.Name = "Button2";
            this.Button2.Size = new Size(118, 39);
            this.Button2.TabIndex = 39;
            this.Button2.Text = "취소";
            this.Button2.UseVisualStyleBackColor = true;
            this.txtDBPORT.EditValue = "ralvatroTrdTest";
            this.txtDBPORT.EnterMoveNextControl = true;
            this.txtDBPORT.Location = new Point(161, 61);
            this.txtDBPORT.Name = "txtDBPORT";
            this.txtDBPORT.Size = new Size(260, 21);
            this.txtDBPORT.TabIndex = 41;
            this.Label2.BackColor = Color.FromArgb(255, 255, 192);
            this.Label2.BorderStyle = BorderStyle.FixedSingle;
            this.Label2.Location = new Point(12, 61);
            this.Label2.Name = "Label2";
            this.Label2.Size = new Size(143, 21);
            this.Label2.TabIndex = 40;
            this.Label2.Text = "디비포트번호";
            this.Label2.TextAlign = ContentAlignment.MiddleCenter;
            this.AutoScaleDimensions = new SizeF(7f, 12f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(441, 331);
            this.Controls.Add(this.txtDBPORT);
            this.Controls.Add(this.Label2);
            this.Controls.Add(this.Button2);
            this.Controls.Add(this.Button1);
            this.Controls.Add(this.Label11);
            this.Controls.Add(this.Label10);
            this.Controls.Add(this.Label9);
            this.Controls.Add(this.Label8);
            this.Controls.Add(this.txtUSERID);
            this.Controls.Add(this.txtCOMPANYID);
            this.Controls.Add(this.txtCOMPANYIDOUT);
            this.Controls.Add(this.txtDBPASS);
            this.Controls.Add(this.txtDBID);
            this.Controls.Add(this.Label7);
            this.Controls.Add(this.txtDBNAME);
            this.Controls.Add(this.Label6);
            this.Controls.Add(this.txtDBSERVER);
            this.Controls.Add(this.Label1);
            this.Controls.Add(this.Label5);
            this.Controls.Add(this.ComboBox1);
            this.Name = "frm1stInfo_EDIT";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "dranotec 디비 접속정보 에디터  (관리자 전용)";
            ((System.ComponentModel.ISupportInitialize)this.txtDBSERVER.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.txtDBNAME.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.txtDBID.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.txtDBPASS.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.txtCOMPANYIDOUT.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.txtCOMPANYID.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.txtUSERID.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.txtDBPORT.Properties).EndInit();
            this.ResumeLayout(false);
        }

        internal virtual Label Label5
        {
            get
            {
                return this._Label5;
            }
            // Synchronized locks on the form instance while a setter runs; getters take no lock.
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._Label5 = value;
            }
        }

        internal virtual ComboBox ComboBox1
        {
            get
            {
                return this._ComboBox1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._ComboBox1 = value;
            }
        }

        internal virtual DevExpress.XtraEditors.TextEdit txtDBSERVER
        {
            get
            {
                return this._txtDBSERVER;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._txtDBSERVER = value;
            }
        }

        internal virtual Label Label1
        {
            get
            {
                return this._Label1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._Label1 = value;
            }
        }

        internal virtual DevExpress.XtraEditors.TextEdit txtDBNAME
        {
            get
            {
                return this._txtDBNAME;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._txtDBNAME = value;
            }
        }

        internal virtual Label Label6
        {
            get
            {
                return this._Label6;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._Label6 = value;
            }
        }

        internal virtual DevExpress.XtraEditors.TextEdit txtDBID
        {
            get
            {
                return this._txtDBID;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._txtDBID = value;
            }
        }

        internal virtual Label Label7
        {
            get
            {
                return this._Label7;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._Label7 = value;
            }
        }

        internal virtual DevExpress.XtraEditors.TextEdit txtDBPASS
        {
            get
            {
                return this._txtDBPASS;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._txtDBPASS = value;
            }
        }

        internal virtual DevExpress.XtraEditors.TextEdit txtCOMPANYIDOUT
        {
            get
            {
                return this._txtCOMPANYIDOUT;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._txtCOMPANYIDOUT = value;
            }
        }

        internal virtual DevExpress.XtraEditors.TextEdit txtCOMPANYID
        {
            get
            {
                return this._txtCOMPANYID;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._txtCOMPANYID = value;
            }
        }

        internal virtual DevExpress.XtraEditors.TextEdit txtUSERID
        {
            get
            {
                return this._txtUSERID;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._txtUSERID = value;
            }
        }

        internal virtual Label Label8
        {
            get
            {
                return this._Label8;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._Label8 = value;
            }
        }

        internal virtual Label Label9
        {
            get
            {
                return this._Label9;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._Label9 = value;
            }
        }

        internal virtual Label Label10
        {
            get
            {
                return this._Label10;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._Label10 = value;
            }
        }

        internal virtual Label Label11
        {
            get
            {
                return this._Label11;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._Label11 = value;
            }
        }

        internal virtual Button Button1
        {
            get
            {
                return this._Button1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // A new delegate is built each time, but removal still works because delegates to
                // the same method on the same instance compare equal.
                EventHandler value2 = new EventHandler(this.Button1_Click);
                // On the first assignment from InitializeComponent there is no earlier button, so
                // nothing is detached.
                if (this._Button1 != null)
                {
                    this._Button1.Click -= value2;
                }
                this._Button1 = value;
                // Assigning null only detaches the handler from the old button and attaches
                // nothing.
                if (this._Button1 != null)
                {
                    this._Button1.Click += value2;
                }
            }
        }

        internal virtual Button Button2
        {
            get
            {
                return this._Button2;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // Same swap pattern as Button1, bound to Button2_Click.
                EventHandler value2 = new EventHandler(this.Button2_Click);
                if (this._Button2 != null)
                {
                    this._Button2.Click -= value2;
                }
                this._Button2 = value;
                if (this._Button2 != null)
                {
                    this._Button2.Click += value2;
                }
            }
        }

        internal virtual DevExpress.XtraEditors.TextEdit txtDBPORT
        {
            get
            {
                return this._txtDBPORT;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._txtDBPORT = value;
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

        private void frm1stInfo_EDIT_Load(object sender, EventArgs e)
        {
            // Must run first: every line below copies whatever MOD_TYPE holds after the read.
            MOD_XML.Read1stInfoXML();
            this.txtDBSERVER.Text = MOD_TYPE.x1stServer;
            this.txtDBNAME.Text = MOD_TYPE.x1stDB;
            this.txtDBPORT.Text = MOD_TYPE.x1stDBPORT;
            this.txtDBID.Text = MOD_TYPE.x1stID;
            this.txtDBPASS.Text = MOD_TYPE.x1stPW;
            this.txtCOMPANYIDOUT.Text = MOD_TYPE.x1stCompanyIDout;
            this.txtCOMPANYID.Text = MOD_TYPE.x1stCompanyID;
            this.txtUSERID.Text = MOD_TYPE.x1stUSERID;
            // Set through Text, not SelectedIndex. With the DropDown style a stored value that
            // matches neither list item is still shown as typed text.
            this.ComboBox1.Text = MOD_TYPE.x1stCONTYPE;
        }

        private void Button1_Click(object sender, EventArgs e)
        {
            // Copies the boxes back field for field, mirroring the Load mapping. No check is made,
            // so empty text or a non-numeric port is stored as entered.
            MOD_TYPE.x1stServer = this.txtDBSERVER.Text;
            MOD_TYPE.x1stDB = this.txtDBNAME.Text;
            MOD_TYPE.x1stDBPORT = this.txtDBPORT.Text;
            MOD_TYPE.x1stID = this.txtDBID.Text;
            MOD_TYPE.x1stPW = this.txtDBPASS.Text;
            MOD_TYPE.x1stCompanyIDout = this.txtCOMPANYIDOUT.Text;
            MOD_TYPE.x1stCompanyID = this.txtCOMPANYID.Text;
            MOD_TYPE.x1stUSERID = this.txtUSERID.Text;
            MOD_TYPE.x1stCONTYPE = this.ComboBox1.Text;
            // The writer gets only the folder path, so all MOD_TYPE fields are assigned above
            // before it is called.
            MOD_XML.CreateXml1stInfo(Application.StartupPath);
            // Reached only if the write returns; if CreateXml1stInfo throws, the exception leaves
            // before Close and the form stays open.
            this.Close();
        }

        private void Button2_Click(object sender, EventArgs e)
        {
            // Edits in the boxes are discarded. MOD_TYPE keeps the values read on Load and nothing
            // is written.
            this.Close();
        }
    }
}
