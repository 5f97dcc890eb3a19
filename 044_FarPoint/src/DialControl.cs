/*
 * Draws a dial that spreads the values Minimum to Maximum over an arc from RangeStart to RangeEnd
 * degrees, with tick marks, a needle carrying the control's Text, and mouse input that sets Value.
 * OnLayout builds the geometry. GetCenter, steered by GetAlign and GetAngleSector, places the
 * circle's center and radius in the padded client area, and the tick positions go into alist
 * alongside the saved center and radius. OnPaint, DrawNeedle and UpdateFromPoint all read that
 * stored state, so each setter that alters the geometry calls PerformLayout before Refresh.
 * Setting Value repaints and then raises ValueChanged.
 */
using System;
using System.Collections;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using FarPoint.Win.DPISupporting;

/// <summary>
/// ジョグダイアル コントロールです。
/// </summary>
internal class DialControl : Control
{
	#region Constants

	/// <summary>
	/// Side length in pixels, before DPI scaling, of the diamond drawn for major ticks.
	/// </summary>
	private const int iHandleSize = 7;
	/// <summary>
	/// Side length in pixels, before DPI scaling, of the small square drawn for minor ticks.
	/// </summary>
	private const int iValueTagMarginSize = 2;
	/// <summary>
	/// A tick whose value, not its angle, is a multiple of this is drawn as a major diamond.
	/// </summary>
	private const int iPointerSmallestAngle = 45;
	/// <summary>
	/// Tick step OnLayout uses when the range is too dense for one tick per value unit.
	/// </summary>
	private const int iSelectedScaleSmallestAngle = 15;
	/// <summary>
	/// Inset applied to every side of the client area before the circle is fitted, and the distance
	/// by which the needle stops short of the tick circle.
	/// </summary>
	private const int iTextToPointerMargin = 9;

	// Angles
	private const int aAngle0	 =   0;
	private const int aAngle90   =  90;
	private const int aAngle180  = 180;
	private const int aAngle360  = 360;

	#endregion

	#region Fields
	/// <summary>
	/// 最小目盛りを指します。
	/// </summary>
	private int iMinimum = 0;

	/// <summary>
	/// 最大値を指します。
	/// </summary>
	private int iMaximum = aAngle360;

	/// <summary>
	/// 現在の数値を指します。
	/// </summary>
	private int iValue;

	/// <summary>
	/// 針とテキストを表示するか取得または設定する値を指します。
	/// </summary>
	private bool showLabelscale = true;

	/// <summary>
	/// Value 変更時のイベント ハンドラを指します。
	/// </summary>
	private EventHandler onValueChanged;

	/// <summary>
	/// 針の方向を取得または設定する値を指します。
	/// </summary>
	private bool reverse = false;   // 時計回りか反時計回りか？

	/// <summary>
	/// Backing field of TickColor; used for the tick fill and the outline of major ticks.
	/// </summary>
	private Color valueTextColor = SystemColors.WindowText;

	/// <summary>
	/// Backing field of ValueColor, the fill of the tick whose value equals Value.
	/// </summary>
	private Color valueColor = Color.Red;
	
	/// <summary>
	/// int型のuserStartAngleを指します。これは範囲の開始角度です。
	/// </summary>
	private int userStartAngle = 0;
	
	/// <summary>
	/// int型のEndAngleを指します。これは範囲の終了角度です。
	/// </summary>
	private int EndAngle = aAngle360; 

	/// <summary>
	/// 目盛りの一覧を指します。
	/// </summary>
	private ArrayList alist = new ArrayList();
	/// <summary>
	/// Circle center and radius saved by the last OnLayout; they stay Point.Empty and 0 until a
	/// layout has run, and DrawNeedle and UpdateFromPoint rely on them.
	/// </summary>
	private Point center = Point.Empty;
	private int radius = 0;
	#endregion

	#region コンストラクタ
	/// <summary>
	/// 初期化を行います。
	/// </summary>
	public DialControl()
	{
		// ResizeRedraw repaints the whole control on a size change, since the dial geometry
		// depends on the client size; double buffering avoids flicker while dragging.
		SetStyle(ControlStyles.ResizeRedraw, true);
		SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
		this.BackColor = SystemColors.Window;// プロパティ変更時の再描画のために必要
	}
	#endregion

