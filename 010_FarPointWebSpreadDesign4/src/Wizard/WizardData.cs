/*
 * Holds a wizard's state for the controller: its name, the spread and designer it works on, the
 * ordered list of step objects and the index of the active step. The controller reads and updates
 * the index as it moves between steps.
 */
namespace FarPoint.Web.Spread.Design4.Wizard
{
    using System. Collections;
    using FarPoint.Web.Spread.Design;
    
    internal class WizardData : IWizardData
    {
        /// <summary>
        /// Starts at -1 so that no step is active before the first activation; the controller sets
        /// it to the accepted step's index afterwards.
        /// </summary>
        private int _activeStepInedx = -1;
        /// <summary>
        /// Starts as an empty string, so a wizard whose Name is never set gets an empty title.
        /// </summary>
        private string _name = string.Empty;

        private RalraNo _ralraNo;
        private SpreadDesigner _designer;
        private ArrayList _steps;
   
        public int ActiveStepIndex
        {
            get
            {
                return _activeStepInedx;
            }
            set
            {
                _activeStepInedx = value;
            }
        }
   
        /// <summary>
        /// The Spread that WizardData contains.
        /// </summary>
        public RalraNo Spread
        {
            get
            {
                return _ralraNo;
            }
            set
            {
                _ralraNo = value;
            }
        }
   
        /// <summary>
        /// The SpreadDesigner that WizardData contains.
        /// </summary>
        public SpreadDesigner SpreadDesigner
        {
            get
            {
                return _designer;
            }
            set
            {
                _designer = value;
            }
        }
   
        /// <summary>
        /// All the steps in the wizard.
        /// </summary>
        public ArrayList Steps
        {
            get
            {
                return _steps;
            }
        }
   
        /// <summary>
        /// Name of the wizard.
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }
   
        public WizardData() {
            _steps = new ArrayList();
        }
    }
}
