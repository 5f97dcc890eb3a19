/*
 * Edits the display, header, grid-line and calculation settings of the active SheetView of a
 * spread, which is found from a Node through Util.GetSpread. When the form loads, Init copies each
 * sheet property into its matching control. Apply copies the values back in the same grouping and
 * then calls Util.UpdateSpread. Both the OK and Apply buttons call Apply, while Cancel closes
 * without writing anything. ValueChanged handlers keep the corner row and column counts mirrored
 * to the header counts, and cap each frozen count at the current row or column count. A Validating
 * handler keeps focus in the maximum-change box until its text parses as a non-negative number.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Web.UI;
using System.Web.UI.WebControls;
using FarPoint.Web.Spread;

namespace FarPoint.Web.Spread.Design4
{
    /// <summary>
    /// Fixed modal dialog whose AcceptButton is OK and CancelButton is Cancel, so Enter and Escape
    /// map onto those buttons; it opens centred on its parent.
    /// </summary>
    internal class SheetViewSettings : System.Windows.Forms.Form
    {
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.TabPage tabPage4;
        private System.Windows.Forms.TabPage tabPage5;
        /// <summary>
        /// Its ValueChanged handler lowers nudFrozenRowCount.Maximum to this value, so the frozen
        /// row count can never exceed the row count shown here.
        /// </summary>
        private System.Windows.Forms.NumericUpDown nudRowCount;
        private System.Windows.Forms.Label label2;
        /// <summary>
        /// Its ValueChanged handler lowers nudFrozenColumnCount.Maximum to this value, so the
        /// frozen column count can never exceed the column count shown here.
        /// </summary>
        private System.Windows.Forms.NumericUpDown nudColumnCount;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnApply;
        private System.Windows.Forms.CheckBox chbProtect;
        private System.Windows.Forms.NumericUpDown nudFrozenRowCount;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.NumericUpDown nudFrozenColumnCount;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.RadioButton rbExtendedSelect;
        private System.Windows.Forms.RadioButton rbMultiSelect;
        private System.Windows.Forms.RadioButton rbSingleSelect;
        private System.Windows.Forms.RadioButton rbRowMode;
        private System.Windows.Forms.RadioButton rbReadOnly;
        private System.Windows.Forms.RadioButton rbNormal;
        private FarPoint.Web.Spread.Design4.Editor.ColorPicker1 cpSelectionForeColor;
        private System.Windows.Forms.Label label8;
        private FarPoint.Web.Spread.Design4.Editor.ColorPicker1 cpSelectionBackColor;
        private System.Windows.Forms.Label label7;
        private FarPoint.Web.Spread.Design4.Editor.ColorPicker1 cpLockForeColor;
        private System.Windows.Forms.Label label6;
        private FarPoint.Web.Spread.Design4.Editor.ColorPicker1 cpLockBackColor;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TabControl tabControl2;
        private System.Windows.Forms.TabPage tabPage6;
        private System.Windows.Forms.GroupBox groupBox2;
        /// <summary>
        /// Mirrored both ways with nudCRowCount; changing either one sets the other to the same
        /// value.
        /// </summary>
        private System.Windows.Forms.NumericUpDown nudCHRowCount;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TabPage tabPage7;
        private System.Windows.Forms.TabPage tabPage8;
        private System.Windows.Forms.TabPage tabPage9;
        private System.Windows.Forms.TabPage tabPage10;
        private System.Windows.Forms.NumericUpDown nudCHFilterIndex;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.CheckBox chbCHVisible;
        private System.Windows.Forms.NumericUpDown nudCHStartNumber;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.NumericUpDown nudCHAutoIndex;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.RadioButton rbCHLetters;
        private System.Windows.Forms.RadioButton rbCHNumbers;
        private System.Windows.Forms.RadioButton rbCHBlank;
        private System.Windows.Forms.CheckBox chbRHVisible;
        private System.Windows.Forms.NumericUpDown nudRHStartNumber;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.NumericUpDown nudRHAutoIndex;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.RadioButton rbRHLetters;
        private System.Windows.Forms.RadioButton rbRHNumbers;
        private System.Windows.Forms.RadioButton rbRHBlank;
        /// <summary>
        /// Mirrored both ways with nudCColumnCount; changing either one sets the other to the same
        /// value.
        /// </summary>
        private System.Windows.Forms.NumericUpDown nudRHColumnCount;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.CheckBox chbCAllowTableCorner;
        private System.Windows.Forms.NumericUpDown nudCColumnCount;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.NumericUpDown nudCRowCount;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.CheckBox chbCFVisible;
        private System.Windows.Forms.NumericUpDown nudCFRowCount;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.CheckBox chbGFVisible;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.RadioButton rbBoth;
        private System.Windows.Forms.RadioButton rbVertical;
        private System.Windows.Forms.RadioButton rbHorizontal;
        private System.Windows.Forms.RadioButton rbNone;
        private FarPoint.Web.Spread.Design4.Editor.ColorPicker1 cpGridLineColor;
        private System.Windows.Forms.Label label20;
        /// <summary>
        /// Init enables this group only when the sheet's data model implements IExpressionSupport,
        /// and Apply writes the reference style only while the group is enabled.
        /// </summary>
        private System.Windows.Forms.GroupBox gpReferenceStyle;
        private System.Windows.Forms.NumericUpDown nudMaxIterations;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.CheckBox chbIteration;
        private System.Windows.Forms.CheckBox chbAutoCalculation;
        private System.Windows.Forms.RadioButton rbR1C1;
        private System.Windows.Forms.RadioButton rbA1;
        private System.Windows.Forms.CheckBox chbAllowPage;
        private System.Windows.Forms.NumericUpDown nudPageSize;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.CheckBox chbAllowSort;
        /// <summary>
        /// Shows the validation message beside txtMaxChange; it is created inside the components
        /// container, so Dispose releases it.
        /// </summary>
        private System.Windows.Forms.ErrorProvider errorProvider1;
        /// <summary>
        /// A free text box rather than a NumericUpDown, so its content is checked in
        /// txtMaxChange_Validating and converted with double.Parse in Apply.
        /// </summary>
        private System.Windows.Forms.TextBox txtMaxChange;
        /// <summary>
        /// Node from which Util.GetSpread finds the spread being edited; Init and Apply both look
        /// the spread up again through it on every call.
        /// </summary>
        private Node _root;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // The components container is released only on an explicit dispose; when disposing is
            // false, control goes straight to the base class.
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows フォーム デザイナで生成されたコード
        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            tabControl1 = new System.Windows.Forms.TabControl();
            tabPage1 = new System.Windows.Forms.TabPage();
            chbAllowSort = new System.Windows.Forms.CheckBox();
            nudPageSize = new System.Windows.Forms.NumericUpDown();
            label13 = new System.Windows.Forms.Label();
            chbAllowPage = new System.Windows.Forms.CheckBox();
            chbProtect = new System.Windows.Forms.CheckBox();
            nudFrozenRowCount = new System.Windows.Forms.NumericUpDown();
            label3 = new System.Windows.Forms.Label();
            nudFrozenColumnCount = new System.Windows.Forms.NumericUpDown();
            label4 = new System.Windows.Forms.Label();
            nudRowCount = new System.Windows.Forms.NumericUpDown();
            label2 = new System.Windows.Forms.Label();
            nudColumnCount = new System.Windows.Forms.NumericUpDown();
            label1 = new System.Windows.Forms.Label();
            groupBox1 = new System.Windows.Forms.GroupBox();
            rbExtendedSelect = new System.Windows.Forms.RadioButton();
            rbMultiSelect = new System.Windows.Forms.RadioButton();
            rbSingleSelect = new System.Windows.Forms.RadioButton();
            rbRowMode = new System.Windows.Forms.RadioButton();
            rbReadOnly = new System.Windows.Forms.RadioButton();
            rbNormal = new System.Windows.Forms.RadioButton();
            tabPage2 = new System.Windows.Forms.TabPage();
            cpSelectionForeColor = new FarPoint.Web.Spread.Design4.Editor.ColorPicker1();
            label8 = new System.Windows.Forms.Label();
            label7 = new System.Windows.Forms.Label();
            label6 = new System.Windows.Forms.Label();
            label5 = new System.Windows.Forms.Label();
            cpSelectionBackColor = new FarPoint.Web.Spread.Design4.Editor.ColorPicker1();
            cpLockForeColor = new FarPoint.Web.Spread.Design4.Editor.ColorPicker1();
            cpLockBackColor = new FarPoint.Web.Spread.Design4.Editor.ColorPicker1();
            tabPage3 = new System.Windows.Forms.TabPage();
            tabControl2 = new System.Windows.Forms.TabControl();
            tabPage6 = new System.Windows.Forms.TabPage();
            nudCHFilterIndex = new System.Windows.Forms.NumericUpDown();
            label14 = new System.Windows.Forms.Label();
            chbCHVisible = new System.Windows.Forms.CheckBox();
            nudCHStartNumber = new System.Windows.Forms.NumericUpDown();
            label12 = new System.Windows.Forms.Label();
            nudCHAutoIndex = new System.Windows.Forms.NumericUpDown();
            label11 = new System.Windows.Forms.Label();
            groupBox2 = new System.Windows.Forms.GroupBox();
            rbCHLetters = new System.Windows.Forms.RadioButton();
            rbCHNumbers = new System.Windows.Forms.RadioButton();
            rbCHBlank = new System.Windows.Forms.RadioButton();
            nudCHRowCount = new System.Windows.Forms.NumericUpDown();
            label9 = new System.Windows.Forms.Label();
            tabPage7 = new System.Windows.Forms.TabPage();
            chbRHVisible = new System.Windows.Forms.CheckBox();
            nudRHStartNumber = new System.Windows.Forms.NumericUpDown();
            label10 = new System.Windows.Forms.Label();
            nudRHAutoIndex = new System.Windows.Forms.NumericUpDown();
            label15 = new System.Windows.Forms.Label();
            groupBox3 = new System.Windows.Forms.GroupBox();
            rbRHLetters = new System.Windows.Forms.RadioButton();
            rbRHNumbers = new System.Windows.Forms.RadioButton();
            rbRHBlank = new System.Windows.Forms.RadioButton();
            nudRHColumnCount = new System.Windows.Forms.NumericUpDown();
            label16 = new System.Windows.Forms.Label();
            tabPage8 = new System.Windows.Forms.TabPage();
            nudCColumnCount = new System.Windows.Forms.NumericUpDown();
            label18 = new System.Windows.Forms.Label();
            nudCRowCount = new System.Windows.Forms.NumericUpDown();
            label17 = new System.Windows.Forms.Label();
            chbCAllowTableCorner = new System.Windows.Forms.CheckBox();
            tabPage9 = new System.Windows.Forms.TabPage();
            chbCFVisible = new System.Windows.Forms.CheckBox();
            nudCFRowCount = new System.Windows.Forms.NumericUpDown();
            label19 = new System.Windows.Forms.Label();
            tabPage10 = new System.Windows.Forms.TabPage();
            chbGFVisible = new System.Windows.Forms.CheckBox();
            tabPage4 = new System.Windows.Forms.TabPage();
            cpGridLineColor = new FarPoint.Web.Spread.Design4.Editor.ColorPicker1();
            label20 = new System.Windows.Forms.Label();
            groupBox4 = new System.Windows.Forms.GroupBox();
            rbBoth = new System.Windows.Forms.RadioButton();
            rbVertical = new System.Windows.Forms.RadioButton();
            rbHorizontal = new System.Windows.Forms.RadioButton();
            rbNone = new System.Windows.Forms.RadioButton();
            tabPage5 = new System.Windows.Forms.TabPage();
            txtMaxChange = new System.Windows.Forms.TextBox();
            gpReferenceStyle = new System.Windows.Forms.GroupBox();
            rbR1C1 = new System.Windows.Forms.RadioButton();
            rbA1 = new System.Windows.Forms.RadioButton();
            nudMaxIterations = new System.Windows.Forms.NumericUpDown();
            label22 = new System.Windows.Forms.Label();
            label21 = new System.Windows.Forms.Label();
            chbIteration = new System.Windows.Forms.CheckBox();
            chbAutoCalculation = new System.Windows.Forms.CheckBox();
            btnCancel = new System.Windows.Forms.Button();
            btnOK = new System.Windows.Forms.Button();
            btnApply = new System.Windows.Forms.Button();
            errorProvider1 = new System.Windows.Forms.ErrorProvider( components );
            tabControl1.SuspendLayout();
            tabPage1.SuspendLayout();
            ( (System.ComponentModel.ISupportInitialize)( nudPageSize ) ).BeginInit();
            ( (System.ComponentModel.ISupportInitialize)( nudFrozenRowCount ) ).BeginInit();
            ( (System.ComponentModel.ISupportInitialize)( nudFrozenColumnCount ) ).BeginInit();
            ( (System.ComponentModel.ISupportInitialize)( nudRowCount ) ).BeginInit();
            ( (System.ComponentModel.ISupportInitialize)( nudColumnCount ) ).BeginInit();
            groupBox1.SuspendLayout();
            tabPage2.SuspendLayout();
            tabPage3.SuspendLayout();
            tabControl2.SuspendLayout();
            tabPage6.SuspendLayout();
            ( (System.ComponentModel.ISupportInitialize)( nudCHFilterIndex ) ).BeginInit();
            ( (System.ComponentModel.ISupportInitialize)( nudCHStartNumber ) ).BeginInit();
            ( (System.ComponentModel.ISupportInitialize)( nudCHAutoIndex ) ).BeginInit();
            groupBox2.SuspendLayout();
            ( (System.ComponentModel.ISupportInitialize)( nudCHRowCount ) ).BeginInit();
            tabPage7.SuspendLayout();
            ( (System.ComponentModel.ISupportInitialize)( nudRHStartNumber ) ).BeginInit();
            ( (System.ComponentModel.ISupportInitialize)( nudRHAutoIndex ) ).BeginInit();
            groupBox3.SuspendLayout();
            ( (System.ComponentModel.ISupportInitialize)( nudRHColumnCount ) ).BeginInit();
            tabPage8.SuspendLayout();
            ( (System.ComponentModel.ISupportInitialize)( nudCColumnCount ) ).BeginInit();
            ( (System.ComponentModel.ISupportInitialize)( nudCRowCount ) ).BeginInit();
            tabPage9.SuspendLayout();
            ( (System.ComponentModel.ISupportInitialize)( nudCFRowCount ) ).BeginInit();
            tabPage10.SuspendLayout();
            tabPage4.SuspendLayout();
            groupBox4.SuspendLayout();
            tabPage5.SuspendLayout();
            gpReferenceStyle.SuspendLayout();
            ( (System.ComponentModel.ISupportInitialize)( nudMaxIterations ) ).BeginInit();
            ( (System.ComponentModel.ISupportInitialize)( errorProvider1 ) ).BeginInit();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            tabControl1.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right) ) );
            tabControl1.Controls.Add( tabPage1 );
            tabControl1.Controls.Add( tabPage2 );
            tabControl1.Controls.Add( tabPage3 );
            tabControl1.Controls.Add( tabPage4 );
            tabControl1.Controls.Add( tabPage5 );
            tabControl1.Font = new System.Drawing.Font( "Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
            tabControl1.Location = new System.Drawing.Point( 13, 13 );
            tabControl1.Name = "tabControl1";
            tabControl1.SelectedIndex = 0;
            tabControl1.Size = new System.Drawing.Size( 429, 381 );
            tabControl1.TabIndex = 0;
            // 
            // tabPage1
            // 
            tabPage1.Controls.Add( chbAllowSort );
            tabPage1.Controls.Add( nudPageSize );
            tabPage1.Controls.Add( label13 );
            tabPage1.Controls.Add( chbAllowPage );
            tabPage1.Controls.Add( chbProtect );
            tabPage1.Controls.Add( nudFrozenRowCount );
            tabPage1.Controls.Add( label3 );
            tabPage1.Controls.Add( nudFrozenColumnCount );
            tabPage1.Controls.Add( label4 );
            tabPage1.Controls.Add( nudRowCount );
            tabPage1.Controls.Add( label2 );
            tabPage1.Controls.Add( nudColumnCount );
            tabPage1.Controls.Add( label1 );
            tabPage1.Controls.Add( groupBox1 );
            tabPage1.Location = new System.Drawing.Point( 4, 22 );
            tabPage1.Name = "tabPage1";
            tabPage1.Padding = new System.Windows.Forms.Padding( 10 );
            tabPage1.Size = new System.Drawing.Size( 421, 355 );
            tabPage1.TabIndex = 0;
            tabPage1.Text = "General";
            tabPage1.UseVisualStyleBackColor = true;
            // 
            // chbAllowSort
            // 
            chbAllowSort.AutoSize = true;
            chbAllowSort.Location = new System.Drawing.Point( 16, 262 );
            chbAllowSort.Name = "chbAllowSort";
            chbAllowSort.Size = new System.Drawing.Size( 74, 17 );
            chbAllowSort.TabIndex = 6;
            chbAllowSort.Text = "Allow Sort";
            chbAllowSort.UseVisualStyleBackColor = true;
            // 
            // nudPageSize
            // 
            nudPageSize.Location = new System.Drawing.Point( 133, 216 );
            nudPageSize.Maximum = new decimal( new int[] {
            int.MaxValue,
            0,
            0,
            0} );
            nudPageSize.Name = "nudPageSize";
            nudPageSize.Size = new System.Drawing.Size( 104, 21 );
            nudPageSize.TabIndex = 5;
            // 
            // label13
            // 
            label13.AutoSize = true;
            label13.Location = new System.Drawing.Point( 13, 218 );
            label13.Name = "label13";
            label13.Size = new System.Drawing.Size( 57, 13 );
            label13.TabIndex = 5;
            label13.Text = "Page Size:";
            // 
            // chbAllowPage
            // 
            chbAllowPage.Location = new System.Drawing.Point( 16, 193 );
            chbAllowPage.Name = "chbAllowPage";
            chbAllowPage.Size = new System.Drawing.Size( 193, 17 );
            chbAllowPage.TabIndex = 4;
            chbAllowPage.Text = "Allow Page";
            chbAllowPage.UseVisualStyleBackColor = true;
            // 
            // chbProtect
            // 
            chbProtect.AutoSize = true;
            chbProtect.Location = new System.Drawing.Point( 16, 301 );
            chbProtect.Name = "chbProtect";
            chbProtect.Size = new System.Drawing.Size( 61, 17 );
            chbProtect.TabIndex = 7;
            chbProtect.Text = "Protect";
            chbProtect.UseVisualStyleBackColor = true;
            // 
            // nudFrozenRowCount
            // 
            nudFrozenRowCount.Location = new System.Drawing.Point( 133, 144 );
            nudFrozenRowCount.Maximum = new decimal( new int[] {
            10000,
            0,
            0,
            0} );
            nudFrozenRowCount.Name = "nudFrozenRowCount";
            nudFrozenRowCount.Size = new System.Drawing.Size( 104, 21 );
            nudFrozenRowCount.TabIndex = 3;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new System.Drawing.Point( 13, 146 );
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size( 100, 13 );
            label3.TabIndex = 3;
            label3.Text = "Frozen Row Count:";
            // 
            // nudFrozenColumnCount
            // 
            nudFrozenColumnCount.Location = new System.Drawing.Point( 133, 108 );
            nudFrozenColumnCount.Maximum = new decimal( new int[] {
            1000,
            0,
            0,
            0} );
            nudFrozenColumnCount.Name = "nudFrozenColumnCount";
            nudFrozenColumnCount.Size = new System.Drawing.Size( 104, 21 );
            nudFrozenColumnCount.TabIndex = 2;
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Location = new System.Drawing.Point( 13, 110 );
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size( 114, 13 );
            label4.TabIndex = 2;
            label4.Text = "Frozen Column Count:";
            // 
            // nudRowCount
            // 
            nudRowCount.Location = new System.Drawing.Point( 133, 49 );
            nudRowCount.Maximum = new decimal( new int[] {
            65536,
            0,
            0,
            0} );
            nudRowCount.Name = "nudRowCount";
            nudRowCount.Size = new System.Drawing.Size( 104, 21 );
            nudRowCount.TabIndex = 1;
            nudRowCount.ValueChanged += new System.EventHandler( this.nudRowCount_ValueChanged );
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point( 13, 51 );
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size( 64, 13 );
            label2.TabIndex = 1;
            label2.Text = "Row Count:";
            // 
            // nudColumnCount
            // 
            nudColumnCount.Location = new System.Drawing.Point( 133, 13 );
            nudColumnCount.Maximum = new decimal( new int[] {
            1000,
            0,
            0,
            0} );
            nudColumnCount.Name = "nudColumnCount";
            nudColumnCount.Size = new System.Drawing.Size( 104, 21 );
            nudColumnCount.TabIndex = 0;
            nudColumnCount.ValueChanged += new System.EventHandler( this.nudColumnCount_ValueChanged );
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point( 13, 15 );
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size( 78, 13 );
            label1.TabIndex = 0;
            label1.Text = "Column Count:";
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add( rbExtendedSelect );
            groupBox1.Controls.Add( rbMultiSelect );
            groupBox1.Controls.Add( rbSingleSelect );
            groupBox1.Controls.Add( rbRowMode );
            groupBox1.Controls.Add( rbReadOnly );
            groupBox1.Controls.Add( rbNormal );
            groupBox1.Location = new System.Drawing.Point( 243, 13 );
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new System.Drawing.Size( 165, 305 );
            groupBox1.TabIndex = 8;
            groupBox1.TabStop = false;
            groupBox1.Text = "Operation Mode";
            // 
            // rbExtendedSelect
            // 
            rbExtendedSelect.AutoSize = true;
            rbExtendedSelect.Location = new System.Drawing.Point( 26, 249 );
            rbExtendedSelect.Name = "rbExtendedSelect";
            rbExtendedSelect.Size = new System.Drawing.Size( 103, 17 );
            rbExtendedSelect.TabIndex = 5;
            rbExtendedSelect.TabStop = true;
            rbExtendedSelect.Text = "Extended Select";
            rbExtendedSelect.UseVisualStyleBackColor = true;
            // 
            // rbMultiSelect
            // 
            rbMultiSelect.AutoSize = true;
            rbMultiSelect.Location = new System.Drawing.Point( 26, 206 );
            rbMultiSelect.Name = "rbMultiSelect";
            rbMultiSelect.Size = new System.Drawing.Size( 79, 17 );
            rbMultiSelect.TabIndex = 4;
            rbMultiSelect.TabStop = true;
            rbMultiSelect.Text = "Multi Select";
            rbMultiSelect.UseVisualStyleBackColor = true;
            // 
            // rbSingleSelect
            // 
            rbSingleSelect.AutoSize = true;
            rbSingleSelect.Location = new System.Drawing.Point( 26, 163 );
            rbSingleSelect.Name = "rbSingleSelect";
            rbSingleSelect.Size = new System.Drawing.Size( 85, 17 );
            rbSingleSelect.TabIndex = 3;
            rbSingleSelect.TabStop = true;
            rbSingleSelect.Text = "Single Select";
            rbSingleSelect.UseVisualStyleBackColor = true;
            // 
            // rbRowMode
            // 
            rbRowMode.AutoSize = true;
            rbRowMode.Location = new System.Drawing.Point( 26, 120 );
            rbRowMode.Name = "rbRowMode";
            rbRowMode.Size = new System.Drawing.Size( 75, 17 );
            rbRowMode.TabIndex = 2;
            rbRowMode.TabStop = true;
            rbRowMode.Text = "Row Mode";
            rbRowMode.UseVisualStyleBackColor = true;
            // 
            // rbReadOnly
            // 
            rbReadOnly.AutoSize = true;
            rbReadOnly.Location = new System.Drawing.Point( 26, 77 );
            rbReadOnly.Name = "rbReadOnly";
            rbReadOnly.Size = new System.Drawing.Size( 75, 17 );
            rbReadOnly.TabIndex = 1;
            rbReadOnly.TabStop = true;
            rbReadOnly.Text = "Read Only";
            rbReadOnly.UseVisualStyleBackColor = true;
            // 
            // rbNormal
            // 
            rbNormal.AutoSize = true;
            rbNormal.Location = new System.Drawing.Point( 26, 34 );
            rbNormal.Name = "rbNormal";
            rbNormal.Size = new System.Drawing.Size( 58, 17 );
            rbNormal.TabIndex = 0;
            rbNormal.TabStop = true;
            rbNormal.Text = "Normal";
            rbNormal.UseVisualStyleBackColor = true;
            // 
            // tabPage2
            // 
            tabPage2.Controls.Add( cpSelectionForeColor );
            tabPage2.Controls.Add( label8 );
            tabPage2.Controls.Add( label7 );
            tabPage2.Controls.Add( label6 );
            tabPage2.Controls.Add( label5 );
            tabPage2.Controls.Add( cpSelectionBackColor );
            tabPage2.Controls.Add( cpLockForeColor );
            tabPage2.Controls.Add( cpLockBackColor );
            tabPage2.Location = new System.Drawing.Point( 4, 22 );
            tabPage2.Name = "tabPage2";
            tabPage2.Padding = new System.Windows.Forms.Padding( 10 );
            tabPage2.Size = new System.Drawing.Size( 421, 355 );
            tabPage2.TabIndex = 1;
            tabPage2.Text = "Colors";
            tabPage2.UseVisualStyleBackColor = true;
            // 
            // cpSelectionForeColor
            // 
            cpSelectionForeColor.Color = System.Drawing.Color.Empty;
            cpSelectionForeColor.HasValue = true;
            cpSelectionForeColor.Location = new System.Drawing.Point( 188, 179 );
            cpSelectionForeColor.Name = "cpSelectionForeColor";
            cpSelectionForeColor.Padding = new System.Windows.Forms.Padding( 2 );
            cpSelectionForeColor.Size = new System.Drawing.Size( 193, 37 );
            cpSelectionForeColor.TabIndex = 7;
            // 
            // label8
            // 
            label8.AutoSize = true;
            label8.Location = new System.Drawing.Point( 13, 191 );
            label8.Name = "label8";
            label8.Size = new System.Drawing.Size( 107, 13 );
            label8.TabIndex = 6;
            label8.Text = "Selection Text Color:";
            // 
            // label7
            // 
            label7.AutoSize = true;
            label7.Location = new System.Drawing.Point( 13, 148 );
            label7.Name = "label7";
            label7.Size = new System.Drawing.Size( 141, 13 );
            label7.TabIndex = 4;
            label7.Text = "Selection Background Color:";
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Location = new System.Drawing.Point( 13, 87 );
            label6.Name = "label6";
            label6.Size = new System.Drawing.Size( 97, 13 );
            label6.TabIndex = 2;
            label6.Text = "Locked Text Color:";
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Location = new System.Drawing.Point( 13, 44 );
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size( 131, 13 );
            label5.TabIndex = 0;
            label5.Text = "Locked Background Color:";
            // 
            // cpSelectionBackColor
            // 
            cpSelectionBackColor.Color = System.Drawing.Color.Empty;
            cpSelectionBackColor.HasValue = true;
            cpSelectionBackColor.Location = new System.Drawing.Point( 188, 136 );
            cpSelectionBackColor.Name = "cpSelectionBackColor";
            cpSelectionBackColor.Padding = new System.Windows.Forms.Padding( 2 );
            cpSelectionBackColor.Size = new System.Drawing.Size( 193, 37 );
            cpSelectionBackColor.TabIndex = 5;
            // 
            // cpLockForeColor
            // 
            cpLockForeColor.Color = System.Drawing.Color.Empty;
            cpLockForeColor.HasValue = true;
            cpLockForeColor.Location = new System.Drawing.Point( 188, 75 );
            cpLockForeColor.Name = "cpLockForeColor";
            cpLockForeColor.Padding = new System.Windows.Forms.Padding( 2 );
            cpLockForeColor.Size = new System.Drawing.Size( 193, 37 );
            cpLockForeColor.TabIndex = 3;
            // 
            // cpLockBackColor
            // 
            cpLockBackColor.Color = System.Drawing.Color.Empty;
            cpLockBackColor.HasValue = true;
            cpLockBackColor.Location = new System.Drawing.Point( 188, 32 );
            cpLockBackColor.Name = "cpLockBackColor";
            cpLockBackColor.Padding = new System.Windows.Forms.Padding( 2 );
            cpLockBackColor.Size = new System.Drawing.Size( 193, 37 );
            cpLockBackColor.TabIndex = 1;
            // 
            // tabPage3
            // 
            tabPage3.Controls.Add( tabControl2 );
            tabPage3.Location = new System.Drawing.Point( 4, 22 );
            tabPage3.Name = "tabPage3";
            tabPage3.Padding = new System.Windows.Forms.Padding( 10 );
            tabPage3.Size = new System.Drawing.Size( 421, 355 );
            tabPage3.TabIndex = 2;
            tabPage3.Text = "Headers/Footers";
            tabPage3.UseVisualStyleBackColor = true;
            // 
            // tabControl2
            // 
            tabControl2.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right) ) );
            tabControl2.Controls.Add( tabPage6 );
            tabControl2.Controls.Add( tabPage7 );
            tabControl2.Controls.Add( tabPage8 );
            tabControl2.Controls.Add( tabPage9 );
            tabControl2.Controls.Add( tabPage10 );
            tabControl2.Location = new System.Drawing.Point( 14, 14 );
            tabControl2.Name = "tabControl2";
            tabControl2.SelectedIndex = 0;
            tabControl2.Size = new System.Drawing.Size( 394, 328 );
            tabControl2.TabIndex = 0;
            // 
            // tabPage6
            // 
            tabPage6.Controls.Add( nudCHFilterIndex );
            tabPage6.Controls.Add( label14 );
            tabPage6.Controls.Add( chbCHVisible );
            tabPage6.Controls.Add( nudCHStartNumber );
            tabPage6.Controls.Add( label12 );
            tabPage6.Controls.Add( nudCHAutoIndex );
            tabPage6.Controls.Add( label11 );
            tabPage6.Controls.Add( groupBox2 );
            tabPage6.Controls.Add( nudCHRowCount );
            tabPage6.Controls.Add( label9 );
            tabPage6.Location = new System.Drawing.Point( 4, 22 );
            tabPage6.Name = "tabPage6";
            tabPage6.Padding = new System.Windows.Forms.Padding( 10 );
            tabPage6.Size = new System.Drawing.Size( 386, 302 );
            tabPage6.TabIndex = 0;
            tabPage6.Text = "Column Header";
            tabPage6.UseVisualStyleBackColor = true;
            // 
            // nudCHFilterIndex
            // 
            nudCHFilterIndex.Location = new System.Drawing.Point( 251, 221 );
            nudCHFilterIndex.Maximum = new decimal( new int[] {
            int.MaxValue,
            0,
            0,
            0} );
            nudCHFilterIndex.Minimum = new decimal( new int[] {
            1,
            0,
            0,
            -2147483648} );
            nudCHFilterIndex.Name = "nudCHFilterIndex";
            nudCHFilterIndex.Size = new System.Drawing.Size( 104, 21 );
            nudCHFilterIndex.TabIndex = 5;
            // 
            // label14
            // 
            label14.AutoSize = true;
            label14.Location = new System.Drawing.Point( 13, 223 );
            label14.Name = "label14";
            label14.Size = new System.Drawing.Size( 92, 13 );
            label14.TabIndex = 5;
            label14.Text = "Auto Filter Index:";
            // 
            // chbCHVisible
            // 
            chbCHVisible.Location = new System.Drawing.Point( 13, 172 );
            chbCHVisible.Name = "chbCHVisible";
            chbCHVisible.Size = new System.Drawing.Size( 291, 17 );
            chbCHVisible.TabIndex = 4;
            chbCHVisible.Text = "Column Header Visible";
            chbCHVisible.UseVisualStyleBackColor = true;
            // 
            // nudCHStartNumber
            // 
            nudCHStartNumber.Location = new System.Drawing.Point( 251, 146 );
            nudCHStartNumber.Maximum = new decimal( new int[] {
            int.MaxValue,
            0,
            0,
            0} );
            nudCHStartNumber.Minimum = new decimal( new int[] {
            int.MinValue,
            0,
            0,
            -2147483648} );
            nudCHStartNumber.Name = "nudCHStartNumber";
            nudCHStartNumber.Size = new System.Drawing.Size( 104, 21 );
            nudCHStartNumber.TabIndex = 3;
            // 
            // label12
            // 
            label12.AutoSize = true;
            label12.Location = new System.Drawing.Point( 13, 148 );
            label12.Name = "label12";
            label12.Size = new System.Drawing.Size( 127, 13 );
            label12.TabIndex = 3;
            label12.Text = "Starting Column Number:";
            // 
            // nudCHAutoIndex
            // 
            nudCHAutoIndex.Location = new System.Drawing.Point( 251, 120 );
            nudCHAutoIndex.Maximum = new decimal( new int[] {
            255,
            0,
            0,
            0} );
            nudCHAutoIndex.Minimum = new decimal( new int[] {
            1,
            0,
            0,
            -2147483648} );
            nudCHAutoIndex.Name = "nudCHAutoIndex";
            nudCHAutoIndex.Size = new System.Drawing.Size( 104, 21 );
            nudCHAutoIndex.TabIndex = 2;
            // 
            // label11
            // 
            label11.AutoSize = true;
            label11.Location = new System.Drawing.Point( 13, 122 );
            label11.Name = "label11";
            label11.Size = new System.Drawing.Size( 141, 13 );
            label11.TabIndex = 2;
            label11.Text = "Column Header Auto Index:";
            // 
            // groupBox2
            // 
            groupBox2.Controls.Add( rbCHLetters );
            groupBox2.Controls.Add( rbCHNumbers );
            groupBox2.Controls.Add( rbCHBlank );
            groupBox2.Location = new System.Drawing.Point( 16, 51 );
            groupBox2.Name = "groupBox2";
            groupBox2.Size = new System.Drawing.Size( 339, 49 );
            groupBox2.TabIndex = 1;
            groupBox2.TabStop = false;
            groupBox2.Text = "Header Auto Text";
            // 
            // rbCHLetters
            // 
            rbCHLetters.AutoSize = true;
            rbCHLetters.Location = new System.Drawing.Point( 258, 19 );
            rbCHLetters.Name = "rbCHLetters";
            rbCHLetters.Size = new System.Drawing.Size( 59, 17 );
            rbCHLetters.TabIndex = 2;
            rbCHLetters.TabStop = true;
            rbCHLetters.Text = "Letters";
            rbCHLetters.UseVisualStyleBackColor = true;
            // 
            // rbCHNumbers
            // 
            rbCHNumbers.AutoSize = true;
            rbCHNumbers.Location = new System.Drawing.Point( 138, 20 );
            rbCHNumbers.Name = "rbCHNumbers";
            rbCHNumbers.Size = new System.Drawing.Size( 67, 17 );
            rbCHNumbers.TabIndex = 1;
            rbCHNumbers.TabStop = true;
            rbCHNumbers.Text = "Numbers";
            rbCHNumbers.UseVisualStyleBackColor = true;
            // 
            // rbCHBlank
            // 
            rbCHBlank.AutoSize = true;
            rbCHBlank.Location = new System.Drawing.Point( 35, 20 );
            rbCHBlank.Name = "rbCHBlank";
            rbCHBlank.Size = new System.Drawing.Size( 50, 17 );
            rbCHBlank.TabIndex = 0;
            rbCHBlank.TabStop = true;
            rbCHBlank.Text = "Blank";
            rbCHBlank.UseVisualStyleBackColor = true;
            // 
            // nudCHRowCount
            // 
            nudCHRowCount.Location = new System.Drawing.Point( 251, 13 );
            nudCHRowCount.Maximum = new decimal( new int[] {
            256,
            0,
            0,
            0} );
            nudCHRowCount.Name = "nudCHRowCount";
            nudCHRowCount.Size = new System.Drawing.Size( 104, 21 );
            nudCHRowCount.TabIndex = 0;
            nudCHRowCount.ValueChanged += new System.EventHandler( this.nudCHRowCount_ValueChanged );
            // 
            // label9
            // 
            label9.AutoSize = true;
            label9.Location = new System.Drawing.Point( 13, 15 );
            label9.Name = "label9";
            label9.Size = new System.Drawing.Size( 140, 13 );
            label9.TabIndex = 0;
            label9.Text = "Column Header Row Count:";
            // 
            // tabPage7
            // 
            tabPage7.Controls.Add( chbRHVisible );
            tabPage7.Controls.Add( nudRHStartNumber );
            tabPage7.Controls.Add( label10 );
            tabPage7.Controls.Add( nudRHAutoIndex );
            tabPage7.Controls.Add( label15 );
            tabPage7.Controls.Add( groupBox3 );
            tabPage7.Controls.Add( nudRHColumnCount );
            tabPage7.Controls.Add( label16 );
            tabPage7.Location = new System.Drawing.Point( 4, 22 );
            tabPage7.Name = "tabPage7";
            tabPage7.Padding = new System.Windows.Forms.Padding( 10 );
            tabPage7.Size = new System.Drawing.Size( 386, 302 );
            tabPage7.TabIndex = 1;
            tabPage7.Text = "Row Header";
            tabPage7.UseVisualStyleBackColor = true;
            // 
            // chbRHVisible
            // 
            chbRHVisible.Location = new System.Drawing.Point( 13, 172 );
            chbRHVisible.Name = "chbRHVisible";
            chbRHVisible.Size = new System.Drawing.Size( 291, 17 );
            chbRHVisible.TabIndex = 4;
            chbRHVisible.Text = "Row Header Visible";
            chbRHVisible.UseVisualStyleBackColor = true;
            // 
            // nudRHStartNumber
            // 
            nudRHStartNumber.Location = new System.Drawing.Point( 251, 146 );
            nudRHStartNumber.Maximum = new decimal( new int[] {
            int.MaxValue,
            0,
            0,
            0} );
            nudRHStartNumber.Minimum = new decimal( new int[] {
            int.MinValue,
            0,
            0,
            -2147483648} );
            nudRHStartNumber.Name = "nudRHStartNumber";
            nudRHStartNumber.Size = new System.Drawing.Size( 104, 21 );
            nudRHStartNumber.TabIndex = 3;
            // 
            // label10
            // 
            label10.AutoSize = true;
            label10.Location = new System.Drawing.Point( 13, 148 );
            label10.Name = "label10";
            label10.Size = new System.Drawing.Size( 113, 13 );
            label10.TabIndex = 3;
            label10.Text = "Starting Row Number:";
            // 
            // nudRHAutoIndex
            // 
            nudRHAutoIndex.Location = new System.Drawing.Point( 251, 120 );
            nudRHAutoIndex.Maximum = new decimal( new int[] {
            255,
            0,
            0,
            0} );
            nudRHAutoIndex.Minimum = new decimal( new int[] {
            1,
            0,
            0,
            -2147483648} );
            nudRHAutoIndex.Name = "nudRHAutoIndex";
            nudRHAutoIndex.Size = new System.Drawing.Size( 104, 21 );
            nudRHAutoIndex.TabIndex = 2;
            // 
            // label15
            // 
            label15.AutoSize = true;
            label15.Location = new System.Drawing.Point( 13, 122 );
            label15.Name = "label15";
            label15.Size = new System.Drawing.Size( 127, 13 );
            label15.TabIndex = 2;
            label15.Text = "Row Header Auto Index:";
            // 
            // groupBox3
            // 
            groupBox3.Controls.Add( rbRHLetters );
            groupBox3.Controls.Add( rbRHNumbers );
            groupBox3.Controls.Add( rbRHBlank );
            groupBox3.Location = new System.Drawing.Point( 16, 51 );
            groupBox3.Name = "groupBox3";
            groupBox3.Size = new System.Drawing.Size( 339, 49 );
            groupBox3.TabIndex = 1;
            groupBox3.TabStop = false;
            groupBox3.Text = "Header Auto Text";
            // 
            // rbRHLetters
            // 
            rbRHLetters.AutoSize = true;
            rbRHLetters.Location = new System.Drawing.Point( 258, 19 );
            rbRHLetters.Name = "rbRHLetters";
            rbRHLetters.Size = new System.Drawing.Size( 59, 17 );
            rbRHLetters.TabIndex = 2;
            rbRHLetters.TabStop = true;
            rbRHLetters.Text = "Letters";
            rbRHLetters.UseVisualStyleBackColor = true;
            // 
            // rbRHNumbers
            // 
            rbRHNumbers.AutoSize = true;
            rbRHNumbers.Location = new System.Drawing.Point( 138, 20 );
            rbRHNumbers.Name = "rbRHNumbers";
            rbRHNumbers.Size = new System.Drawing.Size( 67, 17 );
            rbRHNumbers.TabIndex = 1;
            rbRHNumbers.TabStop = true;
            rbRHNumbers.Text = "Numbers";
            rbRHNumbers.UseVisualStyleBackColor = true;
            // 
            // rbRHBlank
            // 
            rbRHBlank.AutoSize = true;
            rbRHBlank.Location = new System.Drawing.Point( 35, 20 );
            rbRHBlank.Name = "rbRHBlank";
            rbRHBlank.Size = new System.Drawing.Size( 50, 17 );
            rbRHBlank.TabIndex = 0;
            rbRHBlank.TabStop = true;
            rbRHBlank.Text = "Blank";
            rbRHBlank.UseVisualStyleBackColor = true;
            // 
            // nudRHColumnCount
            // 
            nudRHColumnCount.Location = new System.Drawing.Point( 251, 13 );
            nudRHColumnCount.Maximum = new decimal( new int[] {
            256,
            0,
            0,
            0} );
            nudRHColumnCount.Name = "nudRHColumnCount";
            nudRHColumnCount.Size = new System.Drawing.Size( 104, 21 );
            nudRHColumnCount.TabIndex = 0;
            nudRHColumnCount.ValueChanged += new System.EventHandler( this.nudRHColumnCount_ValueChanged );
            // 
            // label16
            // 
            label16.AutoSize = true;
            label16.Location = new System.Drawing.Point( 13, 15 );
            label16.Name = "label16";
            label16.Size = new System.Drawing.Size( 140, 13 );
            label16.TabIndex = 0;
            label16.Text = "Row Header Column Count:";
            // 
            // tabPage8
            // 
            tabPage8.Controls.Add( nudCColumnCount );
            tabPage8.Controls.Add( label18 );
            tabPage8.Controls.Add( nudCRowCount );
            tabPage8.Controls.Add( label17 );
            tabPage8.Controls.Add( chbCAllowTableCorner );
            tabPage8.Location = new System.Drawing.Point( 4, 22 );
            tabPage8.Name = "tabPage8";
            tabPage8.Padding = new System.Windows.Forms.Padding( 10 );
            tabPage8.Size = new System.Drawing.Size( 386, 302 );
            tabPage8.TabIndex = 2;
            tabPage8.Text = "Corner";
            tabPage8.UseVisualStyleBackColor = true;
            // 
            // nudCColumnCount
            // 
            nudCColumnCount.Location = new System.Drawing.Point( 251, 39 );
            nudCColumnCount.Maximum = new decimal( new int[] {
            256,
            0,
            0,
            0} );
            nudCColumnCount.Name = "nudCColumnCount";
            nudCColumnCount.Size = new System.Drawing.Size( 104, 21 );
            nudCColumnCount.TabIndex = 1;
            nudCColumnCount.ValueChanged += new System.EventHandler( this.nudCColumnCount_ValueChanged );
            // 
            // label18
            // 
            label18.AutoSize = true;
            label18.Location = new System.Drawing.Point( 13, 41 );
            label18.Name = "label18";
            label18.Size = new System.Drawing.Size( 114, 13 );
            label18.TabIndex = 1;
            label18.Text = "Corner Column Count:";
            // 
            // nudCRowCount
            // 
            nudCRowCount.Location = new System.Drawing.Point( 251, 13 );
            nudCRowCount.Maximum = new decimal( new int[] {
            256,
            0,
            0,
            0} );
            nudCRowCount.Name = "nudCRowCount";
            nudCRowCount.Size = new System.Drawing.Size( 104, 21 );
            nudCRowCount.TabIndex = 0;
            nudCRowCount.ValueChanged += new System.EventHandler( this.nudCRowCount_ValueChanged );
            // 
            // label17
            // 
            label17.AutoSize = true;
            label17.Location = new System.Drawing.Point( 13, 15 );
            label17.Name = "label17";
            label17.Size = new System.Drawing.Size( 100, 13 );
            label17.TabIndex = 0;
            label17.Text = "Corner Row Count:";
            // 
            // chbCAllowTableCorner
            // 
            chbCAllowTableCorner.Location = new System.Drawing.Point( 16, 65 );
            chbCAllowTableCorner.Name = "chbCAllowTableCorner";
            chbCAllowTableCorner.Size = new System.Drawing.Size( 276, 17 );
            chbCAllowTableCorner.TabIndex = 2;
            chbCAllowTableCorner.Text = "Allow Table Corner";
            chbCAllowTableCorner.UseVisualStyleBackColor = true;
            // 
            // tabPage9
            // 
            tabPage9.Controls.Add( chbCFVisible );
            tabPage9.Controls.Add( nudCFRowCount );
            tabPage9.Controls.Add( label19 );
            tabPage9.Location = new System.Drawing.Point( 4, 22 );
            tabPage9.Name = "tabPage9";
            tabPage9.Padding = new System.Windows.Forms.Padding( 10 );
            tabPage9.Size = new System.Drawing.Size( 386, 302 );
            tabPage9.TabIndex = 3;
            tabPage9.Text = "Column Footer";
            tabPage9.UseVisualStyleBackColor = true;
            // 
            // chbCFVisible
            // 
            chbCFVisible.Location = new System.Drawing.Point( 13, 39 );
            chbCFVisible.Name = "chbCFVisible";
            chbCFVisible.Size = new System.Drawing.Size( 291, 17 );
            chbCFVisible.TabIndex = 1;
            chbCFVisible.Text = "Column Footer Visible";
            chbCFVisible.UseVisualStyleBackColor = true;
            // 
            // nudCFRowCount
            // 
            nudCFRowCount.Location = new System.Drawing.Point( 251, 13 );
            nudCFRowCount.Maximum = new decimal( new int[] {
            256,
            0,
            0,
            0} );
            nudCFRowCount.Name = "nudCFRowCount";
            nudCFRowCount.Size = new System.Drawing.Size( 104, 21 );
            nudCFRowCount.TabIndex = 0;
            // 
            // label19
            // 
            label19.AutoSize = true;
            label19.Location = new System.Drawing.Point( 13, 15 );
            label19.Name = "label19";
            label19.Size = new System.Drawing.Size( 137, 13 );
            label19.TabIndex = 0;
            label19.Text = "Column Footer Row Count:";
            // 
            // tabPage10
            // 
            tabPage10.Controls.Add( chbGFVisible );
            tabPage10.Location = new System.Drawing.Point( 4, 22 );
            tabPage10.Name = "tabPage10";
            tabPage10.Padding = new System.Windows.Forms.Padding( 10 );
            tabPage10.Size = new System.Drawing.Size( 386, 302 );
            tabPage10.TabIndex = 4;
            tabPage10.Text = "Group Footer";
            tabPage10.UseVisualStyleBackColor = true;
            // 
            // chbGFVisible
            // 
            chbGFVisible.Location = new System.Drawing.Point( 13, 13 );
            chbGFVisible.Name = "chbGFVisible";
            chbGFVisible.Size = new System.Drawing.Size( 291, 17 );
            chbGFVisible.TabIndex = 0;
            chbGFVisible.Text = "Group Footer Visible";
            chbGFVisible.UseVisualStyleBackColor = true;
            // 
            // tabPage4
            // 
            tabPage4.Controls.Add( cpGridLineColor );
            tabPage4.Controls.Add( label20 );
            tabPage4.Controls.Add( groupBox4 );
            tabPage4.Location = new System.Drawing.Point( 4, 22 );
            tabPage4.Name = "tabPage4";
            tabPage4.Padding = new System.Windows.Forms.Padding( 10 );
            tabPage4.Size = new System.Drawing.Size( 421, 355 );
            tabPage4.TabIndex = 3;
            tabPage4.Text = "Grid Lines";
            tabPage4.UseVisualStyleBackColor = true;
            // 
            // cpGridLineColor
            // 
            cpGridLineColor.Color = System.Drawing.Color.Empty;
            cpGridLineColor.HasValue = true;
            cpGridLineColor.Location = new System.Drawing.Point( 168, 96 );
            cpGridLineColor.Name = "cpGridLineColor";
            cpGridLineColor.Padding = new System.Windows.Forms.Padding( 2 );
            cpGridLineColor.Size = new System.Drawing.Size( 240, 36 );
            cpGridLineColor.TabIndex = 2;
            // 
            // label20
            // 
            label20.AutoSize = true;
            label20.Location = new System.Drawing.Point( 13, 108 );
            label20.Name = "label20";
            label20.Size = new System.Drawing.Size( 74, 13 );
            label20.TabIndex = 1;
            label20.Text = "GridLineColor:";
            // 
            // groupBox4
            // 
            groupBox4.Controls.Add( rbBoth );
            groupBox4.Controls.Add( rbVertical );
            groupBox4.Controls.Add( rbHorizontal );
            groupBox4.Controls.Add( rbNone );
            groupBox4.Location = new System.Drawing.Point( 14, 14 );
            groupBox4.Name = "groupBox4";
            groupBox4.Size = new System.Drawing.Size( 394, 62 );
            groupBox4.TabIndex = 0;
            groupBox4.TabStop = false;
            groupBox4.Text = "Grid Lines";
            // 
            // rbBoth
            // 
            rbBoth.AutoSize = true;
            rbBoth.Location = new System.Drawing.Point( 306, 25 );
            rbBoth.Name = "rbBoth";
            rbBoth.Size = new System.Drawing.Size( 47, 17 );
            rbBoth.TabIndex = 3;
            rbBoth.TabStop = true;
            rbBoth.Text = "Both";
            rbBoth.UseVisualStyleBackColor = true;
            // 
            // rbVertical
            // 
            rbVertical.AutoSize = true;
            rbVertical.Location = new System.Drawing.Point( 216, 25 );
            rbVertical.Name = "rbVertical";
            rbVertical.Size = new System.Drawing.Size( 60, 17 );
            rbVertical.TabIndex = 2;
            rbVertical.TabStop = true;
            rbVertical.Text = "Vertical";
            rbVertical.UseVisualStyleBackColor = true;
            // 
            // rbHorizontal
            // 
            rbHorizontal.AutoSize = true;
            rbHorizontal.Location = new System.Drawing.Point( 113, 25 );
            rbHorizontal.Name = "rbHorizontal";
            rbHorizontal.Size = new System.Drawing.Size( 73, 17 );
            rbHorizontal.TabIndex = 1;
            rbHorizontal.TabStop = true;
            rbHorizontal.Text = "Horizontal";
            rbHorizontal.UseVisualStyleBackColor = true;
            // 
            // rbNone
            // 
            rbNone.AutoSize = true;
            rbNone.Location = new System.Drawing.Point( 33, 25 );
            rbNone.Name = "rbNone";
            rbNone.Size = new System.Drawing.Size( 50, 17 );
            rbNone.TabIndex = 0;
            rbNone.TabStop = true;
            rbNone.Text = "None";
            rbNone.UseVisualStyleBackColor = true;
            // 
            // tabPage5
            // 
            tabPage5.Controls.Add( txtMaxChange );
            tabPage5.Controls.Add( gpReferenceStyle );
            tabPage5.Controls.Add( nudMaxIterations );
            tabPage5.Controls.Add( label22 );
            tabPage5.Controls.Add( label21 );
            tabPage5.Controls.Add( chbIteration );
            tabPage5.Controls.Add( chbAutoCalculation );
            tabPage5.Location = new System.Drawing.Point( 4, 22 );
            tabPage5.Name = "tabPage5";
            tabPage5.Padding = new System.Windows.Forms.Padding( 10 );
            tabPage5.Size = new System.Drawing.Size( 421, 355 );
            tabPage5.TabIndex = 4;
            tabPage5.Text = "Calculation";
            tabPage5.UseVisualStyleBackColor = true;
            // 
            // txtMaxChange
            // 
            txtMaxChange.Location = new System.Drawing.Point( 216, 70 );
            txtMaxChange.Name = "txtMaxChange";
            txtMaxChange.Size = new System.Drawing.Size( 153, 21 );
            txtMaxChange.TabIndex = 5;
            txtMaxChange.Validating += new System.ComponentModel.CancelEventHandler( this.txtMaxChange_Validating );
            // 
            // gpReferenceStyle
            // 
            gpReferenceStyle.Controls.Add( rbR1C1 );
            gpReferenceStyle.Controls.Add( rbA1 );
            gpReferenceStyle.Location = new System.Drawing.Point( 14, 140 );
            gpReferenceStyle.Name = "gpReferenceStyle";
            gpReferenceStyle.Size = new System.Drawing.Size( 394, 51 );
            gpReferenceStyle.TabIndex = 4;
            gpReferenceStyle.TabStop = false;
            gpReferenceStyle.Text = "Reference Style";
            // 
            // rbR1C1
            // 
            rbR1C1.AutoSize = true;
            rbR1C1.Location = new System.Drawing.Point( 144, 20 );
            rbR1C1.Name = "rbR1C1";
            rbR1C1.Size = new System.Drawing.Size( 51, 17 );
            rbR1C1.TabIndex = 1;
            rbR1C1.TabStop = true;
            rbR1C1.Text = "R1C1";
            rbR1C1.UseVisualStyleBackColor = true;
            // 
            // rbA1
            // 
            rbA1.AutoSize = true;
            rbA1.Location = new System.Drawing.Point( 36, 20 );
            rbA1.Name = "rbA1";
            rbA1.Size = new System.Drawing.Size( 38, 17 );
            rbA1.TabIndex = 0;
            rbA1.TabStop = true;
            rbA1.Text = "A1";
            rbA1.UseVisualStyleBackColor = true;
            // 
            // nudMaxIterations
            // 
            nudMaxIterations.Location = new System.Drawing.Point( 216, 97 );
            nudMaxIterations.Maximum = new decimal( new int[] {
            32767,
            0,
            0,
            0} );
            nudMaxIterations.Minimum = new decimal( new int[] {
            1,
            0,
            0,
            0} );
            nudMaxIterations.Name = "nudMaxIterations";
            nudMaxIterations.Size = new System.Drawing.Size( 153, 21 );
            nudMaxIterations.TabIndex = 3;
            nudMaxIterations.Value = new decimal( new int[] {
            1,
            0,
            0,
            0} );
            // 
            // label22
            // 
            label22.AutoSize = true;
            label22.Location = new System.Drawing.Point( 10, 99 );
            label22.Name = "label22";
            label22.Size = new System.Drawing.Size( 105, 13 );
            label22.TabIndex = 3;
            label22.Text = "Maximum Iterations:";
            // 
            // label21
            // 
            label21.AutoSize = true;
            label21.Location = new System.Drawing.Point( 10, 73 );
            label21.Name = "label21";
            label21.Size = new System.Drawing.Size( 95, 13 );
            label21.TabIndex = 2;
            label21.Text = "Maximum Change:";
            // 
            // chbIteration
            // 
            chbIteration.Location = new System.Drawing.Point( 14, 37 );
            chbIteration.Name = "chbIteration";
            chbIteration.Size = new System.Drawing.Size( 319, 17 );
            chbIteration.TabIndex = 1;
            chbIteration.Text = "Iteration";
            chbIteration.UseVisualStyleBackColor = true;
            // 
            // chbAutoCalculation
            // 
            chbAutoCalculation.AutoSize = true;
            chbAutoCalculation.Location = new System.Drawing.Point( 13, 13 );
            chbAutoCalculation.Name = "chbAutoCalculation";
            chbAutoCalculation.Size = new System.Drawing.Size( 129, 17 );
            chbAutoCalculation.TabIndex = 0;
            chbAutoCalculation.Text = "Automatic Calculation";
            chbAutoCalculation.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            btnCancel.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right) ) );
            btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            btnCancel.Font = new System.Drawing.Font( "Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
            btnCancel.Location = new System.Drawing.Point( 286, 400 );
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size( 75, 23 );
            btnCancel.TabIndex = 2;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            btnOK.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right) ) );
            btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            btnOK.Font = new System.Drawing.Font( "Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
            btnOK.Location = new System.Drawing.Point( 205, 400 );
            btnOK.Name = "btnOK";
            btnOK.Size = new System.Drawing.Size( 75, 23 );
            btnOK.TabIndex = 1;
            btnOK.Text = "OK";
            btnOK.UseVisualStyleBackColor = true;
            btnOK.Click += new System.EventHandler( this.btnOK_Click );
            // 
            // btnApply
            // 
            btnApply.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right) ) );
            btnApply.Font = new System.Drawing.Font( "Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
            btnApply.Location = new System.Drawing.Point( 367, 400 );
            btnApply.Name = "btnApply";
            btnApply.Size = new System.Drawing.Size( 75, 23 );
            btnApply.TabIndex = 3;
            btnApply.Text = "&Apply";
            btnApply.UseVisualStyleBackColor = true;
            btnApply.Click += new System.EventHandler( this.btnApply_Click );
            // 
            // errorProvider1
            // 
            errorProvider1.ContainerControl = this;
            // 
            // SheetViewSettings
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size( 454, 435 );
            this.Controls.Add( btnApply );
            this.Controls.Add( btnOK );
            this.Controls.Add( btnCancel );
            this.Controls.Add( tabControl1 );
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SheetViewSettings";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "SheetView Settings";
            this.Load += new System.EventHandler( this.SheetViewSettings_Load );
            tabControl1.ResumeLayout( false );
            tabPage1.ResumeLayout( false );
            tabPage1.PerformLayout();
            ( (System.ComponentModel.ISupportInitialize)( nudPageSize ) ).EndInit();
            ( (System.ComponentModel.ISupportInitialize)( nudFrozenRowCount ) ).EndInit();
            ( (System.ComponentModel.ISupportInitialize)( nudFrozenColumnCount ) ).EndInit();
            ( (System.ComponentModel.ISupportInitialize)( nudRowCount ) ).EndInit();
            ( (System.ComponentModel.ISupportInitialize)( nudColumnCount ) ).EndInit();
            groupBox1.ResumeLayout( false );
            groupBox1.PerformLayout();
            tabPage2.ResumeLayout( false );
            tabPage2.PerformLayout();
            tabPage3.ResumeLayout( false );
            tabControl2.ResumeLayout( false );
            tabPage6.ResumeLayout( false );
            tabPage6.PerformLayout();
            ( (System.ComponentModel.ISupportInitialize)( nudCHFilterIndex ) ).EndInit();
            ( (System.ComponentModel.ISupportInitialize)( nudCHStartNumber ) ).EndInit();
            ( (System.ComponentModel.ISupportInitialize)( nudCHAutoIndex ) ).EndInit();
            groupBox2.ResumeLayout( false );
            groupBox2.PerformLayout();
            ( (System.ComponentModel.ISupportInitialize)( nudCHRowCount ) ).EndInit();
            tabPage7.ResumeLayout( false );
            tabPage7.PerformLayout();
            ( (System.ComponentModel.ISupportInitialize)( nudRHStartNumber ) ).EndInit();
            ( (System.ComponentModel.ISupportInitialize)( nudRHAutoIndex ) ).EndInit();
            groupBox3.ResumeLayout( false );
            groupBox3.PerformLayout();
            ( (System.ComponentModel.ISupportInitialize)( nudRHColumnCount ) ).EndInit();
            tabPage8.ResumeLayout( false );
            tabPage8.PerformLayout();
            ( (System.ComponentModel.ISupportInitialize)( nudCColumnCount ) ).EndInit();
            ( (System.ComponentModel.ISupportInitialize)( nudCRowCount ) ).EndInit();
            tabPage9.ResumeLayout( false );
            tabPage9.PerformLayout();
            ( (System.ComponentModel.ISupportInitialize)( nudCFRowCount ) ).EndInit();
            tabPage10.ResumeLayout( false );
            tabPage4.ResumeLayout( false );
            tabPage4.PerformLayout();
            groupBox4.ResumeLayout( false );
            groupBox4.PerformLayout();
            tabPage5.ResumeLayout( false );
            tabPage5.PerformLayout();
            gpReferenceStyle.ResumeLayout( false );
            gpReferenceStyle.PerformLayout();
            ( (System.ComponentModel.ISupportInitialize)( nudMaxIterations ) ).EndInit();
            ( (System.ComponentModel.ISupportInitialize)( errorProvider1 ) ).EndInit();
            this.ResumeLayout( false );

        }
        #endregion

        /// <summary>
        /// Exposes the node the dialog edits; assigning a new node changes what the next Init or
        /// Apply reads and writes, but does not refresh the controls by itself.
        /// </summary>
        internal Node Root
        {
            get
            {
                return _root;
            }
            set
            {
                _root = value;
            }
        }

        /// <summary>
        /// InitializeComponent must run first so every control field exists before Load triggers
        /// Init; the node is only stored here, and no sheet is read until the form loads.
        /// </summary>
        internal SheetViewSettings( Node root )
        {
            InitializeComponent();
            _root = root;
        }

        /// <summary>
        /// Runs when the form is first shown and fills the controls from the current sheet.
        /// </summary>
        private void SheetViewSettings_Load( object sender, System.EventArgs e )
        {
            Init();
        }

        /// <summary>
        /// Public, so a caller can reload the controls, for example after changing Root. If the
        /// spread or its active sheet is null, nothing is read and the controls keep their designer
        /// defaults or whatever an earlier call left in them. Each value must fall inside the
        /// Minimum and Maximum the designer gave its control, because NumericUpDown.Value throws
        /// ArgumentOutOfRangeException otherwise.
        /// </summary>
        public void Init()
        {
            // Both tab controls return to their first page on every call: General, and Column
            // Header inside Headers/Footers.
            tabControl1.SelectedIndex = 0;
            tabControl2.SelectedIndex = 0;
            // The spread is looked up again rather than cached, so the dialog follows whatever
            // spread the node currently leads to.
            RalraNo spUnderDev = Util.GetSpread( _root );
            if( spUnderDev != null )
            {
                SheetView sheetView = spUnderDev.ActiveSheetView;
                if( sheetView != null )
                {
                    // Column and row counts are set before the frozen counts, so their
                    // ValueChanged handlers have already lowered the frozen Maximum to the new
                    // count. Example: with 10 columns and 3 frozen, the frozen maximum becomes 10
                    // before 3 is assigned. If a count equals the control's current value, no
                    // event fires and the designer maximum stays.
                    nudColumnCount.Value = sheetView.ColumnCount;
                    nudRowCount.Value = sheetView.RowCount;
                    nudFrozenColumnCount.Value = sheetView.FrozenColumnCount;
                    nudFrozenRowCount.Value = sheetView.FrozenRowCount;
                    chbAllowPage.Checked = sheetView.AllowPage;
                    nudPageSize.Value = sheetView.PageSize;
                    chbAllowSort.Checked = sheetView.AllowSort;
                    chbProtect.Checked = sheetView.Protect;
                    // The mode is read through the component-model property descriptor named
                    // OperationMode, not by direct property access, and Apply writes it through
                    // the same descriptor. If the sheet had no property of that name, the indexer
                    // would return null and GetValue would throw.
                    OperationMode mode = (OperationMode)TypeDescriptor.GetProperties( sheetView )[ "OperationMode" ].GetValue( sheetView );
                    // Checking one radio button clears the others in groupBox1, because they share
                    // a container. A mode not listed here leaves whichever button was already
                    // checked.
                    switch( mode )
                    {
                        case OperationMode.Normal:
                            rbNormal.Checked = true;
                            break;
                        case OperationMode.ReadOnly:
                            rbReadOnly.Checked = true;
                            break;
                        case OperationMode.RowMode:
                            rbRowMode.Checked = true;
                            break;
                        case OperationMode.SingleSelect:
                            rbSingleSelect.Checked = true;
                            break;
                        case OperationMode.MultiSelect:
                            rbMultiSelect.Checked = true;
                            break;
                        case OperationMode.ExtendedSelect:
                            rbExtendedSelect.Checked = true;
                            break;
                    }
                    cpLockBackColor.Color = sheetView.LockBackColor;
                    cpLockForeColor.Color = sheetView.LockForeColor;
                    cpSelectionBackColor.Color = sheetView.SelectionBackColor;
                    cpSelectionForeColor.Color = sheetView.SelectionForeColor;

                    // Setting this also fires nudCHRowCount_ValueChanged, which copies the value
                    // into nudCRowCount. The Corner tab's counts are never read from the sheet
                    // directly, so they always show the header counts.
                    nudCHRowCount.Value = sheetView.ColumnHeader.RowCount;
                    HeaderAutoText headerAutoText = sheetView.ColumnHeaderAutoText;
                    switch( headerAutoText )
                    {
                        case HeaderAutoText.Blank:
                            rbCHBlank.Checked = true;
                            break;
                        case HeaderAutoText.Numbers:
                            rbCHNumbers.Checked = true;
                            break;
                        case HeaderAutoText.Letters:
                            rbCHLetters.Checked = true;
                            break;
                    }
                    nudCHAutoIndex.Value = sheetView.ColumnHeaderAutoTextIndex;
                    nudCHStartNumber.Value = sheetView.StartingColumnNumber;
                    chbCHVisible.Checked = sheetView.ColumnHeaderVisible;
                    nudCHFilterIndex.Value = sheetView.ColumnHeaderAutoFilterIndex;

                    // Same mirroring: nudRHColumnCount_ValueChanged copies this value into
                    // nudCColumnCount.
                    nudRHColumnCount.Value = sheetView.RowHeader.ColumnCount;
                    switch( sheetView.RowHeaderAutoText )
                    {
                        case HeaderAutoText.Blank:
                            rbRHBlank.Checked = true;
                            break;
                        case HeaderAutoText.Numbers:
                            rbRHNumbers.Checked = true;
                            break;
                        case HeaderAutoText.Letters:
                            rbRHLetters.Checked = true;
                            break;
                    }
                    nudRHAutoIndex.Value = sheetView.RowHeaderAutoTextIndex;
                    nudRHStartNumber.Value = sheetView.StartingRowNumber;
                    chbRHVisible.Checked = sheetView.RowHeaderVisible;

                    chbCAllowTableCorner.Checked = sheetView.AllowTableCorner;

                    nudCFRowCount.Value = sheetView.ColumnFooter.RowCount;
                    chbCFVisible.Checked = sheetView.ColumnFooter.Visible;

                    chbGFVisible.Checked = sheetView.GroupFooterVisible;

                    // A GridLines value outside these four cases leaves the previous radio
                    // selection in place.
                    switch( sheetView.GridLines )
                    {
                        case System.Web.UI.WebControls.GridLines.Both:
                            rbBoth.Checked = true;
                            break;
                        case System.Web.UI.WebControls.GridLines.Horizontal:
                            rbHorizontal.Checked = true;
                            break;
                        case System.Web.UI.WebControls.GridLines.None:
                            rbNone.Checked = true;
                            break;
                        case System.Web.UI.WebControls.GridLines.Vertical:
                            rbVertical.Checked = true;
                            break;
                    }
                    cpGridLineColor.Color = sheetView.GridLineColor;

                    chbAutoCalculation.Checked = sheetView.AutoCalculation;
                    chbIteration.Checked = sheetView.Iteration;
                    // Converted with the current culture, which is also the culture double.Parse
                    // and double.TryParse use when the text is read back.
                    txtMaxChange.Text = sheetView.MaximumChange.ToString();
                    nudMaxIterations.Value = sheetView.MaximumIterations;

                    // Only models implementing IExpressionSupport carry a reference style. For any
                    // other model the group is disabled, its radio buttons keep their state, and
                    // Apply skips it.
                    if( sheetView.DataModel is FarPoint.Web.Spread.Model.IExpressionSupport )
                    {
                        gpReferenceStyle.Enabled = true;
                        switch( ( (FarPoint.Web.Spread.Model.IExpressionSupport)sheetView.DataModel ).ReferenceStyle )
                        {
                            case FarPoint.Web.Spread.Model.ReferenceStyle.A1:
                                rbA1.Checked = true;
                                break;
                            case FarPoint.Web.Spread.Model.ReferenceStyle.R1C1:
                                rbR1C1.Checked = true;
                                break;
                        }
                    }
                    else
                    {
                        gpReferenceStyle.Enabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Writes every control back to the active sheet of the spread found through _root, grouped
        /// as Init reads them, then calls Util.UpdateSpread once at the end. If the spread or sheet
        /// is null, nothing is written and UpdateSpread is not called. The corner count controls
        /// are not written themselves; their values reach the sheet through the mirrored header
        /// counts.
        /// </summary>
        private void Apply()
        {
            RalraNo spUnderDev = Util.GetSpread( _root );
            if( spUnderDev != null )
            {
                SheetView sheetView = spUnderDev.ActiveSheetView;
                if( sheetView != null )
                {
                    // Counts are written before the frozen counts. Because the frozen controls are
                    // capped at the counts, each frozen value written is never larger than the
                    // count written just before it.
                    sheetView.ColumnCount = (int)nudColumnCount.Value;
                    sheetView.RowCount = (int)nudRowCount.Value;
                    sheetView.FrozenColumnCount = (int)nudFrozenColumnCount.Value;
                    sheetView.FrozenRowCount = (int)nudFrozenRowCount.Value;
                    sheetView.AllowPage = chbAllowPage.Checked;
                    sheetView.PageSize = (int)nudPageSize.Value;
                    sheetView.AllowSort = chbAllowSort.Checked;
                    sheetView.Protect = chbProtect.Checked;
                    // If no button in the group is checked, no branch runs and the sheet keeps its
                    // existing mode; the auto-text and grid-line chains below follow the same
                    // rule.
                    PropertyDescriptor pdOperationMode = TypeDescriptor.GetProperties( sheetView )[ "OperationMode" ];
                    if( rbNormal.Checked )
                        pdOperationMode.SetValue( sheetView, OperationMode.Normal );
                    else if( rbReadOnly.Checked )
                        pdOperationMode.SetValue( sheetView, OperationMode.ReadOnly );
                    else if( rbRowMode.Checked )
                        pdOperationMode.SetValue( sheetView, OperationMode.RowMode );
                    else if( rbSingleSelect.Checked )
                        pdOperationMode.SetValue( sheetView, OperationMode.SingleSelect );
                    else if( rbMultiSelect.Checked )
                        pdOperationMode.SetValue( sheetView, OperationMode.MultiSelect );
                    else if( rbExtendedSelect.Checked )
                        pdOperationMode.SetValue( sheetView, OperationMode.ExtendedSelect );

                    sheetView.LockBackColor = cpLockBackColor.Color;
                    sheetView.LockForeColor = cpLockForeColor.Color;
                    sheetView.SelectionBackColor = cpSelectionBackColor.Color;
                    sheetView.SelectionForeColor = cpSelectionForeColor.Color;

                    sheetView.ColumnHeader.RowCount = (int)nudCHRowCount.Value;
                    // Letters is tested before Numbers here, unlike the order in Init. Only one
                    // button in the group can be checked, so the order does not change the result.
                    if( rbCHBlank.Checked )
                        sheetView.ColumnHeaderAutoText = HeaderAutoText.Blank;
                    else if( rbCHLetters.Checked )
                        sheetView.ColumnHeaderAutoText = HeaderAutoText.Letters;
                    else if( rbCHNumbers.Checked )
                        sheetView.ColumnHeaderAutoText = HeaderAutoText.Numbers;
                    sheetView.ColumnHeaderAutoTextIndex = (int)nudCHAutoIndex.Value;
                    sheetView.StartingColumnNumber = (int)nudCHStartNumber.Value;
                    sheetView.ColumnHeaderVisible = chbCHVisible.Checked;
                    sheetView.ColumnHeaderAutoFilterIndex = (int)nudCHFilterIndex.Value;

                    sheetView.RowHeader.ColumnCount = (int)nudRHColumnCount.Value;
                    if( rbRHBlank.Checked )
                        sheetView.RowHeaderAutoText = HeaderAutoText.Blank;
                    else if( rbRHLetters.Checked )
                        sheetView.RowHeaderAutoText = HeaderAutoText.Letters;
                    else if( rbRHNumbers.Checked )
                        sheetView.RowHeaderAutoText = HeaderAutoText.Numbers;
                    sheetView.RowHeaderAutoTextIndex = (int)nudRHAutoIndex.Value;
                    sheetView.StartingRowNumber = (int)nudRHStartNumber.Value;
                    sheetView.RowHeaderVisible = chbRHVisible.Checked;

                    sheetView.AllowTableCorner = chbCAllowTableCorner.Checked;

                    sheetView.ColumnFooter.RowCount = (int)nudCFRowCount.Value;
                    sheetView.ColumnFooter.Visible = chbCFVisible.Checked;

                    sheetView.GroupFooterVisible = chbGFVisible.Checked;

                    if( rbBoth.Checked )
                        sheetView.GridLines = System.Web.UI.WebControls.GridLines.Both;
                    else if( rbHorizontal.Checked )
                        sheetView.GridLines = System.Web.UI.WebControls.GridLines.Horizontal;
                    else if( rbNone.Checked )
                        sheetView.GridLines = System.Web.UI.WebControls.GridLines.None;
                    else if( rbVertical.Checked )
                        sheetView.GridLines = System.Web.UI.WebControls.GridLines.Vertical;
                    sheetView.GridLineColor = cpGridLineColor.Color;

                    sheetView.AutoCalculation = chbAutoCalculation.Checked;
                    sheetView.Iteration = chbIteration.Checked;
                    // double.Parse throws FormatException on text that does not parse.
                    // txtMaxChange_Validating is what rejects such text when focus leaves the box.
                    sheetView.MaximumChange = double.Parse( txtMaxChange.Text );
                    sheetView.MaximumIterations = (int)nudMaxIterations.Value;

                    // Checks the enabled flag set by Init and then casts again with as. A data
                    // model that was replaced after Init and no longer supports expressions is
                    // therefore skipped instead of throwing.
                    if( gpReferenceStyle.Enabled )
                    {
                        FarPoint.Web.Spread.Model.IExpressionSupport expSupport = sheetView.DataModel as FarPoint.Web.Spread.Model.IExpressionSupport;
                        if( expSupport != null )
                        {
                            if( rbA1.Checked )
                                expSupport.ReferenceStyle = FarPoint.Web.Spread.Model.ReferenceStyle.A1;
                            else if( rbR1C1.Checked )
                                expSupport.ReferenceStyle = FarPoint.Web.Spread.Model.ReferenceStyle.R1C1;
                        }
                    }
                    // Called once, after all properties are set, and only when a sheet was found.
                    Util.UpdateSpread( _root );
                }
            }
        }

        /// <summary>
        /// btnOK's DialogResult is OK, so the form closes with that result after this handler
        /// applies the settings. The Apply button has no DialogResult and leaves the dialog open.
        /// </summary>
        private void btnOK_Click( object sender, System.EventArgs e )
        {
            Apply();
        }

        private void btnApply_Click( object sender, System.EventArgs e )
        {
            Apply();
        }

        /// <summary>
        /// Each mirror handler copies its value into its partner only when the two differ. The
        /// partner's own handler then sees equal values and returns, so one edit causes one extra
        /// set instead of a loop. Example: changing nudCHRowCount to 2 sets nudCRowCount to 2,
        /// whose handler finds 2 equal to 2 and stops.
        /// </summary>
        private void nudCHRowCount_ValueChanged( object sender, System.EventArgs e )
        {
            if( nudCRowCount.Value != nudCHRowCount.Value )
            {
                nudCRowCount.Value = nudCHRowCount.Value;
            }
        }

        /// <summary>
        /// Same pattern for the row header column count and the corner column count.
        /// </summary>
        private void nudRHColumnCount_ValueChanged( object sender, System.EventArgs e )
        {
            if( nudCColumnCount.Value != nudRHColumnCount.Value )
            {
                nudCColumnCount.Value = nudRHColumnCount.Value;
            }
        }

        /// <summary>
        /// Reverse direction of nudCHRowCount_ValueChanged, so editing the Corner tab changes the
        /// column header row count that Apply writes.
        /// </summary>
        private void nudCRowCount_ValueChanged( object sender, System.EventArgs e )
        {
            if( nudCHRowCount.Value != nudCRowCount.Value )
            {
                nudCHRowCount.Value = nudCRowCount.Value;
            }

        }

        /// <summary>
        /// Reverse direction of nudRHColumnCount_ValueChanged, so editing the Corner tab changes
        /// the row header column count that Apply writes.
        /// </summary>
        private void nudCColumnCount_ValueChanged( object sender, System.EventArgs e )
        {
            if( nudRHColumnCount.Value != nudCColumnCount.Value )
            {
                nudRHColumnCount.Value = nudCColumnCount.Value;
            }
        }

        /// <summary>
        /// Lowering Maximum below the current value makes NumericUpDown pull the frozen count down
        /// to the new maximum. Example: changing the column count from 10 to 4 with 6 frozen
        /// columns leaves 4 frozen. Raising the count only raises the cap, and a column count of 0
        /// caps frozen columns at 0.
        /// </summary>
        private void nudColumnCount_ValueChanged( object sender, System.EventArgs e )
        {
            nudFrozenColumnCount.Maximum = nudColumnCount.Value;
        }

        /// <summary>
        /// Same cap for frozen rows. Example: a row count of 5 with 8 frozen rows leaves 5 frozen.
        /// </summary>
        private void nudRowCount_ValueChanged( object sender, System.EventArgs e )
        {
            nudFrozenRowCount.Maximum = nudRowCount.Value;
        }

        /// <summary>
        /// Accepts any text that double.TryParse reads in the current culture as zero or more.
        /// "abc" and "-1" are rejected, while "0" and "0.5" pass. Setting e.Cancel keeps focus in
        /// the box, and the error icon stays until a valid value clears it.
        /// </summary>
        private void txtMaxChange_Validating( object sender, System.ComponentModel.CancelEventArgs e )
        {
            double num = 0.0;
            if (!double.TryParse(txtMaxChange.Text, out num) || num < 0.0 )
            {
                errorProvider1.SetError( (System.Windows.Forms.Control)sender, "Please input a real number > 0" );
                e.Cancel = true;
            }
            else
            {
                // Clear removes every error this provider shows, and here the only one it ever
                // sets is on txtMaxChange.
                errorProvider1.Clear();
            }
        }
    }
}
