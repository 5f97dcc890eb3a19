/*
 * Base user control for wizard steps: it holds a step name and an id, and defines activation,
 * deactivation and cancel hooks that derived steps override.
 */
namespace FarPoint.Web.Spread.Design4.Wizard
{
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Windows.Forms;
    using System.ComponentModel.Design;
    using System.Resources;
    using FarPoint.Web.Spread;
    using FarPoint.CalcEngine;
	

    internal partial class StepBase : UserControl
    {
        #region private properties

        private int stepId;
        private string stepName = string.Empty;

        #endregion

        #region constructor
        public StepBase()
        {
            InitializeComponent();
        }

        #endregion

        #region public properties

        public string StepName
        {
            get { return stepName; }
            set
            {
                // The name is kept even when the label does not exist yet; the label text is set
                // only once it has been created.
                stepName = value;
                if (labelStepName != null)
                    labelStepName.Text = value;
            }
        }

        public int StepId
        {
            get { return stepId; }
            set { stepId = value; }
        }

        #endregion

        #region public mothod

        /// <summary>
        /// The default hooks just return true; derived steps override them to do their own work, as
        /// FpBarsConfig reloads its controls in OnActive.
        /// </summary>
        public virtual bool OnActive()
        {
            return true;
        }

        public virtual bool OnInactive()
        {
            return true;
        }

        public virtual bool OnCancel()
        {
            return true;
        }

        #endregion
    }
}
