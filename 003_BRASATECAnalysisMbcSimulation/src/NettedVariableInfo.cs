namespace BRASATEC.Analysis.Mbc.Simulation
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Serialization;

    using BRASATEC.Desktop.Application.Abstractions;

    /// <summary>
    /// The netted variables of a project, kept in the order added and found by label (labels are
    /// unique, compared without case).
    /// </summary>
    public class NettedVariableInfo : INettedVariableInfo, ISupportDirtyEvents
    {
        private readonly List<NettedVariable> _variables = new List<NettedVariable>();

        [XmlElement("Variable")]
        public NettedVariable[] XmlVariables
        {
            get { return _variables.ToArray(); }
            set
            {
                _variables.Clear();
                if (value != null)
                {
                    _variables.AddRange(value);
                }
            }
        }

        [XmlIgnore]
        public IEnumerable<string> VariableLabels => _variables.Select(v => v.Label).ToList();

        public event LabelChangedHandler LabelChanged;

        public void AddVariable(NettedVariable variable)
        {
            if (Find(variable.Label) != null)
            {
                throw new Exception(string.Format("A netted variable labelled '{0}' already exists.", variable.Label));
            }
            _variables.Add(variable);
            SetDirty();
        }

        public void RemoveVariable(string label)
        {
            _variables.RemoveAll(v => string.Equals(v.Label, label, StringComparison.OrdinalIgnoreCase));
            SetDirty();
        }

        /// <summary>
        /// Throws when no netted variable has the label. Hands out a copy: a change reaches the
        /// list through SetVariable only.
        /// </summary>
        public NettedVariable GetVariable(string label)
        {
            NettedVariable variable = Find(label);
            if (variable == null)
            {
                throw new Exception(string.Format("There is no netted variable labelled '{0}'.", label));
            }
            return new NettedVariable { Label = variable.Label, Categories = variable.Categories };
        }

        /// <summary>
        /// Replaces the variable with the label; when the new one has another label, that label
        /// must be free, and LabelChanged tells the holders of the old label.
        /// </summary>
        public void SetVariable(string label, NettedVariable variable)
        {
            int index = _variables.FindIndex(v => string.Equals(v.Label, label, StringComparison.OrdinalIgnoreCase));
            if (index < 0)
            {
                throw new Exception(string.Format("There is no netted variable labelled '{0}'.", label));
            }
            bool renamed = !string.Equals(label, variable.Label);
            if (renamed && _variables.Where((v, i) => i != index).Any(v => string.Equals(v.Label, variable.Label, StringComparison.OrdinalIgnoreCase)))
            {
                throw new Exception(string.Format("A netted variable labelled '{0}' already exists.", variable.Label));
            }
            _variables[index] = variable;
            SetDirty();
            if (renamed)
            {
                LabelChanged?.Invoke(label, variable.Label);
            }
        }

        private NettedVariable Find(string label)
        {
            return _variables.FirstOrDefault(v => string.Equals(v.Label, label, StringComparison.OrdinalIgnoreCase));
        }

        #region ISupportDirtyEvents

        public event DirtyEventHandler DirtyChanged;

        [XmlIgnore]
        public bool IsDirty { get; private set; }

        public void SetDirty()
        {
            IsDirty = true;
            DirtyChanged?.Invoke(this, DirtyEventArgs.Dirty);
        }

        public void ClearDirty()
        {
            IsDirty = false;
            DirtyChanged?.Invoke(this, DirtyEventArgs.NotDirty);
        }

        #endregion
    }
}
