using System;
using System.IO;
using System.Net;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// A picture an image formula names by its address (a web address or a file): loaded when first shown, then kept
    /// as an image brush; the part of it shown (clip) and its place in the cell. As a value it is its alternative text,
    /// or #VALUE! when the picture cannot be had.
    /// </summary>
    public class WebImage : CellImage, IReadonlyPrimitiveValue
    {
        public WebImage(string value, object worksheet)
        {
            Value = value;
            Worksheet = worksheet;
        }

        /// <summary>The address of the picture.</summary>
        public string Value { get; }

        /// <summary>The sheet of the cell holding the picture.</summary>
        public object Worksheet { get; set; }

        /// <summary>True once loaded, false when loading failed, null before.</summary>
        public bool? Connected { get; private set; }

        /// <summary>True when the loaded data is a picture that can be drawn, false when not; null before it was tried.</summary>
        public bool? IsPaintable { get; set; }

        /// <summary>The loaded picture (an <see cref="ImageBrush"/>), or null.</summary>
        public object Data { get; private set; }

        public int ClipX { get; set; }

        public int ClipY { get; set; }

        public int ClipWidth { get; set; } = int.MaxValue;

        public int ClipHeight { get; set; } = int.MaxValue;

        public VerticalAlignment VAlign { get; set; } = VerticalAlignment.Center;

        public HorizontalAlignment HAlign { get; set; } = HorizontalAlignment.Center;

        /// <summary>
        /// Loads the picture once (from a file, or over the web); false when image formulas are off
        /// (<paramref name="enabled"/> false) or the picture cannot be had. <paramref name="reload"/> tries again after a failure.
        /// </summary>
        public bool Load(bool reload, bool enabled)
        {
            if (!enabled || string.IsNullOrEmpty(Value)) return false;
            if (Connected.HasValue && (Connected.Value || !reload)) return Connected.Value;
            try
            {
                byte[] bytes;
                if (Uri.TryCreate(Value, UriKind.Absolute, out var uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
                    using (var client = new WebClient()) bytes = client.DownloadData(uri);
                else
                    bytes = File.ReadAllBytes(uri != null && uri.IsFile ? uri.LocalPath : Value);
                Data = new ImageBrush(new MemoryStream(bytes)) { Link = Value };
                Connected = true;
            }
            catch (Exception e) when (e is WebException || e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
            {
                Data = null;
                Connected = false;
            }
            return Connected.Value;
        }

        PrimitiveValueType IReadonlyPrimitiveValue.ValueType => Connected == false ? PrimitiveValueType.Error : PrimitiveValueType.Text;

        object IReadonlyPrimitiveValue.GetObject(IEvaluationContext context, bool coerce) => this;

        string IReadonlyPrimitiveValue.GetText(IEvaluationContext context, bool coerce) => AlternativeText ?? string.Empty;

        double IReadonlyPrimitiveValue.GetNumber(IEvaluationContext context, bool coerce) => 0;

        bool IReadonlyPrimitiveValue.GetLogical(IEvaluationContext context, bool coerce) => false;

        CalcError IReadonlyPrimitiveValue.GetError(IEvaluationContext context) => Connected == false ? CalcError.Value : CalcError.None;

        DateTime IReadonlyPrimitiveValue.GetDate(IEvaluationContext context, bool coerce) => DateTime.MinValue;

        TimeSpan IReadonlyPrimitiveValue.GetTime(IEvaluationContext context, bool coerce) => TimeSpan.Zero;
    }
}
