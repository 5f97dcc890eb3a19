/*
 * A year field with spin buttons and a drop-down grid of years, which tells registered listeners
 * when the year changes and lets them veto the change. The Year setter, the spin buttons and a
 * pick in the popup all store a new `_year`, refresh the text unless custom text was set, then
 * call FireYearChangingNotify. That method asks each changing listener in turn; a nonzero answer
 * restores `m_iPrevYear`, and otherwise the changed listeners are told. Spinning with the mouse
 * held runs on a worker thread, so listener calls are marshalled through ISynchronizeInvoke when
 * the listener is bound to another thread.
 */
using FarPoint.Win;
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace FarPoint.PluginCalendar.WinForms
{
  [ToolboxItem(false)]
  public class YearElement : ElementWithButtons
  {
    /// <summary>
    /// Current year; the displayed text follows it only while `_bSetText` is false.
    /// </summary>
    private int _year;
    /// <summary>
    /// Year before the change now being reported. Listeners receive it, and a veto restores it.
    /// </summary>
    private int m_iPrevYear;
    /// <summary>
    /// True when the text was set explicitly, so year changes leave the text alone.
    /// </summary>
    private bool _bSetText;
    private ArrayList m_alYearChangingNotifyList;
    private ArrayList m_alYearChangedNotifyList;
    /// <summary>
    /// Borderless popup that holds the year grid, or null before the first drop-down.
    /// </summary>
    private Form m_Form;
    /// <summary>
    /// Whether the popup counts as open. OnDropMouseDown uses it to decide between opening and
    /// closing.
    /// </summary>
    internal bool listShown;
    /// <summary>
    /// Button last pressed through a scroll or drop event; OnDropClick toggles it and then clears
    /// it.
    /// </summary>
    private ButtonElement buttonElement;
    /// <summary>
    /// Set when BackColor is assigned explicitly, which stops the parent's default back colour from
    /// replacing it while painting.
    /// </summary>
    private bool m_bBackColorSet;
    private bool m_bForeColorSet;
    /// <summary>
    /// Style applied to every year cell in the popup; if it has a font, that font also sizes the
    /// cells.
    /// </summary>
    private ElementStyle elementStyle;

    public YearElement()
    {
    }

    internal YearElement(string year)
      : this()
    {
      this.Text = year;
    }

    internal YearElement(object obj)
      : base(obj)
    {
      // Only another YearElement supplies year, colour flags and listeners; for any other object
      // only the base copy applies.
      if (!(obj is YearElement))
        return;
      this._year = ((YearElement) obj).Year;
      // If the copied text is just the year's digits it counts as derived, so later year changes
      // keep rewriting it.
      if (this._year.ToString().Equals(this.Text))
        this._bSetText = false;
      else
        this._bSetText = true;
      this.m_bBackColorSet = ((YearElement) obj).m_bBackColorSet;
      this.m_bForeColorSet = ((YearElement) obj).m_bForeColorSet;
      // The list is created if needed, and each copied listener is added only if it is not already
      // present, so listeners are shared with the source rather than duplicated.
      if (this.m_alYearChangingNotifyList == null)
        this.m_alYearChangingNotifyList = new ArrayList();
      foreach (IYearChangingNotify yearChangingNotify in ((YearElement) obj).YearChangingNotifyList)
      {
        // A listener already in the list is not added a second time.
        if (!this.m_alYearChangingNotifyList.Contains(yearChangingNotify))
          this.m_alYearChangingNotifyList.Add(yearChangingNotify);
      }
      if (this.m_alYearChangedNotifyList == null)
        this.m_alYearChangedNotifyList = new ArrayList();
      foreach (IYearChangedNotify yearChangedNotify in ((YearElement) obj).YearChangedNotifyList)
      {
        if (!this.m_alYearChangedNotifyList.Contains(yearChangedNotify))
          this.m_alYearChangedNotifyList.Add(yearChangedNotify);
      }
    }

    public override void Reset()
    {
      base.Reset();
      this._bSetText = false;
      // The year is assigned before the listener lists are replaced, so listeners registered
      // before the reset are still notified of this change.
      this.Year = DateTime.Today.Year;
      this.elementStyle = new ElementStyle();
      this.m_Form = null;
      this.listShown = false;
      this.m_iPrevYear = this._year;
      this.buttonElement = null;
      this.m_bBackColorSet = false;
      this.m_bForeColorSet = false;
      this.m_alYearChangingNotifyList = new ArrayList();
      this.m_alYearChangedNotifyList = new ArrayList();
    }

    public string Text
    {
      get
      {
        return base.Text;
      }
      set
      {
        // A null value does not clear the text: it restores the year's digits and switches back to
        // derived text.
        if (value != null)
        {
          base.Text = value;
          this._bSetText = true;
        }
        else
        {
          base.Text = this._year.ToString();
          this._bSetText = false;
        }
        this.Update();
      }
    }

    public virtual int Year
    {
      get
      {
        return this._year;
      }
      set
      {
        // Zero, negative or unchanged values are ignored without notifying listeners.
        if (value <= 0 || this._year == value)
          return;
        this._year = value;
        if (!this._bSetText)
        {
          this.TextPriv = this._year.ToString();
          this._bSetText = false;
        }
        this.FireYearChangingNotify();
      }
    }

    /// <summary>
    /// Stores the year without raising notifications and without the unchanged-value check; callers
    /// fire notifications themselves when needed.
    /// </summary>
    protected virtual int YearPriv
    {
      get
      {
        return this._year;
      }
      set
      {
        if (value <= 0)
          return;
        this._year = value;
        if (this._bSetText)
          return;
        this.TextPriv = this._year.ToString();
        this._bSetText = false;
      }
    }

    /// <summary>
    /// Unlike Year, this accepts any value, including zero or negative, and never notifies.
    /// </summary>
    internal void SetYear(int year)
    {
      if (this._year == year)
        return;
      this._year = year;
      if (this._bSetText)
        return;
      this.TextPriv = this._year.ToString();
      this._bSetText = false;
    }

    public virtual ElementStyle GetDropDownItemStyle()
    {
      return this.elementStyle;
    }

    public override ElementWithButtonsStyle ButtonStyle
    {
      get
      {
        return base.ButtonStyle;
      }
      set
      {
        // The TriangleDown style is refused silently and the current style stays.
        if (value == ElementWithButtonsStyle.TriangleDown)
          return;
        base.ButtonStyle = value;
      }
    }

    public override void ResetBackColor()
    {
      base.ResetBackColor();
      this.m_bBackColorSet = false;
    }

    public override Color BackColor
    {
      get
      {
        return base.BackColor;
      }
      set
      {
        base.BackColor = value;
        this.m_bBackColorSet = true;
      }
    }

    public override void ResetForeColor()
    {
      base.ResetForeColor();
      this.m_bForeColorSet = false;
    }

    public override Color ForeColor
    {
      get
      {
        return base.ForeColor;
      }
      set
      {
        base.ForeColor = value;
        this.m_bForeColorSet = true;
      }
    }

    /// <summary>
    /// When the parent supplies a default back colour and none was set on this element, that colour
    /// is swapped in only for this paint call and then reset to the built-in default.
    /// </summary>
    protected override void PaintBackColor(Graphics g, Rectangle r)
    {
      if (this.Parent is VelnoRex)
      {
        bool flag = false;
        if (((VelnoRex) this.Parent).DefaultElementBackColor != Color.Empty && !this.m_bBackColorSet)
        {
          this.BackColorPriv = ((VelnoRex) this.Parent).DefaultElementBackColor;
          flag = true;
        }
        base.PaintBackColor(g, r);
        if (flag)
          this.BackColorPriv = ElementWindowless.BACK_COLOR_DEFAULT;
      }
      else
        base.PaintBackColor(g, r);
    }

    /// <summary>
    /// Same temporary swap as PaintBackColor: the parent's default font is used only when this
    /// element has no font of its own, and the parent's fore colour only when none was set;
    /// afterwards the font goes back to null and the colour to the built-in default.
    /// </summary>
    protected override void PaintTextAndPicture(Graphics g, Rectangle r)
    {
      if (this.Parent is VelnoRex)
      {
        bool flag1 = false;
        bool flag2 = false;
        if (((VelnoRex) this.Parent).DefaultElementFont != null && this.Font == null)
        {
          this.FontPriv = ((VelnoRex) this.Parent).DefaultElementFont;
          flag1 = true;
        }
        if (((VelnoRex) this.Parent).DefaultElementForeColor != Color.Empty && !this.m_bForeColorSet)
        {
          this.ForeColorPriv = ((VelnoRex) this.Parent).DefaultElementForeColor;
          flag2 = true;
        }
        base.PaintTextAndPicture(g, r);
        if (flag2)
          this.ForeColorPriv = ElementWindowless.FORE_COLOR_DEFAULT;
        if (!flag1)
          return;
        this.FontPriv = null;
      }
      else
        base.PaintTextAndPicture(g, r);
    }

    protected void ShowList(bool bShow)
    {
      if (!bShow)
      {
        if (this.m_Form != null)
          this.m_Form.Close();
        this.listShown = false;
      }
      else
      {
        // The popup is limited to a quarter of the screen's working area: half its width and half
        // its height.
        Rectangle workingArea = Screen.GetWorkingArea(this.Parent);
        int num1 = workingArea.Width / 2;
        int num2 = workingArea.Height / 2;
        Graphics graphics = Graphics.FromHwnd(this.Parent.Handle);
        float num3 = 0.0f;
        float emSize = 0.0f;
        Font font;
        if (this.elementStyle.IsFontSet())
          font = this.elementStyle.Font;
        else if (this.Parent != null && this.Parent is VelnoRex)
          font = ((VelnoRex) this.Parent).DefaultElementFont == null ? this.GetFont() : ((VelnoRex) this.Parent).DefaultElementFont;
        else
          font = this.GetFont();
        // Cells are sized to fit a five-digit sample string in the chosen font, scaled up in touch
        // mode.
        SizeF sizeF = graphics.MeasureString("00000", font);
        if (this.IsTouchStatus)
        {
          Font font1 = new Font(font.FontFamily, font.Size * this.TouchDropDownScale, font.Style);
          sizeF = graphics.MeasureString("00000", font1);
          font1.Dispose();
        }
        // An odd whole-number height or width is bumped by one to make it even, then 4 pixels of
        // padding are added. For example, 41x17 becomes 42x18 and then 46x22.
        sizeF.Height = sizeF.Height % 2f != 1f ? sizeF.Height : sizeF.Height + 1f;
        sizeF.Height += 4f;
        sizeF.Width = sizeF.Width % 2f != 1f ? sizeF.Width : sizeF.Width + 1f;
        sizeF.Width += 4f;
        // If a cell would be too big for a 4x3 grid in that quarter of the screen, the popup keeps
        // the quarter-screen size. Font sizes 1, 2, 3 and so on are then tried, and emSize keeps
        // the largest size that still fits. If even size 1 does not fit, num3 stays 0 and the
        // cells keep the original font.
        if ((int) sizeF.Height > num2 / 3 || (int) sizeF.Width > num1 / 4)
        {
          int num4 = 0;
          while (num4 == 0)
          {
            SizeF sizeF1 = graphics.MeasureString("00000", new Font(font.FontFamily, num3 + 1f));
            if ((double) sizeF1.Height > num2 / 3 || (double) sizeF1.Width > num1 / 4)
              num4 = 1;
            else
            {
              emSize = num3;
              ++num3;
            }
          }
        }
        else
        {
          // The popup is exactly four cells wide and three cells tall. With 46x22 cells that gives
          // a 184x66 popup.
          num2 = (int) ((double) sizeF.Height * 3.0);
          num1 = (int) ((double) sizeF.Width * 4.0);
        }
        graphics.Dispose();
        int num5 = num1 / 4;
        int num6 = num2 / 3;
        Rectangle screen = this.Parent.RectangleToScreen(this.Rectangle);
        this.listShown = true;
        this.m_Form = new Form();
        this.m_Form.FormBorderStyle = FormBorderStyle.None;
        this.m_Form.MaximizeBox = false;
        this.m_Form.MinimizeBox = false;
        this.m_Form.ControlBox = false;
        this.m_Form.ShowInTaskbar = false;
        this.m_Form.StartPosition = FormStartPosition.Manual;
        // The popup's right edge lines up with the element's right edge, its top sits just below
        // the element, and its left edge is never placed left of x=0.
        this.m_Form.DesktopLocation = new Point(Math.Max(0, screen.X + screen.Width - num1), screen.Y + screen.Height);
        ElementControl elementControl1 = new ElementControl();
        elementControl1.Name = "ddYearScrollLeft";
        elementControl1.Border = new BevelBorder(BevelBorderType.Raised, SystemColors.ControlLightLight, SystemColors.ControlDark, 1);
        elementControl1.ForegroundImage = new Picture(this.scrollDown.ForegroundImage);
        elementControl1.CanFocus = false;
        elementControl1.Parent = this.m_Form;
        elementControl1.Visible = true;
        elementControl1.Size = new Size(num5, num6);
        elementControl1.Location = new Point(0, 0);
        elementControl1.MouseUp += new MouseEventHandler(this.OnDDYearApply);
        elementControl1.KeyDown += new KeyEventHandler(this.OnDDYearKeyDown);
        this.m_Form.Controls.Add(elementControl1);
        // The ten year cells fill a 4x3 grid between the two scroll cells. Cell i goes to column
        // i%4 and row i/4, so cell 1 is at (1,0), cell 4 at (0,1) and cell 10 at (2,2); the
        // scroll-left cell is at (0,0) and the scroll-right cell at (3,2). Controls are added in
        // that order, so indexes 1 to 10 are the years, which OnDDYearApply relies on.
        for (int i = 1; i < 11; ++i)
        {
          ElementControl elementControl2 = new ElementControl();
          elementControl2.Name = i.ToString();
          elementControl2.Text = (this.Year + i - 5).ToString();
          if ((double) num3 == 0.0)
            elementControl2.Font = font;
          else
            elementControl2.Font = new Font(font.FontFamily, emSize);
          elementControl2.Border = new BevelBorder(BevelBorderType.Raised, SystemColors.ControlLightLight, SystemColors.ControlDark, 1);
          elementControl2.SetElementStyle(this.elementStyle);
          // Cell 5 shows Year itself (Year + 5 - 5) and is drawn inverted. For Year 2020 the grid
          // runs from 2016 to 2025.
          if (i == 5)
            elementControl2.SetState(ElementState.Inverted);
          elementControl2.Parent = this.m_Form;
          elementControl2.Visible = true;
          elementControl2.Size = new Size(num5, num6);
          elementControl2.Location = new Point(i % 4 * num5, i / 4 * num6);
          elementControl2.MouseUp += new MouseEventHandler(this.OnDDYearApply);
          elementControl2.KeyDown += new KeyEventHandler(this.OnDDYearKeyDown);
          this.m_Form.Controls.Add(elementControl2);
        }
        ElementControl elementControl3 = new ElementControl();
        elementControl3.Name = "ddYearScrollRight";
        elementControl3.Border = new BevelBorder(BevelBorderType.Raised, SystemColors.ControlLightLight, SystemColors.ControlDark, 1);
        elementControl3.ForegroundImage = new Picture(this.scrollUp.ForegroundImage);
        elementControl3.CanFocus = false;
        elementControl3.Parent = this.m_Form;
        elementControl3.Visible = true;
        elementControl3.Size = new Size(num5, num6);
        elementControl3.Location = new Point(3 * num5, 2 * num6);
        elementControl3.MouseUp += new MouseEventHandler(this.OnDDYearApply);
        elementControl3.KeyDown += new KeyEventHandler(this.OnDDYearKeyDown);
        this.m_Form.Controls.Add(elementControl3);
        this.m_Form.KeyDown += new KeyEventHandler(this.OnDDYearKeyDown);
        this.m_Form.Size = new Size(num1, num2);
        this.m_Form.MaximumSize = new Size(num1, num2);
        this.m_Form.MinimumSize = new Size(num1, num2);
        this.m_Form.LostFocus += new EventHandler(this.FarPoint_Win_YearElement_LostFocus);
        this.m_Form.Show(this.Parent);
      }
    }

    /// <summary>
    /// The popup closes when it loses focus. listShown stays true if the mouse is over the drop
    /// button, so the mouse-down that caused the focus loss then calls ShowList(false) instead of
    /// reopening the popup.
    /// </summary>
    private void FarPoint_Win_YearElement_LostFocus(object sender, EventArgs e)
    {
      if (this.m_Form != null)
      {
        this.m_Form.Close();
        this.m_Form.Dispose();
        if (this.dropDown != null && !this.dropDown.Rectangle.Contains(this.Parent.PointToClient(Control.MousePosition)))
          this.listShown = false;
        if (this.Parent != null && this.Parent is VelnoRex)
          ((VelnoRex) this.Parent).RaiseElementDropListClosed();
      }
    }

    protected virtual void OnDDYearKeyDown(object sender, KeyEventArgs e)
    {
      if (e.KeyCode != Keys.Escape)
        return;
      this.ShowList(false);
    }

    /// <summary>
    /// The scroll cells shift all ten year labels by ten without closing the popup. Any other
    /// cell's text is parsed as the chosen year, the popup closes, and the year is stored and
    /// announced.
    /// </summary>
    protected virtual void OnDDYearApply(object sender, MouseEventArgs e)
    {
      if (sender == null || !(sender is IElement))
        return;
      if (((IElement) sender).Name == "ddYearScrollRight")
      {
        for (int index = 1; index < 11; ++index)
        {
          int num = Convert.ToInt32(this.m_Form.Controls[index].Text) + 10;
          ((ElementControl) this.m_Form.Controls[index]).Text = num.ToString();
          this.m_Form.Controls[index].Invalidate();
        }
      }
      else if (((IElement) sender).Name == "ddYearScrollLeft")
      {
        for (int index = 1; index < 11; ++index)
        {
          int num = Convert.ToInt32(this.m_Form.Controls[index].Text) - 10;
          ((ElementControl) this.m_Form.Controls[index]).Text = num.ToString();
          this.m_Form.Controls[index].Invalidate();
        }
      }
      else
      {
        int result = Convert.ToInt32(((IElement) sender).Text);
        this.ShowList(false);
        // YearPriv accepts the same year again, so picking the current year still fires the
        // notification.
        this.YearPriv = result;
        this.FireYearChangingNotify();
      }
    }

    /// <summary>
    /// A double click is handled as a single click, so it toggles the button state only once.
    /// </summary>
    protected override void OnDropDoubleClick(object sender, EventArgs e)
    {
      this.OnDropClick(sender, e);
    }

    protected override void OnDropMouseDown(object sender, MouseEventArgs e)
    {
      // Only the visible, enabled drop button toggles the popup.
      if (this.dropDown.Equals(sender) && this.dropDown.Visible && this.dropDown.Enabled)
        this.ShowList(!this.listShown);
      base.OnDropMouseDown(sender, e);
    }

    protected override void OnDropClick(object sender, EventArgs e)
    {
      base.OnDropClick(sender, e);
      if (sender is ButtonElement)
        this.buttonElement = (ButtonElement) sender;
      if (this.buttonElement == null)
        return;
      // The button's pressed look is toggled and redrawn here, because this element's own
      // ToggleState does nothing.
      this.buttonElement.ToggleState();
      this.buttonElement.Update();
      this.buttonElement = null;
    }

    public virtual ArrayList YearChangingNotifyList
    {
      get
      {
        return this.m_alYearChangingNotifyList;
      }
    }

    public virtual ArrayList YearChangedNotifyList
    {
      get
      {
        return this.m_alYearChangedNotifyList;
      }
    }

    protected override void OnScrollDoubleClick(object sender, EventArgs e)
    {
      this.OnScrollClick(sender, e);
    }

    /// <summary>
    /// Steps the year once and notifies, then keeps stepping while the left mouse button stays
    /// down. The first repeat waits up to 4 x 100 ms; after that num1 is 1, so each further step
    /// waits 100 ms. Scrolling down never goes below 1.
    /// </summary>
    private void SpinYear(bool isScrollUp)
    {
      int num1 = 4;
      bool flag = true;
      do
      {
        this.m_iPrevYear = this.Year;
        if (isScrollUp)
          this.YearPriv = this.YearPriv + 1;
        else
          this.YearPriv = this.Year <= 1 ? 1 : this.Year - 1;
        this.FireYearChangingNotify();
        // On the Win32Windows platform, unless the minor version is 90, only one step is taken and
        // the loop does not repeat.
        if (Environment.OSVersion.Platform != PlatformID.Win32Windows || Environment.OSVersion.Version.Minor == 90)
        {
          for (int index = 0; index < num1 && flag; ++index)
          {
            if (Control.MouseButtons != MouseButtons.Left)
              flag = false;
            else
              Thread.Sleep(100);
            if (Control.MouseButtons != MouseButtons.Left)
              flag = false;
          }
        }
        else
          flag = false;
        num1 = 1;
      }
      while (flag);
    }

    protected void ScrollUpProc()
    {
      this.SpinYear(true);
    }

    protected void ScrollDownProc()
    {
      this.SpinYear(false);
    }

    protected override void OnScrollMouseDown(object sender, MouseEventArgs e)
    {
      base.OnScrollMouseDown(sender, e);
      if (sender is ButtonElement)
        this.buttonElement = (ButtonElement) sender;
      if (e.Button != MouseButtons.Left)
        return;
      // On that platform one step runs on the calling thread. Elsewhere, stepping runs on a new
      // thread so the hold-to-repeat sleeps do not block the UI thread.
      if (Environment.OSVersion.Platform == PlatformID.Win32Windows && Environment.OSVersion.Version.Minor != 90)
      {
        if (this.scrollUp.Equals(sender) && this.scrollUp.Visible && this.scrollUp.Enabled)
        {
          this.SpinYear(true);
          return;
        }
        if (!this.scrollDown.Equals(sender) || !this.scrollDown.Visible || !this.scrollDown.Enabled)
          return;
        this.SpinYear(false);
      }
      else
      {
        Thread thread;
        if (this.scrollUp.Equals(sender) && this.scrollUp.Visible && this.scrollUp.Enabled)
        {
          thread = new Thread(new ThreadStart(this.ScrollUpProc));
          thread.Start();
        }
        else
        {
          if (!this.scrollDown.Equals(sender) || !this.scrollDown.Visible || !this.scrollDown.Enabled)
            return;
          thread = new Thread(new ThreadStart(this.ScrollDownProc));
          thread.Start();
        }
      }
    }

    /// <summary>
    /// Intentionally empty; button states are toggled in OnDropClick instead.
    /// </summary>
    public override void ToggleState()
    {
    }

    /// <summary>
    /// The clone shares this element's listeners, so a year change on either element notifies the
    /// same objects.
    /// </summary>
    public override object Clone()
    {
      return new YearElement(this);
    }

    public void AddYearChangingNotify(IYearChangingNotify target)
    {
      if (this.m_alYearChangingNotifyList == null)
        this.m_alYearChangingNotifyList = new ArrayList();
      this.m_alYearChangingNotifyList.Add(target);
    }

    public void AddYearChangedNotify(IYearChangedNotify target)
    {
      if (this.m_alYearChangedNotifyList == null)
        this.m_alYearChangedNotifyList = new ArrayList();
      this.m_alYearChangedNotifyList.Add(target);
    }

    /// <summary>
    /// Assumes the list exists; it is created by Reset, by the copying constructor or by an Add
    /// call.
    /// </summary>
    public void RemoveYearChangingNotify(IYearChangingNotify target)
    {
      this.m_alYearChangingNotifyList.Remove(target);
    }

    public void RemoveYearChangedNotify(IYearChangedNotify target)
    {
      this.m_alYearChangedNotifyList.Remove(target);
    }

    /// <summary>
    /// Each delegate here wraps a single listener method, so the loop runs once. If the listener's
    /// target needs marshalling, it is called synchronously on its own thread; otherwise it is
    /// called directly. The listener's int result is returned.
    /// </summary>
    private int InvokeYearChanging(Delegate theDelegate)
    {
      int num = 0;
      foreach (Delegate invocation in theDelegate.GetInvocationList())
      {
        if (invocation.Target is System.ComponentModel.ISynchronizeInvoke target && target.InvokeRequired)
        {
          num = (int)target.Invoke(invocation, new object[3]
          {
            this,
            this._year,
            this.m_iPrevYear
          });
          break;
        }
        num = (int) invocation.DynamicInvoke(this, this._year, this.m_iPrevYear);
      }
      return num;
    }

    /// <summary>
    /// Marshalled calls use BeginInvoke, so a thread-bound changed listener may run after this
    /// method returns.
    /// </summary>
    private void InvokeYearChanged(Delegate theDelegate)
    {
      foreach (Delegate invocation in theDelegate.GetInvocationList())
      {
        if (invocation.Target is System.ComponentModel.ISynchronizeInvoke target && target.InvokeRequired)
        {
          target.BeginInvoke(invocation, new object[3]
          {
            this,
            this._year,
            this.m_iPrevYear
          });
          break;
        }
        invocation.DynamicInvoke(this, this._year, this.m_iPrevYear);
      }
    }

    /// <summary>
    /// Changing listeners are asked in list order. The first nonzero result restores m_iPrevYear
    /// and stops, leaving m_iPrevYear unchanged. Each listener that accepts makes every changed
    /// listener fire once, so two accepting listeners mean each changed listener fires twice; with
    /// no changing listeners, no changed listener fires. The accepted year then becomes the new
    /// m_iPrevYear.
    /// </summary>
    public void FireYearChangingNotify()
    {
      int num = 0;
      if (this.m_alYearChangingNotifyList != null)
      {
        foreach (IYearChangingNotify changingNotify in this.m_alYearChangingNotifyList)
        {
          num = this.InvokeYearChanging(new YearElement.yearChangingDelegate(changingNotify.YearChangingNotify));
          if (num != 0)
          {
            this.YearPriv = this.m_iPrevYear;
            return;
          }
          this.FireYearChangedNotify();
        }
      }
      this.m_iPrevYear = this._year;
    }

    public void FireYearChangedNotify()
    {
      if (this.m_alYearChangedNotifyList == null)
        return;
      foreach (IYearChangedNotify changedNotify in this.m_alYearChangedNotifyList)
        this.InvokeYearChanged(new YearElement.yearChangedDelegate(changedNotify.YearChangedNotify));
    }

    /// <summary>
    /// Listener signature for a pending change: the element, the new year and the previous year.
    /// Returning zero accepts the change, and any other value vetoes it.
    /// </summary>
    public delegate int yearChangingDelegate(object yearElement, int year, int prevYear);

    public delegate void yearChangedDelegate(object yearElement, int year, int prevYear);
  }
}
