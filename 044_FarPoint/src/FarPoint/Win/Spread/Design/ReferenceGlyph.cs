/*
 * Design-surface glyph that draws blue anti-aliased lines from the centre of one referencing
 * control to the centre of each control in a target collection. Each line has an arrow cap at the
 * referencing end and a round anchor at the target end. The glyph claims no hit area, so it only
 * paints.
 */
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.Design.Behavior;

namespace FarPoint.Win.Spread.Design
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class ReferenceGlyph : Glyph
	{
		private Control _referencingControl;
		private ICollection _referencedControls = null;

		private BehaviorService _behaviorService;
		private IComponentChangeService _changeService;
		private ISelectionService _selectionService;
		private IDesigner _relatedDesigner;
		private Adorner _anchorAdorner;
		private Control _sourceControl;

        internal Control ReferenceControl
        {
            get
            {
                return this._referencingControl;
            }
            set
            {
                this._referencingControl = value;
            }
        }
        internal ICollection TargetControls
        {
            get
            {
                return this._referencedControls;
            }
            set
            {
                this._referencedControls = value;
            }
        }
		public ReferenceGlyph(BehaviorService behaviorService, IComponentChangeService changeService, ISelectionService selectionService, IDesigner relatedDesigner, Adorner anchorAdorner)
			: base(null)
		{
			this._behaviorService = behaviorService;
			this._changeService = changeService;
			this._selectionService = selectionService;
			this._relatedDesigner = relatedDesigner;
			this._anchorAdorner = anchorAdorner;
			// _sourceControl is null when the related designer's component is not a Control; the
			// designer itself must not be null.
			_sourceControl = (this._relatedDesigner.Component as Control);
		}

		public override void Paint(PaintEventArgs e)
		{
			// Nothing is drawn until a referencing control and at least one target are set.
			if (_referencingControl == null)
				return;
			if (_referencedControls == null || _referencedControls.Count == 0)
				return;

			using (Pen pen = new Pen(Color.Blue))
			{
				// Saving the Graphics state and restoring it in finally keeps the anti-aliasing
				// setting from leaking into later painting on the same Graphics.
				GraphicsState gs = e.Graphics.Save();
				try
				{
					e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

					// Positions are in adorner-window coordinates, and integer halving finds the
					// centre: a control at (10, 20) sized 101 by 40 gives (60, 40).
					Point sourcePoint = _behaviorService.ControlToAdornerWindow(_referencingControl);
					sourcePoint.X += _referencingControl.Width / 2;
					sourcePoint.Y += _referencingControl.Height / 2;

					pen.StartCap = LineCap.Custom;
					pen.EndCap = LineCap.RoundAnchor;

                    pen.CustomStartCap = new AdjustableArrowCap(3, 4, true);

					foreach (Control c in _referencedControls)
					{
						Point reference = _behaviorService.ControlToAdornerWindow(c);
						reference.X += c.Width / 2;
						reference.Y += c.Height / 2;

						e.Graphics.DrawLine(pen, sourcePoint, reference);
					}
				}
				finally
				{
					e.Graphics.Restore(gs);
				}
			}
		}

		public override Cursor GetHitTest(Point p)
		{
			// Returning null means the glyph never claims the point, so the cursor and mouse
			// handling are left to others.
			return null;
		}
	}
}
