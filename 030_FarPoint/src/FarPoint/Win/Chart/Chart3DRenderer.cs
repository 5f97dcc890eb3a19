/*
 * Draws a chart model in 3D with OpenGL and builds the scale of index axes. Outside pick mode
 * Paint draws the whole scene once per sample offset from GetSampleOffsets and averages the passes
 * in the accumulation buffer; in pick mode it draws one unshifted, unlit pass in which plot areas
 * get pick ids. In each pass DrawPlotArea saves both matrices, applies a projection (oblique,
 * orthogonal or perspective) and the elevation and rotation transform, and sets up lights or pick
 * ids. It then draws the series for the plot area's type and draws axis text and labels again with
 * a zero offset. The fields pickMode and collectState switch this behaviour, savedStates gathers
 * matrix snapshots and pickIdMap maps pick counters to id bits. Because Paint issues OpenGL calls,
 * a context from CreateContext must be current first.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace FarPoint.Win.Chart
{
	/// <summary>
	/// Chart renderer.
	/// </summary>
    public partial class Chart3DRenderer : ChartRenderer
    {
        #region "Const"

        /// <summary>
        /// Padding added to both ends of every clip-plane range in SetAxisBounds; it is also the
        /// larger magnitude used in the four sample offsets.
        /// </summary>
        private const float RangePadding = 0.375f;
        /// <summary>
        /// Number of fixed-function light slots DrawPlotArea configures; lights past this index in
        /// a plot area are ignored and empty slots are disabled.
        /// </summary>
        private const int MaxLightCount = 8;
        private const ulong MaskByte7 = 0xFF00000000000000UL;
        private const ulong MaskByte6 = 0x00FF000000000000UL;
        private const ulong MaskByte5 = 0x0000FF0000000000UL;
        private const ulong MaskByte4 = 0x000000FFFFF00000UL;
        private const ulong Mask20Bits = 0x00000000000FFFFFUL;
        private const ulong FlagSignBit = 0x8000000000000000UL;
        private const ulong FlagBit62 = 0x4000000000000000UL;
        private const ulong PickIdFlag = 0x0200000000000000UL;
        private const ulong ClusterPickBit = 0x0100000000000000UL;
        private const ulong FlagBit61 = 0x2000000000000000UL;
        internal const ulong FlagBitsLowA = 0x0300000000000000UL;
        internal const ulong FlagBitsLowB = 0x0400000000000000UL;
        internal const ulong FlagBitsLowC = 0x0500000000000000UL;
        private const int RenderPassLimit = 8;
        private const int RenderPassStep = 8;
        private const int TileCount = 8;
        private const int PlotMargin = 20;
        private const int LabelMargin = 20;
        private const float LineWidth = 2f;

        #endregion

        #region "Variables"

        internal bool ForceSoftwareRender;

        private ChartStyleResolver styles;
        /// <summary>
        /// PlotAreaMetrics snapshots appended by DrawPlotArea when collectState is set and pick
        /// mode is off; a Paint call adds one per plot area per sample offset, so four per plot
        /// area.
        /// </summary>
        private ArrayList savedStates = new ArrayList();

        /// <summary>
        /// Base factor and units for glPolygonOffset; the offset methods multiply both by the same
        /// step multiplier.
        /// </summary>
        private float StepX = 0.125f;
        private float StepY = 0.125f;
        private float scaleFactor = 1f;

        private bool collectState;
        private bool pickMode;

        /// <summary>
        /// Incremented before each use in DrawPlotArea, so the first plot area drawn in pick mode
        /// gets counter 2; counters are the keys of pickIdMap.
        /// </summary>
        private uint pickCounter = 1u;
        private ulong pickIdBits;
        /// <summary>
        /// Dictionary.Add throws on a key already present, so counters must keep growing between
        /// pick passes.
        /// </summary>
        private Dictionary<uint, ulong> pickIdMap = new Dictionary<uint, ulong>();
        private Bitmap backBuffer;
        private ChartModel chartModel;
        private RectangleF viewBounds = RectangleF.Empty;
        #endregion

		public Chart3DRenderer()
		{
			// Resolver that DrawFillLayer uses to get the chart background fill.
			styles = new ChartStyleResolver();
		}

		/// <summary>
		/// The colour a pick pass draws an element with: the pick id in the red, green and blue
		/// bytes, fully opaque, so the id can be read back from the pixel under the mouse.
		/// </summary>
		private Color GetPickColor(uint pickId)
		{
			// Only the low 24 bits of the id survive; for example id 0x010203 gives the colour
			// (255, 1, 2, 3).
			return Color.FromArgb(255, (int)((pickId >> 16) & 0xFF), (int)((pickId >> 8) & 0xFF), (int)(pickId & 0xFF));
		}

		private void SetFourStepOffset()
		{
			// Multiplier 4 is the largest of the step family, so polygons drawn with this offset
			// are pushed farthest back in depth.
			float factor = this.StepX * 4f;
			float units = this.StepY * 4f;
			OpenGlNative.glPolygonOffset(factor, units);
		}

		private void ApplyTripleStep(int forwardX, int width, int forwardY, int height)
		{
			// Multiplier is 3 minus two fractions; for forwardX 2, width 4, forwardY 8 and height
			// 4 it is 3 - 0.5 - 8/16 = 2, giving a factor of 0.125 * 2 = 0.25. The float casts
			// stop integer division.
			float angle = 3f - forwardX / (float)width - forwardY / (height * (float)width);

			float factor = this.StepX * angle;
			float units = this.StepY * angle;

			OpenGlNative.glPolygonOffset(factor, units);
		}

		private void ApplyDoubleStep(int forwardX, int width, int forwardY, int height)
		{
			// Same formula as ApplyTripleStep with base 2, so for equal inputs the triple, double
			// and single offsets sit one StepX apart.
			float angle = 2f - forwardX / (float)width - forwardY / (height * (float)width);

			float factor = this.StepX * angle;
			float units = this.StepY * angle;

			OpenGlNative.glPolygonOffset(factor, units);
		}

		private void ApplySingleStep(int forwardX, int width, int forwardY, int height)
		{
			// Base 1 gives the smallest offset in the family; the result can go negative when the
			// fractions sum to more than 1.
			float angle = 1f - forwardX / (float)width - forwardY / (height * (float)width);

			float factor = this.StepX * angle;
			float units = this.StepY * angle;

			OpenGlNative.glPolygonOffset(factor, units);
		}

		internal PointF[] GetSampleOffsets()
		{				
			// Normal painting uses four jitter offsets, one per quadrant, whose components are
			// ±0.125 or ±0.375 and sum to zero; Paint weights each pass by 1/4.
			if (!this.pickMode)
			{
				return new PointF[]{
							new PointF(-RangePadding, 0.125f), 
							new PointF(-0.125f, -RangePadding), 
							new PointF(0.125f, RangePadding), 
							new PointF(RangePadding, -0.125f)};
			}
			else
				return new PointF[]{new PointF(0, 0)};
		}

		/// <summary>
		/// Gets whether the specified series should be rendered.
		/// </summary>
		/// <param name="series">The series.</param>
		/// <returns>Returns whether the specified series should be rendered.</returns>
		protected virtual bool GetSeriesVisible(Series series)
		{
			// Base rule is just the series flag; derived renderers can override it to hide series.
			return series.Visible;
		}

		/// <summary>
		/// Paints a model to the specified graphics device.
		/// </summary>
		/// <param name="g">The graphics device.</param>
		/// <param name="rectangle">The bounding rectangle.</param>
		/// <param name="model">The model.</param>
		public override void Paint(Graphics g, RectangleF rectangle, ChartModel model)
		{
			Paint(g, rectangle, model, Color.Empty, null, ImageLayout.None);
		}

		/// <summary>
		/// Paints a model to the specified graphics device.
		/// </summary>
		/// <param name="g">The graphics device.</param>
		/// <param name="rectangle">The bounding rectangle.</param>
		/// <param name="model">The model.</param>
		public void Paint(Graphics g, RectangleF rectangle, ChartModel model, Color backColor, Image backgroundImg, ImageLayout backgroundImgLayout)
        {
			// The base class Area is set before drawing so code that reads it sees the current
			// bounds.
			this.Area = rectangle;
			PointF[] prs = GetSampleOffsets();		
			if (!this.pickMode)
				OpenGlNative.glClear(512u); // GL_ACCUM_BUFFER_BIT

			for (int offsetIndex = 0; offsetIndex < prs.Length; offsetIndex++)
			{
				PointF offset = prs[offsetIndex];

				// Viewport and an orthographic projection in pixel units (0 to Width, 0 to Height,
				// z from -100 to 100) are reset at the start of each pass for the background and
				// fill layer.
				OpenGlNative.glViewport((int)rectangle.X, (int)rectangle.Y, (int)rectangle.Width, (int)rectangle.Height);

				OpenGlNative.glMatrixMode(5889u); // GL_PROJECTION
				OpenGlNative.glLoadIdentity();
				OpenGlNative.glOrtho(0, rectangle.Width, 0, rectangle.Height, -100, 100);
				OpenGlNative.glMatrixMode(5888u); // GL_MODELVIEW
				OpenGlNative.glLoadIdentity();

				// Colour and depth are cleared per pass so each pass is a complete image before it
				// is accumulated.
				OpenGlNative.glClear(16640u); // GL_DEPTH_BUFFER_BIT | GL_COLOR_BUFFER_BIT

				if (!this.pickMode)
				{
					DrawBackground(backColor, backgroundImg, rectangle, backgroundImgLayout);
				}				

				if (!this.pickMode)
				{
					DrawFillLayer(g, rectangle, model);
				}

				PlotAreaCollection plotAreas = model.PlotAreas;
				for (int currentPlotArea = 0, lengthPlotArea = plotAreas.Count; currentPlotArea < lengthPlotArea; currentPlotArea++)
				{
					// Plot areas and legends receive the sample offset; label areas are drawn
					// without it.
					DrawPlotArea(g, rectangle, plotAreas[currentPlotArea], offset);
				}

				LegendAreaCollection legendAreas = model.LegendAreas;
				for (int currentLegendArea = 0, lengthLegendArea = legendAreas.Count; currentLegendArea < lengthLegendArea; currentLegendArea++)
				{
					PaintLegendArea(g, rectangle, model, legendAreas[currentLegendArea], offset);
				}

				LabelAreaCollection labelAreas = model.LabelAreas;
				for (int currentLabelArea = 0, lengthLabelArea = labelAreas.Count; currentLabelArea < lengthLabelArea; currentLabelArea++)
				{
					PaintLabelArea(g, rectangle, labelAreas[currentLabelArea]);
				}

				if (!this.pickMode)
				{
					// Adds this pass scaled by 1/n; with four passes each contributes 0.25, so the
					// buffer ends up holding their average.
					OpenGlNative.glAccum(256u, 1.0f / prs.Length); // GL_ACCUM
				}
			}
			
			if (!this.pickMode)
			{
				// Copies the averaged image back to the colour buffer. Pick mode skips
				// accumulation so the colour buffer keeps the exact pick colours of its single
				// pass.
				OpenGlNative.glAccum(258u, 1.0f); // GL_RETURN
			}
		}

		#region Create and delete context

		public IntPtr CreateContext(IntPtr hdc)
        {
            // Describes the wanted pixel format, selects and sets it on the device context, and
            // creates a GL context. If creation returns a zero handle, the same descriptor is
            // built and tried once more.
            GdiNative.PixelFormatDescriptor pfd = new GdiNative.PixelFormatDescriptor();
            pfd.Size = 40;
            pfd.Version = 1;
            pfd.Flags = 56u;
            pfd.PixelType = 0;
            pfd.ColorBits = 32;		
			pfd.RedBits = 0;
            pfd.RedShift = 0;
            pfd.GreenBits = 0;
            pfd.GreenShift = 0;
            pfd.BlueBits = 0;
            pfd.BlueShift = 0;
            pfd.AlphaBits = 0;
            pfd.AlphaShift = 0;
            pfd.AccumBits = 0;
            pfd.AccumRedBits = 0;
            pfd.AccumGreenBits = 0;
            pfd.AccumBlueBits = 0;
            pfd.AccumAlphaBits = 0;
            pfd.DepthBits = 32;		
            pfd.StencilBits = 0;
            pfd.AuxBuffers = 0;
            pfd.LayerType = 0;
            pfd.Reserved = 0;
            pfd.LayerMask = 0u;
            pfd.VisibleMask = 0u;
            pfd.DamageMask = 0u;
            
            int pfmt = 0;			
			// The format index from ChoosePixelFormat is passed to SetPixelFormat without being
			// checked.
			pfmt = GdiNative.ChoosePixelFormat(hdc, ref pfd);
			GdiNative.SetPixelFormat(hdc, pfmt, ref pfd);	
           
            IntPtr hglrc = NativeOpenGl.CreateContext(hdc);
            if (hglrc == IntPtr.Zero)
            {
                pfd = new GdiNative.PixelFormatDescriptor();
                pfd.Size = 40;
                pfd.Version = 1;
                pfd.Flags = 56u;
                pfd.PixelType = 0;
                pfd.ColorBits = 32;
                pfd.RedBits = 0;
                pfd.RedShift = 0;
                pfd.GreenBits = 0;
                pfd.GreenShift = 0;
                pfd.BlueBits = 0;
                pfd.BlueShift = 0;
                pfd.AlphaBits = 0;
                pfd.AlphaShift = 0;
                pfd.AccumBits = 0;
                pfd.AccumRedBits = 0;
                pfd.AccumGreenBits = 0;
                pfd.AccumBlueBits = 0;
                pfd.AccumAlphaBits = 0;
                pfd.DepthBits = 32;
                pfd.StencilBits = 0;
                pfd.AuxBuffers = 0;
                pfd.LayerType = 0;
                pfd.Reserved = 0;
                pfd.LayerMask = 0u;
                pfd.VisibleMask = 0u;
                pfd.DamageMask = 0u;
                               
                pfmt = 0;                
                pfmt = GdiNative.ChoosePixelFormat(hdc, ref pfd);
                GdiNative.SetPixelFormat(hdc, pfmt, ref pfd);

                hglrc = NativeOpenGl.CreateContext(hdc);
            }
            
            // Making the context current sends the following GL calls in Paint to it; the caller
            // keeps the handle and passes it to DeleteContext.
            NativeOpenGl.MakeCurrent(hdc, hglrc);

			return hglrc;
		}

		public void DeleteContext(IntPtr hglrc)
		{
			// The context is released from the calling thread before it is deleted.
			NativeOpenGl.MakeCurrent(IntPtr.Zero, IntPtr.Zero);
			NativeOpenGl.DeleteContext(hglrc);
		}

		#endregion
		
		#region Paint areas

		// Paints the background of the chart.
		private void DrawFillLayer(Graphics g, RectangleF rectangle, ChartModel model)
		{				
			// Lighting, depth test and culling are turned off so the fill covers the whole area
			// flat; alpha blending mixes translucent fills with the background drawn before.
			OpenGlNative.glDisable(2896u); // GL_LIGHTING
			OpenGlNative.glDisable(2929u); // GL_DEPTH_TEST
			OpenGlNative.glDisable(2884u); // GL_CULL_FACE
			OpenGlNative.glBlendFunc(770u, 771u); // GL_SRC_ALPHA, GL_ONE_MINUS_SRC_ALPHA
			OpenGlNative.glEnable(3042u); // GL_BLEND
			Fill background = this.styles.ResolveChartFill(model);
			
			// The rectangle covers the same extent that Paint's glOrtho maps to the viewport, so
			// the fill fills the chart.
			ChartRenderer2.FillRectangle(0f, rectangle.Width, 0f, rectangle.Height, background);
		}

		// Gets the bounding rectangle of the plot area.   
		private RectangleF GetPlotBounds(Graphics g, RectangleF rectangle, PlotArea plotArea)
		{
			// Location and Size are fractions of the chart rectangle: a 400x300 rectangle at
			// (10,20) with location (0.1,0.2) and size (0.8,0.6) gives (50, 80, 320, 180).
			float x = rectangle.X + plotArea.Location.X * rectangle.Width;
			float y = rectangle.Y + plotArea.Location.Y * rectangle.Height;
			float width = plotArea.Size.Width * rectangle.Width;
			float height = plotArea.Size.Height * rectangle.Height;
			return new RectangleF(x, y, width, height);
		}

		// Transforms to the global space of the bounding plot area.
		internal void ApplyProjection(Graphics g, RectangleF rectangle, PlotArea plotArea, System.Drawing.PointF offset)
		{						
			// Bounds of the whole chart measured from the plot area's origin, shifted by the
			// sample offset and converted from pixels to points by 72/dpi. With width 400 px at 96
			// dpi, Location.X 0.1 and no offset, xlow is -40 * 0.75 = -30 and xhigh is 360 * 0.75
			// = 270.
			float xlow = (offset.X + (0.0f - plotArea.Location.X) * rectangle.Width) * 72f / g.DpiX;
			float xhigh = (offset.X + (1.0f - plotArea.Location.X) * rectangle.Width) * 72f / g.DpiX;
			// Y uses 1 - Location.Y - Size.Height because GL y grows upward: that term is the
			// distance of the plot area's bottom from the chart's bottom.
			float ylow = (offset.Y + (0.0f - ((1.0f - plotArea.Location.Y) - plotArea.Size.Height)) * rectangle.Height) * 72f / g.DpiY;
			float yhigh = (offset.Y + (1.0f - ((1.0f - plotArea.Location.Y) - plotArea.Size.Height)) * rectangle.Height) * 72f / g.DpiY;
						
			OpenGlNative.glMatrixMode(5889u); // GL_PROJECTION
			OpenGlNative.glLoadIdentity();

			if (plotArea.Projection is ObliqueProjection)
			{
				float width = plotArea.Size.Width * rectangle.Width * 72f / g.DpiX;
				// Depth in points is capped at half the plot height or at Depth times the plot
				// width, whichever is smaller.
				float depth = Math.Min(plotArea.Size.Height * rectangle.Height * 72f / g.DpiX / 2f, plotArea.Depth * width);
				// Shear coefficients: a rotation of 30 degrees gives dx 0.5, so each unit of z
				// moves a vertex half a unit in x. Positive elevation moves it down in y.
				float dx = (float)(Math.Sin(plotArea.Rotation * Math.PI / 180F));
				float dy = (float)(-Math.Sin(plotArea.Elevation * Math.PI / 180F));
				
				// skew along x,y -axes with z as a function of distance
				float[] m = 
					{1, 0, 0, 0, 
					 0, 1, 0, 0,
					dx, dy, 1, 0,
					 0, 0, 0, 1};
				
				// The depth range of ±35000 keeps sheared geometry from being clipped in z.
				OpenGlNative.glOrtho(xlow, xhigh, ylow, yhigh, -35000d, 35000d);
				OpenGlNative.MultMatrix(m);
				// The translation moves the box back by half its depth before the shear is
				// applied.
				OpenGlNative.glTranslatef(0f, 0f, -depth / 2f);				
			}
			else if (plotArea.Projection is OrthogonalProjection)
			{
				OpenGlNative.glOrtho(xlow, xhigh, ylow, yhigh, -35000d, 35000d);
			}
			else if (plotArea.Projection is PerspectiveProjection)
			{				
				PerspectiveProjection projection = (PerspectiveProjection)plotArea.Projection;
				float width = plotArea.Size.Width * rectangle.Width * 72f / g.DpiX;
				float height = plotArea.Size.Height * rectangle.Height * 72f / g.DpiY;
				float depth = Math.Min(height / 2f, plotArea.Depth * width);
				// Distance at which the plot height fills PerspectiveAngle: dv = height / (2
				// tan(angle/2)); height 200 with a 90 degree angle gives dv 100.
				float dv = height / (2f * (float)Math.Tan((projection.PerspectiveAngle * Math.PI) / 360f)); // display plane
				float ox = width / 2f;
				float oy = height / 2f;
				float oz = depth + dv;
				
				// dv = displacement along viewer line of sight from focal point
				float w = (xlow - ox) / dv;
				// The chart bounds are taken relative to the box centre and divided by dv, giving
				// slopes of the view frustum.
				float z = (ylow - oy) / dv;        
				float y = (xhigh - ox) / dv;
				float x = (yhigh - oy) / dv;        
				float do2 = dv / 8;
				// The far plane lies beyond the display plane by twice the largest box dimension,
				// so the rotated box stays inside.
				float dv2 = dv + 2f * (float)Math.Max(depth, Math.Max(width, height)); // displaced far clip plane
				
				// rescale to near clip plane distance
				w *= do2;
				// Scaling by the near distance dv/8 makes the frustum meet the orthographic window
				// exactly at distance dv.
				z *= do2;
				y *= do2;
				x *= do2;

				// rescale and translate back to center of box
				float x1l = ox + w;
				float y1l = oy + z;
				float x1h = ox + y;
				float y1h = oy + x;        

				// After subtracting ox and oy these arguments are just w, y, z and x, the scaled
				// slopes.
				OpenGlNative.glFrustum(x1l - ox, x1h - ox, y1l - oy, y1h - oy, do2, dv2);

				// Places the eye depth + dv in front of the box centre, looking down negative z.
				OpenGlNative.glTranslatef(-ox, -oy, -oz);
			}
		}

		// Lifts up and rotates the chart area.
		internal void ApplyPlotTransform(Graphics g, RectangleF rectangle, PlotArea plotArea)
		{
			// Only orthogonal and perspective projections rotate the model; oblique projection
			// shows elevation and rotation through its shear, so the modelview stays identity.
			ApplyElevationRotation(g, rectangle, plotArea.Size.Width, plotArea.Size.Height, plotArea.Depth, plotArea.Projection is OrthogonalProjection || plotArea.Projection is PerspectiveProjection, plotArea.Elevation, plotArea.Rotation);
		}

		// Lifts up and rotates a chart area.
		internal void ApplyElevationRotation(Graphics g, RectangleF rectangle, float plotAreaSizeWidth, float plotAreaSizeHeight, float plotAreaDepth, bool flag, float elevation, float rotation)
		{
			float width = plotAreaSizeWidth * rectangle.Width * 72f / g.DpiX;
			float height = plotAreaSizeHeight * rectangle.Height * 72f / g.DpiY;
			// Same depth formula as ApplyProjection, so the pivot is the box centre in both.
			float depth = Math.Min(height / 2f, plotAreaDepth * width);
			
			OpenGlNative.glMatrixMode(5888u); // GL_MODELVIEW
			OpenGlNative.glLoadIdentity();
			
			if (flag)
			{
				// Rotates about the box centre; because GL multiplies on the right, vertices are
				// turned around y by rotation first, then around x by elevation.
				OpenGlNative.glTranslatef(width / 2f, height / 2f, depth / 2f);
				OpenGlNative.glRotatef(elevation, 1f, 0f, 0f);
				OpenGlNative.glRotatef(rotation, 0f, 1f, 0f);
				OpenGlNative.glTranslatef(-width / 2f, -height / 2f, -depth / 2f);
			}
		}
		
		/// <summary>
		/// Paints the plot area.
		/// </summary>
		private void DrawPlotArea(Graphics g, RectangleF rectangle, PlotArea plotArea, System.Drawing.PointF offset)
		{			
			OpenGlNative.glMatrixMode(5889u); // GL_PROJECTION
			// Both matrices are pushed so the per-plot-area changes are undone at the end, leaving
			// Paint's pixel setup for legends and labels.
			OpenGlNative.glPushMatrix();
			OpenGlNative.glMatrixMode(5888u); // GL_MODELVIEW
			OpenGlNative.glPushMatrix();

			this.ApplyProjection(g, rectangle, plotArea, offset);
			this.ApplyPlotTransform(g, rectangle, plotArea);

			if (this.collectState && !this.pickMode)
			{
				// The snapshot is taken after both transforms, so it maps this plot area's
				// coordinates to the window; modelview goes in YValues, projection in XValues and
				// the viewport in Indices.
				double[] modelView = new double[16];
				OpenGlNative.glGetDoublev(2982u, modelView); // GL_MODELVIEW_MATRIX
				double[] projection = new double[16];
				OpenGlNative.glGetDoublev(2983u, projection); // GL_PROJECTION_MATRIX
				int[] viewport = new int[4];
				OpenGlNative.glGetIntegerv(2978u, viewport); // GL_VIEWPORT
				PlotAreaMetrics ogc = new PlotAreaMetrics(plotArea);				
				ogc.YValues = modelView;
				ogc.XValues = projection;
				ogc.Indices = viewport;

				savedStates.Add(ogc);
			}		
			
			if (!this.pickMode)
			{			
				Color globalAmbientColor = plotArea.GlobalAmbientLight;
				// Colour bytes are scaled to 0..1 floats as GL expects.
				float[] globalAmbient = { globalAmbientColor.R / 255f, globalAmbientColor.G / 255f, globalAmbientColor.B / 255f, globalAmbientColor.A / 255f };
				OpenGlNative.LightModel(2899u, globalAmbient); // GL_LIGHT_MODEL_AMBIENT

				// Enable lighting
				for (int i = 0; i < MaxLightCount; i++)
				{
					// Slot i is GL_LIGHT0 + i (16384 + i); slots with no light are disabled so
					// lights from an earlier plot area do not carry over.
					if (i < plotArea.Lights.Count)
					{
						Light light = plotArea.Lights[i];					

						Color ambientColor = light.AmbientColor;
						Color diffuseColor = light.DiffuseColor;
						Color specularColor = light.SpecularColor;

						float[] ambient = { ambientColor.R / 255f, ambientColor.G / 255f, ambientColor.B / 255f, ambientColor.A / 255f };
						float[] diffuse = { diffuseColor.R / 255f, diffuseColor.G / 255f, diffuseColor.B / 255f, diffuseColor.A / 255f };
						float[] specular = { specularColor.R / 255f, specularColor.G / 255f, specularColor.B / 255f, specularColor.A / 255f };

						OpenGlNative.Light((uint)(16384 + i), 4608u, ambient); // GL_LIGHT0 + i, GL_AMBIENT
						OpenGlNative.Light((uint)(16384 + i), 4609u, diffuse); // GL_DIFFUSE
						OpenGlNative.Light((uint)(16384 + i), 4610u, specular); // GL_SPECULAR

						// W of 0 makes a directional light and 1 a positional one; a light of
						// another type only sets colours and keeps the slot's previous position.
						if (light is DirectionalLight)
						{
							DirectionalLight directionalLight = (DirectionalLight)light;							
							float[] position = { directionalLight.DirectionX, 
													directionalLight.DirectionY, 
													directionalLight.DirectionZ, 0.0f };

							// GL transforms the position by the current modelview, so light
							// directions follow the plot area's rotation.
							OpenGlNative.Light((uint)(16384 + i), 4611u, position); // GL_POSITION
						}
						else if (light is PositionalLight)
						{
							PositionalLight positionalLight = (PositionalLight)light;							
							float[] position = { positionalLight.PositionX, 
													positionalLight.PositionY, 
													positionalLight.PositionZ, 1.0f};

							OpenGlNative.Light((uint)(16384 + i), 4611u, position); // GL_POSITION
						}				

						OpenGlNative.glEnable((uint)(16384 + i));
					}
					else
					{
						OpenGlNative.glDisable((uint)(16384 + i));
					}					
				}

				OpenGlNative.glEnable(2896u); // GL_LIGHTING

				// Every surface gets white specular and shininess 64, while ambient and diffuse
				// come from glColor through colour material.
				float[] materialSpecular = { 1.0f, 1.0f, 1.0f, 1.0f }; // GL_WHITE
				float shininess = 64.0f;
				OpenGlNative.Material(1032u, 4610u, materialSpecular); // GL_FRONT_AND_BACK, GL_SPECULAR
				OpenGlNative.glMaterialf(1032u, 5633u, shininess); // GL_FRONT_AND_BACK, GL_SHININESS

				// Set per vertex material properties using glColor(), rather than glMaterial().
				OpenGlNative.glColorMaterial(1032u, 5634u); // GL_FRONT_AND_BACK, GL_AMBIENT_AND_DIFFUSE
				OpenGlNative.glEnable(2903u); // GL_COLOR_MATERIAL
				OpenGlNative.glShadeModel(7425u); // GL_SMOOTH
				OpenGlNative.glBlendFunc(770u, 771u); // GL_SRC_ALPHA, GL_ONE_MINUS_SRC_ALPHA
				OpenGlNative.glEnable(3042u); // GL_BLEND
			}
			else
			{
				// Each plot area drawn in pick mode gets a new counter mapped to FlagBit61 OR its
				// index shifted 48 bits; index 2 gives 0x2002000000000000. This relies on
				// chartModel holding the model that contains plotArea.
				this.pickCounter++;

				ulong _temp = (ulong)this.chartModel.PlotAreas.IndexOf(plotArea) << 48;
				this.pickIdBits = FlagBit61 | _temp;

				this.pickIdMap.Add(this.pickCounter, this.pickIdBits);			

				// Lighting and blending are turned off so pick colours reach the framebuffer
				// unchanged.
				OpenGlNative.glDisable(2896u); // GL_LIGHTING
				OpenGlNative.glDisable(3042u); // GL_BLEND
			}

			// Depth is cleared per plot area so each one is depth-tested on its own; LEQUAL lets
			// later drawing at equal depth pass.
			OpenGlNative.glClear(256u); // GL_DEPTH_BUFFER_BIT
			OpenGlNative.glDepthFunc(515u); // GL_LEQUAL
			OpenGlNative.glEnable(2929u); // GL_DEPTH_TEST

			// Filled polygons are offset by four steps; GL_POLYGON_OFFSET_FILL applies this to
			// filled faces only.
			this.SetFourStepOffset();
			OpenGlNative.glEnable(32823u); // GL_POLYGON_OFFSET_FILL

			OpenGlNative.glCullFace(1029u); // GL_BACK
			OpenGlNative.glEnable(2884u); // GL_CULL_FACE
			
			// determine plot area size in screen local coordinate
			RectangleF plotAreaBounds = GetPlotBounds(g, rectangle, plotArea);
			// Plot areas with zero or negative width or height draw no series.
			if (plotAreaBounds.Width > 0 && plotAreaBounds.Height > 0)
			{
				if (plotArea is YPlotArea)
				{
					DrawYSeries(g, rectangle, (YPlotArea)plotArea);
				}
				else if (plotArea is XYPlotArea)
				{
					DrawXYSeries(g, rectangle, (XYPlotArea)plotArea);
				}
				else if (plotArea is XYZPlotArea)
				{
					RenderXYZPlotArea(g, rectangle, (XYZPlotArea)plotArea);
				}
				else if (plotArea is PiePlotArea)
				{
					DrawPieSeries(g, rectangle, (PiePlotArea)plotArea);
				}
				else if (plotArea is PolarPlotArea)
				{
					DrawPolarPlot(g, rectangle, (PolarPlotArea)plotArea);
				}
				else if (plotArea is RadarPlotArea)
				{
					PaintRadarPlot(g, rectangle, (RadarPlotArea)plotArea);
				}
			}			

			// separate translations for axes
			this.ApplyProjection(g, rectangle, plotArea, new System.Drawing.PointF(0, 0));
			this.ApplyPlotTransform(g, rectangle, plotArea);

			if (plotAreaBounds.Width > 0 && plotAreaBounds.Height > 0)
			{
				if (plotArea is YPlotArea)
				{
					DrawYSeriesOverlay(g, rectangle, (YPlotArea)plotArea);
				}
				else if (plotArea is XYPlotArea)
				{					
					this.DrawXYLabels(g, rectangle, (XYPlotArea)plotArea);
				}
				else if (plotArea is XYZPlotArea)
				{
					RenderXYZPlotGrids(g, rectangle, (XYZPlotArea)plotArea);
				}
				else if (plotArea is PiePlotArea)
				{
					DrawPieLabels(g, rectangle, (PiePlotArea)plotArea);
				}
				else if (plotArea is PolarPlotArea)
				{
					DrawPolarOverlay(g, rectangle, (PolarPlotArea)plotArea);				
				}
				else if (plotArea is RadarPlotArea)
				{
					PaintRadarLabels(g, rectangle, (RadarPlotArea)plotArea);					
				}
			}
			
			OpenGlNative.glMatrixMode(5889u); // GL_PROJECTION
			// Restores both matrices saved at the start, in the same modes they were pushed.
			OpenGlNative.glPopMatrix();
			OpenGlNative.glMatrixMode(5888u); // GL_MODELVIEW
			OpenGlNative.glPopMatrix();		
		}
		#endregion

		#region BaseMethod

		private void SetDefaultBounds(PlotContext2 operation)
		{
			// Clip planes set tight to the axis range, with no extra margin beyond RangePadding.
			SetAxisBounds(operation, 0f, 0f, 0f);
		}

		private void SetAxisBounds(PlotContext2 operation, float dvx, float dvy, float dvz)
		{
			// Vertical maps x to ToDisplayX, y to ToPixels and z to ToDisplayY; otherwise x and y
			// swap. If ToDisplayX gives 10 and 110, the x planes sit at 9.625 and 110.375.
			if (operation.Vertical)
			{                    
				ChartRenderer2.ApplyXClipPlanes(operation.ToDisplayX(0d, false) - Chart3DRenderer.RangePadding - dvx,
					operation.ToDisplayX(1d, false) + Chart3DRenderer.RangePadding + dvx);                    
				ChartRenderer2.ApplyYClipPlanes(operation.ToPixels(0d, false) - Chart3DRenderer.RangePadding - dvy,
					operation.ToPixels(1d, false) + Chart3DRenderer.RangePadding + dvy);
				ChartRenderer2.ApplyZClipPlanes(operation.ToDisplayY(0d, false) - Chart3DRenderer.RangePadding - dvz,
					operation.ToDisplayY(1d, false) + Chart3DRenderer.RangePadding + dvz);
			}
			else
			{
				ChartRenderer2.ApplyXClipPlanes(operation.ToPixels(0d, false) - Chart3DRenderer.RangePadding - dvy,
					operation.ToPixels(1d, false) + Chart3DRenderer.RangePadding + dvy);                
				ChartRenderer2.ApplyYClipPlanes(operation.ToDisplayX(0d, false) - Chart3DRenderer.RangePadding - dvx, 
					operation.ToDisplayX(1d, false) + Chart3DRenderer.RangePadding + dvx);
				ChartRenderer2.ApplyZClipPlanes(operation.ToDisplayY(0d, false) - Chart3DRenderer.RangePadding - dvz,
					operation.ToDisplayY(1d, false) + Chart3DRenderer.RangePadding + dvz);
			}
		}

		private void ResetViewport()
		{
			// Turns off the clip planes on all three axes.
			ChartRenderer2.DisableXClipPlanes();
			ChartRenderer2.DisableYClipPlanes();
			ChartRenderer2.DisableZClipPlanes();
		}
		#endregion		
	
		#region Draw in and axes
		/// <summary>
		/// Draws the data series and axes for the Y-dimension and the XZ-plane.
		/// </summary>
		private void DrawYSeries(Graphics g, RectangleF rectangle, YPlotArea plotArea)
		{			
			// With no value axes nothing is drawn.
			if (plotArea.YAxes.Count > 0)
			{
				// One context per Y axis, in YAxes order; index 0 also serves the index axes.
				PlotContext2[] operationFactory = CreateWallProjections(g, rectangle, plotArea);

				bool reverse = plotArea.ZAxis.Reverse;

				RenderPlotArea(operationFactory, plotArea);
				DrawSideWall(operationFactory, plotArea);
				DrawBottomWall(operationFactory, plotArea);		

				// Axis ticks and rulers are drawn only outside pick mode.
				if (!this.pickMode)
				{
					this.PaintIndexRuler(operationFactory[0], plotArea, plotArea.XAxis);

					for (int i = 0; i < plotArea.YAxes.Count; i++)
					{
						this.DrawValueAxisTicks(operationFactory[i], plotArea, plotArea.YAxes[i]);
					}
					
					this.DrawIndexAxisTicks(operationFactory[0], plotArea, plotArea.ZAxis);					
				}

				for (int i = 0; i < plotArea.Series.Count; i++)
				{
					// When ZAxis.Reverse is false the last series is drawn first; with three
					// series the order is 2, 1, 0. The original index is passed on.
					int seriesIndex = (reverse ? i : plotArea.Series.Count - 1 - i);

					YSeries series = (YSeries)plotArea.Series[seriesIndex];

					if (this.GetSeriesVisible(series))
					{
						for (int j = 0; j < plotArea.YAxes.Count; j++)
						{
							// A series is drawn against the first Y axis whose AxisId matches;
							// series with no matching axis are skipped.
							if (series.YAxisId == plotArea.YAxes[j].AxisId)
							{
								// Only the first matching type is drawn; series of other types
								// draw nothing.
								if (series is BarSeries)
								{
									this.RenderBarSeries(operationFactory[j], plotArea, (BarSeries)series, seriesIndex);
								}
								else if (series is ClusteredBarSeries)
								{
									this.RenderClusteredBarSeries(operationFactory[j], plotArea, (ClusteredBarSeries)series, seriesIndex);
								}
								else if (series is StackedBarSeries)
								{
									this.DrawStackedBars(operationFactory[j], plotArea, (StackedBarSeries)series, seriesIndex);
								}
								else if (series is PointSeries)
								{
									this.DrawPoints(operationFactory[j], plotArea, (PointSeries)series, seriesIndex);
								}
								else if (series is StackedPointSeries)
								{
									this.DrawStackedPoints(operationFactory[j], plotArea, (StackedPointSeries)series, seriesIndex);
								}
								else if (series is LineSeries)
								{
									this.DrawLines(operationFactory[j], plotArea, (LineSeries)series, seriesIndex);
								}
								else if (series is StackedLineSeries)
								{
									this.DrawStackedLines(operationFactory[j], plotArea, (StackedLineSeries)series, seriesIndex);
								}
								else if (series is AreaSeries)
								{
									this.DrawAreaSeries(operationFactory[j], plotArea, (AreaSeries)series, seriesIndex);
								}
								else if (series is StackedAreaSeries)
								{
									this.DrawStackedAreas(operationFactory[j], plotArea, (StackedAreaSeries)series, seriesIndex);
								}
								else if (series is HighLowCloseSeries)
								{
									this.DrawHighLowCloseLines(operationFactory[j], plotArea, (HighLowCloseSeries)series, seriesIndex);
								}
								else if (series is OpenHighLowCloseSeries)
								{
									this.DrawOhlcBars(operationFactory[j], plotArea, (OpenHighLowCloseSeries)series, seriesIndex);
								}
								else if (series is CandlestickSeries)
								{
									this.DrawCandlesticks(operationFactory[j], plotArea, (CandlestickSeries)series, seriesIndex);
								}
								else if (series is HighLowBarSeries)
								{
									this.DrawHighLowBars(operationFactory[j], plotArea, (HighLowBarSeries)series, seriesIndex);
								}
								else if (series is HighLowAreaSeries)
								{
									this.DrawHighLowArea(operationFactory[j], plotArea, (HighLowAreaSeries)series, seriesIndex);
								}
								break;
							}
						}
					}
				}
			}
		}

		private void DrawBoundsFill(AxisTick tick, SelectionMode2 mode, RectangleF rectangle, Color color)
		{
			// Fills the box between the tick's two corners with a solid colour.
			ChartRenderer2.FillBoundingBox(rectangle, tick.X1, tick.Y1, tick.Z1, tick.X2, tick.Y2, tick.Z2, mode, new SolidFill(color));
		}

		/// <summary>
		/// Draws the axis texts and series labels for the Y-dimension and the XZ-plane.
		/// </summary>
		private void DrawYSeriesOverlay(Graphics g, RectangleF rectangle, YPlotArea plotArea)
		{
			if (plotArea.YAxes.Count > 0)
			{
				// The contexts are rebuilt here because the zero-offset transform is now active.
				PlotContext2[] operationFactory = CreateWallProjections(g, rectangle, plotArea);

				this.RenderPrimaryIndexAxisText(operationFactory[0], plotArea, plotArea.XAxis);

				for (int i = 0; i < plotArea.YAxes.Count; i++)
				{
					this.RenderValueAxisText(operationFactory[i], plotArea, plotArea.YAxes[i]);
				}

				this.RenderSecondaryIndexAxisText(operationFactory[0], plotArea, plotArea.ZAxis);

				// Labels go in series order whatever ZAxis.Reverse says.
				for (int i = 0; i < plotArea.Series.Count; i++)
				{
					YSeries series = (YSeries)plotArea.Series[i];

					if (this.GetSeriesVisible(series))
					{
						for (int j = 0; j < plotArea.YAxes.Count; j++)
						{
							if (series.YAxisId == plotArea.YAxes[j].AxisId)
							{
								if (series is BarSeries)
								{
									this.RenderBarLabelsWithGl(operationFactory[j], plotArea, (BarSeries)series, i);
								}
								else if (series is ClusteredBarSeries)
								{
									this.RenderClusteredBarLabels(operationFactory[j], plotArea, (ClusteredBarSeries)series, i);
								}
								else if (series is StackedBarSeries)
								{
									this.DrawStackedBarLabels(operationFactory[j], plotArea, (StackedBarSeries)series, i);
								}
								else if (series is PointSeries)
								{
									this.DrawPointLabels(operationFactory[j], plotArea, (PointSeries)series, i);
								}
								else if (series is StackedPointSeries)
								{
									this.DrawStackedPointLabels(operationFactory[j], plotArea, (StackedPointSeries)series, i);
								}
								else if (series is LineSeries)
								{
									this.DrawLineLabels(operationFactory[j], plotArea, (LineSeries)series, i);
								}
								else if (series is StackedLineSeries)
								{
									this.DrawStackedLineLabels(operationFactory[j], plotArea, (StackedLineSeries)series, i);
								}
								else if (series is AreaSeries)
								{
									this.DrawAreaLabels(operationFactory[j], plotArea, (AreaSeries)series, i);
								}
								else if (series is StackedAreaSeries)
								{
									this.DrawStackedAreaLabels(operationFactory[j], plotArea, (StackedAreaSeries)series, i);
								}
								else if (series is HighLowCloseSeries)
								{
									this.RenderHighLowCloseLabels(operationFactory[j], plotArea, (HighLowCloseSeries)series, i);
								}
								else if (series is OpenHighLowCloseSeries)
								{
									this.RenderOhlcLabels(operationFactory[j], plotArea, (OpenHighLowCloseSeries)series, i);
								}
								else if (series is CandlestickSeries)
								{
									this.RenderCandlestickLabels(operationFactory[j], plotArea, (CandlestickSeries)series, i);
								}
								else if (series is HighLowBarSeries)
								{
									this.RenderHighLowBarLabels(operationFactory[j], plotArea, (HighLowBarSeries)series, i);
								}
								else if (series is HighLowAreaSeries)
								{
									this.DrawHighLowLabels(operationFactory[j], plotArea, (HighLowAreaSeries)series, i);
								}
								break;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Builds the scale of an index axis.
		/// </summary>
		private AxisScale BuildAxisScale(YPlotArea plotArea, IndexAxis axis)
		{
			AxisScale info = new AxisScale();

			// Date values are used when the axis is Date and the date check passes with false, or
			// when it is Automatic and the check passes with true.
			bool flag = (axis.AxisType == IndexAxisType.Date && ChartHelpers.IsDateTimeCategoryData(plotArea, false)) || (axis.AxisType == IndexAxisType.Automatic && ChartHelpers.IsDateTimeCategoryData(plotArea, true));

			info.UseDateValues = flag;

			bool autoMinimum = axis.AutoMinimum;
			bool autoMaximum = axis.AutoMaximum;
			bool autoMajorUnit = axis.AutoMajorUnit;
			bool autoMinorUnit = axis.AutoMinorUnit;
			bool autoLabelUnit = axis.AutoLabelUnit;
			bool stackingRate100 = RequiresAxisRescale(plotArea, null);
			info.RequiresRescale = stackingRate100;
			bool tickBetween = axis.TickBetween;

			// Automatic bounds start at opposite extremes so the first series value replaces them.
			double minimum = autoMinimum ? double.MaxValue : axis.Minimum;
			double maximum = autoMaximum ? double.MinValue : axis.Maximum;
			// Manual units are rounded up, the minor unit to the next half: 0.3 becomes
			// ceil(0.6)/2 = 0.5 and 1.2 becomes 1.5.
			double majorUnit = autoMajorUnit ? 1d : System.Math.Ceiling(axis.MajorUnit);
			double minorUnit = autoMinorUnit ? 1d : System.Math.Ceiling(axis.MinorUnit * 2) / 2;
			double labelUnit = autoLabelUnit ? 1d : System.Math.Ceiling(axis.LabelUnit);

			foreach (YSeries series in plotArea.Series)
			{
				if (autoMinimum)
				{
					// Date axes take the series minimum and skip NaN or infinite values; category
					// axes just pull the minimum down to 0.
					if (flag)
					{
						double pointMinimum = series.GetMinimum();
						if (!System.Double.IsNaN(pointMinimum) && !System.Double.IsInfinity(pointMinimum))
						{
							minimum = System.Math.Min(minimum, pointMinimum);
						}
					}
					else
					{
						minimum = System.Math.Min(minimum, 0);
					}
				}
				if (autoMaximum)
				{
					if (flag)
					{
						double pointMaximum = series.GetMaximum();
						if (!System.Double.IsNaN(pointMaximum) && !System.Double.IsInfinity(pointMaximum))
						{
							maximum = System.Math.Max(maximum, pointMaximum);
						}
					}
					else
					{
						// Category maximum is the last index of the longest series: series of 5
						// and 3 points give 4.
						maximum = System.Math.Max(maximum, series.Count - 1);
					}
				}
			}
			if (flag)
			{
				// Date bounds are floored to whole units.
				minimum = System.Math.Floor(minimum);
				maximum = System.Math.Floor(maximum);
			}

			// Minimum will be setted to double.MaxValue and maximum to double.MinValue when opening a chart which has no series
			bool isInitialValue = minimum == double.MaxValue && maximum == double.MinValue;

			// Both helpers get true when ticks sit between categories or RequiresAxisRescale held,
			// and at least one bound is automatic.
			minimum = ChartHelpers.ResolveUnsetMaximum(minimum, maximum, (tickBetween || stackingRate100) && (autoMinimum || autoMaximum));
			maximum = ChartHelpers.EnsureMaximumAboveMinimum(minimum, maximum, (tickBetween || stackingRate100) && (autoMinimum || autoMaximum));
			if (!isInitialValue)
			{
				if (info.UseDateValues)
				{
					// Read from the first series only when the bounds came from series data.
					info.FirstSeriesMinimum = ((YSeries)plotArea.Series[0]).GetMinimum();
				}
			}
			if (autoMinorUnit)
			{
				// The automatic minor unit is half the major; the automatic major unit is 1, so
				// the minor becomes 0.5.
				minorUnit = majorUnit / 2;
			}
			if (autoLabelUnit)
			{
				labelUnit = ChartHelpers.GetFixedUnit(minimum, maximum, majorUnit);
			}
			if (autoMinimum)
			{
				// Half offsets are applied after labelUnit was computed from the unpadded bounds,
				// and only to automatic bounds.
				minimum = ChartHelpers.SubtractHalfOffset(minimum, tickBetween || stackingRate100);
			}
			if (autoMaximum)
			{
				maximum = ChartHelpers.AddHalfOffset(maximum, tickBetween || stackingRate100);
			}

			info.TickBetween = tickBetween;
			info.Minimum = minimum;
			info.Maximum = maximum;
			info.Inverted = axis.Reverse;
			info.MajorTickValues = ChartHelpers.GetTickValues(minimum, maximum, majorUnit, tickBetween);
			info.MinorTickValues = ChartHelpers.GetTickValuesWithHalfShift(minimum, maximum, minorUnit, tickBetween);
			info.LabelTickValues = ChartHelpers.GetTickValues(minimum, maximum, labelUnit, false);

			if (flag)
			{
				double length = maximum - minimum;
				// A date span over 32767 units, such as 40000, falls back to category values and
				// gets no DateTickValues.
				if (length > 32767d)
				{
					info.UseDateValues = false;
				}
				else
				{
                    info.DateTickValues = ChartHelpers.GetTickValuesTruncated(minimum, maximum, 1d, false, flag);
					
                    // Receives the final bounds and whether they were still the no-series
                    // sentinels.
                    AssignCategoryPositions(plotArea, info, minimum, isInitialValue);
				}
			}
			return info;
		}
		#endregion
	}
}