	#region Properties

	/// <summary>
	/// 入力できる最小値を取得または設定する値を指します。
	/// </summary>
	public virtual int Minimum
	{
		get
		{
			return iMinimum;
		}
		set
		{
			// An unchanged value returns early with no layout or repaint; a value above Maximum
			// throws, while a Minimum equal to Maximum is allowed.
			if (iMinimum != value) 
			{
				if(value > iMaximum)
					throw new ArgumentException(SpreadResources.Strings.GetString("RalraNo.MinimumValueExceedMaximumValue"));
				iMinimum = value;
               
				// Tick positions depend on the range, so layout must rebuild the tick list before
				// Refresh paints it.
				this.PerformLayout();
				this.Refresh();
			}
		}
	}

	/// <summary>
	/// 入力できる最大値を取得または設定する値を指します。
	/// </summary>
	public virtual int Maximum
	{
		get
		{
			return iMaximum;
		}
		set
		{
			if (iMaximum != value) 
			{
				// Mirrors Minimum: a value below Minimum throws.
				if (value < iMinimum)
					throw new ArgumentException(SpreadResources.Strings.GetString("RalraNo.MaximumValueSmallerThanMinimumValue"));
				iMaximum = value;

				this.PerformLayout();
				this.Refresh();
			}
		}
	}

	/// <summary>
	/// 針とテキストを表示するか取得または設定する値を指します。
	/// </summary>
	internal bool ShowNeedle
	{
		get
		{
			return showLabelscale;
		}
		set
		{
			if (showLabelscale != value) 
			{
				showLabelscale = value;
				// Only the painting changes, so invalidating without a new layout is enough.
				this.Invalidate();
			}
		}
	}

	/// <summary>
	/// ダイアルに表示される現在の数値を取得または設定する値を指します。 
	/// </summary>
	public virtual int Value
	{
		get
		{
			return iValue;
		}
		set
		{
			// An unchanged value returns without repainting or raising ValueChanged, so handlers
			// only see real changes.
			if (iValue != value) 
			{

				// Minimum and Maximum are both inclusive bounds.
				if (value < iMinimum || value > iMaximum)
					throw new ArgumentException(SpreadResources.Strings.GetString("RalraNo.ValueOutOfMaxMinRange"));
				iValue = value;
				// Refresh repaints synchronously, so the dial already shows the new value when
				// ValueChanged handlers run.
				this.Refresh();
				this.OnValueChanged(EventArgs.Empty);
			}
		}
	}

	/// <summary>
	/// Value が変更される時に発生した処理を発行する
	/// </summary>
	/// <param name="e">イベントの状態を指します。</param>
	protected virtual void OnValueChanged(EventArgs e)
	{

		if (onValueChanged != null)
		{
			onValueChanged(this, e);
		}
	}

	/// <summary>
	/// Value が変更される時に発生した処理
	/// </summary>
	public event EventHandler ValueChanged
	{
		add 
		{
			// The combined delegate is stored only if onValueChanged still holds the instance read
			// before; if another thread changed it meanwhile, CompareExchange returns the newer
			// delegate and the loop retries with it.
			EventHandler t = onValueChanged;
			EventHandler tempDelegate;
			do 
			{
				tempDelegate = t;
				t = System.Threading.Interlocked.CompareExchange(ref onValueChanged
					, (EventHandler)System.Delegate.Combine(t, value)
					, tempDelegate);
			} while (t != tempDelegate);
		}
		remove
		{
			// Same compare-and-retry loop as add, using Delegate.Remove.
			EventHandler t = onValueChanged;
			EventHandler tempDelegate;
			do 
			{
				tempDelegate = t;
				t = System.Threading.Interlocked.CompareExchange(ref onValueChanged
					, (EventHandler)System.Delegate.Remove(t, value)
					, tempDelegate);
			} while (t != tempDelegate);
		}
	}

