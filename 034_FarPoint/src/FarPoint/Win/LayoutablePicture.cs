/*
 * Holds the bounds rectangle of a Picture that is positioned through a layout.
 */
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Design;

namespace FarPoint.Win
{
	[EditorBrowsable(EditorBrowsableState.Advanced)]
	public class LayoutablePicture : Picture
	{
		private Rectangle bounds;

		public Rectangle Bounds 
		{
			get
			{
				return this.bounds;
			}
			set
			{
				this.bounds = value;
			}
		}

	}
}
