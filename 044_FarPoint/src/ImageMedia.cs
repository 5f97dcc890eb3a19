/*
 * Exposes a System.Drawing image as media with a MIME type and a byte stream. The type is found by
 * matching the image's raw format GUID to an installed GDI+ encoder and is cached; when none
 * matches, the empty result makes ContentType report image/png and Data encode PNG, otherwise Data
 * saves in the image's own format.
 */
using GrapeCity.Spreadsheet;
using System;
using System.Drawing.Imaging;
using System.IO;

internal sealed class ImageMedia : IMedia
{
    private System.Drawing.Image _image;
    private string _contentType;

    internal ImageMedia(System.Drawing.Image image)
    {
        this._image = image;
    }

    public string ContentType
    {
        get
        {
            if (this._contentType == null)
            {
                this._contentType = this.GetMimeType();
            }
            return ((this._contentType.Length == 0) ? "image/png" : this._contentType);
        }
    }

    public Stream Data
    {
        get
        {
            if (this._contentType == null)
            {
                this._contentType = this.GetMimeType();
            }
            // Each read creates a new stream owned by the caller, left positioned after the
            // written bytes.
            MemoryStream stream = new MemoryStream();
            if (this._contentType.Length == 0)
            {
                this._image.Save(stream, ImageFormat.Png);
            }
            else
            {
                this._image.Save(stream, this._image.RawFormat);
            }
            return stream;
        }
    }

    private string GetMimeType()
    {
        ImageCodecInfo[] imageEncoders = ImageCodecInfo.GetImageEncoders();
        Guid guid = this._image.RawFormat.Guid;
        foreach (ImageCodecInfo info in imageEncoders)
        {
            if (info.FormatID == guid)
            {
                return info.MimeType;
            }
        }
        return "";
    }
}