	/// <summary>
	/// 針の方向を反対方向にするか取得または設定する値を指します。
	/// </summary>
	public bool Clockwise
	{
		get
		{
			return reverse;
		}
		set
		{
			// Flipping the direction negates every angle, which mirrors the ticks across the
			// horizontal line through the center and can change the alignment GetAlign picks,
			// hence the new layout.
			if (reverse != value) 
			{
				reverse = value;

				this.PerformLayout();
				this.Refresh();
			}
		}
	}

	/// <summary>
	/// 目盛りの色を取得または設定する値を指します。
	/// </summary>
	public virtual Color TickColor
	{
		get
		{
			return valueTextColor;
		}
		set
		{
			// Repaints even when the color is unchanged; no layout is needed because only colors
			// change.
			valueTextColor= value;
			this.Refresh();
		}
	}

	/// <summary>
	/// 現在の値の色を指します。
	/// </summary>
	public virtual Color ValueColor
	{
		get
		{
			return this.valueColor;
		}
		set
		{
			this.valueColor = value;
			this.Refresh();
		}
	}

	/// <summary>
	/// ダイアルとして割り当てられたテキストです
	/// </summary>
	public override string Text
	{
		get
		{
			return base.Text;
		}
		set
		{
			// The text is drawn along the needle, so new text needs a repaint.
			base.Text = value;
			this.Refresh();
		}
	}

	/// <summary>
	/// 範囲の開始角度を取得または設定する値を指します。
	/// </summary>
	public int RangeStart
	{
		get
		{
			return userStartAngle;
		}
		set
		{
			// The bound check runs before the equality test, so to move the range past its current
			// end, set RangeEnd first. Angles are degrees where 0 points right and, with Clockwise
			// false, positive angles turn downward on screen.
			if (value > EndAngle)
			{
				throw new ArgumentException();
			}
			if (userStartAngle != value) 
			{
				userStartAngle = value;
				this.PerformLayout();
				this.Refresh();
			}
		}
	}

	/// <summary>
	/// 範囲の終点の角度を取得または設定する値を指します。
	/// </summary>
	public int RangeEnd
	{
		get
		{
			return EndAngle;
		}
		set
		{
			// To move the range below its current start, set RangeStart first.
			if (value < userStartAngle)
			{
				throw new ArgumentException();
			}
			if (EndAngle != value) 
			{
				EndAngle = value;
				this.PerformLayout();
				this.Refresh();
			}
		}
	}

	#endregion

