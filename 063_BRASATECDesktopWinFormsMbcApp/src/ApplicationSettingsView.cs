/*
 * Mirrors the application's stored settings in this panel's controls. On Load, each value is
 * copied from MbcApplication.Instance.AppSettings into a control through the public properties,
 * and Save copies them back the same way. Each property wraps a single control, so the properties
 * are the only path between the settings object and the widgets. The startup combo box has to be
 * filled with StartupOption values before its selection is assigned. The font label is kept in
 * step with the font dialog after loading and after the user picks a new font.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using BRASATEC.Analysis.LegacyHb;
using BRASATEC.Desktop.Application.Abstractions;
using BRASATEC.Desktop.WinForms.Application;
using BRASATEC.Desktop.WinForms.Application.Csv;
using BRASATEC.Desktop.WinForms.Core;
using BRASATEC.Extensions.Core;

namespace BRASATEC.Desktop.WinForms.Mbc.App
{
    [ExcludeFromCodeCoverage]
    public partial class ApplicationSettingsView : UserControl, IWinFormsAppSettingsView
    {
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ProjectFolder
        {
            // Both accessors trim, so the folder passed in either direction carries no leading or
            // trailing whitespace.
            get => folderProject.Folder.Trim();
            set => folderProject.Folder = value.Trim();
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ALP
        {
            get => ckALP.Checked;
            set => ckALP.Checked = value;
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool PRC
        {
            get => ckPRC.Checked;
            set => ckPRC.Checked = value;
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool LOG
        {
            get => ckLOG.Checked;
            set => ckLOG.Checked = value;
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CultureInfo CurrentCulture
        {
            get => pickLocale.CurrentCulture;
            set => pickLocale.CurrentCulture = value;
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public GraphData GraphData
        {
            get
            {
                // In the designer the getter returns PopulationMean without reading the radio
                // buttons.
                if (DesignMode) return GraphData.PopulationMean;

                if (rdGraphNormal.Checked)
                    return GraphData.PopulationMean;

                if (rdGraphExpAverages.Checked)
                    return GraphData.PopulationEMA;

                // If neither radio button is checked, PopulationMean is the fallback, so the
                // getter only ever yields one of the two handled values.
                return GraphData.PopulationMean;
            }
            set
            {
                // Any value other than the two handled cases leaves both radio buttons as they
                // were.
                switch (value)
                {
                    case GraphData.PopulationMean:
                        rdGraphNormal.Checked = true;
                        break;

                    case GraphData.PopulationEMA:
                        rdGraphExpAverages.Checked = true;
                        break;
                }
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public StartupOption StartupOption
        {
            // The cast relies on SelectedValue holding a StartupOption, which is the case once
            // Load has filled the list through ComboBoxHelper.
            get => (StartupOption)cbStartupOption.SelectedValue;
            set => cbStartupOption.SelectedValue = value;
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public VersionCheckOptions UpdateCheckOption
        {
            get => viewUpdateCheckOption.Option;
            set => viewUpdateCheckOption.Option = value;
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Font DataEditorFont
        {
            // The dialog's Font is the single store for the chosen font. The setter also writes
            // the label's text and Font so the label previews the font in its own face.
            get => dlgDataEditorFont.Font;
            set
            {
                dlgDataEditorFont.Font = value;
                lblDataEditorFont.Text = FormatFontString(value);
                lblDataEditorFont.Font = value;
            }
        }

        public ApplicationSettingsView()
        {
            InitializeComponent();
        }

        public void Save()
        {
            // Writes every property back into the shared settings object. The three file options
            // use the same string keys that Load reads with GetFileOption, so those keys must stay
            // matched.
            var settings = MbcApplication.Instance.AppSettings;
            settings.ProjectFolder = ProjectFolder;
            settings.SetFileOption("ALP", ALP);
            settings.SetFileOption("PRC", PRC);
            settings.SetFileOption("LOG", LOG);
            settings.CurrentCulture = CurrentCulture;
            settings.GraphData = GraphData;
            settings.StartupOption = StartupOption;
            settings.UpdateCheckOption = UpdateCheckOption;
            settings.DataEditorFont = DataEditorFont;
        }

        private void ApplicationSettingsView_Load(object sender, EventArgs e)
        {
            var settings = MbcApplication.Instance.AppSettings;
            ProjectFolder = settings.ProjectFolder;
            ALP = settings.GetFileOption("ALP");
            PRC = settings.GetFileOption("PRC");
            LOG = settings.GetFileOption("LOG");
            CurrentCulture = settings.CurrentCulture;
            GraphData = settings.GraphData;

            // The list is filled with every StartupOption value before StartupOption is assigned
            // on the following line, so the stored value has an item to select.
            ComboBoxHelper<StartupOption>.CreateHelpers(ref cbStartupOption, EnumerationExtensions.GetValues<StartupOption>());

            StartupOption = settings.StartupOption;
            UpdateCheckOption = settings.UpdateCheckOption;
            DataEditorFont = settings.DataEditorFont;

            lblDataEditorFont.Text = FormatFontString(DataEditorFont);
            lblDataEditorFont.Font = DataEditorFont;
        }

        private void ChangeFont_Click(object sender, EventArgs e)
        {
            // After OK, the dialog holds the newly chosen font and DataEditorFont returns it, so
            // the label shows the new choice. On cancel the label is left unchanged.
            if (dlgDataEditorFont.ShowDialog(this) == DialogResult.OK)
            {
                lblDataEditorFont.Text = FormatFontString(DataEditorFont);
                lblDataEditorFont.Font = DataEditorFont;
            }
        }

        private string FormatFontString(Font fnt)
        {
            // The size text comes from ToFriendlyString with the argument 2 and the culture
            // currently picked in pickLocale, so its formatting follows that locale.
            string strFontSize = fnt.SizeInPoints.ToFriendlyString(2, CurrentCulture);

            string str = fnt.Name + ", " + strFontSize + " pt";
            // Example, assuming the size formats as 12: bold italic Courier New gives "Courier
            // New, 12 pt (Bold, Italic)", bold alone gives "Courier New, 12 pt (Bold)", and a
            // regular font gets no parentheses.
            if (fnt.Bold || fnt.Italic)
            {
                str += " (";

                if (fnt.Bold)
                    str += "Bold";

                if (fnt.Bold && fnt.Italic)
                    str += ", ";

                if (fnt.Italic)
                    str += "Italic";

                str += ")";
            }

            return str;
        }
    }
}
