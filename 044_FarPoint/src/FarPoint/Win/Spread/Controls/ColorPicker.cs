/*
 * Builds and runs a drop-down colour picker button whose menu is filled from one of several preset
 * layouts. GenerateStandardItems fills the menu with hosted colour-grid selectors and named menu
 * items ("Automatic", "NoFill", "MoreColors", "FillEffects", "PatternedLines"). OnItemClicked and
 * the grids' ColorSelected handlers route every pick through OnColorSelected into the public
 * ColorSelected event. The Color property reads and writes the selection by searching those same
 * items, and keeps a raw value when no item can show the colour. AddRecentSelectedColor keeps a
 * row of recent colours, which may be shared by reference with the spread control's PaletteColors
 * or themeColors arrays. Attach must run before GenerateStandardItems and before any painting,
 * because both use the workbook and the localized texts it loads.
 */
namespace FarPoint.Win.Spread.Controls
{
    using GrapeCity.Spreadsheet;
    using GrapeCity.Spreadsheet.Drawing;
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Drawing;
    using System.Windows.Forms;
    using FarPoint.Win.DPISupporting;
    using FarPoint.Win.Spread.Dialogs;
    using GrapeCity.Core;
    using Color = GrapeCity.Spreadsheet.Color;

    /// <summary>
    /// Represents a button control with a dropdown used to select colors.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never), ToolboxItem(false)]
    public class ColorPicker : DropDownButton
    {
        /// <summary>
        /// Represents a standard color set.
        /// </summary>
        public enum StandardColorSet : int
        {
            /// <summary>
            /// The color fill.
            /// </summary>
            Fill,
            /// <summary>
            /// The color fill effects.
            /// </summary>
            FillEffects,
            /// <summary>
            /// The font.
            /// </summary>
            Font,
            /// <summary>
            /// The pattern color.
            /// </summary>
            PatternColor,
            /// <summary>
            /// The comment color fill.
            /// </summary>
            CommentFill,
            /// <summary>
            /// The comment color fill effects.
            /// </summary>
            CommentFillEffects,
            /// <summary>
            /// The comment color line.
            /// </summary>
            CommentLine,
            /// <summary>
            /// The comment font.
            /// </summary>
            CommentFont,
            /// <summary>
            /// The theme color.
            /// </summary>
            ThemeColors
        }

        /// <summary>
        /// Created lazily by the CaptionFont getter from the control's current Font, so a later
        /// change of Font is not picked up once the getter has run.
        /// </summary>
        private Font _captionFont;
        /// <summary>
        /// Set by Attach. GenerateStandardItems passes it to every grid, the More Colors dialog
        /// receives it, and DrawColorValue uses it to turn a colour into ARGB.
        /// </summary>
        internal Workbook workbook;
        /// <summary>
        /// Captions for the generated items, filled by InitResource during Attach; they stay null
        /// until then.
        /// </summary>
        private string _autoItemText;
        private string _noFillText;
        private string _noLineText;
        private string _themeColorsText;
        private string _standardColorsText;
        private string _moreColorsText;
        private string _fillEffectsText;
        private string _patternedLinesText;

        /// <summary>
        /// The row of recent colours inside the first hosted ColorSetSelector. It is null until
        /// CreateRecentColorSelector adds that row, and it is reset to null when RecentColors is
        /// set to null or empty.
        /// </summary>
        private ColorSelector _recentSelector;
        /// <summary>
        /// Holds a colour given to the Color setter that no drop-down item accepted, so the getter
        /// can still return it. It is cleared at the start of every set.
        /// </summary>
        private Color _rawValue;

        /// <summary>
        /// Backing delegate for the ColorSelected event; the custom accessors update it without a
        /// lock.
        /// </summary>
        QueryValueHandler _colorSelectedHandler;

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorPicker"/> class.
        /// </summary>
        public ColorPicker()
        {
            _rawValue = Color.Empty;
        }

        /// <summary>
        /// Each caption first looks for a localized override keyed to the containing form, and
        /// falls back to the resource string stored next to FormatCells.
        /// </summary>
        private void InitResource()
        {
            MultilingualResourcesManager rm = new MultilingualResourcesManager(typeof(FormatCells));
            Control ff = FindForm();
            _autoItemText = Localizer.Instance.GetLocalizedText(ff,
                "ColorPicker.Automatic", rm.GetString("ColorPickerControl.Automatic"));
            _noFillText = Localizer.Instance.GetLocalizedText(ff,
                "ColorPicker.NoFill", rm.GetString("ColorPickerControl.NoFill"));
            _noLineText = Localizer.Instance.GetLocalizedText(ff,
                "ColorPicker.NoLine", rm.GetString("ColorPickerControl.NoLine"));
            _themeColorsText = Localizer.Instance.GetLocalizedText(ff,
                "ColorPicker.ThemeColor", rm.GetString("ColorPickerControl.ThemeColor"));
            _standardColorsText = Localizer.Instance.GetLocalizedText(ff,
                "ColorPicker.StandardColor", rm.GetString("ColorPickerControl.StandardColor"));
            _moreColorsText = Localizer.Instance.GetLocalizedText(ff,
                "ColorPicker.MoreColor", rm.GetString("ColorPickerControl.MoreColor"));
            _fillEffectsText = Localizer.Instance.GetLocalizedText(ff,
                "ColorPicker.FillEffects", rm.GetString("ColorPickerControl.FillEffects"));
            _patternedLinesText = Localizer.Instance.GetLocalizedText(ff,
                "ColorPicker.PatternedLines", rm.GetString("ColorPickerControl.PatternedLines"));
        }

        /// <summary>
        /// Gets or sets the font to use for the title text of the drop-down part of the control.
        /// </summary>
        /// <value>
        /// A <see cref="Font"/> that represents the font to use for the title text. The default is <see cref="Control.Font"/> with <see cref="FontStyle.Bold"/>.
        /// </value>
        public Font CaptionFont
        {
            get
            {
                // Lazy creation: the first read builds a bold copy of the current Font, and every
                // later read returns that same instance until the setter replaces it.
                if (_captionFont == null)
                {
                    _captionFont = new Font(Font, FontStyle.Bold);
                }
                return _captionFont;
            }
            set
            {
                _captionFont = value;
            }
        }

