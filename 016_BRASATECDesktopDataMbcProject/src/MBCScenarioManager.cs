/*
 * Keeps an ordered list of simulation scenarios keyed by label, with a label manager kept in step
 * so that suggested labels avoid existing ones. XmlScenarios exposes the list to XML
 * serialization, and its setter replaces both the list and the registered labels. Add, remove and
 * replace update both structures and then raise the dirty event, while lookups scan the list for
 * the first scenario with a matching label.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using BRASATEC.Analysis.Mbc.Simulation;
using BRASATEC.Desktop.Application.Abstractions;
using BRASATEC.Shared.UniqueLabelManager;
using IDirtyEvents = BRASATEC.Desktop.Application.Abstractions.ISupportDirtyEvents;
using DirtyEventHandler = BRASATEC.Desktop.Application.Abstractions.DirtyEventHandler;
using DirtyEventArgs = BRASATEC.Desktop.Application.Abstractions.DirtyEventArgs;

namespace BRASATEC.Desktop.Data.Mbc.Project
{
    public class MBCScenarioManager : IScenarioManager, IDirtyEvents, ISupportErrorQueries
    {
        /// <summary>
        /// Written as repeated Scenario elements; the getter returns a new array, so resizing it
        /// leaves the list untouched.
        /// </summary>
        [XmlElement("Scenario")]
        public MBCScenario[] XmlScenarios
        {
            set
            {
                // Clearing both first drops labels of scenarios that the incoming set lacks; a
                // null value leaves both empty.
                _scenarios.Clear();
                _uniqueLabelManager.Clear();
                if (value != null)
                {
                    _scenarios.AddRange(value);
                    _uniqueLabelManager.AddRange(_scenarios.Select(s => s.Label), true);
                }
            }
            get
            {
                return _scenarios.ToArray();
            }
        }
 

        public int ScenarioCount
        {
            get { return _scenarios.Count; }
        }

        public IEnumerable<string> ScenarioLabels
        {
            get
            {
                return _scenarios.Select(s => s.Label);
            }
        }

        public MBCScenario this [string strLabel]
        {
            get
            {
                // First throws InvalidOperationException when no scenario has this label; with
                // duplicate labels the earliest wins.
                return _scenarios.Where(s => s.Label == strLabel).First();
            }
        }

        public string SuggestLabel(string candidateLabel)
        {
            if (string.IsNullOrEmpty(candidateLabel))
            {
                // A null or empty candidate falls back to Scenario1 as the base label.
                return _uniqueLabelManager.Uniqueify("Scenario1", false);
            }
            return _uniqueLabelManager.Uniqueify(candidateLabel, false);
        }

        public void AddScenario(MBCScenario scenario)
        {
            _scenarios.Add(scenario);
            _uniqueLabelManager.Add(scenario.Label, true);
            SetDirty();
        }

        public void RemoveScenario(string label)
        {
            // RemoveAll drops every scenario carrying the label; an absent label changes nothing
            // but still marks dirty.
            _uniqueLabelManager.Remove(label);
            _scenarios.RemoveAll(s => s.Label == label);
            SetDirty();
        }
        
        public MBCScenario GetScenario(string label)
        {
            return _scenarios.Where(s => s.Label == label).First();
        }
        public void SetScenario(string label, MBCScenario scenario)
        {
            // First throws before anything is changed if no scenario has this label.
            var index = _scenarios.Select((s, i) => new {Label = s.Label, Index = i})
                .Where(s => s.Label == label)
                .Select(s => s.Index).First();

            // Labels are re-registered only when the replacement renames the scenario.
            if (scenario.Label != _scenarios[index].Label)
            {
                _uniqueLabelManager.Remove(_scenarios[index].Label);
                _uniqueLabelManager.Add(scenario.Label, true);
            }
            _scenarios[index] = scenario;
            SetDirty();
        }

        private readonly List<MBCScenario> _scenarios = new List<MBCScenario>();
        private readonly UniqueLabelManager _uniqueLabelManager = new UniqueLabelManager(null, false, false, null);

        #region ISupportDirtyEvents
        private event DirtyEventHandler EventDirtyChanged;
        public event DirtyEventHandler DirtyChanged
        {
            add
            {
                // A handler already subscribed is not added twice, so it fires once per change.
                if (EventDirtyChanged == null || !EventDirtyChanged.GetInvocationList().Contains(value))
                {
                    EventDirtyChanged += value;
                }
            }
            remove
            {
                EventDirtyChanged -= value;
            }
        }

        [XmlIgnore]
        public bool IsDirty { get; private set; }

        public void SetDirty()
        {
            bool isDirty = true;

            // OR-ing with true always leaves IsDirty true, and the event fires on every call, even
            // when already dirty.
            IsDirty |= isDirty;

            if (EventDirtyChanged != null)
            {
                EventDirtyChanged(this, IsDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
            }
        }
        public void ClearDirty()
        {
            IsDirty = false;

            if (EventDirtyChanged != null)
            {
                EventDirtyChanged(this, IsDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
            }
        }
        #endregion ISupportDirtyEvents

        #region ISupportErrorQueries

        /// <summary>
        /// No errors are reported for any context; the dictionary is not read.
        /// </summary>
        public IEnumerable<ErrorQueryResult> QueryErrors(IDictionary<string, object> c = null)
        {
            return new ErrorQueryResultList();
        }

        #endregion
    }
}
