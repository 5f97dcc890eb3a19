/*
 * Provides Windows Forms design-time editing for chart string collections and chart stripes.
 * StringCollectionEditor swaps the standard collection dialog for a text box where each line is
 * one item. Real newlines inside an item are shown as a literal backslash-n sequence and turned
 * back into newlines when OK is clicked. StringCollectionItemEditor reuses that editor and
 * overrides only its edit-style entry point. StringCollectionCollectionEditor clones each item
 * when the dialog loads its items, so a cancel can put those clones back after the base edit
 * returns. StripeDialog collects a from/to range and a fill choice, and exposes the built Stripe
 * through Result after OK.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Drawing;
using System.Text;
using System.Drawing.Design;
using FarPoint.Win.Chart;

namespace FarPoint.Win.Chart.Design
{
    public class StringCollectionEditor : CollectionEditor
    {
        public StringCollectionEditor(Type type) : base(type) { }

        public override UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
        {
            if (context == null || context.PropertyDescriptor == null)
                return base.GetEditStyle(context);

            FarPoint.Win.Chart.StringCollection collection = context.PropertyDescriptor.GetValue(context.Instance)
                                                                    as FarPoint.Win.Chart.StringCollection;
            // When the edited StringCollection has a DataSource the grid gets a modal ellipsis
            // button; any other value, or a missing context, falls back to the base style.
            if (collection != null && collection.DataSource != null)
                return UITypeEditorEditStyle.Modal;

            return base.GetEditStyle(context);
        }

        protected override CollectionForm CreateCollectionForm()
        {
            // Replacing the form here routes all editing through the one-line-per-item text box
            // instead of the base list and property view.
            return new StringCollectionForm(this);
        }

        private class StringCollectionForm : CollectionForm
        {
            private System.Windows.Forms.Button btnCancel;
            private StringCollectionEditor m_Editor;
            private System.Windows.Forms.Label title;
            private System.Windows.Forms.Button btnOk;
            private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
            private System.Windows.Forms.TextBox txtContent;

            public StringCollectionForm(CollectionEditor editor) : base(editor)
            {
                // SetText runs after InitializeComponent so the resource strings replace the
                // designer's literal captions.
                m_Editor = (StringCollectionEditor)editor;
                this.InitializeComponent();
                this.SetText();
            }

            private void SetText()
            {
                this.title.Text = FarPoint.Win.Chart.DefaultResources.StringCollectionForm_InstructionText;
                this.Text = FarPoint.Win.Chart.DefaultResources.StringCollectionForm_Caption;
                this.btnCancel.Text = FarPoint.Win.Chart.DefaultResources.StringCollectionForm_CancelText;
            }            
            
            private void txtContent_KeyDown(object sender,KeyEventArgs e)
            {
                // The multiline box accepts Return and Tab, so Escape is sent to Cancel
                // explicitly; marking the key handled keeps the text box from processing it
                // further.
                if (e.KeyCode == System.Windows.Forms.Keys.Escape)
                {
                    btnCancel.PerformClick();
                    e.Handled = true;
                }
            }
            
            /// <summary>
            /// btnOk carries DialogResult.OK, so the dialog closes with OK unless btnOk_Click
            /// changes it to Cancel. Word wrap is off so each visible line is exactly one item.
            /// </summary>
            private void InitializeComponent()
            {
                this.title = new System.Windows.Forms.Label();
                this.txtContent = new System.Windows.Forms.TextBox();
                this.btnOk = new System.Windows.Forms.Button();
                this.btnCancel = new System.Windows.Forms.Button();
                this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
                this.tableLayoutPanel1.SuspendLayout();
                this.SuspendLayout();
              
                this.title.Text = "&Enter the strings in the collection (one per line):";
                this.title.AutoSize = true;
                this.title.Location = new System.Drawing.Point(12, 9);
                this.title.Name = "title";
                this.title.Size = new System.Drawing.Size(307, 17);
                this.title.TabIndex = 0;

                this.txtContent.Location = new System.Drawing.Point(12, 29);
                this.txtContent.WordWrap = false;
                this.txtContent.AcceptsReturn = true;
                this.txtContent.AcceptsTab = true;
                this.txtContent.Multiline = true;
                this.txtContent.Name = "txtContent";
                this.txtContent.Size = new System.Drawing.Size(433, 201);
                this.txtContent.TabIndex = 1;
                this.txtContent.ScrollBars = ScrollBars.Both;
                this.txtContent.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                this.txtContent.KeyDown += new KeyEventHandler(txtContent_KeyDown);

                this.btnOk.AutoSize = true;
                this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
                this.btnOk.Location = new System.Drawing.Point(289, 236);
                this.btnOk.Name = "btnOk";
                this.btnOk.Size = new System.Drawing.Size(75, 27);
                this.btnOk.TabIndex = 2;
                this.btnOk.Text = "OK";
                this.btnOk.UseVisualStyleBackColor = true;
                this.btnOk.Click += new EventHandler(btnOk_Click);
                this.btnOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

                this.btnCancel.AutoSize = true;
                this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                this.btnCancel.Location = new System.Drawing.Point(370, 236);
                this.btnCancel.Name = "btnCancel";
                this.btnCancel.Size = new System.Drawing.Size(75, 27);
                this.btnCancel.TabIndex = 3;
                this.btnCancel.Text = "Cancel";
                this.btnCancel.UseVisualStyleBackColor = true;
                this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
                                
                this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
                this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
                this.ClientSize = new System.Drawing.Size(457, 272);
                this.Text = "String Collection Editor";
                this.StartPosition = FormStartPosition.CenterParent;
                this.Controls.Add(this.btnOk);
                this.Controls.Add(this.btnCancel);
                this.Controls.Add(this.txtContent);
                this.Controls.Add(this.title);
                this.MaximizeBox = false;
                this.MinimizeBox = false;
                this.ShowIcon = false;
                this.ShowInTaskbar = false;

                this.ResumeLayout(false);
                this.PerformLayout();
            }

            /// <summary>
            /// Splits on '\n' and then trims '\r' from both ends, so both "\r\n" and bare "\n" line
            /// endings produce the same entries. Empty text still yields one empty item, because
            /// Split never returns an empty array, unless the collection is already empty, in which
            /// case nothing changes.
            /// </summary>
            private void btnOk_Click(object sender,EventArgs e)
            {
                char[] splitChs = { '\n' };
                char[] trimChs = { '\r' };
                string[] str = this.txtContent.Text.Split(splitChs);
                object[] objs = this.Items;
                int len = str.Length;
                bool isModified = true;
                for (int i = 0; i < len; i++)
                {
                    str[i] = str[i].Trim(trimChs);
                }
                if (len == 1 && str[0].Length == 0 && objs.Length == 0)
                    isModified = false;
                // Compares line by line in escaped form: each existing item is passed through
                // ChangeCrChar so an item holding a real newline matches the literal \n its line
                // shows. Example: items {"a", "b\nc"} shown as lines a and b\nc compare equal, so
                // the loop reaches j == len.
                if (len == objs.Length)
                {
                    int j = 0;
                    for (; j < len; j++)
                    {
                        string objStr = (objs[j] != null) ? objs[j].ToString() : string.Empty;
                        objStr = ChangeCrChar(objStr);
                        if (!str[j].Equals(objStr))
                            break;
                    }
                    if (j == len)
                        isModified = false;
                }
                if (!isModified)
                {
                    // Setting Cancel instead of assigning Items keeps the base form from recording
                    // an edit when the text matches what was loaded.
                    this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                    return;
                }
                // Only at this point are lines unescaped, so a literal \n in a line becomes a real
                // newline in the stored string; the whole item array is replaced, not merged.
                object[] obj2 = new object[len];
                for (int j = 0; j < len; j++)
                {
                    obj2[j] = ChangeEscapeChar(str[j]);
                }
                this.Items = obj2;                    
            }

            protected override void OnLayout(System.Windows.Forms.LayoutEventArgs levent)
            {
                // The Graphics object is created only to read the vertical DPI and is disposed
                // before the base layout runs.
                using (var graphics = this.CreateGraphics())
                {
                    var diff1 = txtContent.Top - title.Top;
                    var diff2 = (int)(diff1 * graphics.DpiY / 96F);
                    if (diff2 != diff1)
                    {
                        txtContent.Top = title.Top + diff1;
                    }
                }
                base.OnLayout(levent);
            }

            protected override void OnEditValueChanged()
            {
                // Rebuilds the text from Items whenever the edited value changes. Null and
                // non-string items both yield an empty line, and string items are escaped with
                // ChangeCrChar. Items are joined by \r\n with no trailing break. Example: {"x",
                // null, "y\nz"} becomes three lines: x, an empty line, and y\nz.
                object[] objs = this.Items;
                string sb = string.Empty;
                for (int i = 0; i < objs.Length; i++)
                {
                    if (objs[i] == null)
                    {
                        sb += string.Empty;
                    }
                    else if (objs[i] is string)
                    {
                        string objStr = (objs[i] != null) ? objs[i].ToString() : string.Empty;
                        objStr = ChangeCrChar(objStr);
                        sb += objStr;
                    }
                    if (i != objs.Length - 1)
                    {
                        sb += "\r\n";
                    }
                }
                this.txtContent.Text = sb;
            }

            /// <summary>
            /// Turns each two-character backslash-n sequence into a newline; the inverse of
            /// ChangeCrChar, used only when saving lines back to Items.
            /// </summary>
            private string ChangeEscapeChar(string str)
            {
                string rs = "\n";
                string ss = "\\n";
                if (str.IndexOf(ss) != -1)
                {
                    str = str.Replace(ss, rs);
                }
                return str;
            }

            /// <summary>
            /// Turns each newline into the two-character sequence backslash-n so an item with
            /// embedded line breaks stays on one text box line.
            /// </summary>
            private string ChangeCrChar(string str)
            {
                string rs = "\n";
                string ss = "\\n";
                if (str.IndexOf(rs) != -1)
                {
                    str = str.Replace(rs, ss);
                }
                return str;
            }
        }

    }

    public class StringCollectionItemEditor : StringCollectionEditor
    {
        public StringCollectionItemEditor(Type type) : base(type) { }

        /// <summary>
        /// Both branches return StringCollectionEditor.GetEditStyle, which reads the property value
        /// again and returns Modal only for a StringCollection with a DataSource.
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            if (context == null || context.PropertyDescriptor == null)
                return base.GetEditStyle(context);

            FarPoint.Win.Chart.StringCollectionItem collection = context.PropertyDescriptor.GetValue(context.Instance)
                                                                    as FarPoint.Win.Chart.StringCollectionItem;

            return base.GetEditStyle(context);
        }
    }

    public class StringCollectionCollectionEditor : CollectionEditor
    {
       
        /// <summary>
        /// Cloned snapshot for one edit session; null between sessions so the next GetItems takes a
        /// fresh copy.
        /// </summary>
        private StringCollectionCollection m_EditingCollection;
        /// <summary>
        /// Set by CancelChanges, then read and reset by EditValue once the dialog has closed.
        /// </summary>
        private bool m_Canceled;

        public StringCollectionCollectionEditor(Type type) : base(type) { }

        protected override bool CanSelectMultipleInstances()
        {
            return false;
        }

        protected override object[] GetItems(object editValue)
        {
            // Only the first GetItems call in a session clones, so later calls don't overwrite the
            // snapshot with edited items. editValue must be a StringCollectionCollection, since
            // any other value leaves valueCollection null for the foreach.
            if (m_EditingCollection == null)
            {
                m_EditingCollection = new StringCollectionCollection();
                StringCollectionCollection valueCollection = editValue as StringCollectionCollection;
                foreach (StringCollectionItem scml in valueCollection)
                {
                    m_EditingCollection.Add((StringCollectionItem)scml.Clone());
                }
            }
            return base.GetItems(editValue);
        }

        protected override void CancelChanges()
        {
            base.CancelChanges();
            m_Canceled = true;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // The base call shows the dialog, and GetItems and CancelChanges run inside it, so
            // m_Canceled is settled when it returns. On cancel the returned collection is emptied
            // and refilled from the snapshot, restoring the items as they were when the dialog
            // opened.
            object newValue = base.EditValue(context, provider, value);
            if (m_Canceled)
            {
                m_Canceled = false;
                StringCollectionCollection newValueCollection = newValue as StringCollectionCollection;
                newValueCollection.Clear();
                foreach (StringCollectionItem scml in m_EditingCollection)
                {
                    newValueCollection.Add(scml);
                }
            }
            m_EditingCollection = null;
            return newValue;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            if (context == null || context.PropertyDescriptor == null)
                return base.GetEditStyle(context);

            FarPoint.Win.Chart.StringCollectionCollection collection = context.PropertyDescriptor.GetValue(context.Instance)
                                                                    as FarPoint.Win.Chart.StringCollectionCollection;
            // Same DataSource rule as StringCollectionEditor, applied to a
            // StringCollectionCollection value.
            if (collection != null && collection.DataSource != null)
                return UITypeEditorEditStyle.Modal;

            return base.GetEditStyle(context);
        }

    }

    internal class StripeDialog : Form
    {
        /// <summary>
        /// Built by OK_Click; stays null until OK is clicked, so Result is null after Cancel.
        /// </summary>
        private Stripe m_Stripe;
        private System.ComponentModel.IContainer m_COmponents;
        private System.Windows.Forms.GroupBox groupBox15;
        private FillEffectButton btnFillGradient;
        private System.Windows.Forms.RadioButton radioNoFill;
        private FillEffectButton btnFillSolid;
        private System.Windows.Forms.RadioButton radioGradientFill;
        private System.Windows.Forms.RadioButton radioSolidFill;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.GroupBox groupBox1;
        private RangeMaskedTextBox to;
        private RangeMaskedTextBox from;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.RadioButton radioAutomaticFill;
        private FillEffectButton btnImageFill;
        private System.Windows.Forms.RadioButton radioImageFill;
        private System.Windows.Forms.Panel panel1;

        public StripeDialog()
        {
            // Automatic fill starts checked, so all three fill buttons begin disabled until their
            // radio button is chosen.
            this.InitializeComponent();
            this.SetResourceText();
            this.from.Value = 0;
            this.to.Value = 0;
            this.btnFillGradient.Enabled = false;
            this.btnFillSolid.Enabled = false;
            this.btnImageFill.Enabled = false;
        }

        public Stripe Result
        {
            get { return this.m_Stripe; }
        }

        private void SetResourceText()
        {
            System.Resources.ResourceManager res = null;
            string resName = "FarPoint.Win.Chart.Design.StripeDialog";
            // Resource keys match the control names, plus StripeTitle for the caption; these
            // strings replace the designer's literal texts.
            res = new System.Resources.ResourceManager(resName, this.GetType().Assembly);
            if (res != null)
            {
                this.btnCancel.Text = res.GetString("btnCancel");
                this.btnOK.Text = res.GetString("btnOK");
                this.groupBox1.Text = res.GetString("groupBox1");
                this.groupBox15.Text = res.GetString("groupBox15");
                this.label1.Text = res.GetString("label1");
                this.label2.Text = res.GetString("label2");
                this.radioAutomaticFill.Text = res.GetString("radioAutomaticFill");
                this.radioGradientFill.Text = res.GetString("radioGradientFill");
                this.radioImageFill.Text = res.GetString("radioImageFill");
                this.radioNoFill.Text = res.GetString("radioNoFill");
                this.radioSolidFill.Text = res.GetString("radioSolidFill");
                this.Text = res.GetString("StripeTitle");
            }
        }

        private void OK_Click(object sender,EventArgs e)
        {
            FarPoint.Win.Chart.Fill fill = null;
           
            // Automatic leaves fill null and passes it to the Stripe as is, while No fill passes
            // an explicit NoFill object.
            if (this.radioAutomaticFill.Checked)
            {
                fill = null;
            }
            else if (this.radioNoFill.Checked)
            {
                fill = new FarPoint.Win.Chart.NoFill();
            }
            else if (this.radioSolidFill.Checked)
            {
                 fill = new FarPoint.Win.Chart.SolidFill(this.btnFillSolid.FillEffect.SolidColor); 
            }
            else if (this.radioGradientFill.Checked)
            {
                fill = new FarPoint.Win.Chart.GradientFill(this.btnFillGradient.FillEffect.StartColor, this.btnFillGradient.FillEffect.EndColor,
                                                                            this.btnFillGradient.FillEffect.Style);
            }
            else if (this.radioImageFill.Checked)
            {
                fill = new FarPoint.Win.Chart.ImageFill(this.btnImageFill.FillEffect.Image); 
            }
            // Both boxes validate as double and start at 0 from the constructor, so untouched
            // boxes give a stripe from 0 to 0.
            this.m_Stripe = new FarPoint.Win.Chart.Stripe(Convert.ToDouble(this.from.Value), 
                                                            Convert.ToDouble(this.to.Value), fill); 
            
            // btnOK has no DialogResult of its own, so the result is set here before closing.
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }

        private void Cancel_Click(object sender,EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Each CheckedChanged handler copies its radio button's state onto its fill button. The
        /// radio buttons share panel1, so checking one unchecks the others, and the handlers fire
        /// for both changes.
        /// </summary>
        private void radioGradientFill_CheckedChanged(object sender,EventArgs e)
        {
            if (this.radioGradientFill.Checked)
            {
                this.btnFillGradient.Enabled = true;
            }
            else
            {
                this.btnFillGradient.Enabled = false;
            }
        }

        private void radioSolidFill_CheckedChanged(object sender,EventArgs e)
        {
            if (this.radioSolidFill.Checked)
            {
                this.btnFillSolid.Enabled = true;
            }
            else
            {
                this.btnFillSolid.Enabled = false;
            }
        }

        private void radioImageFill_CheckedChanged(object sender,EventArgs e)
        {
            this.btnImageFill.Enabled = this.radioImageFill.Checked;
        }
        
        /// <summary>
        /// Disposes the designer container, when one exists, before the base form disposal.
        /// </summary>
        protected override void Dispose(bool dispose)
        {
            if(dispose && m_COmponents != null)
            {
                m_COmponents.Dispose();
            }
            base.Dispose(dispose);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Each fill button gets its own FillSettings, whose FillType fixes the kind of effect it
        /// edits. OK_Click later reads SolidColor, Start and End colors with Style, or Image from
        /// them. AcceptButton and CancelButton make Enter and Escape act as OK and Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            FillSettings imageFillSettings = new FillSettings();
            FillSettings gradientFillSettings = new FillSettings();
            FillSettings solidFillSettings = new FillSettings();
            this.groupBox15 = new System.Windows.Forms.GroupBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.radioAutomaticFill = new System.Windows.Forms.RadioButton();
            this.radioNoFill = new System.Windows.Forms.RadioButton();
            this.radioImageFill = new System.Windows.Forms.RadioButton();
            this.radioSolidFill = new System.Windows.Forms.RadioButton();
            this.radioGradientFill = new System.Windows.Forms.RadioButton();
            this.btnImageFill = new FillEffectButton();
            this.btnFillGradient = new FillEffectButton();
            this.btnFillSolid = new FillEffectButton();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.to = new RangeMaskedTextBox();
            this.from = new RangeMaskedTextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox15.SuspendLayout();
            this.panel1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();

            this.groupBox15.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.groupBox15.Controls.Add(this.btnImageFill);
            this.groupBox15.Controls.Add(this.btnFillGradient);
            this.groupBox15.Controls.Add(this.btnFillSolid);
            this.groupBox15.Controls.Add(this.panel1);

            this.groupBox15.Location = new System.Drawing.Point(12, 86);
            this.groupBox15.Name = "groupBox15";
            this.groupBox15.Size = new System.Drawing.Size(326, 235);
            this.groupBox15.TabIndex = 10;
            this.groupBox15.TabStop = false;
            this.groupBox15.Text = "Fill";

            this.panel1.AutoSize = true;
            this.panel1.Controls.Add(this.radioAutomaticFill);
            this.panel1.Controls.Add(this.radioNoFill);
            this.panel1.Controls.Add(this.radioImageFill);
            this.panel1.Controls.Add(this.radioSolidFill);
            this.panel1.Controls.Add(this.radioGradientFill);
            this.panel1.Location = new System.Drawing.Point(6, 19);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(98, 210);
            this.panel1.TabIndex = 0;

            this.radioAutomaticFill.AutoSize = true;
            this.radioAutomaticFill.Checked = true;
            this.radioAutomaticFill.Location = new System.Drawing.Point(3, 3);
            this.radioAutomaticFill.Name = "radioAutomaticFill";
            this.radioAutomaticFill.Size = new System.Drawing.Size(85, 19);
            this.radioAutomaticFill.TabIndex = 0;
            this.radioAutomaticFill.TabStop = true;
            this.radioAutomaticFill.Text = "&Automatic";
            this.radioAutomaticFill.UseVisualStyleBackColor = true;

            this.radioNoFill.AutoSize = true;
            this.radioNoFill.Location = new System.Drawing.Point(4, 35);
            this.radioNoFill.Name = "radioNoFill";
            this.radioNoFill.Size = new System.Drawing.Size(58, 19);
            this.radioNoFill.TabIndex = 15;
            this.radioNoFill.Text = "&No fill";
            this.radioNoFill.UseVisualStyleBackColor = true;

            this.radioImageFill.AutoSize = true;
            this.radioImageFill.Location = new System.Drawing.Point(3, 128);
            this.radioImageFill.Name = "radioImageFill";
            this.radioImageFill.Size = new System.Drawing.Size(80, 19);
            this.radioImageFill.TabIndex = 18;
            this.radioImageFill.Text = "&Image fill";
            this.radioImageFill.UseVisualStyleBackColor = true;
            this.radioImageFill.CheckedChanged += new System.EventHandler(this.radioImageFill_CheckedChanged);

            this.radioSolidFill.AutoSize = true;
            this.radioSolidFill.Location = new System.Drawing.Point(3, 67);
            this.radioSolidFill.Name = "radioSolidFill";
            this.radioSolidFill.Size = new System.Drawing.Size(70, 19);
            this.radioSolidFill.TabIndex = 16;
            this.radioSolidFill.Text = "&Solid fill";
            this.radioSolidFill.UseVisualStyleBackColor = true;
            this.radioSolidFill.CheckedChanged += new System.EventHandler(this.radioSolidFill_CheckedChanged);

            this.radioGradientFill.AutoSize = true;
            this.radioGradientFill.Location = new System.Drawing.Point(3, 100);
            this.radioGradientFill.Name = "radioGradientFill";
            this.radioGradientFill.Size = new System.Drawing.Size(92, 19);
            this.radioGradientFill.TabIndex = 17;
            this.radioGradientFill.Text = "&Gradient fill";
            this.radioGradientFill.UseVisualStyleBackColor = true;
            this.radioGradientFill.CheckedChanged += new System.EventHandler(this.radioGradientFill_CheckedChanged);

            this.btnImageFill.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnImageFill.UseHandCursor = true;
            imageFillSettings.SolidColor = System.Drawing.Color.White;
            imageFillSettings.StartColor = System.Drawing.Color.White;
            imageFillSettings.EndColor = System.Drawing.Color.White;
            imageFillSettings.Style = default(FarPoint.Win.Chart.GradientStyle);
            imageFillSettings.FillType = FillSettings.FillKind.Image;
            this.btnImageFill.FillEffect = imageFillSettings;
            this.btnImageFill.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnImageFill.Location = new System.Drawing.Point(206, 147);
            this.btnImageFill.Name = "btnImageFill";
            this.btnImageFill.Size = new System.Drawing.Size(100, 82);
            this.btnImageFill.TabIndex = 3;
            this.btnImageFill.UseVisualStyleBackColor = true;

            this.btnFillGradient.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnFillGradient.UseHandCursor = true;
            gradientFillSettings.SolidColor = System.Drawing.Color.White;
            gradientFillSettings.StartColor = System.Drawing.Color.White;
            gradientFillSettings.EndColor = System.Drawing.Color.White;
            gradientFillSettings.Style = default(FarPoint.Win.Chart.GradientStyle);
            gradientFillSettings.FillType = FillSettings.FillKind.Gradient;
            this.btnFillGradient.FillEffect = gradientFillSettings;
            this.btnFillGradient.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnFillGradient.Location = new System.Drawing.Point(206, 114);
            this.btnFillGradient.Name = "btnFillGradient";
            this.btnFillGradient.Size = new System.Drawing.Size(100, 27);
            this.btnFillGradient.TabIndex = 2;
            this.btnFillGradient.UseVisualStyleBackColor = true;

            this.btnFillSolid.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnFillSolid.UseHandCursor = true;
            solidFillSettings.SolidColor = System.Drawing.Color.White;
            solidFillSettings.StartColor = System.Drawing.Color.Empty;
            solidFillSettings.EndColor = System.Drawing.Color.Empty;
            solidFillSettings.Style = default(FarPoint.Win.Chart.GradientStyle);
            solidFillSettings.FillType = FillSettings.FillKind.Solid;
            this.btnFillSolid.FillEffect = solidFillSettings;
            this.btnFillSolid.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnFillSolid.Location = new System.Drawing.Point(206, 81);
            this.btnFillSolid.Name = "btnFillSolid";
            this.btnFillSolid.Size = new System.Drawing.Size(100, 27);
            this.btnFillSolid.TabIndex = 1;
            this.btnFillSolid.UseVisualStyleBackColor = true;

            //
            // btnOK
            //
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnOK.Location = new System.Drawing.Point(179, 327);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 25);
            this.btnOK.TabIndex = 20;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.OK_Click);
            //
            // btnCancel
            //
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(260, 327);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 25);
            this.btnCancel.TabIndex = 21;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.Cancel_Click);

            this.groupBox1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.groupBox1.Controls.Add(this.to);
            this.groupBox1.Controls.Add(this.from);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Location = new System.Drawing.Point(12, 8);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(326, 72);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Range";

            this.to.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.to.ValueText = null;
            this.to.Location = new System.Drawing.Point(101, 41);
            this.to.Name = "to";
            this.to.Size = new System.Drawing.Size(205, 23);
            this.to.TabIndex = 3;
            this.to.ValidatingType = typeof(double);

            this.from.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.from.ValueText = null;
            this.from.Location = new System.Drawing.Point(101, 13);
            this.from.Name = "from";
            this.from.Size = new System.Drawing.Size(205, 23);
            this.from.TabIndex = 1;
            this.from.ValidatingType = typeof(double);

            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(7, 44);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(26, 15);
            this.label2.TabIndex = 2;
            this.label2.Text = "&To:";

            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(7, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(43, 15);
            this.label1.TabIndex = 0;
            this.label1.Text = "F&rom:";

            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoSize = true;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(351, 364);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.groupBox15);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "StripeDialog";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Stripe";
            this.groupBox15.ResumeLayout(false);
            this.groupBox15.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
