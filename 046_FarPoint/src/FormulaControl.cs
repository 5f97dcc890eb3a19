/*
 * Binds formula strings of the form "Property = expression" to a WinForms control and writes each
 * result into that property. FormulaBinding parses the text and splits it on ";" into child
 * bindings whose events it relays. It registers every referenced name as a PropertyBinding chain,
 * found by name on the owning form or the designer root, and then evaluates the expression tree
 * itself. CommitValue evaluates, lets handlers replace the value, converts it and writes it to the
 * target property, then asks the provider to recalculate dependents. PropertyBinding wraps one
 * object and one property, linked parent to child for dotted paths. BeginInit and EndInit defer
 * parsing until initialization ends.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Text;
using System.Reflection;
using System.Threading;
using FarPoint.CalcEngine;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;

/// <summary>
/// One formula per instance. With several ";"-separated parts it owns no expression and delegates
/// to child bindings, taking its error state from them. With one part it owns the parsed
/// expression, the target binding and the registry of referenced names.
/// </summary>
internal class FormulaBinding : IResettable, ISupportInitialize, IDisposable
{
    /// <summary>
    /// Function table keyed by name. It is handed to the parser and searched by GetFunctionInfo
    /// when a parsed call carries no FunctionInfo.
    /// </summary>
    Hashtable _functions;
    /// <summary>
    /// Names whose values come from QueryValue handlers rather than from controls. CheckParseResult
    /// does not register them, and ResolveName answers them by raising QueryValue.
    /// </summary>
    Hashtable _names;
    /// <summary>
    /// Bindings for the names referenced on the right-hand side, keyed by trimmed name. The Formula
    /// setter, the reparse methods and EndInit clear it before they rebuild it.
    /// </summary>
    BindingRegistry _targetList;
    ControlEventNameMap _dic;
    const string SEPARETOR = ";";
    FormulaBinding _formulaControl  = null;
    /// <summary>
    /// Error flag. OnCalculateException sets it, OnValueChanged clears it, and HasError reports it
    /// for a binding without children.
    /// </summary>
    bool _calculationFormula;
    Exception _exception;
    /// <summary>
    /// FindForm returns null if the control is not yet on a form at construction time.
    /// </summary>
    Form _referenceForm;
    Control _control;
    /// <summary>
    /// Parsed right-hand side. It is null when the formula is empty, has several parts, or was
    /// parsed while initialization was pending.
    /// </summary>
    Expression _expression;
    FormulaProvider _provider;
    /// <summary>
    /// Head of the binding chain for the left-hand property on this control. CreateTarget rebuilds
    /// it on parse and again on every commit.
    /// </summary>
    PropertyBinding _invokeOnChangedTarget;
    QueryValueHandler _onQueryValue;
    BeforeSettingPropertyValueHandler _onBeforeSettingPropertyValue;
    CalculateExceptionHandler _onCalculateException;
    EventHandler _onChanged;
    /// <summary>
    /// True between BeginInit and EndInit. While it is set, the Formula setter only stores the text
    /// and ParseExpression returns null.
    /// </summary>
    bool _isInitialized = false;
    /// <summary>
    /// Constructor flag. It is passed on to every PropertyBinding and child binding, and Reset
    /// returns at once when it is true.
    /// </summary>
    bool _autoCalculate = true;
    ChildBindingCollection _childBindings = new ChildBindingCollection();
    /// <summary>
    /// Left-hand property name of the last parsed formula, for example "Text" in "Text = A + 1".
    /// CommitValue resolves the target again from it.
    /// </summary>
    string _expressionString = string.Empty;
    string _formulaExpressionString = string.Empty;

    /// <summary>
    /// Only captures the control, the tables and the provider. Nothing is parsed until Formula is
    /// set or EndInit runs.
    /// </summary>
    public FormulaBinding(Control targetControl, Hashtable functions, Hashtable names,
        ControlEventNameMap dic, bool autoCalculate,
        FormulaBinding formulaControl, FormulaProvider provider)
    {
        _referenceForm = targetControl.FindForm();
        _control = targetControl;
        _targetList = new BindingRegistry(this);
        _functions = functions;
        _names = names;
        _dic = dic;
        _autoCalculate = autoCalculate;
        _formulaControl = formulaControl;
        _provider = provider;
    }

    /// <summary>
    /// The setter acts only when the text differs. If initialization is pending it just stores the
    /// text. Otherwise it tears down the old registry, listeners and children, parses the new text
    /// and runs Reset. On a parse or reset failure it rebuilds the old state and rethrows, so the
    /// stored text changes only on success.
    /// </summary>
    public string Formula
    {
        get
        {
            return _formulaExpressionString;
        }
        set
        {
            if (_formulaExpressionString != value)
            {
                if (_isInitialized)
                {
                    _formulaExpressionString = value;
                    return;
                }

                // Only a formula that is already set has registry entries, listeners and children
                // to tear down.
                if (_formulaExpressionString != string.Empty)
                {
                    _targetList.ClearAll();
                    RemoveListeners();
                    _childBindings.Clear();
                }

                if (value != string.Empty)
                {
                    try
                    {
                        // Parsing fills the registry and the children; Reset may then commit. For
                        // "Text = A.Value + 1" the target is this control's Text, and "A.Value" is
                        // registered.
                        _expression = ParseFormulaExpression(value);
                        ((IResettable)this).Reset();
                    }
                    catch (Exception)
                    {
                        //restore expression
                        _targetList.ClearAll();
                        RemoveListeners();
                        _childBindings.Clear();
                        // Reparsing the previous text rebuilds its targets and children. If the
                        // previous text is empty, Split with RemoveEmptyEntries yields no parts
                        // and the expression becomes null.
                        _expression = ParseFormulaExpression(_formulaExpressionString);
                        throw;
                    }
                }

                // Reached only when parsing and reset succeeded.
                _formulaExpressionString = value;
            }
        }
    }
    /// <summary>
    /// Rebuilds the parsed state from the stored text without committing a value. With empty text
    /// nothing is cleared and _expression is left as it was.
    /// </summary>
    internal void ReparseFormula()
    {
        if (_formulaExpressionString != string.Empty)
        {
            _targetList.ClearAll();
            RemoveListeners();
            _childBindings.Clear();
        }
        if (_formulaExpressionString != string.Empty)
        {
            _expression = ParseFormulaExpression(_formulaExpressionString);
        }
    }
    /// <summary>
    /// Same rebuild as ReparseFormula, followed by Reset, which may commit the value.
    /// </summary>
    internal void ReparseAndRecalculate()
    {
        if (_formulaExpressionString != string.Empty)
        {
            _targetList.ClearAll();
            RemoveListeners();
            _childBindings.Clear();
        }
        if (_formulaExpressionString != string.Empty)
        {
            _expression = ParseFormulaExpression(_formulaExpressionString);
            ((IResettable)this).Reset();
        }
    }
    public Control Control
    {
        get
        {
            return _control;
        }
    }

    /// <summary>
    /// Reads the provider's setting, not the _autoCalculate field; Reset consults both.
    /// </summary>
    public bool AutoCalculate
    {
        get
        {
            return _provider.AutoCalculate;
        }
    }

    /// <summary>
    /// A parent ignores its own flag and is true as soon as any child reports an error. A binding
    /// without children reports the flag that the last exception or value change left.
    /// </summary>
    public bool HasError
    {
        get
        {
            if (_childBindings.Count == 0)
            {
                return _calculationFormula; 
            }

            foreach (FormulaBinding child in _childBindings)
            {
                if (child.HasError)
                {
                    return true;
                }
            }
            return false;
        }
    }
    /// <summary>
    /// For a parent, returns the LastError of the first child in error, or null when none is in
    /// error.
    /// </summary>
    public Exception LastError
    {
        get
        {
            if(_childBindings.Count == 0)
            {
                return _exception; 
            }

            foreach (FormulaBinding child in _childBindings)
            {
                if (child.HasError)
                {
                    return child.LastError;
                }
            }
            return null;
        }
    }
    /// <summary>
    /// Evaluates the expression and writes the result into the innermost property of the target
    /// chain. It does nothing when no target was resolved. Failures inside the inner try raise
    /// CalculateException instead of propagating, and tracking is restored in the finally block.
    /// </summary>
    public void CommitValue()
    {
        if(_invokeOnChangedTarget != null)
        {
            // Tracking is switched off for the commit only when the provider should calculate and
            // tracking was on. The finally block restores the saved value and clears tracking, but
            // only if ShouldCalculate is still true.
            bool oldValue = _provider.TrackingEnabled;
            if (_provider.ShouldCalculate() & oldValue)
            {
                _provider.TrackingEnabled = false;
            }

            try
            {
                bool eventInvoked = false;
                // ValidateFormulaCycle can report through the ref flag that the commit must not go
                // on; the method then returns at once.
                _provider.ValidateFormulaCycle(this, ref eventInvoked);

                if (eventInvoked)
                {
                    return;
                }

                // If the provider already marks this control as calculating, the method returns
                // without writing.
                if (_provider.ShouldCalculate() && _provider.IsCalculating(Control))
                {
                    eventInvoked = true;
                    return;
                }

                // Throws ParseException if the property name no longer resolves. This throw is
                // outside the inner try, so it propagates after the finally block instead of
                // raising CalculateException.
                CreateTarget(this._expressionString, true);

                // Walks down to the leaf binding that owns the property to write. For "Size.Width"
                // that is the Width binding under the Size binding.
                PropertyBinding target = _invokeOnChangedTarget;
                for (; target.Child != null; target = (PropertyBinding)target.Child)
                {
                }
                
                try
                {
                    // The head binding forwards GetValue down its child chain, so this reads the
                    // leaf property's current value.
                    object previousValue = _invokeOnChangedTarget.GetValue();
                    object newValue = ((IResettable)this).GetValue();

                    // Handlers may replace Value, and the replaced value is the one written.
                    BeforeSettingPropertyValueEventArgs ePropertyChanging =
                        new BeforeSettingPropertyValueEventArgs(target.Source, target.Property, newValue);
                    OnBeforeSettingPropertyValue(this, ePropertyChanging);

                    newValue = ePropertyChanging.Value; 
                    // A CalcError result is turned into an exception so that it reaches the catch
                    // below and raises CalculateException.
                    if (newValue is CalcError)
                    {
                        Exception ex = new Exception(newValue.ToString());
                        throw ex;
                    }
                    // Converts the value to the property type, for example a double 3.0 to an int
                    // 3. A value that cannot convert, such as "abc" to int, throws and goes to the
                    // catch.
                    newValue = Convert.ChangeType(newValue, target.Property.PropertyType);
                    target.Property.SetValue(target.Source, newValue);

                    // Writing into a boxed struct changes only that box, so UpdateValue must push
                    // it back into its owner.
                    UpdateValue(target);

                    // Clears the error flag and raises Changed before the dependents are
                    // recalculated.
                    OnValueChanged(this, new System.EventArgs());
                    _provider.RecalculateDependents(Control);

                    // CompareValues gives the absolute numeric difference. With previous 1.0, new
                    // 1.0005 and Tolerance 0.001, the difference 0.0005 is below the tolerance, so
                    // the control is marked as calculating.
                    if (CompareValues(previousValue, newValue) < _provider.Tolerance)
                    {
                        _provider.SetCalculating(Control, true);
                    }
                }
                catch (Exception ex)
                {
                    // Any failure in evaluation, a handler, conversion or the property set lands
                    // here. It records the error, raises CalculateException and marks the control
                    // as calculating.
                    CalculateExceptionEventArgs e = new CalculateExceptionEventArgs(ex, _control);
                    OnCalculateException(this, e);
                    _provider.SetCalculating(Control, true);
                }

            }
            finally
            {
                if (_provider.ShouldCalculate())
                {
                    _provider.TrackingEnabled = oldValue;
                    _provider.ClearTracking();
                }
            }
        }
    }
    /// <summary>
    /// A binding without children returns the controls behind its own registry. A parent returns
    /// the union of what its children return.
    /// </summary>
    public ControlSet GetDependentControls()
    {
        if(_childBindings.Count == 0)
        {
            return GetTargetListCore();
        }
        ControlSet list = new ControlSet();
        foreach (FormulaBinding child in _childBindings)
        {
            ControlSet childList = child.GetDependentControls();
            foreach (Control c in childList)
            {
                list.Add(c);
            }
        }
        return list;
    }
    /// <summary>
    /// Only registered bindings whose source is a Control are included.
    /// </summary>
    private ControlSet GetTargetListCore()
    {
        if (_targetList == null)
        {
            return new ControlSet();
        }

        ControlSet list = new ControlSet();
        foreach (PropertyBinding target in _targetList)
        {
            Control c = target.Source as Control;
            if (c != null)
            {
                list.Add(c);
            }
        }
        return list;
    }

    /// <summary>
    /// Lock-free subscription. It combines with the current delegate and swaps it in by
    /// compare-exchange, and retries if another thread changed the field between the read and the
    /// swap. The other events below use the same loop.
    /// </summary>
    public event QueryValueHandler QueryValue
    {
        add
        {
            QueryValueHandler target = _onQueryValue;
            QueryValueHandler orig;
            QueryValueHandler value2;
            do
            {
                orig = target;
                value2 = (QueryValueHandler)Delegate.Combine(orig, value);
                target = Interlocked.CompareExchange(ref _onQueryValue, value2, orig);
            }
            while (target != orig);
        }
        remove
        {
            QueryValueHandler target = _onQueryValue;
            QueryValueHandler orig;
            QueryValueHandler value2;
            do
            {
                orig = target;
                value2 = (QueryValueHandler)Delegate.Remove(orig, value);
                target = Interlocked.CompareExchange(ref _onQueryValue, value2, orig);
            }
            while (target != orig);
        }
    }
    /// <summary>
    /// Also serves as the handler a parent attaches to each child, so a child's name queries are
    /// answered by the parent's subscribers.
    /// </summary>
    void OnQueryValue(object sender, QueryValueEventArgs e)
    {
        if(_onQueryValue != null)
        {
            _onQueryValue(sender, e);
        }
    }

    public event BeforeSettingPropertyValueHandler BeforeSettingPropertyValue
    {
        add
        {
            BeforeSettingPropertyValueHandler target = _onBeforeSettingPropertyValue;
            BeforeSettingPropertyValueHandler orig;
            BeforeSettingPropertyValueHandler value2;
            do
            {
                orig = target;
                value2 = (BeforeSettingPropertyValueHandler)Delegate.Combine(orig, value);
                target = Interlocked.CompareExchange(ref _onBeforeSettingPropertyValue, value2, orig);
            }
            while (target != orig);
        }
        remove
        {
            BeforeSettingPropertyValueHandler target = _onBeforeSettingPropertyValue;
            BeforeSettingPropertyValueHandler orig;
            BeforeSettingPropertyValueHandler value2;
            do
            {
                orig = target;
                value2 = (BeforeSettingPropertyValueHandler)Delegate.Remove(orig, value);
                target = Interlocked.CompareExchange(ref _onBeforeSettingPropertyValue, value2, orig);
            }
            while (target != orig);
        }
    }
    /// <summary>
    /// Public, and also attached to children by the parent, so a child's pending value passes
    /// through the parent's handlers too.
    /// </summary>
    public void OnBeforeSettingPropertyValue(object sender, BeforeSettingPropertyValueEventArgs e)
    {
        if (_onBeforeSettingPropertyValue != null)
        {
            _onBeforeSettingPropertyValue(sender, e);
        }
    }

    public event CalculateExceptionHandler CalculateException
    {
        add
        {
            CalculateExceptionHandler target = _onCalculateException;
            CalculateExceptionHandler orig;
            CalculateExceptionHandler value2;
            do
            {
                orig = target;
                value2 = (CalculateExceptionHandler)Delegate.Combine(orig, value);
                target = Interlocked.CompareExchange(ref _onCalculateException, value2, orig);
            }
            while (target != orig);
        }
        remove
        {
            CalculateExceptionHandler target = _onCalculateException;
            CalculateExceptionHandler orig;
            CalculateExceptionHandler value2;
            do
            {
                orig = target;
                value2 = (CalculateExceptionHandler)Delegate.Remove(orig, value);
                target = Interlocked.CompareExchange(ref _onCalculateException, value2, orig);
            }
            while (target != orig);
        }
    }

    /// <summary>
    /// Records the flag and the exception before notifying. When relayed from a child, the parent
    /// records them on itself as well.
    /// </summary>
    public void OnCalculateException(object sender, CalculateExceptionEventArgs e)
    {
        _calculationFormula = true;
        _exception = e.Exception;
        if (_onCalculateException != null)
        {
            _onCalculateException(sender, e);
        }
    }

    public event EventHandler Changed
    {
        add
        {
            EventHandler target = _onChanged;
            EventHandler orig;
            EventHandler value2;
            do
            {
                orig = target;
                value2 = (EventHandler)Delegate.Combine(orig, value);
                target = Interlocked.CompareExchange(ref _onChanged, value2, orig);
            }
            while (target != orig);
        }
        remove
        {
            EventHandler target = _onChanged;
            EventHandler orig;
            EventHandler value2;
            do
            {
                orig = target;
                value2 = (EventHandler)Delegate.Remove(orig, value);
                target = Interlocked.CompareExchange(ref _onChanged, value2, orig);
            }
            while (target != orig);
        }
    }
    /// <summary>
    /// Clears the error flag before raising Changed; it is used both on a commit and when relayed
    /// from children.
    /// </summary>
    public void OnValueChanged(object sender, EventArgs e)
    {
        _calculationFormula = false;
        if(_onChanged != null)
        {
            _onChanged(sender, e);
        }
    }

    /// <summary>
    /// Empty parts are dropped, so "X = 1;;" is one formula and an empty string returns null. For
    /// "Text = A + 1;Tag = B" it creates two children, each with one formula, and returns null so
    /// the parent evaluates nothing itself. Children of an initializing parent get BeginInit first,
    /// so they also only store their text.
    /// </summary>
    Expression ParseFormulaExpression(string expressionString)
    {
        string[] expressions;

        expressions = expressionString.Split(new string[] { SEPARETOR }, StringSplitOptions.RemoveEmptyEntries);
        if(expressions.Length == 0)
        {
            return null;
        }
        else if(expressions.Length == 1)
        {
            return ParseExpression(expressions[0]);
        }

        //multi formulas.
        for(int i = 0 ; i < expressions.Length ; i++)
        {
            FormulaBinding f = new FormulaBinding(_control, _functions, _names, _dic, _autoCalculate, null, _provider);
            if (_isInitialized)
            {
                f.BeginInit();
            }
            f.Formula = expressions[i];
            _childBindings.Add(f);
        }
        // Subscribed only after every child exists. Anything a child raised during its own Formula
        // set, including a commit from its Reset, was not relayed to the parent.
        AddOnValueChangedEvents();

        return null;
    }

    /// <summary>
    /// Attaches the parent's relay methods to all four events of each child.
    /// </summary>
    void AddOnValueChangedEvents()
    {
        foreach (FormulaBinding child in _childBindings)
        {
            child.BeforeSettingPropertyValue +=
                new BeforeSettingPropertyValueHandler(OnBeforeSettingPropertyValue);
            child.QueryValue += new QueryValueHandler(OnQueryValue);
            child.CalculateException += new CalculateExceptionHandler(OnCalculateException);
            child.Changed += new EventHandler(OnValueChanged);
        }
    }
    /// <summary>
    /// Removing with newly created delegates works because delegate equality compares the target
    /// and the method.
    /// </summary>
    void RemoveListeners()
    {
        foreach (FormulaBinding child in _childBindings)
        {
            child.BeforeSettingPropertyValue -=
                new BeforeSettingPropertyValueHandler(OnBeforeSettingPropertyValue);
            child.QueryValue -= new QueryValueHandler(OnQueryValue);
            child.CalculateException -= new CalculateExceptionHandler(OnCalculateException);
            child.Changed -= new EventHandler(OnValueChanged);
        }
    }

    /// <summary>
    /// Splits at the first '=': the left side is the property name and everything after it is the
    /// expression. For "Size.Width = A.Value * 2", _expressionString becomes "Size.Width", the
    /// target is resolved without throwing, and "A.Value" is registered. Text without '=' throws
    /// ParseException. While initialization is pending it returns null without parsing.
    /// </summary>
    Expression ParseExpression(string exp)
    {
        if(_isInitialized)
        {
            return null;
        }
        int index = exp.IndexOf('=');
        if(index < 0)
        {
            throw new FarPoint.Win.Spread.Model.ParseException(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidExpressionFormat"));
        }
        string propertyName = exp.Substring(0, index).Trim();
        _expressionString = propertyName;
        CreateTarget(propertyName, false);
        FarPoint.Win.Spread.Model.Parser parser = new FarPoint.Win.Spread.Model.Parser();
        Expression expression = parser.ParseExpression(exp.Substring(index + 1), _functions, _names);
        CheckParseResult(expression);
        return expression;
    }

    /// <summary>
    /// Prefixes the control's name, so "Text" on a control named textBox1 becomes "textBox1.Text",
    /// and an empty name gives just "textBox1", which binds the default property. At parse time it
    /// does not throw; an unresolved target stays null and CommitValue then does nothing.
    /// </summary>
    void CreateTarget(string propertyName, bool throwExceptionOnError)
    {
        string name = Control.Name;
        if (propertyName.Length > 0)
        {
            name += string.Format(".{0}", propertyName);
        }

        _invokeOnChangedTarget = CreateControlFormulaControl(name);
        if (throwExceptionOnError && _invokeOnChangedTarget == null)
        {
            throw new FarPoint.Win.Spread.Model.ParseException(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidPropertyName"));
        }
    }
    /// <summary>
    /// Walks upward while the current source is a value type. Each boxed struct is written back
    /// into its parent's property; for "Size.Width", the modified Size box is assigned back to the
    /// control's Size.
    /// </summary>
    void UpdateValue(PropertyBinding target)
    {
        PropertyBinding invokeTarget = target;
        PropertyBinding target1 = null;
        while (invokeTarget.Source is System.ValueType && invokeTarget.Parent != null)
        {
            target1 = (PropertyBinding)invokeTarget.Parent;
            target1.Property.SetValue(target1.Source, invokeTarget.Source);
            invokeTarget = target1;
        }
    }
    /// <summary>
    /// Recurses through parentheses, operators, range ends and function arguments to reach every
    /// NameExpression. A name that is neither in _names nor already registered gets a
    /// PropertyBinding. A name that does not resolve is left unregistered, and ResolveName later
    /// yields CalcError.Name for it.
    /// </summary>
    void CheckParseResult(Expression expression)
    {
        while (expression is ParenthesesExpression)
        {
            ParenthesesExpression p = (ParenthesesExpression)expression;
            expression = p.Arg;
        }
        if (expression is UnaryOperatorExpression)
        {
            UnaryOperatorExpression e = (UnaryOperatorExpression)expression;
            CheckParseResult(e.Arg);
        }
        else if (expression is BinaryOperatorExpression)
        {
            BinaryOperatorExpression e = (BinaryOperatorExpression)expression;
            CheckParseResult(e.Arg0);
            CheckParseResult(e.Arg1);
        }
        else if (expression is MultiRangeExpression)
        {
            MultiRangeExpression e = (MultiRangeExpression)expression;
            CheckParseResult(e.FirstReference);
            CheckParseResult(e.LastReference);
        }
        else if (expression is FunctionExpression)
        {
            FunctionExpression e = (FunctionExpression)expression;
            FunctionInfo f = e.Function;
            object[] args = new object[e.ArgCount];
            for (int i = 0; i < args.Length; i++)
            {
                CheckParseResult(e.GetArg(i));
            }
        }
        else if (expression is NameExpression)
        {
            NameExpression clrExpression = (NameExpression)expression;
            if (_names.Contains(clrExpression.Name))
            {
                return;
            }
            // Checking the trimmed key first keeps a name repeated in "A + A" from being bound
            // twice.
            IResettable target = _targetList.GetTarget(clrExpression.Name.Trim());
            if (target == null)
            {
                PropertyBinding f = CreateFormulaControl(clrExpression.Name);
                if (f != null)
                {
                    _targetList.AddTarget(clrExpression.Name.Trim(), f);
                }


            }
        }

    }

    /// <summary>
    /// The first segment is a control name searched recursively on the form, and the first match is
    /// used. "Name" binds its default property and "Name.Prop" binds that property. Longer paths
    /// build a chain through TargetExists. Property lookup ignores case, and any missing piece
    /// returns null.
    /// </summary>
    PropertyBinding CreateFormulaControl(string propertyName)
    {
        if (_control == null || propertyName == null)
        {
            return null;
        }

        Form f = FindForm(_control);
        string[] props = propertyName.Split('.');
        if (f == null || props.Length == 0)
        {
            return null;
        }
        if (props.Length == 1)
        {
            Control[] children = f.Controls.Find(props[0], true);
            if (children.Length == 0)
            {
                return null;
            }

            return new PropertyBinding(children[0], _dic, _autoCalculate);
        }
        if (props.Length == 2)
        {
            Control[] children = f.Controls.Find(props[0], true);
            if (children.Length == 0)
            {
                return null;
            }

            PropertyDescriptor pd = TypeDescriptor.GetProperties(children[0])
                .Find(props[1], true);
            if (pd == null)
            {
                return null;
            }
            return new PropertyBinding(children[0], _dic, _autoCalculate, pd);
        }

        //for deep trace needed
        Control[] firstSubReferences = f.Controls.Find(props[0], true);
        if (firstSubReferences.Length == 0)
        {
            return null;
        }
        PropertyDescriptor firstPD = TypeDescriptor.GetProperties(firstSubReferences[0])
            .Find(props[1], true);
        if (firstPD == null)
        {
            return null;
        }
        PropertyBinding firstChild = new PropertyBinding(firstSubReferences[0], _dic, _autoCalculate, firstPD);

        PropertyBinding secondChild = TargetExists(firstChild, props, 1);
        if (secondChild == null)
        {
            return null;
        }


        return firstChild;
    }

    /// <summary>
    /// Resolves like CreateFormulaControl, except that the first segment is not looked up: the path
    /// always starts at this binding's own control, whose name CreateTarget put there.
    /// </summary>
    PropertyBinding CreateControlFormulaControl(string propertyName)
    {
        if (_control == null || propertyName == null)
        {
            return null;
        }

        Form f = FindForm(_control);
        string[] props = propertyName.Split('.');
        if (f == null || props.Length == 0)
        {
            return null;
        }
        if (props.Length == 1)
        {

            return new PropertyBinding(_control, _dic, _autoCalculate);
        }
        if (props.Length == 2)
        {

            PropertyDescriptor pd = TypeDescriptor.GetProperties(_control)
                .Find(props[1], true);
            if (pd == null)
            {
                return null;
            }
            return new PropertyBinding(_control, _dic, _autoCalculate, pd);
        }

        //for deep trace needed
        PropertyDescriptor firstPD = TypeDescriptor.GetProperties(_control)
            .Find(props[1], true);
        if (firstPD == null)
        {
            return null;
        }
        PropertyBinding firstChild = new PropertyBinding(_control, _dic, _autoCalculate, firstPD);

        PropertyBinding secondChild = TargetExists(firstChild, props, 1);
        if (secondChild == null)
        {
            return null;
        }


        return firstChild;
    }

    /// <summary>
    /// In a designer, the root component of the design host counts as the form; at run time
    /// Control.FindForm is used. Either can yield null.
    /// </summary>
    Form FindForm(Control c)
    {
        IDesignerHost designer = c.Container as IDesignerHost;
        if(designer != null)
        {
            return designer.RootComponent as Form;
        }
        
        return c.FindForm();
    }

    /// <summary>
    /// Builds bindings for objs[index + 1] onward, each reading its source from the parent's
    /// current property value, and returns the binding directly under the parent. For
    /// {"p","Size","Width"} at index 1 it reads p.Size and binds Width on that value. A null value
    /// or a missing property returns null. It uses only the run-time FindForm, so it returns null
    /// when the control is not on a form.
    /// </summary>
    PropertyBinding TargetExists(PropertyBinding parent, string[] objs, int index)
    {
        if(_control == null)
        {
            return null;
        }
        Form f = _control.FindForm();
        if (f == null || objs == null || objs.Length == 0)
        {
            return null;
        }
        int targetCount = objs.Length - index;
        if (targetCount < 2) 
        {
            return null;
        }

        if(targetCount == 2)
        {
            object sourceObj = parent.Property.GetValue(parent.Source);
            if (sourceObj == null)
            {
                return null;
            }

            PropertyDescriptor pd = TypeDescriptor.GetProperties(sourceObj)
                .Find(objs[index + 1], true);
            if (pd == null)
            {
                return null;
            }
            return new PropertyBinding(sourceObj, _dic, _autoCalculate, pd, parent);
        }
        else
        {
            object sourceObj = parent.Property.GetValue(parent.Source);
            if (sourceObj == null)
            {
                return null;
            }

            PropertyDescriptor pd = TypeDescriptor.GetProperties(sourceObj)
                .Find(objs[index + 1], true);
            if (pd == null)
            {
                return null;
            }
            PropertyBinding child = new PropertyBinding(sourceObj, _dic, _autoCalculate, pd, parent);
            PropertyBinding targetObj = TargetExists(child, objs, index + 1);
            if (targetObj == null)
            {
                return null;
            }

            return child;

        }
    }


    /// <summary>
    /// Recursive evaluator that returns plain objects. Errors travel as CalcError values, and an
    /// InvalidCastException from an operator or function becomes CalcError.Value. An unknown node
    /// type throws.
    /// </summary>
    object EvaluateStringValue(Expression exp)
    {
        while (exp is ParenthesesExpression)
        {
            ParenthesesExpression p = (ParenthesesExpression)exp;
            exp = p.Arg;
        }
        if (exp is DoubleExpression)
        {
            DoubleExpression d = (DoubleExpression)exp;
            return d.Value;
        }
        if (exp is BooleanExpression)
        {
            BooleanExpression b = (BooleanExpression)exp;
            return b.Value;
        }
        else if (exp is StringExpression)
        {
            StringExpression s = (StringExpression)exp;
            return s.Value;
        }
        else if (exp is ErrorExpression)
        {
            ErrorExpression e = (ErrorExpression)exp;
            return e.Value;
        }
        else if (exp is ArrayExpression)
        {
            ArrayExpression e = (ArrayExpression)exp;
            return e.Value;
        }
        else if (exp is MissingArgumentExpression)
        {
            MissingArgumentExpression e = (MissingArgumentExpression)exp;
            return e.Value;
        }
        else if (exp is BoundReferenceExpression)
        {
            BoundReferenceExpression r = (BoundReferenceExpression)exp;
            return r.Target;
        }
        else if (exp is LiteralValueExpression)
        {
            LiteralValueExpression r = (LiteralValueExpression)exp;
            return r.Value;
        }
        else if (exp is UnaryOperatorExpression)
        {
            UnaryOperatorExpression e = (UnaryOperatorExpression)exp;

            // An error operand is returned as is, and a missing argument becomes
            // CalcError.NotAvailable.
            object o = EvaluateStringValue(e.Arg);
            if (o is CalcError)
            {
                return o;
            }
            else if (o is CalcMissingArgument)
            {
                return CalcError.NotAvailable;
            }

            object retValue;
            try
            {
                retValue = e.Operator.Evaluate(o);
            }
            catch (InvalidCastException)
            {
                retValue = CalcError.Value;
            }
            return retValue;
        }
        else if (exp is BinaryOperatorExpression)
        {
            BinaryOperatorExpression e = (BinaryOperatorExpression)exp;

            // Both operands are evaluated before any check, and when both are errors the left one
            // is returned.
            object o0 = EvaluateStringValue(e.Arg0);
            object o1 = EvaluateStringValue(e.Arg1);

            if (o0 is CalcError)
            {
                return o0;
            }
            else if (o0 is CalcMissingArgument)
            {
                return CalcError.NotAvailable;
            }

            if (o1 is CalcError)
            {
                return o1;
            }
            else if (o1 is CalcMissingArgument)
            {
                return CalcError.NotAvailable;
            }

            object v;

            try
            {
                v = e.Operator.Evaluate(o0, o1);
            }
            catch (InvalidCastException)
            {
                v = CalcError.Value;
            }
            return v;
        }
        else if (exp is FunctionExpression)
        {
            FunctionExpression e = (FunctionExpression)exp;
            FunctionInfo f = e.Function;
            // The function is looked up by name only when the parser left it unbound, and the
            // argument-count check runs only on that path. Three arguments against MaxArgs 2 give
            // CalcError.Value.
            object[] args = new object[e.ArgCount];
            if (f == null)
            {
                f = GetFunctionInfo(e.FunctionName);
                if (f == null)
                    //No such function. 
                {
                    return CalcError.Name;
                }
                if (args.Length < f.MinArgs ||
                    f.MaxArgs < args.Length)
                //Illegal argument count.
                {
                    return CalcError.Value;
                }
            }
            // Arguments are evaluated left to right. The first error or missing argument that the
            // function does not accept ends the call before later arguments are evaluated.
            for (int i = 0; i < args.Length; i++)
            {
                args[i] = EvaluateStringValue(e.GetArg(i));
                if (!f.AcceptsError(i) && args[i] is CalcError)
                {
                    return args[i];
                }
                if (!f.AcceptsMissingArgument(i) && args[i] is CalcMissingArgument)
                {
                    return CalcError.NotAvailable;
                }
            }
            try
            {
                object retValue;

                retValue = f.Evaluate(args);

                return retValue;
            }
            catch (InvalidCastException)
            {
                return CalcError.Value;
            }
        }
        else if (exp is NameExpression)
        {
            NameExpression e = (NameExpression)exp;
            // Names are resolved again on each evaluation, so every commit reads current values.
            Expression newE = ResolveName(e.Name);
            if (newE == null)
            {
                return CalcError.Name;
            }
            return EvaluateStringValue(newE);

        }

        throw new Exception(SpreadResources.ResourceStrings2.GetString("RalraNo.UnsupportedExpressionType"));
    }

    /// <summary>
    /// Parses the string form of each value as a double, then replaces the result with an exact
    /// conversion for double, float, int, short, uint and ushort. A value that parses as neither
    /// counts as 0, so "abc" against 5 gives 5. The result is the absolute difference.
    /// </summary>
    static double CompareValues(object x, object y)
    {
        double fX = 0.0;
        double dummy;
        if (double.TryParse(Convert.ToString(x), out dummy))
        {
            fX = dummy;
        }

        double fY = 0.0;
        if (double.TryParse(Convert.ToString(y), out dummy))
        {
            fY = dummy;
        }

        if (x is double)
            fX = (double)x;
        else if (x is float)
            fX = (float)x;
        else if (x is int)
            fX = (int) x;
        else if (x is short)
            fX = (short)x;
        else if (x is uint)
            fX = (uint)x;
        else if (x is ushort)
            fX = (ushort)x;


        if (y is double)
            fY = (double)y;
        else if (y is float)
            fY = (float)y;
        else if (y is int)
            fY = (int)y;
        else if (y is short)
            fY = (short)y;
        else if (y is uint)
            fY = (uint)y;
        else if (y is ushort)
            fY = (ushort)y;


        return Math.Abs(fY - fX);

    }
    public FunctionInfo GetFunctionInfo(string functionName)
    {
        return (FunctionInfo)_functions[functionName];
    }

    /// <summary>
    /// Names in _names raise QueryValue, and the handler's Result is wrapped as a literal. A
    /// registered reference is answered with a newly built binding from CreateFormulaControl, not
    /// with the registered one. Anything else returns null, which the evaluator turns into
    /// CalcError.Name.
    /// </summary>
    public Expression ResolveName(string referenceName)
    {
        IResettable target;
        if (_names.Contains(referenceName))
        {
            QueryValueEventArgs e = new QueryValueEventArgs(referenceName);
            OnQueryValue(this, e);
            return new LiteralValueExpression(e.Result);
        }

        target = _targetList.GetTarget(referenceName.Trim());
        if (target != null)
        {
            IResettable t = CreateFormulaControl(referenceName);
            return new BoundReferenceExpression(t);

        }
        return null;
    }

    /// <summary>
    /// Returns at once when the constructor flag is true. Otherwise, when the provider's
    /// AutoCalculate is on, a parent resets each child and a binding without children commits.
    /// Nothing happens when AutoCalculate is off.
    /// </summary>
    void IResettable.Reset()
    {
        if (_autoCalculate)
        {
            return;
        }
        if (AutoCalculate)
        {
            if (_childBindings.Count > 0)
            {
                foreach (FormulaBinding child in _childBindings)
                {
                    ((IResettable)child).Reset();
                }
            }
            else
            {
                CommitValue();
            }
        }
    }
    /// <summary>
    /// A null expression, from empty, multi-part or deferred formulas, yields null.
    /// </summary>
    object IResettable.GetValue()
    {
        if (_expression == null)
        {
            return null;
        }
        return EvaluateStringValue(_expression);
    }
    public void BeginInit()
    {
        _isInitialized = true;
    }

    /// <summary>
    /// Children finish first, parsing and resetting their own formulas. The parent then clears its
    /// registry, leaves initialization, parses its stored text and runs Reset.
    /// </summary>
    public void EndInit()
    {
        foreach (FormulaBinding child in _childBindings)
        {
            child.EndInit();
        }

        if (_formulaExpressionString != string.Empty)
        {
            _targetList.ClearAll();
        }
        _isInitialized = false;
        _expression = ParseFormulaExpression(_formulaExpressionString);
        ((IResettable)this).Reset();
    }

    #region Dispose

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    ~FormulaBinding()
    {                              
        Dispose(false);            
    }
    /// <summary>
    /// Only the explicit Dispose call clears the registry; the finalizer path does nothing.
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (disposing)
        {
            _targetList.ClearAll();
            GC.SuppressFinalize(this);
        }
    }
    #endregion
}

#region class PropertyBinding
/// <summary>
/// Wraps one source object and one property descriptor. For dotted paths, bindings are linked
/// parent to child: GetValue reads at the leaf, and Reset travels up toward the head.
/// </summary>
class PropertyBinding : IResettable, IDisposable
{
    object _sourceObj;
    IResettable _parent;
    IResettable _child;
    PropertyDescriptor _pd;
    /// <summary>
    /// True only for a source that is not a Control, implements INotifyPropertyChanged and was
    /// given an explicit descriptor. AddEvent and RemoveEvent subscribe and unsubscribe only when
    /// it is set.
    /// </summary>
    bool _hasAttribute;
    ControlEventNameMap _dic;
    bool _autoCalculate = true;

    public PropertyBinding(object sourceValue, ControlEventNameMap dic, bool autoCalculate)
        : this(sourceValue, dic, autoCalculate,  null, null)
    {
    }
    public PropertyBinding(object sourceObj, ControlEventNameMap dic, bool autoCalculate, PropertyDescriptor pd)
        : this(sourceObj, dic, autoCalculate, pd, null)
    {
    }
    
    /// <summary>
    /// A null source or null map throws ArgumentNullException. A null descriptor falls back to the
    /// source's default property, which may itself be null. Given a parent, the new binding sets
    /// itself as that parent's Child, so a parent keeps the last child built for it.
    /// </summary>
    public PropertyBinding(object sourceObj, ControlEventNameMap dic, 
        bool autoCalculate, PropertyDescriptor pd, PropertyBinding parent)
    {
        if (sourceObj == null)
        {
            throw new ArgumentNullException("sourceObj");
        }
        if (dic == null)
        {
            throw new ArgumentNullException("controlEventNameDic");
        }
        
        _sourceObj = sourceObj;
        _dic = dic;
        _autoCalculate = autoCalculate;

        Control sourceObjAsControl = sourceObj as Control;
        if (sourceObjAsControl != null)
        {
            string eventName = dic.GetValueChangedEventName(sourceObjAsControl);
            if (eventName == string.Empty)
            {
                EventDescriptor ed = TypeDescriptor.GetDefaultEvent(sourceObjAsControl);
                if (ed != null)
                {
                    eventName = ed.Name;
                }

            }
        }
        else if (sourceObj is INotifyPropertyChanged && pd != null)
        {
            _hasAttribute = true;
        }
        this._pd = pd;
        if (this._pd == null)
        {
            this._pd = TypeDescriptor.GetDefaultProperty(sourceObj);
        }

        if (parent != null)
        {
            parent.Child = this;
        }
        _parent = parent;

        AddEvent();
    }

    public object Source
    {
        get
        {
            return _sourceObj;
        }
    }

    public IResettable Parent
    {
        get
        {
            return _parent;
        }
        set
        {
            _parent = value;
        }
    }

    public IResettable Child
    {
        get
        {
            return _child;
        }
        set
        {
            _child = value;
        }
    }

    public PropertyDescriptor Property
    {
        get
        {
            return _pd;
        }
    }

    #region IResettable Members

    /// <summary>
    /// Forwards up the chain. The head has no parent, so the call stops there without doing
    /// anything more.
    /// </summary>
    public void Reset()
    {
        if (_parent != null)
        {
            _parent.Reset();
        }
    }

    /// <summary>
    /// The leaf reads its own property; any other binding returns its child's value. A head on
    /// panel1.Size with a Width child returns the Width value.
    /// </summary>
    public object GetValue()
    {
        if (_child == null)
            return _pd.GetValue(_sourceObj);

        return _child.GetValue();
    }

    #endregion


    void AddEvent()
    {
        if (_hasAttribute)
        {
            INotifyPropertyChanged notify = _sourceObj as INotifyPropertyChanged;
            if (notify != null)
            {
                notify.PropertyChanged +=
                    new PropertyChangedEventHandler(SourcePropertyChanged);
            }
        }
    }
    void RemoveEvent()
    {
        if (_hasAttribute)
        {
            INotifyPropertyChanged notify = _sourceObj as INotifyPropertyChanged;
            if (notify != null)
            {
                notify.PropertyChanged -=
                    new PropertyChangedEventHandler(SourcePropertyChanged);
            }
        }
    }

    /// <summary>
    /// Only a change to the bound property's name triggers Reset; notifications about other
    /// properties are ignored.
    /// </summary>
    void SourcePropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == _pd.Name)
        {
            Reset();
        }
    }

    void OnCalculate(object sender, EventArgs e)
    {
        Reset();
    }

    #region Dispose

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    ~PropertyBinding()
    {
        Dispose(false);
    }
    /// <summary>
    /// An explicit Dispose unsubscribes from PropertyChanged; the finalizer path does nothing.
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (disposing)
        {
            RemoveEvent();
            GC.SuppressFinalize(this);
        }
    }
    #endregion
}

#endregion
