/*
 * Builds a column of editing controls, each tagged with a property name, for one target object.
 * Load stores the target, reads each tagged property through TypeDescriptor and fills the controls
 * while a loading flag is set, so the change events this raises are ignored. After that,
 * OnValueChanged writes each user change straight back to the property of the same name. Call the
 * Add methods before Load, because Load only visits controls that already exist.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using FarPoint.Win.Chart;

/// <summary>
/// Base of the small property pages of the format dialogs that edit a few settings of one axis
/// or series by name: each control is bound to a property, the page loads the values when
/// given an object and writes a value back as soon as the user changes it. A property the object
/// does not have disables its control.
/// </summary>
internal abstract class AxisPropertyPage : UserControl
{
    /// <summary>
    /// The object being edited. It stays null until Load is called, and while it is null user
    /// changes are dropped.
    /// </summary>
    private object target;
    /// <summary>
    /// True only inside Load, so that values set from code are not written back to the target.
    /// </summary>
    private bool loading;
    /// <summary>
    /// The y position of the next row, advanced 28 per Add; the first three rows sit at 8, 36 and
    /// 64.
    /// </summary>
    private int nextTop = 8;

    protected void AddCheckBox(string propertyName, string caption)
    {
        CheckBox box = new CheckBox();
        box.Text = caption;
        box.Tag = propertyName;
        box.AutoSize = true;
        box.Location = new System.Drawing.Point(8, this.nextTop);
        box.CheckedChanged += new EventHandler(this.OnValueChanged);
        this.nextTop += 28;
        this.Controls.Add(box);
    }

    protected void AddNumber(string propertyName, string caption, decimal minimum, decimal maximum)
    {
        Label label = new Label();
        label.Text = caption;
        label.AutoSize = true;
        // The label is lowered by 3 to line up with the control placed at x 160 on the same row.
        label.Location = new System.Drawing.Point(8, this.nextTop + 3);
        NumericUpDown number = new NumericUpDown();
        number.Tag = propertyName;
        number.DecimalPlaces = 2;
        number.Minimum = minimum;
        number.Maximum = maximum;
        number.Location = new System.Drawing.Point(160, this.nextTop);
        number.ValueChanged += new EventHandler(this.OnValueChanged);
        this.nextTop += 28;
        this.Controls.Add(label);
        this.Controls.Add(number);
    }

    protected void AddChoice(string propertyName, string caption, Type enumType)
    {
        Label label = new Label();
        label.Text = caption;
        label.AutoSize = true;
        label.Location = new System.Drawing.Point(8, this.nextTop + 3);
        ComboBox choice = new ComboBox();
        choice.Tag = propertyName;
        choice.DropDownStyle = ComboBoxStyle.DropDownList;
        // The items are boxed enum values, so the property value read in Load can select the
        // matching one.
        foreach (object item in Enum.GetValues(enumType))
        {
            choice.Items.Add(item);
        }
        choice.Location = new System.Drawing.Point(160, this.nextTop);
        choice.SelectedIndexChanged += new EventHandler(this.OnValueChanged);
        this.nextTop += 28;
        this.Controls.Add(label);
        this.Controls.Add(choice);
    }

    /// <summary>
    /// Shows the values of the object in the controls.
    /// </summary>
    protected void Load(object value)
    {
        this.target = value;
        this.loading = true;
        try
        {
            foreach (Control control in this.Controls)
            {
                string name = control.Tag as string;
                // Only the tagged check boxes, numbers and combos are bound; labels have no Tag
                // and are skipped.
                if (name == null)
                {
                    continue;
                }
                // A null object or a missing property disables the control and leaves its value
                // unchanged.
                PropertyDescriptor property = value == null ? null : TypeDescriptor.GetProperties(value)[name];
                control.Enabled = property != null;
                if (property == null)
                {
                    continue;
                }
                object current = property.GetValue(value);
                if (control is CheckBox)
                {
                    ((CheckBox)control).Checked = (bool)current;
                }
                else if (control is NumericUpDown)
                {
                    NumericUpDown number = (NumericUpDown)control;
                    // The value is clamped because NumericUpDown throws when Value falls outside
                    // its range. For example, with a range of 0 to 10, a property value of 12.5
                    // shows as 10, and it is not written back because loading is set.
                    number.Value = Math.Max(number.Minimum, Math.Min(number.Maximum, Convert.ToDecimal(current)));
                }
                else if (control is ComboBox)
                {
                    ((ComboBox)control).SelectedItem = current;
                }
            }
        }
        finally
        {
            // Clearing the flag in finally keeps later edits working even if a cast above throws.
            this.loading = false;
        }
    }

    private void OnValueChanged(object sender, EventArgs e)
    {
        Control control = (Control)sender;
        // Skips events raised by Load and any change made before a target is given.
        if (this.loading || this.target == null)
        {
            return;
        }
        PropertyDescriptor property = TypeDescriptor.GetProperties(this.target)[(string)control.Tag];
        if (property == null)
        {
            return;
        }
        object value;
        if (control is CheckBox)
        {
            value = ((CheckBox)control).Checked;
        }
        else if (control is NumericUpDown)
        {
            // The decimal from the control is converted to the property's own type; for example,
            // 1.50m becomes 1.5f for a float property.
            value = Convert.ChangeType(((NumericUpDown)control).Value, property.PropertyType);
        }
        else
        {
            value = ((ComboBox)control).SelectedItem;
        }
        // Skipping null values, such as an empty combo selection, and unchanged values means the
        // setter only runs when the value really changes.
        if (value != null && !object.Equals(property.GetValue(this.target), value))
        {
            property.SetValue(this.target, value);
        }
    }
}
