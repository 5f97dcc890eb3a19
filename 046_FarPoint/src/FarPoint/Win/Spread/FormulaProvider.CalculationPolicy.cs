/*
 * Extends Windows Forms controls with a Formula and a trigger event. Each control gets one
 * FormulaBinding in a shared collection, and every binding is given the provider's custom
 * functions, query value names and trigger-event map. SetFormula creates or updates a binding,
 * wires its events and then checks for circular references; that check runs only under the
 * Reference policy with the calc engine off, walking each binding's dependent controls depth
 * first. Recalculation goes through each binding's CommitValue, either for all bindings or only
 * for those that reference a changed control. After EndInit, the owner form's first Shown or
 * VisibleChanged event reparses and resets every formula once. Binding errors appear through an
 * ErrorProvider.
 */
#region Imports

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;
using System.Windows.Forms;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread;
using FarPoint.CalcEngine;
using FarPoint.Win;

#endregion //Imports

namespace FarPoint.Win.Spread
{
    [ToolboxItem(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    [ProvideProperty("Formula", typeof(Control))]
    [ProvideProperty("FormulaTriggerEvent", typeof(Control))]
    [FpDescription("FormulaProvider")]
    [Designer("FarPoint.Win.Spread.Design.FormulaProviderDesigner, FarPoint.Win.Spread.Design, version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457")]
    public class FormulaProvider : Component, IExtenderProvider, ISupportInitialize
    {
        #region Fields

        /// <summary>
        /// Captured from the first control given a formula or located in EndInit; only the form
        /// found in EndInit gets the Shown and VisibleChanged handlers.
        /// </summary>
        private Form ownerForm;
        private bool initializing;
        private ErrorProvider errorProvider;
        /// <summary>
        /// Makes the rebuild on form display happen only once, whichever of the two form events
        /// fires first.
        /// </summary>
        private bool initialCalculationDone;
        private CalculationPolicy calculationPolicy;
        private bool useCalcEngine;
        private FormulaCollection items = new FormulaCollection();
        private ControlEventNameMap triggerEvents = new ControlEventNameMap();
        private bool autoCalculate = true;
        /// <summary>
        /// Keys are compared case-insensitively under the current culture, so "Sum" and "SUM" are
        /// one entry and adding both throws.
        /// </summary>
        private Hashtable customFunctions = new Hashtable(StringComparer.Create(CultureInfo.CurrentCulture, true));
        private Hashtable queryValueNames = new Hashtable(StringComparer.Create(CultureInfo.CurrentCulture, true));
        private bool showPrecedents = true;
        private bool showError = true;
        private bool trackingEnabled = true;
        /// <summary>
        /// Per-control counters keyed by Control; a missing key reads as zero.
        /// </summary>
        private Hashtable visitCounts = new Hashtable();
        /// <summary>
        /// Used as a set: only the presence of a key matters to IsCalculating.
        /// </summary>
        private Hashtable calculatingControls = new Hashtable();
        private int maxIterations = 1;
        private double tolerance = 0.001;

        #endregion

        #region Constructors

        public FormulaProvider()
        {
            GrapeCity.Common.SpreadLicenseProvider.ValidateLicense(this, this.GetType());
            errorProvider = new ErrorProvider();
            // Error icons stay steady instead of blinking.
            errorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
        }

        #endregion

        #region Public Properties

        [DefaultValue(typeof(bool), "True")]
        [FpDescription("FormulaProvider.AutoCalculate")]
        public bool AutoCalculate
        {
            get { return autoCalculate; }
            set { autoCalculate = value; }
        }

        [DefaultValue(typeof(bool), "True")]
        [FpDescription("FormulaProvider.ShowPrecedent")]
        public bool ShowPrecedents
        {
            get { return showPrecedents; }
            set { showPrecedents = value; }
        }

        [DefaultValue(typeof(bool), "True")]
        [FpDescription("FormulaProvider.ShowError")]
        public bool ShowError
        {
            get { return showError; }
            set { showError = value; }
        }

        [DefaultValue(typeof(CalculationPolicy), "Reference")]
        [FpDescription("FormulaProvider.CalculationPolicy")]
        public CalculationPolicy CalculationPolicy
        {
            get { return calculationPolicy; }
            // The cycle check only warns. The loop stops at the first binding that has a cycle, so
            // at most one message box appears, and the new policy is stored either way.
            set
            {
                if (calculationPolicy == value)
                {
                    return;
                }
                foreach (FormulaBinding formulaControlItem in items)
                {
                    if (!CheckCircularReference(formulaControlItem.Control, true, value, UseCalcEngine))
                    {
                        break;
                    }
                }
                calculationPolicy = value;
            }
        }

        /// <summary>
        /// Commits every binding in collection order, with no ordering by dependencies.
        /// </summary>
        public void Calculate()
        {
            foreach (FormulaBinding formulaControlItem in items)
            {
                formulaControlItem.CommitValue();
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ICollection GetPrecedenceControls(Control control)
        {
            // An unbound control gets an empty ControlSet rather than null.
            var fci = items.Find(control);
            if (fci == null)
            {
                return new ControlSet();
            }

            return fci.GetDependentControls();
        }

        #endregion //Public Properties

        #region Private Properties

        [DefaultValue(false)]
        private bool UseCalcEngine
        {
            get { return useCalcEngine; }
            // Same warn-then-assign pattern as CalculationPolicy, checked against the new engine
            // flag.
            set
            {
                if (useCalcEngine == value)
                {
                    return;
                }
                foreach (FormulaBinding formulaControlItem in items)
                {
                    if (!CheckCircularReference(formulaControlItem.Control, true, CalculationPolicy, value))
                    {
                        break;
                    }
                }
                useCalcEngine = value;
            }
        }

        [DefaultValue(1)]
        private int MaxIterations
        {
            get { return maxIterations; }
            set { maxIterations = value; }
        }

        [DefaultValue(0.001)]
        internal double Tolerance
        {
            get { return tolerance; }
            set { tolerance = value; }
        }

        #endregion //Private Properties

        #region Internal Properties

        internal bool TrackingEnabled
        {
            get { return trackingEnabled; }
            set { trackingEnabled = value; }
        }

        #endregion Internal Properties

        #region Internal Methods

        /// <summary>
        /// Reports through b. It stays false when the policy is not Reference or the calc engine is
        /// on. The item's own control seeds the visited table, so any path leading back to it
        /// counts as a cycle.
        /// </summary>
        internal void ValidateFormulaCycle(FormulaBinding item, ref bool b)
        {
            b = false;
            if (CalculationPolicy != FarPoint.Win.Spread.CalculationPolicy.Reference || UseCalcEngine)
            {
                return;
            }

            var hashtable = new Hashtable();
            hashtable.Add(item.Control, item.Control);

            if (HasCircularReference(item.Control, hashtable))
            {
                b = true;
            }
        }

        /// <summary>
        /// Acts only in Reference mode with the engine off. It scans all bindings and commits each
        /// one whose dependent set contains target directly.
        /// </summary>
        internal void RecalculateDependents(Control target)
        {
            if (CalculationPolicy != FarPoint.Win.Spread.CalculationPolicy.Reference || UseCalcEngine)
            {
                return;
            }

            // recalc all the control that references target

            foreach (FormulaBinding fci in items)
            {
                if (fci.GetDependentControls().Contains(target))
                {
                    fci.CommitValue();
                }
            }
        }

        /// <summary>
        /// Does nothing while tracking is disabled, which is why RebuildAllFormulas restores the
        /// flag before calling it.
        /// </summary>
        internal void ClearTracking()
        {
            if (!TrackingEnabled)
            {
                return;
            }

            visitCounts.Clear();
            calculatingControls.Clear();
        }

        /// <summary>
        /// The first visit stores 1, and each later visit adds one, so three visits leave 3.
        /// </summary>
        private void IncrementVisitCount(FormulaBinding item)
        {
            if (!visitCounts.Contains(item.Control))
            {
                visitCounts.Add(item.Control, 1);
                return;
            }

            visitCounts[item.Control] = (int)visitCounts[item.Control] + 1;
        }

        /// <summary>
        /// Removing the key, rather than storing zero, makes GetVisitCount fall back to 0.
        /// </summary>
        private void ResetVisitCount(FormulaBinding item)
        {
            if (visitCounts.Contains(item.Control))
            {
                visitCounts.Remove(item.Control);
            }
        }

        internal int GetVisitCount(Control control)
        {
            if (!visitCounts.Contains(control))
            {
                return 0;
            }

            return (int)visitCounts[control];
        }

        /// <summary>
        /// True adds or overwrites the entry; false removes it, and Hashtable.Remove ignores a
        /// missing key.
        /// </summary>
        internal void SetCalculating(Control control, bool calculating)
        {
            if (calculating)
            {
                if (calculatingControls.Contains(control))
                {
                    calculatingControls[control] = calculating;
                    return;
                }

                calculatingControls.Add(control, calculating);
                return;
            }

            calculatingControls.Remove(control);
        }

        internal bool IsCalculating(Control control)
        {
            if (!calculatingControls.Contains(control))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns false under the Event policy; otherwise it returns the engine flag, so Reference
        /// with the engine off also yields false.
        /// </summary>
        internal bool ShouldCalculate()
        {
            if (CalculationPolicy == FarPoint.Win.Spread.CalculationPolicy.Event)
            {
                return false;
            }

            return UseCalcEngine;
        }

        #endregion Internal Methods

        #region Provider Properties and Methods

        [DefaultValue("")]
        [FpDescription("FormulaProvider.Formula")]
        public string GetFormula(Control control)
        {
            // An unbound control reads as an empty formula.
            var fci = items.Find(control);
            if (fci == null)
            {
                return string.Empty;
            }

            return fci.Formula;
        }

        /// <summary>
        /// An existing binding just takes the new text. A new binding is wired and, while the
        /// provider is initializing, put into init mode before its formula is set, so it matches
        /// the bindings EndInit will end. The trailing cycle check can show a message, but its
        /// result is ignored, so the formula is kept even when it forms a cycle.
        /// </summary>
        public void SetFormula(Control control, string formulaExpression)
        {
            if (ownerForm == null)
            {
                ownerForm = control.FindForm();
            }

            var fci = items.Find(control);
            if (fci != null)
            {
                fci.Formula = formulaExpression;
            }
            else
            {
                var formulaControlItem = new FormulaBinding(control, customFunctions, queryValueNames, triggerEvents, DesignMode, null, this);
                AttachItemEvents(formulaControlItem);

                if (initializing)
                {
                    formulaControlItem.BeginInit();
                }

                formulaControlItem.Formula = formulaExpression;

                items.Add(formulaControlItem);
            }

            var s = this.CalculationPolicy;
            var pb = UseCalcEngine;
            CheckCircularReference(control, true, s, pb);
        }

        [DefaultValue("(Default event)")]
        [FpDescription("FormulaProvider.FormulaTriggerEvent")]
        [TypeConverter(typeof(EventNameConverter))]
        public string GetFormulaTriggerEvent(Control control)
        {
            return triggerEvents.GetTriggerEvent(control);
        }

        public void SetFormulaTriggerEvent(Control control, string triggerEvent)
        {
            var changed = false;
            // Compared and stored trimmed, so "Click " and "Click" count as the same; a null
            // triggerEvent throws from Trim.
            if (triggerEvents.GetTriggerEvent(control) != triggerEvent.Trim())
            {
                changed = true;
                triggerEvents.SetTriggerEvent(control, triggerEvent.Trim());
            }

            // During initialization or in the designer the new event is only recorded, and nothing
            // is reparsed.
            if (initializing || DesignMode)
            {
                return;
            }

            if (!changed)
            {
                return;
            }

            // Reparses every formula with AutoCalculate forced off. The finally block restores the
            // old setting even if a reparse throws.
            var al = AutoCalculate;
            try
            {
                AutoCalculate = false;
                ReParseAllFormula();
            }
            finally
            {
                AutoCalculate = al;
            }
        }

        /// <summary>
        /// Hooks the four binding events; DetachItemEvents removes the same four in Dispose.
        /// </summary>
        private void AttachItemEvents(FormulaBinding item)
        {
            item.BeforeSettingPropertyValue += OnItemBeforeSettingPropertyValue;
            item.QueryValue += OnItemQueryValue;
            item.CalculateException += OnItemCalculateException;
            item.Changed += OnItemChanged;
        }

        private void DetachItemEvents(FormulaBinding item)
        {
            item.BeforeSettingPropertyValue -= OnItemBeforeSettingPropertyValue;
            item.QueryValue -= OnItemQueryValue;
            item.CalculateException -= OnItemCalculateException;
            item.Changed -= OnItemChanged;
        }

        private void OnItemCalculateException(object sender, CalculateExceptionEventArgs e)
        {
            UpdateError(sender as FormulaBinding);
        }

        private void OnItemChanged(object sender, EventArgs e)
        {
            UpdateError(sender as FormulaBinding);
        }

        /// <summary>
        /// Skipped in design mode, for a sender that is not a binding, and for a binding no longer
        /// in the collection. The message is shown only when ShowError is on and the binding has
        /// both HasError and a LastError; otherwise an empty string clears the icon.
        /// </summary>
        private void UpdateError(FormulaBinding item)
        {
            if (DesignMode)
            {
                return;
            }

            if (item == null)
            {
                return;
            }

            var target = items.Find(item.Control);

            if (target == null)
            {
                return;
            }

            if (showError)
            {
                if (target.HasError && target.LastError != null)
                {
                    errorProvider.SetError(target.Control, target.LastError.Message);
                }
                else
                {
                    errorProvider.SetError(target.Control, string.Empty);
                }
            }
            else
            {
                errorProvider.SetError(target.Control, string.Empty);
            }
        }

        public event BeforeSettingPropertyValueHandler BeforeSettingPropertyValue;

        /// <summary>
        /// Re-raises with the original sender, so subscribers see the binding, not the provider.
        /// </summary>
        private void OnItemBeforeSettingPropertyValue(object sender, BeforeSettingPropertyValueEventArgs e)
        {
            if (BeforeSettingPropertyValue != null)
            {
                BeforeSettingPropertyValue.Invoke(sender, e);
            }
        }

        public event QueryValueHandler QueryValue;

        private void OnItemQueryValue(object sender, QueryValueEventArgs e)
        {
            if (QueryValue != null)
            {
                QueryValue.Invoke(sender, e);
            }
        }

        /// <summary>
        /// Every control except a Form can take a formula.
        /// </summary>
        public bool CanExtend(object extendee)
        {
            return extendee is Control && !(extendee is Form);
        }

        public void AddCustomFunctionInfo(FarPoint.CalcEngine.FunctionInfo func)
        {
            // Hashtable.Add throws on a name already present, compared without case.
            customFunctions.Add(func.Name, func);
        }

        public void RemoveCustomFunctionInfo(string funcName)
        {
            customFunctions.Remove(funcName);
        }

        public void AddQueryValueName(string customName)
        {
            queryValueNames.Add(customName, customName);
        }

        public void RemoveQueryValueName(string customName)
        {
            queryValueNames.Remove(customName);
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Also marks bindings that already exist, so each one waits for EndInit.
        /// </summary>
        public void BeginInit()
        {
            initializing = true;
            foreach (FormulaBinding item in items)
            {
                item.BeginInit();
            }
        }

        /// <summary>
        /// Bindings are ended only if BeginInit ran first, but the owner form is looked up and
        /// hooked on every call.
        /// </summary>
        public void EndInit()
        {
            if (initializing)
            {
                foreach (FormulaBinding item in items)
                {
                    item.EndInit();
                }
            }

            ownerForm = FindOwnerForm();
            if (ownerForm != null)
            {
                ownerForm.Shown += OnOwnerFormShown;
                ownerForm.VisibleChanged += OnOwnerFormVisibleChanged;
            }

            initializing = false;
        }

        /// <summary>
        /// Both form events lead to the same handler; the initialCalculationDone flag keeps the
        /// rebuild to a single run.
        /// </summary>
        private void OnOwnerFormVisibleChanged(object sender, EventArgs e)
        {
            OnOwnerFormShown(sender, e);
        }

        private void OnOwnerFormShown(object sender, EventArgs e)
        {
            if (initialCalculationDone)
            {
                return;
            }

            RebuildAllFormulas();
            initialCalculationDone = true;
        }

        /// <summary>
        /// Uses two passes: every formula is reparsed before any binding is reset. Tracking is off
        /// during the passes and restored in finally. ClearTracking then runs under the restored
        /// flag, so the counters are cleared only if tracking was on beforehand.
        /// </summary>
        internal void RebuildAllFormulas()
        {
            var tracking = TrackingEnabled;
            try
            {
                TrackingEnabled = false;
                foreach (FormulaBinding item in items)
                {
                    item.ReparseFormula();
                }

                foreach (FormulaBinding item in items)
                {
                    ((IResettable)item).Reset();
                }
            }
            finally
            {
                TrackingEnabled = tracking;
                ClearTracking();
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ReParseAllFormula()
        {
            // Unlike RebuildAllFormulas, this neither resets the bindings nor touches tracking.
            foreach (FormulaBinding item in items)
            {
                item.ReparseFormula();
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void RemoveControl(IComponent com)
        {
            // Non-controls are ignored. The binding itself stays in the collection, emptied of its
            // formula, and the empty formula still goes through the cycle check.
            var control = com as Control;
            if (control == null)
            {
                return;
            }

            SetFormulaTriggerEvent(control, "(Default event)");
            SetFormula(control, string.Empty);
        }

        /// <summary>
        /// In the designer, the root component is used if it is a Form; otherwise the first
        /// binding's control supplies the form. With no bindings, it returns null.
        /// </summary>
        private Form FindOwnerForm()
        {
            var host = Container as IDesignerHost;
            if (host != null)
            {
                return host.RootComponent as Form;
            }

            if (items.Count > 0)
            {
                return items[0].Control.FindForm();
            }

            return null;
        }

        #endregion

        #region Disposing

        /// <summary>
        /// Component.Dispose() and Component's finalizer both come here, so neither needs a twin
        /// in this class. Only VisibleChanged is never unhooked, so the form keeps a reference to
        /// this provider through that handler.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                foreach (FormulaBinding item in items)
                {
                    // Each binding is unhooked before it is disposed, so events raised while it is
                    // torn down do not reach the provider.
                    DetachItemEvents(item);
                    item.Dispose();
                }

                errorProvider.Dispose();

                if (ownerForm != null)
                {
                    ownerForm.Shown -= OnOwnerFormShown;
                }

                GC.SuppressFinalize(this);
            }

            if (ownerForm != null)
            {
                ownerForm.Shown -= OnOwnerFormShown;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Depth-first search in which ht holds the current path. A dependent already on the path
        /// is a cycle; each target is removed after it is explored, so shared branches are not
        /// mistaken for cycles. Example: A uses B and C, and both use D. The path {A,B,D} is
        /// walked, then D and B are dropped, then {A,C,D} is walked, giving false. If A uses B and
        /// B uses A, B's dependent A is already in {A,B}, giving true.
        /// </summary>
        private bool HasCircularReference(Control control, Hashtable ht)
        {
            var fci = items.Find(control);
            if (fci == null)
            {
                return false;
            }

            var prees = fci.GetDependentControls();

            if (prees.Count == 0)
            {
                return false;
            }

            foreach (Control target in prees)
            {
                if (ht.Contains(target))
                {
                    return true;
                }

                ht.Add(target, target);
                if (HasCircularReference(target, ht))
                {
                    return true;
                }

                ht.Remove(target);
            }

            return false;
        }

        // 
        // Returns:
        //      true - No cyclic reference detected.
        // 
        private bool CheckCircularReference(Control control, bool showMessage, CalculationPolicy policy, bool calcEngine)
        {
            // The Event policy and the calc engine both skip the walk and report no cycle.
            if (policy == FarPoint.Win.Spread.CalculationPolicy.Event)
            {
                return true;
            }

            if (calcEngine)
            {
                return true;
            }

            var ht = new Hashtable();
            ht.Add(control, control);
            if (HasCircularReference(control, ht))
            {
                if (showMessage)
                {
                    // There is a circular reference in the formula.
                    var attr = new FpDescriptionAttribute("FormulaProvider.HasCircularReference");
                    // The message text comes from the description resource key for circular
                    // references.
                    MessageBox.Show(attr.Description);
                }

                return false;
            }

            return true;
        }

        #endregion
    }
}
