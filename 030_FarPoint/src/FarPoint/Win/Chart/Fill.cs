using System;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.Xml.Schema;
using FarPoint.Win.Chart.Design;

namespace FarPoint.Win.Chart 
{	
	/// <summary>
	/// Abstract base class for representing areas of solid, gradient, or bitmap image color.
	/// </summary>
	[ Serializable ]
	[ Editor( "FarPoint.Win.Chart.Design.FillEditor, FarPoint.Win.Chart.Design" , typeof( System.Drawing.Design.UITypeEditor ) ) ]
	[ TypeConverter( typeof( FarPoint.Win.Chart.Design.FillConverter ) ) ]
	public abstract class Fill
	{ 
		/// <summary>
		/// A fill holds only appearance data. Subclasses expose their values through getters only,
		/// so a fill cannot change after it is built.
		/// </summary>
		protected Fill()
		{

		}
		/// <summary>
		/// Does nothing in the base class. Only fills that own unmanaged resources override it.
		/// </summary>
		internal virtual void ReleaseResources(bool dispose)
		{

		}
	}

	/// <summary>
	/// Fill representing an empty area
	/// </summary>
	[ Serializable ]
	public class NoFill:Fill
	{
		public NoFill()
		{

		}

	}

	/// <summary>
	/// Fill representing a solid color area.
	/// </summary>
	[ Serializable ]
	public class SolidFill:Fill
	{
		private Color _color;

		/// <summary>
		/// Color.Empty is accepted as given and is not checked here.
		/// </summary>
		public SolidFill(Color color) 
		{
			_color = color;
		}

		/// <summary>
        ///Color representing the solid color 
        /// </summary>
        [ResourceKey("SolidFill_Color")]
        public Color Color 
		{
			get
			{
				return _color;
			}
		}
	}

	/// <summary>
	/// Fill representing a transition between two colors
	/// </summary>
	[ Serializable ]
	public class GradientFill:Fill
	{
		private Color _color0;
		private Color _color1;
		private GradientStyle _style;

		/// <summary>
		/// With no style given, the gradient defaults to Horizontal.
		/// </summary>
		public GradientFill(Color color0, Color color1) 
		{
			_color0 = color0;
			_color1 = color1;
			_style=GradientStyle.Horizontal;
		}

		public GradientFill(Color color0, Color color1, GradientStyle style)
		{
			_color0 = color0;
			_color1 = color1;
			_style=style;
		}

		/// <summary>
        ///Starting color of the transition
        /// </summary>
        [ResourceKey("GradientFill_Color0")]
        public Color Color0 
		{
			get
			{
				return _color0;
			}
		}

		/// <summary>
        ///Ending color of the transition
        /// </summary>
        [ResourceKey("GradientFill_Color1")]
        public Color Color1 
		{
			get
			{
				return _color1;
			}
		}

		/// <summary>
        /// The direction of the gradient transition
        /// </summary>
        [ResourceKey("GradientFill_Style")]
        public GradientStyle Style 
		{
			get
			{
				return _style;
			}
		}
	}

	/// <summary>
	/// Representing a fill that consists of a bitmap 
	/// </summary>
	[ Serializable ]
	public class ImageFill:Fill
	{
		private Image _image;
		/// <summary>
		/// Disposes the stored image only when dispose is true. The same object must not be
		/// disposed twice, and its Image must not be used afterwards.
		/// </summary>
		internal override void ReleaseResources(bool dispose)
		{
			base.ReleaseResources(dispose);
			if(dispose)
			{
				_image.Dispose();
			}
		}
		public ImageFill(Image image)
		{
			// Keeps the converted image rather than the caller's, so disposing this fill acts on
			// the converted copy.
			_image = ChartHelpers.ConvertImageForDisplay(image);
		}

		/// <summary>
        ///Image that represents the fill area
        /// </summary>
        [ResourceKey("ImageFill_Image")]
        [ Editor( typeof( ImageEditor ), typeof( UITypeEditor ) ) ]
        public Image Image 
		{
			get
			{
				return _image;
			}
		}
	}
}
