/*
 * Builds a font from a family list, a size box and bold, italic and underline boxes. LoadFont
 * fills these parts while the loading flag is set, so OnPartChanged ignores the change events that
 * its own assignments cause. Any later change by the user sets hasFont and raises the event.
 * SelectedFont makes a new Font from the current parts on each read.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Page of the format dialogs that picks a font: family, size and style. SelectedFontChanged is
/// raised on every user change; LoadFont does not raise it.
/// </summary>
internal class FontPicker : UserControl
{
    private readonly ComboBox familyBox = new ComboBox();
    private readonly NumericUpDown sizeBox = new NumericUpDown();
    private readonly CheckBox boldBox = new CheckBox();
    private readonly CheckBox italicBox = new CheckBox();
    private readonly CheckBox underlineBox = new CheckBox();
    /// <summary>
    /// True only inside LoadFont, so its own assignments do not count as user changes.
    /// </summary>
    private bool loading;
    /// <summary>
    /// Tells a font that was really loaded or picked apart from the default font shown after
    /// LoadFont(null).
    /// </summary>
    private bool hasFont;

    public event EventHandler SelectedFontChanged;

    public FontPicker()
    {
        // DropDownList limits the choice to the listed installed family names, so SelectedItem is
        // one of those strings or null.
        this.familyBox.DropDownStyle = ComboBoxStyle.DropDownList;
        foreach (FontFamily family in FontFamily.Families)
        {
            this.familyBox.Items.Add(family.Name);
        }
        this.familyBox.SetBounds(8, 8, 200, 21);
        this.sizeBox.DecimalPlaces = 1;
        this.sizeBox.Minimum = 1;
        this.sizeBox.Maximum = 1638;
        this.sizeBox.Value = 9;
        this.sizeBox.SetBounds(216, 8, 60, 21);
        this.boldBox.Text = "B";
        this.boldBox.SetBounds(8, 40, 48, 21);
        this.italicBox.Text = "I";
        this.italicBox.SetBounds(64, 40, 48, 21);
        this.underlineBox.Text = "U";
        this.underlineBox.SetBounds(120, 40, 48, 21);
        this.Controls.AddRange(new Control[] { this.familyBox, this.sizeBox, this.boldBox, this.italicBox, this.underlineBox });
        this.familyBox.SelectedIndexChanged += new EventHandler(this.OnPartChanged);
        this.sizeBox.ValueChanged += new EventHandler(this.OnPartChanged);
        this.boldBox.CheckedChanged += new EventHandler(this.OnPartChanged);
        this.italicBox.CheckedChanged += new EventHandler(this.OnPartChanged);
        this.underlineBox.CheckedChanged += new EventHandler(this.OnPartChanged);
    }

    /// <summary>
    /// The font the parts describe; null while no font is loaded and nothing has been picked.
    /// </summary>
    public Font SelectedFont
    {
        get
        {
            // SelectedItem stays null when no listed family is selected, and that case also gives
            // null.
            if (!this.hasFont || this.familyBox.SelectedItem == null)
            {
                return null;
            }
            FontStyle style = FontStyle.Regular;
            if (this.boldBox.Checked)
            {
                style |= FontStyle.Bold;
            }
            if (this.italicBox.Checked)
            {
                style |= FontStyle.Italic;
            }
            if (this.underlineBox.Checked)
            {
                style |= FontStyle.Underline;
            }
            // Each read gives the caller a separate Font object built from the parts.
            return new Font((string)this.familyBox.SelectedItem, (float)this.sizeBox.Value, style);
        }
    }

    /// <summary>
    /// Shows a font in the parts; null shows the default control font and leaves SelectedFont null.
    /// </summary>
    public void LoadFont(Font font)
    {
        this.loading = true;
        try
        {
            this.hasFont = font != null;
            Font shown = font ?? Control.DefaultFont;
            this.familyBox.SelectedItem = shown.FontFamily.Name;
            // Clamping keeps the value inside the box's range, which it would otherwise reject: a
            // 0.5 pt font shows as 1, a 2000 pt font as 1638.
            this.sizeBox.Value = Math.Max(this.sizeBox.Minimum, Math.Min(this.sizeBox.Maximum, (decimal)shown.SizeInPoints));
            this.boldBox.Checked = shown.Bold;
            this.italicBox.Checked = shown.Italic;
            this.underlineBox.Checked = shown.Underline;
        }
        finally
        {
            // Cleared in finally so that user changes are still reported after a setter throws.
            this.loading = false;
        }
    }

    private void OnPartChanged(object sender, EventArgs e)
    {
        if (this.loading)
        {
            return;
        }
        // After LoadFont(null), the first user change makes SelectedFont non-null.
        this.hasFont = true;
        if (this.SelectedFontChanged != null)
        {
            this.SelectedFontChanged(this, EventArgs.Empty);
        }
    }
}
