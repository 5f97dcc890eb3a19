/*
 * Implements a spreadsheet cell that shows its value as a two- or three-state check box, with
 * optional caption, per-state texts and pictures. Values arrive as bools, CheckValue, strings or
 * numbers. PaintCell turns them into a CheckValue for drawing, and SetEditorValue applies them to
 * an FpCheckBox editor. GetEditorValue turns the editor state back into a bool, or into 0, 1 or 2
 * when ThreeState is on. The editor is held in editorControl from InitializeEditorControl until
 * StopEditing or CancelEditing, and the property setters push their new values into it while it
 * exists. Settings persist either through ISerializable with a save version or through
 * hand-written XML.
 */
namespace FarPoint.Win.Spread.CellType
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Globalization;
    using System.Runtime.Serialization;
    using System.Security.Permissions;
    using System.Xml;
    using GrapeCity.CalcEngine;


    /// <summary>
    /// このセルタイプは、セルに整数値や、ブール型の値をチェックボックスとして表示します。
    /// </summary>
    [Serializable, FpDescription("CheckBoxCellType")]
    public class CheckBoxCellType : BaseCellType, ISerializeSupport, ISerializable, IFormulaValueInfo, IReuseEditorControl2, IReuseEditorControl, GrapeCity.Spreadsheet.ICellType, GrapeCity.CalcEngine.ICloneable<GrapeCity.Spreadsheet.ICellType>, GrapeCity.Spreadsheet.ICellRenderer
    {
        #region GrapeCity.Spreadsheet.ICellRenderer

        /// <summary>
        /// Printing path: the cell is rendered to an image and copied onto the page at bounds. True
        /// is returned even when no image was produced.
        /// </summary>
        bool GrapeCity.Spreadsheet.ICellRenderer.Draw(GrapeCity.Spreadsheet.Printing.PrintingContext painter,
                                                     ref GrapeCity.Spreadsheet.CfExecutedResult cfExecutedResult,
                                                     object value, GrapeCity.Drawing.Rectangle bounds)
        {
            System.Drawing.Image image = RenderCellToImage(painter, ref cfExecutedResult, value, bounds);
            if (image != null)
            {
                BaseCellType.DrawImageToPage(image, painter, bounds);
            }

            return true;
        }

        #endregion GrapeCity.Spreadsheet.CellRenderer

        #region member

        /// <summary>
        /// Written as CheckBoxCellType_saveVersion by GetObjectData. The serialization constructor
        /// reads mprefix only for versions above 0, mfocus above 1 and pictureZoomEffect above 2,
        /// so a new field needs this raised and a matching version check.
        /// </summary>
        private const int SAVEVERSION = 3;

        /// <summary>
        /// The check box currently used for editing. It is set by InitializeEditorControl and
        /// cleared by StopEditing and CancelEditing, and while it is non-null the property setters
        /// forward their values to it.
        /// </summary>
        internal FpCheckBox editorControl;

        private string mtextFalse;

        private string mtextTrue;

        private string mtextIndeterminate;

        /// <summary>
        /// Empty captions are kept as null, because the Caption setter turns an empty string into
        /// null.
        /// </summary>
        private string mcaption;

       

        /// <summary>
        /// このセルの位置合わせを取得設定します。
        /// </summary>
        private ButtonTextAlign mtextAlign = ButtonTextAlign.TextRightPictureLeft;

        /// <summary>
        /// Decides whether numbers other than 0 and 1 mean Indeterminate, and whether the editor
        /// reports ints (0, 1, 2) or bools.
        /// </summary>
        private bool mthreeState;

        /// <summary>
        /// Holds up to nine state images, indexed 0 to 8 by Clone, Serialize and Deserialize. The
        /// default constructor and the Picture setter never leave it null.
        /// </summary>
        private CheckBoxPicture picture;

        private FarPoint.Win.Picture backgroundPict;

        private System.Drawing.Text.HotkeyPrefix mprefix;

        private FocusRectangle mfocus;
        #endregion

        #region Constructor

        /// <summary>
        /// CheckBoxCellType を初期化します。
        /// </summary>
        public CheckBoxCellType()
        {
            // Starts with an empty picture set, so painting and serialization can index it without
            // a null check.
            this.picture = new CheckBoxPicture();
        }

        /// <summary>
        /// CheckBoxCellType を初期化します。
        /// </summary>
        /// <param name="source">コピー元</param>
        public CheckBoxCellType(CheckBoxCellType source)
        {
            // Copies the text, alignment, state, picture, prefix and focus settings from source.
            // editorControl is left unset, so the new instance starts without an editor.
            this.mtextFalse = source.mtextFalse;
            this.mtextTrue = source.mtextTrue;
            this.mtextIndeterminate = source.mtextIndeterminate;
            this.mcaption = source.mcaption;
            this.mtextAlign = source.mtextAlign;
            this.mthreeState = source.mthreeState;
            this.picture = source.picture;
            this.backgroundPict = source.backgroundPict;
            this.mprefix = source.mprefix;
            this.mfocus = source.mfocus;
        }

        #endregion

        #region シリアル化/逆シリアル化

        #region ISerializable メンバ

        /// <summary>
        /// CheckBoxCellType を初期化します。
        /// </summary>
        /// <param name="info">SerializationInfo</param>
        /// <param name="context">StreamingContext</param>
        protected CheckBoxCellType(SerializationInfo info, StreamingContext context)
        {
            // Fields present in every save version are read unconditionally. Later fields are
            // guarded below, so data saved under an older version still loads and the missing
            // fields keep their defaults.
            int saveVersion = info.GetInt32("CheckBoxCellType_saveVersion");
            this.mtextFalse = (string)info.GetString("mtextFalse");
            this.mtextTrue = (string)info.GetString("mtextTrue");
            this.mtextIndeterminate = (string)info.GetString("mtextIndeterminate");
            this.mcaption = (string)info.GetString("mcaption");
            this.mtextAlign = (ButtonTextAlign)info.GetValue("mtextAlign", typeof(ButtonTextAlign));
            this.mthreeState = info.GetBoolean("mthreeState");
            this.picture = (CheckBoxPicture)info.GetValue("picture", typeof(CheckBoxPicture));
            this.backgroundPict = (Picture)info.GetValue("backgroundPict", typeof(Picture));

            // For example, data saved with version 1 restores mprefix but neither mfocus nor
            // PictureZoomEffect.
            if (saveVersion > 0)
            {
                this.mprefix = (System.Drawing.Text.HotkeyPrefix)info.GetValue("mprefix", typeof(System.Drawing.Text.HotkeyPrefix));
            }

            if (saveVersion > 1)
            {
                this.mfocus = (FocusRectangle)info.GetValue("mfocus", typeof(FocusRectangle));
            }

            if (saveVersion > 2)
            {
                // This goes through the property, which sets _ap; no editor exists yet, so nothing
                // else is updated.
                this.PictureZoomEffect = info.GetBoolean("pictureZoomEffect");
            }
        }

        /// <summary>
        /// 指定した SerializationInfo オブジェクトに現在のオブジェクトについてのデータを設定します。
        /// </summary>
        /// <param name="info">系列化データをもつオブジェクト</param>
        /// <param name="context">送信元の情報</param>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        [SecurityPermission(SecurityAction.LinkDemand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The version is written first and always equals SAVEVERSION, which tells the reading
            // constructor that every guarded field below is present.
            info.AddValue("CheckBoxCellType_saveVersion", SAVEVERSION);
            info.AddValue("mtextFalse", this.mtextFalse);
            info.AddValue("mtextTrue", this.mtextTrue);
            info.AddValue("mtextIndeterminate", this.mtextIndeterminate);
            info.AddValue("mcaption", this.mcaption);
            info.AddValue("mtextAlign", this.mtextAlign);
            info.AddValue("mthreeState", this.mthreeState);
            info.AddValue("picture", this.picture);
            info.AddValue("backgroundPict", this.backgroundPict);
            info.AddValue("mprefix", this.mprefix);
            info.AddValue("mfocus", this.mfocus);
            info.AddValue("pictureZoomEffect", this.PictureZoomEffect);            
        }
        #endregion

        #endregion

        #region method

        /// <summary>
        /// この CheckBoxCellType を別のオブジェクトにコピーします。
        /// </summary>
        /// <returns>クローン</returns>
        public override object Clone()
        {
            // If base.Clone hands back this same instance, there is nothing separate to deep-copy,
            // so it is returned as is.
            var clone = (CheckBoxCellType)base.Clone();
            if (clone == this)
            {
                return this;
            }

            if (this.BackgroundImage != null)
            {
                // The clone receives its own clone of the background Picture, not the source's
                // object.
                clone.BackgroundImage = (FarPoint.Win.Picture)this.BackgroundImage.Clone();
            }

            // A fresh set replaces whatever picture reference the base clone carries. Only the
            // non-null slots of the source's nine are then copied into it.
            clone.picture = new CheckBoxPicture();
            for (int i = 0; i < 9; i++)
            {
                if (this.Picture != null && this.Picture[i] != null)
                {
                    // The clone has its own picture set, so these copies leave the source's
                    // images untouched.
                    clone.Picture[i] = (System.Drawing.Image)this.Picture[i].Clone();
                }
            }
            return clone;
        }
        #endregion

        /// <summary>
        /// ToHorizontalAlignment
        /// </summary>
        /// <param name="alignment">配置</param>
        /// <returns>処理結果</returns>
        protected virtual HorizontalAlignment ToHorizontalAlignment(CellHorizontalAlignment alignment)
        {
            // Unknown enum values fall back to Left, so painting and the editor always get a valid
            // horizontal alignment.
            switch (alignment)
            {
                case CellHorizontalAlignment.Left:
                    return HorizontalAlignment.Left;

                case CellHorizontalAlignment.Center:
                    return HorizontalAlignment.Center;

                case CellHorizontalAlignment.Right:
                    return HorizontalAlignment.Right;

                case CellHorizontalAlignment.Justify:
                    return HorizontalAlignment.Justify;

                case CellHorizontalAlignment.Distributed:
                    return HorizontalAlignment.Distributed;

                default:
                    return HorizontalAlignment.Left;
            }
        }

        /// <summary>
        /// ToVerticalAlignment
        /// </summary>
        /// <param name="alignment">alignment</param>
        /// <returns>処理結果</returns>
        protected virtual VerticalAlignment ToVerticalAlignment(CellVerticalAlignment alignment)
        {
            // Unknown enum values fall back to Top.
            switch (alignment)
            {
                case CellVerticalAlignment.Top:
                    return VerticalAlignment.Top;

                case CellVerticalAlignment.Center:
                    return VerticalAlignment.Center;

                case CellVerticalAlignment.Bottom:
                    return VerticalAlignment.Bottom;

                case CellVerticalAlignment.Justify:
                    return VerticalAlignment.Justify;

                case CellVerticalAlignment.Distributed:
                    return VerticalAlignment.Distributed;
                default:
                    return VerticalAlignment.Top;
            }
        }

        #region 編集

        /// <summary>
        /// Format
        /// </summary>
        /// <param name="o">object o</param>
        /// <returns>処理結果</returns>
        public override string Format(object o)
        {
            // Null formats as empty text, so an empty cell shows nothing.
            if (o == null)
            {
                return "";
            }

            string s;
            // Formula errors are turned into their error text by the formula engine instead of
            // ToString.
            if (o is CalcError)
            {
                CalcError err = (CalcError)o;
                s = FormulaEngine.UnparseError(err);
            }
            else
            {
                s = o.ToString();
            }

            int n = 0;
            // In two-state mode any integer text becomes a Boolean string: "0" gives "False", and
            // "2" or "-1" give "True". With ThreeState on, the digits are kept so that 2 can still
            // mean indeterminate. NumberStyles.Any with the invariant culture also accepts forms
            // such as " 1 ".
            if (int.TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture, out n) && !this.mthreeState)
            {
                s = (n != 0 ? System.Boolean.TrueString : System.Boolean.FalseString);
            }

            return s;
        }

        /// <summary>
        /// Parse
        /// </summary>
        /// <param name="s">string s</param>
        /// <returns>処理結果</returns>
        public override object Parse(string s)
        {
            // Null or empty input yields null, which clears the cell value.
            if ((s == null) || (s.Length == 0))
            {
                return null;
            }

            bool b = false;
            // Boolean.TryParse ignores case, so "true" and "TRUE" both give true.
            if (System.Boolean.TryParse(s, out b))
            {
                return b;
            }

            int n = 0;
            // Only 0, 1 and 2 become integers, matching unchecked, checked and indeterminate. Text
            // such as "5" falls through and is returned as the string itself.
            if (int.TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture, out n) && (0 <= n && n <= 2))
            {
                return n;
            }

            return s;
        }
        #endregion

        /// <summary>
        /// GetEditorControl
        /// </summary>
        /// <param name="appearance">セルのスタイル設定</param>
        /// <param name="zoomFactor">ズーム倍率を返します。</param>
        /// <returns>GetEditorControl</returns>
        public override System.Windows.Forms.Control GetEditorControl(Appearance appearance, float zoomFactor)
        {
            // A new FpCheckBox is created on every call; the overload that takes a parent control
            // is the path that can reuse an existing editor.
            editorControl = new FpCheckBox();
            InitializeEditorControl(editorControl, appearance, zoomFactor);
            return editorControl;
        }

        #region Event

        /// <summary>
        /// チェックボックスが変更された場合に呼び出します。
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベント引数</param>
        private void CheckBoxControl_CheckChanged(object sender, System.EventArgs e)
        {
            // Forwards each check change, so the spreadsheet sees the edited value as soon as the
            // box toggles.
            FireEditorValueChanged(e);
        }
        #endregion Event

        #region エディタ

        /// <summary>
        /// 現在のエディタとして使用している値のフォーマットされていない値を返します
        /// </summary>
        /// <returns>現在のエディタとして使用している値のフォーマットされていない値を返します</returns>
        public override object GetEditorValue()
        {
            // With no editor, or a disposed one, there is no value to report.
            if (this.editorControl == null || this.editorControl.IsDisposed)
            {
                return null;
            }

            // ThreeState decides the result type: with it on, the states map to 0, 1 and 2, and
            // with it off, to false and true. Indeterminate gives 2 in both modes.
            switch (this.editorControl.Value)
            {
                case CheckValue.Unchecked:
                    if (this.ThreeState)
                    {
                        return 0;
                    }
                    else
                    {
                        return false;
                    }

                case CheckValue.Checked:
                    if (this.ThreeState)
                    {
                        return 1;
                    }
                    else
                    {
                        return true;
                    }

                case CheckValue.Indeterminate:
                    return 2;

                default:
                    return false;
            }
        }

        /// <summary>
        /// エディタの値を制御します
        /// </summary>
        /// <param name="value">エディタの値</param>
        public override void SetEditorValue(object value)
        {
            // Called before an editor exists, this does nothing, so InitializeEditorControl has to
            // run first.
            if (this.editorControl == null)
            {
                return;
            }
            // Null and DBNull both show as unchecked.
            if ((value == null) || (value == System.DBNull.Value))
            {
                this.editorControl.Checked = false;
                return;
            }

            if (value is bool)
            {
                this.editorControl.Checked = (bool)value;
                return;
            }

            if (value is CheckValue)
            {
                this.editorControl.Value = (CheckValue)value;
                return;
            }

            // The comparison is case-sensitive, so only the exact text of Boolean.TrueString
            // checks the box; "true" in lower case leaves it unchecked.
            if (value is string)
            {
                if (string.Compare(value.ToString(), System.Boolean.TrueString) == 0)
                {
                    this.editorControl.Checked = true;
                }
                else
                {
                    this.editorControl.Checked = false;
                }

                return;
            }

            // Numbers go through Convert.ToInt32, which rounds fractions: 0.6 gives 1, so the box
            // is checked. A value that cannot be converted, such as one too large for Int32,
            // counts as 0.
            if (CalculatorControl.IsNumericValue(value))
            {
                int n = 0;
                try
                {
                    n = System.Convert.ToInt32(value, CultureInfo.InvariantCulture);
                }
                catch
                {
                    n = 0;
                }

                switch (n)
                {
                    case 0:
                        this.editorControl.Value = CheckValue.Unchecked;
                        break;

                    case 1:
                        this.editorControl.Value = CheckValue.Checked;
                        break;

                    // Any other integer, for example 2 or -1, becomes Indeterminate in three-state
                    // mode and Unchecked otherwise.
                    default:
                        if (this.ThreeState)
                        {
                            this.editorControl.Value = CheckValue.Indeterminate;
                        }
                        else
                        {
                            this.editorControl.Value = CheckValue.Unchecked;
                        }
                        break;
                }

                return;
            }

            // Values of any other type leave the box unchecked.
            this.editorControl.Checked = false;
        }

        /// <summary>
        /// セルが入力状態になった時、最初のキーの押下に反応して初期化が行われます。
        /// </summary>
        /// <param name="e">入力状態にする原因となったキー、または左クリック、右クリックの組み合わせ</param>
        /// <param name="selectAll">コントロールの文字をすべて選択するならば true</param>
        /// <param name="autoClipboard">オートペーストの場合true</param>
        public override void StartEditing(System.EventArgs e, bool selectAll, bool autoClipboard)
        {
            // Noting is done.
        }

        /// <summary>
        /// 入力をキャンセルしたい時にこのコントロールを呼びます。
        /// </summary>
        public override void CancelEditing()
        {
            // Listeners are told before the editor is released. Afterwards the pictures are
            // detached from the control and the reference is dropped, so GetEditorValue returns
            // null and the setters stop forwarding.
            FireEditingCanceled();
            if (this.editorControl != null)
            {
                this.editorControl.Picture = null;
                this.editorControl.BackgroundImage = null;
                this.editorControl = null;
            }
        }

        /// <summary>
        /// 入力を終了する時にこのコントロールを呼びます。
        /// </summary>
        /// <returns>入力を終了して良い場合は true</returns>
        public override bool StopEditing()
        {
            // Releases the editor the same way as CancelEditing but raises the stopped event, and
            // it always allows editing to end.
            FireEditingStopped();
            if (this.editorControl != null)
            {
                this.editorControl.Picture = null;
                this.editorControl.BackgroundImage = null;
                this.editorControl = null;
            }

            return true;
        }
        #endregion

        #region 描画

        /// <summary>
        /// キーがコントロールによって消費可能かどうかを返します
        /// </summary>
        /// <param name="e">キー</param>
        /// <returns>この領域で処理する場合は true</returns>
        public override bool IsReservedKey(System.Windows.Forms.KeyEventArgs e)
        {
            // Space is kept for the cell so it can toggle the box; Alt+Space and every other key
            // are left to the grid.
            if ((e.KeyCode == System.Windows.Forms.Keys.Space) && !e.Alt)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 提供された位置でマウスクリックがセルによって消費可能かどうかを返します
        /// </summary>
        /// <param name="g">Graphics オブジェクト</param>
        /// <param name="x"> x 座標 </param>
        /// <param name="y"> y 座標 </param>
        /// <param name="rc">コントロールの座標</param>
        /// <param name="appearance">コントロールの appearance</param>
        /// <param name="value">セルの値</param>
        /// <param name="zoomFactor">ズーム倍率を返します。</param>
        /// <returns>領域がこのコントロールで消費可能ならこのコントロール</returns>
        public override object IsReservedLocation(Graphics g, int x, int y, Rectangle rc, Appearance appearance, object value, float zoomFactor)
        {
            // The whole padded cell area counts as the clickable target, not just the box image. A
            // click inside the padding margin returns null.
            rc = BaseCellType.ApplyCellPadding(appearance.CellPadding, rc, zoomFactor);
            if (rc.Contains(x, y))
            {
                return this;
            }
            return null;
        }

        /// <summary>
        /// GetReservedCursor
        /// </summary>
        /// <param name="o">予約位置のオブジェクト</param>
        /// <returns>処理結果</returns>
        public override System.Windows.Forms.Cursor GetReservedCursor(object o)
        {
            // The pointer stays an arrow over the reserved area.
            return System.Windows.Forms.Cursors.Arrow;
        }

        /// <summary>
        /// コントロールを描画します
        /// </summary>
        /// <param name="g">Graphics オブジェクト</param>
        /// <param name="r">現在のセルの位置</param>
        /// <param name="appearance">セル領域の appearance</param>
        /// <param name="value">描画する値</param>
        /// <param name="isSelected">選択中のセルならば true</param>
        /// <param name="isLocked">このセルを編集できる場合は false</param>
        /// <param name="zoomFactor">ズーム倍率を取得または設定します。</param>
        public override void PaintCell(System.Drawing.Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
        {
            // The cell value is reduced to a CheckValue; null and unrecognised types stay
            // Unchecked.
            CheckValue checkValue = CheckValue.Unchecked;
            // Strings are first turned into bools by the same case-sensitive TrueString test that
            // SetEditorValue uses.
            if (value is string)
            {
                if (string.Compare(value.ToString(), System.Boolean.TrueString) == 0)
                {
                    value = true;
                }
                else
                {
                    value = false;
                }
            }

            if (value is CheckValue)
            {
                checkValue = (CheckValue)value;
            }
            else if (value is bool)
            {
                checkValue = ((bool)value ? CheckValue.Checked : CheckValue.Unchecked);
            }
            else if (CalculatorControl.IsNumericValue(value))
            {
                int n = 0;
                try
                {
                    // Same rounding as in SetEditorValue: 1.4 gives 1 (Checked), and a value that
                    // cannot be converted counts as 0.
                    n = System.Convert.ToInt32(value, CultureInfo.InvariantCulture);
                }
                catch
                {
                    n = 0;
                }

                switch (n)
                {
                    case 0:
                        checkValue = CheckValue.Unchecked;
                        break;

                    case 1:
                        checkValue = CheckValue.Checked;
                        break;

                    // When ThreeState is off, a number other than 0 or 1 paints as Checked; with
                    // ThreeState on, it paints as Indeterminate.
                    default:
                        if (this.ThreeState)
                        {
                            checkValue = CheckValue.Indeterminate;
                        }
                        else
                        {
                            checkValue = CheckValue.Checked;
                        }
                        break;
                }
            }

            // Colors start from the appearance. Non-empty locked colors override them, and
            // selection colors, applied afterwards, take precedence over both.
            System.Drawing.Color backgroundColor = appearance.BackColor;
            System.Drawing.Color foregroundColor = appearance.ForeColor;

            if (isLocked)
            {
                if (!appearance.LockBackColor.IsEmpty)
                {
                    backgroundColor = appearance.LockBackColor;
                }

                if (!appearance.LockForeColor.IsEmpty)
                {
                    foregroundColor = appearance.LockForeColor;
                }
            }

            if (isSelected)
            {
                if (!appearance.SelectionBackColor.IsEmpty)
                {
                    backgroundColor = appearance.SelectionBackColor;
                }

                if (!appearance.SelectionForeColor.IsEmpty)
                {
                    foregroundColor = appearance.SelectionForeColor;
                }
            }

            bool usedForeColorFromConditionalFormatting = false;

            // Conditional formatting may replace foregroundColor through the ref argument; the
            // returned flag is not read again in this method.
            usedForeColorFromConditionalFormatting =
                ConditionalFormattingUtils.IsUsedForeColorFromConditionalFormatting(                    
                    appearance,
                    this.ExtraRendererSettings,
                    value,
                    ref foregroundColor);
             
            // The graphics state is saved and the clip narrowed to the cell, so drawing below
            // cannot spill outside r. g.Restore at the end undoes both.
            GraphicsState gs = g.Save();
            g.IntersectClip(r);

            System.Drawing.Font useFont = appearance.Font;
            if (useFont == null)
            {
                useFont = System.Windows.Forms.Control.DefaultFont;
            }

            // The font is scaled only when zoomed. The disposal at the end uses the same test, so
            // the appearance font or the default font itself is never disposed here.
            if (zoomFactor != 1.0f)
            {
                useFont = FontScaler.Scale(useFont, zoomFactor);
            }

            // Checkbox width and height
            int pictureWidthTmp = 14;
            // The box image is 14 pixels, scaled by zoom and truncated: 14 x 1.5 gives 21, and 14
            // x 1.25 = 17.5 gives 17.
            int pictureHeightTmp = 14;
            if (zoomFactor != 1.0f)
            {
                pictureWidthTmp = (int)(pictureWidthTmp * zoomFactor);
                pictureHeightTmp = (int)(pictureHeightTmp * zoomFactor);
            }

            System.Drawing.StringFormat format = new StringFormat();
            // The HotkeyPrefix setting controls how ampersands in the caption texts are drawn.
            format.HotkeyPrefix = this.HotkeyPrefix;
            // Padding is applied only when CellPadding is not empty; otherwise the full cell
            // rectangle r is used.
            bool cellPaddingEmpty = !appearance.CellPadding.IsEmpty;
            Rectangle padRect = cellPaddingEmpty ? BaseCellType.ApplyCellPadding(appearance.CellPadding, r, zoomFactor) : r;
            RectangleF rc = padRect;

            if (appearance.IsGrayscale)
            {
                // In grayscale mode the background color is converted before it is filled.
                backgroundColor = ElementWindowless.ToGrayscale(backgroundColor);
            }

            using (SolidBrush br = new SolidBrush(backgroundColor))
            {
                // The background fills the full cell rectangle, padding included, while the image
                // and the check box use the padded rectangle.
                g.FillRectangle(br, RectangleClamp.ClampRectangle(r));
            }

            if (this.BackgroundImage != null)
            {
                // The background image is stretched to the padded area and receives the grayscale
                // flag as well.
                this.BackgroundImage.Paint(g, padRect.X, padRect.Y, padRect.Width, padRect.Height,appearance.IsGrayscale);
            }

            // Enhanced conditional formats are drawn into the padded area and may adjust rc
            // through the ref argument.
            this.PaintEnhancedConditionalFormat(
                g,
                padRect,
                appearance,
                value,
                isSelected,
                isLocked,
                zoomFactor,
                ref rc);

            // An empty padded rectangle skips the check box entirely. Otherwise the clip is
            // narrowed to the padded area and restored to saveRegion afterwards.
            if (padRect != Rectangle.Empty)
            {
                System.Drawing.Region saveRegion = g.Clip;
                g.IntersectClip(padRect);
                if (appearance.IsGrayscale)
                {
                    // The grayscale branch calls an overload that takes an extra true argument
                    // before zoomFactor. Otherwise both calls pass the same settings, with
                    // Color.Empty as the box background since the cell was filled above.
                    FpCheckBox.DoPaint(g, padRect, Color.Empty, foregroundColor, ToHorizontalAlignment(appearance.HorizontalAlignment),
                        ToVerticalAlignment(appearance.VerticalAlignment), checkValue, false, useFont,
                        this.mtextTrue, this.mtextFalse, this.mtextIndeterminate, this.mcaption, this.mtextAlign,
                        this.picture, false, false, false, null, format, isLocked, pictureWidthTmp, pictureHeightTmp,
                        appearance.VisualStyles, appearance.RightToLeft, this.mfocus, true, zoomFactor, this.PictureZoomEffect);

                }
                else
                {
                    FpCheckBox.DoPaint(g, padRect, Color.Empty, foregroundColor, ToHorizontalAlignment(appearance.HorizontalAlignment),
                        ToVerticalAlignment(appearance.VerticalAlignment), checkValue, false, useFont,
                        this.mtextTrue, this.mtextFalse, this.mtextIndeterminate, this.mcaption, this.mtextAlign,
                        this.picture, false, false, false, null, format, isLocked, pictureWidthTmp, pictureHeightTmp,
                        appearance.VisualStyles, appearance.RightToLeft, this.mfocus, zoomFactor,this.PictureZoomEffect);
                }
                g.Clip = saveRegion;
            }
            g.Restore(gs);


            // Only a font produced by FontScaler above is disposed.
            if (zoomFactor != 1.0f)
            {
                useFont.Dispose();
                useFont = null;
            }

            // The StringFormat is created in this method, so it is disposed here.
            if (format != null)
            {
                format.Dispose();
            }
        }

        /// <summary>
        /// 指定された大きさ以下で、コントロールを描画するための最小値を返します。
        /// </summary>
        /// <param name="g">Graphics オブジェクト </param>
        /// <param name="size">指定する大きさ</param>
        /// <param name="appearance">コントロールの appearance</param>
        /// <param name="value">描画する値</param>
        /// <param name="zoomFactor">ズーム倍率を返します。</param>
        /// <returns>指定した大きさ以下で、コントロールを描画するための最小値</returns>
        public override Size GetPreferredSize(Graphics g, Size size, Appearance appearance, object value, float zoomFactor)
        {
            // Padding is removed from the available size, the check box measures what it needs
            // inside that, and the padding is added back, so the returned size includes padding.
            size = BaseCellType.ApplyCellPaddingCore(appearance.CellPadding, new Rectangle(Point.Empty, size), zoomFactor, false).Size;
            size = FpCheckBox.GetPreferredSize(g, size, value, appearance.Font, this.mtextTrue, this.mtextFalse, this.mtextIndeterminate, this.mcaption, this.picture, this.mtextAlign, false, false, this.mprefix);
            size = BaseCellType.AddCellPaddingToSize(size, appearance.CellPadding, zoomFactor);
            return size;
        }
        #endregion

        #region プロパティ

        /// <summary>
        /// セル背景として描画するイメージを取得設定します。
        /// </summary>
        [FpDescription("CheckBoxCellType.BackgroundImage")]
        public FarPoint.Win.Picture BackgroundImage
        {
            get
            {
                return this.backgroundPict;
            }

            set
            {
                // Stores the image and, while an editor is active, pushes it into the editor so
                // the open control matches the cell type; the other setters below follow the same
                // pattern.
                this.backgroundPict = value;
                if (this.editorControl != null)
                {
                    this.editorControl.BackgroundImage = this.backgroundPict;
                }
            }
        }

        /// <summary>
        /// ファイル・ブラウザの属性をシリアル化するために PersistContents プロパティと共に使用される ShouldSerializeBackgroundImage メソッドを定義します。
        /// </summary>
        /// <returns>シリアル化する場合 true</returns>
        private bool ShouldSerializeBackgroundImage()
        {
            // The designer skips serializing the background when no image is set.
            if (this.BackgroundImage == null)
            {
                return false;
            }

            return ShouldSerializeFarPointPicture(this.BackgroundImage);
        }

        /// <summary>
        /// ファイル・ブラウザの属性をシリアル化するために PersistContents プロパティと共に使用される ShouldSerializePicture メソッドを定義します。
        /// </summary>
        /// <returns>シリアル化する場合 true</returns>
        private bool ShouldSerializePicture()
        {
            // The picture set is serialized by the designer only when at least one of its nine
            // slots holds an image.
            for (int i = 0; i < 9; i++)
            {
                if (this.picture[i] != null)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// フォーカス・インジケータを決定します。
        /// </summary>
        [DefaultValue(default(FocusRectangle))]
        [FpDescription("CheckBoxCellType.FocusRectangle")]
        public virtual FocusRectangle FocusRectangle
        {
            get
            {
                return this.mfocus;
            }

            set
            {
                this.mfocus = value;
                if (this.editorControl != null)
                {
                    this.editorControl.FocusRectangle = value;
                }
            }
        }

        /// <summary>
        /// チェックボックスに表示するテキストを取得設定します。
        /// </summary>
        [DefaultValue(null)]
        [FpDescription("CheckBoxCellType.Caption")]
        public string Caption
        {
            get
            {
                return this.mcaption;
            }

            set
            {
                // Empty captions are stored as null, so Caption never returns an empty string.
                if ((value == null) || (value.Length == 0))
                {
                    this.mcaption = null;
                }
                else
                {
                    this.mcaption = value;
                }

                if (this.editorControl != null)
                {
                    this.editorControl.Caption = this.mcaption;
                }
            }
        }

        /// <summary>
        /// このセルタイプのショートカットキーを設定します。
        /// </summary>
        [DefaultValue(System.Drawing.Text.HotkeyPrefix.None)]
        [FpDescription("TextCellType.HotkeyPrefix")]
        public System.Drawing.Text.HotkeyPrefix HotkeyPrefix
        {
            get
            {
                return this.mprefix;
            }

            set
            {
                this.mprefix = value;
                if (this.editorControl != null)
                {
                    this.editorControl.HotkeyPrefix = value;
                }
            }
        }

        /// <summary>
        /// イメージではなくチェック適用のテキストを取得設定します。
        /// </summary>
        [DefaultValue(null)]
        [FpDescription("CheckBoxCellType.TextTrue")]
        public string TextTrue
        {
            get
            {
                return this.mtextTrue;
            }

            set
            {
                this.mtextTrue = value;
                if (this.editorControl != null)
                {
                    this.editorControl.TextTrue = this.mtextTrue;
                }
            }
        }

        /// <summary>
        /// イメージではなくチェックなしのテキストを取得設定します。
        /// </summary>
        [DefaultValue(null)]
        [FpDescription("CheckBoxCellType.TextFalse")]
        public string TextFalse
        {
            get
            {
                return this.mtextFalse;
            }

            set
            {
                this.mtextFalse = value;
                if (this.editorControl != null)
                {
                    this.editorControl.TextFalse = this.mtextFalse;
                }
            }
        }

        /// <summary>
        /// イメージではなくチェック例外のテキストを取得設定します。
        /// </summary>
        [DefaultValue(null)]
        [FpDescription("CheckBoxCellType.TextIndeterminate")]
        public string TextIndeterminate
        {
            get
            {
                return this.mtextIndeterminate;
            }

            set
            {
                this.mtextIndeterminate = value;
                if (this.editorControl != null)
                {
                    this.editorControl.TextIndeterminate = this.mtextIndeterminate;
                }
            }
        }

        /// <summary>
        /// ピクチャとテキストの配置を決定します。
        /// </summary>
        [FpDescription("CheckBoxCellType.TextAlign")]
        [DefaultValue(ButtonTextAlign.TextRightPictureLeft)]
        public ButtonTextAlign TextAlign
        {
            get
            {
                return this.mtextAlign;
            }

            set
            {
                this.mtextAlign = value;
                if (this.editorControl != null)
                {
                    this.editorControl.TextAlign = this.mtextAlign;
                }
            }
        }

        /// <summary>
        /// 3状態のチェックボックスを有効にするかを示します。
        /// </summary>
        [DefaultValue(false)]
        [FpDescription("CheckBoxCellType.ThreeState")]
        public bool ThreeState
        {
            get
            {
                return this.mthreeState;
            }

            set
            {
                this.mthreeState = value;
                if (this.editorControl != null)
                {
                    this.editorControl.ThreeState = this.mthreeState;
                }
            }
        }

        /// <summary>
        ///チェックボックス状態によって描画されるピクチャのセットを取得設定します。
        /// null を設定すると新しい CheckBoxPicture が使用されます。
        /// </summary>
        [FpDescription("CheckBoxCellType.Picture")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public CheckBoxPicture Picture
        {
            get
            {
                return this.picture;
            }

            set
            {
                // Null is replaced by an empty set, so the nine-slot loops elsewhere can index
                // picture directly.
                if (value == null)
                {
                    this.picture = new CheckBoxPicture();
                }
                else
                {
                    this.picture = value;
                }

                if (this.editorControl != null)
                {
                    this.editorControl.Picture = this.picture;
                }
            }
        }

        /// <summary>
        /// オブジェクトをシリアル化します。
        /// </summary>
        /// <param name="w">XmlTextWriter</param>
        /// <returns>true=シリアル化成功</returns>
        public virtual bool Serialize(XmlTextWriter w)
        {
            // Optional settings are written only when set, and picture slots are written as
            // Picture elements with an index attribute. TextAlign, ThreeState, PictureZoomEffect,
            // FocusRectangle and HotkeyPrefix are always written. HotkeyPrefix must stay last,
            // because Deserialize returns at its end tag.
            if (this.backgroundPict != null)
            {
                Serializer.SerializeObject(this.backgroundPict, "BackgroundImage", w);
            }

            if ((this.mcaption != null) && (this.mcaption.Length > 0))
            {
                Serializer.SerializeString(this.mcaption, "Caption", w);
            }

            for (int i = 0; i < 9; i++)
            {
                if (this.picture[i] != null)
                {
                    w.WriteStartElement("Picture");
                    // The index is written with the invariant culture so that Deserialize can read
                    // it back with XmlConvert.ToInt32.
                    w.WriteAttributeString("index", i.ToString(CultureInfo.InvariantCulture));
                    Serializer.SerializeImage(this.picture[i], null, w);
                    w.WriteEndElement();
                }
            }

            Serializer.SerializeEnum(this.mtextAlign, "TextAlign", w);
            if ((this.mtextFalse != null) && (this.mtextFalse.Length > 0))
            {
                Serializer.SerializeString(this.mtextFalse, "TextFalse", w);
            }

            if ((this.mtextIndeterminate != null) && (this.mtextIndeterminate.Length > 0))
            {
                Serializer.SerializeString(this.mtextIndeterminate, "TextIndeterminate", w);
            }

            if ((this.mtextTrue != null) && (this.mtextTrue.Length > 0))
            {
                Serializer.SerializeString(this.mtextTrue, "TextTrue", w);
            }

            // Booleans are written as "True" or "False"; Deserialize lower-cases them before
            // XmlConvert.ToBoolean, which accepts only lower-case forms.
            w.WriteElementString("ThreeState", this.mthreeState.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("PictureZoomEffect", this._ap.ToString(CultureInfo.InvariantCulture));
            Serializer.SerializeEnum(this.mfocus, "FocusRectangle", w);
            Serializer.SerializeEnum(this.mprefix, "HotkeyPrefix", w);
            return true;
        }

        /// <summary>
        /// オブジェクトを逆シリアル化します。
        /// </summary>
        /// <param name="r">XmlNodeReader</param>
        /// <returns>true=逆シリアル化成功</returns>
        public virtual bool Deserialize(XmlNodeReader r)
        {
            // read is cleared when a nested deserializer has already moved the reader, so the next
            // pass examines the current node without calling Read. The other flags remember which
            // element's text is expected next.
            bool read = true;
            bool picture = false;
            bool textAlign = false;
            bool threeState = false;
            bool zoom = false;
            bool focus = false;
            bool prefix = false;
            int index = 0;

            // An empty element holds no child settings to read.
            if (r.IsEmptyElement)
            {
                return true;
            }

            while (true)
            {
                if (read && !r.Read())
                {
                    break;
                }

                read = true;

                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        if (r.Name.Equals("BackgroundImage"))
                        {
                            // The picture deserializer reads the BackgroundImage element itself,
                            // so read is cleared and the loop examines the node the reader is left
                            // on before reading further.
                            this.backgroundPict = (Picture)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(Picture));
                            read = false;
                        }
                        else if (r.Name.Equals("Caption"))
                        {
                            // Caption and the Text* strings are read by the serializer helper and
                            // applied through their properties, which also update an open editor.
                            this.Caption = Serializer.DeserializeString(r);
                        }
                        else if (r.Name.Equals("Picture") && r.MoveToAttribute("index"))
                        {
                            // The index comes from the attribute; the image data arrives in the
                            // following text node.
                            index = XmlConvert.ToInt32(r.Value);
                            picture = true;
                        }
                        else if (r.Name.Equals("TextAlign"))
                        {
                            textAlign = true;
                        }
                        else if (r.Name.Equals("TextFalse"))
                        {
                            this.TextFalse = Serializer.DeserializeString(r);
                        }
                        else if (r.Name.Equals("TextIndeterminate"))
                        {
                            this.TextIndeterminate = Serializer.DeserializeString(r);
                        }
                        else if (r.Name.Equals("TextTrue"))
                        {
                            this.TextTrue = Serializer.DeserializeString(r);
                        }
                        else if (r.Name.Equals("ThreeState"))
                        {
                            threeState = true;
                        }
                        else if (r.Name.Equals("FocusRectangle"))
                        {
                            focus = true;
                        }
                        else if (r.Name.Equals("HotkeyPrefix"))
                        {
                            prefix = true;
                        }
                        else if (r.Name.Equals("PictureZoomEffect"))
                        {
                            zoom = true;
                        }

                        break;

                    case XmlNodeType.Text:
                        // Text nodes are applied according to whichever flag the preceding start
                        // element set. Picture indexes outside 0 to 8 are ignored.
                        if (picture && 0 <= index && index < 9)
                        {
                            this.Picture[index] = Serializer.DeserializeImage(r.Value);
                        }
                        else if (textAlign)
                        {
                            this.TextAlign = (ButtonTextAlign)Serializer.DeserializeEnumValue(r.Value, typeof(ButtonTextAlign));
                        }
                        else if (threeState)
                        {
                            // Lower-casing lets XmlConvert accept the "True" and "False" that
                            // Serialize writes.
                            this.ThreeState = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                        }
                        else if (prefix)
                        {
                            this.HotkeyPrefix = (System.Drawing.Text.HotkeyPrefix)Serializer.DeserializeEnumValue(r.Value, typeof(System.Drawing.Text.HotkeyPrefix));
                        }
                        else if (focus)
                        {
                            this.FocusRectangle = (FocusRectangle)Serializer.DeserializeEnumValue(r.Value, typeof(FocusRectangle));
                        }
                        else if (zoom)
                        {
                            this.PictureZoomEffect = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                        }

                        break;

                    case XmlNodeType.EndElement:
                        {
                            // End tags clear their flag, so later text is not misapplied. The
                            // HotkeyPrefix end tag ends the whole read and returns true, leaving
                            // any later nodes unread.
                            if (picture && r.Name.Equals("Picture"))
                            {
                                picture = false;
                            }
                            else if (textAlign && r.Name.Equals("TextAlign"))
                            {
                                textAlign = false;
                            }
                            else if (focus && r.Name.Equals("FocusRectangle"))
                            {
                                focus = false;
                            }
                            else if (threeState && r.Name.Equals("ThreeState"))
                            {
                                threeState = false;
                            }
                            else if (prefix && r.Name.Equals("HotkeyPrefix"))
                            {
                                return true;
                            }
                            else if (zoom)
                            {
                                if (r.Name.Equals("PictureZoomEffect"))
                                {
                                    zoom = false;
                                }
                            }
                        }

                        break;
                }
            }

            // Reached only when the reader runs out of nodes before a HotkeyPrefix end tag.
            return true;
        }

        /// <summary>
        /// アサインされたエディタが再利用可能かどうかを示す値を返します。
        /// </summary>
        /// <param name="control">アサインされたエディタ</param>
        /// <returns>再利用可能な場合は trueそれ以外は false</returns>
        public bool IsReusable(System.Windows.Forms.Control control)
        {
            // Any FpCheckBox can be reused, because InitializeEditorControl reapplies this cell
            // type's settings to it.
            return control is FpCheckBox;
        }

        /// <summary>
        /// コントロールの編集モードで使用する FpCheckBoxコントロールを初期化します。
        /// </summary>
        /// <param name="control">CheckBoxCellTypeで使われているFpCheckBox</param>
        /// <param name="appearance">変更を識別するオブジェクト</param>
        /// <param name="zoomFactor">ズームファクタ</param>
        public virtual void InitializeEditorControl(System.Windows.Forms.Control control, Appearance appearance, float zoomFactor)
        {
            // Controls of any other type are left untouched.
            FpCheckBox control2 = control as FpCheckBox;
            if (control2 == null)
            {
                return;
            }
            control2.Picture = this.picture;
            control2.ThreeState = this.mthreeState;
            control2.TextTrue = this.mtextTrue;
            control2.TextFalse = this.mtextFalse;
            control2.TextIndeterminate = this.mtextIndeterminate;
            control2.TextAlign = this.mtextAlign;
            control2.BackColor = appearance.BackColor;
            // A transparent fore color is not applied; the control's fore color is reset instead.
            if (appearance.ForeColor != Color.Transparent)
            {
                control2.ForeColor = appearance.ForeColor;
            }
            else
            {
                control2.ResetForeColor();
            }

            control2.PictureAlignH = ToHorizontalAlignment(appearance.HorizontalAlignment);
            control2.PictureAlignV = ToVerticalAlignment(appearance.VerticalAlignment);
            control2.Caption = this.mcaption;
            control2.HotkeyPrefix = this.mprefix;
            control2.VisualStyles = appearance.VisualStyles;
            control2.FocusRectangle = this.mfocus;
            Font useFont = appearance.Font;
            if (zoomFactor != 1.0f)
            {
                useFont = FontScaler.Scale(useFont, zoomFactor);
            }

            control2.Font = useFont;
            // Uses the same 14-pixel image size and zoom scaling as PaintCell, so the editor and
            // the painted cell match.
            control2.PictureHeight = 14;
            control2.PictureWidth = 14;
            if (zoomFactor != 1.0f)
            {
                control2.PictureWidth = (int)(control2.PictureWidth * zoomFactor);
                control2.PictureHeight = (int)(control2.PictureHeight * zoomFactor);
            }

            control2.BackgroundImage = this.backgroundPict;
            control2.ZoomFactor = zoomFactor;
            control2.PictureZoomEffect = this._ap;

            // The control becomes the current editor. The handler is removed before it is added,
            // so a reused control does not deliver CheckChanged twice to this cell type.
            this.editorControl = control2;
            control2.CheckChanged -= new EventHandler(this.CheckBoxControl_CheckChanged);
            control2.CheckChanged += new EventHandler(this.CheckBoxControl_CheckChanged);
        }

        /// <summary>
        /// 編集モードに使用する再利用可能なコントロールを新規作成するか再利用可能なコントロールを返します。
        /// </summary>
        /// <param name="parent">再利用可能なコントロールのスタートの親要素 </param>
        /// <param name="appearance">変更を識別するオブジェクト</param>
        /// <param name="zoomFactor">ズームファクタ</param>
        /// <returns>再利用可能なコントロール </returns>
        public virtual System.Windows.Forms.Control GetEditorControl(System.Windows.Forms.Control parent, Appearance appearance, float zoomFactor)
        {
            // Delegates to the shared reuse helper in BaseCellType, passing this cell type.
            return BaseCellType.GetReusableEditorControl(this, parent, appearance, zoomFactor);
        }

        /// <summary>
        /// Check box values are never reported as formula values.
        /// </summary>
        bool IFormulaValueInfo.IsFormulaValue
        {
            get
            {
                return false;
            }
        }

        #endregion プロパティ

        #region PictureZoomEffect

        /// <summary>
        /// Backing field for PictureZoomEffect; Serialize and InitializeEditorControl read it
        /// directly.
        /// </summary>
        bool _ap = false;

        [DefaultValue(false)]
        [FpDescription("ButtonCellType.PictureZoomEffect")]
        public bool PictureZoomEffect
        {
            get
            {
                return _ap;

            }
            set
            {
                // The editor is updated only when the value actually changes.
                if (_ap != value)
                {
                    _ap = value;
                    if (editorControl != null)
                    {
                        editorControl.PictureZoomEffect = value;
                    }
                }
            }
        }
        #endregion
    }
}
