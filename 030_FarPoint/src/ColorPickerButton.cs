/*
 * Button whose background bitmap carries a small colour swatch that is recoloured pixel by pixel
 * to show SelectedColor. The constructor picks an embedded bitmap, a placeholder colour and a
 * swatch rectangle depending on whether visual styles are active, then swaps the placeholder
 * pixels for the selected colour. Later changes, from the ColorDialog opened on click or through
 * the property, repaint only the pixels still holding the old colour. Rescaling loads a fresh
 * bitmap and recolours it again.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;

internal class ColorPickerButton : Button
{
    private Color placeholderColor = Color.FromArgb(79, 129, 189);
    private const string ResourcePrefix = "FarPoint.Win.Chart.Source.Dialogs.Resources.";
    private const string ClassicButtonImage = "ClassicButton.bmp";
    private const string StyleButtonImage = "styleButton.bmp";
    private string imageResourceName;
    private int swatchWidth;
    private int swatchLeft;
    private int swatchHeight;
    private int swatchTop;

    public event EventHandler ColorChanged;

    private Color selectedColor;

    public Color SelectedColor
    {
        get
        {
            return selectedColor;
        }
        set
        {
            // Only swatch pixels exactly equal to the current colour are replaced, so the swatch
            // must still show selectedColor for the update to take effect.
            if (selectedColor != value)
            {
                if (BackgroundImage != null)
                {
                    ReplaceSwatchColor((Bitmap)BackgroundImage, selectedColor, value);
                }
                selectedColor = value;
            }
        }
    }

    public ColorPickerButton()
    {
        // selectedColor takes the field's initial placeholder before the branch. In the classic
        // branch the placeholder becomes black, so the black swatch pixels are recoloured. In the
        // styled branch the old and new colours match and no pixel changes.
        selectedColor = placeholderColor;
        imageResourceName = "";
        if (!(Application.RenderWithVisualStyles && System.Windows.Forms.VisualStyles.VisualStyleInformation.IsSupportedByOS && System.Windows.Forms.VisualStyles.VisualStyleInformation.IsEnabledByUser))
        {
            imageResourceName = "FarPoint.Win.Chart.Source.Dialogs.Resources.ClassicButton.bmp";
            placeholderColor = Color.FromArgb(0, 0, 0);
            swatchHeight = 4;
            swatchWidth = 16;
            swatchLeft = 3;
            swatchTop = 15;
        }
        else
        {
            placeholderColor = Color.FromArgb(79, 129, 189);
            imageResourceName = "FarPoint.Win.Chart.Source.Dialogs.Resources.styleButton.bmp";
            swatchHeight = 4;
            swatchWidth = 16;
            swatchLeft = 1;
            swatchTop = 13;
        }
        if (imageResourceName != "")
        {
            ReplaceSwatchColor(FarPoint.Win.DPISupporting.DPIUtils.GetBitmap(Assembly.GetCallingAssembly(), imageResourceName, 1f), placeholderColor, SelectedColor);
        }
    }

    protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
    {
        // A fresh bitmap is loaded at the new scale and its placeholder pixels are recoloured to
        // the selected colour.
        ReplaceSwatchColor(FarPoint.Win.DPISupporting.DPIUtils.GetBitmap(Assembly.GetAssembly(typeof(ColorPickerButton)), imageResourceName, factor.Width), placeholderColor, SelectedColor);
        base.ScaleControl(factor, specified);
    }

    private void ReplaceSwatchColor(Bitmap image, Color oldColor, Color newColor)
    {
        if (oldColor != newColor)
        {
            // Both bounds are inclusive: left 3, width 16, top 15 and height 4 cover columns 3..19
            // and rows 15..19, a block of 17 by 5 pixels.
            for (int i = swatchLeft; i <= swatchLeft + swatchWidth; i++)
            {
                for (int j = swatchTop; j <= swatchTop + swatchHeight; j++)
                {
                    var c = image.GetPixel(i, j);
                    // Channels are compared one by one because Color equality also compares
                    // named-colour state, and pixels read back from a bitmap are never named
                    // colours.
                    if ((c.A == oldColor.A) && (c.B == oldColor.B) && (c.G == oldColor.G) && (c.R == oldColor.R))
                    {
                        image.SetPixel(i, j, newColor);
                    }
                }
            }
        }
        // The previous image is disposed only when it is a different object from the one being
        // installed.
        if ((BackgroundImage != null) && (BackgroundImage != image))
        {
            BackgroundImage.Dispose();
        }
        BackgroundImage = image;
    }

    protected override void OnClick(EventArgs e)
    {
        var colorDialog = new ColorDialog();
        colorDialog.Color = SelectedColor;
        colorDialog.FullOpen = true;
        var dialogResult = colorDialog.ShowDialog();
        if (dialogResult == DialogResult.OK)
        {
            SelectedColor = colorDialog.Color;
            Invalidate();
            if (ColorChanged != null)
            {
                // Handlers receive a null sender and null arguments.
                ColorChanged(null, null);
            }
        }
        Refresh();
        base.OnClick(e);
    }

    protected override void OnMove(EventArgs e)
    {
        base.OnMove(e);
        Invalidate();
    }
}
