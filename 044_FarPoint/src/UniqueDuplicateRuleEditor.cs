/*
 * Provides an editor panel for choosing whether a conditional-formatting rule marks duplicate or
 * unique values in the selected range. The constructor builds the layout, loads localized strings,
 * fills the combo box with the two choices and selects duplicate by default. The second
 * constructor then pushes a given rule into the combo box. Combo selection changes keep the
 * isUnique field current, and that field is what OnRuleReverted writes back and GetCurrentRule
 * builds from.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread;

/// <summary>
/// オンセルルールダイアログ用ユーザーコントロールクラス
/// </summary>
internal class UniqueDuplicateRuleEditor : ConditionalFormatCellsRuleEditor
{
    //****************************************************
    // フィールド
    //****************************************************
    private string mainLabelText;
    private string rangeLabelText;
    /// <summary>
    /// duplicateText and uniqueText are also the two combo box items, so these exact instances are
    /// what SelectedItem is compared and set against.
    /// </summary>
    private string duplicateText;
    private string uniqueText;

    /// <summary>
    /// 重複値の情報を保持しているかのフラグです
    /// </summary>
    private bool isUnique;

    private System.ComponentModel.IContainer components;
    private RuleStyleComboBox cmbCheckType;
    private Label lblValueInSelectedRange;
    private TableLayoutPanel tblCFOnlyUniqueDuplicate;

    //****************************************************
    // コンストラクタ
    //****************************************************

    /// <summary>
    /// ユーザーコントロールクラスのコンストラクタ
    /// </summary>
    /// <param name="owner">親フォーム</param>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
    public UniqueDuplicateRuleEditor(RuleEditorContext owner)
        : base(owner)
    {
        //デザイナバインド
        InitializeComponent();

        // リソース設定
        setResource();

        // 文字列バインド
        MainLabel.Text = mainLabelText;

        // 規定アイテム追加
        cmbCheckType.Items.AddRange(new System.Object[] { duplicateText, uniqueText, });

        // イベント
        cmbCheckType.SelectedIndexChanged += cmbCheckType_SelectedIndexChanged;

        // デフォルト値の設定
        setSelectedItem(false);

        // 文字列を設定
        lblValueInSelectedRange.Text = rangeLabelText;
    }

    /// <summary>
    /// オンセルルールダイアログ用ユーザーコントロールクラスのコンストラクタです
    /// </summary>
    /// <param name="owner">オーナーフォーム</param>
    /// <param name="rule">条件付書式情報</param>
    public UniqueDuplicateRuleEditor(RuleEditorContext owner, UniqueOrDuplicatedConditionalFormattingRule rule)
        : this(owner)
    {
        // OnRuleApplied throws if the rule is null or not a
        // UniqueOrDuplicatedConditionalFormattingRule, so callers must pass a rule of this kind.
        OnRuleApplied(rule);

        // When the host's original rule is of this kind, its IsUnique setting replaces the
        // selection just taken from the rule argument.
        if (owner.OriginalRule is UniqueOrDuplicatedConditionalFormattingRule)
        {
            setSelectedItem(((UniqueOrDuplicatedConditionalFormattingRule)owner.OriginalRule).IsUnique);
        }
    }

    //****************************************************
    // メソッド
    //****************************************************
    #region リソース設定

    /// <summary>
    /// リソースから文字列を設定します
    /// </summary>
    private void setResource()
    {
        // These lookups must run before the constructor reads the fields, because the label texts
        // and combo items are copied from them.
        mainLabelText = LocalizedText.Localize("CFOnlyUniqueDuplicateRuleEditor.MainLabel");
        rangeLabelText = LocalizedText.Localize("CFOnlyUniqueDuplicateRuleEditor.LabelRangeText");
        duplicateText = LocalizedText.Localize("CFOnlyUniqueDuplicateRuleEditor.Duplicate");
        uniqueText = LocalizedText.Localize("CFOnlyUniqueDuplicateRuleEditor.Unique");
    }

    #endregion

    #region プライベートメソッド

    /// <summary>
    /// 条件アイテムの選択状態を変更した際に発生するイベント
    /// </summary>
    /// <param name="sender">イベント送信元オブジェクト</param>
    /// <param name="e">イベント引数</param>
    private void cmbCheckType_SelectedIndexChanged(object sender, EventArgs e)
    {
        // The comparison is by reference, which matches because the list holds the same uniqueText
        // instance added in the constructor; any other selection, such as duplicate, gives false.
        this.isUnique = (this.cmbCheckType.SelectedItem == (object)uniqueText);
    }

    /// <summary>
    /// 一意か重複の情報より、重複行の選択状態へ反映させます
    /// </summary>
    /// <param name="isUnique">is unique</param>
    private void setSelectedItem(bool isUnique)
    {
        // The selection change handler is already subscribed when this runs, so setting
        // SelectedItem here also updates isUnique.
        if (isUnique)
        {
            this.cmbCheckType.SelectedItem = uniqueText;
        }
        else
        {
            this.cmbCheckType.SelectedItem = duplicateText;
        }
    }
    #endregion

    #region プロテクテッドメソッド

    /// <summary>
    /// 条件付き書式ルールをダイアログ上のコントロールに反映させます
    /// </summary>
    /// <param name="rule">ConditionalFormattingRule</param>
    protected override void OnRuleApplied(IConditionalFormattingRule rule)
    {
        // The base class handles its own part of the rule before this class checks the type.
        base.OnRuleApplied(rule);

        if (rule != null)
        {
            if (rule is UniqueOrDuplicatedConditionalFormattingRule)
            {
                UniqueOrDuplicatedConditionalFormattingRule uniqueOrOverlapRule =
                    (UniqueOrDuplicatedConditionalFormattingRule)rule;

                // 保持している情報から、ダイアログへ反映させます
                setSelectedItem(uniqueOrOverlapRule.IsUnique);
            }
            else
            {
                throw new InvalidCastException();
            }
        }
        else
        {
            // A null rule is reported as NullReferenceException, and a rule of another type as
            // InvalidCastException above.
            throw new NullReferenceException();
        }
    }

    /// <summary>
    /// 条件付き書式のルールに設定値を反映させます
    /// </summary>
    /// <param name="rule">ConditionalFormattingRule</param>
    protected override void OnRuleReverted(IConditionalFormattingRule rule)
    {
        // This is the reverse of OnRuleApplied, copying the dialog's isUnique value onto the rule
        // instead of reading from it.
        base.OnRuleReverted(rule);

        if (rule != null)
        {
            if (rule is UniqueOrDuplicatedConditionalFormattingRule)
            {
                UniqueOrDuplicatedConditionalFormattingRule uniqueOrOverlapRule =
                    (UniqueOrDuplicatedConditionalFormattingRule)rule;

                // ダイアログの設定値をルールへ反映させます
                uniqueOrOverlapRule.IsUnique = this.isUnique;
            }
            else
            {
                throw new InvalidCastException();
            }
        }
        else
        {
            throw new NullReferenceException();
        }
    }
    #endregion

    #region パブリックメソッド

    /// <summary>
    /// ダイアログからUniqueOrDuplicatedConditionalFormattingRuleインスタンスを返します
    /// </summary>
    /// <returns>IConditionalFormattingRuleインスタンス</returns>
    public override IConditionalFormattingRule GetCurrentRule()
    {
        // The new rule takes the current combo choice through isUnique, for example false when
        // duplicate is selected.
        IConditionalFormattingRule ru =
            new UniqueOrDuplicatedConditionalFormattingRule(this.isUnique);

        // StopIfTrue is copied only when the host's original rule supports it, and the new rule is
        // cast to the same interface to receive it.
        if (Host.OriginalRule is IStopablePrePaintConditionalFormattingRule)
        {
            ((IStopablePrePaintConditionalFormattingRule)ru).StopIfTrue =
                ((IStopablePrePaintConditionalFormattingRule)Host.OriginalRule).StopIfTrue;
        }

        // Calling OnRuleReverted lets the base class write its settings onto the new rule, and it
        // sets IsUnique again from the dialog.
        OnRuleReverted(ru);

        return ru;
    }

    /// <summary>
    /// ダイアログのデフォルトのルールを返します
    /// </summary>
    /// <returns>IConditionalFormattingRuleインスタンス</returns>
    public override IConditionalFormattingRule CreateRule()
    {
        // The default rule is created with unique set to true, while the combo box starts on
        // duplicate.
        IConditionalFormattingRule ru =
            new UniqueOrDuplicatedConditionalFormattingRule(true);

        HandleRuleRemoved(ru);

        return ru;
    }

    #endregion

    #region Dispose

    /// <summary>
    /// リソースを破棄します。
    /// </summary>
    /// <param name="disposing">マネージオブジェクトを破棄する場合は true、アンマネージ リソースのみを破棄する場合は false を指定します。</param>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (this.components != null))
        {
            // This disposes the Font that InitializeComponent assigns to the control, together
            // with the component container.
            Font.Dispose();
            this.components.Dispose();
        }
        // The base Dispose runs whether or not disposing is true, so base resources are released
        // on both paths.
        base.Dispose(disposing);
    }
    #endregion

    #region コンポーネント デザイナで生成されたコード

    /// <summary> 
    /// デザイナ サポートに必要なメソッドです。
    /// このメソッドの内容をコード エディタで変更しないでください。
    /// </summary>
    private void InitializeComponent()
    {
        //フォント設定
        Font = new Font("Meiryo UI", 9f);

        //コントロール、フィールド群
        cmbCheckType = new RuleStyleComboBox();      // 条件
        lblValueInSelectedRange = new Label();
        tblCFOnlyUniqueDuplicate = new TableLayoutPanel();

        //コントロールのコンストラクタ上書き
        this.SuspendLayout();
        this.tblCFOnlyUniqueDuplicate.SuspendLayout();

        //Layout:Main
        this.tblCFOnlyUniqueDuplicate.AutoSize = true;
        this.tblCFOnlyUniqueDuplicate.AutoSizeMode =
            System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.tblCFOnlyUniqueDuplicate.Dock =
            System.Windows.Forms.DockStyle.Fill;
        this.tblCFOnlyUniqueDuplicate.ColumnCount = 2;
        this.tblCFOnlyUniqueDuplicate.ColumnStyles.Add(
            new System.Windows.Forms.ColumnStyle());
        this.tblCFOnlyUniqueDuplicate.ColumnStyles.Add(
            new System.Windows.Forms.ColumnStyle());
        this.tblCFOnlyUniqueDuplicate.Controls.Add(this.MainLabel, 0, 0);
        this.tblCFOnlyUniqueDuplicate.SetColumnSpan(this.MainLabel, 2);
        this.tblCFOnlyUniqueDuplicate.Controls.Add(this.cmbCheckType, 0, 1);
        this.tblCFOnlyUniqueDuplicate.Controls.Add(this.lblValueInSelectedRange, 1, 1);
        this.tblCFOnlyUniqueDuplicate.Name = "tblCFOnlyUniqueDuplicate";
        this.tblCFOnlyUniqueDuplicate.RowCount = 2;
        this.tblCFOnlyUniqueDuplicate.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblCFOnlyUniqueDuplicate.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblCFOnlyUniqueDuplicate.TabIndex = 0;

        //コントロールのプロパティ設定
        this.cmbCheckType.AutoSize = true;
        this.cmbCheckType.Anchor =
            (((AnchorStyles.Left | AnchorStyles.Right)));
        this.cmbCheckType.DropDownStyle =
            System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.cmbCheckType.DrawMode =
            System.Windows.Forms.DrawMode.OwnerDrawFixed;
        this.cmbCheckType.FormattingEnabled = true;
        this.cmbCheckType.Name = "cmbCheckType";
        this.cmbCheckType.Size = new System.Drawing.Size(140, 21);
        this.cmbCheckType.TabIndex = 54;

        this.lblValueInSelectedRange.Name = "lblValueInSelectedRange";
        this.lblValueInSelectedRange.Anchor =
            (((((AnchorStyles.Top | AnchorStyles.Bottom) 
                | AnchorStyles.Left)))); ;
        this.lblValueInSelectedRange.AutoSize = true;
        this.lblValueInSelectedRange.TabIndex = 55;
        this.lblValueInSelectedRange.Text = "values in the selected range";
        this.lblValueInSelectedRange.TextAlign =
            System.Drawing.ContentAlignment.MiddleLeft;

        //コントロールをフォームに追加
        this.MainLayout.Controls.Add(this.tblCFOnlyUniqueDuplicate, 0, 0);

        //フォームのプロパティ設定
        this.Name =
            "ConditionalFormatOnlyUniqueDuplicateRuleEditor";
        this.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
        this.AutoScaleMode = AutoScaleMode.Dpi;
        this.AutoSize = true;
        this.AutoSizeMode = AutoSizeMode.GrowAndShrink;

        //コントロールのコンストラクタ終了
        this.tblCFOnlyUniqueDuplicate.ResumeLayout(false);
        this.tblCFOnlyUniqueDuplicate.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
    }
    #endregion
}
