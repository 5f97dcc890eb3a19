/*
 * A user control that pairs a FormulaTextBox for reference text with a square select button on its
 * right, and lays both out again whenever its size or scale changes. The text line height drives
 * the layout: the control's height is snapped to whole lines plus fixed padding, the button is
 * sized from one line, and the text box takes the remaining width. Text set through the Text
 * property is flagged so the resulting FormulaChanged is not reported as user input. Real edits
 * update LastText and raise UserTextChanged, and releasing the select button with any non-right
 * mouse button raises SelectButtonClick. Most option properties pass straight through to the inner
 * box, and when the control gets a parent it registers with an enclosing ModelessFormBase.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.DPISupporting;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// 非モーダルダイアログ内の参照表示 TextBox＋入力ボタン用コントロールクラス
    /// 非モーダルダイアログ内で使用するように限定しているため、一般利用は非推奨
    /// </summary>
    [ToolboxItem(false)]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class ModelessTextBox : UserControl
    {
        #region メンバ変数

        /// <summary>
        /// Refreshed in OnFormulaChanged for edits that are not flagged as ignored, or set directly
        /// through LastText.
        /// </summary>
        private string lastText = "";
        private string disableText = ""; //!< Excel本家：参照登録編集不可時に表示用（非モーダルダイアログ内で使用するように限定しているため、一般利用は非推奨）
        private bool isCompact; //!< コンパクトモード 

        #endregion

        #region 定数

        /// <summary>
        /// Fixed padding used in several places: it is added to one line height for the button
        /// size, added around the text rows in CalculateHeight and SnapHeightToRows, and subtracted
        /// as the gap before the button in UpdateLayout.
        /// </summary>
        private const int ROW_H = 8;
        private const int ICON_X = 3;

        #endregion

        #region プロパティ

        /// <summary>
        /// Excel本家：参照登録編集不可時に表示用（非モーダルダイアログ内で使用するように限定しているため、一般利用は非推奨）
        /// </summary>
        [DefaultValue("")]
        public string DisableText
        {
            get { return disableText; }
            set
            {
                // The value is only stored here; it is shown at the next change of Enabled, not
                // immediately.
                disableText = value;
            }
        }

        #endregion

        #region イベント

        /// <summary>
        /// 参照入力 選択・非選択ボタン押下イベント
        /// </summary>
        public event EventHandler SelectButtonClick;

        #endregion

        #region コントロール

        /// <summary>
        /// This inner editor holds the text itself. Text and most option properties read and write
        /// it directly.
        /// </summary>
        FormulaTextBox formulaTextBox;
        Image compactImage;
        Image normalImage;

        /// <summary>
        /// 複数行使用可能か？（非モーダルダイアログ内で使用するように限定しているため、一般利用は非推奨）
        /// </summary>
        internal bool IsMultiline
        {
            // Reads and writes the inner box directly. The setter does not lay the control out
            // again, so a new line mode takes effect at the next size or scale change.
            get
            {
                return formulaTextBox.Multiline;
            }
            set
            {
                formulaTextBox.Multiline = value;
            }
        }

        public ModelessTextBox(bool isMultiline)
            : this()
        {
            // Applied after the default constructor has already laid the control out in
            // single-line form.
            this.IsMultiline = isMultiline;
        }

        /// <summary>
        /// A one-shot flag: the Text setter sets it, and the next FormulaChanged clears it and is
        /// otherwise dropped, so that change is not reported as a user edit.
        /// </summary>
        bool ignoreFormulaChanged;

        Button selectButton;

        /// <summary>
        /// Holds the last factor given to ScaleControl, starting at 1. Its width is the scale
        /// passed in when the button images are loaded.
        /// </summary>
        SizeF scaleFactor;

        bool suppressEnabledText;
    
        /// <summary>
        /// Guards UpdateLayout against re-entry. Setting Height inside it raises OnSizeChanged,
        /// which would otherwise call UpdateLayout again.
        /// </summary>
        bool isLayouting;

        /// <summary>
        /// True while the constructor runs, so size and property changes made there do not trigger
        /// layout before both child controls are configured.
        /// </summary>
        bool isInitializing;

        internal event EventHandler UserTextChanged;

        internal event EventHandler FormulaModeChanged;

        /// <summary>
        /// ModelessTextBox のインスタンスを初期化します。
        /// </summary>
        public ModelessTextBox()
        {
            scaleFactor = new SizeF( 1F, 1F );
            isInitializing = true;

            this.formulaTextBox = new FormulaTextBox();
            this.selectButton = new Button();

            // FormulaTextBoxの基本設定
            this.formulaTextBox.Multiline = false;
            this.formulaTextBox.AcceptsTab = false;
            this.formulaTextBox.IsFormulaPrefixEnabled = true; // [=]は自動挿入する？
            this.formulaTextBox.IsArgumentListActive = false; // 相対／絶対参照は？
            this.formulaTextBox.BorderStyle = BorderStyle.None;
            this.formulaTextBox.ScrollBars = RichTextBoxScrollBars.None;
            this.formulaTextBox.Location = new Point( 2, 2 );
            // The inner box takes the control's font as it is at construction time.
            this.formulaTextBox.Font = this.Font;
            this.formulaTextBox.Size = new Size( 72, 13 );

            // 選択・非選択ボタン
            this.selectButton.TabStop = false;
            this.selectButton.Margin = Padding.Empty;
            this.selectButton.BackgroundImageLayout = ImageLayout.Stretch;

            // コントロールの基本設定
            this.BackColor = SystemColors.Window;
            this.Controls.Add( this.formulaTextBox );
            this.Controls.Add( this.selectButton );
            this.BorderStyle = BorderStyle.FixedSingle;

            // isCompact already defaults to false, so this assignment returns early without
            // loading images. The explicit UpdateButtonImages call at the end of the constructor
            // loads them instead.
            this.IsCompact = false;

            this.Size = new Size( 100, 21 );

            // DPI設定
            this.AutoScaleMode = AutoScaleMode.Inherit;

            // The handlers are attached only after the children are configured, so the setup above
            // raises none of them.
            this.selectButton.MouseDown += new MouseEventHandler( this.OnSelectButtonMouseDown );
            this.selectButton.MouseUp += new MouseEventHandler( this.OnSelectButtonMouseUp );
            this.formulaTextBox.FormulaChanged += new EventHandler( this.OnFormulaChanged );
            this.formulaTextBox.TextChanged += new EventHandler( this.OnFormulaTextBoxTextChanged );

            // Layout is deferred until this point. The Size set above reached UpdateLayout through
            // OnSizeChanged, which returned at once while isInitializing was true.
            this.isInitializing = false;
            
            this.UpdateLayout();
            this.UpdateButtonImages();
        }

        private void OnFormulaTextBoxTextChanged( object sender, EventArgs e )
        {
            // Raises the inner box's TextChanged again as this control's own TextChanged, so
            // subscribers see edits made inside it.
            this.OnTextChanged( e );
        }

        internal int GetButtonSize()
        {
            // The button is square, with a side of one text line plus ROW_H; a 15-pixel line gives
            // 23 pixels.
            return global::TextBoxNativeHelpers.GetTextLineHeight( formulaTextBox ) + ROW_H;
        }

        /// <summary>
        /// Returns the height that fits whole text lines and never less than one line. With a
        /// 15-pixel line and 50 pixels offered, a multiline box fits (50-8)/15 = 2 lines and
        /// returns 2*15+8+2 = 40. Single-line mode always uses one line and returns 25.
        /// </summary>
        private int CalculateHeight( int height, out int lineCount )
        {
            // テキスト1行の高さ
            int lineHeight = global::TextBoxNativeHelpers.GetTextLineHeight( formulaTextBox );

            // 表示可能な行数
            lineCount = Math.Max( 1, IsMultiline ? ( height - ROW_H ) / lineHeight : 1 );

            // (テキスト 上側の空き＋テキスト全行の高さ＋テキスト 下側の空き＋コントロール 上下のクリアランス)
            return ( lineCount * lineHeight ) + ROW_H + 2;
        }

        /// <summary>
        /// 指定された制約の中でコントロールがどの程度の大きさにちょうどはまるかを見積ります。
        /// </summary>
        /// <param name="proposedSize">所望の大きさを示す System.Drawing.Size 構造体で、GetPreferredSize(System.Drawing.Size) によって返される大きさの最低幅、最低高さ、または最大幅、最大高さを指定します。</param>
        /// <returns>
        /// コントロールの表示領域の矩形に適合する System.Drawing.Size 構造体です。
        /// </returns>
        public override Size GetPreferredSize( Size proposedSize )
        {
            int lineCount;
            // Accepts the proposed width as it is; only the height is snapped to whole lines.
            return new Size( proposedSize.Width, CalculateHeight( proposedSize.Height, out lineCount ) );
        }

        /// <summary>
        /// Works like CalculateHeight but without the extra 2 pixels and regardless of the
        /// multiline setting. With a 15-pixel line, 50 pixels gives 8 + 2*15 = 38, and anything
        /// under 23 still gives 23.
        /// </summary>
        internal int SnapHeightToRows( int height )
        {
            int lineHeight = global::TextBoxNativeHelpers.GetTextLineHeight( formulaTextBox );
            int margin = ROW_H;
            int rows = Math.Max( 1, ( height - margin ) / lineHeight );

            return margin + ( ( rows ) * lineHeight );
        }

        /// <summary>
        /// Recomputes child sizes and positions from the client size, and in single-line mode also
        /// snaps the control's own height. The box is as wide as the space left of the button minus
        /// 1 and ROW_H: with a client width of 100 and a 23-pixel button, the button sits at x=77
        /// and the box is 68 wide. In single-line mode only the button's Left is set, so it keeps
        /// its current Top; in multi-line mode it is centered vertically.
        /// </summary>
        private void UpdateLayout()
        {
            // 再描画除外
            if ( isLayouting || isInitializing ) return;

            // 再描画除外の開始
            isLayouting = true;

            // コントロールのクライアント領域矩形
            Size clientSize = ClientSize;

            // ボタン幅
            int buttonSize = GetButtonSize();

            // [0] = コントロールの高さ
            // [1] = 表示行数
            int height, lineCount;
            // Both the snapped height and the visible line count come from the current client
            // height.
            height = this.CalculateHeight( clientSize.Height, out lineCount );

            // テキストの高さをコントロールに合わせながら、一行にちょうど収まる場所を選ぶ。
            formulaTextBox.Height = lineCount * global::TextBoxNativeHelpers.GetTextLineHeight( formulaTextBox );

            // 複数行が非許可 かつ表示行数が1行なら一行表示モードです
            bool isSingleLine = !IsMultiline && lineCount == 1;

            // ボタンの大きさ
            selectButton.Size = new Size( buttonSize, buttonSize );

            // 編集ボックスの位置
            formulaTextBox.Location = new Point( 3, 3 );

            // ボタンの位置
            if ( isSingleLine )
            {
                // 一行テキスト表示の場合は右上に置く
                selectButton.Left = clientSize.Width - buttonSize;

                // 高さ修正
                this.Height = height;
            }
            else
            {
                // 複数行テキスト表示の場合は右中に置く
                selectButton.Location = new Point( clientSize.Width - buttonSize, ( clientSize.Height - buttonSize ) / 2 );
            }

            // 編集ボックスの幅
            formulaTextBox.Width = selectButton.Left - 1 - ROW_H;

            // 再描画除外の終了
            isLayouting = false;
        }

        /// <summary>
        /// 子コントロールのスケーリングについては、このコントロールが担うとを示す値を取得します。
        /// </summary>
        protected override bool ScaleChildren { get { return false; } }
        
        /// <summary>
        /// OnSizeChanged Method
        /// </summary>
        /// <param name="e">EventArgs</param>
        protected override void OnSizeChanged( System.EventArgs e )
        {
            // Runs the base handler first so the layout reads the new client size.
            base.OnSizeChanged( e );
            UpdateLayout();
        }

        /// <summary>
        /// ScaleControlメソッドをオーバーライドし、DPI設定に合わせてフォント等を再設定
        /// </summary>
        /// <param name="factor">スケール倍数</param>
        /// <param name="specified">BoundsSpecified</param>
        protected override void ScaleControl( SizeF factor, BoundsSpecified specified )
        {
            // ScaleChildren returns false, so the base scaling leaves the children alone. Instead
            // the factor is recorded and the layout is recomputed from the scaled client size.
            base.ScaleControl( factor, specified );

            scaleFactor = factor;
            UpdateLayout();
        }

        internal bool SuppressEnabledText
        {
            get
            {
                return suppressEnabledText;
            }
            set
            {
                suppressEnabledText = value;
            }
        }

        /// <summary>
        /// コントロールが有効になる、または無効になるときに生成されます。
        /// コントロールが "編集不可状態" の場合に、"編集不可文字列" を設定します。
        /// </summary>
        /// <param name="e">EventArgs</param>
        protected override void OnEnabledChanged( System.EventArgs e )
        {
            // Unless SuppressEnabledText is set, disabling replaces the text with DisableText and
            // enabling clears it, so text in the box before disabling is not kept there. Both
            // changes go through the Text setter, so the FormulaChanged they cause is treated as
            // programmatic.
            if ( !suppressEnabledText )
            {
                if ( !this.Enabled )
                {
                    this.Text = this.disableText;
                }
                else
                {
                    this.Text = "";
                }
            }

            base.OnEnabledChanged( e );
        }

        private void OnSelectButtonMouseDown( object sender, MouseEventArgs e )
        {
            // Right-button presses are ignored here and on release, so they neither move focus nor
            // raise SelectButtonClick.
            if ( e.Button == MouseButtons.Right ) return;
            this.formulaTextBox.Focus();
        }

        private void OnSelectButtonMouseUp( object sender, MouseEventArgs e )
        {
            if ( e.Button == MouseButtons.Right ) return;
            this.formulaTextBox.Focus();
            // SelectButtonClick fires on the release of any non-right button, after focus has
            // moved to the text box.
            if ( SelectButtonClick != null ) SelectButtonClick.Invoke( this, new EventArgs() );
        }

        private void OnFormulaChanged( object sender, EventArgs e )
        {
            // While the box is suppressing input, a formula change is reported only as
            // FormulaModeChanged. It neither uses up the ignore flag nor updates LastText.
            if ( this.formulaTextBox.IsSuppressingInput )
            {
                FormulaModeChanged?.Invoke( this, e );
                return;
            }
            // A change caused by the Text setter clears the one-shot flag and is otherwise
            // dropped.
            if ( this.ignoreFormulaChanged )
            {
                this.ignoreFormulaChanged = false;
                return;
            }
            else
            {
                // Only edits that reach this branch update LastText and raise UserTextChanged.
                this.lastText = this.formulaTextBox.Text;

                if ( UserTextChanged != null ) UserTextChanged.Invoke( this, new EventArgs() );
            }
        }
        #endregion

        #region プロパティ

        /// <summary>
        /// コントロールの表示タイプ(コンパクトか、あるいは通常のボタンつきか)
        /// </summary>
        [DefaultValue(false)]
        public bool IsCompact
        {
            get { return this.isCompact; }
            set
            {
                // Does nothing when the value is unchanged. Otherwise the inner box's
                // IsCommitPending follows the mode, and the button image is swapped.
                if ( this.isCompact == value ) return;

                this.isCompact = value;

                this.formulaTextBox.IsCommitPending = value;

                this.UpdateButtonImages();
            }
        }

        private void UpdateButtonImages()
        {
            // Reloads both images at the current scale width on every call, disposing the previous
            // ones first. The button then shows the one that matches isCompact.
            if ( this.compactImage != null ) this.compactImage.Dispose();
            this.compactImage = DPIUtils.GetImage( typeof( ModelessTextBox ).Assembly, "FarPoint.Win.Spread.SpreadResources.Chart.ModelessForm.ChartDataIndicatorButton.BackgroundImage.png", this.scaleFactor.Width );
            
            if ( this.normalImage != null ) this.normalImage.Dispose();
            this.normalImage = DPIUtils.GetImage( typeof( ModelessTextBox ).Assembly, "FarPoint.Win.Spread.SpreadResources.Chart.ModelessForm.SelectButtonBase.BackgroundImage.png", this.scaleFactor.Width );

            this.selectButton.BackgroundImage = this.isCompact ? this.compactImage : this.normalImage;
        }

        /// <summary>
        /// フォーカスが抜ける時点で入っていた参照文字列
        /// </summary>
        [DefaultValue("")]
        public string LastText
        {
            get { return this.lastText; }
            set { this.lastText = value; }
        }

        /// <summary>
        /// 参照を相対で作成する場合、True
        /// </summary>
        [DefaultValue(false)]
        public bool FormulaAsRelative
        {
            // These option properties hold no state of their own here; each one reads and writes a
            // property of the inner FormulaTextBox.
            get { return this.formulaTextBox.IsArgumentListActive; }
            set { this.formulaTextBox.IsArgumentListActive = value; }
        }

        /// <summary>
        /// シート名を参照文字列から省略する場合、True
        /// </summary>
        public bool AutoExcludeSheetName
        {
            get { return this.formulaTextBox.IsCommaSeparated; }
            set { this.formulaTextBox.IsCommaSeparated = value; }
        }

        /// <summary>
        /// 入力が[=]のみの場合、入力文字列に[=]を自動挿入する場合、True
        /// </summary>
        public bool AutoIncludeEqualSign
        {
            get { return this.formulaTextBox.IsFormulaPrefixEnabled; }
            set { this.formulaTextBox.IsFormulaPrefixEnabled = value; }
        }

        /// <summary>
        /// 既存範囲修正モードの場合、True
        /// </summary>
        public bool PreferModifyRangeReference
        {
            get { return this.formulaTextBox.HostFormulaBox; }
            set { this.formulaTextBox.HostFormulaBox = value; }
        }

        /// <summary>
        /// 複数範囲を指定した場合のセパレータ
        /// </summary>
        [DefaultValue('\0')]
        public char SeparatorChar
        {
            get { return this.formulaTextBox.ListSeparatorChar; }
            set { this.formulaTextBox.ListSeparatorChar = value; }
        }

        /// <summary>
        /// 参照文字列を取得または設定
        /// </summary>
        public override string Text
        {
            get
            {
                return this.formulaTextBox.Text;
            }
            set
            {
                // Setting the current text does nothing and does not raise the one-shot ignore
                // flag.
                if ( this.formulaTextBox.Text == value ) return;

                // Marks the FormulaChanged expected from the assignment below as programmatic.
                this.ignoreFormulaChanged = true;

                if ( !string.IsNullOrEmpty( value ) )
                {
                    FormulaTextBox box = this.formulaTextBox;

                    // Text with a newline switches a single-line box to multiline. Nothing in this
                    // setter switches it back.
                    if ( !box.Multiline && value.IndexOf( '\n' ) >= 0 )
                    {
                        this.formulaTextBox.Multiline = true;
                    }
                }
                this.formulaTextBox.Text = value;
                // Places the caret at the end with no selection.
                this.formulaTextBox.SelectionStart = formulaTextBox.Text.Length;
                this.formulaTextBox.SelectionLength = 0;
            }
        }

        /// <summary>
        /// 編集ボックス
        /// </summary>
        public FormulaTextBox TextBox { get { return this.formulaTextBox; } }

        #endregion

        #region Disposeメソッド

        /// <summary>
        /// リソースを解放します。
        /// </summary>
        /// <param name="disposing">
        /// true でマネージ リソースとアンマネージ リソースの両方を解放し、
        /// false でアンマネージ リソースだけを解放します。
        /// </param>
        protected override void Dispose( bool disposing )
        {
            // The button images are loaded by UpdateButtonImages and held in this control's
            // fields, so they are disposed here together with it.
            if ( disposing == true )
            {
                normalImage?.Dispose();
                compactImage?.Dispose();
            }
            base.Dispose( disposing );
        }

        #endregion

        #region SetBoundsCoreメソッド

        /// <summary>
        /// Control の境界であるx、y、幅、および高さコンポーネントを使用して、指定された境界にコントロールを実行します（offsize）。
        /// </summary>
        /// <param name="x">新しいx座標。</param>
        /// <param name="y">新しいy座標。</param>
        /// <param name="width">新しい幅。</param>
        /// <param name="height">新しい高さ。</param>
        /// <param name="specified">使用するコントロールの領域を制御する、System.Windows.Forms.BoundsSpecified 値のビットワイズの組み合わせ。</param>
        protected override void SetBoundsCore( int x, int y, int width, int height, System.Windows.Forms.BoundsSpecified specified )
        {
            base.SetBoundsCore( x, y, width, height, specified );
        }

        #endregion

        #region OnParentChangedメソッド

        /// <summary>
        /// System.Windows.Forms.Control.Parent プロパティの値が変更されたときに発生します。
        /// </summary>
        /// <param name="e">
        /// 発生するイベントに関するデータを含む System.EventArgs。
        /// </param>
        protected override void OnParentChanged( EventArgs e )
        {
            // After each parent change, the control looks up the form that now hosts it. If that
            // form is a ModelessFormBase, the control registers itself with it; otherwise nothing
            // happens.
            base.OnParentChanged( e );

            // 本コントロールを親とする非モーダルウィンドウを探索
            var findForm = FindForm() as ModelessFormBase;
            if ( findForm != null )
            {
                // 本コントロールを、原点となる非モーダルウィンドウに登録
                findForm.RegisterTextBox( this );
            }
        }

        #endregion
    }
}
