namespace FarPoint.Win.Spread
{
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml;
using System.Text;
    /// <include file='CookedDoc/BaseDataValidator.xml' path='doc/members/member[@name="class_BaseDataValidator"]/*'/>
    [Serializable()]
    public abstract class BaseDataValidator : GrapeCity.Spreadsheet.Win.SpreadDataValidator, ICloneable, ISerializable, IDeserializationCallback, ISerializeSupport, INamedObject, IRalraNoHost
    {
        [NonSerialized]
        RalraNo spread;
        
        /// <include file='CookedDoc/BaseDataValidator.xml' path='doc/members/member[@name="P_BaseDataValidator_Actions"]/*'/>
        [FpDescription("pd:CellValidator_Actions")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ValidateActionCollection Actions
        {
            // Created lazily so reading Actions never returns null; serialization code checks the
            // field directly so an unused collection is not allocated.
            get {
                if (actionCollection == null) {
                    actionCollection = new ValidateActionCollection(this);
                }
                return actionCollection;
            }
        }
        private ValidateActionCollection actionCollection;

        #region IDataValidator

        /// <include file='CookedDoc/BaseDataValidator.xml' path='doc/members/member[@name="M_BaseDataValidator_IsValid"]/*'/>
        protected internal sealed override bool IsValid(int rangeIndex, int row, int column, object value)
        {
            // A fresh context holding only cell coordinates and the edited value; no sheet view is
            // set, so no info request or actions run on this path.
            ValidateActionContext context = new ValidateActionContext();
            context.column = column;
            context.row = row;
            context.editValue = value;
        
            return Validate(context);
        }

        internal sealed override bool IsMatchedInternal(ref GrapeCity.Spreadsheet.Conditional.MatchData matchingData)
        {
            // in case conditions were already not matching, check no longer
            if(base.IsMatchedInternal(ref matchingData) == false)
                return false;

            // try casting to ValidateActionContext which was
            // already populated with the required context data.
            var SpreadValidateActionContext = GetContextData(matchingData);
            // A context already attached to the match data is reused so that values set by earlier
            // stages, such as the sheet view and original value, are kept; otherwise one is built
            // from the match data alone.
            ValidateActionContext context;
            if (SpreadValidateActionContext == null)
            {
                context = new ValidateActionContext(ref matchingData);
            }
            else
            {
                context = (ValidateActionContext)SpreadValidateActionContext;
            }

            // Check if it is enabled, if not, mark as matched (as outside validation rule)
            // in which case we won't evaluate any of the actions.
            if (this.Enabled == false)
            {
                // A disabled rule reports a match without touching validity or running actions.
                context.valid = context.valid; // => context.IsValid
                return true;
            }

            // Proceed with validation
            var value = Validate(context);

            // This cast will fail as base context's are created for rules
            // that apply to arbitrary spreadsheets.
            if (SpreadValidateActionContext == null)
            {
                // A context built here from raw match data has no sheet information, so the result
                // is computed but not recorded and no actions run.
                return true;
            }

            // expression is valid if inner expressions are valid and
            // the this::Validate() function is valid
            context.valid = context.valid && value;
            
            // Info handlers and actions run only when the context is marked suppressed; otherwise
            // the rule just records validity and reports a match.
            if (context.suppressed)
            {
                // Invoke CellValidateInfoNeeded event handler to retrieve
                // error message for validation
                if (context.sheetView != null  
                    && context.sheetView.SpreadViews != null)
                {
                    // One event object is shared by every view, so a handler on a later view sees
                    // ValidateInfo as set by an earlier one.
                    var ev = new CellValidateInfoNeededEventArgs(this, context, value);
                    foreach (SpreadView view in context.sheetView.SpreadViews)
                    {
                        // Views not attached to a control are skipped.
                        if (null == view.Owner)
                            continue;

                        view.Owner.OnCellValidateInfoNeeded(ev);
                    }

                    // A default message is supplied only on failure and only when no handler gave
                    // one, so a handler's text is never overwritten.
                    if (value == false && String.IsNullOrEmpty(context.ValidateInfo))
                        context.ValidateInfo = SpreadResources.ResourceStrings2.GetString("CellValidator_InvalidValue");
                }

                // Each action gets its own context copied from the shared one, so one action's
                // flags do not leak into the next except through the values copied back below.
                foreach (var action in Actions)
                {
                    // Note new context data structure
                    var actionContext = new ValidateActionContext();
                    actionContext.sheetView = context.sheetView;
                    // Actions see this rule's own result, not the combined validity stored on the
                    // context.
                    actionContext.valid = value;
                    actionContext.reasons = context.ValidateReasons;
                    actionContext.infoText = context.infoText;
                    actionContext.column = context.ColumnIndex;
                    actionContext.row = context.RowIndex;
                    actionContext.focusRetained = context.focusRetained;
                    actionContext.editValue = context.editValue;
                    actionContext.originalValue = context.originalValue;
                    actionContext.changed = context.changed;
                    actionContext.cellTable = context.cellTable;
                    actionContext.pendingActions = context.pendingActions;

                    // Run validate against action context
                    action.RunAction(actionContext);
                    
                    // update context flags with respect to validation action context
                    if (actionContext.pending)
                    {
                        // Focus is updated only when the action marked itself pending, so an
                        // action that does nothing leaves focus as a previous action set it.
                        context.focusRetained = actionContext.KeepFocus;
                    }
                    // The changed flag is overwritten by each action, so after the loop it
                    // reflects the last action; a changed value is carried into the next action's
                    // context.
                    context.changed = actionContext.ValueChanged;
                    if (context.changed)
                    {
                        context.editValue = actionContext.EditedValue;
                    }
                }
            } 
            // Always a match: validity travels on the context and is folded in by Apply, not by
            // this return value.
            return true;
        }

        /// <exclude/>
        protected internal sealed override bool Apply(ref GrapeCity.Spreadsheet.Conditional.MatchData matchingData, ref GrapeCity.Spreadsheet.DataValidationExecutedResult result)
        {
            var context = GetContextData(matchingData);
            var spreadValidateContext = context as ValidateActionContext;

            // Results of this rule's validation are ANDed into the shared result, so another
            // rule's failure is never cleared here.
            if (spreadValidateContext != null)
            {
                // Custom overriden validator 
                result.IsValid &= spreadValidateContext.IsValid;
            }

            // Returning false appears to tell the engine nothing further was applied; validity has
            // already been merged into result.
            return false;
        }

        /// <exclude/>
        protected internal virtual bool Validate(ValidateActionContext context)
        {
            // Default accepts every value; subclasses override this with the real check and set
            // context.valid.
            return true;
        }

        /// <exclude/>
        /// <summary>
        /// Creates a cloned copy of the current object.
        /// </summary>
        /// <returns>Returns a duplicate of the current object.</returns>
        /// <remarks>This function allows users to clone a RangeValidator object.</remarks>
        protected internal override GrapeCity.Spreadsheet.DataValidator Clone(GrapeCity.Spreadsheet.Conditional.ConditionalObjects<GrapeCity.Spreadsheet.DataValidator, GrapeCity.Spreadsheet.DataValidation, GrapeCity.Spreadsheet.DataValidationExecutedResult>.ConditionalObject targetConditionalObject, GrapeCity.CalcEngine.FormulaEngine originEngine, GrapeCity.CalcEngine.FormulaEngine targetEngine)
        {
            // Actions are cloned one by one into the copy, so the two validators never share
            // action instances.
            var validator = (BaseDataValidator)base.Clone();
            validator.name = Name;
            validator.enabled = Enabled; 
            foreach (var action in Actions)
            {
                validator.Actions.Add(action.Clone());
            }
              
            return validator;
        }

        /// <exclude/>
        /// <summary>
        /// Creates a cloned copy of the current object.
        /// </summary>
        /// <returns>Returns a duplicate of the current object.</returns>
        /// <remarks>This function allows users to clone a RangeValidator object.</remarks>
        object ICloneable.Clone()
        {
            // Null engine arguments are passed; the overrides here do not use them.
            return Clone(null, null, null);
        }
        #endregion

        #region ISerializable
        string name = string.Empty;
        bool enabled = true;

        /// <include file='CookedDoc/BaseDataValidator.xml' path='doc/members/member[@name="M_BaseDataValidator_#ctor"]/*'/>
        public BaseDataValidator()
        {}
        
        /// <include file='CookedDoc/BaseDataValidator.xml' path='doc/members/member[@name="P_BaseDataValidator_Name"]/*'/>
        [DefaultValue("")]
        [FpDescription("pd:CellValidator_Name")]
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                if (value != name)
                    name = value;
            }
        }