        /// <summary>
        /// Occurs when the user selects a color.
        /// </summary>
        public event QueryValueHandler ColorSelected
        {
            // Lock-free subscribe: combine the handler into the snapshot and publish it only if no
            // other thread changed the field in between; otherwise take the newer value and retry.
            add
            {
                QueryValueHandler handler = _colorSelectedHandler;
                QueryValueHandler assumed;
                do
                {
                    assumed = handler;
                    QueryValueHandler combined = (QueryValueHandler)Delegate.Combine(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref _colorSelectedHandler, combined, assumed);
                } while (handler != assumed);
            }
            // Same compare-and-swap retry loop as add, but removes the handler from the snapshot.
            remove
            {
                QueryValueHandler handler = _colorSelectedHandler;
                QueryValueHandler assumed;
                do
                {
                    assumed = handler;
                    QueryValueHandler removed = (QueryValueHandler)Delegate.Remove(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref _colorSelectedHandler, removed, assumed);
                } while (handler != assumed);
            }
        }

        /// <summary>
        /// Gets or sets a <see cref="GrapeCity.Spreadsheet.Color"/> that represents the currently selected color.
        /// </summary>
        /// <value>
        /// A <see cref="GrapeCity.Spreadsheet.Color"/> value that represents the currently selected color. The default value is <see cref="GrapeCity.Spreadsheet.Color.Empty"/>.
        /// </value>
        public Color Color
        {
            // A selection shown in the drop-down wins. _rawValue is returned only when no grid and
            // no checked item holds a colour.
            get
            {
                Color selected = GetDropDownColor();
                if (!selected.IsEmpty())
                {
                    return selected;
                }
                return _rawValue;  // Return the remembered value.
            }
            set
            {
                // Setting always starts from a clean state: the remembered raw value is dropped
                // and the first selected grid or checked item is cleared. The loop stops after the
                // first hit, because at most one selection is expected.
                _rawValue = Color.Empty;
                ToolStripDropDown menu = DropDown;

                // Clean the old selection.
                foreach (var item in menu.Items)
                {
                    ToolStripControlHost host = item as ToolStripControlHost;
                    if (host != null)
                    {
                        ColorSelector selector = host.Control as ColorSelector;
                        if (selector != null)
                        {
                            if (!selector.SelectedColor.IsEmpty())
                            {
                                selector.SelectedColor = Color.Empty;
                                break;
                            }
                        }
                    }
                    else
                    {
                        ToolStripMenuItem menuItem = item as ToolStripMenuItem;
                        if (menuItem != null && menuItem.Checked)
                        {
                            menuItem.Checked = false;
                            break;
                        }
                    }
                }

                // Color.Empty ends here with nothing selected and nothing remembered.
                if (!value.IsEmpty())
                {
                    // Special values can only be shown by the named menu items. Automatic matches
                    // IsAutoColor, and NoFill matches exactly the indexed colour built below. A
                    // special value with no matching item falls through and is kept in _rawValue.
                    if (value.IsNoDefinedColor())
                    {
                        foreach (var item in menu.Items)
                        {
                            ToolStripMenuItem menuItem = item as ToolStripMenuItem;
                            if (menuItem != null)
                            {
                                switch(menuItem.Name)
                                {
                                    case "Automatic":
                                        if (value.IsAutoColor())
                                        {
                                            menuItem.Checked = true;
                                            goto end;
                                        }
                                        break;
                                    case "NoFill":
                                        // Must be the same value GetDropDownColor returns for a
                                        // checked NoFill item, so that setting and reading the
                                        // property agree.
                                        if (value.Equals(Color.FromIndexedColor(-4142, 0)))
                                        {
                                            menuItem.Checked = true;
                                            goto end;
                                        }
                                        break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Ordinary colours are offered to each hosted ColorSetSelector in turn. A
                        // selector that has no such swatch leaves SelectedColor empty, and the
                        // search goes on to the next host.
                        foreach (var item in menu.Items)
                        {
                            ToolStripControlHost host = item as ToolStripControlHost;
                            if (host != null)
                            {
                                ColorSetSelector selector = host.Control as ColorSetSelector;
                                if (selector != null)
                                {
                                    selector.SelectedColor = value;
                                    // Reading SelectedColor back is how the code learns whether
                                    // the selector accepted the value; only then is the raw
                                    // fallback skipped.
                                    if (!selector.SelectedColor.IsEmpty())
                                    {
                                        goto end;
                                    }
                                }
                            }
                        }
                    }
                    // No item could show the colour, so it is remembered for the getter and for
                    // painting the button face.
                    _rawValue = value;  // Remember raw value.
                }

                // Every path, including the early exits through goto, ends by repainting the
                // button so the face matches the new value.
                end:
                this.Invalidate();
            }
        }

        /// <summary>
        /// Scans the menu in order and returns the first non-empty grid selection or the value of
        /// the first checked Automatic/NoFill item. Checked items with other names are skipped, and
        /// Color.Empty comes back when nothing matches.
        /// </summary>
        internal Color GetDropDownColor()
        {
            ToolStripDropDown menu = this.DropDown;

            foreach (var item in menu.Items)
            {
                ToolStripControlHost host = item as ToolStripControlHost;
                if (host != null)
                {
                    ColorSelector selector = host.Control as ColorSelector;
                    if (selector != null)
                    {
                        var value = selector.SelectedColor;
                        if (!value.IsEmpty())
                        {
                            return value;
                        }
                    }
                }
                else
                {
                    ToolStripMenuItem menuItem = item as ToolStripMenuItem;
                    if (menuItem != null && menuItem.Checked)
                    {
                        switch(menuItem.Name)
                        {
                            case "Automatic":
                                return Color.Auto;
                            case "NoFill":
                                return Color.FromIndexedColor(-4142, 0);
                        }
                    }
                }
            }

            return Color.Empty;
        }

        /// <summary>
        /// Attaches the color picker to a <see cref="GrapeCity.Spreadsheet.Workbook"/>.
        /// </summary>
        /// <param name="workbook">The <see cref="GrapeCity.Spreadsheet.Workbook"/> to which the color picker is attached.</param>
        public void Attach(IWorkbook workbook)
        {
            // The cast requires a concrete Workbook; any other IWorkbook implementation throws
            // here. InitResource runs afterwards because it needs the control's form for
            // localization.
            this.workbook = (Workbook)workbook;
            InitResource();
        }

        /// <summary>
        /// Generates a specific standard color set.
        /// </summary>
        /// <param name="colorSet">A <see cref="StandardColorSet"/> that represents the color set to generate.</param>
        public void GenerateStandardItems(StandardColorSet colorSet)
        {
            IWorkbook workbook = this.workbook;
            // Null when the workbook is not an RalraNoWorkbook. The recent-color code then has no
            // spread to read from or write back to.
            RalraNo spread = (workbook as RalraNoWorkbook)?.SpreadControl;
            ToolStripDropDown menu = this.DropDown;
            // Layout is suspended while items are added one by one and resumed in a single pass at
            // the end.
            menu.SuspendLayout();

            switch (colorSet)
            {
                // Cell fill layout: the theme/standard grid, a separator, a No Fill item with its
                // own indicator painter, recent colours from the spread's palette, then More
                // Colors with its icon.
                case StandardColorSet.Fill:
                    {
                        ColorSetSelector colorSetSelector = AddColorSetSelector(menu.Items, workbook, CaptionFont, _themeColorsText, _standardColorsText);
                        colorSetSelector.ColorSelected += OnColorSelected;
                        menu.Items.Add("-");  // New color group
                        ToolStripItem noFill = menu.Items.Add(_noFillText);
                        noFill.Name = "NoFill";
                        ContextMenuSkinRenderer.ApplyIndicatorPadding(noFill);
                        noFill.Paint += PaintNoFillItem;
                        // Assigning RecentColors must come after the grid is added, because the
                        // recent row is created inside the first hosted ColorSetSelector. A null
                        // palette removes the row instead.
                        RecentColors = spread?.PaletteColors;
                        AddMoreColorsItem(menu.Items, true, _moreColorsText);
                        break;
                    }
                // Both share one layout; only ThemeColors switches the grid to wide mode (12
                // columns).
                case StandardColorSet.FillEffects:
                case StandardColorSet.ThemeColors:
                    {
                        ColorSetSelector colorSetSelector = AddColorSetSelector(menu.Items, workbook, CaptionFont, _themeColorsText, _standardColorsText, colorSet == StandardColorSet.ThemeColors);
                        colorSetSelector.ColorSelected += OnColorSelected;
                        RecentColors = spread?.PaletteColors;
                        AddMoreColorsItem(menu.Items, true, _moreColorsText);
                        break;
                    }
                // Font and pattern layouts put an Automatic item with a left indicator first, then
                // a separator before the grid.
                case StandardColorSet.Font:
                case StandardColorSet.PatternColor:
                    {
                        // CreateAutoItem called with its default centerMode (false) pads the text
                        // to leave room for the painted indicator on the left.
                        CreateAutoItem(menu);
                        menu.Items.Add("-");  // New color group
                        ColorSetSelector colorSetSelector = AddColorSetSelector(menu.Items, workbook, CaptionFont, _themeColorsText, _standardColorsText);
                        colorSetSelector.ColorSelected += OnColorSelected;
                        RecentColors = spread?.PaletteColors;
                        AddMoreColorsItem(menu.Items, true, _moreColorsText);
                        break;
                    }
                // Comment layouts use the fixed recommended palette grid instead of the theme
                // grid, and the custom context-menu renderer.
                case StandardColorSet.CommentFont:
                    {
                        CreateAutoItem(menu, true);
                        AddRecentColorSelector(menu, workbook);
                        menu.Renderer = ContextMenuSkinRenderer.Instance;
                        break;
                    }
                case StandardColorSet.CommentFill:
                    {
                        // NoFill is added before Automatic, so the menu begins with the No Fill
                        // item followed by the centered Automatic item.
                        ToolStripItem noFill = menu.Items.Add(_noFillText);
                        noFill.Name = "NoFill";
                        CreateAutoItem(menu, true);
                        // The last item at this point is the Automatic item just added by
                        // CreateAutoItem, so this swaps its painter from PaintComment to
                        // PaintNoFillItem.
                        noFill = menu.Items[menu.Items.Count - 1];
                        noFill.Paint -= PaintComment;
                        noFill.Paint += PaintNoFillItem;
                        AddRecentColorSelector(menu, workbook);
                        // labelProcess true centers the More Colors text, and visable false leaves
                        // it without the palette icon.
                        AddMoreColorsItem(menu.Items, false, _moreColorsText, true);
                        noFill = menu.Items.Add(_fillEffectsText);
                        // The name makes a click on this item close the drop-down and call
                        // OnEffects.
                        noFill.Name = "FillEffects";
                        menu.Renderer = ContextMenuSkinRenderer.Instance;
                        break;
                    }
                case StandardColorSet.CommentFillEffects:
                    {
                        AddRecentColorSelector(menu, workbook);
                        AddMoreColorsItem(menu.Items, false, _moreColorsText, true);
                        menu.Renderer = ContextMenuSkinRenderer.Instance;
                        break;
                    }
                // The no-line item uses the name "NoFill", so clicks, GetDropDownColor, the Color
                // setter and GetValueText treat it like the No Fill item.
                case StandardColorSet.CommentLine:
                    {
                        ToolStripItem noLine = menu.Items.Add(_noLineText);
                        noLine.Name = "NoFill";
                        CreateAutoItem(menu, true);
                        AddRecentColorSelector(menu, workbook);
                        AddMoreColorsItem(menu.Items, false, _moreColorsText, true);
                        noLine = menu.Items.Add(_patternedLinesText);
                        // Handled by OnItemClicked exactly like FillEffects: the drop-down closes
                        // and OnEffects is called.
                        noLine.Name = "PatternedLines";
                        menu.Renderer = ContextMenuSkinRenderer.Instance;
                        break;
                    }
            }

            menu.ResumeLayout(true);
            // The click handler is attached once per call, after all items exist.
            menu.ItemClicked += OnItemClicked;
        }

        /// <summary>
        /// Dispatches on the item's Name. Items with other names, such as separators or grid hosts,
        /// are ignored here; grid picks arrive through the selectors' own ColorSelected events.
        /// </summary>
        void OnItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            switch (e.ClickedItem.Name)
            {
                case "NoFill":
                    // A click on the NoFill item reports Color.Empty to listeners.
                    OnColorSelected(Color.Empty);
                    break;
                case "Automatic":
                    OnColorSelected(Color.Auto);
                    break;
                case "MoreColors":
                    {
                        // The drop-down is closed before the modal dialog opens, and the dialog is
                        // seeded with the current Color.
                        this.DropDown.Close();
                        var dialog = BuiltInDialogs.MoreColors(Color, workbook);
                        if (dialog.ShowDialog(FindForm()) == System.Windows.Forms.DialogResult.OK)
                        {
                            // Only an OK result raises ColorSelected; a cancelled dialog reports
                            // nothing.
                            OnColorSelected(dialog.Color);
                        }
                        break;
                    }
                case "FillEffects":
                    {
                        DropDown.Close();
                        OnEffects();
                        break;
                    }
                case "PatternedLines":
                    {
                        DropDown.Close();
                        OnEffects();
                        break;
                    }
            }
        }

        /// <summary>
        /// Occurs when the FillEffects item is clicked.
        /// </summary>
        protected virtual void OnEffects()
        {
        }

        /// <summary>
        /// Occurs when the user selects a <see cref="GrapeCity.Spreadsheet.Color"/> from the dropdown list.
        /// </summary>
        /// <param name="value">
        /// The <see cref="GrapeCity.Spreadsheet.Color"/> selected from the dropdown list.
        /// </param>
        protected virtual void OnColorSelected(object value)
        {
            // Wraps the value as the Result of the event arguments and raises ColorSelected
            // through the same private path the grids use, with this picker as sender.
            QueryValueEventArgs args = new QueryValueEventArgs(null);
            args.Result = value;
            OnColorSelected(this, args);
        }

        /// <summary>
        /// A non-empty colour is painted together with a focus rectangle that depends on Focused,
        /// so the face is repainted whenever focus changes. With an empty colour nothing is drawn,
        /// and the repaint is skipped.
        /// </summary>
        private void RestoreRendering()
        {
            if (!this.Color.IsEmpty())
            {
                Invalidate();
            }
        }

        /// <summary>
        /// Occurs when the <see cref="ColorPicker"/> loses focus.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            RestoreRendering();
        }

        /// <summary>
        /// Occurs when the <see cref="ColorPicker"/> receives focus.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            RestoreRendering();
        }

