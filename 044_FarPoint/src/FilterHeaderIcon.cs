using System;
using System.Drawing;
using FarPoint.Win.DPISupporting;

//Draw icon in the header when it needs to be shown.
internal class FilterHeaderIcon : IDisposable
{
	//Fields
	private Icon _drawCornerIcon;

	//Methods
	public void DrawHeaderIcon( Graphics g, Rectangle drawArea )
	{
		// Loaded once at the first draw's size; later areas of a different size scale this same
		// icon.
		if( this._drawCornerIcon == null )
		{
			this._drawCornerIcon = DPIUtils.GetIcon( typeof( FilterHeaderIcon ).Assembly, "FarPoint.Win.Spread.SpreadResources.EnhancedFilter.FilterBarHeaderEditIcon.ico", drawArea.Width, drawArea.Height );
		}
		g.DrawIcon( this._drawCornerIcon, drawArea );
	}

	public void Dispose()
	{
		// The field is not cleared, so drawing after Dispose would use the disposed icon.
		if( this._drawCornerIcon != null )
		{
			this._drawCornerIcon.Dispose();
		}
	}
}
