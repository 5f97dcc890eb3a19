using System;
using System.Drawing.Printing;
using System.Drawing;
namespace FarPoint.Win.Spread
{
	/// <summary>
	/// This class impersonates a PrintInfo object that would be useful during a print dialog.
	/// It's main purpose is to act as a PrintInfo when there is NO PRINTER 
	/// </summary>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	[System.ComponentModel.Browsable(false)]
	public class NoPrinterPrintInfo
	{
		/// <summary>
		/// This shared instance can be changed through its setters, and every user of Default then
		/// sees the change.
		/// </summary>
		internal static NoPrinterPrintInfo Default = new NoPrinterPrintInfo();
		private bool _supportColor = true;
		/// <summary>
		/// Width and height start at 1 rather than 0 so that code dividing by the page size never
		/// divides by zero before real bounds are set.
		/// </summary>
		private Rectangle _bounds = new Rectangle(0, 0, 1, 1);
		private float _marginX = 0f;
		private float _marginY = 0f;
	   public NoPrinterPrintInfo()
		{
		}
		/// <summary>
		/// Returns true by default.
		/// </summary>
		public bool SupportColor
		{
			get{return this._supportColor;}
			set{this._supportColor = value;}
		}
		/// <summary>
		/// Returns an imaginary rectangle that represents the bounds of a paper size. Default measurements are set to the initial location of (0,0) 
		/// with an initial width and height of 1 to avoid divide by zero errors in the view object. 
		/// Set this in order to print in the appropriate size.
		/// </summary>
		public Rectangle Bounds
		{
			get{return this._bounds;}
			set{this._bounds = value;}
		}
		/// <summary>
		/// Returns 0 by default since no printer
		/// </summary>
		public float HardMarginX
		{
			get{return this._marginX;}
			set{this._marginX= value;}
		}
		/// <summary>
		/// Returns 0 by default since no printer
		/// </summary>
		public float HardMarginY
		{
			get{return this._marginY;}
			set{this._marginY= value;}
		}
		/// <summary>
		/// Returns a rectangle deemed the printable area representing the portion of the paper that is printable. When there is no proper printer
		/// set the bounds property to the size of your choice. Margins are set to 0 by default. This returns the total Bounds area. If you set a 
		/// margin it returns the new adjusted printable area accordingly. 
		/// </summary>
		public Rectangle PrintableArea
		{
			get
			{
				Rectangle ret =  this._bounds;
				// Inflate with negative amounts trims each margin from both sides, so a margin is
				// removed twice per axis. With bounds 0,0,100,50 and margins 5 and 3 the result is
				// 5,3,90,44. Convert.ToInt32 rounds half to even, so a margin of 2.5 trims 2 and a
				// margin of 3.5 trims 4.
				ret.Inflate(-Convert.ToInt32(this._marginX), -Convert.ToInt32(this._marginY));
				return ret;
			}
		}
		/// <summary>
		/// Overriden equals method to determine whether a printinfoobject's bounds, supportcolor, marginX and marginY are equal.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			NoPrinterPrintInfo p = obj as NoPrinterPrintInfo;
			// Compares all four stored fields. GetHashCode is not overridden, so equal instances
			// can still hash differently in a dictionary or set.
			return p != null && this._supportColor == p._supportColor && this._bounds == p._bounds && this._marginX == p._marginX && this._marginY == p._marginY;
		}
	}
}
