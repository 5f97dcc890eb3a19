using FarPoint.Win.Spread;

/// <summary>
/// Presents the spread the wizard pages change: a page sets a property of the spread and then
/// calls back here, so the change shows on the spread, reaches the designer and the spread's
/// smart-tag panel.
/// </summary>
internal abstract class PresenterBase
{
	public abstract RalraNo Spread { get; }

	public abstract void NotifyComponentChanged();

	public abstract void RefreshDesignerActions();

	/// <summary>
	/// Redraws the spread after a page changed one of its properties; on a design surface the
	/// designer is told the spread changed.
	/// </summary>
	public void RefreshActiveSpread()
	{
		RalraNo spread = this.Spread;
		if (spread.Site != null)
			NotifyComponentChanged();
		spread.Invalidate();
	}

	/// <summary>
	/// After headers, footers, titles or the group bar were turned on or off: the sheet's parts
	/// change size, so the spread is laid out again before it is redrawn.
	/// </summary>
	public void UpdateSpreadWithSelectedStyle()
	{
		this.Spread.PerformLayout();
		RefreshActiveSpread();
	}

	/// <summary>
	/// After columns were added, removed, hidden or bound: the spread is redrawn and the panel
	/// that shows its settings follows.
	/// </summary>
	public void RealTimeInit()
	{
		RefreshActiveSpread();
		UpdateFormStatus();
	}

	/// <summary>
	/// Refreshes the smart-tag panel of a spread on a design surface, which shows settings such as
	/// the operation mode.
	/// </summary>
	public void UpdateFormStatus()
	{
		if (this.Spread.Site != null)
			RefreshDesignerActions();
	}

	/// <summary>
	/// After scroll bars or the tab strip changed: the spread is laid out again and the form it
	/// stands on is redrawn with it.
	/// </summary>
	public void RefreshForm()
	{
		RalraNo spread = this.Spread;
		if (spread.Site != null)
			NotifyComponentChanged();
		spread.PerformLayout();
		System.Windows.Forms.Form form = spread.FindForm();
		if (form != null)
			form.Refresh();
		else
			spread.Refresh();
	}
}