        /// <summary>
        /// Adds a separator and a "MoreColors" item to any item collection. It is static and
        /// internal so other menus can reuse it, and the Name is what OnItemClicked matches on.
        /// </summary>
        internal static void AddMoreColorsItem(ToolStripItemCollection items, bool visable, string moreColorsText, bool labelProcess = false)
        {
            items.Add("-");
            var moreColors = items.Add(moreColorsText);
            moreColors.Name = "MoreColors";
            if (visable)
            {
                const float BaseImageSize = 16;
                // The 16-pixel icon size is scaled by the DPI factor and rounded away from zero: a
                // factor of 1.25 gives 20, and 1.3 gives 20.8, which rounds to 21.
                var imageSize = (int)Math.Round(BaseImageSize * DPIUtils.ScaleFactor, MidpointRounding.AwayFromZero);
                moreColors.Image = (Image)CellEditorModifiedState.LoadIconBitmap(typeof(RalraNo), "FarPoint.Win.Spread.SpreadResources.ColorPallette.ico", imageSize);
            }
            // labelProcess chooses centered text (comment layouts) or left-aligned text.
            moreColors.TextAlign = labelProcess ? ContentAlignment.MiddleCenter : ContentAlignment.MiddleLeft;
        }

        /// <summary>
        /// Fixed palette of 40 ARGB values for the comment layouts' main grid.
        /// </summary>
        private Color[] CreateRecommendedColorSet()
        {
            Color[] recommendedColors = new Color[] {
                // 1	2	3	4	5	6	7	8	9	10
                Color.FromArgb(-16777216), Color.FromArgb(-6737152), Color.FromArgb(-13421824), Color.FromArgb(-16764160), Color.FromArgb(-16764058), Color.FromArgb(-16777088), Color.FromArgb(-13421671), Color.FromArgb(-13421773), Color.FromArgb(-8388608), Color.FromArgb(-39424),
                Color.FromArgb(-8355840), Color.FromArgb(-16744448), Color.FromArgb(-16744320), Color.FromArgb(-16776961), Color.FromArgb(-10066279), Color.FromArgb(-8355712), Color.FromArgb(-65536), Color.FromArgb(-26368), Color.FromArgb(-6697984), Color.FromArgb(-13395610),
                Color.FromArgb(-13382452), Color.FromArgb(-13408513), Color.FromArgb(-8388480), Color.FromArgb(-6908266), Color.FromArgb(-65281), Color.FromArgb(-13312), Color.FromArgb(-256), Color.FromArgb(-16711936), Color.FromArgb(-16711681), Color.FromArgb(-16724737),
                Color.FromArgb(-6737050), Color.FromArgb(-4144960), Color.FromArgb(-26164), Color.FromArgb(-13159), Color.FromArgb(-103), Color.FromArgb(-3342388), Color.FromArgb(-3342337), Color.FromArgb(-6697729), Color.FromArgb(-3368449), Color.FromArgb(-1)
            };
            return recommendedColors;
        }

