/*
 * A drop-down button that lets the user pick a spreadsheet color from a menu it builds on request.
 * Attach stores the workbook and loads the localized captions. GenerateStandardItems then uses
 * them to fill the drop-down, picked by a StandardColorSet value, with named menu items
 * ("Automatic", "NoFill", "MoreColors", "FillEffects", "PatternedLines") and hosted
 * ColorSetSelector grids, so Attach has to run first or the captions stay null. Item clicks and
 * grid selections both end in ColorSelected being raised with the color in
 * QueryValueEventArgs.Result. The Color property reads and writes the current choice by scanning
 * the drop-down items, with a private field as fallback, and a recent-colors row can be kept in
 * step with the spread control's palette arrays.
 */
namespace FarPoint.Win.Spread.Controls
{
    using CalcEngine;
    using FarPoint.Win;
    using FarPoint.Win.DPISupporting;
    using FarPoint.Win.Spread;
    using FarPoint.Win.Spread.Dialogs;
    using GrapeCity.Spreadsheet;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Windows.Forms.Layout;
    using Color = GrapeCity.Spreadsheet.Color;
    using ThemeColors = GrapeCity.Core.ThemeColors;
    using Font = System.Drawing.Font;
    using FontStyle = System.Drawing.FontStyle;

    /// <summary>
    /// The drop-down comes from CreateDropDown and holds nothing until GenerateStandardItems
    /// appends items to it.
    /// </summary>
    [ToolboxItem(false), EditorBrowsable(EditorBrowsableState.Never)]
    public class ColorPicker : DropDownButton
    {
        /// <summary>
        /// Null until CaptionFont is first read or set; the getter then caches a bold copy of Font.
        /// </summary>
        private Font _captionFont;
        /// <summary>
        /// Set only by Attach, whose cast throws if the given IWorkbook is not a Workbook.
        /// PaintColorValue and the More Colors dialog both read it, so neither works before Attach.
        /// </summary>
        internal Workbook _workbook;
        /// <summary>
        /// This and the caption fields below stay null until InitializeText runs from Attach.
        /// </summary>
        private string _automaticText;
        private string _noFillText;
        private string _noLineText;
        private string _themeColorsText;
        private string _standardColorsText;
        private string _moreColorsText;
        private string _fillEffectsText;
        private string _patternedLinesText;
        /// <summary>
        /// The ColorSelector row that AddRecentColors appends inside the first hosted
        /// ColorSetSelector; null while no recent row exists.
        /// </summary>
        private ColorSelector _recentColors;
        /// <summary>
        /// Holds a value set through Color that no drop-down item could show. The Color getter
        /// returns it only when nothing in the drop-down reports a selection.
        /// </summary>
        private Color _selectedColor;

        public ColorPicker()
        {
            // Starts empty so Color reads as empty until a value is set or picked.
            this._selectedColor = Color.Empty;
        }

        /// <summary>
        /// Each caption is looked up through Localizer for the form that holds this control, with
        /// the string from the FormatCells resources passed as the default.
        /// </summary>
        private void InitializeText()
        {
            FarPoint.MultilingualResourcesManager manager = new FarPoint.MultilingualResourcesManager(typeof(FarPoint.Win.Spread.FormatCells));
            Control container = base.FindForm();
            this._automaticText = Localizer.Instance.GetLocalizedText(container, "ColorPicker.Automatic", manager.GetString("ColorPickerControl.Automatic"));
            this._noFillText = Localizer.Instance.GetLocalizedText(container, "ColorPicker.NoFill", manager.GetString("ColorPickerControl.NoFill"));
            this._noLineText = Localizer.Instance.GetLocalizedText(container, "ColorPicker.NoLine", manager.GetString("ColorPickerControl.NoLine"));
            this._themeColorsText = Localizer.Instance.GetLocalizedText(container, "ColorPicker.ThemeColor", manager.GetString("ColorPickerControl.ThemeColor"));
            _standardColorsText = Localizer.Instance.GetLocalizedText(container, "ColorPicker.StandardColor", manager.GetString("ColorPickerControl.StandardColor"));
            _moreColorsText = Localizer.Instance.GetLocalizedText(container, "ColorPicker.MoreColor", manager.GetString("ColorPickerControl.MoreColor"));
            _fillEffectsText = Localizer.Instance.GetLocalizedText(container, "ColorPicker.FillEffects", manager.GetString("ColorPickerControl.FillEffects"));
            this._patternedLinesText = Localizer.Instance.GetLocalizedText(container, "ColorPicker.PatternedLines", manager.GetString("ColorPickerControl.PatternedLines"));
        }

        /// <summary>
        /// Hosted grids take this font, so their set captions are drawn bold. Because the bold copy
        /// is cached on first read, a later change to Font does not reach it unless CaptionFont is
        /// set again.
        /// </summary>
        public Font CaptionFont
        {
            get
            {
                if (this._captionFont == null)
                {
                    this._captionFont = new Font(Font, FontStyle.Bold);
                }
                return this._captionFont;
            }
            set
            {
                this._captionFont = value;
            }
        }

        /// <summary>
        /// Raised with this control as sender for both named-item clicks and grid selections; the
        /// chosen color is in Result.
        /// </summary>
        public event QueryValueHandler ColorSelected;

