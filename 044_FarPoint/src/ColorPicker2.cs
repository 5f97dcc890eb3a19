/*
 * A colour picker control that paints a grid of theme colours, five shade rows, a standard-colour
 * row and up to ten recently used colours. It also shows an Automatic (or No Color) button at the
 * top and a More Colors button at the bottom. ApplyScale derives every size and row offset from
 * the DPI scale factor, LayoutAreas turns those into hit and paint rectangles, and OnPaint draws
 * from the same rectangles. Each path that picks a colour (click, Enter or Space, the More Colors
 * button, the mnemonic) ends by assigning SelectedColor, whose setter updates the highlighted cell
 * and the recent list through UpdateSelection, then raises ColorChanged and repaints. The More
 * Colors path closes the hosting menu or form and raises ShowingMoreColors before showing a
 * ColorDialog, and SetBoundsCore pins the control to its computed width and height.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using FarPoint.Win.DPISupporting;
using FarPoint.Win.Spread.DropDownControl;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.UndoRedo;
using FarPoint.Win.Spread.Design;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.Menu;
using FarPoint.Win.Spread.ParserClasses;
using FarPoint.Win.Spread.XmlSchemas;
using FarPoint.Win.Spread.XmlReading;
using FarPoint.Win.Spread.XmlSerializing;
using FarPoint.Win.Spread.Patterners;
using FarPoint.Win.Spread.CellOverflow;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;
using FarPoint.Win.Spread.Services;
using System.Threading;
using FarPoint.Win.Spread.XmlSchemas2010;
using GrapeCity.Spreadsheet.Win;

/// <summary>
/// Grid coordinates used throughout: column 0-9, row 0 theme colours, rows 1-5 shades, row 6
/// standard colours, row 7 recent colours; rows 0-6 come from paletteColors and row 7 from
/// recentColors.
/// </summary>
internal class ColorPicker2 : Control
{

    #region ==================================================================events
    /// <summary>
    /// Color変更時のイベント
    /// </summary>
    [
    Category("Behavior"),
    Description("Occurs when the value of the Color property changes.")
    ]
    public event EventHandler ColorChanged
    {
        // Lock-free subscribe: read the current delegate, build the combined one, and publish it
        // with CompareExchange only if the field still holds the value that was read; if another
        // thread changed it meanwhile, the returned value differs and the loop retries with that
        // newer value.
        add
        {
            EventHandler handler = mColorChanged;
            EventHandler newHandler;
            do
            {
                newHandler = handler;
                EventHandler newHandlerValue = (EventHandler)Delegate.Combine(newHandler, value);
                handler = Interlocked.CompareExchange(ref mColorChanged, newHandlerValue, newHandler);
            } while (handler != newHandler);
        }
        // Same retry loop as add, using Delegate.Remove; removing a handler that is not subscribed
        // leaves the invocation list as it was.
        remove
        {
            EventHandler handler = mColorChanged;
            EventHandler newHandler;
            do
            {
                newHandler = handler;
                EventHandler newHandlerValue = (EventHandler)Delegate.Remove(newHandler, value);
                handler = Interlocked.CompareExchange(ref mColorChanged, newHandlerValue, newHandler);
            } while (handler != newHandler);
        }
    }
    #region 色変更のイベント
    #region mColorChanged
    /// <summary>
    /// 色が変更されたことを通知するイベント
    /// </summary>
    EventHandler mColorChanged = null;
    #endregion
    #region OnColorChanged
    /// <summary>
    /// ColorChangedイベントを発行する。
    /// </summary>
    /// <param name="a">ColorChangedのパラメタ</param>
    private void OnColorChanged(EventArgs a)
    {
        if (mColorChanged != null) mColorChanged(this, a);
        // Invalidate(true) also invalidates child controls, so the More Colors button redraws
        // along with the grid.
        Invalidate(true);
    }
    #endregion
    #endregion
    #endregion
    #region ==========================================================internal methods
    /// <summary>
    /// Scaled in ApplyScale from a base of 22 pixels; height of the Automatic button, both section
    /// headers and the More Colors button.
    /// </summary>
    internal int buttonHeight = 22;
    /// <summary>
    /// Scaled from a base of 2 pixels; spacing between areas and inside the buttons.
    /// </summary>
    internal int innerPadding = 2;
    /// <summary>
    /// Scaled from 1; pen width for every outline and the amount rectangles are shrunk so outlines
    /// stay inside their areas.
    /// </summary>
    int borderWidth = 1;
    /// <summary>
    /// Scaled from 13; side length of each square swatch.
    /// </summary>
    int swatchSize = 13;
    /// <summary>
    /// Full control height: base height plus the band for the recent-colours row, which is zero
    /// until a recent colour exists. At scale 1 with recents: 180 + (22 + 13 + 4 * 2) = 223.
    /// </summary>
    private int ColorHeight
    {
        get { return this.controlHeight + this.extraHeight; }
    }

    /// <summary>
    /// ColorPicker2にSizeを設定するメソッド
    /// </summary>
    /// <param name="a">大きさ</param>
    internal void SetSize(Size a)
    {
        // Setting Size goes through SetBoundsCore, which replaces the requested width and height
        // with controlWidth and ColorHeight, so the value of a does not survive; ApplyScale then
        // recomputes the metrics and sets the size again.
        Size = a;
        ApplyScale();

    }
    #endregion

    #region =========================================================protected methods
    /// <summary>
    /// スケール変更時にサイズを再計算する
    /// </summary>
    /// <param name="a">スケール係数</param>
    /// <param name="b">制御の境界線に影響する指定</param>
    protected override void ScaleControl(SizeF a, BoundsSpecified b)
    {
        // The base call scales the bounds by a, but ApplyScale then rebuilds all metrics from
        // DPIUtils.ScaleFactor rather than from a, and resets the size.
        base.ScaleControl(a, b);
        ApplyScale();
    }

    #endregion
    #region ==================================================================variables
    /// <summary>
    /// Scaled from 5; gap between swatch columns and left offset of the first column. Column c
    /// starts at c * (swatchSize + swatchMargin) + swatchMargin, so at scale 1 column 0 is at x = 5
    /// and column 9 at x = 167.
    /// </summary>
    private int swatchMargin = 5; //標準間のサイズ
    private int controlWidth = 185;
    private int controlHeight = 180;
    /// <summary>
    /// Top of row 0; this and the row tops below hold their scale-1 values until ApplyScale
    /// recomputes them, e.g. themeRowTop = 2 * 13 + 2 * 2 = 30.
    /// </summary>
    int themeRowTop = 30;
    /// <summary>
    /// Top of the five adjoining shade rows; row r (1-5) sits at shadeRowTop + (r - 1) * swatchSize
    /// with no vertical gap.
    /// </summary>
    int shadeRowTop = 47;
    /// <summary>
    /// Top of the standard row, below the shades and the standard header: 47 + 5 * 13 + 22 + 4 =
    /// 138 at scale 1.
    /// </summary>
    int standardRowTop = 138;
    /// <summary>
    /// Top of the recent row, below the standard row and the recent header: 138 + 13 + 22 + 8 = 181
    /// at scale 1.
    /// </summary>
    int recentRowTop = 181;
    Size swatchExtent = new Size(13, 13);
    /// <summary>
    /// Zero until a recent colour exists, then buttonHeight + swatchSize + 4 * innerPadding so the
    /// control grows to fit the recent header and row.
    /// </summary>
    int extraHeight;
    /// <summary>
    /// Scale factor from the last ApplyScale; SetBoundsCore tests it for exactly 1.25.
    /// </summary>
    private float scaleFactor = 1F; //ScreenDpi

    /// <summary>
    /// Most recent first; entries are inserted at index 0 and the list is trimmed to ColumnCount,
    /// one entry per column of row 7.
    /// </summary>
    private List<GrapeCity.Spreadsheet.Color> recentColors = new List<GrapeCity.Spreadsheet.Color>();
    /// <summary>
    /// Paint and hit rectangles indexed [column, row]; the second dimension has 8 slots so row 7
    /// can hold the recent colours.
    /// </summary>
    private Rectangle[,] swatchBounds = new Rectangle[ColumnCount, 8];
    /// <summary>
    /// Index 0 is the Automatic button or theme header, 1 the standard header, 2 the More Colors
    /// button, 3 the recent header.
    /// </summary>
    private Rectangle[] areaBounds = new Rectangle[4]; // 看板の表示
    /// <summary>
    /// A single dialog reused for every More Colors request; ShowColorDialog seeds it with the
    /// current colour each time.
    /// </summary>
    ColorDialog colorDialog = new ColorDialog();

    private const int ColumnCount = 10;
    private const int RowCount = 7;
    /// <summary>
    /// (-1, -1) means nothing selected; otherwise X is the column and Y the row (0-7) of the
    /// highlighted cell.
    /// </summary>
    Point selectedCell = new Point(-1, -1); //選択したカラー
    /// <summary>
    /// Cell under the mouse, same (-1, -1) convention; drawn after selectedCell so its ring lies on
    /// top.
    /// </summary>
    Point hoverCell = new Point(-1, -1);  // mousehover
    public static readonly int PreviewWidth = 120;
    public static readonly int PreviewHeight = 146;

    #endregion
    #region =================================================================constructor
    /// <summary>
    /// ColorPicker2の新しいインスタンスを初期設定
    /// </summary>
    public ColorPicker2()
    {
        // Order matters: the button must exist before LoadStrings sets its text, and ApplyScale
        // runs last because it lays out the areas and sizes the button.
        InitializeStyles();
        mbNullIsAuto = true;
        mbNullIsOtherColor = true;
        mbNullIsRecentColor = true;
        CreateMoreButton();
        LoadStrings(mbNullIsAuto);
        BuildPalette();
        ApplyScale();

    }

    /// <summary>
    /// ColorPicker2の新しいインスタンスを初期設定
    /// </summary>
    public ColorPicker2(bool a = true, bool b = true, bool c = true)
    {
        // Same sequence as the parameterless constructor; a chooses the Automatic or No Color
        // caption, b enables the recent-colour list, and c shows the top Automatic button instead
        // of a theme header.
        InitializeStyles();
        mbNullIsAuto = a;
        mbNullIsOtherColor = b;
        mbNullIsRecentColor = c;
        CreateMoreButton();
        LoadStrings(a);
        BuildPalette();
        ApplyScale();

    }
    #endregion
    #region ========================================================private initialize
    /// <summary>
    /// Keyed by column 0-9; each array holds rows 0-6 of that column.
    /// </summary>
    private Dictionary<int, GrapeCity.Spreadsheet.Color[]> paletteColors = new Dictionary<int, GrapeCity.Spreadsheet.Color[]>();
    /// <summary>
    /// Current value behind SelectedColor; starts Empty.
    /// </summary>
    private GrapeCity.Spreadsheet.Color mSelectedColor = GrapeCity.Spreadsheet.Color.Empty;
    #region CreateMoreButton
    /// <summary>
    /// その他の色ボタンを作成する
    /// </summary>
    private void CreateMoreButton()
    {
        mButtonExt = new Button();
        // UseMnemonic makes an ampersand in the resource text an access key instead of a literal
        // character.
        mButtonExt.UseMnemonic = true;
        Controls.Add(mButtonExt);
        // The button paints itself in OnMoreButtonPaint; enter and leave toggle mbButtonMouseEnter
        // so that paint shows the hover fill.
        mButtonExt.MouseEnter += new EventHandler(OnMoreButtonMouseEnter);
        mButtonExt.MouseLeave += new EventHandler(OnMoreButtonMouseLeave);
        mButtonExt.Paint += new PaintEventHandler(OnMoreButtonPaint);
        mButtonExt.Click += new EventHandler(OnMoreButtonClick);


    }

    /// <summary>
    /// 色の選択を行うのメソッド
    /// </summary>
    /// <param name="a">イベント送信</param>
    /// <param name="b">イベントのパラメタ</param>
    private void OnMoreButtonClick(object a, EventArgs b)
    {
        Color c = Color.Empty;
        if (ShowColorDialog(out c))
        {
            // The dialog's System.Drawing colour is carried over through its ARGB value before
            // going through the SelectedColor setter.
            GrapeCity.Spreadsheet.Color d = GrapeCity.Spreadsheet.Color.FromArgb(c.ToArgb());
            SelectedColor = d;
        }

    }

    /// <summary>
    /// マウスがボタンに入った時のメソッド
    /// </summary>
    /// <param name="a">イベント送信</param>
    /// <param name="b">EventArgsのパラメタ</param>
    private void OnMoreButtonMouseEnter(object a, EventArgs b)
    {
        mbButtonMouseEnter = true;
        // Clearing mbAutoMouseEnter keeps the Automatic button from being drawn hovered while the
        // pointer is over this button.
        mbAutoMouseEnter = false;
        mButtonExt.Invalidate();
    }

    /// <summary>
    /// マウスがボタンから離れた時のメソッド
    /// </summary>
    /// <param name="a">イベント送信</param>
    /// <param name="b">イベントのパラメタ</param>
    private void OnMoreButtonMouseLeave(object a, EventArgs b)
    {
        mbButtonMouseEnter = false;
        mButtonExt.Invalidate();

    }

    /// <summary>
    /// その他の色ボタンを描画する
    /// </summary>
    /// <param name="a">イベント送信</param>
    /// <param name="b">PaintEventArgsのパラメタ</param>
    private void OnMoreButtonPaint(object a, PaintEventArgs b)
    {

        // The clip rectangle is treated as the button's whole surface: it is cleared to the window
        // colour, then shrunk by one pixel so DrawRectangle's right and bottom edges stay inside.
        SolidBrush SB0 = new SolidBrush(SystemColors.Window);
        b.Graphics.FillRectangle(SB0,b.ClipRectangle);
        SB0.Dispose();
        Rectangle ClipR = new Rectangle(b.ClipRectangle.X, b.ClipRectangle.Y, b.ClipRectangle.Width - 1, b.ClipRectangle.Height - 1);

        // The icon is requested at the button's width and then drawn scaled into the square
        // linerect.
        Icon IC0 = DPIUtils.GetIcon(
            typeof(FarPoint.Win.Spread.Office2010ColorPicker).Assembly,
            "FarPoint.Win.Spread.SpreadResources.ColorPallette.ico",
            ClipR.Width);
        Brush B0 = new System.Drawing.Drawing2D.LinearGradientBrush(ClipR, OfficePalette.hoverGradientStart, Color.White, 0f, false);
        Pen P0 = new Pen(OfficePalette.hoverBorder, borderWidth);
        Pen P1 = new Pen(OfficePalette.gridBorder, borderWidth);
        Graphics g = b.Graphics;
        // Hover and pressed share the same gradient fill and border; with neither set, only the
        // icon, separator and text are drawn on the window background.
        if (mbButtonMouseEnter)
        {
            g.FillRectangle(B0, ClipR);
            g.DrawRectangle(P0, ClipR);
        }
        else if (mbButtonMouseDown)
        {
            g.FillRectangle(B0, ClipR);
            g.DrawRectangle(P0, ClipR);
        }


        // Icon square inset by innerPadding, with text starting four paddings to its right. At
        // scale 1 the icon is (2, 2, 18, 18) and the text starts at x = 28, y = 5.
        Rectangle linerect = new Rectangle(ClipR.X + innerPadding, ClipR.Y + innerPadding, this.buttonHeight - 2 * innerPadding, this.buttonHeight - 2 * innerPadding);
        Rectangle rect = new Rectangle(linerect.X + linerect.Width + 4 * innerPadding, linerect.Y + innerPadding + borderWidth, ClipR.Width, this.buttonHeight - 2 * innerPadding);


        g.DrawIcon(IC0, linerect);
        // Vertical separator between icon and text at x = buttonHeight + 2 * innerPadding, 26 at
        // scale 1.
        g.DrawLine(P1, new Point(ClipR.X + this.buttonHeight + 2 * innerPadding, ClipR.Y + innerPadding),
                                    new Point(ClipR.X + this.buttonHeight + 2 * innerPadding, (ClipR.Y + this.buttonHeight) - innerPadding));
        StringFormat format = new StringFormat();
        // Show underlines the ampersand-marked character, matching UseMnemonic on the button.
        format.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
        g.DrawString(moreColorText, Font, Brushes.Black, rect, format);
        format.Dispose();
        // A new set of GDI objects is created on every paint, so each one is disposed here.
        IC0.Dispose();
        B0.Dispose();
        P0.Dispose();
        P1.Dispose();

    }

    #endregion

    #region InitializeStyles
    /// <summary>
    /// 描画スタイルを設定する
    /// </summary>
    private void InitializeStyles()
    {
        // UserPaint with AllPaintingInWmPaint routes all drawing through OnPaintBackground and
        // OnPaint, OptimizedDoubleBuffer avoids flicker, and ResizeRedraw repaints the whole
        // control on resize.
        SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);

    }

    #endregion
    #region SetWorkbook
    /// <summary>
    /// Used only to turn palette and recent colours into System.Drawing colours for painting and
    /// for seeding the dialog.
    /// </summary>
    private GrapeCity.Spreadsheet.Workbook mWorkbook;
    /// <summary>
    /// 更新のためのメソッド
    /// </summary>
    /// <param name="a">ブック</param>
    internal void SetWorkbook(GrapeCity.Spreadsheet.Workbook a)
    {
        mWorkbook = a;
        // The palette is rebuilt and repainted so the swatches resolve against the new workbook.
        BuildPalette();

    }
    #endregion
    #region LoadStrings
    /// <summary>
    /// 表示文字列を読み込む
    /// </summary>
    /// <param name="a">自動を表示するかどうか</param>
    private void LoadStrings(bool a)
    {
        // Captions come from the FormatCells resource set; mButtonExt must already exist because
        // its text is set here too.
        ComponentResourceManager resources = new ComponentResourceManager(typeof(FarPoint.Win.Spread.FormatCells));

        moreColorText = mButtonExt.Text = resources.GetString("ColorPickerControl.MoreColor");
        recentColorText = resources.GetString("ColorPickerControl.RecentColor");
        standardColorText = resources.GetString("ColorPickerControl.StandardColor");
        themeColorText = resources.GetString("ColorPickerControl.ThemeColor");
        // a picks between the Automatic and No Color captions for the top button.
        autoText = a ? resources.GetString("ColorPickerControl.Automatic") : resources.GetString("ColorPickerControl.NoColor");
    }
    #endregion
    #region BuildPalette
    /// <summary>
    /// パレットの色を作成する
    /// </summary>
    private void BuildPalette()
    {
        // A fresh dictionary is needed because Add below throws on an existing key when the
        // palette is rebuilt.
        paletteColors = new Dictionary<int, GrapeCity.Spreadsheet.Color[]>();

        // One six-entry tint set per column; entry 0 is zero so row 0 shows the untinted theme
        // colour, and entries 1-5 become shade rows 1-5. Columns 3-9 share identical values.
        Dictionary<int, double[]> tints = new Dictionary<int, double[]>();
        tints.Add(0, new double[6] { 0, -0.0499893185216834, -0.14996795556505021, -0.249946592608417, -0.3499862666707358, -0.499984740745262 });
        tints.Add(1, new double[6] { 0, 0.499984740745262, 0.3499862666707358, 0.249977111117893, 0.1499984740745262, 0.0499893185216834 });
        tints.Add(2, new double[6] { 0, -0.0999786370433668, -0.249977111117893, -0.499984740745262, -0.749992370372631, -0.8999908444471572 });
        tints.Add(3, new double[6] { 0, 0.7999816888943144, 0.5999938962981048, 0.3999755851924192, -0.249977111117893, -0.499984740745262 });
        tints.Add(4, new double[6] { 0, 0.7999816888943144, 0.5999938962981048, 0.3999755851924192, -0.249977111117893, -0.499984740745262 });
        tints.Add(5, new double[6] { 0, 0.7999816888943144, 0.5999938962981048, 0.3999755851924192, -0.249977111117893, -0.499984740745262 });
        tints.Add(6, new double[6] { 0, 0.7999816888943144, 0.5999938962981048, 0.3999755851924192, -0.249977111117893, -0.499984740745262 });
        tints.Add(7, new double[6] { 0, 0.7999816888943144, 0.5999938962981048, 0.3999755851924192, -0.249977111117893, -0.499984740745262 });
        tints.Add(8, new double[6] { 0, 0.7999816888943144, 0.5999938962981048, 0.3999755851924192, -0.249977111117893, -0.499984740745262 });
        tints.Add(9, new double[6] { 0, 0.7999816888943144, 0.5999938962981048, 0.3999755851924192, -0.249977111117893, -0.499984740745262 });

        // Column x uses the theme colour whose ThemeColors value is x, so the columns follow that
        // enumeration's order from 0 to 9.
        for (int x = 0; x < ColorPicker2.ColumnCount; x++)
        {
            // Seven slots: rows 0-5 are filled by the loop below, and row 6 is given a known
            // standard colour after the loop.
            GrapeCity.Spreadsheet.Color[] tempSC = new GrapeCity.Spreadsheet.Color[7];

            for (int y = 0; y < 6; y++)
            {
                tempSC[y] = GrapeCity.Spreadsheet.Color.FromThemeColor(
                            (GrapeCity.Core.ThemeColors)x, tints[x][y]);
            }
            paletteColors.Add(x, (tempSC));

        }
        //標準色
        paletteColors[0][6] = GrapeCity.Spreadsheet.Color.FromKnownColor(GrapeCity.Core.KnownColor.DarkRed, 0.0); //DarkRed
        paletteColors[1][6] = GrapeCity.Spreadsheet.Color.FromKnownColor(GrapeCity.Core.KnownColor.Red, 0.0); //Red
        paletteColors[2][6] = GrapeCity.Spreadsheet.Color.FromKnownColor(GrapeCity.Core.KnownColor.Orange, 0.0); //Orange
        paletteColors[3][6] = GrapeCity.Spreadsheet.Color.FromKnownColor(GrapeCity.Core.KnownColor.Yellow, 0.0); //Yellow
        paletteColors[4][6] = GrapeCity.Spreadsheet.Color.FromKnownColor(GrapeCity.Core.KnownColor.LightGreen, 0.0); //LightGreen
        paletteColors[5][6] = GrapeCity.Spreadsheet.Color.FromKnownColor(GrapeCity.Core.KnownColor.Green, 0.0); //Green
        paletteColors[6][6] = GrapeCity.Spreadsheet.Color.FromKnownColor(GrapeCity.Core.KnownColor.LightBlue, 0.0); //LightBlue
        paletteColors[7][6] = GrapeCity.Spreadsheet.Color.FromKnownColor(GrapeCity.Core.KnownColor.Blue, 0.0); //Blue
        paletteColors[8][6] = GrapeCity.Spreadsheet.Color.FromKnownColor(GrapeCity.Core.KnownColor.DarkBlue, 0.0); //DarkBlue
        paletteColors[9][6] = GrapeCity.Spreadsheet.Color.FromKnownColor(GrapeCity.Core.KnownColor.Purple, 0.0); //Purple
        // Rebuilding can happen after the control is shown (through SetWorkbook), so the control
        // and its child button are repainted.
        Invalidate(true);

    }
    #endregion

    #region LayoutAreas
    /// <summary>
    /// 各領域の位置を計算する
    /// </summary>
    private void LayoutAreas()
    {
        // Layout reads the current client size, so it must run after ApplyScale has set the size;
        // InitLayout and OnResize both call it.
        Rectangle rect = ClientRectangle;



        // Area 0 spans the top width minus padding on both sides: (2, 2, 181, 22) at 185 pixels
        // wide.
        areaBounds[0] = new Rectangle(
                this.innerPadding,
                this.innerPadding,
                rect.Width - 2 * this.innerPadding,
                this.buttonHeight);

        // Area 1, the standard header, sits right below the five shade rows: 47 + 5 * 13 + 2 * 2 =
        // 116 at scale 1, ending at 138 where the standard row starts.
        areaBounds[1] = new Rectangle(
                this.innerPadding,
                this.shadeRowTop + 5 * this.swatchSize + 2 * innerPadding,
                rect.Width - this.innerPadding,
                this.buttonHeight);

        // Area 2 is anchored to the bottom, so it moves down when extraHeight grows the control: y
        // = 180 - 22 - 2 - 1 = 155 without recents, 198 with them.
        areaBounds[2] = new Rectangle(
                this.innerPadding,
                rect.Height - this.buttonHeight - innerPadding - this.borderWidth,
                rect.Width - this.swatchMargin,
                this.buttonHeight);

        // The child button is placed exactly over area 2, so it takes the mouse input there.
        mButtonExt.Size = areaBounds[2].Size;
        mButtonExt.Location = areaBounds[2].Location;

        // Area 3, the recent header, follows the standard row: 138 + 13 + 4 = 155 at scale 1, just
        // above the recent row at 181.
        areaBounds[3] = new Rectangle(
                this.innerPadding,
                this.standardRowTop + this.swatchSize + 2 * innerPadding,
                rect.Width - this.swatchMargin,
                this.buttonHeight);
        // Rows 0, 6 and 7 share the column x positions and differ only in their tops.
        for (int c = 0; c < ColorPicker2.ColumnCount; c++)
        {
            int x = ((c) * (this.swatchSize + this.swatchMargin)) + this.swatchMargin;
            swatchBounds[c, 0] = new Rectangle(x, this.themeRowTop, this.swatchSize, this.swatchSize);
            swatchBounds[c, 6] = new Rectangle((x), this.standardRowTop, this.swatchSize, this.swatchSize);
            swatchBounds[c, 7] = new Rectangle(x, this.recentRowTop, this.swatchSize, this.swatchSize);
        }

        // r runs from 1 to 5 (RowCount - 1 is exclusive); shade rows touch vertically, e.g. row 1
        // at y = 47 and row 5 at y = 99 at scale 1.
        for (int r = 1; r < ColorPicker2.RowCount - 1; r++)
        {
            int y = ((r - 1) * (this.swatchSize)) + this.shadeRowTop;
            for (int c = 0; c < ColorPicker2.ColumnCount; c++)
            {
                int x = ((c) * (this.swatchSize + this.swatchMargin)) + this.swatchMargin;
                Point loca = new Point(x, y);
                swatchBounds[c, r] = new Rectangle(loca, this.swatchExtent);
            }

        }


    }
    #endregion

    protected override void OnResize(EventArgs a)
    {
        // Layout is redone after the base resize so area 2 and the child button follow height
        // changes, such as the growth applied by UpdateSelection.
        base.OnResize(a);
        LayoutAreas();
    }
    #endregion
    #region ========================================================internal properties
    /// <summary>
    /// 選択された色を取得。
    /// </summary>
    public GrapeCity.Spreadsheet.Color SelectedColor
    {
        get { return this.mSelectedColor; }
        set
        {
            // The field is set before UpdateSelection and the event, so handlers reading
            // SelectedColor see the new value; ColorChanged is raised on every assignment, even of
            // the current value.
            this.mSelectedColor = value;
            this.UpdateSelection(value);

            OnColorChanged(EventArgs.Empty);
        }
    }

    #endregion


    #region ExtendTheMore
    #region UI
    #region eventFlag
    /// <summary>
    /// True while the pointer is over area 2; set by HitTest from OnMouseMove and by the child
    /// button's enter and leave handlers.
    /// </summary>
    private bool mbButtonMouseEnter;
    /// <summary>
    /// Set by HitTest during a click in area 2; OnMouseClick clears it after the dialog closes.
    /// </summary>
    private bool mbButtonMouseDown;
    /// <summary>
    /// True while the pointer is over area 0; drawn as the hover state of the Automatic button.
    /// </summary>
    private bool mbAutoMouseEnter;
    /// <summary>
    /// Drawn as the pressed state of the Automatic button; UpdateSelection sets it for a colour
    /// with no defined value and clears it when a cell is matched.
    /// </summary>
    private bool mbMouseRecentColorNull;
    /// <summary>
    /// Chooses the Automatic caption over No Color.
    /// </summary>
    private bool mbNullIsAuto;
    /// <summary>
    /// When true, area 0 is a hit-tested Automatic button; when false it is a theme header that
    /// HitTest ignores.
    /// </summary>
    private bool mbNullIsRecentColor;
    /// <summary>
    /// Enables the recent-colour list, its header and row 7.
    /// </summary>
    private bool mbNullIsOtherColor;
    #endregion

    string moreColorText;
    string recentColorText;
    string standardColorText;
    string themeColorText;
    string autoText;

    private Button mButtonExt;
    #endregion

    #region thirdForm

    /// <summary>
    /// その他の色ダイアログを表示する時のイベント
    /// </summary>
    [
    Category("Behavior"),
    Description("Occurs when showing more color dialogs.")
    ]
    public event EventHandler ShowingMoreColors
    {
        // Same compare-and-retry subscription as ColorChanged, applied to mTheMoreColor.
        add
        {
            EventHandler handler = mTheMoreColor;
            EventHandler newHandler;
            do
            {
                newHandler = handler;
                EventHandler newHandlerValue = (EventHandler)Delegate.Combine(newHandler, value);
                handler = Interlocked.CompareExchange(ref mTheMoreColor, newHandlerValue, newHandler);
            } while (handler != newHandler);
        }
        remove
        {
            EventHandler handler = mTheMoreColor;
            EventHandler newHandler;
            do
            {
                newHandler = handler;
                EventHandler newHandlerValue = (EventHandler)Delegate.Remove(newHandler, value);
                handler = Interlocked.CompareExchange(ref mTheMoreColor, newHandlerValue, newHandler);
            } while (handler != newHandler);
        }
    }

    /// <summary>
    /// ShowingMoreColorsイベントの発行
    /// </summary>
    /// <param name="a">ShowingMoreColorsのパラメタ</param>
    private void OnTheMoreColor(EventArgs a)
    {
        // Walks up from the parent and closes the first host it finds: a drop-down menu (plus the
        // context menu that owns it, if any) or a form without an AcceptButton; a form that has an
        // AcceptButton stops the walk and stays open.
        Control c = this.Parent;
        do
        {
            if (c is ToolStripDropDownMenu)
            {
                ContextMenuStrip m = ((ToolStripDropDownMenu)c).ContextMenuStrip;
                ((ToolStripDropDownMenu)c).Close();
                if (m != null)
                    m.Close();
                break;
            }
            else if (c is Form)
            {
                if (((Form)c).AcceptButton != null)
                    break;
                ((Form)c).Close();
                break;
            }
            c = c.Parent;
        } while (c != null);

        // Raised after Close has been called on the host, so handlers run with the picker's menu
        // or form already told to close.
        if (mTheMoreColor != null) mTheMoreColor(this, a);

    }
    #endregion
    #endregion

    /// <summary>
    /// Backing delegate for ShowingMoreColors.
    /// </summary>
    EventHandler mTheMoreColor;

    /// <summary>
    /// Backing field for OwnerControl; when set, ShowColorDialog takes the dialog owner from this
    /// control's form instead of the picker's own.
    /// </summary>
    Control mcParentExt;

    #region UpdateSelection
    /// <summary>
    /// Maps a colour to the cell to highlight and maintains the recent list. An undefined colour
    /// clears the selection; otherwise the palette is searched column by column, then the recent
    /// list, and only then is the colour added as a new recent entry.
    /// </summary>
    private void UpdateSelection(GrapeCity.Spreadsheet.Color value)
    {
        bool result;

        // Undefined colour: no cell is highlighted and the Automatic button is drawn pressed.
        if (value.IsNoDefinedColor())
        {
            mbMouseRecentColorNull = true;
            selectedCell = new Point(-1, -1);

            return;
        }

        GrapeCity.Spreadsheet.ColorType temType = value.Type;
        for (int X = 0; X < ColorPicker2.ColumnCount; X++)
        {

            for (int Y = 0; Y < ColorPicker2.RowCount; Y++)
            {
                // Theme colours match on theme index plus tint rounded to four decimals, so tints
                // differing only past the fourth decimal still find their swatch; the first match
                // in column-then-row order wins.
                if (temType == GrapeCity.Spreadsheet.ColorType.ThemeColor)
                {
                    result = (value.ToThemeColors() == paletteColors[X][Y].ToThemeColors() &&
                        Math.Round(value.Tint, 4) == Math.Round(paletteColors[X][Y].Tint, 4));
                }
                else if (value.IsKnownColor())
                {
                    // Known colours also compare the tint; the standard row was built with tint
                    // 0.0, so only an untinted known colour matches it.
                    result = (value.ToKnownColor() == paletteColors[X][Y].ToKnownColor() &&
                        Math.Round(value.Tint, 4) == Math.Round(paletteColors[X][Y].Tint, 4));
                }
                else
                {
                    // Any other colour type never matches a palette cell and falls through to the
                    // recent-list handling.
                    result = false;
                }


                if (result)
                {
                    selectedCell = new Point(X, Y);
                    mbMouseRecentColorNull = false;

                    return;
                }
            }
        }
        //Other color
        if (mbNullIsOtherColor)
        {
            // An existing recent entry, as judged by Equals, is moved to the front rather than
            // duplicated, and the highlight goes to (0, 7) where it now sits. Example: recents [A,
            // B, C] with value B become [B, A, C].
            for (int c = 0; c < RecentCount; c++)
            {
                if (value.Equals(recentColors[c]))
                {
                    mbMouseRecentColorNull = false;
                    this.recentColors.Remove(recentColors[c]);
                    this.recentColors.Insert(0, value);
                    this.selectedCell.X = 0;
                    this.selectedCell.Y = 7;
                    return;
                }
            }
        }

        //recentColor
        if (mbNullIsOtherColor)
        {
            // The first recent colour grows the control by extraHeight (43 pixels at scale 1) so
            // the recent header and row fit; setting Height goes through SetBoundsCore, and the
            // resize re-runs LayoutAreas.
            if (RecentCount == 0)
            {
                this.extraHeight = this.buttonHeight + this.swatchSize + 4 * innerPadding;
                Height = this.ColorHeight;

                Rectangle rect = ClientRectangle;
                // Area 2 is moved to the new bottom edge straight away.
                areaBounds[2] = new Rectangle(
                    this.innerPadding,
                    rect.Height - this.buttonHeight - this.borderWidth - innerPadding,
                    rect.Width - this.swatchMargin,
                    this.buttonHeight);
            }
            // A new colour goes to the front and is highlighted there.
            this.recentColors.Insert(0, value);
            this.selectedCell.X = 0;
            this.selectedCell.Y = 7;

        }
        // Keeps at most ColumnCount entries by dropping the oldest, last one; colours are added
        // one at a time, so a single removal is enough.
        if (RecentCount > ColorPicker2.ColumnCount) this.recentColors.RemoveAt(RecentCount - 1);

        return;
    }

    #endregion

    #region MouseEvent
    /// <summary>
    /// マウスが上にある場合
    /// </summary>
    /// <param name="a">マウス情報</param>
    protected override void OnMouseMove(MouseEventArgs a)
    {
        base.OnMouseMove(a);
        // HitTest updates the hover flags of both buttons as well as the hovered cell, and the
        // repaint shows the new hover state.
        this.hoverCell = HitTest(a.Location, ref this.mbButtonMouseEnter, ref this.mbAutoMouseEnter);
        Invalidate();

    }

    /// <summary>
    /// Returns the swatch cell under point a as (column, row), or (-1, -1) when there is none; b
    /// reports the More Colors area and c the Automatic area. OnMouseMove passes the hover flag as
    /// b and OnMouseClick the pressed flag. Both flags are left unchanged when the point is in no
    /// area.
    /// </summary>
    private Point HitTest(Point a, ref bool b, ref bool c)
    {
        // new Point(-1) unpacks the int into low and high 16-bit words, which both read as -1,
        // giving (-1, -1).
        Point temP = new Point(-1);
        bool tembool = false;
        // Area 0 is tested only while the Automatic button is shown; a hit there ends the test at
        // once.
        if (mbNullIsRecentColor && areaBounds[0].Contains(a))
        {
            b = false;
            c = true;
            return temP;
        }
        // Area 2 sets the More Colors flag and leaves temP at (-1, -1); swatches are not tested.
        if (areaBounds[2].Contains(a))
        {
            b = true;
            c = false;
        }
        else
        {
            for (int x = 0; x < ColorPicker2.ColumnCount; x++)
            {
                // y runs through 7 inclusive so the recent row is tested too.
                for (int y = 0; y <= ColorPicker2.RowCount; y++)
                {
                    Rectangle r = swatchBounds[x, y];
                    // Each hit box is widened by the column gap, so a point between two columns
                    // counts for the left one.
                    r.Width = r.Width + this.swatchMargin;
                    if (r.Contains(a))
                    {
                        // Palette rows 0-6 always return the cell; the recent row returns it only
                        // for a filled slot (x < RecentCount), but an empty slot still clears both
                        // flags and ends the search.
                        if (y < ColorPicker2.RowCount)
                        {
                            temP.X = x;
                            temP.Y = y;
                        }
                        else if (y == ColorPicker2.RowCount && x < this.RecentCount)
                        {
                            temP.X = x;
                            temP.Y = y;
                        }
                        b = false;
                        c = false;
                        tembool = true;
                        break;
                    }
                }
                if (tembool) break;
            }
        }

        return temP;
    }


    /// <summary>
    /// ニーモニックの処理
    /// </summary>
    /// <param name="a">キーコード</param>
    /// <returns>処理済み</returns>
    protected override bool ProcessMnemonic(char a)
    {
        // 'm' or 'M' presses the More Colors button, which opens the dialog through
        // OnMoreButtonClick.
        if ('m' == a || 'M' == a)
        {
            mButtonExt.PerformClick();
            return true;
        }
        return base.ProcessMnemonic(a);
    }


    /// <summary>
    /// キー押下時の処理
    /// </summary>
    /// <param name="a">キーのパラメタ</param>
    protected override void OnKeyDown(KeyEventArgs a)
    {
        if (a.KeyData == Keys.Escape)
        {
            base.OnKeyDown(a);
        }
        else if (a.KeyData == Keys.Enter || a.KeyData == Keys.Space)
        {
            // Only palette cells (rows 0-6) can be chosen by keyboard; hoverCell comes from the
            // last mouse move, so a recent cell (Y = 7) or no cell leaves the colour unchanged.
            // Focus returns to the parent either way.
            if (paletteColors.ContainsKey(hoverCell.X) && hoverCell.X > -1 && hoverCell.Y < ColorPicker2.RowCount && hoverCell.Y > -1)
                SelectedColor = paletteColors[hoverCell.X][hoverCell.Y];
            Parent.Focus();
        }
        base.OnKeyDown(a);
    }

    /// <summary>
    /// 選択したカラーの位置をクリアする
    /// </summary>
    public void RecentlyColorCollectionNull()
    {
        // Clears the highlight and the Automatic button's pressed look without changing
        // SelectedColor or the recent list.
        selectedCell = new Point(-1, -1);
        mbMouseRecentColorNull = false;
    }

    /// <summary>
    /// マウスクリック時のイベント
    /// </summary>
    /// <param name="a">マウスのパラメタ</param>
    protected override void OnMouseClick(MouseEventArgs a)
    {
        base.OnMouseClick(a);

        GrapeCity.Spreadsheet.Color e = GrapeCity.Spreadsheet.Color.Empty;
        // The ref flags record which area was clicked. A More Colors click sets mbButtonMouseDown,
        // and an Automatic click sets autoHit. Picking a colour releases the Automatic button.
        bool autoHit = false;
        Point p = HitTest(a.Location, ref mbButtonMouseDown, ref autoHit);
        if (p.X != -1 && p.Y != -1)
        {
            // Row 7 reads from recentColors; HitTest only returns that row for an index below
            // RecentCount.
            if (p.Y < ColorPicker2.RowCount)
            {
                e = paletteColors[p.X][p.Y];
            }
            else
            {
                e = recentColors[p.X];
            }

            mbMouseRecentColorNull = false;
            SelectedColor = e;

        }
        else if (mbButtonMouseDown)
        {
            System.Drawing.Color color = System.Drawing.Color.Empty;
            // A dialog result goes through the same SelectedColor path; a cancel leaves the colour
            // alone, and the pressed flag is cleared in both cases.
            if (ShowColorDialog(out color))
            {
                e = GrapeCity.Spreadsheet.Color.FromArgb(color.ToArgb());
                mbMouseRecentColorNull = false;
                SelectedColor = e;
            }
            mbButtonMouseDown = false;
        }
        else if (autoHit)
        {
            // Auto is assigned through the setter, so ColorChanged fires; the highlight is cleared
            // afterwards, whatever cell UpdateSelection chose.
            SelectedColor = GrapeCity.Spreadsheet.Color.Auto;
            selectedCell = new Point(-1, -1);
        }

        Invalidate();


    }
    #endregion

    /// <summary>
    /// 初期化制御の配置
    /// </summary>
    protected override void InitLayout()
    {
        // ApplyScale also calls this directly after changing metrics, so the rectangles are
        // rebuilt on first layout and on every rescale.
        base.InitLayout();
        LayoutAreas();
    }

    /// <summary>
    /// マウスが離れた時の処理
    /// </summary>
    /// <param name="a">EventArgs</param>
    protected override void OnMouseLeave(EventArgs a)
    {
        base.OnMouseLeave(a);
        // Clearing the hover state keeps a stale ring or button hover from remaining after the
        // pointer leaves.
        this.hoverCell = new Point(-1, -1);
        this.mbButtonMouseEnter = false;
        this.mbAutoMouseEnter = false;
        Invalidate();
    }


    /// <summary>
    /// ダイアログの所有者を決めるコントロール
    /// </summary>
    public Control OwnerControl
    {
        get { return mcParentExt; }
        set { mcParentExt = value; }
    }



    /// <summary>
    /// Show the dialog of other colors
    /// </summary>
    /// <param name="a">selected color</param>
    /// <returns>true if a color was chosen</returns>
    bool ShowColorDialog(out System.Drawing.Color a)
    {
        a = System.Drawing.Color.Empty;
        // Seeds the dialog with the current colour resolved against the workbook.
        colorDialog.Color = SelectedColor.ToDrawingColor(mWorkbook);
        //TopLevel
        Form form;
        if (mcParentExt != null)
            form = mcParentExt.FindForm();
        else
            form = FindForm();
        Control frm = form;
        // When the form is a DropDownHost, the dialog is owned by the form of that host's Owner
        // instead of by the drop-down window itself.
        if (frm is DropDownHost)
            frm = ((DropDownHost)frm).Owner.FindForm();
        // With no owner form, nothing is shown, ShowingMoreColors is not raised, and false is
        // returned with an Empty colour.
        if (frm != null)
        {
            // The host menu or form is closed and ShowingMoreColors raised before the modal dialog
            // opens.
            OnTheMoreColor(EventArgs.Empty);
            if (colorDialog.ShowDialog(frm) == DialogResult.OK)
            {
                a = colorDialog.Color;
                return true;
            }
        }
        return false;
    }




    #region OnPaint
    /// <summary>
    /// 背景の描画
    /// </summary>
    /// <param name="a">PaintEventArgs</param>
    protected override void OnPaintBackground(PaintEventArgs a)
    {
        // Fills only the clip rectangle with the control background; OnPaint draws everything else
        // on top.
        SolidBrush SB0 = new SolidBrush(OfficePalette.controlBackground);
        a.Graphics.FillRectangle(SB0, a.ClipRectangle);
        SB0.Dispose();
    }


    /// <summary>
    /// 描画
    /// </summary>
    /// <param name="a">PaintEventArgs</param>
    protected override void OnPaint(PaintEventArgs a)
    {
        Graphics g = a.Graphics;
        // Area 0 is the Automatic button when mbNullIsRecentColor is set, otherwise a plain
        // theme-colours header.
        if (mbNullIsRecentColor)
        {
            DrawAutoButton(g, areaBounds[0], autoText);
        }
        else
        {
            DrawHeader(g, areaBounds[0], themeColorText);
        }
        DrawHeader(g, areaBounds[1], standardColorText);



        int i;
        // Theme row 0 and standard row 6 get an outline around each swatch.
        for (i = 0; i < ColorPicker2.ColumnCount; i++)
        {
            Color sc0 = paletteColors[i][0].ToDrawingColor(mWorkbook);
            Color sc1 = paletteColors[i][6].ToDrawingColor(mWorkbook);
            SolidBrush sb0 = new SolidBrush(sc0);
            SolidBrush sb1 = new SolidBrush(sc1);
            g.FillRectangle(sb0, swatchBounds[i, 0]);
            g.FillRectangle(sb1, swatchBounds[i, 6]);
            sb0.Dispose();
            sb1.Dispose();

            DrawSwatchBorder(g, swatchBounds[i, 0]);
            DrawSwatchBorder(g, swatchBounds[i, 6]);
        }

        //標準色を描く
        for (i = 1; i < ColorPicker2.RowCount; i++)
        {
            // Shade rows 1-5 are filled without outlines of their own.
            for (int r = 0; r < ColorPicker2.ColumnCount; r++)
            {
                Color c0 = paletteColors[r][i].ToDrawingColor(mWorkbook);
                SolidBrush sb0 = new SolidBrush(c0);
                g.FillRectangle(sb0, swatchBounds[r, i]);
                sb0.Dispose();
            }
        }

        // One outline per column encloses all five shade rows: height 5 * swatchSize, 65 pixels at
        // scale 1.
        int l = this.swatchSize * 5;
        for (i = 0; i < ColorPicker2.ColumnCount; i++)
        {
            Rectangle rect;
            int x = ((i) * (this.swatchSize + this.swatchMargin)) + this.swatchMargin;
            rect = new Rectangle(x, this.shadeRowTop, this.swatchSize, l);
            DrawSwatchBorder(g, rect);
        }

        // The recent header and row are painted only when the list is enabled and non-empty,
        // matching the extra height added in UpdateSelection.
        if (mbNullIsOtherColor && RecentCount > 0)
        {
            DrawHeader(g, areaBounds[3], recentColorText);
            for (i = 0; i < RecentCount; i++)
            {
                Color c0 = recentColors[i].ToDrawingColor(mWorkbook);
                SolidBrush sb0 = new SolidBrush(c0);
                g.FillRectangle(sb0, swatchBounds[i, 7]);
                sb0.Dispose();

                DrawSwatchBorder(g, swatchBounds[i, 7]);
            }
        }



        // Highlights are drawn after all swatches so their rings are not overpainted; the More
        // Colors button is drawn last, beneath the child button that covers the same rectangle.
        DrawHighlights(g);

        DrawBorder(g);
        DrawMoreButton(g, areaBounds[2]);


    }

    #region core paint


    #region DrawSwatchBorder
    /// <summary>
    /// Pen width follows borderWidth so swatch outlines scale with DPI.
    /// </summary>
    private void DrawSwatchBorder(Graphics g, Rectangle rect)
    {
        SolidBrush sb = new SolidBrush(OfficePalette.gridBorder);
        Pen p = new Pen(sb);
        p.Width = borderWidth;
        g.DrawRectangle(p, rect);
        sb.Dispose();
        p.Dispose();
    }
    #endregion
    #region DrawHighlights
    private void DrawHighlights(Graphics g)
    {
        // The selected ring is drawn first and the hover ring second, so hovering the selected
        // cell shows the hover colours.
        if (selectedCell.X != -1 && selectedCell.Y != -1)
        {
            DrawHighlight(g, swatchBounds[selectedCell.X, selectedCell.Y], true);
        }

        if (hoverCell.X != -1 && hoverCell.Y != -1)
        {
            DrawHighlight(g, swatchBounds[hoverCell.X, hoverCell.Y], false);
        }
    }
    #region DrawHighlight
    /// <summary>
    /// f picks the selected colour set over the hover set. With borderWidth 1 the first ring is (X
    /// - 1, Y - 1, W + 2, H + 1), so a swatch at (5, 30, 13, 13) gives (4, 29, 15, 14); the second
    /// ring grows by borderWidth on every side, giving (3, 28, 17, 16).
    /// </summary>
    private void DrawHighlight(Graphics g, Rectangle rect, bool f)
    {
        //boder Line

        rect = new Rectangle(rect.X + borderWidth / 2 - borderWidth, rect.Y + borderWidth / 2 - borderWidth,
         rect.Width + 2 * (borderWidth - borderWidth / 2), rect.Height + 1 * borderWidth);

        SolidBrush sb = new SolidBrush(f ? OfficePalette.selectedOuterHighlight : OfficePalette.hoverOuterHighlight);
        Pen p = new Pen(sb, borderWidth);
        g.DrawRectangle(p, rect);
        sb.Dispose();
        p.Dispose();
        //next border Line
        rect = new Rectangle(rect.X - borderWidth, rect.Y - borderWidth,
            rect.Width + 2 * borderWidth, rect.Height + 2 * borderWidth);

        sb = new SolidBrush(f ? OfficePalette.selectedInnerHighlight : OfficePalette.hoverInnerHighlight);
        p = new Pen(sb, borderWidth);
        g.DrawRectangle(p, rect);
        sb.Dispose();
        p.Dispose();
    }
    #endregion
    #endregion
    #region DrawHeader
    private void DrawHeader(Graphics g, Rectangle rect, string s)
    {
        // The rectangle is filled with the section colour and the text drawn from its top-left
        // corner with default layout.
        SolidBrush sb = new SolidBrush(OfficePalette.sectionBackground);
        g.FillRectangle(sb, rect);
        g.DrawString(s, Font, Brushes.Black, rect);
        sb.Dispose();
    }

    #endregion

    #region DrawAutoButton
    private void DrawAutoButton(Graphics g, Rectangle rect, string s)
    {
        // Passes the hover flag as m and the undefined-colour flag as n.
        DrawAutoButtonCore(g, rect, s, this.mbAutoMouseEnter, this.mbMouseRecentColorNull);
    }
    /// <summary>
    /// 自動ボタンを描画する
    /// </summary>
    /// <param name="g">グラフィックス</param>
    /// <param name="rect">描画範囲</param>
    /// <param name="s">表示文字列</param>
    /// <param name="m">マウスが上にあるかどうか</param>
    /// <param name="n">押されているかどうか</param>
    internal void DrawAutoButtonCore(Graphics g, Rectangle rect, string s, bool m, bool n)
    {
        Brush bbrush = null;
        Pen p = null;
        // Four looks: hovered and pressed, hovered only, pressed only, or just a grid-coloured
        // outline with no fill.
        if (m && n)
        {
            bbrush = new SolidBrush(OfficePalette.hotSelectedNoColorFill);
            p = new Pen(OfficePalette.hotSelectedNoColorBorder);
        }
        else if (m)
        {
            bbrush = new SolidBrush(OfficePalette.hotNoColorFill);
            p = new Pen(OfficePalette.hotNoColorBorder);
        }
        else if (n)
        {
            bbrush = new SolidBrush(OfficePalette.selectedNoColorFill);
            p = new Pen(OfficePalette.selectedNoColorBorder);
        }
        else
            p = new Pen(OfficePalette.gridBorder);

        if (bbrush != null)
        {
            g.FillRectangle(bbrush, rect);
            bbrush.Dispose();
        }
        if (p != null)
        {
            p.Width = borderWidth;
            // The outline rectangle is one border narrower and shorter because DrawRectangle's
            // right and bottom edges fall at X + Width and Y + Height.
            Rectangle rect2
                = new Rectangle(rect.X, rect.Y,
                rect.Width - borderWidth, rect.Height - borderWidth);
            g.DrawRectangle(p, rect2);
            p.Dispose();
        }

        StringFormat format = new StringFormat();
        // The caption is centred both horizontally and vertically.
        format.Alignment = StringAlignment.Center;
        format.LineAlignment = StringAlignment.Center;
        g.DrawString(s, Font, Brushes.Black, rect, format);
        format.Dispose();

    }


    #endregion

    #region DrawMoreButton
    private void DrawMoreButton(Graphics g, Rectangle rect)
    {
        // Same drawing as OnMoreButtonPaint, but on this control's surface at area 2, without the
        // one-pixel shrink and without a StringFormat for the text.
        Icon IC0 = DPIUtils.GetIcon(
                typeof(FarPoint.Win.Spread.Office2010ColorPicker).Assembly,
                "FarPoint.Win.Spread.SpreadResources.ColorPallette.ico",
                rect.Width);
        Brush B0 = new System.Drawing.Drawing2D.LinearGradientBrush(rect, OfficePalette.hoverGradientStart, Color.White, 0f, false);
        Pen P0 = new Pen(OfficePalette.hoverBorder, borderWidth);
        Pen P1 = new Pen(OfficePalette.gridBorder, borderWidth);
        if (mbButtonMouseEnter)
        {
            g.FillRectangle(B0, rect);
            g.DrawRectangle(P0, rect);
        }
        else if (mbButtonMouseDown)
        {
            g.FillRectangle(B0, rect);
            g.DrawRectangle(P0, rect);
        }


        Rectangle linerect = new Rectangle(rect.X + innerPadding, rect.Y + innerPadding, this.buttonHeight - 2 * innerPadding, this.buttonHeight - 2 * innerPadding);
        Rectangle rect2 = new Rectangle(linerect.X + linerect.Width + 4 * innerPadding, linerect.Y + innerPadding + borderWidth, rect.Width, this.buttonHeight - 2 * innerPadding);


        g.DrawIcon(IC0, linerect);
        g.DrawLine(P1, new Point(rect.X + this.buttonHeight + 2 * innerPadding, rect.Y + innerPadding),
                                    new Point(rect.X + this.buttonHeight + 2 * innerPadding, (rect.Y + this.buttonHeight) - innerPadding));
        g.DrawString(moreColorText, Font, Brushes.Black, rect2);
        IC0.Dispose();
        B0.Dispose();
        P0.Dispose();
        P1.Dispose();
    }
    #endregion

    #region DrawBorder
    /// <summary>
    /// 境界線の描画
    /// </summary>
    /// <param name="g">グラフィックス</param>
    private void DrawBorder(Graphics g)
    {
        Rectangle rect = ClientRectangle;
        Pen color = new Pen(OfficePalette.gridBorder);
        // Outline of the whole client area, pulled in by borderWidth on the right and bottom so
        // those edges are visible.
        g.DrawRectangle(color, 0, 0, rect.Width - borderWidth, rect.Height - borderWidth);
        color.Dispose();
    }
    #endregion

    #endregion
    #endregion
    /// <summary>
    /// 幅と高さを固定して境界を設定する
    /// </summary>
    /// <param name="a">X</param>
    /// <param name="b">Y</param>
    /// <param name="c">幅</param>
    /// <param name="d">高さ</param>
    /// <param name="e">指定</param>
    protected override void SetBoundsCore(int a, int b, int c, int d, BoundsSpecified e)
    {
        // The requested width and height are ignored: the control always takes controlWidth and
        // ColorHeight, plus 50 pixels when the scale is exactly 1.25 and recent colours exist.
        if (mbNullIsOtherColor && RecentCount > 0 && this.scaleFactor == 1.25f) //125%で最近使用した色がある場合
        {
            base.SetBoundsCore(a, b, this.controlWidth, this.ColorHeight + 50, e);
        }
        else
            base.SetBoundsCore(a, b, this.controlWidth, this.ColorHeight, e);
    }

    #region ColorWidthExtensionField

    /// <summary>
    /// Number of recent colours, which is also the count of filled slots in row 7.
    /// </summary>
    private int RecentCount { get { return recentColors.Count; } }

    /// <summary>
    /// DPIに合わせてサイズを再計算する
    /// </summary>
    internal void ApplyScale()

    {

        // All sizes are rebuilt from the scale-1 base values.
        this.scaleFactor = DPIUtils.ScaleFactor;
        // The (int) cast truncates, so fractional results round down: at scale 1.5, 13 becomes 19,
        // 5 becomes 7 and 185 becomes 277.
        this.swatchSize = (int)(this.scaleFactor * 13F);
        this.buttonHeight = (int)(this.scaleFactor * 22F);
        this.swatchMargin = (int)(this.scaleFactor * 5f);
        this.controlWidth = (int)(this.scaleFactor * 185f);
        this.controlHeight = (int)(this.scaleFactor * 180F);
        this.innerPadding = (int)(this.scaleFactor * 2.0F);
        this.borderWidth = (int)(this.scaleFactor * 1.0F);
        // Recomputed from RecentCount so a rescale keeps the extra band once recent colours exist.
        this.extraHeight = RecentCount > 0 ? this.buttonHeight + this.swatchSize + 4 * innerPadding : 0;
        // Row tops are chained, each below the previous one; at scale 1 this gives 30, 47, 138 and
        // 181, matching the field defaults.
        this.themeRowTop = 2 * this.swatchSize + 2 * this.innerPadding;
        this.shadeRowTop = this.themeRowTop + this.swatchSize + 2 * this.innerPadding;
        this.standardRowTop = this.shadeRowTop + 5 * swatchSize + this.buttonHeight + 2 * this.innerPadding;
        this.recentRowTop = this.standardRowTop + this.swatchSize + this.buttonHeight + 4 * innerPadding;
        this.swatchExtent = new Size(this.swatchSize, this.swatchSize);
        // The new size goes through SetBoundsCore, which applies the same width and height rule;
        // InitLayout then rebuilds the rectangles from the new metrics.
        base.Size = new Size(this.controlWidth, ColorHeight);
        this.InitLayout();
    }


    #endregion


}