        /// <summary>
        /// Second fixed palette of 16 values, added below the main one as a separate set.
        /// </summary>
        private Color[] CreateRecommendedGrayColorSet()
        {
            Color[] recommendedGrayColors = new Color[] {
                Color.FromArgb(-6710785), Color.FromArgb(-6737050), Color.FromArgb(-52), Color.FromArgb(-3342337), Color.FromArgb(-10092442),
                Color.FromArgb(-32640), Color.FromArgb(-16750900), Color.FromArgb(-3355393), Color.FromArgb(-16777088), Color.FromArgb(-65281),
                Color.FromArgb(-256), Color.FromArgb(-16711681), Color.FromArgb(-8388480), Color.FromArgb(-8388608), Color.FromArgb(-16744320),
                Color.FromArgb(-16776961)
            };
            return recommendedGrayColors;
        }

        /// <summary>
        /// Adds the "Automatic" item. centerMode centers its text; otherwise the text is padded
        /// past the indicator area. PaintComment always draws its indicator.
        /// </summary>
        private void CreateAutoItem(ToolStripDropDown menu, bool centerMode = false)
        {
            ToolStripItem autoItem = menu.Items.Add(_autoItemText);
            autoItem.Name = "Automatic";
            if (centerMode)
            {
                autoItem.TextAlign = ContentAlignment.MiddleCenter;
            }
            else
            {
                // GetIndicatorRect hands back, through valueRect, the area left over after the
                // indicator; its X becomes the left padding so the text starts after the
                // indicator.
                Rectangle valueRect = ContextMenuSkinRenderer.InnerBounds(autoItem);
                Rectangle indicatorRect = ContextMenuSkinRenderer.GetIndicatorRect(valueRect, false, out valueRect);
                autoItem.Padding = new Padding(valueRect.X, 0, 0, 0);
                autoItem.TextAlign = ContentAlignment.MiddleLeft;
            }
            autoItem.Paint += PaintComment;
        }