	#region Methodes
	/// <summary>
	/// Picks where the circle's center sits so a partial arc fills the area. Example: RangeStart 0
	/// and RangeEnd 90 with Clockwise false fall in Zero and QuarterTurn, giving TopLeft, because
	/// angles 0 to 90 run from right to down and the arc lies below and right of that corner. The
	/// default 0 to 360 ends in FourthQuadrant and gives MiddleCenter.
	/// </summary>
	private ContentAlignment GetAlign()
	{
		// Arc span in degrees; separates a short arc inside one sector from a near-full turn whose
		// ends share a sector, e.g. 10 to 80 (span 70) versus 10 to 370 (span 360).
		int perimeter = RangeEnd - RangeStart;

		ContentAlignment rst = ContentAlignment.MiddleCenter;
		switch (GetAngleSector(RangeStart))
		{
			case AngleSector.Zero:
			case AngleSector.FirstQuadrant2:
				switch (GetAngleSector(RangeEnd))
				{
					case AngleSector.Zero:
					case AngleSector.FirstQuadrant2:
						if(GetAngleSector(perimeter) == AngleSector.Zero || GetAngleSector(perimeter) == AngleSector.FirstQuadrant2)
						{
							// With Clockwise true the angles are negated, so the same arc lies
							// above the center and the center moves to the bottom edge.
							rst = this.Clockwise ? ContentAlignment.BottomLeft : ContentAlignment.TopLeft;
						}
						else
						{
							rst = ContentAlignment.MiddleCenter;
						}
						break;
					case AngleSector.QuarterTurn:
						rst = this.Clockwise ? ContentAlignment.BottomLeft : ContentAlignment.TopLeft;
						break;
					case AngleSector.SecondQuadrant:
					case AngleSector.HalfTurn:
						rst = this.Clockwise ? ContentAlignment.BottomCenter : ContentAlignment.TopCenter;
						break;
					case AngleSector.ThirdQuadrant:
					case AngleSector.ThreeQuarterTurn:
					case AngleSector.FourthQuadrant:
						rst = ContentAlignment.MiddleCenter;
						break;
				}
				break;
			case AngleSector.QuarterTurn:
			case AngleSector.SecondQuadrant:
				switch (GetAngleSector(RangeEnd))
				{
					case AngleSector.Zero:
					case AngleSector.FirstQuadrant2:
						rst = ContentAlignment.MiddleCenter;
						break;
					case AngleSector.QuarterTurn:
					case AngleSector.SecondQuadrant:
						if(GetAngleSector(perimeter) == AngleSector.Zero || GetAngleSector(perimeter) == AngleSector.FirstQuadrant2)
						{
							rst = this.Clockwise ? ContentAlignment.BottomRight : ContentAlignment.TopRight;
						}
						else
						{
							rst = ContentAlignment.MiddleCenter;
						}
						break;
					case AngleSector.HalfTurn:
						rst = this.Clockwise ? ContentAlignment.BottomRight : ContentAlignment.TopRight;
						break;
					case AngleSector.ThirdQuadrant:
					case AngleSector.ThreeQuarterTurn:
						rst = ContentAlignment.MiddleRight;
						break;
					case AngleSector.FourthQuadrant:
						rst = ContentAlignment.MiddleCenter;
						break;
				}
				break;
			case AngleSector.HalfTurn:
			case AngleSector.ThirdQuadrant:
				switch (GetAngleSector(RangeEnd))
				{
					case AngleSector.Zero:
						rst = this.Clockwise ? ContentAlignment.TopCenter : ContentAlignment.BottomCenter;
						break;
					case AngleSector.FirstQuadrant2:
					case AngleSector.QuarterTurn:
					case AngleSector.SecondQuadrant:
						rst = ContentAlignment.MiddleCenter;
						break;
					case AngleSector.HalfTurn:
					case AngleSector.ThirdQuadrant:
						if(GetAngleSector(perimeter) == AngleSector.Zero || GetAngleSector(perimeter) == AngleSector.FirstQuadrant2)
						{
							rst = this.Clockwise ? ContentAlignment.TopRight : ContentAlignment.BottomRight;
						}
						else
						{
							rst = ContentAlignment.MiddleCenter;
						}
						break;
					case AngleSector.ThreeQuarterTurn:
						rst = this.Clockwise ? ContentAlignment.TopRight : ContentAlignment.BottomRight;
						break;
					case AngleSector.FourthQuadrant:
						rst = this.Clockwise ? ContentAlignment.TopCenter : ContentAlignment.BottomCenter;
						break;
				}
				break;
			case AngleSector.ThreeQuarterTurn:
			case AngleSector.FourthQuadrant:
				switch (GetAngleSector(RangeEnd))
				{
					case AngleSector.Zero:
						rst = this.Clockwise ? ContentAlignment.TopLeft : ContentAlignment.BottomLeft;
						break;
					case AngleSector.FirstQuadrant2:
					case AngleSector.QuarterTurn:
						rst = ContentAlignment.MiddleLeft;
						break;
					case AngleSector.SecondQuadrant:
					case AngleSector.HalfTurn:
					case AngleSector.ThirdQuadrant:
						rst = ContentAlignment.MiddleCenter;
						break;
					case AngleSector.ThreeQuarterTurn:
					case AngleSector.FourthQuadrant:
						if(GetAngleSector(perimeter) == AngleSector.Zero || GetAngleSector(perimeter) == AngleSector.FirstQuadrant2)
						{
							rst = this.Clockwise ? ContentAlignment.TopLeft :  ContentAlignment.BottomLeft;
						}
						else
						{
							rst = ContentAlignment.MiddleCenter;
						}
						break;
				}
				break;
			default:
				break;
		}
		return rst;
	}

