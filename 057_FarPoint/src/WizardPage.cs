/*
 * A base user control for wizard steps. Show records the presenter host, asks CanShow and only
 * then makes the page visible; Hide does the same with CanHide. Spread reaches through that host,
 * so it is null before the first Show.
 */
using System.Windows.Forms;
using System.ComponentModel;

[ToolboxItem(false)]
internal class WizardPage : UserControl
{
	private string m_caption;
	private string m_stepName;
	private PresenterBase m_host;
	private System.ComponentModel.IContainer components;
	#region constructor
	public WizardPage()
	{
		// This call is required by the Windows.Forms Designer.
		InitializeComponent();
	}
	#endregion
	#region Show
	public bool Show(PresenterBase c)
	{
		// The host is stored before CanShow runs, so overrides can already read Spread and Host.
		this.m_host=c;			
        if (this.CanShow())
        {
            base.Visible = true;

            return true;
        }
		return false;
	}
	#endregion
	#region Dispose
	protected override void Dispose( bool disposing )
	{
		if( disposing )
		{
			if(components != null)
			{
				components.Dispose();
			}
		}
		base.Dispose( disposing );
	}
	#endregion
	#region Hide
	public new bool Hide()
	{
		if (this.CanHide())
		{
			base.Visible = false;
			return true;
		}
		return false;
	}
	#endregion
	#region Component Designer generated code
	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		this.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
		this.Font=new System.Drawing.Font(this.Font.FontFamily, this.Font.Size*96/72, System.Drawing.GraphicsUnit.Pixel);
	}
	#endregion

	public virtual bool CanShow(){
		return true;
	}
	public virtual bool CanHide(){
		return true;
	}

	#region properties
	public string Caption{
		get{return m_caption;}
		set{m_caption=value;}
	}
	public string StepName{
		get{return m_stepName;}
		set{m_stepName=value;}
	}
	internal PresenterBase Host{
		get{return m_host;}
	}
	internal FarPoint.Win.Spread.RalraNo Spread{
		get{
			if (m_host!=null){
				return m_host.Spread;
			}
			return null;
		}
	}
	#endregion
}
