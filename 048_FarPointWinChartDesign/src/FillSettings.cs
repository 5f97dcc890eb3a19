/*
 * Mutable holder for the state a FillEffectButton previews: a fill kind, one solid color, a start
 * and end color with a gradient style, and an image. ExpandableObjectConverter lets a property
 * grid expand its properties.
 */
using System.ComponentModel;
using System.Drawing;
using GradientStyle = FarPoint.Win.Chart.GradientStyle;

[TypeConverter(typeof(ExpandableObjectConverter))]
internal class FillSettings
{
    /// <summary>
    /// color0 and color1 are the gradient's start and end colors, exposed as StartColor and
    /// EndColor. color is the solid color.
    /// </summary>
    System.Drawing.Color color0;
    System.Drawing.Color color1;
    System.Drawing.Color color;
    FillSettings.FillKind type;
    GradientStyle gradientStyle;
    System.Drawing.Image image;

    public FillSettings() { }

    public FillSettings(FillKind type, Color color)
    {
        this.type = type;
        this.color = color;
    }

    public System.Drawing.Color SolidColor
    {
        get
        {
            return this.color;
        }
        set
        {
            this.color = value;
        }
    }

    public System.Drawing.Color StartColor
    {
        get
        {
            return this.color0;
        }
        set
        {
            this.color0 = value;
        }
    }

    public System.Drawing.Color EndColor
    {
        get
        {
            return this.color1;
        }
        set
        {
            this.color1 = value;
        }
    }

    public GradientStyle Style
    {
        get { return this.gradientStyle; }
        set { this.gradientStyle = value; }
    }
    public FillSettings.FillKind FillType
    {
        get { return this.type; }
        set { this.type = value; }
    }
    public System.Drawing.Image Image
    {
        get
        {
            // The getter never returns null. With no image set, it creates and keeps a 1 by 1
            // white bitmap, so image painting always has something to draw. Setting null brings
            // the placeholder back on the next read.
            if (image == null)
            {
                Bitmap image = new Bitmap(1,1);
                image.SetPixel(0, 0, Color.White);
                this.image = image;
            }
            return this.image;
        }
        set
        {
            this.image = value;
        }
    }
    public enum FillKind { Solid, Gradient, Image }
}
