using System.ComponentModel;
using System.Drawing;
using FarPoint.Win.Chart;

/// <summary>
/// Holds a working copy of one axis's title properties (visibility, offset, text, font and fill).
/// Nothing reaches the axis until ApplyToAxis is called. Every axis type has these properties
/// under the same names, so they are read and written by name.
/// </summary>
internal class AxisTitleSettings : AxisSettingsBase
{
    private readonly bool isXAxis;
    private bool titleVisible;
    private float titleOffset;
    private string title;
    private Font titleTextFont;
    private Fill titleTextFill;
    private bool contentChanging;

    /// <summary>
    /// The title text is only taken over for an X axis; the other axes keep their own title.
    /// </summary>
    public AxisTitleSettings(Axis axis, bool isXAxis)
    {
        this.isXAxis = isXAxis;
        this.TargetAxis = axis;
        this.LoadFromAxis();
    }

    public bool TitleVisible
    {
        get { return this.titleVisible; }
        set { this.titleVisible = value; }
    }

    public float TitleOffset
    {
        get { return this.titleOffset; }
        set { this.titleOffset = value; }
    }

    public string Title
    {
        get { return this.title; }
        set { this.title = value; }
    }

    public Font TitleTextFont
    {
        get { return this.titleTextFont; }
        set { this.titleTextFont = value; }
    }

    public Fill TitleTextFill
    {
        get { return this.titleTextFill; }
        set { this.titleTextFill = value; }
    }

    /// <summary>
    /// Set while the text, font or fill is being saved; the offset is then left as the axis has it.
    /// </summary>
    public bool ContentChanging
    {
        get { return this.contentChanging; }
        set { this.contentChanging = value; }
    }

    protected override void LoadFromAxis()
    {
        if (this.TargetAxis == null)
        {
            return;
        }
        this.titleVisible = (bool)this.Get("TitleVisible");
        this.titleOffset = (float)this.Get("TitleOffset");
        this.title = (string)this.Get("Title");
        this.titleTextFont = (Font)this.Get("TitleTextFont");
        this.titleTextFill = (Fill)this.Get("TitleTextFill");
    }

    public override void ApplyToAxis()
    {
        if (this.TargetAxis == null)
        {
            return;
        }
        this.Set("TitleVisible", this.titleVisible);
        if (!this.contentChanging)
        {
            this.Set("TitleOffset", this.titleOffset);
        }
        if (this.isXAxis)
        {
            this.Set("Title", this.title);
        }
        this.Set("TitleTextFont", this.titleTextFont);
        this.Set("TitleTextFill", this.titleTextFill);
    }

    private object Get(string name)
    {
        return TypeDescriptor.GetProperties(this.TargetAxis)[name].GetValue(this.TargetAxis);
    }

    private void Set(string name, object value)
    {
        PropertyDescriptor property = TypeDescriptor.GetProperties(this.TargetAxis)[name];
        if (!object.Equals(property.GetValue(this.TargetAxis), value))
        {
            property.SetValue(this.TargetAxis, value);
        }
    }
}