        public Color Color
        {
            // A selection inside the drop-down wins over the stored fallback, so a color picked in
            // a grid replaces one set earlier through this property.
            get
            {
                Color selectedColorInDropDown = this.GetSelectedColorInDropDown();
                if (!selectedColorInDropDown.IsEmpty())
                {
                    return selectedColorInDropDown;
                }
                return this._selectedColor;
            }
            set
            {
                // The first pass clears the old selection, either the first checked menu item or
                // the first ColorSelector holding a non-empty color, and stops at the first one it
                // clears.
                this._selectedColor = Color.Empty;
                ToolStrip dropDown = this.DropDown;
                foreach (ToolStripItem item in dropDown.Items)
                {
                    ToolStripMenuItem item2 = item as ToolStripMenuItem;
                    if (item2 == null)
                    {
                        ToolStripControlHost host = item as ToolStripControlHost;
                        if (host == null)
                        {
                            continue;
                        }
                        if (!(host.Control is ColorSelector selector))
                        {
                            continue;
                        }
                        Color selectedColor = selector.SelectedColor;
                        if (selectedColor.IsEmpty())
                        {
                            continue;
                        }
                        selector.SelectedColor = Color.Empty;
                        break;
                    }
                    if (!item2.Checked)
                    {
                        continue;
                    }
                    item2.Checked = false;
                    break;
                }
                // Records whether some drop-down item now shows value; when none does, the value
                // is kept in _selectedColor instead.
                bool matched = false;
                if (!value.IsEmpty())
                {
                    // Special values are matched by item name rather than by grid. Automatic
                    // matches any auto color, and NoFill matches the same FromIndexedColor(-4142,
                    // 0.0) value that GetSelectedColorInDropDown returns for that item.
                    if (value.IsNoDefinedColor())
                    {
                        foreach (ToolStripItem item4 in dropDown.Items)
                        {
                            if (!(item4 is ToolStripMenuItem current))
                            {
                                continue;
                            }
                            string name = current.Name;
                            if (name == "Automatic")
                            {
                                if (value.IsAutoColor())
                                {
                                    current.Checked = true;
                                    matched = true;
                                    break;
                                }
                            }
                            else if (name == "NoFill")
                            {
                                if (value.Equals(Color.FromIndexedColor(-4142, 0.0)))
                                {
                                    current.Checked = true;
                                    matched = true;
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Each hosted ColorSetSelector is offered the value in turn. Reading
                        // SelectedColor back as empty means that grid does not hold it, so the
                        // next grid is tried; the first grid that keeps it ends the search.
                        foreach (ToolStripItem item3 in dropDown.Items)
                        {
                            if (!(item3 is ToolStripControlHost host2) || !(host2.Control is ColorSetSelector control))
                            {
                                continue;
                            }
                            control.SelectedColor = value;
                            if (!control.SelectedColor.IsEmpty())
                            {
                                matched = true;
                                break;
                            }
                        }
                    }
                }
                // Unmatched values, Color.Empty among them, go to the fallback field, so the
                // getter and the painted swatch still reflect them. Setting Color.Empty therefore
                // clears everything.
                if (!matched)
                {
                    this._selectedColor = value;
                }
                // Repaints the button face, which draws the current Color through OnPaintValue.
                base.Invalidate();
            }
        }

        /// <summary>
        /// Returns the first selection found in item order: a hosted ColorSelector with a non-empty
        /// color, or a checked item named Automatic or NoFill. Checked items with other names are
        /// skipped, and Color.Empty means nothing is selected.
        /// </summary>
        internal Color GetSelectedColorInDropDown()
        {
            ToolStrip dropDown = this.DropDown;
            foreach (ToolStripItem item in dropDown.Items)
            {
                ToolStripMenuItem item2 = item as ToolStripMenuItem;
                if (item2 == null)
                {
                    ToolStripControlHost host = item as ToolStripControlHost;
                    if (host == null)
                    {
                        continue;
                    }
                    ColorSelector control = host.Control as ColorSelector;
                    if (control == null)
                    {
                        continue;
                    }
                    Color selectedColor = control.SelectedColor;
                    if (selectedColor.IsEmpty())
                    {
                        continue;
                    }
                    return selectedColor;
                }
                if (!item2.Checked)
                {
                    continue;
                }
                string name = item2.Name;
                if (name == "Automatic")
                {
                    return GrapeCity.Spreadsheet.Color.Auto;
                }
                if (name == "NoFill")
                {
                    return Color.FromIndexedColor(-4142, 0.0);
                }
            }
            return Color.Empty;
        }

        /// <summary>
        /// Must be called before GenerateStandardItems, since it supplies both the workbook and the
        /// captions that method uses.
        /// </summary>
        public void Attach(IWorkbook workbook)
        {
            this._workbook = (Workbook)workbook;
            this.InitializeText();
        }

        /// <summary>
        /// Appends the items for one color set to whatever the drop-down already holds, and adds
        /// the ItemClicked handler again on every call. Fill, FillEffects, ThemeColors, Font and
        /// PatternColor build a theme grid followed by a recent row and an icon More Colors item.
        /// The Comment sets build a fixed palette grid and switch to the alternate renderer.
        /// </summary>
        public void GenerateStandardItems(StandardColorSet colorSet)
        {
            IWorkbook attachedWorkbook = this._workbook;
            global::SpreadWorkbookImpl workbookImpl = attachedWorkbook as global::SpreadWorkbookImpl;
            // Null unless the workbook is a SpreadWorkbookImpl; when present, its ColorPalette
            // seeds the recent-colors row further down.
            RalraNo spread1 = workbookImpl != null ? workbookImpl.spreadControl : null;
            ToolStripDropDown dropDown = this.DropDown;
            // Layout is suspended while items are added and resumed once at the end, so the menu
            // is laid out a single time.
            dropDown.SuspendLayout();
            // These flags choose the shared tail step: recent colors and More Colors for the
            // standard sets, the alternate renderer for the comment sets.
            bool standardItems = false;
            bool commentItems = false;
            switch (colorSet)
            {
                // Theme grid, a separator, then a No Fill item whose check box is drawn by
                // PaintNoFillIndicator.
                case StandardColorSet.Fill:
                    {
                        ColorSetSelector selector2 = CreateColorSetSelector(dropDown.Items, attachedWorkbook, this.CaptionFont, this._themeColorsText, _standardColorsText);
                        selector2.ColorSelected += new QueryValueHandler(this.OnColorSelected);
                        dropDown.Items.Add("-");
                        ToolStripItem item3 = dropDown.Items.Add(this._noFillText);
                        item3.Name = "NoFill";
                        global::SpreadMenuRenderer.ApplyItemPadding(item3);
                        item3.Paint += PaintNoFillIndicator;
                        standardItems = true;
                        break;
                    }
                // Both share one grid; ThemeColors passes themeColorOnly so the grid uses the
                // 12-entry theme table, and FillEffects gets the full grid with standard colors.
                case StandardColorSet.FillEffects:
                case StandardColorSet.ThemeColors:
                    {
                        ColorSetSelector selector3 = CreateColorSetSelector(dropDown.Items, attachedWorkbook, this.CaptionFont, this._themeColorsText, _standardColorsText, colorSet == StandardColorSet.ThemeColors);
                        selector3.ColorSelected += new QueryValueHandler(this.OnColorSelected);
                        standardItems = true;
                        break;
                    }
                // An Automatic item comes first, with its text left-aligned past the indicator
                // area, then a separator and the theme grid.
                case StandardColorSet.Font:
                case StandardColorSet.PatternColor:
                    {
                        this.CreateAutomaticColorItem(dropDown, false);
                        dropDown.Items.Add("-");
                        ColorSetSelector selector4 = CreateColorSetSelector(dropDown.Items, attachedWorkbook, this.CaptionFont, this._themeColorsText, _standardColorsText);
                        selector4.ColorSelected += new QueryValueHandler(this.OnColorSelected);
                        standardItems = true;
                        break;
                    }
                // Comment sets use the fixed 8-per-row palette from the private
                // CreateCellColorSetSelector instead of the theme grid.
                case StandardColorSet.CommentFont:
                    {
                        this.CreateAutomaticColorItem(dropDown, true);
                        this.CreateCellColorSetSelector(dropDown, attachedWorkbook);
                        commentItems = true;
                        break;
                    }
                // The No Fill item is added first; CreateAutomaticColorItem then appends an
                // Automatic item with centered text.
                case StandardColorSet.CommentFill:
                    {
                        ToolStripItem item4 = dropDown.Items.Add(this._noFillText);
                        item4.Name = "NoFill";
                        this.CreateAutomaticColorItem(dropDown, true);
                        // Picks the last item, which is the Automatic item just appended, and
                        // swaps its painter from the bordered indicator to the border-less one.
                        item4 = dropDown.Items[dropDown.Items.Count - 1];
                        item4.Paint -= new PaintEventHandler(this.PaintAutomaticIndicator);
                        item4.Paint += PaintNoFillIndicator;
                        this.CreateCellColorSetSelector(dropDown, attachedWorkbook);
                        // More Colors here has no icon and centered text, followed by a Fill
                        // Effects item whose click calls OnEffects.
                        CreateMoreFillColorItems(dropDown.Items, false, this._moreColorsText, true);
                        item4 = dropDown.Items.Add(this._fillEffectsText);
                        item4.Name = "FillEffects";
                        commentItems = true;
                        break;
                    }
                case StandardColorSet.CommentFillEffects:
                    {
                        this.CreateCellColorSetSelector(dropDown, attachedWorkbook);
                        CreateMoreFillColorItems(dropDown.Items, false, this._moreColorsText, true);
                        commentItems = true;
                        break;
                    }
                // The no-line item is named "NoFill", so its clicks, check state and caption go
                // through the same NoFill branches as a No Fill item.
                case StandardColorSet.CommentLine:
                    {
                        ToolStripItem item5 = dropDown.Items.Add(this._noLineText);
                        item5.Name = "NoFill";
                        this.CreateAutomaticColorItem(dropDown, true);
                        this.CreateCellColorSetSelector(dropDown, attachedWorkbook);
                        CreateMoreFillColorItems(dropDown.Items, false, this._moreColorsText, true);
                        item5 = dropDown.Items.Add(this._patternedLinesText);
                        item5.Name = "PatternedLines";
                        commentItems = true;
                        break;
                    }
            }
            if (standardItems)
            {
                // Setting RecentColors adds the row to the first hosted ColorSetSelector, which
                // here is the grid just built. A null palette, when there is no spread control,
                // adds nothing.
                this.RecentColors = spread1?.ColorPalette;
                CreateMoreFillColorItems(dropDown.Items, true, this._moreColorsText, false);
            }
            else if (commentItems)
            {
                dropDown.Renderer = global::SpreadMenuRenderer.AlternateInstance;
            }
            // Passing true makes the drop-down lay out its items right away now that all of them
            // are in place.
            dropDown.ResumeLayout(true);
            dropDown.ItemClicked += new ToolStripItemClickedEventHandler(this.DropDown_ItemClicked);
        }

        /// <summary>
        /// Named items are dispatched by Name; hosted grids report through their own ColorSelected
        /// subscription instead. A NoFill click raises Color.Empty.
        /// </summary>
        private void DropDown_ItemClicked(object? sender, ToolStripItemClickedEventArgs e)
        {
            string text1 = e.ClickedItem.Name;
            if (text1 == "NoFill")
            {
                this.OnColorSelected(Color.Empty);
            }
            else if (text1 == "Automatic")
            {
                this.OnColorSelected(GrapeCity.Spreadsheet.Color.Auto);
            }
            else if (text1 == "MoreColors")
            {
                // The drop-down is closed before the modal dialog opens. The dialog starts from
                // the current Color, and only an OK result raises a new color.
                this.DropDown.Close();
                MoreColors froms = BuiltInDialogs.MoreColors(this.Color, this._workbook);
                if (froms.ShowDialog(base.FindForm()) == DialogResult.OK)
                {
                    this.OnColorSelected(froms.Color);
                }
            }
            else if (text1 == "FillEffects")
            {
                this.DropDown.Close();
                // Fill Effects and Patterned Lines both end here; the base OnEffects does nothing,
                // so a subclass has to override it to react.
                this.OnEffects();
            }
            else if (text1 == "PatternedLines")
            {
                this.DropDown.Close();
                this.OnEffects();
            }
        }

        protected virtual void OnEffects()
        {
        }

        /// <summary>
        /// Only named-item clicks pass through this virtual method. Hosted grids are wired to the
        /// two-argument overload and reach ColorSelected without it.
        /// </summary>
        protected virtual void OnColorSelected(object value)
        {
            QueryValueEventArgs e = new QueryValueEventArgs(null);
            e.Result = value;
            this.OnColorSelected(this, e);
        }

        /// <summary>
        /// PaintColorValue draws the focus frame only around a non-empty color, so a focus change
        /// needs a repaint only in that case.
        /// </summary>
        private void InvalidateIfColorSet()
        {
            if (!this.Color.IsEmpty())
            {
                base.Invalidate();
            }
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            this.InvalidateIfColorSet();
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            this.InvalidateIfColorSet();
        }

        /// <summary>
        /// Appends a separator and a More Colors item named "MoreColors", the name
        /// DropDown_ItemClicked looks for.
        /// </summary>
        internal static void CreateMoreFillColorItems(ToolStripItemCollection items, bool showImage, string moreColorsText, bool right = false)
        {
            items.Add("-");
            ToolStripItem item3 = items.Add(moreColorsText);
            item3.Name = "MoreColors";
            if (showImage)
            {
                // The 16-pixel icon size is scaled by the DPI factor and rounded away from zero:
                // at 1.25 it is 20, and at 1.03125 the 16.5 result becomes 17.
                int num = (int)Math.Round((double)(0x10 * DPIUtils.ScaleFactor), MidpointRounding.AwayFromZero);
                item3.Image = global::EditorState.LoadBitmapFromAssembly(typeof(RalraNo), "FarPoint.Win.Spread.SpreadResources.ColorPallette.ico", num);
            }
            // The right flag only centers the text; it does not move the icon.
            item3.TextAlign = right ? ContentAlignment.MiddleCenter : ContentAlignment.MiddleLeft;
        }

        /// <summary>
        /// Forty fixed ARGB values, a multiple of the 8 items per row that the private
        /// CreateCellColorSetSelector sets.
        /// </summary>
        private GrapeCity.Spreadsheet.Color[] CreateFillStandardColorSet0()
        {
            return new GrapeCity.Spreadsheet.Color[] { Color.FromArgb(-16777216), Color.FromArgb(-6737152), Color.FromArgb(-13421824), Color.FromArgb(-16764160), Color.FromArgb(-16764058), Color.FromArgb(-16777088), Color.FromArgb(-13421671), Color.FromArgb(-13421773), Color.FromArgb(-8388608), Color.FromArgb(-39424), Color.FromArgb(-8355840), Color.FromArgb(-16744448), Color.FromArgb(-16744320), Color.FromArgb(-16776961), Color.FromArgb(-10066279), Color.FromArgb(-8355712), Color.FromArgb(-65536), Color.FromArgb(-26368), Color.FromArgb(-6697984), Color.FromArgb(-13395610), Color.FromArgb(-13382452), Color.FromArgb(-13408513), Color.FromArgb(-8388480), Color.FromArgb(-6908266), Color.FromArgb(-65281), Color.FromArgb(-13312), Color.FromArgb(-256), Color.FromArgb(-16711936), Color.FromArgb(-16711681), Color.FromArgb(-16724737), Color.FromArgb(-6737050), Color.FromArgb(-4144960), Color.FromArgb(-26164), Color.FromArgb(-13159), Color.FromArgb(-103), Color.FromArgb(-3342388), Color.FromArgb(-3342337), Color.FromArgb(-6697729), Color.FromArgb(-3368449), Color.FromArgb(-1) };
        }

        /// <summary>
        /// Sixteen more fixed values, added after the first set as a second set with its last
        /// AddColorSet argument true.
        /// </summary>
        private GrapeCity.Spreadsheet.Color[] CreateFillStandardColorSet1()
        {
            return new GrapeCity.Spreadsheet.Color[] { Color.FromArgb(-6710785), Color.FromArgb(-6737050), Color.FromArgb(-52), Color.FromArgb(-3342337), Color.FromArgb(-10092442), Color.FromArgb(-32640), Color.FromArgb(-16750900), Color.FromArgb(-3355393), Color.FromArgb(-16777088), Color.FromArgb(-65281), Color.FromArgb(-256), Color.FromArgb(-16711681), Color.FromArgb(-8388480), Color.FromArgb(-8388608), Color.FromArgb(-16744320), Color.FromArgb(-16776961) };
        }

        /// <summary>
        /// With right set the text is simply centered. Otherwise the item is padded on the left by
        /// the X of the second rectangle from SplitImageArea, so the text starts past the area
        /// where PaintAutomaticIndicator draws.
        /// </summary>
        private void CreateAutomaticColorItem(ToolStripDropDown dropDown, bool right = false)
        {
            ToolStripItem item2 = dropDown.Items.Add(this._automaticText);
            item2.Name = "Automatic";
            if (right)
            {
                item2.TextAlign = ContentAlignment.MiddleCenter;
            }
            else
            {
                Rectangle rectangle;
                Rectangle rectangle2 = global::SpreadMenuRenderer.GetItemBounds(item2);
                Rectangle rectangle3 = global::SpreadMenuRenderer.SplitImageArea(rectangle2, false, out rectangle);
                item2.Padding = new Padding(rectangle.X, 0, 0, 0);
                item2.TextAlign = ContentAlignment.MiddleLeft;
            }
            item2.Paint += new PaintEventHandler(PaintAutomaticIndicator);
        }

        /// <summary>
        /// Fills the given selector from the 10-entry theme table. It shares its name with the
        /// private instance method below, which builds a fixed palette grid instead.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void CreateCellColorSetSelector(ColorSetSelector colorSelector, string themeColorsText, string standardColorsText)
        {
            ThemeColors[] themeColorTable = GetThemeColorTable();
            DoCreateColorSetSelector(themeColorTable, colorSelector, themeColorsText, standardColorsText);
        }

        /// <summary>
        /// Returns the ThemeColors values 0 to 9 in enum order.
        /// </summary>
        private static GrapeCity.Core.ThemeColors[] GetThemeColorTable()
        {
            int num = 10;
            ThemeColors[] colorsArray = new ThemeColors[num];
            for (int i = 0; i < 10; i++)
            {
                colorsArray[i] = (ThemeColors)i;
            }
            return colorsArray;
        }

        /// <summary>
        /// Puts Text1, Background1, Text2 and Background2 in the first four slots and enum values 4
        /// to 11 after them, giving 12 entries to match the 12 items per row that
        /// CreateColorSetSelector sets for theme-only grids.
        /// </summary>
        private static ThemeColors[] GetThemeColorTable2()
        {
            int num = 12;
            ThemeColors[] colorsArray = new ThemeColors[12];
            colorsArray[0] = ThemeColors.Text1;
            colorsArray[1] = ThemeColors.Background1;
            colorsArray[2] = ThemeColors.Text2;
            colorsArray[3] = ThemeColors.Background2;
            for (int i = 4; i < num; i++)
            {
                colorsArray[i] = (ThemeColors)i;
            }
            return colorsArray;
        }

        /// <summary>
        /// Adds three sets in order: the captioned base theme row, then uncaptioned tint and shade
        /// rows from GetThemeColorsTbl, then ten fixed standard colors under their own caption. The
        /// base row's bottom padding of 15 separates it from the rows below.
        /// </summary>
        private static void DoCreateColorSetSelector(ThemeColors[] themeColorTable, ColorSetSelector colorSelector, string themeColorsText, string standardColorsText)
        {
            GrapeCity.Spreadsheet.Color[] cs = new GrapeCity.Spreadsheet.Color[themeColorTable.Length];
            for (int i = 0; i < themeColorTable.Length; i++)
            {
                cs[i] = Color.FromThemeColor(themeColorTable[i], 0.0);
            }
            colorSelector.AddColorSet(themeColorsText, cs, new Padding(0, 0, 0, 15), false);
            colorSelector.AddColorSet(null, GetThemeColorsTbl(themeColorTable), new Padding(0, 0, 0, 5), false);
            cs = new GrapeCity.Spreadsheet.Color[] { Color.FromArgb(-4194304), Color.FromArgb(-65536), Color.FromArgb(-16384), Color.FromArgb(-256), Color.FromArgb(-7155632), Color.FromArgb(-16732080), Color.FromArgb(-16731920), Color.FromArgb(-16748352), Color.FromArgb(-16768928), Color.FromArgb(-9424736) };
            colorSelector.AddColorSet(standardColorsText, cs, new Padding(0, 1, 0, 5), true);
        }

        /// <summary>
        /// The grid is hosted with 1-pixel side margins and returned, so the caller subscribes
        /// ColorSelected itself.
        /// </summary>
        internal static ColorSetSelector CreateColorSetSelector(ToolStripItemCollection items, IWorkbook workbook, Font captionFont, string themeColorsText, string standardColorsText, bool themeColorOnly = false)
        {
            ColorSetSelector colorSelector = new ColorSetSelector(false)
            {
                Font = captionFont
            };
            colorSelector.Attach(workbook);
            if (!themeColorOnly)
            {
                CreateCellColorSetSelector(colorSelector, themeColorsText, standardColorsText);
            }
            else
            {
                colorSelector.ItemsPerRow = 12;
                DoCreateColorSetSelector(GetThemeColorTable2(), colorSelector, themeColorsText, standardColorsText);
            }
            ToolStripControlHost host = new ToolStripControlHost(colorSelector)
            {
                Margin = new Padding(1, 0, 1, 0)
            };
            items.Add(host);
            return colorSelector;
        }

        /// <summary>
        /// Builds the fixed palette grid for the comment sets: 8 per row, its own highlight colors,
        /// and both fixed sets. Unlike the static builder, it subscribes OnColorSelected here.
        /// </summary>
        private void CreateCellColorSetSelector(ToolStripDropDown dropDown, IWorkbook workbook)
        {
            ColorSetSelector selector2 = new ColorSetSelector(false);
            selector2.UseOuterIndicator();
            selector2.ItemsPerRow = 8;
            selector2.Font = this.CaptionFont;
            selector2.HighlightSelectedBorderColor = System.Drawing.Color.FromArgb(-12348313);
            selector2.HighlightSelectedColor = System.Drawing.Color.FromArgb(-7946336);
            selector2.HighlightBorderColor = System.Drawing.Color.FromArgb(-7946336);
            selector2.HighlightColor = System.Drawing.Color.FromArgb(-2887456);
            selector2.Attach(workbook);
            selector2.AddColorSet(null, this.CreateFillStandardColorSet0(), new Padding(0, 2, 0, 5), false);
            selector2.AddColorSet(null, this.CreateFillStandardColorSet1(), new Padding(0, 5, 0, 5), true);
            selector2.ColorSelected += new QueryValueHandler(this.OnColorSelected);
            ToolStripControlHost host = new ToolStripControlHost(selector2)
            {
                Margin = new Padding(1, 0, 1, 0)
            };
            dropDown.Items.Add(host);
        }

        /// <summary>
        /// Returns length * 5 colors in row-major order, one column per theme color and one row per
        /// variation, so with 10 entries column 3 row 2 is at index 23. Background1 uses -0.05,
        /// -0.15, -0.25, -0.35, -0.5; Background2 uses -0.1, -0.25, -0.5, -0.75, -0.9; Text1 uses
        /// 0.5, 0.35, 0.25, 0.15, 0.05; all other colors, including Text2, use 0.8, 0.6, 0.4,
        /// -0.25, -0.5.
        /// </summary>
        private static Color[] GetThemeColorsTbl(ThemeColors[] themeColorTable)
        {
            int length = themeColorTable.Length;
            Color[] cs = new Color[length * 5];
            for (int i = 0; i < length; i++)
            {
                ThemeColors colors = themeColorTable[i];
                switch (colors)
                {
                    case ThemeColors.Background1:
                        for (int num = 0; num < 5; num++)
                        {
                            cs[i + (length * num)] = Color.FromThemeColor(colors, (num == 4) ? -0.5 : ((num * -0.1) - 0.05));
                        }
                        break;

                    case ThemeColors.Background2:
                        for (int j = 0; j < 5; j++)
                        {
                            Color[] colors4 = cs;
                            int num3 = i + (length * j);
                            ThemeColors baseColor = colors;
                            double tintAndShade;
                            if (j == 4)
                            {
                                tintAndShade = -0.9;
                            }
                            else if (j == 0)
                            {
                                tintAndShade = -0.1;
                            }
                            else
                            {
                                tintAndShade = j * -0.25;
                            }
                            colors4[num3] = Color.FromThemeColor(baseColor, tintAndShade);
                        }
                        break;

                    case ThemeColors.Text1:
                        for (int k = 0; k < 5; k++)
                        {
                            cs[i + (length * k)] = Color.FromThemeColor(colors, (k == 0) ? 0.5 : (((4 - k) * 0.1) + 0.05));
                        }
                        break;

                    default:
                        for (int n = 0; n < 5; n++)
                        {
                            cs[i + (length * n)] = Color.FromThemeColor(colors, (n < 3) ? (0.8 - (n * 0.2)) : ((n - 2) * -0.25));
                        }
                        break;
                }
            }
            return cs;
        }

        /// <summary>
        /// Raises ColorSelected with this control as sender, in place of the hosted grid that fired
        /// the event.
        /// </summary>
        private void OnColorSelected(object? sender, QueryValueEventArgs e)
        {
            this.ColorSelected?.Invoke(this, e);
        }

        /// <summary>
        /// Draws the border-less indicator. It is internal and static so that other menus can
        /// attach it to their own items.
        /// </summary>
        internal static void PaintNoFillIndicator(object sender, PaintEventArgs e)
        {
            PaintCheckIndicator(sender, e, false);
        }

        private void PaintAutomaticIndicator(object sender, PaintEventArgs e)
        {
            PaintCheckIndicator(sender, e, true);
        }

        /// <summary>
        /// Draws a square of ImageMarginWidth pixels, centered vertically in the image area and
        /// offset from the left edge (or right edge in right-to-left) by twice ItemPadding plus one
        /// plus the owner's padding. The cast requires the sender to be a ToolStripMenuItem.
        /// </summary>
        private static void PaintCheckIndicator(object sender, PaintEventArgs e, bool border)
        {
            int indicatorSize = global::SpreadMenuRenderer.ImageMarginWidth;
            int num2 = global::SpreadMenuRenderer.ItemPadding * 2;
            ToolStripMenuItem item = (ToolStripMenuItem)sender;
            bool flag = item.Checked;
            bool flag2 = item.RightToLeft == RightToLeft.Yes;
            ToolStrip owner =  item.Owner;
            Rectangle rectangle1 = global::SpreadMenuRenderer.GetItemBounds(item);
            Rectangle rectangle2 = global::SpreadMenuRenderer.SplitImageArea(rectangle1, flag2, out _);
            // Centers the square vertically: with an area 24 high and a size of 16, Y moves down
            // by 4.
            rectangle2.Y += (rectangle2.Height - indicatorSize) / 2;
            if (flag2)
            {
                rectangle2.X = (rectangle2.Right - (num2 + 1 + owner.Padding.Right)) - indicatorSize;
            }
            else
            {
                rectangle2.X += (num2 + 1) + owner.Padding.Left;
            }
            rectangle2.Height = rectangle2.Width = indicatorSize;
            Graphics graphics = e.Graphics;
            // The bordered variant, used for Automatic, always ends with a black swatch; the
            // checked state adds three nested frames around it.
            if (border)
            {
                if (flag)
                {
                    // DrawRectangle covers width + 1 by height + 1 pixels, so the size is reduced
                    // first to keep the outline inside the square.
                    rectangle2.Width--;
                    rectangle2.Height--;
                    using (Pen pen = new Pen(System.Drawing.Color.FromArgb(-6908266)))
                    {
                        graphics.DrawRectangle(pen, rectangle2);
                    }
                    rectangle2.Inflate(-1, -1);
                    using (Pen pen2 = new Pen(System.Drawing.Color.FromArgb(-3815995)))
                    {
                        graphics.DrawRectangle(pen2, rectangle2);
                    }
                    rectangle2.Inflate(-1, -1);
                    using (Pen pen3 = new Pen(System.Drawing.Color.FromArgb(-1907481)))
                    {
                        graphics.DrawRectangle(pen3, rectangle2);
                    }
                    // Moves the fill one pixel in and shrinks it so it sits inside the last
                    // outline, because FillRectangle covers exactly width by height.
                    rectangle2.Offset(1, 1);
                    rectangle2.Width--;
                    rectangle2.Height--;
                    graphics.FillRectangle(Brushes.Black, rectangle2);
                    return;
                }
                // Unchecked: one outline inset by a pixel, with the black swatch inside it.
                rectangle2.X++;
                rectangle2.Y++;
                rectangle2.Width -= 3;
                rectangle2.Height -= 3;
                using (Pen pen4 = new Pen(System.Drawing.Color.FromArgb(-1907481)))
                {
                    graphics.DrawRectangle(pen4, rectangle2);
                }
                rectangle2.Offset(1, 1);
                rectangle2.Width--;
                rectangle2.Height--;
                graphics.FillRectangle(Brushes.Black, rectangle2);
                return;
            }
            // The border-less variant, used for No Fill, shows no swatch. When checked it is a
            // filled square with an outer frame and a frame inset by two pixels; when unchecked it
            // is an empty outlined box.
            if (flag)
            {
                using (Brush brush7 = new SolidBrush(System.Drawing.Color.FromArgb(-3815995)))
                {
                    graphics.FillRectangle(brush7, rectangle2);
                }
                rectangle2.Width--;
                rectangle2.Height--;
                using (Pen pen5 = new Pen(System.Drawing.Color.FromArgb(-6908266)))
                {
                    graphics.DrawRectangle(pen5, rectangle2);
                }
                rectangle2.Inflate(-2, -2);
                using (Pen pen7 = new Pen(System.Drawing.Color.FromArgb(-1907481)))
                {
                    graphics.DrawRectangle(pen7, rectangle2);
                }
                return;
            }
            rectangle2.X++;
            rectangle2.Y++;
            rectangle2.Width -= 3;
            rectangle2.Height -= 3;
            using (Pen pen6 = new Pen(System.Drawing.Color.FromArgb(-1907481)))
            {
                graphics.DrawRectangle(pen6, rectangle2);
            }
        }

        /// <summary>
        /// Returns the caption of a checked Automatic or NoFill item and skips other checked items;
        /// an empty string means no such item is checked.
        /// </summary>
        protected override string GetValueText()
        {
            ToolStrip dropDown = this.DropDown;
            foreach (ToolStripItem item in dropDown.Items)
            {
                if (item is ToolStripMenuItem item2)
                {
                    if (item2.Checked)
                    {
                        string name = item2.Name;
                        if (!(name == "Automatic") && !(name == "NoFill"))
                        {
                            continue;
                        }
                        return item2.Text;
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// Paints whatever Color returns, so a drop-down selection takes priority over the stored
        /// fallback.
        /// </summary>
        protected override void OnPaintValue(Graphics g, Rectangle rect)
        {
            this.PaintColorValue(g, rect, this.Color);
        }

        /// <summary>
        /// An empty color paints nothing, not even the focus frame. For a 20 by 16 rect at the
        /// origin, the focus frame gets (1,1,18,14) and the swatch (3,3,14,10).
        /// </summary>
        internal void PaintColorValue(Graphics g, Rectangle rect, Color color)
        {
            if (!color.IsEmpty())
            {
                rect.Inflate(-1, -1);
                Rectangle rectangle = rect;
                rectangle.Inflate(-2, -2);
                // Colors that are not defined, such as auto or the no-fill value, are passed to
                // the base painter with the swatch rectangle instead of being converted to ARGB.
                if (color.IsNoDefinedColor())
                {
                    base.OnPaintValue(g, rectangle);
                }
                else
                {
                    // Resolves the color through the attached workbook's ColorManager, so theme
                    // colors follow that workbook. This needs Attach to have run.
                    int argb = this._workbook.WorkbookSet.ColorManager.ToArgbColor(this._workbook, color).ToArgb();
                    using (Brush brush = new SolidBrush(System.Drawing.Color.FromArgb(argb)))
                    {
                        g.FillRectangle(brush, rectangle);
                    }
                }
                if (base.Focused)
                {
                    global::GraphicsDrawingContext.DrawFocusFrame(g, rect);
                }
            }
        }

        protected override ToolStripDropDown CreateDropDown()
        {
            return new global::SelectorContextMenuStrip();
        }

        /// <summary>
        /// Returns the first hosted ColorSetSelector in item order; in the standard layouts this is
        /// the grid built by CreateColorSetSelector.
        /// </summary>
        private ColorSetSelector? GetRecentColorSelector()
        {
            foreach (ToolStripItem item in DropDown.Items)
            {
                if (item is ToolStripControlHost host && host.Control is ColorSetSelector recentColors)
                {
                    return recentColors;
                }
            }
            return null;
        }

        /// <summary>
        /// Builds the row only when none exists and a host grid is found, and returns true only
        /// then. The new row is the child control at the index equal to the child count before
        /// AddColorSet, cast to ColorSelector. The caption comes from the FormatCells resources,
        /// with different padding depending on whether it was found.
        /// </summary>
        private bool AddRecentColors(Color[] recentColors)
        {
            if (_recentColors == null)
            {
                ColorSetSelector? recentColorSelector = GetRecentColorSelector();
                if (recentColorSelector != null)
                {
                    ComponentResourceManager manager = new ComponentResourceManager(typeof(FormatCells));
                    string text = manager.GetString("ColorPickerControl.RecentColor");
                    System.Windows.Forms.Padding padding = (text != null) ? new System.Windows.Forms.Padding(0, 0, 0, 8) : new System.Windows.Forms.Padding(0, 9, 0, 4);
                    int count = recentColorSelector.Controls.Count;
                    recentColorSelector.AddColorSet(text, recentColors, padding, true);
                    _recentColors = (ColorSelector)recentColorSelector.Controls[count];
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Null while no recent row exists, otherwise the row's current Colors array.
        /// </summary>
        public Color[]? RecentColors
        {
            get
            {
                if (_recentColors == null)
                {
                    return null;
                }
                return _recentColors.Colors;
            }
            set
            {
                // A null or empty array removes the existing row from its palette, so a later
                // list builds a new row.
                if (value == null || value.Length == 0)
                {
                    if (_recentColors != null)
                    {
                        ColorSetSelector recentColorSelector = GetRecentColorSelector();
                        recentColorSelector.Controls.Remove(_recentColors);
                        _recentColors = null;
                    }
                    return;
                }
                // A non-empty list first tries to build the row. If a row already exists, it just
                // replaces the row's colors. If no host grid exists, nothing changes.
                if (!AddRecentColors(value))
                {
                    if (_recentColors != null)
                    {
                        _recentColors.Colors = value;
                    }
                }
            }
        }

        /// <summary>
        /// Selects the color and, unless the drop-down then reports a selection for it, pushes it
        /// onto the front of the recent row. A color already in the row is not removed, so a repeat
        /// shows up twice.
        /// </summary>
        public void AddRecentSelectedColor(Color color)
        {
            Color = color;
            if (!this.GetSelectedColorInDropDown().IsEmpty())
            {
                return;
            }
            bool flag = false;
            bool flag2 = false;
            RalraNo? spread = null;
            bool addedNew = false;
            Color[] colors4 = null;
            // With no row yet, a new one is built holding just this color, and the shifting step
            // below is skipped.
            if (_recentColors == null)
            {
                colors4 = new Color[] { color };
                addedNew = AddRecentColors(colors4);
            }
            if (!addedNew)
            {
                if (_recentColors == null)
                {
                    return;
                }
                colors4 = _recentColors.Colors;
                // Checks by reference whether the row shares its array with the spread control's
                // ColorPalette or AlternateColorPalette, so the updated array can be written back
                // to the same property afterwards.
                if (_workbook is global::SpreadWorkbookImpl workbookImpl)
                {
                    spread = workbookImpl.spreadControl;
                    flag = spread.ColorPalette == colors4;
                    if (!flag)
                    {
                        flag2 = spread.AlternateColorPalette == colors4;
                    }
                }
                int length = colors4.Length;
                // A full row shifts in place and drops its last color: with 10 per row, [a..j]
                // becomes [new, a..i]. A shorter row grows by one, so [a, b] becomes [new, a, b].
                // Array.Copy handles the overlapping in-place copy correctly.
                if (length == _recentColors.ItemsPerRow)
                {
                    Array.Copy(colors4, 0, colors4, 1, length - 1);
                }
                else
                {
                    Color[] destinationArray = new Color[length + 1];
                    Array.Copy(colors4, 0, destinationArray, 1, length);
                    colors4 = destinationArray;
                }
                colors4[0] = color;
                _recentColors.Colors = colors4;
            }
            // Index 0 is the color just added. Repainting is needed only while the drop-down is
            // open.
            _recentColors.SelectedIndex = 0;
            if (DropDown.Visible)
            {
                _recentColors.Invalidate();
                Invalidate();
            }
            // Assigns the array back even when it was shifted in place, so the spread control's
            // palette setter also sees a grown array.
            if (flag)
            {
                spread.ColorPalette = colors4;
            }
            else if (flag2)
            {
                spread.AlternateColorPalette = colors4;
            }
        }

        /// <summary>
        /// Picks the layout that GenerateStandardItems builds. The Comment values use the fixed
        /// palette and the alternate renderer; the rest use theme grids with a recent row.
        /// </summary>
        public enum StandardColorSet
        {
            Fill,
            FillEffects,
            Font,
            PatternColor,
            CommentFill,
            CommentFillEffects,
            CommentLine,
            CommentFont,
            ThemeColors
        }
    }
}
