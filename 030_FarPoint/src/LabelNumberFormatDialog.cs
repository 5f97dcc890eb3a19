/*
 * Builds a number format code for chart labels from a category list, a decimal-place counter, a
 * grouping checkbox and a currency picker, or hands editing to installed label formatter plugins.
 * InitFrom fills the category list and currency choices, and choosing a category either shows the
 * built-in sub-panel or the matching plugin's editing control, then regenerates the format code
 * text. The nested NumberFormatter turns the UI settings into codes using the dialog culture's
 * separators, and the Formatter property turns the final text back into a plugin formatter or a
 * plain string. The flags _changedme and _updateFormatCodeOnTextChanged stop events from
 * overwriting text while loading and while a plugin is echoing its own code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Globalization;
using FarPoint.Win;
using FarPoint.Win.Chart.Design;
using FarPoint.Win.Chart;

/// <summary>
/// Form for LabelStyle.NumberFormat property
/// </summary>
internal partial class LabelNumberFormatDialog : Form
{
    /// <summary>
    /// Enumerator for NumberStyle
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709")]
    enum NumberFormatType
    {
        /// <summary>
        /// Declaration order sets the order of the built-in categories in lbFormatType; PlugIn is
        /// never listed by name, because plugins are added as their own list items after these.
        /// </summary>
        None,
        Number,
        Currency,
        Percentage,
        Scientific,
        PlugIn,
    }

    /// <summary>
    /// private member 
    /// </summary>
    private NumberFormatter _numberManger = null;
    /// <summary>
    /// Stays false until SetFormatCode or LoadFormatter finishes, so the ValueChanged and
    /// SelectedIndexChanged events raised while InitFrom fills the controls do not replace the
    /// loaded format code.
    /// </summary>
    private bool _changedme = false;
    /// <summary>
    /// Cloned plugins owned by this dialog; null until InitializePlugins first runs, and later
    /// calls reuse the same list.
    /// </summary>
    private List<ILabelFormatterPlugin> _plugins = null;
    /// <summary>
    /// Set only while FormatChangedHandler writes a plugin's code into the text box, so
    /// txtFormatCode_TextChanged does not send that same text back to the plugin.
    /// </summary>
    private bool _updateFormatCodeOnTextChanged = false;
    /// <summary>
    /// True when the selected plugin refused the text last set in the format code box.
    /// </summary>
    private bool _formatCodeIsInvalid;
    /// <summary>
    /// Candidate cultures for the currency picker, in order; index 0 is also the fallback culture
    /// of NumberFormatter.Culture.
    /// </summary>
    private string[] _supportCultures = new string[] { "ja-JP", "en-US", "eu-ES", "en-GB", "ko-KR", "zh-HK" };
    /// <summary>
    /// Starts at -1 so the first real selection, index 0 included, is always handled.
    /// </summary>
    private int _previousSelectedIndex = -1;

    /// <summary>
    /// Constructor
    /// </summary>
    public LabelNumberFormatDialog()
    {
        InitializeComponent();
        // Hooked after InitializeComponent, so setting the designer's initial text does not reach
        // the handler.
        this.txtFormatCode.TextChanged += new System.EventHandler(txtFormatCode_TextChanged);
        this.SetLocalizedText();

        // Format codes are built with the current culture's group separator, decimal separator and
        // percent symbol.
        _numberManger = new NumberFormatter(this, System.Globalization.CultureInfo.CurrentCulture);
        _changedme = false;
    }

    /// <summary>
    /// Set the lanaguage specific text
    /// </summary>
    private void SetLocalizedText()
    {
        // Replaces the designer's fixed English captions with resource strings.
        this.Text = DefaultResources.LabelNumberFormatDialog_Caption;
        this.btnCancel.Text = DefaultResources.LabelNumberFormatDialog_ButtonCancel_Text;
        this.btnOK.Text = DefaultResources.LabelNumberFormatDialog_ButtonOK_Text;
        this.cbThousandSeparator.Text = DefaultResources.LabelNumberFormatDialog_CbThousandSeparator_Text;
        this.cmbCurrencySymbol.Text = DefaultResources.LabelNumberFormatDialog_CmbCurrencySymbol_Text;
        this.label1.Text = DefaultResources.LabelNumberFormatDialog_Label1_Text;
        this.label2.Text = DefaultResources.LabelNumberFormatDialog_Label2_Text;
        this.label3.Text = DefaultResources.LabelNumberFormatDialog_Label3_Text;
        this.lbCurrencySymbol.Text = DefaultResources.LabelNumberFormatDialog_LbCurrencySymbol_Text;
    }

    /// <summary>
    /// Label Formatcode
    /// </summary>
    public string FormatCode
    {
        get 
        {
            // Callers, including Formatter, see the code without leading or trailing blanks, while
            // the setter stores the value as given.
            return this.txtFormatCode.Text.Trim();
        }
        set
        {
            this.txtFormatCode.Text = value;
        }
    }

    #region Initialize From FormatCode
    /// <summary>
    /// Initlaize the parts according to the format code
    /// </summary>
    /// <param name="formatCode">formatcode</param>
    public void SetFormatCode(string formatCode)
    {
        // The text is set before InitFrom, and because _changedme is still false then, the events
        // InitFrom raises leave this text in place.
        this.FormatCode = formatCode;
        InitFrom();
        // From here on, changing decimals, grouping or currency regenerates the format code.
        this._changedme = true;
    }

    /// <summary>
    /// Initlaize the parts according to the LabelFormatter
    /// </summary>
    /// <param name="formatter">LabelFormatter</param>
    public void LoadFormatter(ILabelFormatter formatter)
    {
        // InitFrom runs first so the list holds the plugin items that the search below looks
        // through.
        InitFrom();
        if (formatter == null)
        {
            this.txtFormatCode.Text = string.Empty;
        }
        else
        {
            bool found = false;

            // The first plugin whose editing control exists and that reports it can edit this
            // formatter wins; built-in category strings are skipped.
            foreach (object item in this.lbFormatType.Items)
            {
                if (item is ILabelFormatterPlugin)
                {
                    ILabelFormatterPlugin plugin = (ILabelFormatterPlugin)item;
                    if (plugin.EditingControl != null && plugin.CanEdit(formatter))
                    {
                        // Selecting the item raises lbFormatType_SelectedIndexChanged, which
                        // already shows the plugin control and writes its UI code; the lines after
                        // that override the code with the formatter's own.
                        this.lbFormatType.SelectedItem = item;
                        found = true;
                        break;
                    }
                }
            }

            if (found)
            {
                // The plugin is initialized from the incoming formatter, and the formatter's
                // FormatString then goes into the text box, which also passes it to the plugin
                // through txtFormatCode_TextChanged.
                SetUIForType(NumberFormatType.PlugIn);
                ILabelFormatter current = formatter;
                ((ILabelFormatterPlugin)this.lbFormatType.SelectedItem).Init(current);
                this.txtFormatCode.Text = current.FormatString;
            }
            else
            {
                // No plugin claims the formatter, so its raw FormatString is shown and no category
                // is selected.
                this.txtFormatCode.Text = formatter.FormatString;
            }
        }
        this._changedme = true;
    }

    /// <summary>
    /// Initilaize the ui with the default settings
    /// </summary>
    private void InitFrom()
    {
        // Set defatult decimal place to settings
        this.nmDecimalPlaces.Value = this._numberManger.Culture.NumberFormat.PercentDecimalDigits;
        // Update Checkbox Text contains Digit Group Separator
        this.cbThousandSeparator.Text += string.Format("( {0} )", this._numberManger.Culture.NumberFormat.NumberGroupSeparator);          
        // Sets the defaults before the list and currency choices are filled; the sub-panel stays
        // hidden until a category is picked.
        this.lblDescriptionText.Text = DefaultResources.LabelNumberFormatHelpText;
        this.InitLabelFormatterNames();
        this.InitCurrencySymbolItems();
        this.pnlSubcontrol.Visible = false;
    }

    /// <summary>
    /// Initilaize the ui that displayed the currency symbols.
    /// </summary>
    private void InitCurrencySymbolItems()
    {
        // Cultures whose currency symbol equals the dialog culture's symbol are put at the front,
        // so with en-US as current culture the en-US entry becomes the first and selected choice.
        System.Collections.Generic.List<LabelNumberFormatDialog.CultureOption> foundCultures = new System.Collections.Generic.List<LabelNumberFormatDialog.CultureOption>();

        foreach (string name in _supportCultures)
        {
            CultureInfo globalCulture = CultureInfo.GetCultureInfo(name);
            if (globalCulture != null)
            {
                LabelNumberFormatDialog.CultureOption item = new LabelNumberFormatDialog.CultureOption(globalCulture);

                if (!String.IsNullOrEmpty(item.DisplayName) && !String.IsNullOrEmpty(item.CultureName))
                {
                    // Insert(0) means that when several cultures match, the one met last in
                    // _supportCultures ends up first.
                    if (globalCulture.NumberFormat.CurrencySymbol == this._numberManger.Culture.NumberFormat.CurrencySymbol)
                    {
                        foundCultures.Insert(0, item);
                    }
                    else
                    {
                        foundCultures.Add(item);
                    }
                }
            }
        }

        // With at least three entries, an extra en-US entry is placed third, after the first two
        // choices.
        if (foundCultures.Count > 2)
        {
            // A culture created this way is writable, unlike one returned by GetCultureInfo, so
            // its currency symbol can be changed to "US$" to tell it apart from the plain "$"
            // entry.
            CultureInfo inv = new CultureInfo("en-US", true);
            if (inv != null)
            {

                inv.NumberFormat.CurrencySymbol = "US" + inv.NumberFormat.CurrencySymbol;
                LabelNumberFormatDialog.CultureOption invItem = new LabelNumberFormatDialog.CultureOption(inv);
                if (!String.IsNullOrEmpty(invItem.DisplayName) && !String.IsNullOrEmpty(invItem.CultureName))
                {
                    foundCultures.Insert(2, invItem);
                }
            }
        }

        if (foundCultures.Count > 0)
        {
            // The combo is bound to CultureOption objects; GetFromUI reads SelectedItem as a
            // CultureOption, and selecting index 0 raises SelectedIndexChanged, which
            // UpdateFormatCode ignores while _changedme is false.
            this.cmbCurrencySymbol.DisplayMember = "DisplayName";
            this.cmbCurrencySymbol.ValueMember = "CultureName";
            this.cmbCurrencySymbol.DataSource = foundCultures;
            this.cmbCurrencySymbol.SelectedIndex = 0;
        }
    }
    #endregion

    #region Public Method
    /// <summary>
    /// Get the label formatter according to the current Formatstring
    /// </summary>
    /// <returns>Get Label Formatter or String</returns>
    /// <remarks>
    /// PreLoad : Formatter must not null
    /// </remarks>
    public object Formatter
    {
        get
        {
            // A selected plugin supplies its own formatter directly.
            if (this.lbFormatType.SelectedItem is ILabelFormatterPlugin)
            {
                ILabelFormatterPlugin plugin = (ILabelFormatterPlugin)this.lbFormatType.SelectedItem;

                return plugin.Formatter;
            }
            else
            {
                foreach (ILabelFormatterPlugin formatter in this._plugins)
                {
                    // Otherwise only plugins without an editing control are asked; the first whose
                    // SetFormatCode accepts the trimmed text supplies the formatter.
                    if (formatter.EditingControl == null) // only check for find a plugin to handle format code from text box
                    {
                        if (formatter.SetFormatCode(this.FormatCode))
                        {
                            // it's a plugin
                            return formatter.Formatter;

                        }
                    }
                }

                // When no plugin takes the text, the caller gets the format code string itself,
                // which may be empty for the None category.
                return this.FormatCode;
            }
        }
    }
    #endregion

    /// <summary>
    /// Does its work only on the first call and then reports the widest and tallest plugin editing
    /// control; every later call reports 0 for both.
    /// </summary>
    private void InitializePlugins(out int maxEditingProcHeight, out int maxEditingProcWidth)
    {
        if (this._plugins == null)
        {
            // Each installed plugin is cloned, so edits in the dialog do not touch the shared
            // instances, and the clones are disposed with the dialog.
            System.Collections.Generic.List<ILabelFormatterPlugin> installedPlugins = ChartModel.LabelFormatterPlugins;
            int domainUpDownPlugins = installedPlugins.Count;
            _plugins = new List<ILabelFormatterPlugin>(domainUpDownPlugins);

            int i = 0;
            for (; i < domainUpDownPlugins; i++)
            {
                ILabelFormatterPlugin p = installedPlugins[i].Clone();
                // Only plugins with an editing control report code changes from their UI and
                // appear in the category list, after the built-in entries.
                if (p.EditingControl != null)
                    p.FormatCodeChanged += new EventHandler(FormatChangedHandler);

                _plugins.Add(p);
                if (p.EditingControl != null)
                    this.lbFormatType.Items.Add(p);
            }

            domainUpDownPlugins = this._plugins.Count;
            if (domainUpDownPlugins > 0)
            {
                maxEditingProcHeight = 0;
                maxEditingProcWidth = 0;
                i = 0;
                domainUpDownPlugins = this._plugins.Count;
                for (; i < domainUpDownPlugins; i++)
                {
                    ILabelFormatterPlugin p = this._plugins[i];
                    Control c = p.EditingControl;
                    if (c != null)
                    {
                        c.Visible = false;
                        c.Dock = System.Windows.Forms.DockStyle.Fill;
                        // Every editing control fills the same right-hand cell as pnlSubcontrol
                        // and lblHelpText, and they stay hidden until SetUIForType shows the
                        // chosen one.
                        this.tableLayoutPanel1.Controls.Add(c, 1 /* plugin column */, 0 /* row */);
                        c.Location = pnlSubcontrol.Location;

                        // calculate maximum size
                        maxEditingProcHeight = System.Math.Max(maxEditingProcHeight, c.Height);
                        maxEditingProcWidth = System.Math.Max(maxEditingProcWidth, c.Width);
                    }
                }
                return;
            }
            // With no plugins installed, a fixed 220 by 178 size is reported instead of zeros.
            maxEditingProcHeight = 178;
            maxEditingProcWidth = 220;
        }
        else
        {
            // Plugins are already set up, so zero sizes keep callers from resizing the form again.
            maxEditingProcHeight = 0;
            maxEditingProcWidth = 0;
        }
    }

    /// <summary>
    /// Raised by the visible plugin, which is assumed to be the selected list item, when its UI
    /// changes its code.
    /// </summary>
    private void FormatChangedHandler(object sender, System.EventArgs e)
    {
        this._updateFormatCodeOnTextChanged = true;

        this.txtFormatCode.Text = ((ILabelFormatterPlugin)this.lbFormatType.SelectedItem).GetFormatCode();

        this._updateFormatCodeOnTextChanged = false;
    }

    /// <summary>
    /// Fills the list with the built-in category names from resource keys of the form
    /// "NumberFormatType.&lt;name&gt;", then appends plugins.
    /// </summary>
    private void InitLabelFormatterNames()
    {
        int maxEditingProcWidth2;
        int maxEditingProcHeight2;
        foreach (LabelNumberFormatDialog.NumberFormatType value in Enum.GetValues(typeof(LabelNumberFormatDialog.NumberFormatType)))
        {
            if (value != LabelNumberFormatDialog.NumberFormatType.PlugIn)
            {
                if (value == LabelNumberFormatDialog.NumberFormatType.None)
                {
                    // The None entry is wrapped in parentheses; GetNumberFormatTypeFromString
                    // checks for this form first.
                    this.lbFormatType.Items.Add(string.Format("({0})", DefaultResources.ResourceManager.GetString("NumberFormatType." + value.ToString())));
                }
                else
                {
                    this.lbFormatType.Items.Add(DefaultResources.ResourceManager.GetString("NumberFormatType." + value.ToString()));
                }
            }
        }
        this.InitializePlugins(out maxEditingProcHeight2, out maxEditingProcWidth2);
        // The form width is the list width plus the widest plugin control plus 45 pixels, so a
        // list 80 wide and a plugin control 200 wide give 325; the height is unchanged.
        this.Size = new System.Drawing.Size(this.lbFormatType.Size.Width + maxEditingProcWidth2 + 45, base.Size.Height);
    }

    /// <summary>
    /// Update the formateCode accorrding to the plugin
    /// </summary>
    private void UpdateFormatCode()
    {
        // Skips all work while loading, before _changedme is set.
        if (!this._changedme)
        {
            return;
        }

        string typeText = (this.lbFormatType.SelectedItem != null) ? this.lbFormatType.SelectedItem.ToString() : string.Empty;
        if (!String.IsNullOrEmpty(typeText))
        {
            // Built-in categories are identified by their displayed text.
            NumberFormatType type = GetNumberFormatTypeFromString(typeText);
            GetFromUI(type);
        }
    }

    /// <summary>
    /// Set ui according to the type
    /// </summary>
    /// <param name="type">number style</param>
    private void SetUIForType(NumberFormatType type)
    {
        // Every plugin control is hidden first, so at most one editing surface shows in the shared
        // cell.
        if (this._plugins != null)
        {
            foreach (ILabelFormatterPlugin item in this._plugins)
            {
                if (item.EditingControl != null)
                    item.EditingControl.Visible = false;
            }
        }

        switch (type)
        {
            case NumberFormatType.None:
                this.pnlSubcontrol.Visible = false;
                this.lblHelpText.Text = DefaultResources.LabelNumberFormatNoneDescription;
                this.lblHelpText.Visible = true;
                break;
            // The selected list item must be a plugin here, since its editing control is cast and
            // shown.
            case NumberFormatType.PlugIn:
                this.pnlSubcontrol.Visible = false;
                this.lblHelpText.Visible = false;

                ILabelFormatterPlugin plugin = (ILabelFormatterPlugin)this.lbFormatType.SelectedItem;
                plugin.EditingControl.Visible = true;

                break;
            default:
                {
                    this.pnlSubcontrol.Visible = true;
                    this.lblHelpText.Visible = false;
                    // The currency label and the grouping checkbox sit at the same spot in the
                    // panel, so only one of them is visible: Currency shows the symbol picker,
                    // Number shows the checkbox, and Percentage and Scientific show only the
                    // decimal places.
                    if (type == NumberFormatType.Currency)
                    {
                        this.cbThousandSeparator.Visible = false;
                        this.cmbCurrencySymbol.Visible = true;
                        this.lbCurrencySymbol.Visible = true;
                    }
                    else
                    {
                        this.cmbCurrencySymbol.Visible = false;
                        this.lbCurrencySymbol.Visible = false;
                        if (type == NumberFormatType.Number)
                        {
                            this.cbThousandSeparator.Visible = true;
                        }
                        else
                        {
                            this.cbThousandSeparator.Visible = false;
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Get the NumberFormat from the string
    /// </summary>
    /// <param name="typeText">Input string</param>
    /// <returns>Current Number FormatStyle</returns>
    private NumberFormatType GetNumberFormatTypeFromString(string typeText)
    {
        // Reverses InitLabelFormatterNames: the parenthesized None text is tested first, then each
        // type's resource text.
        if (typeText == string.Format("({0})", DefaultResources.ResourceManager.GetString("NumberFormatType." + NumberFormatType.None.ToString())))
        {
            return NumberFormatType.None;
        }

        foreach (NumberFormatType type in Enum.GetValues(typeof(NumberFormatType)))
        {
            if (typeText == DefaultResources.ResourceManager.GetString("NumberFormatType." + type.ToString()))
            {
                return type;
            }
        }
        // Text that matches no category name is treated as None.
        return NumberFormatType.None;
    }

    /// <summary>
    /// Generater the format code from these settings
    /// </summary>
    /// <param name="type">Number Format Style</param>
    private void GetFromUI(NumberFormatType type)
    {
        // The counter's value is used as the number of zero digits after the decimal separator.
        int decimalPlace = Convert.ToInt32(this.nmDecimalPlaces.Value);

        switch (type)
        {
            case NumberFormatType.None:
                FormatCode = string.Empty;
                break;
            case NumberFormatType.Number:
                {
                    bool isGrouped = this.cbThousandSeparator.Checked;
                    FormatCode = _numberManger.FormatNumber(decimalPlace, isGrouped);
                    break;
                }
            case NumberFormatType.Currency:
                // With no currency chosen, the current format code is left as it is; the PlugIn
                // type has no case and also leaves it unchanged.
                if (cmbCurrencySymbol.SelectedItem != null)
                {
                    CultureOption cieItem = (CultureOption)cmbCurrencySymbol.SelectedItem;
                    string formatCode = _numberManger.FormatCurrency(cieItem, decimalPlace);
                    FormatCode = formatCode;
                }
                break;
            case NumberFormatType.Percentage:
                FormatCode = _numberManger.FormatPercentage(decimalPlace);
                break;
            case NumberFormatType.Scientific:
                FormatCode = _numberManger.FormatScientific(decimalPlace);
                break;
        }
    }

    #region Event handlers

    private void nmDecimalPlaces_ValueChanged(object sender, System.EventArgs e)
    {
        UpdateFormatCode();
    }

    private void cbThousandSeparator_CheckedChanged(object sender, System.EventArgs e)
    {
        UpdateFormatCode();
    }

    private void cmbCurrencySymbol_SelectedIndexChanged(object sender, System.EventArgs e)
    {
        UpdateFormatCode();
    }

    private void lbFormatType_SelectedIndexChanged(object sender, System.EventArgs e)
    {
        // Re-selecting the same index does nothing, so an unchanged choice does not rebuild the
        // code.
        if (this.lbFormatType.SelectedIndex == _previousSelectedIndex)
        {
            return;
        }

        this._previousSelectedIndex = this.lbFormatType.SelectedIndex;

        if (this.lbFormatType.SelectedItem != null)
        {
            SuspendLayout();
            if (this._plugins != null)
            {
                if (this.lbFormatType.SelectedItem is ILabelFormatterPlugin)
                {
                    SetUIForType(NumberFormatType.PlugIn);
                    // Setting the text also raises txtFormatCode_TextChanged, which hands the same
                    // code back to the plugin through SetFormatCode.
                    this.txtFormatCode.Text = ((ILabelFormatterPlugin)this.lbFormatType.SelectedItem).GetUIFormatCode();
                    this.ResumeLayout();
                    return;
                }
            }

            string typeText = this.lbFormatType.SelectedItem.ToString();
            NumberFormatType type = GetNumberFormatTypeFromString(typeText);

            // The code is rebuilt from the current settings before the matching controls are
            // shown; unlike UpdateFormatCode this path does not check _changedme, so picking
            // Percentage with 2 places under en-US writes "0.00%".
            this.GetFromUI(type);
            this.SetUIForType(type);
            this.ResumeLayout();
        }
    }

    /// <summary>
    /// Grows the form when the plugin controls need more room than the built-in panel; if InitFrom
    /// already set up the plugins, both sizes are 0 and no resizing happens.
    /// </summary>
    protected override void OnLoad(System.EventArgs e)
    {
        base.OnLoad(e);
        int maxEditProcHeight;
        int maxEditProcWidth;
        this.InitializePlugins(out maxEditProcHeight, out maxEditProcWidth);
        // heightDiff is a width difference and widens the form, for example a 250-wide plugin
        // control against the 197-wide panel adds 53; widthDiff is a height difference and makes
        // the form taller.
        int heightDiff = maxEditProcWidth - this.pnlSubcontrol.Width;
        int widthDiff = maxEditProcHeight - (this.lbFormatType.Bottom - this.label2.Top);
        if (heightDiff > 0)
        {
            base.Width += heightDiff;
        }

        if (widthDiff > 0)
        {
            base.Height += widthDiff;
        }
    }

    private void txtFormatCode_TextChanged(object sender, EventArgs e)
    {
        // Text written by FormatChangedHandler comes from the plugin itself and is not sent back.
        if (this._updateFormatCodeOnTextChanged)
        {
            return;
        }

        if (this.lbFormatType.SelectedItem is ILabelFormatterPlugin)
        {
            ILabelFormatterPlugin iLabelFormatterPlugin = null;
            iLabelFormatterPlugin = (ILabelFormatterPlugin)this.lbFormatType.SelectedItem;
            // Typed text goes to the selected plugin only; built-in categories do not parse it.
            this._formatCodeIsInvalid = !iLabelFormatterPlugin.SetFormatCode(this.txtFormatCode.Text);
        }
    }

    #endregion

    #region IDisposable Support
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (components != null)
            {
                components.Dispose();
            }

            // The plugin clones belong to this dialog and are released with it.
            if (this._plugins != null)
                foreach (ILabelFormatterPlugin plugin in this._plugins)
                {
                    plugin.Dispose();
                }
        }
        base.Dispose(disposing);
    }

    #endregion

    /// <summary>
    /// Currency symbol item shown in the currency combo box
    /// </summary>
    private class CultureOption
    {
        private string _displayName;
        private string _cultureName;
        private string _currencySymbol = "$";
        private string _defaultCultureName = "en-US";

        /// <summary>
        /// Falls back to a plain "$" entry for en-US.
        /// </summary>
        public CultureOption()
        {
            _displayName = this._currencySymbol;
            this._cultureName = this._defaultCultureName;
        }

        public CultureOption(CultureInfo culture)
        {
            // A substring test against the joined names, so en-US, ja-JP, eu-ES and en-GB show
            // only their symbol, ko-KR adds its English name and any other culture adds its
            // display name, joined by " - ".
            if ("en-USja-JPeu-ESen-GB".IndexOf(culture.Name) != -1)
            {
                _displayName = string.Format("{0}", culture.NumberFormat.CurrencySymbol);
            }
            else if ("ko-KR".Equals(culture.Name))
            {
                _displayName = string.Format("{0} - {1}", culture.NumberFormat.CurrencySymbol, culture.EnglishName);
            }
            else
            {
                _displayName = string.Format("{0} - {1}", culture.NumberFormat.CurrencySymbol, culture.DisplayName);
            }
            this._cultureName = culture.Name;
        }

        public string DisplayName
        {
            get
            {
                return _displayName;
            }
            set
            {
                _displayName = value;
            }
        }

        public string CultureName
        {
            get
            {
                return this._cultureName;
            }
            set
            {
                this._cultureName = value;
            }
        }

        public string CurrencySymbol
        {
            get
            {
                return this._currencySymbol;
            }
        }
    }

    /// <summary>
    /// Builds the format codes for the number styles
    /// </summary>
    private class NumberFormatter
    {
        private CultureInfo _culture;
        private LabelNumberFormatDialog _dialog;

        /// <summary>
        /// Without a culture, the first entry of the dialog's _supportCultures is returned instead.
        /// </summary>
        internal CultureInfo Culture
        {
            get
            {
                if (this._culture != null)
                {
                    return this._culture;
                }
                return CultureInfo.GetCultureInfo(this._dialog._supportCultures[0]);
            }
            set
            {
                // The decimal separator and percent symbol are cached only when the culture
                // changes, for use by FormatPercentage and FormatScientific.
                if (this._culture != value)
                {
                    this._culture = value;
                    this._decimalSeparator = this._culture.NumberFormat.NumberDecimalSeparator;
                    this._percentSymbol = this._culture.NumberFormat.PercentSymbol;
                }
            }
        }

        /// <summary>
        /// Pieces of the codes: a required digit, an optional digit, the exponent suffix and the
        /// pattern that puts the currency symbol before the number.
        /// </summary>
        private string _zero = "0";
        private string _digit = "#";
        private string _percentSymbol = "%";
        private string _decimalSeparator = ".";
        private string _exponent = "E+00";
        private string _currencyFormat = "{0}{1}";

        internal NumberFormatter(LabelNumberFormatDialog dialog, CultureInfo culture)
        {
            this._dialog = dialog;
            Culture = culture;
        }

        internal string FormatNumber(int decimalPlaces, bool useGroupSeparator)
        {
            return BuildNumberFormat(Culture, decimalPlaces, useGroupSeparator);
        }

        /// <summary>
        /// Reads the separators of this._culture, not the culture argument; with en-US, grouping
        /// and 2 places, it joins "#", ",", "#", "#", "0", ".", "0", "0" into "#,##0.00", and with
        /// no grouping and 0 places it gives "0".
        /// </summary>
        private string BuildNumberFormat(CultureInfo culture, int decimalPlaces, bool useGroupSeparator)
        {
            List<string> parts = new List<string>();
            if (useGroupSeparator)
            {
                parts.AddRange(new string[] { _digit, this._culture.NumberFormat.NumberGroupSeparator, _digit, _digit });
            }
            parts.Add(this._zero);
            AppendDecimals(parts, this._culture.NumberFormat.NumberDecimalSeparator, decimalPlaces);
            return string.Join("", parts.ToArray());
        }

        private void AppendDecimals(List<string> parts, string separator, int decimalPlaces)
        {
            // Zero or fewer places adds nothing, not even the separator.
            if (decimalPlaces > 0)
            {
                parts.Add(separator);
                for (int i = 0; i < decimalPlaces; i++)
                {
                    parts.Add(this._zero);
                }
            }
        }

        /// <summary>
        /// Under en-US, 2 places give "0.00%" and 0 places give "0%".
        /// </summary>
        internal string FormatPercentage(int decimalPlaces)
        {
            List<string> parts = new List<string>();
            parts.Add(this._zero);
            AppendDecimals(parts, this._decimalSeparator, decimalPlaces);
            parts.Add(this._percentSymbol);
            return string.Join("", parts.ToArray());
        }

        /// <summary>
        /// With 0 places the separator is still added, so the result is "0.E+00"; 2 places give
        /// "0.00E+00".
        /// </summary>
        internal string FormatScientific(int decimalPlaces)
        {
            List<string> parts = new List<string>();
            parts.Add(this._zero);
            if (decimalPlaces > 0)
            {
                AppendDecimals(parts, this._decimalSeparator, decimalPlaces);
            }
            else
            {
                parts.Add(this._decimalSeparator);
            }
            return string.Join("", parts.ToArray()) + this._exponent;
        }

        /// <summary>
        /// The prefix is the DisplayName text before any " - ", so an entry shown as "US$" gives
        /// "US$#,##0.00" with 2 places under en-US; the currency symbol of the looked-up culture is
        /// used only when DisplayName is empty.
        /// </summary>
        internal string FormatCurrency(CultureOption option, int decimalPlaces)
        {
            CultureInfo culture = CultureInfo.GetCultureInfo(option.CultureName);
            if (culture == null)
            {
                culture = Culture;
            }
            string numberFormat = BuildNumberFormat(culture, decimalPlaces, true);
            // The symbol part of DisplayName, before any " - ", is used as the currency prefix.
            // The culture fetched above is not
            // passed on, because BuildNumberFormat reads the dialog culture's separators.
            return string.Format(this._currencyFormat, !string.IsNullOrEmpty(option.DisplayName) ? option.DisplayName.Split(new string[] { " - " }, StringSplitOptions.None)[0] : culture.NumberFormat.CurrencySymbol, numberFormat);
        }

        /// <summary>
        /// Returns the cultures named in the dialog's _supportCultures, in the same order.
        /// </summary>
        internal CultureInfo[] GetSupportedCultures()
        {
            List<CultureInfo> cultures = new List<CultureInfo>();
            for (int i = 0; i < this._dialog._supportCultures.Length; i++)
            {
                CultureInfo culture = CultureInfo.GetCultureInfo(this._dialog._supportCultures[i]);
                if (culture != null)
                {
                    cultures.Add(culture);
                }
            }
            return cultures.ToArray();
        }
    }
}
