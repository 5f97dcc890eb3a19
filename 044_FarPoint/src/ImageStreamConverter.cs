/*
 * Exposes an Image as a Stream through IConvertible<Stream>. MimeType maps the image's raw format
 * to a MIME string, or null for other formats. ConvertTo encodes the image into a MemoryStream
 * rewound to its start.
 */
using System;
using GrapeCity.Core;
using System.Drawing;
using System.IO;
using System.Drawing.Imaging;

internal sealed class ImageStreamConverter : IConvertible<Stream>
{
    public Image Image
    {
        get { return this.image; }
        set { this.image = value; }
    }

    #region IConvertible

    public string MimeType
    {
        get
        {
            ImageFormat num = Image.RawFormat;
            if (num.Equals(ImageFormat.Jpeg))
                return "image/jpeg";
            if (num.Equals(ImageFormat.Png))
                return "image/png";
            if (num.Equals(ImageFormat.Bmp))
                return "image/bmp";
            if (num.Equals(ImageFormat.Gif))
                return "image/gif";
            if (num.Equals(ImageFormat.Tiff))
                return "image/tiff";
            return null;
        }
    }

    public Stream ConvertTo()
    {
        MemoryStream stream = new MemoryStream();
        ImageFormat rawFormat = Image.RawFormat;
        try
        {
            // Formats other than JPEG and PNG are saved as PNG. If saving fails, it is retried as
            // PNG; a failed PNG save returns null.
            if (((rawFormat != ImageFormat.Jpeg) && (rawFormat != ImageFormat.Png)))
            {
                rawFormat = ImageFormat.Png;
            }
            Image.Save(stream, rawFormat);
        }
        catch
        {
            if (rawFormat != ImageFormat.Png)
            {
                this.Image.Save(stream, ImageFormat.Png);
            }
            else
            {
                return null;
            }
        }
        // Rewound so the caller reads from the first byte.
        stream.Seek(0, SeekOrigin.Begin);
        return stream;
    }

    #endregion

    internal ImageStreamConverter(Image objImage)
    {
        this.Image = objImage;
    }

    private Image image;
}
