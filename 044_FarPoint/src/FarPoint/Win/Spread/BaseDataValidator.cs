using System;
using System.Reflection;
using System.Runtime.Serialization;
using GcBase = GrapeCity.Spreadsheet.Win;

namespace FarPoint.Win.Spread
{
  /// <summary>
  /// The abstract base class for all data validators.
  /// </summary>
  [Serializable]
  public abstract class BaseDataValidator : GcBase.SpreadDataValidator, ICloneable, ISerializable, IDeserializationCallback, Spread.ISerializeSupport, FarPoint.Win.Spread.INamedObject, ISpreadHost
  {
    #region Field
    /// <summary>
    /// Stays empty rather than null by default, and is copied by Clone and by both forms of
    /// serialization.
    /// </summary>
    private string _name = string.Empty;
    private bool _enabled = true;
    private ValidateActionCollection _validateActions;
    private const int SAVE_VERSION = 1;
    private ValidateActionBase[] _validateActionsR;
    [NonSerialized]
    private RalraNo _owner;
    #endregion

    /// <summary>
    /// A collection of the <see cref="ValidateActionBase"/> instances that are associated with this validator.
    /// </summary>
    [FpDescription("pd:CellValidator_Actions")]
    [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
    public ValidateActionCollection Actions
    {
      get
      {
        // Created on first access so callers never get null. The deserialization constructor
        // creates it straight away, because OnDeserialization adds to it without this getter.
        if (this._validateActions == null)
        {
          this._validateActions = new ValidateActionCollection(this);
        }
        return this._validateActions;
      }
    }

    /// <summary>
    /// Determines whether the spread cell value is valid.
    /// </summary>
    /// <param name="context">
    /// An object that represents a validator and the related information.
    /// </param>
    /// <returns>
    /// <b>true</b> if the value of the validate-target cell is valid;
    /// otherwise, <b>false</b>.
    /// </returns>
    protected internal sealed override bool IsValid(int rangeIndex, int row, int column, object value)
    {
      // This path builds a bare context holding only the cell and the value. There is no sheet
      // view, so only Validate runs here and no actions are executed.
      ValidateActionContext ctx = new ValidateActionContext();
      ctx.column = column;
      ctx.row = row;
      ctx.editedValue = value;
      return Validate(ctx);
    }

    /// <summary>
    /// Processes any needed operations on the SpreadView referenced in the Validate method.
    /// </summary>
    /// <param name="context">
    /// An object that represents a validator and the related information.
    /// </param>
    internal sealed override bool IsMatchedInternal(ref GrapeCity.Spreadsheet.Conditional.MatchData matchingData)
    {
      //// Judge if this worksheet is appropriate
      if (!base.IsMatchedInternal(ref matchingData))
      {
        return false;
      }

      //// Judge the validation result
      GcBase.SpreadValidateActionContext gcCtx = this.GetContextData(matchingData);
      // The context either comes from the matching data, where it is shared by every validator
      // checking the same cell, or is built from the matching data when none is attached.
      ValidateActionContext ctx;
      if (gcCtx == null)
      {
        ctx = new ValidateActionContext(ref matchingData); 
      }
      else
      {
        ctx = (ValidateActionContext)gcCtx;
      }

      //// if this validation is enabled, Validate (always).
      //// if not, subsequent validation will not be performed by executingResult.IsValid value.
      if (!Enabled)
      {
        ctx.valid &= ctx.valid;
        return true;
      }

      // Validate may write ctx.valid itself, and the subclasses do. This validator's own result is
      // therefore kept separately in c.
      bool c = this.Validate(ctx);
      // Without attached context data there is nowhere to store results for actions, so only the
      // Validate call takes effect.
      if (gcCtx == null)
      {
        return true;
      }

      // Validity is combined with AND across the validators that share this context, so once one
      // fails the cell stays invalid.
      ctx.valid = (ctx.valid) && (c);

      //// execute actions
      if (ctx.flagJ)
      {
        if (ctx.sheetView != null && ctx.sheetView.SpreadViews != null)
        {
          // One event args object is shared by all views. Handlers can fill in ValidateInfo, and
          // the fallback check below then reads it.
          CellValidateInfoNeededEventArgs e2 = new CellValidateInfoNeededEventArgs(this, ctx, c);
          foreach (SpreadView view in ctx.sheetView.SpreadViews)
          {
            if (view.Owner != null)
            {
              view.Owner.OnCellValidateInfoNeeded(e2);
            }
          }

          // The default message is used only when this validator failed and no handler supplied
          // any text.
          if (c == false && string.IsNullOrEmpty(ctx.ValidateInfo) == true)
          {
            ctx.ValidateInfo = SpreadResources.HelpStrings.GetString("CellValidator_InvalidValue");
          }
        }

        foreach (ValidateActionBase action in this.Actions)
        {
          // Each action gets a fresh context copied from the shared one. Only KeepFocus and the
          // edited value are copied back afterwards.
          ValidateActionContext actionCtx = new ValidateActionContext();
          actionCtx.sheetView = ctx.sheetView;
          // Actions see this validator's own result c, not the validity combined with other
          // validators.
          actionCtx.valid = c;
          actionCtx.reasons = ctx.ValidateReasons;
          actionCtx.info = ctx.info;
          actionCtx.column = ctx.ColumnIndex;
          actionCtx.row = ctx.RowIndex;
          actionCtx.keepFocusFlag = ctx.keepFocusFlag;
          actionCtx.editedValue = ctx.editedValue;
          actionCtx.extraValue = ctx.extraValue;
          actionCtx.changed = ctx.changed;
          actionCtx.cellGrid = ctx.cellGrid;
          actionCtx.pending = ctx.pending;

          action.Execute(actionCtx);
          
          // KeepFocus
          if (actionCtx.flagK) // Set True only
          {
            // Copied back only when the action actually set KeepFocus, so an earlier action's
            // choice survives actions that leave it alone.
            ctx.keepFocusFlag = actionCtx.KeepFocus;
          }

          // EditedValue
          ctx.changed = actionCtx.ValueChanged; // if this flag is true, Edited Value have been changed
          // Each action is seeded from ctx.editedValue, so a value changed by one action is what
          // the next action receives.
          if (ctx.changed)
          {
            ctx.editedValue = actionCtx.EditedValue;
          }
        }
      }

      // Always reports a match once the worksheet check passed, so the engine goes on to call
      // Apply.
      return true;
    }

    protected internal sealed override bool Apply(ref GrapeCity.Spreadsheet.Conditional.MatchData matchingData, ref GrapeCity.Spreadsheet.DataValidationExecutedResult result)
    {
      GcBase.SpreadValidateActionContext gcCtx = this.GetContextData(matchingData);
      ValidateActionContext ctx = gcCtx as ValidateActionContext;
      if (ctx != null)
      {
        // ANDed into the overall result, so one invalid validator makes the whole result invalid.
        result.IsValid = result.IsValid && ctx.IsValid;
      }
      return false;
    }

    /// <summary>
    /// Determines whether the value of the spread cell is valid.
    /// </summary>
    /// <param name="context">
    /// An object that represents a validator and the related information.
    /// </param>
    /// <returns>
    /// <b>true</b> if the value of the validate-target cell is valid; otherwise, <b>false</b>.
    /// </returns>
    protected internal virtual bool Validate(ValidateActionContext context)
    {
      return true;
    }

    /// <summary>
    /// Creates a copy of this instance.
    /// </summary>
    /// <param name="targetConditionalObject">
    /// The ConditionalObject that is the source of the object to be copied.
    /// </param>
    /// <param name="originEngine">
    /// The self's FormulaEngine of the self's item that is the object to be copied.
    /// </param>
    /// <param name="targetEngine">
    /// The FormulaEngine of this conditional item that is the target to be pasted this instance.
    /// </param>
    /// <returns>
    /// Returns a copied object of this instance.
    /// </returns>
    protected internal override GrapeCity.Spreadsheet.DataValidator Clone(GrapeCity.Spreadsheet.Conditional.ConditionalObjects<GrapeCity.Spreadsheet.DataValidator, GrapeCity.Spreadsheet.DataValidation, GrapeCity.Spreadsheet.DataValidationExecutedResult>.ConditionalObject targetConditionalObject, GrapeCity.CalcEngine.FormulaEngine originEngine, GrapeCity.CalcEngine.FormulaEngine targetEngine)
    {
      // The base class creates the instance. Each action's Clone is added so the copy gets its own
      // action list.
      BaseDataValidator localCloneClass = (BaseDataValidator)base.Clone(targetConditionalObject, originEngine, targetEngine);
      localCloneClass.Name = this.Name;
      localCloneClass.Enabled = this.Enabled;
      foreach (ValidateActionBase action in this.Actions)
      {
        localCloneClass.Actions.Add(action.Clone());
      }
      return localCloneClass;
    }

    object ICloneable.Clone()
    {
      // Null arguments copy the validator outside of any conditional object or formula engine.
      return this.Clone(null, null, null);
    }

    /// <summary>
    /// Initializes a new instance of the BaseDataValidator class.
    /// </summary>
    public BaseDataValidator()
    {
    }

    #region Name
    /// <summary>
    /// Gets or sets the name of the validator.
    /// </summary>
    [System.ComponentModel.DefaultValue("")]
    [FpDescription("pd:CellValidator_Name")]
    public string Name
    {
      get { return this._name; }
      set
      {
        if (value != this._name)
        {
          this._name = value;
        }
      }
    }
    #endregion

    #region Enabled
    /// <summary>
    /// Gets or sets a value that determines whether the validator works.
    /// </summary>
    [System.ComponentModel.DefaultValue(true)]
    [FpDescription("pd:CellValidator_Enabled")]
    public bool Enabled
    {
      get { return this._enabled; }
      set
      {
        if (value != this._enabled)
        {
          this._enabled = value;
        }
      }
    }
    #endregion

    #region Serialize
    /// <summary>
    /// DeSerialzeのコンストラクタ
    /// </summary>
    /// <param name="info"></param>
    /// <param name="context"></param>
    public BaseDataValidator(SerializationInfo info, StreamingContext context)
    {
      // GetInt32 throws when the key is missing, so this entry must be present in the stream.
      int ver = info.GetInt32("BaseDataValidator_saveVersion");
        // Actions are parked in this array and only added to the collection in OnDeserialization,
        // once the whole object graph has been deserialized.
        this._validateActionsR = (ValidateActionBase[])info.GetValue("actions", typeof(ValidateActionBase[]));
        this._validateActions = new ValidateActionCollection(this);
        this._name = info.GetString("_name");
        this._enabled = info.GetBoolean("_enabled");
    }

    /// <summary>
    ///  このクラスをシリアライズ化するときに呼ばれる。
    /// </summary>
    /// <param name="info"></param>
    /// <param name="context"></param>
    public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      info.AddValue("BaseDataValidator_saveVersion", SAVE_VERSION);
      ValidateActionBase[] actions = null;
      // An empty collection is stored as null, and OnDeserialization skips null.
      if(_validateActions != null && _validateActions.Count > 0)
      {
        actions = new ValidateActionBase[_validateActions.Count];
        for(int i = 0; i < _validateActions.Count ; i++)
        {
          actions[i] = _validateActions[i];
        }
      }
      info.AddValue("actions", actions);
      info.AddValue("_name", this._name);
      info.AddValue("_enabled", this._enabled);
    }

