/*
 * Composes a border from an outer border, a band of solid face color and an inner border, nested
 * from the edge inward. The constructors add the three per-side insets into one combined Inset.
 * Paint draws the outer border, shrinks the rectangle by its inset, fills faceWidth pixels on each
 * side, then paints the inner border in what remains. A grayscale flag set through
 * IBorderGrayscaleSupport is pushed to both children and changes the face color at paint time.
 * Serialize and Deserialize exchange the same XML elements in a fixed order, and CompareTo drives
 * Equals.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Reflection.Emit;
using System.Security.Cryptography;
using System.Xml;

namespace FarPoint.Win
{
	/// <summary>
	/// Two nested borders separated by a solid face band; the design-time attributes route property
	/// editing and code generation through BorderConverter and the named serializer.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(BorderConverter))]
	[DesignerSerializer("FarPoint.Win.Design.InstanceDescriptorCodeDomSerializer, FarPoint.Win.Design, version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	public class CompoundBorder : IBorder, IBorder2, ISerializeSupport, ICloneable, IComparable, IBorder3, IBorderGrayscaleSupport, IEnhancedBorder
	{
		/// <summary>
		/// Set by GrayscaleSetting; when true, Paint converts faceColor to grayscale before filling
		/// the band.
		/// </summary>
		private bool grayscale;
		/// <summary>
		/// Painted first, over the full rectangle; its inset positions the face band.
		/// </summary>
		private IBorder outerBorder;
		/// <summary>
		/// Painted last, inside the face band.
		/// </summary>
		private IBorder innerBorder;
		private Color faceColor;
		/// <summary>
		/// Band thickness in pixels on every side; 0 leaves no band between the two borders.
		/// </summary>
		private int faceWidth;
		/// <summary>
		/// Per side, the sum of outer inset, face width and inner inset. It is computed in the
		/// constructors and replaced only when Deserialize reads a Top value.
		/// </summary>
		private Inset inset;

		#region Implementation of Border properties

		[
		PropertyKey("CompoundBorder.Outside"), 
		TypeConverter(typeof(BorderConverter)),
		RefreshProperties(RefreshProperties.All)
		]
		public IBorder Outside
		{
			get
			{
				return outerBorder;
			}
		}

		[
		PropertyKey("CompoundBorder.Inside"), 
		TypeConverter(typeof(BorderConverter)),
		RefreshProperties(RefreshProperties.All)
		]
		public IBorder Inside
		{
			get
			{
				return innerBorder;
			}
		}

		[Browsable(false)]
		public Inset Inset
		{
			get
			{
				return inset;
			}
		}

		/// <summary>
		/// The default matches the two-argument constructor, which passes SystemColors.Control.
		/// </summary>
		[
		DefaultValue(typeof(Color), "Control"),
		PropertyKey("CompoundBorder.FaceColor")
		]
		public Color FaceColor
		{
			get
			{
				return faceColor;
			}
		}

		[
		DefaultValue(0), 
		PropertyKey("CompoundBorder.FaceWidth")
		]
		public int FaceWidth
		{
			get
			{
				return faceWidth;
			}
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Uses no face band, so the two borders touch, and keeps the control color as the face
		/// color.
		/// </summary>
		public CompoundBorder(IBorder outside, IBorder inside)
			: this(outside, inside, 0, SystemColors.Control)
		{
		}

		/// <summary>
		/// Neither border may be null, since both insets are read immediately below.
		/// </summary>
		public CompoundBorder(IBorder outer, IBorder inner, int faceWidth, Color faceColor)
		{
			this.outerBorder = outer;
			this.innerBorder = inner;
			this.faceColor = faceColor;
			this.faceWidth = faceWidth;
			// Example: outer Left 2, faceWidth 3 and inner Left 1 give a combined Left inset of 6;
			// the other sides are summed the same way.
			inset = new Inset(
				outerBorder.Inset.Left + faceWidth + innerBorder.Inset.Left,
				outerBorder.Inset.Top + faceWidth + innerBorder.Inset.Top,
				outerBorder.Inset.Right + faceWidth + innerBorder.Inset.Right,
				outerBorder.Inset.Bottom + faceWidth + innerBorder.Inset.Bottom);
		}

		/// <summary>
		/// A raised bevel outside a lowered bevel, with no band between them.
		/// </summary>
		internal CompoundBorder()
		{
			outerBorder = new BevelBorder(BevelBorderType.Raised);
			innerBorder = new BevelBorder(BevelBorderType.Lowered);
			faceColor = SystemColors.Control;
			faceWidth = 0;
			inset = new Inset(
				outerBorder.Inset.Left + faceWidth + innerBorder.Inset.Left,
				outerBorder.Inset.Top + faceWidth + innerBorder.Inset.Top,
				outerBorder.Inset.Right + faceWidth + innerBorder.Inset.Right,
				outerBorder.Inset.Bottom + faceWidth + innerBorder.Inset.Bottom);
		}

		#endregion

		#region IBorderGrayscaleSupport のメンバ

		/// <summary>
		/// Stores the new flag and forwards it to any child that also supports grayscale, so nested
		/// borders change together. It returns the previous flag boxed, so the caller can restore
		/// it.
		/// </summary>
		object IBorderGrayscaleSupport.GrayscaleSetting(object inputValue)
		{
			bool prevGrayscale = grayscale;
			grayscale = (bool)inputValue;
			if (innerBorder is IBorderGrayscaleSupport)
			{
				((IBorderGrayscaleSupport)innerBorder).GrayscaleSetting(inputValue);
			}
			if (outerBorder is IBorderGrayscaleSupport)
			{
				((IBorderGrayscaleSupport)outerBorder).GrayscaleSetting(inputValue);
			}
			return prevGrayscale;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Equality follows CompareTo, so two compound borders are equal when face width, face
		/// color and both child borders compare equal.
		/// </summary>
		public override bool Equals(object o)
		{
			return (this.CompareTo(o) == 0);
		}

		public void Paint(Graphics g, int x, int y, int width, int height)
		{
			Paint(g, x, y, width, height, false);
		}

		/// <summary>
		/// Wraps the Graphics so all painting goes through the IBorderGraphics overload.
		/// </summary>
		public void Paint(Graphics g, int x, int y, int width, int height, bool rightToLeft)
		{
			Paint(new GraphicsBorderWrapper(g), x, y, width, height, rightToLeft);
		}
		/// <summary>
		/// With a GraphicsBorderWrapper, children are painted on the wrapped Graphics with
		/// coordinates truncated to int. IBorder2 children honor rightToLeft, while a plain IBorder
		/// child is skipped when rightToLeft is true. Any other IBorderGraphics only paints
		/// children that implement IBorder3.
		/// </summary>
		public void Paint(IBorderGraphics g, float x, float y, float width, float height, bool rightToLeft)
		{
			// 外側の描画処理
			if (g is GraphicsBorderWrapper)
			{
				var gg = (GraphicsBorderWrapper)g;
                if (outerBorder is IBorder2)
                {
                    ((IBorder2)outerBorder).Paint(gg.WrappedGraphics, (int)x, (int)y, (int)width, (int)height, rightToLeft);
                }
                else if (!rightToLeft)
                    outerBorder.Paint(gg.WrappedGraphics, (int)x, (int)y, (int)width, (int)height);
            }
            else if (outerBorder is IBorder3)
            {
                ((IBorder3)outerBorder).Paint(g, x, y, width, height, rightToLeft);
            }

			// ボーダーに囲まれた部分の矩形をセットアップ
			x += rightToLeft ? outerBorder.Inset.Right : outerBorder.Inset.Left;
			y += outerBorder.Inset.Top;
			// Under right-to-left the horizontal shift uses the right inset, but the width always
			// loses both side insets. Example: x 0, width 40 and outer insets of 2 on each side
			// give x 2, width 36.
			width -= outerBorder.Inset.Left + outerBorder.Inset.Right;
			height -= outerBorder.Inset.Top + outerBorder.Inset.Bottom;

			// フェースの塗りつぶし
			Color tmpColor = grayscale ? ElementWindowless.ToGrayscale(faceColor) : faceColor;
			Pen tmpPen = new Pen(tmpColor);
			// Each loop draws one-pixel lines inward from one side. It stops at faceWidth or at
			// the rectangle size, so a band wider than the rectangle draws no more lines than fit.
			// With x 2, width 36 and faceWidth 3, the left lines fall at 2, 3, 4 and the right
			// lines at 37, 36, 35.
			for (int i = 0; i < faceWidth && i < width; i++)
			{
				g.DrawLine(tmpPen, x + i, y, x + i, y + height - 1);
			}
			for (int i = 0; i < faceWidth && i < height; i++)
			{
				g.DrawLine(tmpPen, x, y + i, x + width - 1, y + i);
			}
			for (int i = 0; i < faceWidth && i < width; i++)
			{
				g.DrawLine(tmpPen, x + width - 1 - i, y, x + width - 1 - i, y + height - 1);
			}
			for (int i = 0; i < faceWidth && i < height; i++)
			{
				g.DrawLine(tmpPen, x, y + height - 1 - i, x + width - 1, y + height - 1 - i);
			}
            tmpPen.Dispose();

			// 内側の描画処理
			if (g is GraphicsBorderWrapper)
			{
				var gg = (GraphicsBorderWrapper)g;
                // The inner rectangle excludes the band on both sides; continuing the example, it
                // starts at x 5 with width 30.
                if (innerBorder is IBorder2)
                {
                    ((IBorder2)innerBorder).Paint(gg.WrappedGraphics, (int)(x + faceWidth), (int)(y + faceWidth), (int)(width - faceWidth * 2), (int)(height - faceWidth * 2), rightToLeft);
                }
                else if (!rightToLeft)
                    innerBorder.Paint(gg.WrappedGraphics, (int)(x + faceWidth), (int)(y + faceWidth), (int)(width - faceWidth * 2), (int)(height - faceWidth * 2));
            }
            else if (innerBorder is IBorder3)
            {
                ((IBorder3)innerBorder).Paint(g, x + faceWidth, y + faceWidth, width - faceWidth * 2, height - faceWidth * 2, rightToLeft);
            }
        }

		#endregion

		#region ISerializeSupport メンバ

		/// <summary>
		/// Writes Inset (Bottom, Left, Right, Top), Inside, Outside, FaceColor and FaceWidth in
		/// that order, with numbers in invariant culture. Deserialize depends on Top closing the
		/// Inset and on FaceWidth coming last.
		/// </summary>
		public virtual bool Serialize(XmlTextWriter w)
		{
			//****************************************************************************************
			//
			// Inset
			//

			w.WriteStartElement("Inset");
			w.WriteElementString("Bottom", inset.Bottom.ToString(CultureInfo.InvariantCulture));
			w.WriteElementString("Left", inset.Left.ToString(CultureInfo.InvariantCulture));
			w.WriteElementString("Right", inset.Right.ToString(CultureInfo.InvariantCulture));
			w.WriteElementString("Top", inset.Top.ToString(CultureInfo.InvariantCulture));
			w.WriteEndElement();

			//****************************************************************************************
			//
			// Inside
			//

			Serializer.SerializeObject(innerBorder, "Inside", w, Assembly.GetExecutingAssembly());

			//****************************************************************************************
			//
			// Outside
			//

			Serializer.SerializeObject(outerBorder, "Outside", w, Assembly.GetExecutingAssembly());

			//****************************************************************************************
			//
			// FaceColor
			//

			Serializer.SerializeColor(faceColor, "FaceColor", w);

			//****************************************************************************************
			//
			// FaceWidth
			//
			w.WriteElementString("FaceWidth", faceWidth.ToString(CultureInfo.InvariantCulture));
			return true;
		}
		/// <summary>
		/// Reads the elements written by Serialize. Flags track which element is open, so each Text
		/// node is routed to the right field. It returns when FaceWidth closes, or when the reader
		/// runs out of nodes.
		/// </summary>
		public virtual bool Deserialize(XmlNodeReader r)
		{
			bool read = true;

			// insetinset marks being inside the Inset element; the other flags mark whose leaf
			// text is expected next.
			bool insetinset = false;
			bool isBottom = false;
			bool isLeft = false;
			bool isRight = false;
			bool isTop = false;
			bool isFaceColor = false;
			bool isFaceWidth = false;

			// Bottom, Left and Right are held in locals seeded from the current inset. The Inset
			// is rebuilt only when Top's text arrives, so Top must follow the others. The inset is
			// taken as stored rather than recalculated from the deserialized borders.
			int insetBottom = inset.Bottom;
			int insetLeft = inset.Left;
			int insetRight = inset.Right;
			
			// An empty element carries no values, so the current state is kept.
			if (r.IsEmptyElement)
				return true;
			// When read is false, the loop examines the node the reader is left on after a nested
			// child deserialization instead of calling Read past it.
			while (!read || r.Read())
			{
				read = true;
				switch (r.NodeType)
				{
					case XmlNodeType.Element:
							if (r.Name.Equals("Inset"))
								insetinset = true;
							else if (insetinset)
							{
								if (r.Name.Equals("Bottom"))
									isBottom = true;
								else if (r.Name.Equals("Left"))
									isLeft = true;
								else if (r.Name.Equals("Right"))
									isRight = true;
								else if (r.Name.Equals("Top"))
									isTop = true;
							}
							else if (r.Name.Equals("FaceColor"))
								isFaceColor = true;
							else if (r.Name.Equals("FaceWidth"))
								isFaceWidth = true;
							else if (r.Name.Equals("Inside"))
							{
								// A null result leaves the existing inner border in place.
								object o = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(IBorder));
								if (o != null)
									innerBorder = (IBorder)o;
								read = false;
							}
							else if (r.Name.Equals("Outside"))
							{
								object o = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(IBorder));
								if (o != null)
									outerBorder = (IBorder)o;
								read = false;
							}
						
						break;
					// Text goes to the first open leaf flag in this order.
					case XmlNodeType.Text:
						if (isBottom)
							insetBottom = XmlConvert.ToInt32(r.Value);
						else if (isLeft)
							insetLeft = XmlConvert.ToInt32(r.Value);
						else if (isRight)
							insetRight = XmlConvert.ToInt32(r.Value);
						else if (isTop)
							inset = new Inset( insetLeft, XmlConvert.ToInt32(r.Value), insetRight, insetBottom);
						else if (isFaceColor)
							faceColor = Serializer.DeserializeColorValue(r.Value);
						else if (isFaceWidth)
							faceWidth = XmlConvert.ToInt32(r.Value);
						break;
					// Closing FaceWidth ends the read, since Serialize writes it last.
					case XmlNodeType.EndElement:
							if (insetinset && r.Name.Equals("Inset"))
								insetinset = false;
							else if (insetinset)
							{
								if (isBottom && r.Name.Equals("Bottom"))
									isBottom = false;
								else if (isLeft && r.Name.Equals("Left"))
									isLeft = false;
								else if (isRight && r.Name.Equals("Right"))
									isRight = false;
								else if (isTop)
									if (r.Name.Equals("Top"))
										isTop = false;
							}
							else if (isFaceColor && r.Name.Equals("FaceColor"))
								isFaceColor = false;
							else if (isFaceWidth && r.Name.Equals("FaceWidth"))
								return true;
						break;
				}
			}
			return true;
		}		


		#endregion

		#region Implementation of ICloneable.Clone

		/// <summary>
		/// Skips every stack frame belonging to a method named Clone to find the real caller. When
		/// that caller is CopyValue on a type named MergePropertyDescriptor, the same instance is
		/// returned. Otherwise a shallow copy is made, so the clone shares the child border objects
		/// with the original.
		/// </summary>
		public virtual object Clone()
        {
            // Get the method name from the stack.
            StackFrame oStackFrame = new StackFrame(1);
            MethodInfo currentMethodInfo = oStackFrame.GetMethod() as MethodInfo;
            int frame = 1;
            while ((null != currentMethodInfo) && currentMethodInfo.Name.Equals("Clone"))
            {
                oStackFrame = new StackFrame(++frame);
                currentMethodInfo = oStackFrame.GetMethod() as MethodInfo;
            }
            if ((null != currentMethodInfo) && currentMethodInfo.Name.Equals("CopyValue") && currentMethodInfo.DeclaringType.Name.Equals("MergePropertyDescriptor"))
                return this;
            else
                return MemberwiseClone();
        }

		#endregion
		
		#region Comparable

		/// <summary>
		/// Orders by face width, then face color, then inner border, then outer border, stopping at
		/// the first difference.
		/// </summary>
		public int CompareTo(Object obj) 
		{
			int rtn = 0;
			
			// When CompareBase reports it has settled the result, that value is returned before
			// any cast to CompoundBorder.
			if (BorderComparer.CompareBase(this, obj, out rtn))
			    return rtn;

			CompoundBorder target = obj as CompoundBorder;
			if ((rtn = FaceWidth.CompareTo(target.FaceWidth)) != 0)
				return rtn;

			if ((rtn = BorderComparer.CompareColor(FaceColor, target.FaceColor)) != 0)
				return rtn;

			if ((rtn = BorderComparer.CompareBorders(Inside, target.Inside)) != 0)
				return rtn;

			return BorderComparer.CompareBorders(Outside, target.Outside);
		}

		#region IEnhancedBorder Members

		/// <summary>
		/// Reports the face band as the line for each of the four outer edges: its color, its width
		/// as thickness, and style None.
		/// </summary>
		void IEnhancedBorder.GetBorderLine(GrapeCity.Spreadsheet.BordersIndex index, out Color color, out int thickness, out ComplexBorderSideStyle style)
		{
			// Any other index keeps these sentinels: an empty color, thickness -1 and style -1.
			color = Color.Empty;
			thickness = -1;
			style = (ComplexBorderSideStyle)(-1);
			switch (index)
			{
				case GrapeCity.Spreadsheet.BordersIndex.EdgeLeft:
				case GrapeCity.Spreadsheet.BordersIndex.EdgeTop:
				case GrapeCity.Spreadsheet.BordersIndex.EdgeBottom:
				case GrapeCity.Spreadsheet.BordersIndex.EdgeRight:
					color = faceColor;
					thickness = faceWidth;
					style = ComplexBorderSideStyle.None;
					break;
			}
		}
		#endregion
		#endregion
	}

}
