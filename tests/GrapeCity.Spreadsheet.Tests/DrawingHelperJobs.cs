/*
 * Checks the geometry and imaging helpers: rotating rectangle corners and measuring their extent,
 * angle normalisation, picture formatting, and HSL round trips. The picture test saves a 100 by 50
 * PNG to a memory stream and inserts it with a shape command. It then sets crop and colour on the
 * picture's Graphic and reads and writes them through IShapeBase.PictureFormat, so the two views
 * must stay in step. The same stream's bytes later become a user picture fill on a plain
 * autoshape.
 */
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Imaging;
using Xunit;

namespace GrapeCity.Spreadsheet.Tests
{
    public class DrawingHelperJobs
    {
        [Fact]
        public void RotatingARectangleAQuarterTurnSwapsItsBounds()
        {
            // A 40 by 20 rectangle turned a quarter turn about its centre (20, 10) spans x 10..30
            // and y −10..30; rounding removes the residue of the sine and cosine of π/2.
            var corners = GeometryHelper.Rotate(new Rectangle(0, 0, 40, 20), System.Math.PI / 2);
            GeometryHelper.MinMax(corners, out double minX, out double maxX, out double minY, out double maxY);
            Assert.Equal((10.0, 30.0, -10.0, 30.0), (System.Math.Round(minX, 6), System.Math.Round(maxX, 6), System.Math.Round(minY, 6), System.Math.Round(maxY, 6)));
            // Negative angles wrap into the positive range: −90 + 360 = 270.
            Assert.Equal(270.0, GeometryHelper.ToPositiveDegree(-90));
            // A vector from the origin along positive y measures 90 degrees.
            Assert.Equal(90.0, GeometryHelper.CalculateAngle(new Point(0, 0), new Point(0, 5)));
        }

        [Fact]
        public void PicturesAndPictureFillsAnswerTheFormatTheirGraphicKeeps()
        {
            var sheet = (Worksheet)new WorkbookSet().Workbooks.Add().ActiveSheet;
            var image = new System.IO.MemoryStream();
            // The bitmap is disposed after saving; only the encoded PNG bytes in the stream are
            // used from here on.
            using (var bitmap = new System.Drawing.Bitmap(100, 50)) bitmap.Save(image, System.Drawing.Imaging.ImageFormat.Png);
            image.Position = 0;
            Assert.True(new Commands.ShapeActionsCommand(sheet, image).Execute().Success);
            var picture = (Spreadsheet.Drawing.Picture)sheet.Drawing[0];
            // Cropping 20 on the left and 30 on the right removes half of the image's width.
            picture.Graphic.CropLeft = 20;
            picture.Graphic.CropRight = 30;
            picture.Graphic.Brightness = 0.7;
            picture.Graphic.ColorType = Spreadsheet.Drawing.PictureColorType.Grayscale;

            var format = ((Spreadsheet.Drawing.IShapeBase)picture).PictureFormat;
            Assert.Equal(0.7, format.Brightness);
            Assert.Equal(Spreadsheet.Drawing.PictureColorType.Grayscale, format.ColorType);
            Assert.Equal(picture.Bounds.Width * 2, format.Crop.PictureWidth, 6);     // half the image is cut away
            // The left crop shows up on the brush as a negative left offset of 0.2.
            Assert.Equal(-0.2, picture.PictureBrush.LeftOffset, 6);
            format.Contrast = 0.8;
            Assert.Equal(0.8, picture.Graphic.Contrast);
            format.Crop.PictureOffsetX = 0;                                          // the image centred: a quarter off each side
            Assert.Equal((25, 25), (picture.Graphic.CropLeft, picture.Graphic.CropRight));

            // A plain autoshape has no PictureFormat until its fill becomes a user picture.
            var box = sheet.Drawing.CreateNewShape(Spreadsheet.Drawing.ShapeType.AutoShape, new Rectangle(0, 0, 80, 40));
            Assert.Null(((Spreadsheet.Drawing.IShapeBase)box).PictureFormat);
            ((Spreadsheet.Drawing.IShapeBase)box).Fill.UserPicture(image.ToArray());
            var fill = ((Spreadsheet.Drawing.IShapeBase)box).PictureFormat;
            fill.Brightness = 0.3;
            Assert.Equal(0.3, ((Spreadsheet.Drawing.IShapeBase)box).PictureFormat.Brightness);
            // Nothing is cropped on the fill, so the picture width equals the box's width of 80.
            Assert.Equal(80, fill.Crop.PictureWidth, 6);
        }

        [Fact]
        public void HslColorsGoBackToTheirRgb()
        {
            // For RGB (200, 120, 40), max is 200 and min is 40, so hue = 60 × (120 − 40) / (200 −
            // 40) = 30 degrees; converting back must give the identical ARGB.
            int argb = System.Drawing.Color.FromArgb(255, 200, 120, 40).ToArgb();
            var hsl = HslColor.FromRGB(argb);
            Assert.Equal(30f, hsl.Hue, 3);
            Assert.Equal(argb, hsl.ToArgb());
        }
    }
}
