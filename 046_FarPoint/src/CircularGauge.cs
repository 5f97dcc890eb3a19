/*
 * Draws a dial-style control whose ticks and pointer lie on a circular arc between StartAngle and
 * EndAngle, mapping Value within Minimum..Maximum linearly onto that arc, and lets the left mouse
 * button set Value by clicking or dragging. OnLayout picks where the arc's center sits in the
 * client area and how large its radius is, then caches the center, the radius and one Tick per
 * step value. OnPaint, DrawTicks, DrawPointer and SetValueFromPoint all read that cached state, so
 * setters that change the range, angles or direction call PerformLayout before Refresh. Angles are
 * in degrees with y growing downward, so positive angles turn clockwise on screen unless Reversed
 * negates them.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
internal class CircularGauge : Control
{
	/// <summary>
	/// One laid-out tick: its pixel position in client coordinates, set by OnLayout, and the gauge
	/// value it stands for.
	/// </summary>
	protected class Tick
	{
		public Point Position;
		public int Value;
		public Tick(Point point, int value)
		{
			Position = point;
			Value = value;
		}
	}
	/// <summary>
	/// Classifies a normalized angle: the exact multiples of 90 (0, 90, 180, 270) get their own
	/// members and the open intervals between them get the others.
	/// </summary>
	protected enum AngleZone : int
	{
		Zero,
		UpperRight,
		Right,
		LowerRight,
		Bottom,
		LowerLeft,
		Left,
		UpperLeft
	}
	private const int m_nLeftMargin = 7;
	private const int m_nPolygonWidth = 2;
	private const int m_nMinorStep = 45;
	private const int m_nMajorStep = 15;
	private const int m_nMargin = 9;
	private const int m_nQuadrant0 = 0;
	private const int m_nQuadrant1 = 90;
	private const int m_nQuadrant2 = 180;
	private const int m_nQuadrant3 = 360;
	private int m_nMinimum;
	private int m_nMaximum = 360;
	private int m_nValue;
	private bool m_blnShowSense = true;
	private System.EventHandler EventHandler;
	private bool m_blnIsClockWise;
	private Color m_clrTicksColor = SystemColors.WindowText;
	private Color m_clrValueColor = Color.Red;
	private int m_nAngleMinimum;
	private int m_nAngleMaximum = 360;
	private ArrayList m_arrTicks = new ArrayList();
	private Point m_pntCenter = Point.Empty;
	private int m_nRadius;
	/// <summary>
	/// ResizeRedraw makes a resize repaint the whole control, which matters because layout
	/// recomputes center and radius from the client size.
	/// </summary>
	public CircularGauge()
	{
		SetStyle(ControlStyles.ResizeRedraw, true);
		SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
		this.BackColor = SystemColors.Window;
		m_blnShowSense = true;
	}
	/// <summary>
	/// Rejects a minimum above Maximum. Because of that check, when moving the whole range upward,
	/// set Maximum first.
	/// </summary>
	public virtual int Minimum
	{
		set
		{
			if (m_nMinimum != value)
			{
				if (value > m_nMaximum)
					throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("RalraNo.MinimumValueExceedMaximumValue"));
				m_nMinimum = value;
				PerformLayout();
				this.Refresh();
			}
		}
		get
		{
			return m_nMinimum;
		}
	}
	/// <summary>
	/// Rejects a maximum below Minimum; a change relays out the ticks, since their values and
	/// positions depend on the range.
	/// </summary>
	public virtual int Maximum
	{
		set
		{
			if (m_nMaximum != value)
			{
				if (value < m_nMinimum)
					throw new System.ArgumentException(SpreadResources.ResourceStrings2.GetString("RalraNo.MaximumValueSmallerThanMinimumValue"));
				m_nMaximum = value;
				PerformLayout();
				this.Refresh();
			}
		}
		get
		{
			return m_nMaximum;
		}
	}
	internal bool ShowPointer
	{
		set
		{
			if (m_blnShowSense != value)
			{
				m_blnShowSense = value;
				Invalidate();
			}
		}
		get
		{
			return m_blnShowSense;
		}
	}
	/// <summary>
	/// Throws for values outside Minimum..Maximum; repaints before raising ValueChanged, and raises
	/// nothing when the value is unchanged.
	/// </summary>
	public virtual int Value
	{
		set
		{
			if (m_nValue != value)
			{
				if (value < m_nMinimum || value > m_nMaximum)
					throw new System.ArgumentException(SpreadResources.ResourceStrings2.GetString("RalraNo.ValueOutOfMaxMinRange"));
				m_nValue = value;
				Refresh();
				OnValueChanged(EventArgs.Empty);
			}
		}
		get
		{
			return m_nValue;
		}
	}
	protected virtual void OnValueChanged(EventArgs e)
	{
		if (EventHandler != null)
		{
			EventHandler(this, e);
		}
	}
	/// <summary>
	/// Adds and removes handlers without a lock: each pass combines with a snapshot of the field
	/// and retries if another thread replaced the field before CompareExchange stored the result.
	/// </summary>
	public event EventHandler ValueChanged
	{
		add
		{
			EventHandler oldHandler;
			EventHandler newHandler;
			do
			{
				oldHandler = EventHandler;
				newHandler = (EventHandler)Delegate.Combine(oldHandler, value);
			}
			while (System.Threading.Interlocked.CompareExchange(ref EventHandler, newHandler, oldHandler) != oldHandler);
		}
		remove
		{
			EventHandler oldHandler;
			EventHandler newHandler;
			do
			{
				oldHandler = EventHandler;
				newHandler = (EventHandler)Delegate.Remove(oldHandler, value);
			}
			while (System.Threading.Interlocked.CompareExchange(ref EventHandler, newHandler, oldHandler) != oldHandler);
		}
	}
	/// <summary>
	/// When true, every angle used for ticks, pointer and hit-testing is negated, flipping the
	/// arc's turning direction on screen.
	/// </summary>
	public bool Reversed
	{
		get
		{
			return m_blnIsClockWise;
		}
		set
		{
			if (m_blnIsClockWise != value)
			{
				m_blnIsClockWise = value;
				PerformLayout();
				this.Refresh();
			}
		}
	}
	public virtual Color TickColor
	{
		get
		{
			return m_clrTicksColor;
		}
		set
		{
			m_clrTicksColor = value;
			this.Refresh();
		}
	}
	public virtual Color CurrentTickColor
	{
		get
		{
			return m_clrValueColor;
		}
		set
		{
			m_clrValueColor = value;
			this.Refresh();
		}
	}
	public override string Text
	{
		get
		{
			return base.Text;
		}
		set
		{
			base.Text = value;
			this.Refresh();
		}
	}
	/// <summary>
	/// Start of the arc in degrees; it may not exceed EndAngle, so to shift 0..90 to 200..300, set
	/// EndAngle before StartAngle.
	/// </summary>
	public int StartAngle
	{
		get
		{
			return m_nAngleMinimum;
		}
		set
		{
			if (value > m_nAngleMaximum)
				throw new System.ArgumentException();
			if (m_nAngleMinimum != value)
			{
				m_nAngleMinimum = value;
				PerformLayout();
				this.Refresh();
			}
		}
	}
	public int EndAngle
	{
		get
		{
			return m_nAngleMaximum;
		}
		set
		{
			if (value < m_nAngleMinimum)
				throw new System.ArgumentException();
			if (m_nAngleMaximum != value)
			{
				m_nAngleMaximum = value;
				PerformLayout();
				this.Refresh();
			}
		}
	}
	/// <summary>
	/// Folds negative and over-360 angles into 0..360 before classifying, e.g. -90 gives 270 (Left)
	/// and 450 gives 90 (Right); exactly 360 stays 360 and so lands in UpperLeft.
	/// </summary>
	protected static AngleZone GetZone(int nAngle)
	{
		if (nAngle < 0)
			nAngle = m_nQuadrant3 + nAngle % m_nQuadrant3;
		if (nAngle > m_nQuadrant3)
			nAngle %= m_nQuadrant3;
		if (nAngle == m_nQuadrant0)
			return AngleZone.Zero;
		if (nAngle < m_nQuadrant1)
			return AngleZone.UpperRight;
		if (nAngle == m_nQuadrant1)
			return AngleZone.Right;
		if (nAngle < m_nQuadrant2)
			return AngleZone.LowerRight;
		if (nAngle == m_nQuadrant2)
			return AngleZone.Bottom;
		if (nAngle < 270)
			return AngleZone.LowerLeft;
		if (nAngle == 270)
			return AngleZone.Left;
		return AngleZone.UpperLeft;
	}
	/// <summary>
	/// Decides which point of the layout rectangle becomes the arc's center, by the zones of the
	/// start angle, end angle and their difference, so a partial arc can use the space. Example:
	/// StartAngle 0, EndAngle 90, not reversed gives Zero and Right, hence TopLeft, and the arc
	/// sweeps right and down from that corner; Reversed negates the angles so the arc rises and
	/// BottomLeft is chosen. The default 0..360 gives Zero and UpperLeft, hence MiddleCenter.
	/// </summary>
	private ContentAlignment GetContentAlignment()
	{
		int nDiffAngle = EndAngle - StartAngle;
		ContentAlignment eContenAlignment = ContentAlignment.MiddleCenter;
		AngleZone eMinQuadrant = GetZone(StartAngle);
		switch (eMinQuadrant)
		{
			case AngleZone.Zero:
			case AngleZone.UpperRight:
				AngleZone eMaxQuadrant = GetZone(EndAngle);
				switch (eMaxQuadrant)
				{
					case AngleZone.Zero:
					case AngleZone.UpperRight:
						// When both ends share a zone group, the span decides: under 90 degrees
						// the arc fits a corner or edge, otherwise it may wrap and needs the
						// centered layout.
						if (GetZone(nDiffAngle) == AngleZone.Zero || GetZone(nDiffAngle) == AngleZone.UpperRight)
						{
							eContenAlignment = (m_blnIsClockWise == true) ? ContentAlignment.BottomLeft : ContentAlignment.TopLeft;
						}
						else
							eContenAlignment = ContentAlignment.MiddleCenter;
						break;
					case AngleZone.Right:
						eContenAlignment = (m_blnIsClockWise == true) ? ContentAlignment.BottomLeft : ContentAlignment.TopLeft;
						break;
					case AngleZone.LowerRight:
					case AngleZone.Bottom:
						eContenAlignment = (m_blnIsClockWise == true) ? ContentAlignment.BottomCenter : ContentAlignment.TopCenter;
						break;
					case AngleZone.LowerLeft:
					case AngleZone.Left:
					case AngleZone.UpperLeft:
						eContenAlignment = ContentAlignment.MiddleCenter;
						break;
				}
				break;
			case AngleZone.Right:
			case AngleZone.LowerRight:
				AngleZone eNewMaxQuadrant = GetZone(EndAngle);
				switch (eNewMaxQuadrant)
				{
					case AngleZone.Zero:
					case AngleZone.UpperRight:
						eContenAlignment = ContentAlignment.MiddleCenter;
						break;
					case AngleZone.Right:
					case AngleZone.LowerRight:
						if (GetZone(nDiffAngle) == AngleZone.Zero || GetZone(nDiffAngle) == AngleZone.UpperRight)
						{
							eContenAlignment = (m_blnIsClockWise == true) ? ContentAlignment.BottomRight : ContentAlignment.TopRight;
						}
						else
							eContenAlignment = ContentAlignment.MiddleCenter;
						break;
					case AngleZone.Bottom:
						eContenAlignment = (m_blnIsClockWise == true) ? ContentAlignment.BottomRight : ContentAlignment.TopRight;
						break;
					case AngleZone.LowerLeft:
					case AngleZone.Left:
						eContenAlignment = ContentAlignment.MiddleRight;
						break;
					case AngleZone.UpperLeft:
						eContenAlignment = ContentAlignment.MiddleCenter;
						break;
				}
				break;
			case AngleZone.Bottom:
			case AngleZone.LowerLeft:
				AngleZone eTempMaxQuadrant = GetZone(EndAngle);
				switch (eTempMaxQuadrant)
				{
					case AngleZone.Zero:
						eContenAlignment = (m_blnIsClockWise == true) ? ContentAlignment.TopCenter : ContentAlignment.BottomCenter;
						break;
					case AngleZone.UpperRight:
					case AngleZone.Right:
					case AngleZone.LowerRight:
						eContenAlignment = ContentAlignment.MiddleCenter;
						break;
					case AngleZone.Bottom:
					case AngleZone.LowerLeft:
						if (GetZone(nDiffAngle) == AngleZone.Zero || GetZone(nDiffAngle) == AngleZone.UpperRight)
						{
							eContenAlignment = (m_blnIsClockWise == true) ? ContentAlignment.TopRight : ContentAlignment.BottomRight;
						}
						else
							eContenAlignment = ContentAlignment.MiddleCenter;
						break;
					case AngleZone.Left:
						eContenAlignment = (m_blnIsClockWise == true) ? ContentAlignment.TopRight : ContentAlignment.BottomRight;
						break;
					case AngleZone.UpperLeft:
						eContenAlignment = (m_blnIsClockWise == true) ? ContentAlignment.TopCenter : ContentAlignment.BottomCenter;
						break;
				}
				break;
			case AngleZone.Left:
			case AngleZone.UpperLeft:
				AngleZone eNextMaxQuadrant = GetZone(EndAngle);
				switch (eNextMaxQuadrant)
				{
					case AngleZone.Zero:
						eContenAlignment = (m_blnIsClockWise == true) ? ContentAlignment.TopLeft : ContentAlignment.BottomLeft;
						break;
					case AngleZone.UpperRight:
					case AngleZone.Right:
						eContenAlignment = ContentAlignment.MiddleLeft;
						break;
					case AngleZone.LowerRight:
					case AngleZone.Bottom:
					case AngleZone.LowerLeft:
						eContenAlignment = ContentAlignment.MiddleCenter;
						break;
					case AngleZone.Left:
					case AngleZone.UpperLeft:
						if (GetZone(nDiffAngle) == AngleZone.Zero || GetZone(nDiffAngle) == AngleZone.UpperRight)
						{
							eContenAlignment = (m_blnIsClockWise == true) ? ContentAlignment.TopLeft : ContentAlignment.BottomLeft;
						}
						else
							eContenAlignment = ContentAlignment.MiddleCenter;
						break;
				}
				break;
		}
		return eContenAlignment;
	}
	/// <summary>
	/// Turns the chosen alignment into a center point and radius: corner centers take the shorter
	/// side as radius, edge centers halve the side they sit on, and the middle halves the shorter
	/// side. Example: a 100x60 rectangle gives radius 60 at TopLeft, min(50, 60) = 50 at TopCenter
	/// and 30 at MiddleCenter.
	/// </summary>
	private void GetCenterPoints(Rectangle rect, out Point pntCenter, out int nRadius)
	{
		ContentAlignment eContenAlignment = GetContentAlignment();
		pntCenter = rect.Location;
		nRadius = 0;
		switch (eContenAlignment)
		{
			case ContentAlignment.TopLeft:
				pntCenter.X = rect.Left;
				pntCenter.Y = rect.Top;
				nRadius = (rect.Width < rect.Height) ? rect.Width : rect.Height;
				break;
			case ContentAlignment.TopRight:
				pntCenter.X = rect.Right;
				pntCenter.Y = rect.Top;
				nRadius = (rect.Width < rect.Height) ? rect.Width : rect.Height;
				break;
			case ContentAlignment.BottomLeft:
				pntCenter.X = rect.Left;
				pntCenter.Y = rect.Bottom;
				nRadius = (rect.Width < rect.Height) ? rect.Width : rect.Height;
				break;
			case ContentAlignment.BottomRight:
				pntCenter.X = rect.Right;
				pntCenter.Y = rect.Bottom;
				nRadius = (rect.Width < rect.Height) ? rect.Width : rect.Height;
				break;
			case ContentAlignment.TopCenter:
				pntCenter.X = rect.Left + rect.Width / 2;
				pntCenter.Y = rect.Top;
				nRadius = ((rect.Width / 2 < rect.Height) ? rect.Width / 2 : rect.Height);
				break;
			case ContentAlignment.MiddleLeft:
				pntCenter.X = rect.Left;
				pntCenter.Y = rect.Top + rect.Height / 2;
				nRadius = ((rect.Width < rect.Height / 2) ? rect.Width : rect.Height / 2);
				break;
			case ContentAlignment.MiddleRight:
				pntCenter.X = rect.Right;
				pntCenter.Y = rect.Top + rect.Height / 2;
				nRadius = ((rect.Width < rect.Height / 2) ? rect.Width : rect.Height / 2);
				break;
			case ContentAlignment.BottomCenter:
				pntCenter.X = rect.Left + rect.Width / 2;
				pntCenter.Y = rect.Bottom;
				nRadius = ((rect.Width / 2 < rect.Height) ? rect.Width / 2 : rect.Height);
				break;
			case ContentAlignment.MiddleCenter:
				pntCenter.X = rect.Left + rect.Width / 2;
				pntCenter.Y = rect.Top + rect.Height / 2;
				nRadius = ((rect.Width < rect.Height ? rect.Width : rect.Height) / 2);
				break;
		}
	}
	/// <summary>
	/// Shrinks the client area by 9 pixels on each side so ticks drawn at the radius stay inside
	/// the frame.
	/// </summary>
	protected override void OnLayout(LayoutEventArgs levent)
	{
		Rectangle rectGauge = ClientRectangle;
		rectGauge.Inflate(-9, -9);
		Point pntCenter;
		int nRadius;
		GetCenterPoints(rectGauge, out pntCenter, out nRadius);
		int nCircleLength = (int)(2.0 * Math.PI * nRadius);
		int nValueRange = Maximum - Minimum;
		// Chooses the tick step: 1 when the value range is under about a twentieth of the
		// circumference, otherwise 15. Example: range 360 and radius 100 give circumference 628
		// and 360 / 628 * 20 = 11.46, truncated to 11, so the step is 15; range 30 gives 0.95,
		// truncated to 0, so the step is 1.
		int nCircleLengthPerValue = (int)((double)nValueRange / nCircleLength * 20.0);
		if (nCircleLengthPerValue == 0)
		{
			nCircleLengthPerValue = 1;
		}
		else
		{
			nCircleLengthPerValue = m_nMajorStep;
		}
		// Rounds Minimum up to a multiple of the step so ticks fall on round values; e.g. Minimum
		// 7 with step 15 starts the ticks at 15.
		int nMinimum = (Minimum / nCircleLengthPerValue + ((Minimum % nCircleLengthPerValue != 0) ? 1 : 0)) * nCircleLengthPerValue;
		m_arrTicks.Clear();
		for (int i = nMinimum; i <= Maximum; i += nCircleLengthPerValue)
		{
			// Places value i at the same fraction of the angle span as of the value range.
			// Example: range 0..360 over angles 0..360 puts i = 90 at 90 degrees, where cos is 0
			// and sin is 1, directly below the center.
			double dl = (double)(i - Minimum) / (double)nValueRange * (m_nAngleMaximum - m_nAngleMinimum) + m_nAngleMinimum;
			dl = dl * Math.PI / 180;
			if (m_blnIsClockWise)
				dl = -dl;
			m_arrTicks.Add(new Tick(new Point(pntCenter.X + (int)(nRadius * Math.Cos(dl)), pntCenter.Y + (int)(nRadius * Math.Sin(dl))), i));
		}
		// Cached for DrawPointer and SetValueFromPoint, which use this center and radius without
		// redoing layout.
		m_pntCenter = pntCenter;
		m_nRadius = nRadius;
		base.OnLayout(levent);
	}
	/// <summary>
	/// Ticks are drawn before the pointer so the pointer line lies on top; the frame is drawn last,
	/// inset by one pixel.
	/// </summary>
	protected override void OnPaint(PaintEventArgs e)
	{
		DrawTicks(e.Graphics);
		if (ShowPointer)
			DrawPointer(e.Graphics);
		base.OnPaint(e);
		Rectangle rect = this.ClientRectangle;
		rect.Inflate(-1, -1);
		e.Graphics.DrawRectangle(System.Drawing.SystemPens.WindowFrame, rect);
	}
	/// <summary>
	/// Resets the colors from the system palette on every change, so a custom TickColor is replaced
	/// by WindowText or GrayText.
	/// </summary>
	protected override void OnParentEnabledChanged(EventArgs e)
	{
		if (this.Enabled == true)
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
	/// Tick sizes are scaled by the DPI factor: values divisible by 45 get a diamond 7 units
	/// across, the rest a square 2 units wide. The tick matching Value is filled with
	/// CurrentTickColor and diamonds also get an outline in TickColor.
	/// </summary>
	protected virtual void DrawTicks(Graphics g)
	{
		int nPolygonMajorWidth = (int)(m_nLeftMargin * FarPoint.Win.DPISupporting.DPIUtils.ScaleFactor);
		int nPolygonMinorWidth = (int)(m_nPolygonWidth * FarPoint.Win.DPISupporting.DPIUtils.ScaleFactor);
		for (int i = m_arrTicks.Count - 1; i >= 0; --i)
		{
			Tick aTick = m_arrTicks[i] as Tick;
			System.Drawing.Point[] arrPolygon = new System.Drawing.Point[4];
			bool blnIsMinor = false;
			if ((aTick.Value % m_nMinorStep) == 0)
			{
				arrPolygon[0] = new Point(aTick.Position.X, aTick.Position.Y - nPolygonMajorWidth / 2);
				arrPolygon[1] = new Point(aTick.Position.X + nPolygonMajorWidth / 2, aTick.Position.Y);
				arrPolygon[2] = new Point(aTick.Position.X, aTick.Position.Y + nPolygonMajorWidth / 2);
				arrPolygon[3] = new Point(aTick.Position.X - nPolygonMajorWidth / 2, aTick.Position.Y);
			}
			else
			{
				blnIsMinor = true;
				arrPolygon[0] = new Point(aTick.Position.X - nPolygonMinorWidth / 2, aTick.Position.Y - nPolygonMinorWidth / 2);
				// Using width minus width/2 on the far side keeps odd widths whole: a width of 3
				// spans from -1 to +2 around the tick position.
				arrPolygon[1] = new Point(aTick.Position.X + nPolygonMinorWidth - nPolygonMinorWidth / 2, aTick.Position.Y - nPolygonMinorWidth / 2);
				arrPolygon[2] = new Point(aTick.Position.X + nPolygonMinorWidth - nPolygonMinorWidth / 2, aTick.Position.Y + nPolygonMinorWidth - nPolygonMinorWidth / 2);
				arrPolygon[3] = new Point(aTick.Position.X - nPolygonMinorWidth / 2, aTick.Position.Y + nPolygonMinorWidth - nPolygonMinorWidth / 2);
			}
			if (aTick.Value == this.Value)
			{
				using (Brush aBrush = new SolidBrush(this.CurrentTickColor))
				{
					g.FillPolygon(aBrush, arrPolygon);
				}
			}
			else
			{
				using (Brush aBrush = new SolidBrush(this.TickColor))
				{
					g.FillPolygon(aBrush, arrPolygon);
				}
			}
			if (!blnIsMinor)
			{
				using (Pen aPen = new Pen(this.TickColor))
				{
					g.DrawPolygon(aPen, arrPolygon);
				}
			}
		}
	}
	/// <summary>
	/// Computes the value's angle in degrees the same way OnLayout does for ticks, including the
	/// sign flip when Reversed.
	/// </summary>
	protected virtual void DrawPointer(Graphics g)
	{
		double dl = (double)(Value - Minimum) / (double)(Maximum - Minimum) * (m_nAngleMaximum - m_nAngleMinimum) + m_nAngleMinimum;
		if (m_blnIsClockWise)
			dl = -dl;
		double angle = dl * Math.PI / 180;
		// The line starts at a distance equal to the text's measured width and ends 9 pixels
		// inside the tick radius, so it continues past the label without covering it.
		int size = (int)g.MeasureString(Text, Font).Width;
		int nLength = m_nRadius - 9;
		using (Pen aPen = new Pen(this.ForeColor))
		{
			g.DrawLine(aPen, new Point(m_pntCenter.X + (int)(size * Math.Cos(angle)), m_pntCenter.Y + (int)(size * Math.Sin(angle))), new Point(m_pntCenter.X + (int)(nLength * Math.Cos(angle)), m_pntCenter.Y + (int)(nLength * Math.Sin(angle))));
		}
		Matrix orgMatrix = g.Transform;
		Matrix newMatrix = orgMatrix.Clone();
		// RotateAt takes degrees, so the unconverted angle is used; the label is drawn from the
		// center, vertically centered, and so lies along the pointer direction.
		newMatrix.RotateAt((float)(dl), new PointF(m_pntCenter.X, m_pntCenter.Y));
		g.Transform = newMatrix;
		StringFormat aStringFormat = new StringFormat {LineAlignment = StringAlignment.Center};
		using (Brush aBrush = new SolidBrush(this.ForeColor))
		{
			g.DrawString(Text, Font, aBrush, m_pntCenter, aStringFormat);
		}
		// Restoring the saved transform keeps the rotation from affecting anything painted after
		// the pointer.
		g.Transform = orgMatrix;
	}
	protected override void OnMouseDown(MouseEventArgs mevent)
	{
		if (mevent.Button == MouseButtons.Left)
		{
			SetValueFromPoint(new System.Drawing.Point(mevent.X, mevent.Y));
			if (!Focused)
				Focus();
		}
		base.OnMouseDown(mevent);
	}
	/// <summary>
	/// Only drags with the left button held move the value, so moving the mouse without a button
	/// does nothing.
	/// </summary>
	protected override void OnMouseMove(MouseEventArgs mevent)
	{
		if (mevent.Button == MouseButtons.Left)
		{
			SetValueFromPoint(new System.Drawing.Point(mevent.X, mevent.Y));
		}
		base.OnMouseMove(mevent);
	}
	/// <summary>
	/// Resolves a click first by hit-testing a 9x9 box centered on each tick, taking the first
	/// match in list order, and only then from the click's angle around the cached center.
	/// </summary>
	protected virtual void SetValueFromPoint(System.Drawing.Point pntClick)
	{
		foreach (Tick aTick in m_arrTicks)
		{
			Rectangle aRect = new Rectangle(aTick.Position.X - 4, aTick.Position.Y - 4, 9, 9);
			if (aRect.Contains(pntClick))
			{
				Value = aTick.Value;
				return;
			}
		}
		if (m_nAngleMaximum == m_nAngleMinimum)
			return;
		int nXValue = pntClick.X - m_pntCenter.X;
		int nYValue = pntClick.Y - m_pntCenter.Y;
		// Atan2 yields -180..180 degrees; negating it when Reversed matches the negation used to
		// place the ticks.
		double dlAngle = System.Math.Atan2(nYValue, nXValue);
		if (m_blnIsClockWise)
			dlAngle = -dlAngle;
		int nClickAngle = (int)(dlAngle * 180 / System.Math.PI);
		// Brings both ends into one increasing window: 0..360 gives 0 and 0, so the high end
		// becomes 360; the click angle is then shifted by one turn toward that window.
		int nLowRangeAngle = m_nAngleMinimum % m_nQuadrant3;
		int nHighRangeAngle = m_nAngleMaximum % m_nQuadrant3;
		if ((nLowRangeAngle >= nHighRangeAngle) && (m_nAngleMinimum != m_nAngleMaximum))
			nHighRangeAngle += m_nQuadrant3;
		if (nClickAngle < nLowRangeAngle)
			nClickAngle += m_nQuadrant3;
		else if (nClickAngle > nHighRangeAngle)
			nClickAngle -= m_nQuadrant3;
		// Example: range 0..360 over angles 0..360, a click straight above the center gives -90,
		// shifted to 270, so Value becomes 270.
		if (nClickAngle >= nLowRangeAngle && nClickAngle <= nHighRangeAngle)
			Value = (int)((nClickAngle - nLowRangeAngle) / (double)(nHighRangeAngle - nLowRangeAngle) * (Maximum - Minimum)) + Minimum;
		// Clicks still outside the window snap to an end: with angles 0..180, a click straight
		// above the center gives -90, shifted to 270, which is above 180, so Value becomes
		// Minimum.
		if (nClickAngle < nLowRangeAngle)
		{
			Value = Maximum;
		}
		else if (nClickAngle > nHighRangeAngle)
		{
			Value = Minimum;
		}
	}
}
