/*
 * Holds a highlight's fill colour, border colour, active flag and outline path; both colours start
 * as the system highlight colour and the flag starts true.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class HighlightStyle
{
	private  bool flagAllDay = true;
	private Color startDragBack = SystemColors.Highlight;
	GraphicsPath path;
	Color selCol = SystemColors.Highlight;

	internal virtual Color FillColor
	{
		get { return startDragBack; }
		set { startDragBack = value; }
	}

	internal virtual Color BorderColor
	{
		get { return selCol; }
		set { selCol = value; }
	}

	internal virtual bool IsActive
	{
		get { return this.flagAllDay; }
		set { this.flagAllDay = value; }
	}

	internal GraphicsPath Outline
	{
		get { return path; }
		set { path = value; }
	}
}