        /// <summary>
        /// Creates the cell color set selector.
        /// </summary>
        /// <param name="colorSelector">The color set selector.</param>
        /// <param name="themeColorsText">The theme colors text.</param>
        /// <param name="standardColorsText">The standard colors text.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void CreateCellColorSetSelector(ColorSetSelector colorSelector, string themeColorsText, string standardColorsText)
        {
            // Public entry used by external callers; it builds the default 10-column grid from
            // CreateThemeColorEnums.
            CreateCellColorSetSelector(CreateThemeColorEnums(), colorSelector, themeColorsText, standardColorsText);
        }

        /// <summary>
        /// Returns the first ten ThemeColors values in numeric order, cast from 0 to 9.
        /// </summary>
        private static ThemeColors[] CreateThemeColorEnums()
        {
            int ItemsCount = 10;
            ThemeColors[] standardThemeColors = new ThemeColors[ItemsCount];

            for (int i = 0; i < 10; i++)
            {
                standardThemeColors[i] = (ThemeColors)i;
            }

            return standardThemeColors;
        }

        /// <summary>
        /// Twelve entries: Text1, Background1, Text2 and Background2 first, then the values cast
        /// from 4 to 11. Used by wide mode, whose rows hold 12 items.
        /// </summary>
        private static ThemeColors[] CreateStandardColorSetEnums()
        {
            int ItemsCount = 12;
            ThemeColors[] standardThemeColors = new ThemeColors[ItemsCount];

            standardThemeColors[0] = ThemeColors.Text1;
            standardThemeColors[1] = ThemeColors.Background1;
            standardThemeColors[2] = ThemeColors.Text2;
            standardThemeColors[3] = ThemeColors.Background2;

            for (int i = 4; i < ItemsCount; i++)
            {
                standardThemeColors[i] = (ThemeColors)i;
            }

            return standardThemeColors;
        }

        /// <summary>
        /// Fills the selector with three sets in order: one captioned row of base theme colours, a
        /// 5-row grid of variants with no caption, and a captioned row of ten fixed standard
        /// colours.
        /// </summary>
        private static void CreateCellColorSetSelector(ThemeColors[] standardThemeColors, ColorSetSelector colorSelector, string themeColorsText, string standardColorsText)
        {
            // Second argument 0 gives the unmodified theme colour for each column of the top row.
            Color[] themeColorSet = new Color[standardThemeColors.Length];

            for (int i = 0; i < standardThemeColors.Length; i++)
            {
                themeColorSet[i] = Color.FromThemeColor(standardThemeColors[i], 0);
            }
            colorSelector.AddColorSet(themeColorsText, themeColorSet, new Padding(0, 0, 0, 15), false);

            // Reuses the variable for the 5-row variant grid; its columns line up with the top row
            // because CreateThemeColorSet uses the same order.
            themeColorSet = CreateThemeColorSet(standardThemeColors);
            colorSelector.AddColorSet(null, themeColorSet, new Padding(0, 0, 0, 5), false);

            // The standard row always has these ten fixed colours, even in the 12-per-row wide
            // mode.
            themeColorSet = new Color[] {
                Color.FromArgb(-4194304), Color.FromArgb(-65536), Color.FromArgb(-16384), Color.FromArgb(-256), Color.FromArgb(-7155632),
                Color.FromArgb(-16732080), Color.FromArgb(-16731920), Color.FromArgb(-16748352), Color.FromArgb(-16768928), Color.FromArgb(-9424736)
            };
            colorSelector.AddColorSet(standardColorsText, themeColorSet, new Padding(0, 1, 0, 5), true);
        }

        /// <summary>
        /// Creates the color set selector and adds it to the tool strip items.
        /// </summary>
        /// <param name="items">The tool strip items.</param>
        /// <param name="workbook">The workbook.</param>
        /// <param name="captionFont">The caption font.</param>
        /// <param name="themeColorsText">The theme colors text.</param>
        /// <param name="standardColorsText">The standard colors text.</param>
        /// <param name="wideMode">if set to <c>true</c> [wide mode].</param>
        /// <returns>The created color set selector.</returns>
        internal static ColorSetSelector AddColorSetSelector(ToolStripItemCollection items, IWorkbook workbook, Font captionFont, string themeColorsText, string standardColorsText, bool wideMode = false)
        {
            // Shared builder: it creates the grid, attaches it to the workbook, fills its sets and
            // hosts it in the item collection. Callers must subscribe to ColorSelected on the
            // returned selector themselves.
            ColorSetSelector colorSelector = new ColorSetSelector(false);
            colorSelector.Font = captionFont;
            colorSelector.Attach(workbook);

            if (!wideMode)
            {
                CreateCellColorSetSelector(colorSelector, themeColorsText, standardColorsText);
            }
            else
            {
                // ItemsPerRow is set before the sets are added, so the 12-entry theme rows fill
                // exactly one line each.
                colorSelector.ItemsPerRow = 12;
                CreateCellColorSetSelector(CreateStandardColorSetEnums(), colorSelector, themeColorsText, standardColorsText);
            }

            // Hosting in a ToolStripControlHost is what lets the Color setter, GetDropDownColor
            // and GetColorSetSelector find the grid among the menu items.
            ToolStripControlHost item = new ToolStripControlHost(colorSelector);
            item.Margin = new Padding(1, 0, 1, 0);
            items.Add(item);

            return colorSelector;
        }

