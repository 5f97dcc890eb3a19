namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>The fill of a shape.</summary>
    public interface IFillFormat
    {
        bool Visible { get; set; }

        Color BackColor { get; set; }

        Color ForeColor { get; set; }

        GradientColorType GradientColorType { get; }

        GradientStyle GradientStyle { get; }

        int GradientVariant { get; }

        System.Collections.Generic.IList<GrapeCity.Drawing.SchemeGradientStop> GradientStops { get; }

        /// <summary>True when a texture repeats over the shape (else it is stretched).</summary>
        bool TextureTile { get; set; }

        GrapeCity.Drawing.RectAlignment TextureAlignment { get; set; }

        /// <summary>Fills with the fore colour.</summary>
        void Solid();

        /// <summary>Fills with a preset pattern in the fore colour over the back colour.</summary>
        void Patterned(GrapeCity.Drawing.PatternType pattern);

        /// <summary>Fills with a gradient of a style and variant through stops.</summary>
        void Gradient(GradientStyle style, int variant, System.Collections.Generic.IList<GrapeCity.Drawing.SchemeGradientStop> stops);

        void PresetGradient(GradientStyle style, int variant, PresetGradientType presetType);

        /// <summary>Fills with a picture file repeated as a texture (linked, or kept with <paramref name="embed"/>).</summary>
        void UserTextured(string fileName, bool embed);

        void UserTextured(byte[] data);

        /// <summary>Fills with a picture file stretched over the shape (linked, or kept with <paramref name="embed"/>).</summary>
        void UserPicture(string fileName, bool embed);

        void UserPicture(byte[] data);
    }
}