	/// <summary>
	/// A corner center takes the shorter side as radius, an edge center takes the smaller of the
	/// half side along that edge and the full other side, and MiddleCenter takes half the shorter
	/// side. Example: 200 by 100 with TopCenter gives the top edge's midpoint and radius min(100,
	/// 100) = 100.
	/// </summary>
	private void GetCenter(Rectangle rec, out Point center, out int radius)
	{
		ContentAlignment format = GetAlign();
		center = rec.Location;
		radius = 0;
		switch (format)
		{
			case ContentAlignment.TopLeft:
				center.X = rec.Left;
				center.Y = rec.Top;
				radius = (rec.Width < rec.Height) ? rec.Width : rec.Height ;
				break;
			case ContentAlignment.TopRight:
				center.X = rec.Right;
				center.Y = rec.Top;
				radius = (rec.Width < rec.Height) ? rec.Width : rec.Height ;
				break;
			case ContentAlignment.BottomLeft:
				center.X = rec.Left;
				center.Y = rec.Bottom;
				radius = (rec.Width < rec.Height) ? rec.Width : rec.Height ;
				break;
			case ContentAlignment.BottomRight:
				center.X = rec.Right;
				center.Y = rec.Bottom;
				radius = (rec.Width < rec.Height) ? rec.Width : rec.Height ;
				break;
			case ContentAlignment.TopCenter:
				center.X = rec.Left + rec.Width / 2;
				center.Y = rec.Top;
				radius =  ((rec.Width / 2) < rec.Height) ? (rec.Width / 2) : rec.Height ;
				break;
			case ContentAlignment.MiddleLeft:
				center.X = rec.Left;
				center.Y = rec.Top  + rec.Height / 2;
				radius =  (rec.Width < (rec.Height / 2)) ? rec.Width : (rec.Height / 2) ;
				break;
			case ContentAlignment.MiddleRight:
				center.X = rec.Right;
				center.Y = rec.Top  + rec.Height / 2;
				radius =  (rec.Width < (rec.Height / 2)) ? rec.Width : (rec.Height / 2) ;
				break;
			case ContentAlignment.BottomCenter:
				center.X = rec.Left + rec.Width / 2;
				center.Y = rec.Bottom;
				radius = ((rec.Width / 2) < rec.Height) ? (rec.Width / 2) : rec.Height ;
				break;
			case ContentAlignment.MiddleCenter:
				center.X = rec.Left + rec.Width / 2;
				center.Y = rec.Top + rec.Height / 2;
				radius = ((rec.Width < rec.Height) ? rec.Width : rec.Height) / 2;
				break;
		}
	}

	#region OnLayout

	/// <summary>
	/// 目盛りの位置を計算します。
	/// </summary>
	/// <param name="levent">LayoutEventArgs</param>
	protected override void OnLayout(LayoutEventArgs levent)
	{
		// Ticks sit exactly on the circle of radius r, so the inset keeps their shapes inside the
		// client area.
		Rectangle rec = this.ClientRectangle;
		rec.Inflate(-iTextToPointerMargin, -iTextToPointerMargin);

		Point cen;
		int r;
		this.GetCenter(rec, out cen, out r);

		// Circumference of the tick circle in pixels.
		int temp = (int)(6.283185307179586 * r);
		int tempMaximum = Maximum - Minimum;
		// Roughly how many value units fall on 20 pixels of circumference; below 1 the step is 1,
		// otherwise iSelectedScaleSmallestAngle. Example: r = 100 gives 628 pixels; a range of 360
		// gives 11 and step 15, a range of 30 gives 0 and step 1.
		int perimeter = (int) (((double)( tempMaximum) / temp) * 20);

		if(perimeter == 0)
			perimeter = 1;
		else
			perimeter = iSelectedScaleSmallestAngle;

		// Minimum rounded up to a multiple of the step, so ticks fall on multiples of it; Minimum
		// 7 with step 15 gives (0 + 1) * 15 = 15.
		int i = (Minimum / perimeter + ((Minimum % perimeter != 0 ) ? 1 : 0)) * perimeter;
		alist.Clear();
		for (; i <= Maximum; i += perimeter)
		{
			// Linear value-to-degrees mapping; with range 0 to 360 over angles 0 to 360, value 90
			// maps to 90 degrees, directly below the center because screen Y points down.
			double rad = (double)(i - Minimum) / (double)(tempMaximum) * (RangeEnd - RangeStart) + RangeStart;
			rad = rad * Math.PI/180.0;
			// DrawNeedle and UpdateFromPoint apply the same negation, so all three agree on
			// direction.
			if (reverse) rad = -rad;
			alist.Add(new TickMark(new Point(cen.X + (int)(r * Math.Cos(rad))
				, cen.Y + (int)(r * Math.Sin(rad))), i));
		}
		// Saved for painting and hit testing, which run outside layout.
		this.center = cen;
		this.radius = r;
		base.OnLayout(levent);
	}