        /// <summary>
        /// Builds the comment layouts' grid from the two fixed palettes, with 8 items per row and
        /// its own highlight colours, and wires its picks into ColorSelected.
        /// </summary>
        private void AddRecentColorSelector(ToolStripDropDown menu, IWorkbook workbook)
        {
            ColorSetSelector colorSelector = new ColorSetSelector(false);
            colorSelector.UseOuterIndicator();
            colorSelector.ItemsPerRow = 8;
            colorSelector.Font = CaptionFont;
            colorSelector.HighlightSelectedBorderColor = System.Drawing.Color.FromArgb(-12348313);
            colorSelector.HighlightSelectedColor = System.Drawing.Color.FromArgb(-7946336);
            colorSelector.HighlightBorderColor = System.Drawing.Color.FromArgb(-7946336);
            colorSelector.HighlightColor = System.Drawing.Color.FromArgb(-2887456);
            colorSelector.Attach(workbook);
            colorSelector.AddColorSet(null, CreateRecommendedColorSet(), new Padding(0, 2, 0, 5), false);
            colorSelector.AddColorSet(null, CreateRecommendedGrayColorSet(), new Padding(0, 5, 0, 5), true);
            // Grid picks are raised through the same private handler as the theme grids.
            colorSelector.ColorSelected += OnColorSelected;
            ToolStripControlHost item = new ToolStripControlHost(colorSelector);
            item.Margin = new Padding(1, 0, 1, 0);

            menu.Items.Add(item);
        }

        /// <summary>
        /// Builds a 5-row grid stored row-major: entry i + dim*j is column i (theme colour i) and
        /// row j. For dim 10, row 2 of column 3 sits at index 23.
        /// </summary>
        private static Color[] CreateThemeColorSet(ThemeColors[] standardThemeColors)
        {
            int standardColorsDim = standardThemeColors.Length;
            Color[] themeColorsSet = new Color[standardColorsDim * 5];

            for (int i = 0; i < standardColorsDim; i++)
            {
                var theme = standardThemeColors[i];
                switch (theme)
                {
                    // Values for rows 0–4: -0.05, -0.15, -0.25, -0.35, then -0.5 on the last row.
                    case ThemeColors.Background1:
                        for (int j = 0; j < 5; j++)
                        {
                            themeColorsSet[i + standardColorsDim * j] = Color.FromThemeColor(theme, j == 4 ? -0.5 : (j * -0.1 - 0.05));
                        }
                        break;
                    // Values for rows 0–4: -0.1, -0.25, -0.5, -0.75, -0.9.
                    case ThemeColors.Background2:
                        for (int j = 0; j < 5; j++)
                        {
                            themeColorsSet[i + standardColorsDim * j] = Color.FromThemeColor(theme, j == 4 ? -0.90 : (j == 0 ? -0.1 : j * -0.25));
                        }
                        break;
                    // Values for rows 0–4: 0.5, then (4-j)*0.1+0.05, which gives 0.35, 0.25, 0.15,
                    // 0.05.
                    case ThemeColors.Text1:
                        for (int j = 0; j < 5; j++)
                        {
                            themeColorsSet[i + standardColorsDim * j] = Color.FromThemeColor(theme, j == 0 ? 0.5 : ((4 - j) * 0.1 + 0.05));
                        }
                        break;
                    // Every other theme colour uses 0.8, 0.6 and 0.4 for rows 0–2, then
                    // (j-2)*-0.25, which gives -0.25 and -0.5 for rows 3 and 4.
                    default:
                        for (int j = 0; j < 5; j++)
                        {
                            themeColorsSet[i + standardColorsDim * j] = Color.FromThemeColor(theme, j < 3 ? 0.8 - j * 0.2 : (j - 2) * -0.25);
                        }
                        break;
                }
            }
            return themeColorsSet;
        }

        /// <summary>
        /// Common raise point for the ColorSelected event; the null-conditional call does nothing
        /// when no listener is subscribed.
        /// </summary>
        private void OnColorSelected(object sender, QueryValueEventArgs e)
        {
            _colorSelectedHandler?.Invoke(this, e);
        }

        /// <summary>
        /// Painter for No Fill items (autoCheck false): a filled box with outlines when checked, a
        /// single outline otherwise.
        /// </summary>
        internal static void PaintNoFillItem(object sender, PaintEventArgs e)
        {
            PaintIndicator(sender, e);
        }

        /// <summary>
        /// Painter for Automatic items (autoCheck true): the box always has a black inner fill, and
        /// it gets extra outlines when checked.
        /// </summary>
        private void PaintComment(object sender, PaintEventArgs e)
        {
            PaintIndicator(sender, e, true);
        }

