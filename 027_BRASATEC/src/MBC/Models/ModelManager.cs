/*
 * Keeps one Model per dependent variable, keyed by that variable's index, and exposes them as an
 * array for XML persistence. GetModel either returns the stored model for editing, creating it if
 * absent and hooking its change events so edits mark the manager dirty, or returns a detached copy
 * made by an XML round trip. IsModelValid checks one variable's model and QueryErrors gathers
 * errors for every dependent variable that has a model. SetDirty and ClearDirty raise DirtyChanged
 * for the manager as a whole.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BRASATEC.Application;
using System.Xml.Serialization;
using BRASATEC.Data;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using BRASATEC.Data.MBC;
using BRASATEC.MBC.Logit;
using BRASATEC.MBC.HB;

namespace BRASATEC.MBC.Models
{
    public class ModelManager : IModelManager, ISupportDirtyEvents, ISupportErrorQueries
    {
        /// <summary>
        /// Keyed by each model's DependentVariable, so there is at most one model per variable.
        /// </summary>
        private Dictionary<int, Model> dicModels = new Dictionary<int, Model>();

        [XmlArray(ElementName = "Models")]
        public Model[] XmlModels
        {
            get
            {
                // Dictionary enumeration order is unspecified, so the saved array order should not
                // be relied on.
                return dicModels.Values.ToArray();
            }
            set
            {
                // Assignment replaces the whole collection; a null array leaves the manager empty.
                dicModels.Clear();

                if (value != null)
                {
                    foreach (Model m in value)
                    {
                        // Only a change to dirty is forwarded; a model being cleared does not
                        // clear the manager.
                        m.DirtyChanged += (sender, e) => { if (e.IsDirty) { SetDirty(); } };
                        // Add throws if two models in the array share a DependentVariable.
                        dicModels.Add(m.DependentVariable, m);
                    }
                }
            }
        }

        public bool IsModelValid(int iVariable, IVariableInfo varinfo, ref string[] astrErrors)
        {
            // A model counts as unspecified when missing, when it has no specs, or when its only
            // spec has variable -1 and no categories.
            if (!dicModels.ContainsKey(iVariable) || dicModels[iVariable].NumVariableSpecs == 0
                || (dicModels[iVariable].NumVariableSpecs == 1
                    && dicModels[iVariable].GetVariableSpecVariable(0) == -1
                    && dicModels[iVariable].GetVariableSpecCategories(0).Length == 0))
            {
                astrErrors = new string[] { "No independent variables have been specified in the model for this dependent variable.  Please specify a model on the Specify Models tab." };
                return false;
            }

            // Otherwise the model's own error query decides; astrErrors gets the texts and is
            // empty when the model is valid.
            ErrorQueryList errorList = new ErrorQueryList(dicModels[iVariable].QueryErrors(varinfo));

            astrErrors = errorList.Select(e => e.Text).ToArray();
            return errorList.Count == 0;
        }

        public IModel GetModel(int iVariable, IVariableInfo varinfo, bool bReadOnly)
        {

            // Add a new model if none exists
            if (!bReadOnly)
            {
                Model m = null;
                if (!dicModels.ContainsKey(iVariable))
                {
                    // Edit access creates the model on demand and marks the manager dirty because
                    // the collection changed.
                    m = new Model() { DependentVariable = iVariable };
                    dicModels[iVariable] = m;
                    SetDirty();
                }
                m = dicModels[iVariable];
                // Changes to the model or its HB and Logit settings all mark the manager dirty.
                m.DirtyChanged += (sender, e) => { if (e.IsDirty) { SetDirty(); } };
                m.HBSettings.DirtyChanged += (sender, e) => { if (e.IsDirty) { SetDirty(); } };
                m.LogitSettings.DirtyChanged += (sender, e) => { if (e.IsDirty) { SetDirty(); } };

                // Ensure that study designs are removed when a dependent variable is changed
                varinfo.VariableOffstateChanged += new VariableOffstateChangedHandler(m.VariableOffstateChanged);
                // The model is hooked to variable off-state and type changes so it can react when
                // its dependent variable changes.
                varinfo.VariableTypeChanged += new VariableTypeChangedHandler(m.VariableTypeChanged);
                return m;
            }
            else
            {
                if (!dicModels.ContainsKey(iVariable))
                {
                    // Read-only access never creates a model, so an unknown variable throws.
                    throw new Exception("The model could not be found.");
                }
                // Serializing and reading back gives an independent copy, so changes to it never
                // reach the stored model.
                string strClone = XmlSerializer<Model>.WriteToString(dicModels[iVariable], "");
                return XmlSerializer<Model>.ReadFromString(strClone, "");
            }
        }

        #region Implementation of ISupportDirtyEvents

        private DirtyEventHandler _DirtyChanged;
        /// <summary>
        /// The dirty flag is runtime state only and is not written to XML.
        /// </summary>
        [XmlIgnore]
        bool bIsDirty = false;

        /// <summary>
        /// Notifies other objects that this object has been changed.
        /// </summary>
        public event DirtyEventHandler DirtyChanged
        {
            [DebuggerStepThrough]
            add { DirtyEventHandler handler; do { handler = _DirtyChanged; } while (System.Threading.Interlocked.CompareExchange<DirtyEventHandler>(ref _DirtyChanged, (DirtyEventHandler)Delegate.Combine(handler, value), handler) != handler); }
            [DebuggerStepThrough]
            remove { DirtyEventHandler handler; do { handler = _DirtyChanged; } while (System.Threading.Interlocked.CompareExchange<DirtyEventHandler>(ref _DirtyChanged, (DirtyEventHandler)Delegate.Remove(handler, value), handler) != handler); }
        }

        /// <summary>
        /// If true, the data has changed and needs to be saved.
        /// </summary>
        [XmlIgnore]
        public bool IsDirty { [DebuggerNonUserCode] get { return bIsDirty; } }

        /// <summary>
        /// Notifies other objects that this object has been changed.
        /// </summary>
        public void SetDirty()
        {
            // DirtyChanged is raised on each call, even when the manager was already dirty.
            bIsDirty = true;

            if (_DirtyChanged != null)
            {
                _DirtyChanged(this, (bIsDirty) ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
            }
        }

        /// <summary>
        /// Notifies other objects that this object has had its dirty flag cleared.
        /// </summary>
        public void ClearDirty()
        {
            // Only the manager's flag is cleared; the models' own flags are left as they are.
            bIsDirty = false;

            if (_DirtyChanged != null)
            {
                _DirtyChanged(this, (bIsDirty) ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
            }
        }

        #endregion

        #region Implementation of ISupportErrorQueries

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "User data may not be specified before the page has loaded")]
        public IEnumerable<ErrorQueryInfo> QueryErrors(object obj = null)
        {
            // Anything that is not an IVariableInfo, null included, gives an empty error list.
            IVariableInfo varinfo = obj as IVariableInfo;

            ErrorQueryList errors = new ErrorQueryList();
            if (varinfo == null)
            {
                return errors;
            }

            // Only variables that varinfo lists as dependent are checked, and those without a
            // model are skipped rather than reported.
            foreach (int nDependentVar in varinfo.DependentVariables)
            {
                if (dicModels.ContainsKey(nDependentVar))
                {
                    errors.AddRange(dicModels[nDependentVar].QueryErrors(varinfo));
                }
            }
            return errors;
        }

        #endregion
    }
}
