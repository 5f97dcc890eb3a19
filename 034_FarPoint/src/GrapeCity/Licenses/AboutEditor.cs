using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;

namespace GrapeCity.Licenses
{
	public class SplashForm : AboutBoxForm
	{
        /// <summary>
        /// Each form instance creates its own manager, and every text override below reads through
        /// it with the current UI culture. A key missing from the resource set yields null.
        /// </summary>
        private System.Resources.ResourceManager rm = new System.Resources.ResourceManager("FarPoint.Win.Strings", typeof(SplashForm).Assembly);
        public SplashForm()
		{
		}

		protected override string CopyrightYear
		{
			get
			{
                // The year range is two fixed literals, joined with a hyphen.
                return String.Format(System.Globalization.CultureInfo.CurrentCulture, "{0}-{1}", "2002", "2026");
			}
		}

		protected override string Title
		{
			get
			{
				// The title template receives the formatted product name, so its output also
				// depends on the ProductName template below.
				return String.Format(rm.GetString("About.DialogTitle"), ProductName);
			}
		}

		protected override string ProductSeries
		{
			get
			{
				return rm.GetString("About.ProductSeries");
			}
		}

		protected override string ProductName
		{
			get
			{
                return String.Format(rm.GetString("About.ProductName"), "19");
			}
		}

		protected override string Copyright
		{
			get
			{
				return String.Format(rm.GetString("About.CopyRight"), CopyrightYear);
			}
		}

		protected override string WebURL
		{
			get
			{
				return rm.GetString("About.WebURL");
			}
		}

		protected override string VersionPrompt
		{
			get
			{
				return rm.GetString("About.VersionPrompt");
			}
		}

		protected override string FileVersionPrompt
		{
			get
			{
				return rm.GetString("About.FileVersionPrompt");
			}
		}

		protected override string FileVersion
		{
			get
			{
				return GetProductVersion();
			}
		}

		protected override string AssemblyVersionPrompt
		{
			get
			{
				return rm.GetString("About.AssemblyVersionPrompt");
			}
		}

		protected override string AssemblyVersion
		{
			get
			{
				return GetProductVersion();
			}
		}

		protected override string ManufacturerName
		{
			get
			{
				return rm.GetString("About.ManufacturerName");
			}
		}

		protected override string CompanyAddress
		{
			get
			{
				return rm.GetString("About.CompanyAddress");
			}
		}

		protected override string LawInformation
		{
			get
			{
				return rm.GetString("About.LawInformation");
			}
		}

		protected override string OKButtonCaption
		{
			get
			{
				return rm.GetString("About.OKButtonCaption");
			}
		}

		private string GetProductVersion()
		{
			// File and assembly versions both report this value: the assembly version of the
			// runtime type. A subclass defined in another assembly would show that assembly's
			// version.
			return this.GetType().Assembly.GetName().Version.ToString();
		}
	}

    public class AboutEditor : UITypeEditor
	{
		
		private IWindowsFormsEditorService _editorService;

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// Without a context instance or a provider, no dialog is shown. The method returns
			// null on every path, so it hands back no edited value.
			if (context != null && context.Instance != null && provider != null)
			{
                this._editorService = (IWindowsFormsEditorService) provider.GetService(typeof(IWindowsFormsEditorService));
				if (this._editorService != null)
				{
					SplashForm f = new SplashForm();
					this._editorService.ShowDialog(f);
					f.Dispose();
				}
			}
			return null;
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			// Modal makes the grid offer a button that calls EditValue. Without an instance, the
			// base style applies.
			if (context != null && context.Instance != null)
			{
                return UITypeEditorEditStyle.Modal;
			}
			return base.GetEditStyle(context);
		}

		public UITypeEditorEditStyle GetEditStyle()
		{
			return UITypeEditorEditStyle.Modal;
		}
	}
}