        /// <summary>
        /// Draws a square of IndicatorSize inside the indicator area of a menu item's bounds. The
        /// sender must be a ToolStripMenuItem, or the cast throws.
        /// </summary>
        private static void PaintIndicator(object sender, PaintEventArgs e, bool autoCheck = false)
        {
            int size = ContextMenuSkinRenderer.IndicatorSize;
            int size2 = ContextMenuSkinRenderer.IndicatorSpacing * 2;
            ToolStripMenuItem menuItem = (ToolStripMenuItem)sender;
            bool isChecked = menuItem.Checked;
            bool horizontalRTLMirror = menuItem.RightToLeft == RightToLeft.Yes;
            ToolStrip parent = menuItem.Owner;
            Rectangle valueRect = ContextMenuSkinRenderer.InnerBounds(menuItem);

            Rectangle iconRect = ContextMenuSkinRenderer.GetIndicatorRect(valueRect, horizontalRTLMirror, out valueRect);
            // Centers the square vertically in the indicator rectangle before its height is fixed
            // to size.
            iconRect.Y += (iconRect.Height - size) / 2;
            // Horizontal offset is twice the indicator spacing plus one pixel plus the owner's
            // padding, measured from the right edge in right-to-left layouts and from the left
            // edge otherwise.
            if (horizontalRTLMirror)
            {
                iconRect.X = iconRect.Right - (size2 + 1 + parent.Padding.Right) - size;
            }
            else
            {
                iconRect.X = iconRect.X + size2 + 1 + parent.Padding.Left;
            }
            iconRect.Height = iconRect.Width = size;

            Graphics g = e.Graphics;
            if (autoCheck)
            {
                if (isChecked)
                {
                    // DrawRectangle covers width+1 by height+1 pixels, so width and height shrink
                    // by one to keep the outline inside the square.
                    iconRect.Width -= 1;
                    iconRect.Height -= 1;
                    using (Pen pen2 = new System.Drawing.Pen(System.Drawing.Color.FromArgb(-6908266)))
                    {
                        g.DrawRectangle(pen2, iconRect);
                    }
                    // Each Inflate(-1, -1) moves one pixel inwards, so the three outlines are
                    // nested without overlap.
                    iconRect.Inflate(-1, -1);
                    using (Pen pen2 = new System.Drawing.Pen(System.Drawing.Color.FromArgb(-3815995)))
                    {
                        g.DrawRectangle(pen2, iconRect);
                    }
                    iconRect.Inflate(-1, -1);
                    using (Pen pen2 = new System.Drawing.Pen(System.Drawing.Color.FromArgb(-1907481)))
                    {
                        g.DrawRectangle(pen2, iconRect);
                    }
                    // The fill starts one pixel inside the last outline and is one pixel smaller,
                    // so it does not cover the innermost outline.
                    iconRect.Offset(1, 1);
                    iconRect.Width -= 1;
                    iconRect.Height -= 1;
                    g.FillRectangle(Brushes.Black, iconRect);
                }
                else
                {
                    // Unchecked Automatic: the square shrinks to leave a single inset outline, and
                    // a black fill sits inside it.
                    iconRect.X += 1;
                    iconRect.Y += 1;
                    iconRect.Width -= 3;
                    iconRect.Height -= 3;
                    using (Pen pen2 = new System.Drawing.Pen(System.Drawing.Color.FromArgb(-1907481)))
                    {
                        g.DrawRectangle(pen2, iconRect);
                    }
                    iconRect.Offset(1, 1);
                    iconRect.Width -= 1;
                    iconRect.Height -= 1;
                    g.FillRectangle(Brushes.Black, iconRect);
                }
            }
            else
            {
                // Checked No Fill: background fill, outer outline, then an outline inset by two
                // pixels.
                if (isChecked)  // MenuItem
                {
                    using (Brush b = new SolidBrush(System.Drawing.Color.FromArgb(-3815995)))
                    {
                        g.FillRectangle(b, iconRect);
                        iconRect.Width -= 1;
                        iconRect.Height -= 1;
                        using (Pen pen2 = new System.Drawing.Pen(System.Drawing.Color.FromArgb(-6908266)))
                        {
                            g.DrawRectangle(pen2, iconRect);
                        }
                        iconRect.Inflate(-2, -2);
                        using (Pen pen2 = new System.Drawing.Pen(System.Drawing.Color.FromArgb(-1907481)))
                        {
                            g.DrawRectangle(pen2, iconRect);
                        }
                    }
                }
                else
                {
                    // Unchecked No Fill: only a single inset outline.
                    iconRect.X += 1;
                    iconRect.Y += 1;
                    iconRect.Width -= 3;
                    iconRect.Height -= 3;
                    using (Pen pen2 = new System.Drawing.Pen(System.Drawing.Color.FromArgb(-1907481)))
                    {
                        g.DrawRectangle(pen2, iconRect);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the formatted automatic/no color name.
        /// </summary>
        /// <returns>
        /// The specified color's name, or an empty string if no such item is checked.
        /// </returns>
        protected override string GetValueText()
        {
            // Text shown for special values: the caption of the checked Automatic or NoFill item,
            // which includes the no-line item because it shares that name.
            ToolStripDropDown menu = this.DropDown;

            foreach (var item in menu.Items)
            {
                ToolStripMenuItem menuItem = item as ToolStripMenuItem;
                if (menuItem != null && menuItem.Checked)
                {
                    switch (menuItem.Name)
                    {
                        case "Automatic":
                        case "NoFill":
                            return menuItem.Text;
                    }
                }
            }

            return "";
        }

        /// <summary>
        /// Raises the <see cref="CommandButton.PaintValue"/> event.
        /// </summary>
        /// <param name="g">The <see cref="Graphics"/> object used to draw the value.</param>
        /// <param name="rect">A <see cref="Rectangle"/> that represents the rectangle in which the value needs to be painted.</param>
        protected override void OnPaintValue(Graphics g, Rectangle rect)
        {
            // Paints the resolved Color, so a remembered raw value is drawn even when no drop-down
            // item shows it.
            DrawColorValue(g, rect, Color);
        }

        /// <summary>
        /// Nothing is drawn for an empty colour. Otherwise the colour fills a rectangle 3 pixels
        /// inside the given one on each side, and the focus rectangle sits 1 pixel inside.
        /// </summary>
        internal void DrawColorValue(Graphics g, Rectangle rect, Color value)
        {
            if (!value.IsEmpty())
            {
                rect.Inflate(-1, -1);
                Rectangle fillRect = rect;
                fillRect.Inflate(-2, -2);
                // Special values such as Automatic cannot be converted to a solid colour, so the
                // base painting runs in the fill area.
                if (value.IsNoDefinedColor())
                {
                    base.OnPaintValue(g, fillRect);
                }
                else
                {
                    // Ordinary colours are resolved to ARGB through the attached workbook's colour
                    // manager, which is why Attach must run before the button is painted.
                    int argb = workbook.WorkbookSet.ColorManager.ToArgbColor(workbook, value).ToArgb();
                    using (Brush b = new SolidBrush(System.Drawing.Color.FromArgb(argb)))
                    {
                        g.FillRectangle(b, fillRect);
                    }
                }
                if (this.Focused)
                {
                    SpreadDrawingContext.DrawDoubleFocusRect(g, rect);
                }
            }
        }

        /// <summary>
        /// Creates the drop-down component associated with the control.
        /// </summary>
        /// <returns>A <see cref="ToolStripDropDown"/> object.</returns>
        protected override ToolStripDropDown CreateDropDown()
        {
            // Every item that GenerateStandardItems adds goes into this menu type.
            return new ColorSetContextMenu();
        }

        /// <summary>
        /// Returns the first hosted ColorSetSelector in menu order, or null when the menu has none.
        /// For comment layouts that is the recommended-palette grid.
        /// </summary>
        private ColorSetSelector GetColorSetSelector()
        {
            foreach (var item in DropDown.Items)
            {
                ToolStripControlHost host = item as ToolStripControlHost;
                if (host != null)
                {
                    ColorSetSelector selector = host.Control as ColorSetSelector;
                    if (selector != null)
                    {
                        return selector;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Adds the recent row once, as a captioned set appended to the first grid. It returns true
        /// only when it created the row, and false if the row already exists or there is no grid to
        /// hold it.
        /// </summary>
        private bool CreateRecentColorSelector(Color[] value)
        {
            if (_recentSelector == null)
            {
                ColorSetSelector colorSetSelector = GetColorSetSelector();
                if (colorSetSelector != null)
                {
                    ComponentResourceManager rm = new ComponentResourceManager(typeof(FormatCells));
                    string recentText = rm.GetString("ColorPickerControl.RecentColor");
                    // Without the caption resource, a larger top margin is used so the row is
                    // still spaced away from the sets above.
                    Padding margin = recentText == null ? new Padding(0, 9, 0, 4) : new Padding(0, 0, 0, 8);
                    // The control count is taken before AddColorSet, so Controls[count] afterwards
                    // is the control appended for the new row.
                    var count = colorSetSelector.Controls.Count;
                    colorSetSelector.AddColorSet(recentText, value, margin, true);
                    _recentSelector = (ColorSelector)colorSetSelector.Controls[count];
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Gets or sets the recent color list.
        /// </summary>
        /// <value>
        /// The recent color list.
        /// </value>
        public Color[] RecentColors
        {
            // Returns null when no recent row exists; otherwise the row's palette.
            get
            {
                if (_recentSelector == null)
                {
                    return null;
                }
                else
                {
                    return _recentSelector.Palette;
                }
            }
            set
            {
                // Null or empty removes the recent row from the grid that holds it, and a later
                // non-empty value creates a new row.
                if (value == null || value.Length == 0)
                {
                    if (_recentSelector != null)
                    {
                        ColorSetSelector selector = GetColorSetSelector();
                        selector.Controls.Remove(_recentSelector);
                        _recentSelector = null;
                    }
                }
                else if (!CreateRecentColorSelector(value))
                {
                    // The row already existed, so the new colours replace its palette. If there is
                    // neither a row nor a grid, the value is dropped.
                    if (_recentSelector != null)
                    {
                        _recentSelector.Palette = value;
                    }
                }
            }
        }

        /// <summary>
        /// Invalid colors wont't be remembered, which means that <code>Color.Auto</code> will be ignored.
        /// </summary>
        /// <param name="color">The color which should be memorized.</param>
        public void AddRecentSelectedColor(Color color)
        {
            // Setting Color first checks whether a drop-down item can show the colour; only
            // colours none of them accept are pushed into the recent row.
            this.Color = color;
            if (GetDropDownColor().IsEmpty())
            {
                Color[] values;
                RalraNo spread = (this.workbook as RalraNoWorkbook)?.SpreadControl;
                bool isPaletteColor = false;
                bool isThemeColor = false;
                ColorSetSelector selector = GetColorSetSelector();
                ToolStripDropDown popup = this.DropDown;
                // First recent colour: the row is created holding just this colour, and the
                // shifting below is skipped.
                if (_recentSelector == null)
                {
                    // Not initialized, initialize
                    values = new Color[] { color };
                    if (CreateRecentColorSelector(values)) goto end;
                }
                // No grid to hold a recent row, so there is nothing to update.
                if (_recentSelector == null)
                {
                    return;
                }
                values = _recentSelector.Palette;

                // Reference comparison tells whether the row's palette is the spread's own
                // PaletteColors or themeColors array, so the updated array can be written back at
                // the end.
                if (spread != null)
                {
                    isPaletteColor = spread.PaletteColors == values;
                    if (!isPaletteColor)
                    {
                        isThemeColor = spread.themeColors == values;
                    }
                }
                int colorsDim = values.Length;
                // A full row (length equal to ItemsPerRow) is shifted right in place, and the last
                // colour drops off: with 8 per row, [a..h] becomes [new, a..g]. Array.Copy handles
                // the overlapping ranges in the same array.
                if (colorsDim == _recentSelector.ItemsPerRow)
                {
                    Array.Copy(values, 0, values, 1, colorsDim - 1);
                }
                else
                {
                    // A row that is not full grows by one: [a, b, c] becomes a new array [new, a,
                    // b, c], which no longer shares a reference with the spread's array.
                    Color[] tempValue = new Color[colorsDim + 1];
                    Array.Copy(values, 0, tempValue, 1, colorsDim);
                    values = tempValue;
                }
                // The newest colour always goes into slot 0, which is then selected.
                values[0] = color;
                _recentSelector.Palette = values;

                // Both paths meet here to select the newest entry. When the row was just created,
                // isPaletteColor and isThemeColor are still false, so the spread is not updated.
                end:
                _recentSelector.SelectedIndex = 0;
                // The row and the button are repainted at once only while the drop-down is open.
                if (popup.Visible)
                {
                    _recentSelector.Invalidate();
                    this.Invalidate();
                }
                // The updated array, which may be a new one after growing, is stored back into
                // whichever spread array the row was sharing.
                if (isPaletteColor)
                {
                    spread.PaletteColors = values;
                }
                else if (isThemeColor)
                {
                    spread.themeColors = values;
                }
            }
        }
    }
}