    /// <summary>
    /// Supports settings validation actions
    /// </summary>
    /// <param name="sender">
    /// An object that represents a sender
    /// </param>
    public virtual void OnDeserialization(object sender)
    {
      if (_validateActionsR != null)
      {
        for (int i = 0; i < _validateActionsR.Length; i++)
        {
          _validateActions.Add(_validateActionsR[i]);
        }
        // Cleared so that a repeated callback does not add the same actions twice.
        _validateActionsR = null;
      }
    }

    /// <summary>
    /// Serializes the BaseDataValidator.
    /// </summary>
    /// <param name="w">
    /// The <see cref="System.Xml.XmlTextWriter"/> whose state indicates where to write to.
    /// </param>
    /// <returns>
    /// <b>true</b> if BaseDataValidator has been serialized; otherwise, <b>false</b>.
    /// </returns>
    public virtual bool Serialize(System.Xml.XmlTextWriter w)
    {
      // Attributes must be written before any child element of the current element.
      w.WriteAttributeString("name", _name);
      w.WriteAttributeString("enabled", _enabled.ToString());
      if (_validateActions != null && _validateActions.Count > 0)
      {
        w.WriteStartElement("Actions");
        for (int i = 0; i < _validateActions.Count; i++)
        {
          Serializer.SerializeObject(_validateActions[i], "Action", w, System.Reflection.Assembly.GetExecutingAssembly());
        }
        w.WriteEndElement();
      }
      return true;
    }

