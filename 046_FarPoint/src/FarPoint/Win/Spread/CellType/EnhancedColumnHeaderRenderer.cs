using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Runtime.Serialization;

namespace FarPoint.Win.Spread.CellType
{
	/// <summary>
	/// Column header painter of the enhanced header style: the same colour scheme and states as the
	/// enhanced row header (background by hover, edit, selection and active state; grid lines on the
	/// trailing and bottom edges), used by the column header styles of the default skins.
	/// </summary>
	[Serializable]
	[DesignerSerializer("GrapeCity.Win.Spread.Design.Surface.Core.IRendererCodeDomSerializer, GrapeCity.Win.Spread.Design.Surface.Core, version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	[TypeConverter(typeof(RendererTypeConverter))]
	public class EnhancedColumnHeaderRenderer : EnhancedRowHeaderRenderer
	{
		public EnhancedColumnHeaderRenderer(Color activeBackgroundColor, Color normalBackgroundColor, Color normalGridLineColor, Color selectedActiveBackgroundColor, Color selectedBackgroundColor, Color selectedGridLineColor)
			: base(activeBackgroundColor, normalBackgroundColor, normalGridLineColor, selectedActiveBackgroundColor, selectedBackgroundColor, selectedGridLineColor)
		{
		}

		/// <summary>The colours as above; a flat look of false leaves no strip for the grid lines around the face.</summary>
		internal EnhancedColumnHeaderRenderer(Color activeBackgroundColor, Color normalBackgroundColor, Color normalGridLineColor, Color selectedActiveBackgroundColor, Color selectedBackgroundColor, Color selectedGridLineColor, bool? flatLook)
			: base(activeBackgroundColor, normalBackgroundColor, normalGridLineColor, selectedActiveBackgroundColor, selectedBackgroundColor, selectedGridLineColor, flatLook)
		{
		}

		public EnhancedColumnHeaderRenderer()
		{
		}

		/// <summary>
		/// EnhancedColumnHeaderRenderer deserialization constructor
		/// </summary>
		protected EnhancedColumnHeaderRenderer(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public override string ToString()
		{
			return "EnhancedColumnHeaderRenderer";
		}
	}
}
