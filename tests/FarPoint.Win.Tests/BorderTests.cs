/*
 * Paints each border kind into a fresh white 40 by 30 bitmap and checks single pixels for its edge
 * colors. It then checks that borders compare by value and by kind, that named side styles set
 * their pens, and that a border survives its XML form. Paint and Same are the shared helpers, and
 * every pixel check compares ARGB integers. Applied opens the border editor on a border, clicks
 * its Apply button, and returns whatever border the ApplyChanged event carried.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using FarPoint.Win;
using Xunit;

public class BorderTests
{
    /// <summary>
    /// The bitmap is cleared to white before the border paints, so any pixel the border leaves
    /// alone reads as white. The border's rectangle spans the whole bitmap, so its edges fall on x
    /// 0 and 39 and on y 0 and 29. The caller disposes the returned bitmap.
    /// </summary>
    private static Bitmap Paint(IBorder border)
    {
        Bitmap bmp = new Bitmap(40, 30);
        using (Graphics g = Graphics.FromImage(bmp))
        {
            g.Clear(Color.White);
            border.Paint(g, 0, 0, 40, 30);
        }
        return bmp;
    }

    /// <summary>
    /// Compares by ARGB because Color equality also compares names, and a color read back with
    /// GetPixel is never the named Color.Red.
    /// </summary>
    private static bool Same(Color a, Color b)
    {
        return a.ToArgb() == b.ToArgb();
    }

    // The border the editor, opened on the given one, hands out when its Apply button is clicked.
    private static IBorder Applied(IBorder border)
    {
        // Stays null if the event never fires; the editor is disposed before the result is
        // returned.
        IBorder applied = null;
        using (BorderEditorUI ui = new BorderEditorUI(border))
        {
            ui.ApplyChanged += (s, e) => applied = e.Border;
            // The form is shown first because PerformClick raises Click only on a button that can
            // be selected.
            ui.Show();
            ((System.Windows.Forms.Button)ui.Controls["ApplyButton"]).PerformClick();
        }
        return applied;
    }

    [Fact]
    public void BevelLineCompoundAndComplexBordersPaintTheirEdges()
    {
        // Lowered bevel: the top row (y 0) takes the second color, the bottom row (y 29) takes the
        // first, and the middle row stays white.
        using (Bitmap bmp = Paint(new BevelBorder(BevelBorderType.Lowered, Color.Yellow, Color.Blue, 1)))
        {
            Assert.True(Same(Color.Blue, bmp.GetPixel(20, 0)));
            Assert.True(Same(Color.Yellow, bmp.GetPixel(20, 29)));
            Assert.True(Same(Color.White, bmp.GetPixel(20, 15)));
        }
        // A width of 2 fills columns 0 and 1 on the left edge, while column 5 lies inside the
        // border and stays white.
        using (Bitmap bmp = Paint(new LineBorder(Color.Red, 2)))
        {
            Assert.True(Same(Color.Red, bmp.GetPixel(0, 15)));
            Assert.True(Same(Color.Red, bmp.GetPixel(1, 15)));
            Assert.True(Same(Color.White, bmp.GetPixel(5, 15)));
        }
        // The outer red line sits at x 0, the 2-pixel blue gap at x 1 and 2, and the inner green
        // line at x 3.
        using (Bitmap bmp = Paint(new CompoundBorder(new LineBorder(Color.Red, 1), new LineBorder(Color.Green, 1), 2, Color.Blue)))
        {
            Assert.True(Same(Color.Red, bmp.GetPixel(0, 15)));
            Assert.True(Same(Color.Blue, bmp.GetPixel(1, 15)));
            Assert.True(Same(Color.Green, bmp.GetPixel(3, 15)));
        }
        ComplexBorderSide none = new ComplexBorderSide(ComplexBorderSideStyle.None);
        // Only the left side is a thick line, so the top middle and the right edge, whose sides
        // are None, stay white.
        using (Bitmap bmp = Paint(new ComplexBorder(new ComplexBorderSide(ComplexBorderSideStyle.ThickLine, Color.Red), none, none, none)))
        {
            Assert.True(Same(Color.Red, bmp.GetPixel(1, 15)));
            Assert.True(Same(Color.White, bmp.GetPixel(20, 0)));
            Assert.True(Same(Color.White, bmp.GetPixel(39, 15)));
        }
    }

    [Fact]
    public void RoundedCornersStayInTheCornerAndTheEditorAppliesItsBorder()
    {
        // The corner pixel (1,1) is red while (6,6), just inside a corner of radius 4, stays
        // white, so the curve does not spread into the inside.
        using (Bitmap bmp = Paint(new RoundedLineBorder(Color.Red, 4)))
        {
            Assert.True(Same(Color.Red, bmp.GetPixel(1, 1)));
            Assert.True(Same(Color.White, bmp.GetPixel(6, 6)));
        }
        // The editor must hand back a border equal to the one it was opened on, for both a single
        // line and a compound border.
        Assert.Equal(new LineBorder(Color.Red, 2), Applied(new LineBorder(Color.Red, 2)));
        CompoundBorder lines = new CompoundBorder(new LineBorder(Color.Red, 1), new LineBorder(Color.Green, 2));
        Assert.Equal(lines, Applied(lines));
    }

    [Fact]
    public void BordersCompareByValueAndNeverEqualAnotherKind()
    {
        // Equality goes by value, and CompareTo tells borders apart by width or by color. A
        // LineBorder never equals a DoubleLineBorder or an EmptyBorder of the same color, and
        // CompareTo(null) is not zero.
        Assert.Equal(new LineBorder(Color.Red, 2), new LineBorder(Color.Red, 2));
        Assert.NotEqual(0, new LineBorder(Color.Red, 2).CompareTo(new LineBorder(Color.Red, 3)));
        Assert.NotEqual(0, new LineBorder(Color.Red, 1).CompareTo(new LineBorder(Color.Blue, 1)));
        Assert.False(new LineBorder(Color.Red, 3).Equals(new DoubleLineBorder(Color.Red)));
        Assert.False(new EmptyBorder().Equals(new LineBorder(Color.Red, 1)));
        Assert.NotEqual(0, new EmptyBorder().CompareTo(null));

        ComplexBorderSide thin = new ComplexBorderSide(ComplexBorderSideStyle.ThinLine, Color.Black);
        ComplexBorderSide thick = new ComplexBorderSide(ComplexBorderSideStyle.ThickLine, Color.Black);
        // Sides built separately but with the same style and color make equal ComplexBorders, so
        // sides also compare by value.
        Assert.Equal(new ComplexBorder(thin), new ComplexBorder(new ComplexBorderSide(ComplexBorderSideStyle.ThinLine, Color.Black)));
        Assert.NotEqual(new ComplexBorder(thin), new ComplexBorder(thick));
        Assert.Equal(new CompoundBorder(new LineBorder(Color.Red, 1), new BevelBorder(BevelBorderType.Raised)),
            new CompoundBorder(new LineBorder(Color.Red, 1), new BevelBorder(BevelBorderType.Raised)));
    }

    [Fact]
    public void NamedSideStylesTakeTheirWidthDashAndStripes()
    {
        // Each named style fixes the pen: ThickLine gives width 3, MediumDashed a Dash pattern,
        // and DoubleLine a compound array of four stops. None turns drawing off, and the
        // constructor that takes explicit pen values reports UserDefined.
        Assert.Equal(3, new ComplexBorderSide(ComplexBorderSideStyle.ThickLine, Color.Red).Width);
        Assert.Equal(DashStyle.Dash, new ComplexBorderSide(ComplexBorderSideStyle.MediumDashed, Color.Red).DashStyle);
        Assert.Equal(4, new ComplexBorderSide(ComplexBorderSideStyle.DoubleLine, Color.Red).CompoundArray.Length);
        Assert.False(new ComplexBorderSide(ComplexBorderSideStyle.None, Color.Red).Draw);
        Assert.Equal(ComplexBorderSideStyle.UserDefined, new ComplexBorderSide(true, Color.Red, 2, DashStyle.Dot, null, null).Style);
    }

    [Fact]
    public void BordersSurviveTheirXmlForm()
    {
        CompoundBorder border = new CompoundBorder(new BevelBorder(BevelBorderType.Raised, Color.White, Color.Gray, 2), new LineBorder(Color.Navy, 1), 3, Color.Orange);
        // GetObjectXml writes the border under the root tag given, and LoadObjectXml must rebuild
        // an equal border from that text.
        string xml = Serializer.GetObjectXml(border, "root", typeof(IBorder).Assembly);
        Assert.Equal(border, Serializer.LoadObjectXml(typeof(IBorder), xml, "root"));

        ComplexBorder complex = new ComplexBorder(new ComplexBorderSide(ComplexBorderSideStyle.DashDot, Color.Green), new ComplexBorderSide(true, Color.Red, 2, DashStyle.Dot, null, null),
            new ComplexBorderSide(ComplexBorderSideStyle.None), new ComplexBorderSide(ComplexBorderSideStyle.DoubleLine, Color.Black));
        xml = Serializer.GetObjectXml(complex, "root", typeof(IBorder).Assembly);
        Assert.Equal(complex, Serializer.LoadObjectXml(typeof(IBorder), xml, "root"));

        // Asking for a root tag other than the one written returns null instead of throwing.
        Assert.Null(Serializer.LoadObjectXml(typeof(IBorder), xml, "other"));
    }
}
