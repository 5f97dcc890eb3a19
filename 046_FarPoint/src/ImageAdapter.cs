using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

/// <summary>
/// A sheet's background picture as the worksheet keeps it (its encoded bytes) together with the
/// System.Drawing image the grid shows: made from an image the grid was given (encoded in the
/// image's own format, PNG when that has no encoder), or set as the decoded form of stored bytes.
/// </summary>
internal class ImageAdapter : GrapeCity.Drawing.Image
{
    private readonly string contentType;

    public ImageAdapter(Image image)
        : this(image, GetFormat(image))
    {
    }

    private ImageAdapter(Image image, ImageFormat format)
        : base(Encode(image, format))
    {
        this.Image = image;
        this.contentType = GetMimeType(format);
    }

    /// <summary>The image the grid shows.</summary>
    public Image Image { get; set; }

    /// <summary>The MIME type of the encoded bytes.</summary>
    public string ContentType
    {
        get { return this.contentType; }
    }

    private static ImageFormat GetFormat(Image image)
    {
        ImageFormat format = image.RawFormat;
        return GetMimeType(format) != null ? format : ImageFormat.Png;
    }

    private static Stream Encode(Image image, ImageFormat format)
    {
        MemoryStream stream = new MemoryStream();
        image.Save(stream, format);
        stream.Position = 0;
        return stream;
    }

    private static string GetMimeType(ImageFormat format)
    {
        foreach (ImageCodecInfo codec in ImageCodecInfo.GetImageEncoders())
        {
            if (codec.FormatID == format.Guid)
            {
                return codec.MimeType;
            }
        }
        return null;
    }
}
