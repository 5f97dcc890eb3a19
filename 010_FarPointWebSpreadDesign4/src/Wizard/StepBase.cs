using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace FarPoint.Web.Spread.Design4.Wizard
{
	/// <summary>
	/// Base for wizard pages. A page is shown only when its OnActive hook agrees, and hidden only
	/// when OnInactive agrees.
	/// </summary>
	internal class StepBase : UserControl
	{
		private System.ComponentModel.IContainer components;
		
		#region constructor

		/// <summary>
		/// initialize
		/// </summary>
		public StepBase()
		{
			InitializeComponent();
		}
		#endregion
		#region properties
		private string _strStepHelpInfo;
		/// <summary>
		/// step help information displayed qt bottom of wizard
		/// </summary>
		public string StepHelpInfo
		{
			get { return _strStepHelpInfo; }
			set { _strStepHelpInfo = value; }
		}

		private string _strStepName;
		/// <summary>
		/// wizard step name displayed in step list
		/// </summary>
		public string StepName
		{
			get { return _strStepName; }
			set { _strStepName = value; }
		}

		IWizardController _wizardCtl;
		/// <summary>
		/// enable access to wizard context
		/// </summary>
		protected IWizardController WizardController
		{
			// Null until Active is first called, so derived pages must not use it from their
			// constructor.
			get { return _wizardCtl; }
		}

		#endregion

		#region pulbic methods

		/// <summary>
		/// activate step
		/// </summary>
		/// <param name="wizardCtl">wizard context</param>
		/// <returns>success</returns>
		public bool Active(IWizardController wizardCtl)
		{
			// Stored before OnActive runs so overrides can reach the wizard context. It stays set
			// even when activation is refused.
			_wizardCtl = wizardCtl;
			if(this.OnActive())
			{
				this.Visible=true;
				return true;
			}
            return false;
		}

		/// <summary>
		/// inactivate current step
		/// </summary>
		/// <returns>success</returns>
		public bool Inactive()
		{
			// On false the step stays visible and Inactive returns false.
			if (this.OnInactive())
			{
				this.Visible=false;
				return true;
			}
            return false;
		}

		/// <summary>
		/// Derived class can overwriting this to implement activation event.
		/// </summary>
		/// <returns>success</returns>
        public virtual bool  OnActive()
		{
			return true;
		}

		/// <summary>
		/// Derived class can overwriting this to implement inactivation event.
		/// </summary>
		/// <returns>success</returns>
		public virtual bool  OnInactive()
		{
			return true;
		}
		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		}
	}
}
