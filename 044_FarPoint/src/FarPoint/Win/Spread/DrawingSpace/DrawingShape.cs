/*
 * Defines six ready-made drawing shapes on PSShape, each of which builds a fixed GraphicsPath
 * outline in its own unscaled coordinate space and declares bounds that enclose it. Each
 * SetInitialShape override builds the path, calls SetBounds and stores the result in the inherited
 * theShape field. The donut uses two ellipses; the other five use literal point lists with
 * matching point-type arrays under FillMode.Alternate. Copy constructors and Clone return a new
 * object of the same concrete type, and serialization is passed straight to the base. The
 * universal, lightning bolt, banner and heart shapes also override Initialize to apply a 0.7 scale
 * after the base setup.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace FarPoint.Win.Spread.DrawingSpace
{
    /// <summary>
    /// Represents an unspecified shape.
    /// </summary>
    [Serializable]
    public class UniversalNoShape : PSShape, ISerializable
    {
        /// <summary>
        /// Constructs a universal no shape.
        /// </summary>
        public UniversalNoShape()
            : base()
        {
            // nothing
        }

        /// <summary>
        /// Constructs a universal no shape with serialized data.
        /// </summary>
        public UniversalNoShape(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Populates serialized data.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The class declares no fields of its own, so the base state written here is all a
            // deserialized instance gets back, and the serialization constructor reads it through
            // the base constructor.
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Constructs a universal no shape that is a copy of the specified shape.
        /// </summary>
        /// <param name="shape">The existing shape to copy.</param>
        public UniversalNoShape(UniversalNoShape shape)
            : base(shape)
        {
        }

        /// <summary>
        /// Creates a copy of the current shape.
        /// </summary>
        /// <returns>A copy of the current shape.</returns>
        public override object Clone()
        {
            // Cloning goes through the copy constructor, so the copy keeps the concrete
            // UniversalNoShape type while every copied value comes from the base copy constructor.
            return new UniversalNoShape(this);
        }

        /// <summary>
        /// Sets the path and bounds.
        /// </summary>
        protected override void SetInitialShape()
        {
            // The coordinates are in the shape's own unscaled space. The list first traces a round
            // outline from (0, 63.25) back to (0, 63.25), touching x 0 and 128 and y 0, and then
            // continues with further figures that start at (19.5, 66.875) and (101.125, 86.875).
            PointF[] points = {
                                  new PointF(0.0f, 63.25f), new PointF(0.3125f, 56.3125f), new PointF(1.3125f, 49.6875f),
                                  new PointF(2.9375f, 43.375f), new PointF(5.25f, 37.375f), new PointF(8.125f, 31.75f),
                                  new PointF(11.375f, 26.5f), new PointF(15.125f, 21.75f), new PointF(19.25f, 17.375f),
                                  new PointF(23.8125f, 13.5f), new PointF(28.6875f, 10.0625f), new PointF(33.875f, 7.0625f),
                                  new PointF(39.4375f, 4.5625f), new PointF(45.25f, 2.5625f), new PointF(51.1875f, 1.1875f),
                                  new PointF(57.25f, 0.3125f), new PointF(63.4375f, 0.0f), new PointF(65.875f, 0.0f),
                                  new PointF(69.5f, 0.125f), new PointF(73.125f, 0.1875f), new PointF(75.5625f, 0.1875f),
                                  new PointF(80.6875f, 1.5625f), new PointF(85.6875f, 3.3125f), new PointF(90.625f, 5.5f),
                                  new PointF(95.4375f, 8.125f), new PointF(104.375f, 14.375f), new PointF(112.125f, 21.9375f),
                                  new PointF(118.625f, 30.6875f), new PointF(123.6875f, 40.625f), new PointF(125.5625f, 46.0f),
                                  new PointF(126.9375f, 51.5625f), new PointF(127.75f, 57.3125f), new PointF(128.0f, 63.25f),
                                  new PointF(127.375f, 72.3125f), new PointF(125.5f, 80.875f), new PointF(122.5f, 88.875f),
                                  new PointF(118.5f, 96.25f), new PointF(113.625f, 102.9375f), new PointF(107.9375f, 108.875f),
                                  new PointF(101.625f, 114.0625f), new PointF(94.75f, 118.3125f), new PointF(87.4375f, 121.8125f),
                                  new PointF(79.6875f, 124.3125f), new PointF(71.75f, 125.9375f), new PointF(63.75f, 126.4375f),
                                  new PointF(57.5625f, 126.125f), new PointF(51.5f, 125.3125f), new PointF(45.5625f, 123.875f),
                                  new PointF(39.75f, 121.875f), new PointF(34.1875f, 119.375f), new PointF(28.9375f, 116.4375f),
                                  new PointF(24.0f, 113.0f), new PointF(19.4375f, 109.0625f), new PointF(15.25f, 104.75f),
                                  new PointF(11.5f, 99.9375f), new PointF(8.1875f, 94.75f), new PointF(5.3125f, 89.125f),
                                  new PointF(3.0f, 83.125f), new PointF(1.375f, 76.8125f), new PointF(0.3125f, 70.1875f),
                                  new PointF(0.0f, 63.25f), new PointF(19.5f, 66.875f), new PointF(19.75f, 71.3125f),
                                  new PointF(20.4375f, 75.5625f), new PointF(21.625f, 79.625f), new PointF(23.25f, 83.5f),
                                  new PointF(27.625f, 90.5625f), new PointF(33.0625f, 96.5625f), new PointF(39.5f, 101.375f),
                                  new PointF(46.6875f, 105.0f), new PointF(54.3125f, 107.25f), new PointF(62.0625f, 108.0f),
                                  new PointF(64.1875f, 107.9375f), new PointF(67.5625f, 107.625f), new PointF(75.8125f, 106.3125f),
                                  new PointF(79.875f, 105.25f), new PointF(83.375f, 104.0f), new PointF(84.8125f, 103.3125f),
                                  new PointF(85.8125f, 102.5f), new PointF(86.4375f, 101.625f), new PointF(86.625f, 100.6875f),
                                  new PointF(86.5f, 100.0f), new PointF(30.5625f, 44.8125f), new PointF(25.6875f, 40.875f),
                                  new PointF(25.375f, 41.0625f), new PointF(24.6875f, 41.8125f), new PointF(23.25f, 43.5f),
                                  new PointF(21.5f, 47.0625f), new PointF(20.4375f, 50.375f), new PointF(19.875f, 53.8125f),
                                  new PointF(19.625f, 57.9375f), new PointF(19.625f, 59.4375f), new PointF(19.5625f, 61.875f),
                                  new PointF(19.5f, 64.6875f), new PointF(19.5f, 66.875f), new PointF(101.125f, 86.875f),
                                  new PointF(102.3125f, 86.875f), new PointF(103.875f, 83.8125f), new PointF(105.0f, 81.25f),
                                  new PointF(106.0f, 79.0f), new PointF(107.9375f, 70.875f), new PointF(108.5625f, 62.4375f),
                                  new PointF(108.3125f, 58.25f), new PointF(107.6875f, 54.1875f), new PointF(106.5625f, 50.1875f),
                                  new PointF(105.0f, 46.3125f), new PointF(100.9375f, 39.0f), new PointF(95.75f, 32.625f),
                                  new PointF(89.625f, 27.3125f), new PointF(82.75f, 23.25f), new PointF(79.0625f, 21.75f),
                                  new PointF(75.375f, 20.625f), new PointF(71.6875f, 20.0f), new PointF(67.9375f, 19.75f),
                                  new PointF(60.625f, 19.8125f), new PointF(53.4375f, 20.4375f), new PointF(49.9375f, 21.25f),
                                  new PointF(46.625f, 22.4375f), new PointF(43.375f, 24.125f), new PointF(40.3125f, 26.4375f)
                              };

            // Each byte is the GDI+ path point type for the point at the same position in points,
            // and GraphicsPath reads the two arrays in step. Inserting or removing a point
            // therefore means editing this array at the same index.
            byte[] types = {
                               Convert.ToByte(0), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1),
                               Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1),
                               Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1),
                               Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1),
                               Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1),
                               Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1),
                               Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1),
                               Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1),
                               Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1),
                               Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1),
                               Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1),
                               Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1),
                               Convert.ToByte(129), Convert.ToByte(0), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1),
                               Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1),
                               Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1),
                               Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1),
                               Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1),
                               Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1),
                               Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(129),
                               Convert.ToByte(0), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1),
                               Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1),
                               Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1),
                               Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1),
                               Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(129)
                           };

            // The bounds match the coordinate space of the points, which run from 0 to 128 in x
            // and from 0 to about 126.44 in y, so a 128 by 128 box encloses them.
            SetBounds(0, 0, 128, 128);
            // FillMode.Alternate fills by the even-odd rule, so an area enclosed by two of the
            // path's figures is left unfilled rather than painted solid.
            GraphicsPath path = new GraphicsPath(points, types, FillMode.Alternate);
            // The point and type arrays are locals, so after this assignment the path in theShape
            // is the only record of the outline.
            theShape = path;
        }

        /// <summary>
        /// Initializes shape settings.
        /// </summary>
        protected override void Initialize()
        {
            // Base initialization runs first, so the scale below acts on whatever state the base
            // setup leaves.
            base.Initialize();
            // Using the same 0.7 factor on both axes keeps the width-to-height proportions of the
            // outline.
            Scale(0.7f, 0.7f);
        }
    }

    /// <summary>
    /// Represents a lightning bolt shape.
    /// </summary>
    [Serializable]
    public class LightningBoltShape : PSShape, ISerializable
    {
        /// <summary>
        /// Constructs a lightning bolt shape.
        /// </summary>
        public LightningBoltShape()
            : base()
        {
            // nothing
        }

        /// <summary>
        /// Constructs a lightning bolt shape with serialized data.
        /// </summary>
        public LightningBoltShape(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Populates serialized data.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Only base state is written, because the bolt's geometry comes from the fixed
            // coordinates in SetInitialShape rather than from fields of this class.
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Constructs a lightning bolt shape that is a copy of the specified shape.
        /// </summary>
        /// <param name="shape">The existing shape to copy.</param>
        public LightningBoltShape(LightningBoltShape shape)
            : base(shape)
        {
        }

        /// <summary>
        /// Creates a copy of the current shape.
        /// </summary>
        /// <returns>A copy of the current shape.</returns>
        public override object Clone()
        {
            // The copy constructor does the work, so the clone is a LightningBoltShape carrying
            // the state the base copy constructor duplicates.
            return new LightningBoltShape(this);
        }

        /// <summary>
        /// Sets the path and bounds.
        /// </summary>
        protected override void SetInitialShape()
        {
            // Eleven vertices trace the zigzag as straight segments. The path starts at the
            // upper-right tip (105.85, 3.14), alternates inner and outer corners down to the lower
            // point near (0.15, 186.99), and climbs back up the other edge to (50.95, 0).
            PointF[] points = {
                                  new PointF(105.85f, 3.141249f), new PointF(59.44814f, 51.74838f), new PointF(92.01154f, 59.51893f), 
                                  new PointF(40.26517f, 113.7473f), new PointF(60.87015f, 122.5098f), new PointF(0.1526985f, 186.9887f), 
                                  new PointF(20.60498f, 138.5468f), new PointF(0.0f, 129.7843f), new PointF(29.4139f, 83.49191f), 
                                  new PointF(0.7825813f, 76.71331f), new PointF(50.95416f, 0f)
                              };

            // The eleven entries pair one-to-one with the eleven vertices. Only the first and last
            // differ from the middle ones, so adding a vertex means inserting another middle value
            // at the matching position.
            byte[] types = { 
                               Convert.ToByte(0), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1), 
                               Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1), 
                               Convert.ToByte(161)
                           };

            // The points reach x 105.85 and y about 186.99, so rounding up gives the 106 by 187
            // bounds, taller than wide like the bolt itself.
            SetBounds(0, 0, 106, 187);
            // For a single figure that does not cross itself, the even-odd rule fills the whole
            // interior, the same as a winding fill would.
            GraphicsPath path = new GraphicsPath(points, types, FillMode.Alternate);
            // After this assignment the bolt path lives only in theShape; the arrays are not kept.
            theShape = path;
        }

        /// <summary>
        /// Initializes shape settings.
        /// </summary>
        protected override void Initialize()
        {
            // The base setup must come before the scale, in the same order as the other scaled
            // shapes in this file.
            base.Initialize();
            // The bolt is scaled by the same 0.7 factor as the other point-list shapes, so their
            // relative sizes follow their design coordinates.
            Scale(0.7f, 0.7f);
        }
    }

    /// <summary>
    /// Represents a donut shape.
    /// </summary>
    [Serializable]
    public class DonutShape : PSShape, ISerializable
    {
        /// <summary>
        /// Constructs a donut shape.
        /// </summary>
        public DonutShape()
            : base()
        {
            // nothing
        }

        /// <summary>
        /// Constructs a donut shape with serialized data.
        /// </summary>
        public DonutShape(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Populates serialized data.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // As with the other shapes, only base state is written; both ellipses are recreated
            // from constants in SetInitialShape.
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Constructs a donut shape that is a copy of the specified shape.
        /// </summary>
        /// <param name="shape">The existing shape to copy.</param>
        public DonutShape(DonutShape shape)
            : base(shape)
        {
        }

        /// <summary>
        /// Creates a copy of the current shape.
        /// </summary>
        /// <returns>A copy of the current shape.</returns>
        public override object Clone()
        {
            // The clone keeps the DonutShape type; the base copy constructor supplies the copied
            // state.
            return new DonutShape(this);
        }

        /// <summary>
        /// Sets the path and bounds.
        /// </summary>
        protected override void SetInitialShape()
        {
            // The outer ellipse is inscribed in a 100 by 100 square at the origin, which makes it
            // a circle of radius 50 centred at (50, 50).
            Rectangle rectangle = new Rectangle(0, 0, 100, 100);
            // A GraphicsPath built without arguments uses FillMode.Alternate, which is what makes
            // the second ellipse a hole rather than a second filled disc.
            GraphicsPath path = new GraphicsPath();

            // Each AddEllipse call adds a separate closed figure, so the two circles are
            // independent figures in one path.
            path.AddEllipse(rectangle);
            // Inflating by -25 moves every edge 25 inward, so (0, 0, 100, 100) becomes (25, 25,
            // 50, 50): a circle of radius 25 with the same centre, leaving a ring 25 units thick.
            // An inflate of -50 would leave a zero-size inner rectangle.
            rectangle = Rectangle.Inflate(rectangle, -25, -25);
            // Under the even-odd rule, the area inside both circles is enclosed twice and stays
            // unfilled, which produces the hole.
            path.AddEllipse(rectangle);

            // The bounds equal the outer square, because the inner circle lies entirely inside it.
            SetBounds(0, 0, 100, 100);
            // DonutShape does not override Initialize, so unlike the universal, bolt, banner and
            // heart shapes it adds no 0.7 scale to the base setup.
            theShape = path;
        }
    }

    /// <summary>
    /// Represents a banner shape.
    /// </summary>
    [Serializable]
    public class BannerShape : PSShape, ISerializable
    {
        /// <summary>
        /// Constructs a banner shape.
        /// </summary>
        public BannerShape()
            : base()
        {
            // nothing
        }

        /// <summary>
        /// Constructs a banner shape with serialized data.
        /// </summary>
        public BannerShape(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Populates serialized data.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // No banner-specific data exists to save; the base serialization covers everything the
            // class holds.
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Constructs a banner shape that is a copy of the specified shape.
        /// </summary>
        /// <param name="shape">The existing shape to copy.</param>
        public BannerShape(BannerShape shape)
            : base(shape)
        {
        }

        /// <summary>
        /// Creates a copy of the current shape.
        /// </summary>
        /// <returns>A copy of the current shape.</returns>
        public override object Clone()
        {
            // Cloning relies on the copy constructor, which passes the source to the base copy
            // constructor, and returns a BannerShape.
            return new BannerShape(this);
        }

        /// <summary>
        /// Sets the path and bounds.
        /// </summary>
        protected override void SetInitialShape()
        {
            // The banner is one figure. It starts at (75.94, 121.94) and follows the wavy lower
            // edge left to (0, 107.81), up the left side at x 0 to y 19, and across the wavy top
            // to the right side at x 198.75. It then runs down to about y 109.6 and back along the
            // lower edge to the starting point, which is repeated as the last entry.
            PointF[] points = {
                                  new PointF(75.9375f, 121.9375f), new PointF(60.5625f, 125.4375f), new PointF(53.0f, 126.9375f), 
                                  new PointF(44.9375f, 127.4375f), new PointF(36.8125f, 127.0625f), new PointF(29.25f, 125.875f), 
                                  new PointF(21.8125f, 123.6875f), new PointF(13.9375f, 120.1875f), new PointF(12.375f, 119.375f), 
                                  new PointF(10.4375f, 118.375f), new PointF(6.25f, 116.125f), new PointF(2.75f, 114.1875f), 
                                  new PointF(1.6875f, 113.5f), new PointF(1.3125f, 113.125f), new PointF(0.0f, 107.8125f), 
                                  new PointF(0.0f, 19.0f), new PointF(4.1875f, 19.5625f), new PointF(7.75f, 21.0f), 
                                  new PointF(11.25f, 22.9375f), new PointF(15.25f, 24.875f), new PointF(22.8125f, 27.9375f), 
                                  new PointF(29.9375f, 30.25f), new PointF(37.1875f, 31.6875f), new PointF(44.9375f, 32.125f), 
                                  new PointF(52.625f, 31.625f), new PointF(59.9375f, 30.0625f), new PointF(74.6875f, 26.625f), 
                                  new PointF(127.875f, 5.4375f), new PointF(160.75f, 0.125f), new PointF(162.625f, 0.25f), 
                                  new PointF(165.5f, 0.875f), new PointF(169.0625f, 1.875f), new PointF(173.125f, 3.25f), 
                                  new PointF(181.8125f, 6.75f), new PointF(190.125f, 11.0f), new PointF(193.625f, 13.25f), 
                                  new PointF(196.3125f, 15.4375f), new PointF(198.125f, 17.5625f), new PointF(198.75f, 19.5625f), 
                                  new PointF(198.75f, 109.625f), new PointF(198.25f, 110.5f), new PointF(197.4375f, 111.375f), 
                                  new PointF(196.8125f, 111.5625f), new PointF(196.5f, 111.4375f), new PointF(196.1875f, 111.375f), 
                                  new PointF(187.5f, 105.5f), new PointF(178.75f, 100.9375f), new PointF(174.3125f, 99.25f), 
                                  new PointF(169.75f, 98.0625f), new PointF(165.0f, 97.3125f), new PointF(160.125f, 97.0625f), 
                                  new PointF(152.375f, 97.1875f), new PointF(144.0625f, 97.6875f), new PointF(135.9375f, 98.8125f), 
                                  new PointF(132.3125f, 99.6875f), new PointF(129.125f, 100.75f), new PointF(75.9375f, 121.9375f)
                              };

            // Unlike HeartShape and CrescentShape, this array is written out literally rather than
            // filled by a loop, so it must be edited together with the point list, entry for
            // entry.
            byte[] types = {
                               Convert.ToByte(0), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1),
                               Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1),
                               Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1),
                               Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1),
                               Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1),
                               Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1),
                               Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1),
                               Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1),
                               Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1),
                               Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1),
                               Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1), Convert.ToByte(1),
                               Convert.ToByte(1), Convert.ToByte(129)
                           };

            // The outline reaches x 198.75 and y about 127.44, so 200 by 128 encloses it with a
            // small margin on the right.
            SetBounds(0, 0, 200, 128);
            // With a single outline, the even-odd fill paints the whole banner body.
            GraphicsPath path = new GraphicsPath(points, types, FillMode.Alternate);
            // The local arrays are dropped after this point; theShape holds the finished banner
            // path.
            theShape = path;
        }

        /// <summary>
        /// Initializes shape settings.
        /// </summary>
        protected override void Initialize()
        {
            // The base initialization comes first so that the scale applies on top of it.
            base.Initialize();
            // The banner's 200 by 128 design size keeps its proportions under the equal 0.7 factor
            // on both axes.
            Scale(0.7f, 0.7f);
        }
    }

    /// <summary>
    /// Represents a heart shape.
    /// </summary>
    [Serializable]
    public class HeartShape : PSShape, ISerializable
    {
        /// <summary>
        /// Constructs a heart shape.
        /// </summary>
        public HeartShape()
            : base()
        {
            // nothing
        }

        /// <summary>
        /// Constructs a heart shape with serialized data.
        /// </summary>
        public HeartShape(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Populates serialized data.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Serialization is left entirely to the base, since the heart adds no fields.
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Constructs a heart shape that is a copy of the specified shape.
        /// </summary>
        /// <param name="shape">The existing shape to copy.</param>
        public HeartShape(HeartShape shape)
            : base(shape)
        {
        }

        /// <summary>
        /// Creates a copy of the current shape.
        /// </summary>
        /// <returns>A copy of the current shape.</returns>
        public override object Clone()
        {
            // The clone is a new HeartShape built by the copy constructor from this instance.
            return new HeartShape(this);
        }

        /// <summary>
        /// Sets the path and bounds.
        /// </summary>
        protected override void SetInitialShape()
        {
            // The outline starts at the right lobe's widest point (170.81, 39.75) and runs down to
            // the bottom tip at (85.44, 153). It climbs the left side, goes over the left lobe,
            // dips to the notch near (85.44, 31.75) between the lobes, and returns over the right
            // lobe to the starting point, which appears again at the end.
            PointF[] points = {
                                  new PointF(170.8125f, 39.75f), new PointF(170.25f, 45.375f), new PointF(168.5625f, 51.5f), 
                                  new PointF(165.8125f, 58.0625f), new PointF(161.9375f, 65.0625f), new PointF(153.3125f, 77.3125f), 
                                  new PointF(143.25f, 88.125f), new PointF(132.375f, 98.5f), new PointF(122.5f, 108.1875f), 
                                  new PointF(113.75f, 117.3125f), new PointF(106.0f, 125.75f), new PointF(99.25f, 133.5f), 
                                  new PointF(93.625f, 140.625f), new PointF(89.0f, 147.125f), new PointF(85.4375f, 153.0f), 
                                  new PointF(81.875f, 147.125f), new PointF(77.1875f, 140.625f), new PointF(71.5f, 133.5f), 
                                  new PointF(64.8125f, 125.75f), new PointF(57.0f, 117.3125f), new PointF(48.1875f, 108.1875f), 
                                  new PointF(38.3125f, 98.5f), new PointF(27.375f, 88.125f), new PointF(17.3125f, 77.3125f), 
                                  new PointF(8.6875f, 65.0625f), new PointF(4.875f, 58.0625f), new PointF(2.1875f, 51.5f), 
                                  new PointF(0.5625f, 45.375f), new PointF(0.0f, 39.75f), new PointF(0.6875f, 32.5625f), 
                                  new PointF(2.75f, 25.75f), new PointF(6.25f, 19.3125f), new PointF(11.0625f, 13.25f), 
                                  new PointF(14.3125f, 10.125f), new PointF(17.8125f, 7.5f), new PointF(21.5f, 5.1875f), 
                                  new PointF(25.4375f, 3.375f), new PointF(29.5625f, 1.875f), new PointF(33.9375f, 0.875f), 
                                  new PointF(38.5f, 0.25f), new PointF(43.3125f, 0.0f), new PointF(48.0f, 0.1875f), 
                                  new PointF(52.5f, 0.8125f), new PointF(56.75f, 1.8125f), new PointF(60.75f, 3.1875f), 
                                  new PointF(64.5625f, 5.0f), new PointF(68.125f, 7.125f), new PointF(71.4375f, 9.75f), 
                                  new PointF(74.5625f, 12.6875f), new PointF(79.3125f, 18.5f), new PointF(82.75f, 24.6875f), 
                                  new PointF(84.75f, 31.375f), new PointF(85.4375f, 31.75f), new PointF(86.125f, 31.375f), 
                                  new PointF(88.0625f, 24.6875f), new PointF(91.375f, 18.5f), new PointF(96.0625f, 12.6875f), 
                                  new PointF(99.125f, 9.75f), new PointF(102.5f, 7.125f), new PointF(106.0625f, 5.0f), 
                                  new PointF(109.8125f, 3.1875f), new PointF(113.875f, 1.8125f), new PointF(118.125f, 0.8125f), 
                                  new PointF(122.625f, 0.1875f), new PointF(127.3125f, 0.0f), new PointF(132.125f, 0.25f), 
                                  new PointF(136.6875f, 0.875f), new PointF(141.0625f, 1.875f), new PointF(145.25f, 3.375f), 
                                  new PointF(149.125f, 5.1875f), new PointF(152.8125f, 7.5f), new PointF(156.3125f, 10.125f), 
                                  new PointF(159.5625f, 13.25f), new PointF(164.5f, 19.3125f), new PointF(168.0f, 25.75f), 
                                  new PointF(170.125f, 32.5625f), new PointF(170.8125f, 39.75f)
                              };

            // Instead of a literal table, the type array is sized by a literal, so changing the
            // number of points means updating 77 here, in the loop bound and in the final index
            // below.
            byte[] types = new byte[77];
            // The loop bound repeats the length instead of using types.Length, so the two numbers
            // must change together.
            for (int i = 0; i < 77; ++i)
            {
                // Every entry first gets the same middle value; only the two endpoints are
                // overwritten afterwards.
                types[i] = Convert.ToByte(1);
            }
            // The first point gets a different type from the rest, and this must happen after the
            // loop, or the loop would overwrite it.
            types[0] = Convert.ToByte(0);
            // Index 76 is the last slot of the 77-entry array, so this overwrite applies to the
            // final, repeated point of the outline.
            types[76] = Convert.ToByte(129);

            // The points span x 0 to 170.81 and y 0 to 153, so bounds of 171 by 153 enclose the
            // heart.
            SetBounds(0, 0, 171, 153);
            // The heart is a single figure, so the even-odd rule fills its whole interior.
            GraphicsPath path = new GraphicsPath(points, types, FillMode.Alternate);
            // From here on, theShape is the only holder of the heart geometry.
            theShape = path;
        }

        /// <summary>
        /// Initializes shape settings.
        /// </summary>
        protected override void Initialize()
        {
            // As with the other scaled shapes, the base setup runs before the scale.
            base.Initialize();
            // The equal 0.7 factors shrink the 171 by 153 design without changing its
            // width-to-height ratio.
            Scale(0.7f, 0.7f);
        }
    }

    /// <summary>
    /// Represents a crescent shape.
    /// </summary>
    [Serializable]
    public class CrescentShape : PSShape, ISerializable
    {
        /// <summary>
        /// Constructs a crescent shape.
        /// </summary>
        public CrescentShape()
            : base()
        {
            // nothing
        }

        /// <summary>
        /// Constructs a crescent shape with serialized data.
        /// </summary>
        public CrescentShape(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Populates serialized data.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The crescent keeps no state of its own, so the base data is all that is serialized.
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Constructs a crescent shape that is a copy of the specified shape.
        /// </summary>
        /// <param name="shape">The existing shape to copy.</param>
        public CrescentShape(CrescentShape shape)
            : base(shape)
        {
        }

        /// <summary>
        /// Creates a copy of the current shape.
        /// </summary>
        /// <returns>A copy of the current shape.</returns>
        public override object Clone()
        {
            // The copy constructor produces the clone, so it stays a CrescentShape.
            return new CrescentShape(this);
        }

        /// <summary>
        /// Sets the path and bounds.
        /// </summary>
        protected override void SetInitialShape()
        {
            // The outline follows the outer arc from the bottom point (54.94, 99), round the left
            // side to the top (54.94, 0) and the upper horn near (73, 2.88). It then follows the
            // inner arc in to (36.13, 49.63) and out to the lower horn at (73, 96.13), closing at
            // the start, so the crescent is one figure rather than a disc with a hole.
            PointF[] points = {
                                  new PointF(54.9375f, 99.0f), new PointF(49.375f, 98.75f), new PointF(44.0625f, 98.125f), 
                                  new PointF(38.875f, 97.0f), new PointF(33.9375f, 95.375f), new PointF(29.1875f, 93.375f), 
                                  new PointF(24.6875f, 90.875f), new PointF(20.3125f, 88.0f), new PointF(16.1875f, 84.625f), 
                                  new PointF(12.375f, 80.9375f), new PointF(9.125f, 77.0625f), new PointF(6.3125f, 73.0f), 
                                  new PointF(4.0625f, 68.6875f), new PointF(2.3125f, 64.25f), new PointF(1.0f, 59.5625f), 
                                  new PointF(0.25f, 54.6875f), new PointF(0.0f, 49.625f), new PointF(0.25f, 44.5625f), 
                                  new PointF(1.0f, 39.6875f), new PointF(2.25f, 35.0f), new PointF(4.0f, 30.5f), 
                                  new PointF(6.3125f, 26.1875f), new PointF(9.0625f, 22.125f), new PointF(12.3125f, 18.1875f), 
                                  new PointF(16.0625f, 14.5f), new PointF(20.1875f, 11.125f), new PointF(24.5f, 8.1875f), 
                                  new PointF(29.0625f, 5.6875f), new PointF(33.8125f, 3.6875f), new PointF(38.75f, 2.0625f), 
                                  new PointF(43.9375f, 0.9375f), new PointF(49.3125f, 0.25f), new PointF(54.9375f, 0.0f), 
                                  new PointF(64.25f, 0.75f), new PointF(73.0f, 2.875f), new PointF(65.1875f, 5.9375f), 
                                  new PointF(58.1875f, 9.9375f), new PointF(51.875f, 14.875f), new PointF(46.375f, 20.6875f), 
                                  new PointF(41.875f, 27.25f), new PointF(38.6875f, 34.25f), new PointF(36.75f, 41.6875f), 
                                  new PointF(36.125f, 49.625f), new PointF(36.75f, 57.375f), new PointF(38.75f, 64.75f), 
                                  new PointF(42.0f, 71.75f), new PointF(46.5f, 78.3125f), new PointF(52.0625f, 84.25f), 
                                  new PointF(58.3125f, 89.1875f), new PointF(65.3125f, 93.125f), new PointF(73.0f, 96.125f), 
                                  new PointF(64.25f, 98.3125f), new PointF(54.9375f, 99.0f)
                              };

            // As in HeartShape, the length 53 is a literal repeated in the loop bound and the
            // final index, so all three must change together when points are added or removed.
            byte[] types = new byte[53];
            for (int i = 0; i < 53; ++i)
            {
                // All entries start with the same middle value before the endpoints are set.
                types[i] = Convert.ToByte(1);
            }
            // This is set after the loop so that the loop cannot overwrite the first point's type.
            types[0] = Convert.ToByte(0);
            // Index 52 is the last slot of the 53-entry array, so this sets the type of the final,
            // repeated point.
            types[52] = Convert.ToByte(129);

            // The points reach x 73 and y 99, so 75 by 100 leaves a small margin beyond the horns
            // and the bottom.
            SetBounds(0, 0, 75, 100);
            // The even-odd fill paints the single crescent figure solid between its outer and
            // inner arcs.
            GraphicsPath path = new GraphicsPath(points, types, FillMode.Alternate);
            // CrescentShape does not override Initialize, so it keeps the base initialization
            // without the 0.7 scale that the other point-list shapes add.
            theShape = path;
        }
    }
}
