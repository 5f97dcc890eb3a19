/*
 * Carries a shape type string and, depending on the constructor, a color or a child type string as
 * event data. The two-argument constructors chain to the one-argument one to set the type first,
 * and all three values stay writable through properties.
 */
using System;  
using System.Drawing;

namespace FarPoint.Win.Spread.DrawingSpace
{
	/// <summary>
	/// Provides data for the InChangedShape event.
	/// </summary>
	public class ShapeEventArgs : System.EventArgs
	{   
		private string _shapetype;
		private Color _shapecolor;
		private string _childType;

		public ShapeEventArgs()
		{
			// The parameterless form leaves the type empty rather than null, while ChildType stays
			// null and ShapeColor stays the default Color.
			_shapetype = "";
		}
		public ShapeEventArgs(string type) 
		{
			_shapetype = type;
	    }

		public ShapeEventArgs(string type, Color shapecolor)
			:this(type)
		{			
			_shapecolor = shapecolor;		
		}

		public ShapeEventArgs(string type, string childType)
			:this(type)
		{
			_childType = childType;		
		}
		public string ChildType
		{
			get{ return _childType;}
			set{ _childType = value;}
		}

		public string ShapeType
		{
			get{ return _shapetype;}
			set{ _shapetype = value;}
		}

		public Color ShapeColor
		{
			get{ return _shapecolor;}
			set{ _shapecolor = value;}
		}
	}
}
