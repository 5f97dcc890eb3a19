/*
 * Persists the MBC application's user settings as an indented UTF-8 XML file beside the
 * per-version user data folder. ApplicationSettings wraps one ApplicationSettings_v1_0_0 instance,
 * and its properties read and write that instance's fields. Save serializes the instance. Load
 * replaces it with the file's contents, or with defaults when the file is absent or unreadable, so
 * Load should run before the properties are relied on.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using System.Globalization;
using System.Drawing;
using System.Collections.Generic;
using BRASATEC.Desktop.Application.Abstractions;
using BRASATEC.Desktop.WinForms.Application;
using BRASATEC.Analysis.LegacyHb;

namespace BRASATEC.Desktop.WinForms.Mbc.App
{
	public class ApplicationSettings : IMbcApplicationSettings
	{
		private ApplicationSettings_v1_0_0 _parameters = new();

		private readonly string _settingsFile;

		public ApplicationSettings()
		{
			var path = System.Windows.Forms.Application.UserAppDataPath;
			// UserAppDataPath ends in a product-version folder, so replacing that segment turns,
			// say, ...\Product\1.2.3 into ...\Product\MBCSettings.xml, one file shared across
			// versions.
			_settingsFile = path.Replace(System.Windows.Forms.Application.ProductVersion, "MBCSettings.xml");
		}

		public CultureInfo CurrentCulture
		{
			get => _parameters.CurrentCulture;
			set => _parameters.CurrentCulture = value;
		}

		public VersionCheckOptions UpdateCheckOption
		{
			get => _parameters.UpdateCheckOption;
			set => _parameters.UpdateCheckOption = value;
		}

		public IFormStateManager FormStateManager => _parameters.FormStateManager;

		public bool Save(IUserInteraction userInteraction)
		{
			try
			{
				const string root = "ApplicationSettings";
				// The serializer writes the element name "ApplicationSettings" as the document
				// root instead of the type name.
				var xs = new XmlSerializer(typeof(ApplicationSettings_v1_0_0), root);
				
				var xtw = new XmlTextWriter(_settingsFile, Encoding.UTF8) {Formatting = Formatting.Indented};
				xs.Serialize(xtw, _parameters);
				xtw.Close();
			}
			catch(Exception e)
			{
				// Errors are shown to the user only when an interaction object is supplied; with
				// null, failure is reported just through the false result.
				userInteraction?.Present(e.Message, e.Source, UserInteractionOption.Ok, UserInteractionIcon.Error, null);
				return false;
			}

			return true;
		}

		public bool Load(IUserInteraction userInteraction)
		{
			try
			{
				if(File.Exists(_settingsFile))
				{
					var doc = new XmlDocument();
					doc.Load(_settingsFile);

					// Deserialization happens only when the document's last child is named after
					// the settings type; otherwise the current parameters are kept and true is
					// still returned.
					if(doc.LastChild.Name == nameof(ApplicationSettings_v1_0_0))
					{
						const string root = "ApplicationSettings";
						var xs = new XmlSerializer(typeof(ApplicationSettings_v1_0_0), root);

						var xtr = new XmlTextReader(_settingsFile) {DtdProcessing = DtdProcessing.Prohibit};
						var settings = xs.Deserialize(xtr) as ApplicationSettings_v1_0_0;
						xtr.Close();
						_parameters = settings;
					}
				}
				else
				{
					// A missing file is not an error: defaults are installed and Load succeeds.
					_parameters = new ApplicationSettings_v1_0_0();
				}
			}
			catch(FileNotFoundException)
			{
				_parameters = new ApplicationSettings_v1_0_0();
			}
			catch(Exception ex)
			{
				// Any other failure is traced, defaults are installed and false is returned.
				Trace.WriteLine(ex.Message);
				_parameters = new ApplicationSettings_v1_0_0();
				return false;
			}

			return true;
		}

		public object GetSetting(string strSettingName)
		{
			try
			{
				// Looks up a public property of this class by exact name; an unknown name or a
				// throwing getter yields null.
				return this.GetType().GetProperty(strSettingName)?.GetValue(this, null);
			}
			catch
			{
				return null;
			}
		}

		public string ProjectFolder
		{
			get => _parameters.ProjectFolder;
			set => _parameters.ProjectFolder = value;
		}

		public string[] MostRecentlyUsed
		{
			get => _parameters.MostRecentlyUsed;
			set => _parameters.MostRecentlyUsed = value;
		}

		public StartupOption StartupOption
		{
			get => _parameters.StartupOption;
			set => _parameters.StartupOption = value;
		}

		public Font DataEditorFont
		{
			get => _parameters.DataEditorFont;
			set => _parameters.DataEditorFont = value;
		}

		public IEnumerable<string> FileExtensions
		{
			get { return new[] {"ALP","PRC","LOG"}; }
		}

		private string ExtensionToKey(string fileExtension)
		{
			// Normalizes an extension to a field name, e.g. ".alp" becomes "ALP" and ".restart"
			// becomes "RES".
			var key = fileExtension.ToUpper().Replace(".", "");
			if (key == "RESTART")
			{
				key = "RES";
			}
			return key;
		}

		public bool GetFileOption(string fileExtension)
		{
			var key = ExtensionToKey(fileExtension);
			// The key must name a public field of the parameters object, such as ALP, PRC or LOG.
			return (bool)_parameters.GetType().GetField(key).GetValue(_parameters);
		}

		public void SetFileOption(string fileExtension, bool include)
		{
			var key = ExtensionToKey(fileExtension);
			_parameters.GetType().GetField(key).SetValue(_parameters, include);
		}

		public GraphData GraphData
		{
			get => _parameters.GraphData;
			set => _parameters.GraphData = value;
		}
	}

	/// <summary>
	/// Plain serializable holder whose public fields and properties form the XML content.
	/// </summary>
	public class ApplicationSettings_v1_0_0
	{
		#region Versioned parameters

		[XmlIgnore]
		public CultureInfo CurrentCulture = CultureInfo.CurrentCulture;
		public FormStateManager FormStateManager = new FormStateManager();
		/// <summary>
		/// Carries the culture through XML as its name, since the CultureInfo field is ignored; an
		/// empty name falls back to the current culture.
		/// </summary>
		public string CurrentCultureName
		{
			get => CurrentCulture.Name;
			set
			{
				if(value.Length > 0)
				{
					CurrentCulture = CultureInfo.CreateSpecificCulture(value);
				}
				else
				{
					CurrentCulture = CultureInfo.CurrentCulture;
				}
			}
		}
		public VersionCheckOptions UpdateCheckOption;
		public string ProjectFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
		/// <summary>
		/// Four empty slots by default.
		/// </summary>
		public string[] MostRecentlyUsed = new[] { string.Empty, string.Empty, string.Empty, string.Empty };
		public StartupOption StartupOption;
		public SerializableFont DataEditorFont = (SerializableFont)new Font("Courier New", 8f);
		public GraphData GraphData;
		public bool ALP = true;
		public bool PRC = true;
		public bool LOG = true;

		#endregion
	}
}
