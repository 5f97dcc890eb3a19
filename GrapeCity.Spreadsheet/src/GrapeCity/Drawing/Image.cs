using System.IO;

namespace GrapeCity.Drawing
{
    /// <summary>A picture kept as its encoded bytes (a sheet's background picture), with what a host decoded of it.</summary>
    public class Image
    {
        private readonly byte[] data;

        public Image(Stream stream)
        {
            using (var ms = new MemoryStream())
            {
                if (stream.CanSeek) stream.Position = 0;
                stream.CopyTo(ms);
                data = ms.ToArray();
            }
        }

        /// <summary>The encoded picture, as a new stream each time.</summary>
        public Stream Data => new MemoryStream(data, false);

        /// <summary>What a host made of the picture (its decoded image), kept with it; null until then.</summary>
        public object Data2 { get; set; }
    }
}