	#endregion

	#region OnPaint

	/// <summary>
	/// コントロールを描画します。
	/// </summary>
	/// <param name="pevent">PaintEventArgs</param>
	protected override void OnPaint(PaintEventArgs pevent)
	{
		// Ticks first so the needle and text are drawn over them; the frame is drawn after base
		// painting, so it stays on top of whatever Paint subscribers draw.
		DrawTicks(pevent.Graphics);
		if (showLabelscale)
			DrawNeedle(pevent.Graphics);
		base.OnPaint(pevent);

		Rectangle rec = this.ClientRectangle;
		// DrawRectangle covers one pixel beyond its width and height, so the one-pixel inset keeps
		// the right and bottom edges visible.
		rec.Inflate(-1,-1);
		pevent.Graphics.DrawRectangle(SystemPens.WindowFrame, rec);
	}

	/// <summary>
	/// 能動を無効にする旨を反映して、Property を変更する
	/// </summary>
	/// <param name="e">イベントの状態を指します。</param>
	protected override void OnParentEnabledChanged(EventArgs e)
	{
		// Enabled already reflects the parent's state here; setting TickColor also triggers a
		// repaint.
		if (Enabled) 
		{
			this.BackColor = SystemColors.Window;
			this.ForeColor = SystemColors.WindowText;
			this.TickColor = SystemColors.WindowText;
		}
		else
		{
			this.BackColor = SystemColors.Control;
			this.ForeColor = SystemColors.GrayText;
			this.TickColor = SystemColors.GrayText;
		}
		base.OnParentEnabledChanged(e);
	}
	/// <summary>
	/// スケールを描画するメソッド
	/// </summary>
	/// <param name="g">Graphics	描画オブジェクト</param>
	/// <remarks>スケールを描くためその線をどう描くかを指示します。</remarks>
	protected virtual void DrawTicks(Graphics g)
	{
        // Shape sizes scale with the display DPI so ticks keep their visual size.
        int uHS = (int)(iHandleSize * DPIUtils.ScaleFactor);
        int uTS = (int)(iValueTagMarginSize * DPIUtils.ScaleFactor);
        // Drawn from last to first, so where shapes overlap the lower values end up on top.
        for (int i = alist.Count - 1; i >= 0; i--)
		{
			TickMark pos = (alist[i] as TickMark);
			Point[] polygon = new Point[4];
			bool bFlg = false;
			if ((pos.Value % iPointerSmallestAngle == 0) )
			{
				polygon[0] = new Point(pos.Position.X, pos.Position.Y - uHS / 2);
				polygon[1] = new Point(pos.Position.X + uHS / 2, pos.Position.Y);
				polygon[2] = new Point(pos.Position.X, pos.Position.Y + uHS / 2);
				polygon[3] = new Point(pos.Position.X - uHS / 2, pos.Position.Y);
			}
			else
			{
				bFlg = true;
				// Taking uTS / 2 on the near side and uTS - uTS / 2 on the far side keeps the
				// square uTS wide for odd sizes; uTS = 3 spans 1 pixel before to 2 after the
				// point.
				polygon[0] = new Point(pos.Position.X - uTS / 2, pos.Position.Y - uTS / 2);
				polygon[1] = new Point(pos.Position.X + uTS - uTS / 2, pos.Position.Y - uTS / 2);
				polygon[2] = new Point(pos.Position.X + uTS - uTS / 2, pos.Position.Y + uTS - uTS / 2);
				polygon[3] = new Point(pos.Position.X - uTS / 2, pos.Position.Y + uTS - uTS / 2);
			}
			// Only a tick whose value equals Value is highlighted; a Value between ticks shows
			// only through the needle.
			if (pos.Value == Value)
			{
				using (Brush b = new SolidBrush(ValueColor))
				{
					g.FillPolygon(b, polygon);
				}
			}
			else
			{
				using (Brush b = new SolidBrush(TickColor))
				{
					g.FillPolygon(b, polygon);
				}
			}
			if (!bFlg)
			{
				using (Pen p = new Pen(TickColor))
				{
					g.DrawPolygon(p, polygon);
				}
			}
		}
    }

