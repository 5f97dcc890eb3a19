/*
 * Paints a panel as a grey frame around a white area inset 10 pixels, and holds per-side line
 * styles and colors, two border objects and display flags. Setting any line style or color clears
 * InnerBorder, and setting InnerBorder in turn clears OuterBorder. Changing ShowOuterBorder,
 * ShowInnerFill or Effect requests a repaint. GetPreferredSize always proposes 500x375.
 */
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using FarPoint.Win;

[ToolboxItem(false)]
internal class FramedPanel : Control
{
	/// <summary>
	/// Fields keep their defaults here: flags false, colors Color.Empty and both borders null.
	/// </summary>
	public FramedPanel()
	{
	}

	protected override void OnPaint(PaintEventArgs e)
	{
		Graphics gr = e.Graphics;
		Rectangle rc = this.ClientRectangle;

		// The 4-pixel pen is centred on the rectangle's edges, so half of each stroke lies outside
		// the client area. On a 500-wide panel about 2 pixels show on the left and 2 on the right.
		gr.DrawRectangle(new Pen(System.Drawing.SystemColors.ControlDark, 4.0F), rc);
		// Insets the white area 10 pixels on every side. For a 500x375 panel it fills
		// 480x355 starting at (10,10), leaving part of the 4-pixel grey frame visible around it.
		gr.FillRectangle(System.Drawing.Brushes.White, rc.Left+10, rc.Top+10, rc.Width-20,rc.Height-20);
	}

	#region プロパティ宣言
	/// <summary>
	/// Every style and color setter below follows one pattern: store the value, then null
	/// innerBorder, so any border object set earlier is dropped.
	/// </summary>
	private ProtectionLevel topLineStyle;
	public ProtectionLevel TopLineStyle
	{
		get { return topLineStyle; }
		set
		{
			topLineStyle = value;
			innerBorder = null;
		}
	}

	private System.Drawing.Color topLineColor;
	public Color TopLineColor
	{
		get { return topLineColor; }
		set
		{
			topLineColor = value;
			innerBorder = null;
		}
	}

	private ProtectionLevel leftLineStyle;
	public ProtectionLevel LeftLineStyle
	{
		get { return leftLineStyle; }
		set
		{
			leftLineStyle = value;
			innerBorder = null;
		}
	}
	private System.Drawing.Color leftLineColor;
	public Color LeftLineColor
	{
		get { return leftLineColor; }
		set
		{
			leftLineColor = value;
			innerBorder = null;
		}
	}
	/// <summary>
	/// Read-only from outside; setting InnerBorder resets it to null.
	/// </summary>
	private IBorder outerBorder;
	public IBorder OuterBorder
	{
		get { return outerBorder;}
	}
	private ProtectionLevel bottomLineStyle;
	public ProtectionLevel BottomLineStyle
	{
		get { return bottomLineStyle; }
		set
		{
			bottomLineStyle = value;
			innerBorder= null;
		}
	}
	private System.Drawing.Color bottomLineColor;
	public Color BottomLineColor
	{
		get {  return bottomLineColor; }
		set
		{
			bottomLineColor = value;
			innerBorder = null;
		}
	}
	private ProtectionLevel rightLineStyle;
	public ProtectionLevel RightLineStyle
	{
		get { return rightLineStyle; }
		set
		{
			rightLineStyle = value;
			innerBorder = null;
		}
	}
	private System.Drawing.Color rightLineColor;
	public Color RightLineColor
	{
		get { return rightLineColor; }
		set
		{
			rightLineColor = value;
			innerBorder = null;
		}
	}
	private ProtectionLevel innerLineStyle;
	public ProtectionLevel InnerLineStyle
	{
		get { return innerLineStyle; }
		set
		{
			innerLineStyle = value;
			innerBorder = null;
		}
	}
	private System.Drawing.Color innerLineColor;
	public Color InnerLineColor
	{
		get { return innerLineColor; }
		set
		{
			innerLineColor = value;
			innerBorder = null;
		}
	}
	private ProtectionLevel outerLineStyle;
	public ProtectionLevel OuterLineStyle
	{
		get { return outerLineStyle; }
		set
		{
			outerLineStyle = value;
			innerBorder = null;
		}
	}
	private System.Drawing.Color outerLineColor;
	public Color OuterLineColor
	{
		get { return outerLineColor; }
		set
		{
			outerLineColor = value;
			innerBorder = null;
		}
	}
	/// <summary>
	/// Assigning this clears outerBorder, unlike the style and color setters, which clear this
	/// field instead.
	/// </summary>
	private IBorder innerBorder;
	public IBorder InnerBorder
	{
		get { return innerBorder; }
		set
		{
			innerBorder = value;
			outerBorder = null;
		}
	}
	/// <summary>
	/// These three setters call Invalidate so the change is repainted; the style and color setters
	/// do not.
	/// </summary>
	private bool showOuterBorder;
	public bool ShowOuterBorder
	{
		get { return showOuterBorder; }
		set
		{
			showOuterBorder = value;
			Invalidate();
		}
	}
	private bool showInnerFill;
	public bool ShowInnerFill
	{
		get { return showInnerFill; }
		set
		{
			showInnerFill = value;
			Invalidate();
		}
	}
	private Density effect;
	public Density Effect
	{
		get { return effect; }
		set
		{
			effect = value;
			Invalidate();
		}
	}
	#endregion

	#region 推奨最小サイズ
	/// <summary>
	/// Returns the same size for any proposed size, including an empty one.
	/// </summary>
	public override System.Drawing.Size GetPreferredSize(System.Drawing.Size proposedSize)
	{
		return new System.Drawing.Size(500, 375);
	}
	#endregion
}