        /// <include file='CookedDoc/BaseDataValidator.xml' path='doc/members/member[@name="P_BaseDataValidator_Enabled"]/*'/>
        [DefaultValue(true)]
        [FpDescription("pd:CellValidator_Enabled")]
        public bool Enabled
        {
            get
            {
                return this.enabled;
            }
            set
            {
                if (value != this.enabled)
                    this.enabled = value;
            }
        }
        
        /// <summary>
        /// Written as the binary format version; the reader reads it but does not branch on it yet.
        /// </summary>
        const int SaveVersion = 1; // BaseDataValidator_saveVersion
        ValidateActionBase[] deserializedActions;

        /// <include file='CookedDoc/BaseDataValidator.xml' path='doc/members/member[@name="M_BaseDataValidator_#ctor(#System_Runtime_Serialization_SerializationInfo,#System_Runtime_Serialization_StreamingContext)"]/*'/>
        public BaseDataValidator(SerializationInfo info, StreamingContext context)
        {
            // Field names must match those written by GetObjectData exactly; a missing key makes
            // deserialization throw.
            int saveVersion = info.GetInt32("BaseDataValidator_saveVersion");
            
            // Actions are held aside and added in OnDeserialization, after the object graph is
            // complete, because the action objects may not be fully restored when this constructor
            // runs.
            deserializedActions = (ValidateActionBase[])info.GetValue("actions", typeof(ValidateActionBase[]));
            
            this.actionCollection = new ValidateActionCollection(this);

            this.name = info.GetString("_name");
            this.enabled = info.GetBoolean("_enabled");
        }