	/// <summary>
	/// ジョグダイアルの先端部の描画処理
	/// ・Matrix (2次元の直線演算マトリックス)　ジョグダイアルの空中方向の描画を行います。
	/// ・StringFormat (レンダリング テキストの地域情報を包含する) ジョグダイアルの座標値を描画します。
	/// </summary>
	/// <param name="g">Graphics</param>
	protected virtual void DrawNeedle(Graphics g)
	{
		// Same mapping as OnLayout; rad holds degrees here until deltaPi converts it.
		double rad =  (double)(Value - Minimum) / (double)(Maximum - Minimum) * (RangeEnd - RangeStart) + RangeStart;
		if (reverse) rad = -rad;
		double deltaPi = rad * Math.PI/180.0;
		// The line starts as far from the center as the text is wide, leaving room for the rotated
		// text, and ends iTextToPointerMargin inside the tick circle.
		int stringMargin = (int)g.MeasureString(this.Text, this.Font).Width;
		int ptMargin = this.radius - iTextToPointerMargin;
		using (Pen p = new Pen(this.ForeColor))
		{
			g.DrawLine(p, new Point(this.center.X + (int)(stringMargin * (double)Math.Cos(deltaPi)), this.center.Y + (int)(stringMargin * (double)Math.Sin(deltaPi)))
				, new Point(this.center.X + (int)(ptMargin * (double)Math.Cos(deltaPi)), this.center.Y + (int)(ptMargin * (double)Math.Sin(deltaPi))));
		}
		// RotateAt takes degrees, so the unconverted angle is used; the clone saved beforehand
		// restores the transform so later drawing is not rotated.
		Matrix m = g.Transform;
		Matrix t = m.Clone();
		m.RotateAt((float)rad, this.center);
		g.Transform = m;
		// Vertical centering puts the middle of the text on the needle's line, running outward
		// from the center.
		StringFormat f = new StringFormat();
		f.LineAlignment = StringAlignment.Center;
		using (Brush b = new SolidBrush(this.ForeColor))
		{
			g.DrawString(this.Text, this.Font, b, this.center, f);
		}
		g.Transform = t;
	}

	#endregion

	#region OnMouseDown and OnMouseMove

	/// <summary>
	/// 、WM_LMOUSEDOWN 処理を変更します。
	/// </summary>
	/// <param name="e">イベントの状態を指します。</param>
	protected override void OnMouseDown(MouseEventArgs e)
	{
		// Only the left button sets the value, then the control takes focus if it lacks it.
		if (e.Button == MouseButtons.Left)
		{
			UpdateFromPoint(new Point(e.X, e.Y));
			if (!Focused) this.Focus();
		}
		base.OnMouseDown(e);
	}

	/// <summary>
	/// 左ボタンでのドラッグ時に値を更新します。
	/// </summary>
	/// <param name="e">イベントの状態を指します。</param>
	protected override void OnMouseMove(MouseEventArgs e)
	{
		// Moving with the left button held updates the value continuously while dragging.
		if (e.Button == MouseButtons.Left)
		{
			UpdateFromPoint(new Point(e.X, e.Y));
		}
		base.OnMouseMove(e);
	}

