/*
 * Wraps a GDI device context so native GDI calls can draw on a System.Drawing Graphics, or on a
 * window DC, and fetches the handle lazily on the first read of Hdc. When the Graphics has page
 * scaling or a world transform, Hdc copies that transform onto the DC so GDI output lines up with
 * GDI+ output. It does this through anisotropic extents, a shifted window origin or a GDI world
 * matrix. The handle is saved with SaveDC as soon as it is obtained. Every other member reads Hdc,
 * so any of them can trigger that setup. Release restores the saved state and hands the handle
 * back, and the Graphics must not be used until it has been called.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

internal class DeviceContext
{
    /// <summary>
    /// Source of the handle when built from a Graphics. It is null for the handle-wrapping
    /// constructor, which makes Release do nothing.
    /// </summary>
    private Graphics graphics;
    /// <summary>
    /// Set in Hdc when the Graphics moves page point (100,100), has a page scale other than 1 or
    /// has a non-identity transform. Every step that copies the transform onto the DC is gated on
    /// it.
    /// </summary>
    private bool hasTransform;
    /// <summary>
    /// DC mapping captured right after SaveDC and before any transform is applied; its extents and
    /// matrix are composed with the Graphics transform.
    /// </summary>
    private SavedState savedState;
    internal TextRenderingHint TextHint;
    /// <summary>
    /// Passed to GetDC on the window-source path; IntPtr.Zero there gets the DC of the whole
    /// screen.
    /// </summary>
    private IntPtr windowHandle = IntPtr.Zero;
    /// <summary>
    /// Chooses the path in Hdc: WindowDc, value 0, uses GetDC, and any other value uses the
    /// Graphics.
    /// </summary>
    private HdcSource source;
    /// <summary>
    /// Like pageScale, pageUnit, transform and TextHint, this is copied from the Graphics in Hdc
    /// and keeps its default until then.
    /// </summary>
    internal SmoothingMode smoothingMode = SmoothingMode.None;
    private IntPtr hdc;
    private float pageScale = 1f;
    private GraphicsUnit pageUnit = GraphicsUnit.Display;
    private AffineMatrix transform = new AffineMatrix();
    private bool enabled = true;
    /// <summary>
    /// Per-axis scale derived from where (100,100) lands in device space. Both stay 1 when there is
    /// no scaling, which skips the extent setup.
    /// </summary>
    private Endpoint scaleX = (Endpoint)1;
    private Endpoint scaleY = (Endpoint)1;
    /// <summary>
    /// Index returned by the SaveDC made when the handle is obtained. A value of 0, meaning never
    /// saved or SaveDC failed, makes Release skip RestoreDC.
    /// </summary>
    private int savedDcIndex;

    /// <summary>
    /// The handle is not taken here; Hdc fetches it from graphics on first access.
    /// </summary>
    public DeviceContext(Graphics graphics)
    {
        this.graphics = graphics;
        source = HdcSource.GraphicsDc;
        NativeGdi.SetBkMode(hdc, 1);
    }

    /// <summary>
    /// Wraps an existing handle. Because hdc is already nonzero, Hdc returns it as is and skips all
    /// setup, and because graphics is null, Release leaves it alone.
    /// </summary>
    private DeviceContext(IntPtr hdc)
    {
        this.hdc = hdc;
    }

    /// <summary>
    /// Obtains the handle on the first read and caches it in hdc; later reads return the cached
    /// value with no further setup.
    /// </summary>
    public IntPtr Hdc
    {
        get
        {
            if (hdc == IntPtr.Zero)
            {
                if (source == 0)
                {
                    hdc = NativeGdi.GetDC(windowHandle);
                    // Saved at once so Release can return the DC to this state.
                    savedDcIndex = NativeGdi.SaveDC(hdc);
                }
                else
                {
                    // Probe point (100,100) is mapped from page to device space. An untransformed
                    // Graphics leaves it unchanged, and its new coordinates over 100 give the
                    // scale per axis. Example: a Graphics scaled by 2 maps it to (200,200), which
                    // sets hasTransform.
                    System.Drawing.Point[] points = new System.Drawing.Point[2]
                    {
                        new System.Drawing.Point(100, 100),
                        new System.Drawing.Point(0, 0)
                    };
                    graphics.TransformPoints(CoordinateSpace.Device, CoordinateSpace.Page, points);
                    // All Graphics state is read before GetHdc below, because a Graphics must not
                    // be used while its HDC is held.
                    pageScale = graphics.PageScale;
                    pageUnit = graphics.PageUnit;
                    smoothingMode = graphics.SmoothingMode;
                    TextHint = graphics.TextRenderingHint;
                    transform = (AffineMatrix)graphics.Transform;
                    if (points[0] != new System.Drawing.Point(100, 100) || pageScale != 1.0 || !transform.IsIdentity)
                    {
                        hasTransform = true;
                        // Combines the device coordinate over 100 with the page scale through
                        // Endpoint's operators.
                        scaleX = ~new Endpoint(points[0].X, 100) * (Endpoint)pageScale;
                        scaleY = ~new Endpoint(points[0].Y, 100) * (Endpoint)pageScale;
                    }
                    // From here on hdc is nonzero, so GraphicsMode, WorldTransform and the other
                    // members called below read it straight back instead of re-entering this
                    // setup.
                    hdc = graphics.GetHdc();
                    savedDcIndex = NativeGdi.SaveDC(hdc);
                    if (hasTransform)
                    {
                        // Captures the DC's own mapping before anything changes, so it can be
                        // composed with the Graphics transform.
                        savedState = SavedState.Capture(hdc);
                        if (scaleX != (Endpoint)1 || scaleY != (Endpoint)1)
                        {
                            // For each axis, the captured pair is combined with the scale: the
                            // viewport extent (stored in windowOrigin) and the window extent
                            // (stored in viewportOrigin). The numerator and denominator of the
                            // result become the new viewport and window extents.
                            Endpoint horizontal = ~(new Endpoint(savedState.windowOrigin.X, savedState.viewportOrigin.X) * scaleX);
                            Endpoint vertical = ~(new Endpoint(savedState.windowOrigin.Y, savedState.viewportOrigin.Y) * scaleY);
                            // Map mode 8 is MM_ANISOTROPIC, the GDI mode in which viewport and
                            // window extents set independent x and y scales.
                            NativeGdi.SetMapMode(hdc, 8);
                            NativeGdi.NativeSize previous;
                            NativeGdi.SetViewportExtEx(hdc, horizontal.Numerator, vertical.Numerator, out previous);
                            NativeGdi.SetWindowExtEx(hdc, horizontal.Denominator, vertical.Denominator, out previous);
                        }
                        // Page scale and transform are handled apart from the extents. A result
                        // that only translates moves the window origin, and anything else becomes
                        // a world transform.
                        if (!NearlyEqual(pageScale, 1f) || transform != new AffineMatrix())
                        {
                            // The captured DC matrix is multiplied by the Graphics transform. The
                            // first two columns of the product's three rows give the affine terms,
                            // and the page scale is applied after that.
                            Matrix2 product = savedState.worldMatrix * transform;
                            double[,] values = product.Values;
                            AffineMatrix combined = new AffineMatrix(values[0, 0], values[0, 1], values[1, 0], values[1, 1], values[2, 0], values[2, 1]);
                            combined.Scale(pageScale, pageScale);
                            // Only the four linear terms are compared with identity, so a pure
                            // translation takes this branch. Example: Dx 10.7 and Dy -3 give
                            // window origin (-10, 3) because the cast truncates. At unit extents,
                            // logical (0,0) then lands at device (10,-3).
                            if (combined.M11 == new AffineMatrix().M11 && combined.M12 == new AffineMatrix().M12 && combined.M21 == new AffineMatrix().M21 && combined.M22 == new AffineMatrix().M22)
                            {
                                GraphicsMode = DeviceMode.a;
                                NativeGdi.SetWindowOrgEx(hdc, -(int)combined.Dx, -(int)combined.Dy, IntPtr.Zero);
                            }
                            else
                            {
                                // Rotation, shear or scaling needs the GDI world matrix. The mode
                                // is set first, and the WorldTransform setter throws if GDI
                                // rejects the matrix.
                                GraphicsMode = DeviceMode.b;
                                WorldTransform = combined;
                            }
                        }
                    }
                }
                // Mode 1 is TRANSPARENT, so text drawn through the handle does not paint a
                // background box.
                NativeGdi.SetBkMode(hdc, 1);
            }
            return hdc;
        }
    }

    public bool Enabled
    {
        get
        {
            return enabled;
        }
        set
        {
            enabled = value;
        }
    }

    /// <summary>
    /// Compares the absolute difference against a fixed tolerance, with no scaling relative to the
    /// size of the operands.
    /// </summary>
    public static bool NearlyEqual(float first, float second)
    {
        return Math.Abs(first - second) <= 1.4E-44f;
    }

    /// <summary>
    /// Reads and writes the live DC's graphics mode through Hdc, so first use triggers the handle
    /// setup.
    /// </summary>
    public DeviceMode GraphicsMode
    {
        get
        {
            return (DeviceMode)NativeGdi.GetGraphicsMode(Hdc);
        }
        set
        {
            NativeGdi.SetGraphicsMode(Hdc, (int)value);
        }
    }

    /// <summary>
    /// Round-trips the GDI world matrix between NativeMatrix's float fields and AffineMatrix.
    /// Either direction throws SystemException with a resource message when the GDI call returns
    /// false.
    /// </summary>
    public AffineMatrix WorldTransform
    {
        get
        {
            // Starts at identity so the struct holds defined values before the call fills it.
            NativeGdi.NativeMatrix matrix = new NativeGdi.NativeMatrix(1f, 0f, 0f, 1f, 0f, 0f);
            if (!NativeGdi.GetWorldTransform(Hdc, ref matrix))
            {
                throw new SystemException(FarPoint.Win.FpWinResource.ResourceManager.GetString("FpWin.WorldTransformNotSupportedByGDI"));
            }
            return new AffineMatrix(matrix.M11, matrix.M12, matrix.M21, matrix.M22, matrix.Dx, matrix.Dy);
        }
        set
        {
            // Each term is cast to float, the type GDI's matrix holds.
            NativeGdi.NativeMatrix matrix = new NativeGdi.NativeMatrix((float)value.M11, (float)value.M12, (float)value.M21, (float)value.M22, (float)value.Dx, (float)value.Dy);
            if (!NativeGdi.SetWorldTransform(Hdc, ref matrix))
            {
                throw new SystemException(FarPoint.Win.FpWinResource.ResourceManager.GetString("FpWin.WorldTransformNotSupportedByGDI"));
            }
        }
    }

    /// <summary>
    /// Describes the DC's scaling as a Segment whose Start is the x ratio and whose End is the y
    /// ratio. Only map modes 1 (MM_TEXT) and 8 (MM_ANISOTROPIC) are handled; any other mode makes
    /// the getter throw.
    /// </summary>
    public Segment Extents
    {
        get
        {
            switch (NativeGdi.GetMapMode(Hdc))
            {
                case 1:
                    return new Segment((Endpoint)1, (Endpoint)1);
                case 8:
                    {
                        NativeGdi.NativeSize viewport;
                        NativeGdi.GetViewportExtEx(Hdc, out viewport);
                        NativeGdi.NativeSize window;
                        NativeGdi.GetWindowExtEx(Hdc, out window);
                        // Example: viewport width 3 over window width 2 gives an x ratio of 3/2,
                        // so 2 logical units span 3 device units.
                        return new Segment(new Endpoint(viewport.Width, window.Width), new Endpoint(viewport.Height, window.Height));
                    }
                default:
                    throw new Exception(FarPoint.Win.FpWinResource.ResourceManager.GetString("FpWin.UnsupportedMapMode"));
            }
        }
        set
        {
            // A 1:1 ratio on both axes goes back to MM_TEXT instead of setting anisotropic extents
            // of 1.
            if (value.Start == (Endpoint)1 && value.End == (Endpoint)1)
            {
                NativeGdi.SetMapMode(Hdc, 1);
                return;
            }
            NativeGdi.SetMapMode(Hdc, 8);
            NativeGdi.NativeSize previous;
            // Numerators become viewport extents and denominators window extents, mirroring the
            // getter.
            NativeGdi.SetViewportExtEx(Hdc, value.Start.Numerator, value.End.Numerator, out previous);
            NativeGdi.SetWindowExtEx(Hdc, value.Start.Denominator, value.End.Denominator, out previous);
        }
    }

    /// <summary>
    /// Null or empty text returns Size.Empty without touching Hdc, so measuring nothing never
    /// acquires a handle. Otherwise the font is selected only for the measurement and the previous
    /// font is put back. The caller keeps ownership of font, and the result is in the DC's logical
    /// units.
    /// </summary>
    internal Size MeasureText(string text, IntPtr font)
    {
        Size result = Size.Empty;
        if (text == null || text.Length == 0)
        {
            return result;
        }
        IntPtr deviceHandle = Hdc;
        IntPtr previousFont = NativeGdi.SelectObject(deviceHandle, font);
        result = GetTextExtent(deviceHandle, text);
        NativeGdi.SelectObject(deviceHandle, previousFont);
        return result;
    }

    private Size GetTextExtent(IntPtr deviceHandle, string text)
    {
        NativeGdi.NativeSize size = new NativeGdi.NativeSize(0, 0);
        // The return value is ignored; if the call fails, size keeps its zero start.
        NativeGdi.GetTextExtentPoint32(deviceHandle, text, text.Length, ref size);
        return new Size(size.Width, size.Height);
    }

    /// <summary>
    /// This method and the four after it each fix one CombineMode for ApplyClip or ApplyClipRegion.
    /// </summary>
    public void IntersectClip(System.Drawing.Rectangle rectangle)
    {
        ApplyClip(rectangle, System.Drawing.Drawing2D.CombineMode.Intersect);
    }

    public void IntersectClipRegion(IntPtr region)
    {
        ApplyClipRegion(region, System.Drawing.Drawing2D.CombineMode.Intersect);
    }

    public void ExcludeClip(System.Drawing.Rectangle rectangle)
    {
        ApplyClip(rectangle, System.Drawing.Drawing2D.CombineMode.Exclude);
    }

    public void ExcludeClipRegion(IntPtr region)
    {
        ApplyClipRegion(region, System.Drawing.Drawing2D.CombineMode.Exclude);
    }

    public void ReplaceClip(System.Drawing.Rectangle rectangle)
    {
        ApplyClip(rectangle, System.Drawing.Drawing2D.CombineMode.Replace);
    }

    /// <summary>
    /// Rectangle edges go to GDI as left, top, right, bottom, so Right and Bottom are exclusive.
    /// Exclude and Intersect use GDI's rectangle calls directly. Union, Xor and Replace build a
    /// temporary region and combine it with mode 2 (RGN_OR), 3 (RGN_XOR) or 5 (RGN_COPY).
    /// Complement has no case and leaves the clip unchanged.
    /// </summary>
    public void ApplyClip(System.Drawing.Rectangle rectangle, System.Drawing.Drawing2D.CombineMode mode)
    {
        IntPtr region = IntPtr.Zero;
        IntPtr deviceHandle = Hdc;
        switch (mode)
        {
            case System.Drawing.Drawing2D.CombineMode.Exclude:
                NativeGdi.ExcludeClipRect(deviceHandle, rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Bottom);
                break;
            case System.Drawing.Drawing2D.CombineMode.Intersect:
                NativeGdi.IntersectClipRect(deviceHandle, rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Bottom);
                break;
            case System.Drawing.Drawing2D.CombineMode.Union:
                region = NativeGdi.CreateRectRgn(rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Bottom);
                NativeGdi.ExtSelectClipRgn(deviceHandle, region, 2);
                break;
            case System.Drawing.Drawing2D.CombineMode.Xor:
                region = NativeGdi.CreateRectRgn(rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Bottom);
                NativeGdi.ExtSelectClipRgn(deviceHandle, region, 3);
                break;
            case System.Drawing.Drawing2D.CombineMode.Replace:
                region = NativeGdi.CreateRectRgn(rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Bottom);
                NativeGdi.ExtSelectClipRgn(deviceHandle, region, 5);
                break;
        }
        // ExtSelectClipRgn copies the region into the DC, so the temporary one can be deleted at
        // once. On the rectangle-call paths region stays zero.
        if (region != IntPtr.Zero)
        {
            NativeGdi.DeleteObject(region);
        }
    }

    /// <summary>
    /// The region is supplied and kept by the caller and is not deleted here. The modes map to
    /// RGN_DIFF (4), RGN_AND (1), RGN_OR (2), RGN_XOR (3) and RGN_COPY (5). Complement matches no
    /// case and does nothing.
    /// </summary>
    public void ApplyClipRegion(IntPtr region, System.Drawing.Drawing2D.CombineMode mode)
    {
        IntPtr deviceHandle = Hdc;
        switch (mode)
        {
            case System.Drawing.Drawing2D.CombineMode.Exclude:
                NativeGdi.ExtSelectClipRgn(deviceHandle, region, 4);
                break;
            case System.Drawing.Drawing2D.CombineMode.Intersect:
                NativeGdi.ExtSelectClipRgn(deviceHandle, region, 1);
                break;
            case System.Drawing.Drawing2D.CombineMode.Union:
                NativeGdi.ExtSelectClipRgn(deviceHandle, region, 2);
                break;
            case System.Drawing.Drawing2D.CombineMode.Xor:
                NativeGdi.ExtSelectClipRgn(deviceHandle, region, 3);
                break;
            case System.Drawing.Drawing2D.CombineMode.Replace:
                NativeGdi.ExtSelectClipRgn(deviceHandle, region, 5);
                break;
        }
    }

    /// <summary>
    /// Returns SaveDC's index, or 0 on failure, to pass back to RestoreState. Saves nest on the
    /// DC's state stack.
    /// </summary>
    public int SaveState()
    {
        return NativeGdi.SaveDC(Hdc);
    }

    public void RestoreState(int state)
    {
        NativeGdi.RestoreDC(Hdc, state);
    }

    internal void Release()
    {
        if (graphics != null)
        {
            if (savedDcIndex != 0)
            {
                // Restoring to this index also discards any SaveState levels pushed after it, as
                // well as the map mode, extents, transform and clip set up since the handle was
                // obtained.
                RestoreState(savedDcIndex);
            }
            graphics.ReleaseHdc(hdc);
        }
    }

    /// <summary>
    /// Hdc treats WindowDc, value 0, as the GetDC path and every other value as the Graphics path.
    /// </summary>
    private enum HdcSource
    {
        WindowDc,
        PrinterDc,
        GraphicsDc,
        MemoryDc
    }

    /// <summary>
    /// Snapshot of a DC's mapping. Capture stores the viewport extent in windowOrigin, the window
    /// extent in viewportOrigin and the window origin in windowExtent. Apply writes them back with
    /// the same pairing, so Capture followed by Apply round-trips.
    /// </summary>
    private sealed class SavedState
    {
        public int mapMode;
        public System.Drawing.Point windowOrigin;
        public System.Drawing.Point viewportOrigin;
        public System.Drawing.Point windowExtent;
        public AffineMatrix worldMatrix;

        /// <summary>
        /// Capture overwrites each of these fields.
        /// </summary>
        public SavedState()
        {
            mapMode = 3;
            windowOrigin = new System.Drawing.Point(1, 1);
            viewportOrigin = new System.Drawing.Point(1, 1);
            windowExtent = System.Drawing.Point.Empty;
            worldMatrix = new AffineMatrix();
        }

        public static SavedState Capture(IntPtr deviceHandle)
        {
            SavedState state = new SavedState();
            state.mapMode = NativeGdi.GetMapMode(deviceHandle);
            NativeGdi.NativeSize size;
            NativeGdi.GetViewportExtEx(deviceHandle, out size);
            state.windowOrigin = new System.Drawing.Point(size.Width, size.Height);
            NativeGdi.GetWindowExtEx(deviceHandle, out size);
            state.viewportOrigin = new System.Drawing.Point(size.Width, size.Height);
            NativeGdi.NativePoint origin = default(NativeGdi.NativePoint);
            NativeGdi.GetWindowOrgEx(deviceHandle, ref origin);
            state.windowExtent = new System.Drawing.Point(origin.X, origin.Y);
            if (NativeGdi.GetGraphicsMode(deviceHandle) == 2)
            {
                NativeGdi.NativeMatrix matrix = new NativeGdi.NativeMatrix(1f, 0f, 0f, 1f, 0f, 0f);
                state.worldMatrix = new AffineMatrix(matrix.M11, matrix.M12, matrix.M21, matrix.M22, matrix.Dx, matrix.Dy);
            }
            else
            {
                state.worldMatrix = new AffineMatrix();
            }
            return state;
        }

        /// <summary>
        /// Map mode is restored first because GDI ignores extent changes outside the isotropic and
        /// anisotropic modes. An identity world matrix drops back to graphics mode 1
        /// (GM_COMPATIBLE). Any other matrix is applied after switching to mode 2 (GM_ADVANCED),
        /// which SetWorldTransform requires.
        /// </summary>
        public static void Apply(IntPtr deviceHandle, SavedState state)
        {
            NativeGdi.SetMapMode(deviceHandle, state.mapMode);
            NativeGdi.NativeSize previous;
            NativeGdi.SetViewportExtEx(deviceHandle, state.windowOrigin.X, state.windowOrigin.Y, out previous);
            NativeGdi.SetWindowExtEx(deviceHandle, state.viewportOrigin.X, state.viewportOrigin.Y, out previous);
            NativeGdi.SetWindowOrgEx(deviceHandle, state.windowExtent.X, state.windowExtent.Y, IntPtr.Zero);
            if (state.worldMatrix != new AffineMatrix())
            {
                NativeGdi.SetGraphicsMode(deviceHandle, 2);
                NativeGdi.NativeMatrix matrix = new NativeGdi.NativeMatrix((float)state.worldMatrix.M11, (float)state.worldMatrix.M12, (float)state.worldMatrix.M21, (float)state.worldMatrix.M22, (float)state.worldMatrix.Dx, (float)state.worldMatrix.Dy);
                NativeGdi.SetWorldTransform(deviceHandle, ref matrix);
            }
            else
            {
                NativeGdi.SetGraphicsMode(deviceHandle, 1);
            }
        }
    }
}