        /// <exclude/>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("BaseDataValidator_saveVersion", BaseDataValidator.SaveVersion);
            ValidateActionBase[] actions = null;
            // An empty collection is saved as a null array, and the reader accepts that.
            if (this.actionCollection != null && this.actionCollection.Count > 0)
            {
                actions = new ValidateActionBase[this.actionCollection.Count];
                for(int i = 0; i < this.actionCollection.Count; i++)
                {
                    actions[i] = this.actionCollection[i];
                }
            }
            info.AddValue("actions", actions);
            
            info.AddValue("_name", this.name);
            info.AddValue("_enabled", this.enabled);
        }

        /// <exclude/>
        public virtual void OnDeserialization(object sender)
        {
            // Clearing the pending array afterwards keeps a second callback from adding the
            // actions twice.
            if (deserializedActions != null)
            {
                for(int i = 0; i < deserializedActions.Length; i++)
                {
                    this.actionCollection.Add(deserializedActions[i]);
                }
                deserializedActions = null;
            }                            
        }
        #endregion

        #region ISerializeSupport
        /// <exclude/>
        /// <summary>
        /// Serializes an object to the XmlTextWriter object.
        /// </summary>
        /// <param name="w">XmlTextWriter object.</param>
        /// <returns>Returns true if the object was successfully serialized.</returns>
        /// <remarks>If the object contains other serializable objects, the serializing
        /// method for every such object must be called here to serialize it.</remarks>
        public virtual bool Serialize(XmlTextWriter w)
        {
            // Attributes must be written before any child element; a subclass calling this must do
            // so while the start tag is still open.
            w.WriteAttributeString("name", this.name);
            w.WriteAttributeString("enabled", this.enabled.ToString());

            if (this.actionCollection != null && this.actionCollection.Count > 0)
            {
                w.WriteStartElement("Actions");
                for (int i = 0; i < this.actionCollection.Count; i++)
                {
                    Serializer.SerializeObject(this.actionCollection[i], "Action", w, System.Reflection.Assembly.GetExecutingAssembly());
                }
                w.WriteEndElement();
            }

            return true;
        }				

        /// <exclude/>
        /// <summary>
        /// Deserializes an object from the XmlNodeReader object.
        /// </summary>
        /// <param name="r">XmlNodeReader object.</param>
        /// <returns>Returns true if the object was successfully serialized.</returns>
        /// <remarks>If the object contains other serializable objects, the serializing
        /// method for every such object must be called here to deserialize it.</remarks>
        public virtual bool Deserialize(XmlNodeReader r)
        {
            // mRead false means the nested deserializer has already moved the reader onto the next
            // node, so the next loop pass must not read again.
            bool mRead = true;
            bool nActionNeedToRead = false;
            object o = null;
            bool isFinished = false;

            // An empty element leaves name and enabled at their current values.
            if (r.IsEmptyElement)
            {
                return true;
            }

            this.name = r.GetAttribute("name");
            // Boolean.Parse throws if the attribute is missing or not "True"/"False".
            this.enabled = System.Boolean.Parse(r.GetAttribute("enabled"));

            // Only an Actions block (written first) is read here; without one the reader stays on
            // the validator's element, for a subclass's Deserialize reads on to its own elements.
            XmlNodeReader first = Serializer.CloneNodeReader(r);
            if (first == null || !first.Read() || first.MoveToContent() != XmlNodeType.Element || !first.Name.Equals("Actions"))
                return true;

            while (!isFinished)
            {
                if (mRead)
                {
                    if(!r.Read())
                        break;
                }
                else
                {
                    mRead = true;
                }

                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        // Starting an Actions block replaces any existing action collection, so
                        // loaded actions are never appended to old ones.
                        if (r.Name.Equals("Actions"))
                        {
                            nActionNeedToRead = true;
                            actionCollection = new ValidateActionCollection(this);
                        }
                        else if (nActionNeedToRead && r.Name.Equals("Action"))
                        {
                            o = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(ValidateActionBase));

                            if(o != null)
                            {
                                actionCollection.Add((ValidateActionBase)o);
                            }

                            mRead = false;
                        }
                        else if(!nActionNeedToRead)
                        {
                            // Any other element outside the Actions block ends the loop.
                            isFinished = true;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        if (nActionNeedToRead && r.Name.Equals("Actions"))
                        {
                            nActionNeedToRead = false;
                            // The loop stops at the closing Actions tag, so a subclass continues
                            // reading from the elements after it.
                            isFinished = true;
                        }
                        break;
                }
            }
            return true;
        }
        #endregion 
        /// <exclude/>
        RalraNo IRalraNoHost.SpreadControl
        {
            get
            {
                return this.spread;
            }
            set
            {
                this.spread = value;
            }
        }

		#region "internal usage only"
		/// <exclude/>
		internal override GrapeCity.CalcEngine.Expression GetCalcEngineExpression(GrapeCity.Spreadsheet.Conditional.ConditionalObjects<GrapeCity.Spreadsheet.DataValidator, GrapeCity.Spreadsheet.DataValidation, GrapeCity.Spreadsheet.DataValidationExecutedResult>.ConditionalObject targetConditionalObject, int rangeIndex)
		{
			return null;
		}
		/// <exclude/>
		internal override bool ContainFormula(int rangeIndex)
		{
			return false;
		}
		/// <exclude/>
		internal override GrapeCity.CalcEngine.Expression GetExpression(int rangeIndex)
		{
			return null;
		}
		/// <exclude/>
		internal override void SetExpression(int rangeIndex, GrapeCity.CalcEngine.Expression expression)
		{
		}
		#endregion "internal usage only"
	}
}