	/// <summary>
	/// <param name="si">カーソル位置を指します。</param>
	/// </summary>
	protected virtual void UpdateFromPoint(Point si)
	{
		// A press within the 9 by 9 box around a tick, four pixels either side, snaps to that
		// tick's exact value before any angle is computed.
		foreach (TickMark temp in this.alist)
		{
			Rectangle rec = new Rectangle(temp.Position.X - 4, temp.Position.Y - 4, 9, 9);
			if (rec.Contains(si))
			{
				Value = temp.Value;
				return;
			}
		}

		// A zero-width arc has no angle to map, so only the tick hit above can change the value.
		if (this.RangeEnd == this.RangeStart)
		{
			return;
		}

		int cosX = si.X - this.center.X;
		int cosY = si.Y - this.center.Y;
		// Atan2 gives the pointer's direction from -π to π in the same screen orientation as the
		// ticks; the negation below matches OnLayout.
		double rad = Math.Atan2(cosY , cosX);
		if (reverse) rad = -rad;
		int angle = (int)(rad * 180.0 / Math.PI);
		int start = RangeStart % aAngle360;
		int end = RangeEnd % aAngle360;
		// If the end's remainder is not above the start's, the arc crosses 0 degrees and end moves
		// one turn on; the default 0 to 360 gives start 0, end 0, so end becomes 360.
		if (start >= end && RangeStart != RangeEnd)
		{
			end += aAngle360;//反対まわりのとき
		}
		// Shifts the angle one turn into the window. With 0 to 360, a point straight above the
		// center gives -90, becoming 270 and three quarters of the range; straight left gives 180,
		// half the range.
		if (angle < start)
		{
			angle +=aAngle360; 
		}
		else if (angle > end)
		{
			angle -=aAngle360;
		}
		// Inside the window the value is the angle's fraction of the arc times the range plus
		// Minimum, truncated; an angle still below start sets Maximum, one still above end sets
		// Minimum.
		if (angle >= start && angle <= end)
			Value = (int)(((double)(angle - start) / (double)(end - start)) * (Maximum - Minimum)) + Minimum;
		else if (angle < start)
			Value = Maximum;
		else if (angle > end)
			Value = Minimum;
	}
	#endregion

	#region Classes
	/// <summary>
	/// 以下の処理を含む: 
	/// ・各目盛りの、指定された文字列の表示座標を変更します。
	/// </summary>
	protected class TickMark
	{
		/// <summary>
		/// Pixel position on the circle from the last layout, and the value the tick stands for.
		/// </summary>
		public Point Position;
		public int Value;
		public TickMark(Point p, int i)
		{
			Position = p; Value = i;
		}
	}
	#endregion
	
	#region 列挙宣言
	/// <summary>
	/// 角度の範囲を指します。
	/// </summary>
	protected enum AngleSector : int 
	{
		/// <summary>
		/// Even members are the exact axis angles 0, 90, 180 and 270; odd members are the open
		/// ranges between them.
		/// </summary>
		Zero = 0, // 右
		FirstQuadrant2, // 右から上横にきた場合
		QuarterTurn, // 上
		SecondQuadrant, // 上から左に横にきた場合
		HalfTurn, // 左
		ThirdQuadrant, // 左から下に動いた場合
		ThreeQuarterTurn, // 下
		FourthQuadrant // 下から右にきた場合
	}

	/// <summary>
	/// 角度が属する範囲を取得します。
	/// </summary>
	/// <param name="Angle">	int	針の角度</param>
	///	<returns>enum AngleSector	角度が属する範囲です。</returns>
	protected static DialControl.AngleSector GetAngleSector(int Angle)
	{
		// Negative angles are brought into 0 to 360: -90 becomes 270 and -360 becomes 360.
		if (Angle < 0)
		{
			Angle = aAngle360 + Angle % aAngle360;
		}
		// Only angles above 360 are reduced, so 360 stays 360 and falls in FourthQuadrant, not
		// Zero; 450 becomes 90, QuarterTurn.
		if (Angle > aAngle360)
		{
			Angle = Angle % aAngle360;
		}

		if (Angle == aAngle0)
			return AngleSector.Zero;
		else if (Angle < aAngle90)
			return AngleSector.FirstQuadrant2;
		else if (Angle == aAngle90)
			return AngleSector.QuarterTurn;
		else if (Angle < aAngle180)
			return AngleSector.SecondQuadrant;
		else if (Angle == aAngle180)
			return AngleSector.HalfTurn;
		else if (Angle < aAngle180 + aAngle90)
			return AngleSector.ThirdQuadrant;
		else if (Angle == aAngle180 + aAngle90)
			return AngleSector.ThreeQuarterTurn;
		else
			return AngleSector.FourthQuadrant;
	}
	#endregion
	#endregion
}