    /// <summary>
    /// Deserializes the BaseDataValidator.
    /// </summary>
    /// <param name="r">
    /// The <see cref="System.Xml.XmlNodeReader"/> whose state indicates where to read from.
    /// </param>
    /// <returns>
    /// <b>true</b> if BaseDataValidator has been deserialized; otherwise, <b>false</b>.
    /// </returns>
    public virtual bool Deserialize(System.Xml.XmlNodeReader r)
    {
      bool needToRead = true; //This flag is to prevent from reading to the next because of read action in the below while statement.
      bool inActions = false;
      object obj = null;
      bool done = false;

        
      // A self-closing element keeps the defaults, and no attributes are read from it.
      if (r.IsEmptyElement)
        return true;
        
      _name = r.GetAttribute("name");
      // Boolean.Parse throws if the attribute is missing. It accepts the "True"/"False" text that
      // Serialize writes.
      _enabled = Boolean.Parse(r.GetAttribute("enabled"));

      while (done == false)
      {
        if (needToRead)
        {
          if (! r.Read())
            break;
        }
        else   //Suppress to Read. this enable to process the read node after the executing of DeserializeObject.
          needToRead = true;
            
        switch (r.NodeType)
        {
          case System.Xml.XmlNodeType.Element:
            if (r.Name.Equals("Actions"))	//The BaseValidator has some ValidateActions until </Actions>.
            {
              inActions = true;
              // Replaces any existing actions rather than appending to them.
              _validateActions = new ValidateActionCollection(this);
            }
            else if(inActions && r.Name.Equals("Action"))
            {
              obj = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(ValidateActionBase));
              if(obj != null)
              {
                _validateActions.Add((ValidateActionBase)obj);
              }
              needToRead = false;
            }
            else if (!inActions)	// ValidateAction is not exists.
            {
              // The first unrelated element outside Actions ends the base part of the read. The
              // reader is left on that element.
              done = true;
            }
            break;

          case System.Xml.XmlNodeType.EndElement:
            if (inActions && r.Name.Equals("Actions")) //Check if it's Actions node
            {
              inActions = false;
              done = true;
            }
            break;
          case System.Xml.XmlNodeType.Text:
            break;
          default:
            break;
        }
      }
      return true;
    }
    #endregion

    #region Spread Member
	  /// <summary>
	  /// Gets or sets the <see cref="RalraNo" /> component associated with this validator.
	  /// </summary>
	  /// <value>The component associated with this validator.</value>
	  RalraNo ISpreadHost.Spread
	  {
		  get
		  {
			  return this._owner;
		  }
		  set
		  {
			  this._owner = value;
		  }
	  }

    internal override GrapeCity.CalcEngine.Expression GetCalcEngineExpression(GrapeCity.Spreadsheet.Conditional.ConditionalObjects<GrapeCity.Spreadsheet.DataValidator, GrapeCity.Spreadsheet.DataValidation, GrapeCity.Spreadsheet.DataValidationExecutedResult>.ConditionalObject conditionalObject, int index)
    {
      return null;
    }

    internal override bool ContainFormula(int index)
    {
      return false;
    }

    internal override GrapeCity.CalcEngine.Expression GetExpression(int index)
    {
      return null;
    }

    internal override void SetExpression(int index, GrapeCity.CalcEngine.Expression expression)
    {
    }

    #endregion


  }
}
