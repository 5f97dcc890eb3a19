/*
 * Paints every part of a scroll bar (line, page and home/end buttons, thumbs, thumb grips and
 * tracks), either with the themed Windows Forms ScrollBarRenderer or with classic shapes drawn by
 * hand in GDI+. Each public virtual Draw method reads IsSupported, which needs both the
 * application's visual style setting and this instance's visualStylesSupported flag, and takes the
 * themed or the classic path from it. DrawArrowButton dispatches on the runtime type of the
 * FpScrollBarButton to a private per-button method, and GetArrowButtonState or GetButtonState
 * turns the element's ScrollBarState into the state the chosen path needs. Themed page and
 * home/end buttons are built off-screen from two renderings of the stock arrow button, plus a bar
 * in a sampled color for home/end. Classic ones draw a border and then a glyph placed by
 * DrawArrow's layout. The only per-instance state is the visual-styles flag, so the shared Default
 * instance is reused.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Security;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Xml;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Represents the element used to draw a scroll bar.
	/// </summary>
	[Serializable, TypeConverter(typeof(ScrollBarRendererConverter)), DesignerSerializer("FarPoint.Win.Design.InstanceDescriptorCodeDomSerializer, FarPoint.Win.Design, version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	public class DefaultScrollBarRenderer : IScrollBarRenderer, ICloneable, ISerializeSupport
	{
		// The hover states of the themed scroll bar (arrow parts 17-20, thumb state 5) have no names in
		// the framework's enums, so they are given by number.
		internal const ScrollBarArrowButtonState VistaLeftArrowNormal = (ScrollBarArrowButtonState)17;
		internal const ScrollBarArrowButtonState VistaRightArrowNormal = (ScrollBarArrowButtonState)18;
		internal const ScrollBarArrowButtonState VistaUpArrowNormal = (ScrollBarArrowButtonState)19;
		internal const ScrollBarArrowButtonState VistaDownArrowNormal = (ScrollBarArrowButtonState)20;
		internal const ScrollBarState VistaNormalThumbState = (ScrollBarState)5;
		/// <summary>
		/// Backing field for Default. It stays null until the first read of that property.
		/// </summary>
		private static DefaultScrollBarRenderer defaultInstance;
		/// <summary>
		/// Starts true, so a new renderer follows the application's visual style setting until
		/// VisualStylesSupported is set to false, which forces the classic drawing path.
		/// </summary>
		private bool visualStylesSupported = true;
		//<summary>
		//Initializes a new instance of the <see cref="T:FarPoint.Win.Spread.DefaultScrollBarRenderer"/> class. 
		//</summary>
		public DefaultScrollBarRenderer()
		{
		}
		/// <summary>
		/// Gets the default scroll bar renderer.
		/// </summary>
		/// <value>The default scroll bar renderer.</value>
		public static DefaultScrollBarRenderer Default
		{
			get
			{
				// The instance is created on the first read and the same object is handed back on
				// every later read. Any change to its VisualStylesSupported flag is therefore seen
				// by every caller that uses Default.
				if (defaultInstance == null)
				{
					defaultInstance = new DefaultScrollBarRenderer();
				}
				return defaultInstance;
			}
		}

		/// <summary>
		/// Fills a small solid triangle centred in bounds and returns its box, so the page, home
		/// and end glyphs can add bars beside it. Vertical arrows are 7 wide and 4 tall, horizontal
		/// ones 4 wide and 7 tall. The box is Left/Top inclusive and Right = Left + width, Bottom =
		/// Top + height.
		/// </summary>
		private ArrowLayout DrawArrow(Graphics g, Rectangle bounds, ScrollButton button, Brush brush)
		{
			// bounds is a copy of the caller's struct, so shrinking it here changes only the
			// centring. The shrink turns the exclusive Right/Bottom edges into the last pixel that
			// is actually drawn.
			bounds.Height--;
			bounds.Width--;
			int height = ((button == ScrollButton.Up) || (button == ScrollButton.Down)) ? 4 : 7;
			int width = ((button == ScrollButton.Up) || (button == ScrollButton.Down)) ? 7 : 4;
			// Example for a 17x17 button at the origin, pointing up: after the shrink the area is
			// 16x16, so left = (16-7)/2 = 4, top = (16-4)/2 = 6, right = 11, bottom = 10, centerX
			// = 7 and centerY = 8.
			int left = bounds.Left + (bounds.Width - width) / 2;
			int top = bounds.Top + (bounds.Height - height) / 2;
			int right = left + width;
			int bottom = top + height;
			int centerX = (left + right) / 2;
			int centerY = (top + bottom) / 2;
			switch (button)
			{
				// The up triangle is widened by one pixel on each side and its tip raised one
				// pixel. With the example layout its points are (3,10), (7,5) and (12,10).
				case ScrollButton.Up:
					g.FillPolygon(brush, new Point[]{new Point(left - 1, bottom),
													new Point(centerX, top - 1),
													new Point(right + 1, bottom)});
					break;
				// The down triangle uses the box edges unchanged: a base along top from left to
				// right and its tip at (centerX, bottom).
				case ScrollButton.Down:
					g.FillPolygon(brush, new Point[]{new Point(left, top),
													new Point(right, top),
													new Point(centerX, bottom)});
					break;
				// The left and right triangles extend one pixel above top so that the 7-pixel side
				// spans the full height, matching the widened base of the up arrow.
				case ScrollButton.Left:
					g.FillPolygon(brush, new Point[]{new Point(left, centerY),
													new Point(right, top - 1),
													new Point(right, bottom)});
					break;
				case ScrollButton.Right:
					g.FillPolygon(brush, new Point[]{new Point(right, centerY),
													new Point(left, top - 1),
													new Point(left, bottom)});
					break;
			}
			// Returned so callers can place their bars relative to the arrow without working out
			// its position again. A ScrollButton value outside the four cases draws nothing but
			// still returns the computed box.
			return new ArrowLayout()
			{
				Left = left,
				Right = right,
				Top = top,
				Bottom = bottom,
				CenterX = centerX,
				CenterY = centerY
			};
		}
		/// <summary>
		/// Draws a two-pixel raised bevel. The outer ring is Control on the top-left and
		/// ControlDarkDark on the bottom-right. The inner ring, one pixel in, is ControlLightLight
		/// on the top-left and ControlDark on the bottom-right.
		/// </summary>
		private void DrawRaisedBorder(Graphics g, Rectangle bounds)
		{
			// Rectangle.Right and Bottom lie one pixel past the area. Without this shrink, the
			// bottom and right lines would be drawn outside the button.
			bounds.Height--;
			bounds.Width--;
			Rectangle rectangle = bounds;
			g.DrawLines(SystemPens.Control, new Point[]{new Point(rectangle.Left, rectangle.Bottom),
															new Point(rectangle.Left, rectangle.Top),
															new Point(rectangle.Right, rectangle.Top)});
			g.DrawLines(SystemPens.ControlDarkDark, new Point[]{new Point(rectangle.Right, rectangle.Top),
																	new Point(rectangle.Right, rectangle.Bottom),
																	new Point(rectangle.Left, rectangle.Bottom)});
			// Steps in to the second ring. On a 1-pixel bounds the inner rectangle becomes
			// inverted, and its lines still run across the same pixels.
			rectangle.Inflate(-1, -1);
			g.DrawLines(SystemPens.ControlLightLight, new Point[]{new Point(rectangle.Left, rectangle.Bottom),
																		new Point(rectangle.Left, rectangle.Top),
																		new Point(rectangle.Right, rectangle.Top)});
			g.DrawLines(SystemPens.ControlDark, new Point[]{new Point(rectangle.Right, rectangle.Top),
																new Point(rectangle.Right, rectangle.Bottom),
																new Point(rectangle.Left, rectangle.Bottom)});
		}
		/// <summary>
		/// Draws a single ControlDark outline, used for pushed, checked and flat buttons. The
		/// shrink keeps the outline inside bounds, as in DrawRaisedBorder.
		/// </summary>
		private void DrawFlatBorder(Graphics g, Rectangle bounds)
		{
			bounds.Height--;
			bounds.Width--;
			g.DrawRectangle(SystemPens.ControlDark, bounds );
		}
		/// <summary>
		/// Picks the border from state alone; the button argument is not read. Normal and Inactive
		/// get the raised bevel, while Pushed, Checked and Flat get the flat outline. Any other
		/// value, such as the (ButtonState)(-1) from GetButtonState, matches no case, so no border
		/// is drawn.
		/// </summary>
		private void DrawButtonBorder(Graphics g, Rectangle bounds, ScrollButton button, ButtonState state)
		{
			switch (state)
			{
				case ButtonState.Normal:
					this.DrawRaisedBorder(g, bounds);
					return;
				case ButtonState.Pushed:
				case ButtonState.Checked:
				case ButtonState.Flat:
					this.DrawFlatBorder(g, bounds);
					return;
				case ButtonState.Inactive:
					this.DrawRaisedBorder(g, bounds);
					return;
			}
		}
		/// <summary>
		/// Page-up glyph: an up arrow with two bars under it, drawn at bottom+1 and bottom+3.
		/// Example, 17x17 button: the offset moves the area to y = -1, DrawArrow gives left 4,
		/// right 11, bottom 9, and the bars run from x 4 to 10 at y 10 and 12.
		/// </summary>
		private void DrawPageUpGlyph(Graphics g, Rectangle bounds, ButtonState state)
		{
			bounds.Offset(0, -1);
			// Inactive buttons draw in GrayText, and all other states draw in ControlText. The
			// same test picks the pen used for the bars and the brush used for the triangle.
			Pen pen = (state == ButtonState.Inactive) ? SystemPens.GrayText : SystemPens.ControlText;
			Brush brush = (state == ButtonState.Inactive) ? SystemBrushes.GrayText : SystemBrushes.ControlText;
			ArrowLayout layout = this.DrawArrow(g, bounds, ScrollButton.Up, brush);
			g.DrawLine(pen, new Point(layout.Left, layout.Bottom + 1), new Point(layout.Right - 1, layout.Bottom + 1));
			g.DrawLine(pen, new Point(layout.Left, layout.Bottom + 3), new Point(layout.Right - 1, layout.Bottom + 3));
			// For an inactive button, a ControlLightLight line is added one pixel right of and one
			// pixel below each dark shape. The glyph then looks etched, as disabled classic glyphs
			// do.
			if (state == ButtonState.Inactive)
			{
				g.DrawLine(SystemPens.ControlLightLight, new Point(layout.Left + 1, layout.Bottom), new Point(layout.Right, layout.Bottom));
				g.DrawLine(SystemPens.ControlLightLight, new Point(layout.Left + 1, layout.Bottom + 2), new Point(layout.Right, layout.Bottom + 2));
				g.DrawLine(SystemPens.ControlLightLight, new Point(layout.Left + 1, layout.Bottom + 4), new Point(layout.Right, layout.Bottom + 4));
			}
		}
		/// <summary>
		/// Page-down glyph: a down arrow moved 3 pixels lower, with two bars above it at top-2 and
		/// top-4. The offset leaves room for the bars while the whole glyph stays near the middle
		/// of the button.
		/// </summary>
		private void DrawPageDownGlyph(Graphics g, Rectangle bounds, ButtonState state)
		{
			bounds.Offset(0, 3);
			Pen pen = (state == ButtonState.Inactive) ? SystemPens.GrayText : SystemPens.ControlText;
			Brush brush = (state == ButtonState.Inactive) ? SystemBrushes.GrayText : SystemBrushes.ControlText;
			ArrowLayout layout = this.DrawArrow(g, bounds, ScrollButton.Down, brush);
			g.DrawLine(pen, new Point(layout.Left, layout.Top - 2), new Point(layout.Right - 1, layout.Top - 2));
			g.DrawLine(pen, new Point(layout.Left, layout.Top - 4), new Point(layout.Right - 1, layout.Top - 4));
			if (state == ButtonState.Inactive)
			{
				// The first two highlight lines follow the right slope of the down triangle, from
				// just right of the tip up to the upper right corner. The other two sit one pixel
				// below each bar.
				g.DrawLine(SystemPens.ControlLightLight, new Point(layout.CenterX + 1, layout.Bottom - 1), new Point(layout.Right - 1, layout.Top + 1));
				g.DrawLine(SystemPens.ControlLightLight, new Point(layout.CenterX + 1, layout.Bottom), new Point(layout.Right, layout.Top + 1));
				g.DrawLine(SystemPens.ControlLightLight, new Point(layout.Left + 1, layout.Top - 1), new Point(layout.Right, layout.Top - 1));
				g.DrawLine(SystemPens.ControlLightLight, new Point(layout.Left + 1, layout.Top - 3), new Point(layout.Right, layout.Top - 3));
			}
		}
		/// <summary>
		/// Page-left glyph: a left arrow moved one pixel left, with two vertical bars to its right
		/// at Right+1 and Right+3. The bars span Top to Bottom-1, so they are as tall as the
		/// 7-pixel arrow.
		/// </summary>
		private void DrawPageLeftGlyph(Graphics g, Rectangle bounds, ButtonState state)
		{
			bounds.Offset(-1, 0);
			Pen pen = (state == ButtonState.Inactive) ? SystemPens.GrayText : SystemPens.ControlText;
			Brush brush = (state == ButtonState.Inactive) ? SystemBrushes.GrayText : SystemBrushes.ControlText;
			ArrowLayout layout = this.DrawArrow(g, bounds, ScrollButton.Left, brush);
			g.DrawLine(pen, new Point(layout.Right + 1, layout.Top), new Point(layout.Right + 1, layout.Bottom - 1));
			g.DrawLine(pen, new Point(layout.Right + 3, layout.Top), new Point(layout.Right + 3, layout.Bottom - 1));
			if (state == ButtonState.Inactive)
			{
				g.DrawLine(SystemPens.ControlLightLight, new Point(layout.Right, layout.Top + 1), new Point(layout.Right, layout.Bottom));
				g.DrawLine(SystemPens.ControlLightLight, new Point(layout.Right + 2, layout.Top + 1), new Point(layout.Right + 2, layout.Bottom));
				g.DrawLine(SystemPens.ControlLightLight, new Point(layout.Right + 4, layout.Top + 1), new Point(layout.Right + 4, layout.Bottom));
			}
		}
		/// <summary>
		/// Page-right glyph: a right arrow moved two pixels right, with bars to its left at Left-2
		/// and Left-4. In the inactive state, highlights follow the lower slope of the triangle and
		/// sit one pixel right of each bar.
		/// </summary>
		private void DrawPageRightGlyph(Graphics g, Rectangle bounds, ButtonState state)
		{
			bounds.Offset(2, 0);
			Pen pen = (state == ButtonState.Inactive) ? SystemPens.GrayText : SystemPens.ControlText;
			Brush brush = (state == ButtonState.Inactive) ? SystemBrushes.GrayText : SystemBrushes.ControlText;
			ArrowLayout layout = this.DrawArrow(g, bounds, ScrollButton.Right, brush);
			g.DrawLine(pen, new Point(layout.Left - 2, layout.Top), new Point(layout.Left - 2, layout.Bottom - 1));
			g.DrawLine(pen, new Point(layout.Left - 4, layout.Top), new Point(layout.Left - 4, layout.Bottom - 1));
			if (state == ButtonState.Inactive)
			{
				g.DrawLine(SystemPens.ControlLightLight, new Point(layout.Left + 1, layout.Bottom), new Point(layout.Right, layout.CenterY + 1));
				g.DrawLine(SystemPens.ControlLightLight, new Point(layout.Left + 1, layout.Bottom - 1), new Point(layout.Right - 1, layout.CenterY + 1));
				g.DrawLine(SystemPens.ControlLightLight, new Point(layout.Left - 1, layout.Top + 1), new Point(layout.Left - 1, layout.Bottom));
				g.DrawLine(SystemPens.ControlLightLight, new Point(layout.Left - 3, layout.Top + 1), new Point(layout.Left - 3, layout.Bottom));
			}
		}
		/// <summary>
		/// Vertical home glyph: an up arrow moved 2 pixels lower, with one bar two rows above its
		/// box. The inactive highlights sit under the arrow base and under the bar.
		/// </summary>
		private void DrawVerticalHomeGlyph(Graphics g, Rectangle bounds, ButtonState state)
		{
			bounds.Offset(0, 2);
			Pen pen = (state == ButtonState.Inactive) ? SystemPens.GrayText : SystemPens.ControlText;
			Brush brush = (state == ButtonState.Inactive) ? SystemBrushes.GrayText : SystemBrushes.ControlText;
			ArrowLayout layout = this.DrawArrow(g, bounds, ScrollButton.Up, brush);
			g.DrawLine(pen, new Point(layout.Left, layout.Top - 2), new Point(layout.Right - 1, layout.Top - 2));
			if (state == ButtonState.Inactive)
			{
				g.DrawLine(SystemPens.ControlLightLight, new Point(layout.Left + 1, layout.Bottom), new Point(layout.Right, layout.Bottom));
				g.DrawLine(SystemPens.ControlLightLight, new Point(layout.Left + 1, layout.Top - 1), new Point(layout.Right, layout.Top - 1));
			}
		}
		/// <summary>
		/// Horizontal home glyph: a left arrow moved one pixel right, with one bar two columns left
		/// of its box. This matches the vertical home glyph turned on its side.
		/// </summary>
		private void DrawHorizontalHomeGlyph(Graphics g, Rectangle bounds, ButtonState state)
		{
			bounds.Offset(1, 0);
			Pen pen = (state == ButtonState.Inactive) ? SystemPens.GrayText : SystemPens.ControlText;
			Brush brush = (state == ButtonState.Inactive) ? SystemBrushes.GrayText : SystemBrushes.ControlText;
			ArrowLayout layout = this.DrawArrow(g, bounds, ScrollButton.Left, brush);
			g.DrawLine(pen, new Point(layout.Left - 2, layout.Top), new Point(layout.Left - 2, layout.Bottom - 1));
			if (state == ButtonState.Inactive)
			{
				g.DrawLine(SystemPens.ControlLightLight, new Point(layout.Left - 1, layout.Top + 1), new Point(layout.Left - 1, layout.Bottom));
				g.DrawLine(SystemPens.ControlLightLight, new Point(layout.Right, layout.Top + 1), new Point(layout.Right, layout.Bottom));
			}
		}
		/// <summary>
		/// Horizontal end glyph: a right arrow moved one pixel left, with one bar just past its
		/// right edge. Inactive highlights trace the lower slope of the triangle and the right side
		/// of the bar.
		/// </summary>
		private void DrawHorizontalEndGlyph(Graphics g, Rectangle bounds, ButtonState state)
		{
			bounds.Offset(-1, 0);
			Pen pen = (state == ButtonState.Inactive) ? SystemPens.GrayText : SystemPens.ControlText;
			Brush brush = (state == ButtonState.Inactive) ? SystemBrushes.GrayText : SystemBrushes.ControlText;
			ArrowLayout layout = this.DrawArrow(g, bounds, ScrollButton.Right, brush);
			g.DrawLine(pen, new Point(layout.Right + 1, layout.Top), new Point(layout.Right + 1, layout.Bottom - 1));
			if (state == ButtonState.Inactive)
			{
				g.DrawLine(SystemPens.ControlLightLight, new Point(layout.Left + 1, layout.Bottom), new Point(layout.Right, layout.CenterY + 1));
				g.DrawLine(SystemPens.ControlLightLight, new Point(layout.Left + 1, layout.Bottom - 1), new Point(layout.Right - 1, layout.CenterY + 1));
				g.DrawLine(SystemPens.ControlLightLight, new Point(layout.Right + 2, layout.Top + 1), new Point(layout.Right + 2, layout.Bottom));
			}
		}
		/// <summary>
		/// Vertical end glyph: a down arrow moved one pixel up, with one bar just below its box.
		/// The inactive highlights follow the right slope and lie under the bar.
		/// </summary>
		private void DrawVerticalEndGlyph(Graphics g, Rectangle bounds, ButtonState state)
		{
			bounds.Offset(0, -1);
			Pen pen = (state == ButtonState.Inactive) ? SystemPens.GrayText : SystemPens.ControlText;
			Brush brush = (state == ButtonState.Inactive) ? SystemBrushes.GrayText : SystemBrushes.ControlText;
			ArrowLayout layout = this.DrawArrow(g, bounds, ScrollButton.Down, brush);
			g.DrawLine(pen, new Point(layout.Left, layout.Bottom + 1), new Point(layout.Right - 1, layout.Bottom + 1));
			if (state == ButtonState.Inactive)
			{
				g.DrawLine(SystemPens.ControlLightLight, new Point(layout.CenterX + 1, layout.Bottom - 1), new Point(layout.Right - 1, layout.Top + 1));
				g.DrawLine(SystemPens.ControlLightLight, new Point(layout.CenterX + 1, layout.Bottom), new Point(layout.Right, layout.Top + 1));
				g.DrawLine(SystemPens.ControlLightLight, new Point(layout.Left + 1, layout.Bottom + 2), new Point(layout.Right, layout.Bottom + 2));
			}
		}
		/// <summary>
		/// Maps the element's scroll bar state to the ButtonState used by the classic path. Only
		/// the four named states are handled; any other value returns (ButtonState)(-1).
		/// </summary>
		private ButtonState GetButtonState(FpScrollBarButton element)
		{
			switch (element.State)
			{
				case ScrollBarState.Normal:
					return ButtonState.Normal;
				// Hot has no classic look of its own, so it draws like Normal.
				case ScrollBarState.Hot:
					return ButtonState.Normal;
				// A pressed button is drawn flat, which DrawButtonBorder renders as the single
				// ControlDark outline.
				case ScrollBarState.Pressed:
					return ButtonState.Flat;
				case ScrollBarState.Disabled:
					return ButtonState.Inactive;
				default:
					return (ButtonState)(-1);
			}
		}
		/// <summary>
		/// Finds the themed arrow state from the button's direction and its state. Backward
		/// home/line/page buttons point left or up, and forward line/page/end buttons point right
		/// or down, depending on orientation. The state then picks the Normal, Hot, Pressed or
		/// Disabled member for that direction.
		/// </summary>
		private ScrollBarArrowButtonState GetArrowButtonState(FpScrollBarButton element)
		{
			FpScrollBar scrollBar = element.ScrollBar;
			// Hover is used only when the owning scroll bar exists, reports the mouse inside
			// through its mouseInside field, and the OS major version is 6 or higher. A button
			// with no ScrollBar never gets the hover look.
			bool useHover = (scrollBar != null) && (scrollBar.mouseInside && Environment.OSVersion.Version.Major >= 6);
			ScrollButton button = (ScrollButton)(-1);
			// Any orientation other than HorizontalScroll is treated as vertical.
			if (element.ScrollOrientation == ScrollOrientation.HorizontalScroll)
			{
				if (element is FpScrollBarButtonBackwardHome)
				{
					button = ScrollButton.Left;
				}
				else if (element is FpScrollBarButtonBackwardLine)
				{
					button = ScrollButton.Left;
				}
				else if (element is FpScrollBarButtonBackwardPage)
				{
					button = ScrollButton.Left;
				}
				else if (element is FpScrollBarButtonForwardLine)
				{
					button = ScrollButton.Right;
				}
				else if (element is FpScrollBarButtonForwardPage)
				{
					button = ScrollButton.Right;
				}
				else if (element is FpScrollBarButtonForwardEnd)
				{
					button = ScrollButton.Right;
				}
			}
			else if (element is FpScrollBarButtonBackwardHome)
			{
				button = ScrollButton.Up;
			}
			else if (element is FpScrollBarButtonBackwardLine)
			{
				button = ScrollButton.Up;
			}
			else if (element is FpScrollBarButtonBackwardPage)
			{
				button = ScrollButton.Up;
			}
			else if (element is FpScrollBarButtonForwardLine)
			{
				button = ScrollButton.Down;
			}
			else if (element is FpScrollBarButtonForwardPage)
			{
				button = ScrollButton.Down;
			}
			else if (element is FpScrollBarButtonForwardEnd)
			{
				button = ScrollButton.Down;
			}

			// An element of another button type leaves button at (ScrollButton)(-1), so no case
			// matches and the method ends with the fallback value below.
			switch (button)
			{
				case ScrollButton.Down:
					switch (element.State)
					{
						case ScrollBarState.Normal:
						{
							if (!useHover) {
								return ScrollBarArrowButtonState.DownNormal;
							}
							// When hovering over a normal button, each direction returns a numeric
							// state from the 17-20 range described at the top of the class. Down
							// gets 18, Left 19, Right 20 and Up 17.
							return (ScrollBarArrowButtonState)18;
						}
						case ScrollBarState.Hot:
							return ScrollBarArrowButtonState.DownHot;
						case ScrollBarState.Pressed:
							return ScrollBarArrowButtonState.DownPressed;
						case ScrollBarState.Disabled:
							return ScrollBarArrowButtonState.DownDisabled;
					}
					break;
				case ScrollButton.Left:
					switch (element.State)
					{
						case ScrollBarState.Normal:
						{
							if (!useHover) {
								return ScrollBarArrowButtonState.LeftNormal;
							}
							return (ScrollBarArrowButtonState)19;
						}
						case ScrollBarState.Hot:
							return ScrollBarArrowButtonState.LeftHot;
						case ScrollBarState.Pressed:
							return ScrollBarArrowButtonState.LeftPressed;
						case ScrollBarState.Disabled:
							return ScrollBarArrowButtonState.LeftDisabled;
					}
					break;
				case ScrollButton.Right:
					switch (element.State)
					{
						case ScrollBarState.Normal:
						{
							if (!useHover) {
								return ScrollBarArrowButtonState.RightNormal;
							}
							return (ScrollBarArrowButtonState)20;
						}
						case ScrollBarState.Hot:
							return ScrollBarArrowButtonState.RightHot;
						case ScrollBarState.Pressed:
							return ScrollBarArrowButtonState.RightPressed;
						case ScrollBarState.Disabled:
							return ScrollBarArrowButtonState.RightDisabled;
					}
					break;
				case ScrollButton.Up:
					switch (element.State)
					{
						case ScrollBarState.Normal:
						{
							if (!useHover) {
								return ScrollBarArrowButtonState.UpNormal;
							}
							return (ScrollBarArrowButtonState)17;
						}
						case ScrollBarState.Hot:
							return ScrollBarArrowButtonState.UpHot;
						case ScrollBarState.Pressed:
							return ScrollBarArrowButtonState.UpPressed;
						case ScrollBarState.Disabled:
							return ScrollBarArrowButtonState.UpDisabled;
					}
					break;
			}
			// Reached for unknown button types and for ScrollBarState values outside the four
			// handled; the cast value is passed on unchanged to ScrollBarRenderer.
			return (ScrollBarArrowButtonState)(-1);
		}
		/// <summary>
		/// True only for a positive width and height. The classic thumb uses it to stop once the
		/// bevel insets have used up the rectangle.
		/// </summary>
		private bool HasArea(Rectangle rect)
		{
			return ((rect.Width > 0) && (rect.Height > 0));
		}
		/// <summary>
		/// Fills a classic track with a 50% checker hatch. Normal and Disabled mix Control with
		/// White. Every other state, such as Hot or Pressed, mixes ControlDarkDark with a darker
		/// ControlDark, which shows the pressed track area.
		/// </summary>
		private void DrawClassicTrack(Graphics g, Rectangle bounds, ScrollBarState state)
		{
			Color colorstart;
			Color colorend;
			if ((state == ScrollBarState.Normal) || (state == ScrollBarState.Disabled))
			{
				colorstart = SystemColors.Control;
				colorend = Color.White;
			}
			else
			{
				colorstart = SystemColors.ControlDarkDark;
				colorend = ControlPaint.Dark(SystemColors.ControlDark);
			}
			// The hatch brush is created on each call and disposed right after the fill, so no GDI
			// object is kept.
			using (Brush brush = new HatchBrush(HatchStyle.Percent50, colorstart, colorend))
			{
				g.FillRectangle(brush, bounds);
			}
		}
		/// <summary>
		/// Classic thumb: an outer one-pixel bevel (Control on the top-left, ControlDarkDark on the
		/// bottom-right), an inner bevel (ControlLightLight, ControlDark), then a Control fill.
		/// State is accepted but the look does not change with it.
		/// </summary>
		private void DrawClassicThumb(Graphics g, Rectangle bounds, ScrollBarState state)
		{
			Draw3DBorder(g, SystemColors.Control, SystemColors.ControlDarkDark, bounds, 1);
			bounds.Inflate(-1, -1);
			// Example: a 2-pixel-wide thumb is 0 wide after the first inset, so only the outer
			// bevel is drawn. A 3-pixel thumb gets both bevels and no fill.
			if (!HasArea(bounds))
			{
				return;
			}
			Draw3DBorder(g, SystemColors.ControlLightLight, SystemColors.ControlDark, bounds, 1);
			bounds.Inflate(-1, -1);
			if (!HasArea(bounds))
			{
				return;
			}
			g.FillRectangle(SystemBrushes.Control, bounds);
		}
		/// <summary>
		/// Paints a bevel as filled strips: topLeftColor along the top and left edges,
		/// bottomRightColor along the bottom and right. A width of zero draws nothing. The callers
		/// in this class pass 1, so the positive branch below is the one they use.
		/// </summary>
		private void Draw3DBorder(Graphics g, Color topLeftColor, Color bottomRightColor, Rectangle bounds, int width)
		{
			if (width == 0)
			{
				return;
			}

			int left, top, right, bottom;
			// A negative width places the strips around the outside of bounds rather than inside
			// it.
			if (width < 0)
			{
				left = bounds.Left;
				top = bounds.Top;
				right = bounds.Right;
				bottom = bounds.Bottom;

				using (Brush brush = new SolidBrush(topLeftColor))
				{
					g.FillRectangle(brush, Rectangle.FromLTRB(left - width, top - width, right + width, top));
					g.FillRectangle(brush, Rectangle.FromLTRB(left - width, top - width, left, bottom + width));
				}

				using (Brush brush2 = new SolidBrush(bottomRightColor))
				{
					g.FillRectangle(brush2, Rectangle.FromLTRB(left, bottom, right + width, bottom + width));
					g.FillRectangle(brush2, Rectangle.FromLTRB(right, top, right + width, bottom + width));
				}
			}
			else
			{
				left = bounds.Left;
				top = bounds.Top;
				right = bounds.Right;
				bottom = bounds.Bottom;

				using (Brush brush3 = new SolidBrush(topLeftColor))
				{
					// Positive width, strips drawn inside bounds. Example, bounds (10,10,20,20)
					// and width 1: the top strip is LTRB(10,10,30,11) and the left strip is
					// LTRB(10,10,11,30).
					g.FillRectangle(brush3, Rectangle.FromLTRB(left, top, right, top + width));
					g.FillRectangle(brush3, Rectangle.FromLTRB(left, top, left + width, bottom));
				}
				using (Brush brush4 = new SolidBrush(bottomRightColor))
				{
					// The bottom strip starts at left+width and the right strip at top+width, so
					// the top-left color keeps its corner pixels. Continuing the example, bottom
					// is LTRB(11,29,30,30) and right is LTRB(29,11,30,30).
					g.FillRectangle(brush4, Rectangle.FromLTRB(left + width, bottom - width, right, bottom));
					g.FillRectangle(brush4, Rectangle.FromLTRB(right - width, top + width, right, bottom));
				}
			}
		}
		/// <summary>
		/// Line-backward button: the stock themed arrow in the state from GetArrowButtonState, or
		/// the stock ControlPaint scroll button pointing left or up.
		/// </summary>
		private void DrawBackwardLineButton(Graphics g, Rectangle bounds, FpScrollBarButton element)
		{
			ScrollBarArrowButtonState scrollBarArrowButtonState;
			if (IsSupported)
			{
				scrollBarArrowButtonState = this.GetArrowButtonState(element);
				ScrollBarRenderer.DrawArrowButton(g, bounds, scrollBarArrowButtonState);
			}
			else
			{
				// In the classic path the button state comes from GetButtonState, and the
				// orientation picks the arrow direction. An orientation other than horizontal or
				// vertical draws nothing.
				ButtonState buttonState = this.GetButtonState(element);
				switch (element.ScrollOrientation)
				{
					case ScrollOrientation.HorizontalScroll:
						ControlPaint.DrawScrollButton(g, bounds, ScrollButton.Left, buttonState);
						return;
					case ScrollOrientation.VerticalScroll:
						ControlPaint.DrawScrollButton(g, bounds, ScrollButton.Up, buttonState);
						return;
					default:
						return;
				}
			}
		}
		/// <summary>
		/// Page-backward button. The themed path draws the stock arrow button, then stamps a thin
		/// strip cut from a second rendering of it twice over the top. The classic path draws a
		/// border and then the page glyph.
		/// </summary>
		private void DrawBackwardPageButton(Graphics g, Rectangle bounds, FpScrollBarButton element)
		{
			// Scale factor from the device DPI: 1 at 96 dpi, 1.5 at 144 dpi. Every offset and
			// strip size below is a 96-dpi pixel count times this factor, cut down to an int.
			float dpi = g.DpiX / 96;
			if (IsSupported)
			{
				ScrollBarArrowButtonState scrollBarArrowButtonState = this.GetArrowButtonState(element);
				switch (element.ScrollOrientation)
				{
					case ScrollOrientation.VerticalScroll:
						{
							// The base bitmap is the size of the button and receives a full
							// rendering of the arrow at the origin, so it can be copied to bounds
							// in one piece.
							Rectangle fixedRectBase = new Rectangle(0, 0, bounds.Width, bounds.Height);
							Bitmap bmpBase = new Bitmap(fixedRectBase.Width, fixedRectBase.Height);
							Graphics gBase = Graphics.FromImage(bmpBase);

							// The strip bitmap is as wide as the button and 6*dpi tall. The arrow
							// is drawn into it shifted up by 5*dpi, so the strip holds the
							// button's rows from 5*dpi to 11*dpi. At 144 dpi the strip is 9 rows
							// and the shift is (int)(-7.5) = -7.
							Bitmap bmpHover = new Bitmap(fixedRectBase.Width, (int)(6 * dpi));
							Graphics gHover = Graphics.FromImage(bmpHover);

							ScrollBarRenderer.DrawArrowButton(gHover, new Rectangle(0, (int)(-5 * dpi), fixedRectBase.Width, fixedRectBase.Height), scrollBarArrowButtonState);
							ScrollBarRenderer.DrawArrowButton(gBase, new Rectangle(0, 0, fixedRectBase.Width, fixedRectBase.Height), scrollBarArrowButtonState);

							// The base is drawn first and the strip twice over it, at top+2*dpi
							// and top+8*dpi. Drawing the strips first would let the base cover
							// them.
							g.DrawImageUnscaled(bmpBase, new Rectangle(bounds.Left, bounds.Top, fixedRectBase.Width, fixedRectBase.Height));
							g.DrawImageUnscaled(bmpHover, new Rectangle(bounds.Left, bounds.Top + (int)(2 * dpi), fixedRectBase.Width, (int)(6 * dpi)));
							g.DrawImageUnscaled(bmpHover, new Rectangle(bounds.Left, bounds.Top + (int)(8 * dpi), fixedRectBase.Width, (int)(6 * dpi)));

							// The bitmaps and their Graphics objects are disposed by hand, and
							// only on this normal return path.
							bmpBase.Dispose();
							bmpHover.Dispose();
							gBase.Dispose();
							gHover.Dispose();
							return;
						}
					case ScrollOrientation.HorizontalScroll:
						{
							Rectangle fixedRectBase = new Rectangle(0, 0, bounds.Width, bounds.Height);
							Bitmap bmpBase = new Bitmap(fixedRectBase.Width, fixedRectBase.Height);
							Graphics gBase = Graphics.FromImage(bmpBase);

							// The horizontal case turns the vertical one sideways. The strip is
							// 6*dpi wide and taken 4*dpi in from the left, and it is stamped at
							// left+2*dpi and left+8*dpi.
							Bitmap bmpHover = new Bitmap((int)(6 * dpi), fixedRectBase.Height);
							Graphics gHover = Graphics.FromImage(bmpHover);

							ScrollBarRenderer.DrawArrowButton(gHover, new Rectangle((int)(-4 * dpi), 0, fixedRectBase.Width, fixedRectBase.Height), scrollBarArrowButtonState);
							ScrollBarRenderer.DrawArrowButton(gBase, new Rectangle(0, 0, fixedRectBase.Width, fixedRectBase.Height), scrollBarArrowButtonState);

							g.DrawImageUnscaled(bmpBase, new Rectangle(bounds.Left, bounds.Top, fixedRectBase.Width, fixedRectBase.Height));
							g.DrawImageUnscaled(bmpHover, new Rectangle(bounds.Left + (int)(2 * dpi), bounds.Top, (int)(6 * dpi), fixedRectBase.Height));
							g.DrawImageUnscaled(bmpHover, new Rectangle(bounds.Left + (int)(8 * dpi), bounds.Top, (int)(6 * dpi), fixedRectBase.Height));

							bmpBase.Dispose();
							bmpHover.Dispose();
							gBase.Dispose();
							gHover.Dispose();
							return;
						}
					default:
						return;
				}
			}
			else
			{
				// In the classic path the border depends only on buttonState, and the glyph is
				// drawn after it so it sits on top of the bevel.
				ButtonState buttonState = this.GetButtonState(element);
				switch (element.ScrollOrientation)
				{
					case ScrollOrientation.HorizontalScroll:
						this.DrawButtonBorder(g, bounds, ScrollButton.Left, buttonState);
						this.DrawPageLeftGlyph(g, bounds, buttonState);
						return;
					case ScrollOrientation.VerticalScroll:
						this.DrawButtonBorder(g, bounds, ScrollButton.Up, buttonState);
						this.DrawPageUpGlyph(g, bounds, buttonState);
						return;
					default:
						return;
				}
			}
		}
		/// <summary>
		/// Line-forward button, the same as the backward line button but pointing right or down.
		/// </summary>
		private void DrawForwardLineButton(Graphics g, Rectangle bounds, FpScrollBarButton element)
		{
			ScrollBarArrowButtonState scrollBarArrowButtonState;
			if (IsSupported)
			{
				scrollBarArrowButtonState = this.GetArrowButtonState(element);
				ScrollBarRenderer.DrawArrowButton(g, bounds, scrollBarArrowButtonState);
			}
			else
			{
				ButtonState buttonState = this.GetButtonState(element);
				switch (element.ScrollOrientation)
				{
					case ScrollOrientation.HorizontalScroll:
						ControlPaint.DrawScrollButton(g, bounds, ScrollButton.Right, buttonState);
						return;
					case ScrollOrientation.VerticalScroll:
						ControlPaint.DrawScrollButton(g, bounds, ScrollButton.Down, buttonState);
						return;
					default:
						return;
				}
			}
		}
		/// <summary>
		/// Page-forward button, built like the backward one. The difference is that the strip is
		/// cut 6*dpi into the rendered arrow in both orientations rather than 5 or 4.
		/// </summary>
		private void DrawForwardPageButton(Graphics g, Rectangle bounds, FpScrollBarButton element)
		{
			float dpi = g.DpiX / 96;
			if (IsSupported)
			{
				ScrollBarArrowButtonState scrollBarArrowButtonState = this.GetArrowButtonState(element);
				switch (element.ScrollOrientation)
				{
					case ScrollOrientation.VerticalScroll:
						{
							Rectangle fixedRectBase = new Rectangle(0, 0, bounds.Width, bounds.Height);
							Bitmap bmpBase = new Bitmap(fixedRectBase.Width, fixedRectBase.Height);
							Graphics gBase = Graphics.FromImage(bmpBase);

							Bitmap bmpHover = new Bitmap(fixedRectBase.Width, (int)(6 * dpi));
							Graphics gHover = Graphics.FromImage(bmpHover);

							ScrollBarRenderer.DrawArrowButton(gHover, new Rectangle(0, (int)(-6 * dpi), fixedRectBase.Width, fixedRectBase.Height), scrollBarArrowButtonState);
							ScrollBarRenderer.DrawArrowButton(gBase, new Rectangle(0, 0, fixedRectBase.Width, fixedRectBase.Height), scrollBarArrowButtonState);

							g.DrawImageUnscaled(bmpBase, new Rectangle(bounds.Left, bounds.Top, fixedRectBase.Width, fixedRectBase.Height));
							g.DrawImageUnscaled(bmpHover, new Rectangle(bounds.Left, bounds.Top + (int)(2 * dpi), fixedRectBase.Width, (int)(6 * dpi)));
							g.DrawImageUnscaled(bmpHover, new Rectangle(bounds.Left, bounds.Top + (int)(8 * dpi), fixedRectBase.Width, (int)(6 * dpi)));

							bmpBase.Dispose();
							bmpHover.Dispose();
							gBase.Dispose();
							gHover.Dispose();

							return;
						}
					case ScrollOrientation.HorizontalScroll:
						{
							Rectangle fixedRectBase = new Rectangle(0, 0, bounds.Width, bounds.Height);
							Bitmap bmpBase = new Bitmap(fixedRectBase.Width, fixedRectBase.Height);
							Graphics gBase = Graphics.FromImage(bmpBase);

							Bitmap bmpHover = new Bitmap((int)(6 * dpi), fixedRectBase.Height);
							Graphics gHover = Graphics.FromImage(bmpHover);

							ScrollBarRenderer.DrawArrowButton(gHover, new Rectangle((int)(-6 * dpi), 0, fixedRectBase.Width, fixedRectBase.Height), scrollBarArrowButtonState);
							ScrollBarRenderer.DrawArrowButton(gBase, new Rectangle(0, 0, fixedRectBase.Width, fixedRectBase.Height), scrollBarArrowButtonState);

							g.DrawImageUnscaled(bmpBase, new Rectangle(bounds.Left, bounds.Top, fixedRectBase.Width, fixedRectBase.Height));
							g.DrawImageUnscaled(bmpHover, new Rectangle(bounds.Left + (int)(2 * dpi), bounds.Top, (int)(6 * dpi), fixedRectBase.Height));
							g.DrawImageUnscaled(bmpHover, new Rectangle(bounds.Left + (int)(8 * dpi), bounds.Top, (int)(6 * dpi), fixedRectBase.Height));

							bmpBase.Dispose();
							bmpHover.Dispose();
							gBase.Dispose();
							gHover.Dispose();

							return;
						}
					default:
						return;
				}
			}
			else
			{
				ButtonState buttonState = this.GetButtonState(element);
				switch (element.ScrollOrientation)
				{
					case ScrollOrientation.HorizontalScroll:
						this.DrawButtonBorder(g, bounds, ScrollButton.Right, buttonState);
						this.DrawPageRightGlyph(g, bounds, buttonState);
						return;
					case ScrollOrientation.VerticalScroll:
						this.DrawButtonBorder(g, bounds, ScrollButton.Down, buttonState);
						this.DrawPageDownGlyph(g, bounds, buttonState);
						return;
					default:
						return;
				}
			}
		}
		/// <summary>
		/// Home button. The themed path draws the stock arrow, copies a 6*dpi strip back in place,
		/// and adds a 2-pixel bar in a color taken from that strip. The classic path draws a raised
		/// or flat border and the home glyph.
		/// </summary>
		private void DrawBackwardHomeButton(Graphics g, Rectangle bounds, FpScrollBarButton element)
		{
			float dpi = g.DpiX / 96;
			if (IsSupported)
			{
				ScrollBarArrowButtonState scrollBarArrowButtonState = this.GetArrowButtonState(element);
				switch (element.ScrollOrientation)
				{
					case ScrollOrientation.VerticalScroll:
						{
							//설정
							Rectangle fixedRectBase = new Rectangle(0, 0, bounds.Width, bounds.Height);
							Bitmap bmpBase = new Bitmap(fixedRectBase.Width, fixedRectBase.Height);
							Graphics gBase = Graphics.FromImage(bmpBase);

							Bitmap bmpHover = new Bitmap(fixedRectBase.Width, (int)(6 * dpi));
							Graphics gHover = Graphics.FromImage(bmpHover);

							// The strip holds the rows from 6*dpi to 12*dpi of a second rendering.
							// It is needed both to repaint that band and as the source of the bar
							// color.
							ScrollBarRenderer.DrawArrowButton(gHover, new Rectangle(0, (int)(-6 * dpi), fixedRectBase.Width, fixedRectBase.Height), scrollBarArrowButtonState);
							ScrollBarRenderer.DrawArrowButton(gBase, new Rectangle(0, 0, fixedRectBase.Width, fixedRectBase.Height), scrollBarArrowButtonState);

							//그리기
							g.DrawImageUnscaled(bmpBase, new Rectangle(bounds.Left, bounds.Top, fixedRectBase.Width, fixedRectBase.Height));
							// The strip lands at top+6*dpi, the same rows it was cut from, so it
							// repaints the base image there.
							g.DrawImageUnscaled(bmpHover, new Rectangle(bounds.Left, bounds.Top + (int)(6 * dpi), fixedRectBase.Width, (int)(6 * dpi)));

							//line 그리기 시작
							int thumbWidth = fixedRectBase.Width - ((int)(9 * dpi));
							// The bar is 9*dpi long and centred: thumbWidth is what remains after
							// it, and midX is half of that. Example, 17 wide at 96 dpi: thumbWidth
							// 8 and midX 4, so the bar runs from x+4 to x+13.
							int midX = thumbWidth / 2;
							//Color 추출
							Color pxColor = bmpHover.GetPixel(bmpHover.Width / 2, (int)(1 * dpi));

							// The color is read from one row into the strip, at its centre column,
							// which is button row 7 at 96 dpi. The bar therefore matches the
							// button face as the themed renderer drew it. The pen is 2 pixels wide
							// at any DPI.
							using (Pen pen = new Pen(pxColor, 2))
							{
								// The horizontal bar is drawn across the button at top+4*dpi,
								// between the top edge and the arrow.
								g.DrawLine(pen,
								new Point(
									bounds.Left + midX,
									bounds.Top + (int)(4 * dpi)),
								new Point(
									bounds.Left + midX + (int)(9 * dpi),
									bounds.Top + (int)(4 * dpi)));
							}

							//closed.
							bmpBase.Dispose();
							bmpHover.Dispose();
							gBase.Dispose();
							gHover.Dispose();
							return;
						}
					case ScrollOrientation.HorizontalScroll:
						{
							//설정
							Rectangle fixedRectBase = new Rectangle(0, 0, bounds.Width, bounds.Height);
							Bitmap bmpBase = new Bitmap(fixedRectBase.Width, fixedRectBase.Height);
							Graphics gBase = Graphics.FromImage(bmpBase);

							Bitmap bmpHover = new Bitmap((int)(6 * dpi), fixedRectBase.Height);
							Graphics gHover = Graphics.FromImage(bmpHover);

							// For the horizontal button the strip is 6*dpi wide and holds the
							// columns from 6*dpi to 12*dpi. It is drawn back at left+6*dpi.
							ScrollBarRenderer.DrawArrowButton(gHover, new Rectangle((int)(-6 * dpi) , 0, fixedRectBase.Width, fixedRectBase.Height), scrollBarArrowButtonState);
							ScrollBarRenderer.DrawArrowButton(gBase, new Rectangle(0 , 0, fixedRectBase.Width, fixedRectBase.Height), scrollBarArrowButtonState);
							
							//그리기
							g.DrawImageUnscaled(bmpBase, new Rectangle(bounds.Left, bounds.Top, fixedRectBase.Width, fixedRectBase.Height));
							g.DrawImageUnscaled(bmpHover, new Rectangle(bounds.Left + (int)(6 * dpi), bounds.Top , (int)(6 * dpi), fixedRectBase.Height));

							//line 그리기 시작
							int thumbWidth = fixedRectBase.Height - ((int)(9 * dpi));
							// midX centres the 9*dpi bar along the button height. Despite the
							// name, it is an offset from the top.
							int midX = thumbWidth / 2;
							//Color 추출
							Color pxColor = bmpHover.GetPixel((int)(1 * dpi), bmpHover.Height / 2);

							using (Pen pen = new Pen(pxColor, 2))
							{
								g.DrawLine(pen,
								new Point(
									bounds.Left + (int)(3 * dpi),
									bounds.Top + midX),
								new Point(
									bounds.Left + (int)(3 * dpi),
									bounds.Top + midX + (int)(9 * dpi)));
							}

							//closed.
							bmpBase.Dispose();
							bmpHover.Dispose();
							gBase.Dispose();
							gHover.Dispose();
							return;
						}
					default:
						return;
				}
			}
			else
			{
				ButtonState buttonState = this.GetButtonState(element);
				switch (element.ScrollOrientation)
				{
					case ScrollOrientation.HorizontalScroll:
						this.DrawButtonBorder(g, bounds, ScrollButton.Left, buttonState);
						this.DrawHorizontalHomeGlyph(g, bounds, buttonState);
						return;
					case ScrollOrientation.VerticalScroll:
						this.DrawButtonBorder(g, bounds, ScrollButton.Left, buttonState);
						this.DrawVerticalHomeGlyph(g, bounds, buttonState);
						return;
					default:
						return;
				}
			}
		}
		/// <summary>
		/// End button, the mirror of the home button. The bar is placed after the arrow: at
		/// top+14*dpi when vertical, at left+13.5*dpi when horizontal. Its color is sampled 2*dpi
		/// from the far end of the copied strip.
		/// </summary>
		private void DrawForwardEndButton(Graphics g, Rectangle bounds, FpScrollBarButton element)
		{
			float dpi = g.DpiX / 96;
			if (IsSupported)
			{
				ScrollBarArrowButtonState scrollBarArrowButtonState = this.GetArrowButtonState(element);
				switch (element.ScrollOrientation)
				{
					case ScrollOrientation.VerticalScroll:
						{
							//설정
							Rectangle fixedRectBase = new Rectangle(0, 0, bounds.Width, bounds.Height);
							Bitmap bmpBase = new Bitmap(fixedRectBase.Width, fixedRectBase.Height);
							Graphics gBase = Graphics.FromImage(bmpBase);

							Bitmap bmpHover = new Bitmap(fixedRectBase.Width, (int)(6 * dpi));
							Graphics gHover = Graphics.FromImage(bmpHover);

							ScrollBarRenderer.DrawArrowButton(gBase, new Rectangle(0, 0, fixedRectBase.Width, fixedRectBase.Height), scrollBarArrowButtonState);
							ScrollBarRenderer.DrawArrowButton(gHover, new Rectangle(0, (int)(-6 * dpi), fixedRectBase.Width, fixedRectBase.Height), scrollBarArrowButtonState);

							//Color 추출
							Color pxColor = bmpHover.GetPixel(bmpHover.Width / 2, bmpHover.Height - (int)(2 * dpi));

							//그리기
							g.DrawImageUnscaled(bmpBase, new Rectangle(bounds.Left, bounds.Top, fixedRectBase.Width, fixedRectBase.Height));
							// The strip bitmap was rendered before the draw calls, so the color
							// sampled above does not depend on what is already on g.
							g.DrawImageUnscaled(bmpHover, new Rectangle(bounds.Left, bounds.Top + (int)(6 * dpi), fixedRectBase.Width, (int)(6 * dpi)));

							//line 그리기 시작
							int thumbWidth = fixedRectBase.Width - ((int)(9 * dpi));
							// Example, 17 wide at 96 dpi: midX = (17-9)/2 = 4, and the bar runs
							// from x+4 to x+13 at y = top+14.
							int midX = thumbWidth / 2;

							using (Pen pen = new Pen(pxColor, 2))
							{
								// Unlike the home button, this bar is placed at a fixed 14*dpi
								// from the top and not measured from the bottom of bounds.
								int segmentY = bounds.Top + (int)(14 * dpi);
								g.DrawLine(pen,
								new Point(
									bounds.Left + midX,
									segmentY),
								new Point(
									bounds.Left + midX + (int)(9 * dpi),
									segmentY));
							}

							//closed.
							bmpBase.Dispose();
							bmpHover.Dispose();
							gBase.Dispose();
							gHover.Dispose();
							return;
						}
					case ScrollOrientation.HorizontalScroll:
						{
							//설정
							Rectangle fixedRectBase = new Rectangle(0, 0, bounds.Width, bounds.Height);
							Bitmap bmpBase = new Bitmap(fixedRectBase.Width, fixedRectBase.Height);
							Graphics gBase = Graphics.FromImage(bmpBase);

							Bitmap bmpHover = new Bitmap((int)(6 * dpi), fixedRectBase.Height);
							Graphics gHover = Graphics.FromImage(bmpHover);

							ScrollBarRenderer.DrawArrowButton(gBase, new Rectangle(0, 0, fixedRectBase.Width, fixedRectBase.Height), scrollBarArrowButtonState);
							ScrollBarRenderer.DrawArrowButton(gHover, new Rectangle((int)(-6 * dpi), 0, fixedRectBase.Width, fixedRectBase.Height), scrollBarArrowButtonState);
							 
							//Color 추출
							Color pxColor = bmpHover.GetPixel(bmpHover.Width - (int)(2 * dpi), bmpHover.Height / 2);

							//그리기
							g.DrawImageUnscaled(bmpBase, new Rectangle(bounds.Left, bounds.Top, fixedRectBase.Width, fixedRectBase.Height));
							// The horizontal color sample is read at strip column width-2*dpi,
							// which is button column 10 at 96 dpi.
							g.DrawImageUnscaled(bmpHover, new Rectangle(bounds.Left + (int)(6 * dpi), bounds.Top, (int)(6 * dpi), fixedRectBase.Height));

							//line 그리기 시작
							int thumbWidth = fixedRectBase.Height - ((int)(9 * dpi));
							// midX again centres the 9*dpi bar on the button height, here as a y
							// offset from the top.
							int midX = thumbWidth / 2;

							using (Pen pen = new Pen(pxColor, 2))
							{
								// The x position is cut to an int before it is put in the PointF:
								// 13 at 96 dpi, 20 at 144 dpi.
								g.DrawLine(pen,
								new PointF(
									bounds.Left + (int)(13.5 * dpi),
									bounds.Top + midX),
								new PointF(
									bounds.Left + (int)(13.5 * dpi),
									bounds.Top + midX + (int)(9 * dpi)));
							}

							//closed.
							bmpBase.Dispose();
							bmpHover.Dispose();
							gBase.Dispose();
							gHover.Dispose();
							return;
						}
					default:
						return;
				}
			}
			else
			{
				// In the classic path, right or down sets only the border argument, which
				// DrawButtonBorder does not read. The end glyph then supplies the direction.
				ButtonState buttonState = this.GetButtonState(element);
				switch (element.ScrollOrientation)
				{
					case ScrollOrientation.HorizontalScroll:
						this.DrawButtonBorder(g, bounds, ScrollButton.Right, buttonState);
						this.DrawHorizontalEndGlyph(g, bounds, buttonState);
						return;
					case ScrollOrientation.VerticalScroll:
						this.DrawButtonBorder(g, bounds, ScrollButton.Down, buttonState);
						this.DrawVerticalEndGlyph(g, bounds, buttonState);
						return;
					default:
						return;
				}
			}
		}

		// Region: Virtual Methods
		/// <summary>
		/// Draws the arrow button.
		/// </summary>
		/// <param name="g">The graphics device drawing the scroll bar.</param>
		/// <param name="bounds">The bounds of the rendered drawing area.</param>
		/// <param name="element">The <see cref="T:FarPoint.Win.Spread.FpScrollBarButton" /> to draw.</param>
		/// <include file='doc/DefaultScrollBarRenderer.xml' path='doc/DefaultScrollBarRenderer/DrawArrowButton/*' />
		public virtual void DrawArrowButton(Graphics g, Rectangle bounds, FpScrollBarButton element)
		{
			// Type tests run in order, and a button derived from one of these types takes the
			// first branch that matches it. Any other FpScrollBarButton falls through to
			// DrawCustomButton, which subclasses can override.
			if (element is FpScrollBarButtonBackwardLine)
			{
				this.DrawBackwardLineButton(g, bounds, element);
				return;
			}
			if (element is FpScrollBarButtonBackwardPage)
			{
				this.DrawBackwardPageButton(g, bounds, element);
				return;
			}
			if (element is FpScrollBarButtonBackwardHome)
			{
				this.DrawBackwardHomeButton(g, bounds, element);
				return;
			}
			if (element is FpScrollBarButtonForwardLine)
			{
				this.DrawForwardLineButton(g, bounds, element);
				return;
			}
			if (element is FpScrollBarButtonForwardPage)
			{
				this.DrawForwardPageButton(g, bounds, element);
				return;
			}
			if (element is FpScrollBarButtonForwardEnd)
			{
				this.DrawForwardEndButton(g, bounds, element);
				return;
			}
			this.DrawCustomButton(g, bounds, element);
		}
		/// <summary>
		/// Draws the horizontal thumb.
		/// </summary>
		/// <param name="g">The graphics device drawing the scroll bar.</param>
		/// <param name="bounds">The bounds of the rendered drawing area.</param>
		/// <param name="element">The <see cref="T:FarPoint.Win.Spread.FpScrollBarButton" /> to draw.</param>
		/// <include file='doc/DefaultScrollBarRenderer.xml' path='doc/DefaultScrollBarRenderer/DrawHorizontalThumb/*' />
		public virtual void DrawHorizontalThumb(Graphics g, Rectangle bounds, FpScrollBarButton element)
		{
			// Themed thumbs may swap Normal for the hover state described at the top of the class.
			// Classic thumbs ignore hover and draw the same bevel for every state.
			if (IsSupported)
			{
				ScrollBarState state = element.State;
				if (state == ScrollBarState.Normal)
				{
					FpScrollBar scrollBar = element.ScrollBar;
					// Same hover test as GetArrowButtonState: the scroll bar must be present, the
					// mouse inside it, and the OS major version at least 6.
					if ((scrollBar != null) && (scrollBar.mouseInside && (Environment.OSVersion.Version.Major >= 6)))
					{
						state = (ScrollBarState)5;
					}
				}
				ScrollBarRenderer.DrawHorizontalThumb(g, bounds, state);
			}
			else
			{
				this.DrawClassicThumb(g, bounds, element.State);
			}
		}
		/// <summary>
		/// Draws the horizontal thumb grip.
		/// </summary>
		/// <param name="g">The graphics device drawing the scroll bar.</param>
		/// <param name="bounds">The bounds of the rendered drawing area.</param>
		/// <param name="element">The <see cref="T:FarPoint.Win.Spread.FpScrollBarButton" /> to draw.</param>
		/// <include file='doc/DefaultScrollBarRenderer.xml' path='doc/DefaultScrollBarRenderer/DrawHorizontalThumbGrip/*' />
		public virtual void DrawHorizontalThumbGrip(Graphics g, Rectangle bounds, FpScrollBarButton element)
		{
			// The grip is drawn only on the themed path and only when the thumb is wider than the
			// system thumb width. Classic thumbs never get a grip, and short thumbs have none.
			if (IsSupported && (bounds.Width > SystemInformation.HorizontalScrollBarThumbWidth))
			{
				ScrollBarRenderer.DrawHorizontalThumbGrip(g, bounds, element.State);
			}
		}
		/// <summary>
		/// Draws the left track of a horizontal <see cref="T:FarPoint.Win.Spread.FpScrollBar" />.
		/// </summary>
		/// <param name="g">The graphics device drawing the scroll bar.</param>
		/// <param name="bounds">The bounds of the rendered drawing area.</param>
		/// <param name="element">The <see cref="T:FarPoint.Win.Spread.FpScrollBarButton" /> to draw.</param>
		/// <include file='doc/DefaultScrollBarRenderer.xml' path='doc/DefaultScrollBarRenderer/DrawLeftHorizontalTrack/*' />
		public virtual void DrawLeftHorizontalTrack(Graphics g, Rectangle bounds, FpScrollBarButton element)
		{
			// The left and right track halves look the same on the classic path, since both use
			// the hatch pattern. Only the themed renderer tells them apart.
			if (IsSupported)
			{
				ScrollBarRenderer.DrawLeftHorizontalTrack(g, bounds, element.State);
			}
			else
			{
				this.DrawClassicTrack(g, bounds, element.State);
			}
		}
		/// <summary>
		/// Draws the lower track of a vertical <see cref="T:FarPoint.Win.Spread.FpScrollBar" />.
		/// </summary>
		/// <param name="g">The graphics device drawing the scroll bar.</param>
		/// <param name="bounds">The bounds of the rendered drawing area.</param>
		/// <param name="element">The <see cref="T:FarPoint.Win.Spread.FpScrollBarButton" /> to draw.</param>
		/// <include file='doc/DefaultScrollBarRenderer.xml' path='doc/DefaultScrollBarRenderer/DrawLowerVerticalTrack/*' />
		public virtual void DrawLowerVerticalTrack(Graphics g, Rectangle bounds, FpScrollBarButton element)
		{
			// Vertical track halves follow the same rule: themed drawing by side, classic drawing
			// by state only.
			if (IsSupported)
			{
				ScrollBarRenderer.DrawLowerVerticalTrack(g, bounds, element.State);
			}
			else
			{
				this.DrawClassicTrack(g, bounds, element.State);
			}
		}

		/// <summary>
		/// Draws the right track of a horizontal <see cref="T:FarPoint.Win.Spread.FpScrollBar" />.
		/// </summary>
		/// <param name="g">The graphics device drawing the scroll bar.</param>
		/// <param name="bounds">The bounds of the rendered drawing area.</param>
		/// <param name="element">The <see cref="T:FarPoint.Win.Spread.FpScrollBarButton" /> to draw.</param>
		/// <include file='doc/DefaultScrollBarRenderer.xml' path='doc/DefaultScrollBarRenderer/DrawRightHorizontalTrack/*' />
		public virtual void DrawRightHorizontalTrack(Graphics g, Rectangle bounds, FpScrollBarButton element)
		{
			if (IsSupported)
			{
				ScrollBarRenderer.DrawRightHorizontalTrack(g, bounds, element.State);
			}
			else
			{
				this.DrawClassicTrack(g, bounds, element.State);
			}
		}
		/// <summary>
		/// Draws the upper track of a vertical <see cref="T:FarPoint.Win.Spread.FpScrollBar" />.
		/// </summary>
		/// <param name="g">The graphics device drawing the scroll bar.</param>
		/// <param name="bounds">The bounds of the rendered drawing area.</param>
		/// <param name="element">The <see cref="T:FarPoint.Win.Spread.FpScrollBarButton" /> to draw.</param>
		/// <include file='doc/DefaultScrollBarRenderer.xml' path='doc/DefaultScrollBarRenderer/DrawUpperVerticalTrack/*' />
		public virtual void DrawUpperVerticalTrack(Graphics g, Rectangle bounds, FpScrollBarButton element)
		{
			if (IsSupported)
			{
				ScrollBarRenderer.DrawUpperVerticalTrack(g, bounds, element.State);
			}
			else
			{
				this.DrawClassicTrack(g, bounds, element.State);
			}
		}

		/// <summary>
		/// Draws the vertical thumb.
		/// </summary>
		/// <param name="g">The graphics device drawing the scroll bar.</param>
		/// <param name="bounds">The bounds of the rendered drawing area.</param>
		/// <param name="element">The <see cref="T:FarPoint.Win.Spread.FpScrollBarButton" /> to draw.</param>
		/// <include file='doc/DefaultScrollBarRenderer.xml' path='doc/DefaultScrollBarRenderer/DrawVerticalThumb/*' />
		public virtual void DrawVerticalThumb(Graphics g, Rectangle bounds, FpScrollBarButton element)
		{
			// Matches DrawHorizontalThumb, with the hover substitution on the themed path and the
			// classic bevel otherwise.
			if (IsSupported)
			{
				ScrollBarState state = element.State;
				if (state == ScrollBarState.Normal)
				{
					FpScrollBar scrollBar = element.ScrollBar;
					if ((scrollBar != null) && (scrollBar.mouseInside && (Environment.OSVersion.Version.Major >= 6)))
					{
						state = (ScrollBarState)5;
					}
				}
				ScrollBarRenderer.DrawVerticalThumb(g, bounds, state);
			}
			else
			{
				this.DrawClassicThumb(g, bounds, element.State);
			}
		}
		/// <summary>
		/// Draws the vertical thumb grip.
		/// </summary>
		/// <param name="g">The graphics device drawing the scroll bar.</param>
		/// <param name="bounds">The bounds of the rendered drawing area.</param>
		/// <param name="element">The <see cref="T:FarPoint.Win.Spread.FpScrollBarButton" /> to draw.</param>
		/// <include file='doc/DefaultScrollBarRenderer.xml' path='doc/DefaultScrollBarRenderer/DrawVerticalThumbGrip/*' />
		public virtual void DrawVerticalThumbGrip(Graphics g, Rectangle bounds, FpScrollBarButton element)
		{
			// The vertical grip needs the thumb to be taller than the system vertical thumb
			// height, and is drawn only on the themed path.
			if (IsSupported && (bounds.Height > SystemInformation.VerticalScrollBarThumbHeight))
			{
				ScrollBarRenderer.DrawVerticalThumbGrip(g, bounds, element.State);
			}
		}
		/// <summary>
		/// Draws a custom scroll bar button. This method allows extended scroll bars to draw custom elements.
		/// </summary>
		/// <param name="g">The graphics device drawing the scroll bar.</param>
		/// <param name="bounds">The bounds of the rendered drawing area.</param>
		/// <param name="element">The <see cref="T:FarPoint.Win.Spread.FpScrollBarButton" /> to draw.</param>
		/// <include file='doc/DefaultScrollBarRenderer.xml' path='doc/DefaultScrollBarRenderer/DrawCustomButton/*' />
		public virtual void DrawCustomButton(Graphics g, Rectangle bounds, FpScrollBarButton element)
		{
			// By default a custom button is drawn as a thumb in its raw state, with no hover
			// substitution. It is horizontal only for HorizontalScroll and vertical otherwise.
			if (IsSupported)
			{
				if (element.ScrollOrientation == ScrollOrientation.HorizontalScroll)
				{
					ScrollBarRenderer.DrawHorizontalThumb(g, bounds, element.State);
				}
				else
				{
					ScrollBarRenderer.DrawVerticalThumb(g, bounds, element.State);
				}
			}
			else
			{
				this.DrawClassicThumb(g, bounds, element.State);
			}
		}
		//End of Region

		// Region: Override

		/// <summary>
		/// Returns a <see cref="T:System.String" /> that represents the current <see cref="T:System.Object" />.
		/// </summary>
		/// <returns>A <see cref="T:System.String" /> that represents the current <see cref="T:System.Object" />.</returns>
		public override string ToString()
		{
			// Returns the fixed class name whatever the runtime type, so a subclass shows this
			// text unless it overrides ToString.
			return "DefaultScrollBarRenderer";
		}
		/// <summary>
		/// Gets a value indicating whether the renderer uses VisualStyles.
		/// </summary>
		/// <value><c>true</c> if [use visual styles]; otherwise, <c>false</c>.</value>
		internal bool IsSupported
		{
			get
			{
				// Both conditions are read on each call, so a change to the application's visual
				// style state takes effect at the next paint without any reset here.
				return (VisualStyle.UseVisualStyles(Application.VisualStyleState, VisualStyles.Auto) && this.visualStylesSupported);
			}
		}
		/// <summary>
		/// Setting this to false forces the classic path for this instance. Clone copies it, and
		/// Equals compares it only through IsSupported.
		/// </summary>
		internal bool VisualStylesSupported
		{
			set
			{
				this.visualStylesSupported = value;
			}
			get
			{
				return this.visualStylesSupported;
			}
		}
		//End of Region

		// Region: Others
		//<summary>
		//Infrastructure.  This member supports the Windows Forms Control Library and is not intended to be used
		//directly from your code.
		//</summary>
		bool ISerializeSupport.Serialize(XmlTextWriter writer)
		{
			// Writes nothing and reports success.
			return true;
		}
		//<summary>
		//Infrastructure.  This member supports the Windows Forms Control Library and is not intended to be used
		//directly from your code.
		//</summary>
		bool ISerializeSupport.Deserialize(XmlNodeReader reader)
		{
			// Reads nothing and reports success, so a renderer read back this way keeps the
			// default visualStylesSupported of true.
			return true;
		}
		/// <summary>
		/// Determines whether the specified Object is equal to the current Object. 
		/// </summary>
		/// <param name="obj">The Object to compare with the current Object. </param>
		/// <returns>true if the specified Object is equal to the current Object; otherwise, false.</returns>
		public override bool Equals(object obj)
		{
			// A null argument or an object of an unrelated type compares unequal.
			DefaultScrollBarRenderer renderer = obj as DefaultScrollBarRenderer;
			if (renderer == null)
			{
				return false;
			}
			// Two renderers match only if they would take the same drawing path now. This result
			// can change when the application's visual style setting changes.
			if (this.IsSupported != renderer.IsSupported)
			{
				return false;
			}
			// The runtime types must be exactly the same, so a subclass instance never equals a
			// plain DefaultScrollBarRenderer, even with the same flag.
			if (base.GetType().Equals(obj.GetType()))
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// Serves as a hash function for a particular type.
		/// </summary>
		/// <returns>
		/// A hash code for the current <see cref="T:System.Object"/>.
		/// </returns>
		public override int GetHashCode()
		{
			// Returns the base object hash for this instance; no fields take part.
			return base.GetHashCode();
		}
		/// <summary>
		/// Creates a new <see cref="T:System.Object"/>. that is a copy of the current instance.
		/// </summary>
		/// <returns>A new object that is a copy of this instance.</returns>
		public virtual object Clone()
		{
			// Always creates a plain DefaultScrollBarRenderer, whatever the runtime type of this
			// object, and copies only the visual-styles flag.
			DefaultScrollBarRenderer renderer = new DefaultScrollBarRenderer();
			renderer.VisualStylesSupported = this.VisualStylesSupported;
			return renderer;
		}
		// End of Region

		//private struct
		private struct ArrowLayout
		{
			/// <summary>
			/// Pixel box of the triangle from DrawArrow: Right is Left plus the arrow width, Bottom
			/// is Top plus its height, and CenterX/CenterY are their integer midpoints.
			/// </summary>
			public int Left;
			public int Right;
			public int Top;
			public int Bottom;
			public int CenterX;
			public int CenterY;
		}
	}
}
