using System.IO;

namespace GrapeCity.Drawing
{
    /// <summary>A fill of a picture: stretched with offsets, or tiled; the picture's bytes, its content type and link.</summary>
    public class ImageBrush : Brush
    {
        public ImageBrush(Stream stream)
            : this(stream, null)
        {
        }

        public ImageBrush(Stream stream, string contentType)
        {
            if (stream != null)
            {
                using (var ms = new MemoryStream())
                {
                    if (stream.CanSeek) stream.Position = 0;
                    stream.CopyTo(ms);
                    Data = ms.ToArray();
                }
            }
            ContentType = contentType;
        }

        public byte[] Data { get; private set; }

        public string ContentType { get; }

        /// <summary>The file the picture links to, or null.</summary>
        public string Link { get; set; }

        public object Tag { get; set; }

        public double LeftOffset { get; set; }

        public double TopOffset { get; set; }

        public double RightOffset { get; set; }

        public double BottomOffset { get; set; }

        public double HorizontalOffset { get; set; }

        public double VerticalOffset { get; set; }

        public double ScaleX { get; set; } = 1;

        public double ScaleY { get; set; } = 1;

        public RectAlignment Alignment { get; set; }

        public AspectRatio Aspect { get; set; }

        public TileFlipMode TileFlipMode { get; set; }

        /// <summary>True when the picture repeats over the area (a texture), false when it is stretched.</summary>
        public bool Tile { get; set; }

        /// <summary>True when the picture tiles the shape rather than stretching over it.</summary>
        public bool TitlePictureAsTexture { get; set; }

        /// <summary>Reads the linked file's bytes.</summary>
        public void Load()
        {
            if (Data == null && !string.IsNullOrEmpty(Link) && File.Exists(Link)) Data = File.ReadAllBytes(Link);
        }

        public Stream OpenStream() => Data == null ? null : new MemoryStream(Data, false);
    }
}
