using System.IO;
using GrapeCity.Drawing;

namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>A shape on a sheet: its geometry kind, text, fill and outline, alternative text, and hyperlink.</summary>
    public partial class Shape : DrawingObject, IShape
    {
        public Shape(WorksheetDrawing drawing, ShapeType type)
            : base(drawing)
        {
            Type = type;
            FillFormat = new ShapeFill();
            LineFormat = new ShapeLine();
            Frame = new ShapeTextFrame();
        }

        public ShapeType Type { get; }

        public AutoShapeType AutoShapeType { get; set; }

        public string AlternativeText { get; set; }

        /// <summary>The formula the shape's text or picture follows (a cell reference), or null.</summary>
        public string Formula { get; set; }

        public Font TextFont { get; set; }

        public string Text
        {
            get => Frame.TextRange.Text;
            set => Frame.TextRange.Text = value;
        }

        public bool IsEditingText { get; set; }

        public bool IsEditingFormula { get; set; }

        public bool LockAspectRatio { get; set; }

        /// <summary>True when the shape sizes itself to its text.</summary>
        public bool AutoSize { get; set; }

        public FormControl FormControlType { get; set; }

        public Hyperlink Hyperlink { get; set; }

        public Hyperlink GetHyperlink() => Hyperlink;

        /// <summary>The picture the shape shows (image bytes), or null.</summary>
        public byte[] Picture { get; set; }

        public bool IsSupportedText() => Type != ShapeType.Picture;

        public bool IsSupportedFormula() => true;

        public bool CanDuplicate() => true;

        public virtual Shape Clone()
        {
            var s = (Shape)MemberwiseClone();
            s.FillFormat = new ShapeFill { Visible = FillFormat.Visible, BackColor = FillFormat.BackColor, ForeColor = FillFormat.ForeColor };
            s.LineFormat = new ShapeLine { Visible = LineFormat.Visible, ForeColor = LineFormat.ForeColor, Weight = LineFormat.Weight };
            s.Frame = new ShapeTextFrame();
            s.Frame.TextRange.Text = Frame.TextRange.Text;
            return s;
        }

        internal ShapeFill FillFormat { get; private set; }

        internal ShapeLine LineFormat { get; private set; }

        internal ShapeTextFrame Frame { get; private set; }

        bool IShape.Selected { get => Selected; set { if (value) Select(true); else WorksheetDrawing?.Deselect(this); } }

        public bool Connector => this is ConnectionShape;

        /// <summary>True when the shape was in a group that was ungrouped and may be grouped again.</summary>
        public bool Regroupable => false;

        IConnectorFormat IShapeBase.ConnectorFormat => this as ConnectionShape;

        IControlFormat IShapeBase.ControlFormat => GetControlFormat();

        /// <summary>The form-control settings of the shape (null for a shape that is no form control).</summary>
        protected virtual IControlFormat GetControlFormat() => null;

        IFillFormat IShapeBase.Fill => FillFormat;

        ILineFormat IShapeBase.Line => LineFormat;

        IPictureFormat IShapeBase.PictureFormat => null;

        public ITextFrame TextFrame => Frame;

        IShapes IShapeBase.GroupItems => null;

        IShape IShapeBase.ParentGroup => Parent as IShape;

        IThreeDFormat IShape.ThreeD => null;

        internal sealed class ShapeFill : IFillFormat
        {
            public bool Visible { get; set; } = true;

            public Color BackColor { get; set; }

            public Color ForeColor { get; set; } = Color.FromArgb(0x44, 0x72, 0xC4);

            public GradientColorType GradientColorType => GradientColorType.OneColor;

            public GradientStyle GradientStyle => GradientStyle.Horizontal;

            public int GradientVariant => 1;

            public System.Collections.Generic.IList<SchemeGradientStop> GradientStops { get; } = new System.Collections.Generic.List<SchemeGradientStop>();
        }

        internal sealed class ShapeLine : ILineFormat
        {
            public bool Visible { get; set; } = true;

            public Color ForeColor { get; set; } = Color.FromArgb(0x2F, 0x52, 0x8F);

            public double Weight { get; set; } = 1;
        }

        internal sealed class ShapeTextFrame : ITextFrame, ITextRange
        {
            public ITextRange TextRange => this;

            public string Text { get; set; } = string.Empty;

            public bool HorizontalOverflow { get; set; }

            public bool VerticalOverflow { get; set; }
        }
    }
}
