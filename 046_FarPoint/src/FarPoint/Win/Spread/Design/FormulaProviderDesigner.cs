/*
 * Tracks design-time changes around a FormulaProvider and draws arrows from the one selected
 * control to the controls its formulas depend on. Initialize subscribes to selection,
 * component-change and host transaction events and creates an adorner holding a ReferenceGlyph.
 * Selection and change events go to SetAndDrawControlReference, which fills the glyph's
 * highlighted control and precedence list and invalidates the form so the glyph repaints. Adds,
 * removes and renames only raise a flag; when the host's transaction closes, that flag marks
 * formulas for a full reparse before the next precedence lookup. Dispose detaches the same
 * handlers.
 */
#region Designer

#region Namespaces

using System;
using System.ComponentModel;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Collections;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

#endregion

namespace FarPoint.Win.Spread.Design
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class FormulaProviderDesigner : ComponentDesigner
    {
        private Adorner refAdorner;
        private ISelectionService selectionService;
        private BehaviorService behaviorSvc;
        private IComponentChangeService changeService;
        private IDesignerHost hostService;
        private ReferenceGlyph refGlyph;

        private FormulaProvider ownerProvider;
        /// <summary>
        /// Set when a transaction closes after an add, remove or rename; it is cleared only after
        /// ReParseAllFormula runs, so the reparse waits until precedents are needed for a selected
        /// control.
        /// </summary>
        private bool needReparse = false;
        /// <summary>
        /// Raised by the add, remove and rename handlers and cleared when the host's transaction
        /// closes, so several changes in one transaction cause a single reparse request.
        /// </summary>
        private bool componentAddedOrRemoved = false;

        public FormulaProviderDesigner()
            : base()
        {
        }
        ~FormulaProviderDesigner()
        {
            // The finalizer passes false, so event handlers stay attached and only the base
            // cleanup runs.
            Dispose(false);
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ClearReferenceGlyph();

                if (selectionService != null)
                {
                    selectionService.SelectionChanged -= new EventHandler(HandleSelectionChanged);
                }

                if (changeService != null)
                {
                    changeService.ComponentChanged -= new ComponentChangedEventHandler(HandleComponentChanged);
                    changeService.ComponentRemoved -= new ComponentEventHandler(HandleComponentRemoved);
                    changeService.ComponentAdded -= new ComponentEventHandler(HandleComponentAdded);
                    changeService.ComponentRename -= new ComponentRenameEventHandler(HandleComponentRename);
                }

                if (hostService != null)
                {
                    hostService.TransactionClosed -= new DesignerTransactionCloseEventHandler(hostService_TransactionClosed);
                }
                // Suppressing finalization is done only on the explicit Dispose path, after all
                // handlers are detached.
                GC.SuppressFinalize(this);
            }
            base.Dispose(disposing);
        }
        public override void Initialize(System.ComponentModel.IComponent component)
        {
            base.Initialize(component);
            this.selectionService = (ISelectionService)GetService(typeof(ISelectionService));
            if (this.selectionService != null)
            {
                this.selectionService.SelectionChanged += new EventHandler(HandleSelectionChanged);
            }

            this.behaviorSvc = GetService(typeof(BehaviorService)) as BehaviorService;
            this.changeService = GetService(typeof(IComponentChangeService)) as IComponentChangeService;
            if (this.changeService != null)
            {
                this.changeService.ComponentChanged += new ComponentChangedEventHandler(HandleComponentChanged);
                this.changeService.ComponentRemoved += new ComponentEventHandler(HandleComponentRemoved);
                this.changeService.ComponentAdded += new ComponentEventHandler(HandleComponentAdded);
                this.changeService.ComponentRename += new ComponentRenameEventHandler(HandleComponentRename);
            }
            this.hostService = GetService(typeof(IDesignerHost)) as IDesignerHost;
            if (this.hostService != null)
            {
                this.hostService.TransactionClosed += new DesignerTransactionCloseEventHandler(hostService_TransactionClosed);
            }
            // Assumes the designed component is a FormulaProvider; any other component type throws
            // InvalidCastException here.
            ownerProvider = (FormulaProvider)this.Component;
            // Must run after the service fields are assigned, because the glyph is built from
            // them.
            InitializeAdorner();
        }

        private void HandleComponentRename(object sender, ComponentRenameEventArgs e)
        {
            componentAddedOrRemoved = true;
        }

        private void HandleComponentRemoved(object sender, ComponentEventArgs e)
        {
            // The provider drops the removed control at once, while the formula reparse is
            // deferred to the end of the transaction.
            ownerProvider.RemoveControl(e.Component);
            componentAddedOrRemoved = true;
        }

        private void HandleComponentAdded(object sender, ComponentEventArgs e)
        {
            componentAddedOrRemoved = true;
        }

        private void hostService_TransactionClosed(object sender, DesignerTransactionCloseEventArgs e)
        {
            if (componentAddedOrRemoved)
            {
                // The flag is set before the redraw so a single selected control triggers the
                // reparse now; otherwise the flag stays set for a later selection.
                needReparse = true;
                SetAndDrawControlReference();
                componentAddedOrRemoved = false;
            }
        }

        private void HandleComponentChanged(object sender, ComponentChangedEventArgs e)
        {
            if (e.Component == null)
            {
                return;
            }

            // Every non-null component change redraws, including property edits that may alter
            // formulas or control positions.
            SetAndDrawControlReference();
        }

        private void HandleSelectionChanged(object sender, EventArgs e)
        {
            SetAndDrawControlReference();
        }

        private void SetAndDrawControlReference()
        {
            if (selectionService == null)
            {
                return;
            }
            if (ownerProvider == null)
            {
                return;
            }
            if (refGlyph == null)
            {
                return;
            }

            // With zero or several selected components only the highlighted control is cleared;
            // the precedence list is kept, and Paint draws nothing while the highlight is null.
            if (selectionService.SelectionCount != 1)
            {

                // refGlyph is created only when a BehaviorService was found; the method returns
                // early above when it was not.
                if (refGlyph.HighlightedControl != null)
                {
                    refGlyph.HighlightedControl = null;
                    if (this.ParentComponent is Form)
                    {
                        (this.ParentComponent as Form).Invalidate(true);
                    }
                }
                return;
            }
            // A SelectionCount of 1 means the first enumerated item is the only selected
            // component, so the MoveNext result is not checked.
            IEnumerator enm = selectionService.GetSelectedComponents().GetEnumerator();
            enm.MoveNext();

            if (ownerProvider.ShowPrecedents)
            {
                Control ctrl = enm.Current as Control;
                // A selected non-control component returns here and leaves the glyph drawing its
                // previous state.
                if (ctrl == null)
                {
                    return;
                }
                refGlyph.HighlightedControl = ctrl;
                if (needReparse)
                {
                    // Reparsing before GetPrecedenceControls makes the lookup reflect controls
                    // added, removed or renamed in the closed transaction.
                    ownerProvider.ReParseAllFormula();
                    needReparse = false;
                }
                refGlyph.PrecedenceControls = ownerProvider.GetPrecedenceControls(ctrl);
                Form ctrlForm = ctrl.FindForm();
                if (ctrlForm != null)
                {

                    // Invalidating with children repaints the form surface, which causes the
                    // adorner to call the glyph's Paint.
                    ctrlForm.Invalidate(true);
                }
            }
            else
            {
                // With ShowPrecedents off, the highlight and list are both cleared so no arrows
                // remain.
                ClearReferenceGlyph();
            }
        }

        private void ClearReferenceGlyph()
        {
            if (refGlyph == null)
            {
                return;
            }
            refGlyph.HighlightedControl = null;
            refGlyph.PrecedenceControls = null;

            // Assumes the provider's container is the designer host; the root component is
            // repainted only when it is a Form.
            Form ownerForm = ((IDesignerHost)ownerProvider.Container).RootComponent as Form;
            if (ownerForm != null)
            {
                ownerForm.Invalidate(true);
            }
        }

        private void InitializeAdorner()
        {
            if (behaviorSvc == null)
            {
                return;
            }
            refAdorner = new Adorner();
            // The adorner is registered with the behavior service before the glyph is added, so
            // the glyph paints in the adorner window.
            behaviorSvc.Adorners.Add(refAdorner);
            refGlyph = new ReferenceGlyph(behaviorSvc, changeService, selectionService, this, refAdorner);
            refAdorner.Glyphs.Add(refGlyph);
        }
    }

    #region ReferenceGlyph Class

    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ReferenceGlyph : Glyph
    {
        private Control _pOwner;
        private ICollection _pRefControls;

        /// <summary>
        /// Written by the designer and read by Paint; a null value disables drawing.
        /// </summary>
        internal Control HighlightedControl
        {
            get { return _pOwner; }
            set { _pOwner = value; }
        }
        internal ICollection PrecedenceControls
        {
            get { return _pRefControls; }
            set { _pRefControls = value; }
        }

        private BehaviorService _behaviorService;
        private IComponentChangeService _changeService;
        private ISelectionService _selectionService;
        private IDesigner _relatedDesigner;
        private Adorner _anchorAdorner;
        private Control _rootControl;

        public ReferenceGlyph(BehaviorService behaviorService, IComponentChangeService changeService, ISelectionService selectionService, IDesigner relatedDesigner, Adorner anchorAdorner)
            : base(null)
        {
            _behaviorService = behaviorService;
            _changeService = changeService;
            _selectionService = selectionService;
            _relatedDesigner = relatedDesigner;
            _anchorAdorner = anchorAdorner;
            _rootControl = _relatedDesigner.Component as Control;
        }
        /// <summary>
        /// Draws one blue line from the highlighted control's center to each precedence control's
        /// center, in adorner-window coordinates.
        /// </summary>
        public override void Paint(PaintEventArgs pe)
        {
            if (_pOwner == null)
            {
                return;
            }

            if (_pRefControls == null || _pRefControls.Count == 0)
            {
                return;
            }

            using (Pen pen = new Pen(Color.Blue))
            {
                GraphicsState state = pe.Graphics.Save();
                try
                {
                    pe.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                    // Example: a control mapped to adorner point (10, 20) with size 80x30 gives a
                    // start point of (50, 35).
                    Point start = _behaviorService.ControlToAdornerWindow(_pOwner);
                    start.X += _pOwner.Width / 2;
                    start.Y += _pOwner.Height / 2;

                    // The custom filled cap marks the highlighted control's end and the arrow
                    // anchor points at each precedence control.
                    pen.StartCap = LineCap.Custom;
                    pen.EndCap = LineCap.ArrowAnchor;
                    pen.CustomStartCap = new AdjustableArrowCap(3, 4, true);

                    // Each item in the precedence list is cast to Control by the foreach.
                    foreach (Control ctrl in _pRefControls)
                    {
                        Point end = _behaviorService.ControlToAdornerWindow(ctrl);
                        end.X += ctrl.Width / 2;
                        end.Y += ctrl.Height / 2;
                        pe.Graphics.DrawLine(pen, start, end);
                    }

                }
                finally
                {
                    // Restoring the saved state keeps the antialiasing setting from affecting
                    // later drawing on the same graphics.
                    pe.Graphics.Restore(state);
                }
            }
        }
        /// <summary>
        /// Returning null means the glyph never claims a point, so clicks and cursors fall through
        /// to the normal designer behavior.
        /// </summary>
        public override Cursor GetHitTest(Point p)
        {
            return null;
        }
    }
    #endregion

    #endregion
}
