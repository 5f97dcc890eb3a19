/*
 * Holds one Model per dependent variable index, serialized as the Models XML array, and hands each
 * out as either a detached copy or the live instance. Handing out the live model ties its dirty
 * events, and those of its HB and logit settings, to the manager's own dirty flag. Validation
 * checks for an empty model before asking the model's QueryErrors.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using System.Linq;

using BRASATEC.Desktop.Application.Abstractions;
using BRASATEC.Desktop.Data.Mbc.Core;
using BRASATEC.Data.XmlSerializers.Core;

namespace BRASATEC.Desktop.Data.Mbc.Models
{
    [ExcludeFromCodeCoverage]
    public class ModelManager : IModelManager, ISupportDirtyEvents, ISupportErrorQueries
    {
        private bool bIsDirty;

        /// <summary>
        /// Keyed by dependent variable index, so there is at most one model per index.
        /// </summary>
        private Dictionary<int, Model> dicModels = new Dictionary<int, Model>();

        [XmlArray(ElementName = "Models")]
        public Model[] XmlModels
        {
            get { return dicModels.Values.ToArray(); }
            set 
            {
                // Replaces the whole set. A null array leaves it empty, and two models with the
                // same DependentVariable make Dictionary.Add throw.
                dicModels.Clear();
                if (value != null)
                {
                    foreach (Model mdl in value)
                    {
                        // Only the model's own dirty event is hooked here; its HB and logit
                        // settings are hooked when GetModel returns the live model.
                        mdl.DirtyChanged += (sender, e) => { if (e.IsDirty) SetDirty(); };
                        dicModels.Add(mdl.DependentVariable, mdl);
                    }
                }
            }
        }

        public bool IsModelValid(int iVariable, IVariableInfo varinfo, ref string[] astrErrors)
        {
            // A model counts as unspecified when it is missing, has no specs, or has exactly one
            // spec with independent variable -1 and no categories; all three cases give the same
            // single message.
            if (dicModels.ContainsKey(iVariable) == false || dicModels[iVariable].NumVariableSpecs == 0 ||
                (dicModels[iVariable].NumVariableSpecs == 1 && dicModels[iVariable].GetVariableSpecVariable(0) == -1 && dicModels[iVariable].GetVariableSpecCategories(0).Length == 0))
            {
                astrErrors = new string[] { "No independent variables have been specified in the model for this dependent variable.  Please specify a model on the Specify Models tab." };
                return false;
            }

            // Passed under the VariableInfo key, the same key that QueryErrors below reads.
            var dictErrorDependencies = new Dictionary<string, object>{ { "VariableInfo", varinfo } };
            ErrorQueryResultList errors = new ErrorQueryResultList(dicModels[iVariable].QueryErrors(dictErrorDependencies));
            astrErrors = errors.Select(e => e.Message).ToArray();
            return errors.Count == 0;
        }

        public IModel GetModel(int iVariable, IVariableInfo varinfo, bool bReadOnly)
        {
            if (bReadOnly)
            {
                if (dicModels.ContainsKey(iVariable) == false)
                {
                    throw new Exception("The model could not be found.");
                }

                // Round-trips through an XML string, so the caller gets a separate copy with no
                // event subscriptions, and edits do not reach the stored model.
                return XmlSerializer<Model>.ReadFromString(XmlSerializer<Model>.WriteToString(dicModels[iVariable], ""), "");
            }
            else
            {
                if (dicModels.ContainsKey(iVariable) == false)
                {
                    // Editing a variable that has no model creates an empty one and marks the
                    // manager dirty straight away.
                    dicModels[iVariable] = new Model { DependentVariable = iVariable };
                    SetDirty();
                }

                Model mdl = dicModels[iVariable];
                // Only transitions to dirty are forwarded; a model going clean does not clear the
                // manager.
                mdl.DirtyChanged += (sender, e) =>
                                        {
                                            if (e.IsDirty)
                                            {
                                                SetDirty();
                                            }
                                        };
                mdl.HBSettings.DirtyChanged += (sender, e) =>
                                        {
                                            if (e.IsDirty)
                                            {
                                                SetDirty();
                                            }
                                        };
                mdl.LogitSettings.DirtyChanged += (sender, e) =>
                                        {
                                            if (e.IsDirty)
                                            {
                                                SetDirty();
                                            }
                                        };
                // Lets the live model react when the variable info changes a variable's offstate
                // or type.
                varinfo.VariableOffstateChanged += mdl.VariableOffstateChanged;
                varinfo.VariableTypeChanged += mdl.VariableTypeChanged;
                return mdl;
            }
        }

        #region ISupportDirtyEvents Members

        public event DirtyEventHandler DirtyChanged;

        [XmlIgnore]
        public bool IsDirty { get { return bIsDirty; } }

        public void SetDirty()
        {
            bool bChanged = true;
            // The flag only ever becomes true here, and the event fires on every call, even when
            // the manager is already dirty.
            bIsDirty |= bChanged;

            if (DirtyChanged != null)
            {
                DirtyChanged(this, bIsDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
            }
        }

        public void ClearDirty()
        {
            bIsDirty = false;

            if (DirtyChanged != null)
            {
                DirtyChanged(this, bIsDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
            }
        }

        #endregion

        #region ISupportErrorQueries Members

        public IEnumerable<ErrorQueryResult> QueryErrors(IDictionary<string, object> dependencies)
        {
            IVariableInfo varinfo = (IVariableInfo)dependencies["VariableInfo"];
            ErrorQueryResultList errors = new ErrorQueryResultList();
            // Dependent variables without a model add no errors here, unlike IsModelValid, which
            // reports a missing model as an error.
            foreach (int iVar in varinfo.DependentVariables)
            {
                if (dicModels.ContainsKey(iVar))
                {
                    errors.AddRange(dicModels[iVar].QueryErrors(dependencies));
                }
            }
            return errors;
        }

        #endregion
    }
}
