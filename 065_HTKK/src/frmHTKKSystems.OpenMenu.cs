using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;

namespace HTKK
{
    public partial class frmHTKKSystems : Form
    {
        private frmHTKKPeriod periodForm;

        /// <summary>
        /// Opens the period form of the declaration in panelPeriod; a form without a period (the
        /// taxpayer header) opens at once.
        /// </summary>
        partial void OpenMenu(XmlNode menuNode)
        {
            CloseToKhai();
            ClosePeriod();
            if (menuNode.Attributes["PeriodTypeValue"] == null || menuNode.Attributes["PeriodTypeValue"].Value == "0")
            {
                XmlNode validity = menuNode.SelectSingleNode("Validity");
                WinSettings.TTPeriodInfo = new HTKKPeriodInfo { menuID = WinSettings.MenuID, VersionXML = validity.Attributes["VersionXML"].Value };
                WinSettings.InstanceClass = WinDoWorkEvent.GetInstance(menuNode.Attributes["Class"].Value + HTKKConfig.APP_PREFIX + validity.Attributes["VersionXML"].Value.Replace(".", ""));
                List<int> sheets = new List<int>();
                for (int i = 0; i < validity.SelectNodes("Sheet").Count; i++)
                    sheets.Add(i);
                ShowToKhai(menuNode, validity, sheets);
                return;
            }
            periodForm = new frmHTKKPeriod(menuNode);
            periodForm.TopLevel = false;
            periodForm.FormBorderStyle = FormBorderStyle.None;
            panelPeriod.Controls.Add(periodForm);
            panelPeriod.Visible = true;
            periodForm.Show();
        }

        /// <summary>The period form open, if any.</summary>
        public frmHTKKPeriod PeriodForm
        {
            get { return periodForm; }
        }

        public void ClosePeriod()
        {
            if (periodForm != null)
            {
                panelPeriod.Controls.Remove(periodForm);
                periodForm.Dispose();
                periodForm = null;
            }
            panelPeriod.Visible = false;
        }

        /// <summary>
        /// Opens the declaration with the sheets chosen, in place of the period form.
        /// </summary>
        public void ShowToKhai(XmlNode menuNode, XmlNode validityNode, List<int> sheets)
        {
            ClosePeriod();
            CloseToKhai();
            frmWinToKhai toKhai = new frmWinToKhai(menuNode, validityNode, sheets);
            toKhai.TopLevel = false;
            toKhai.FormBorderStyle = FormBorderStyle.None;
            toKhai.Dock = DockStyle.Fill;
            panelMain.Controls.Add(toKhai);
            toKhai.FormClosed += delegate { panelMain.Controls.Remove(toKhai); };
            toKhai.Show();
            toKhai.BringToFront();
        }

        private void CloseToKhai()
        {
            if (WinSettings.myWinToKhai != null)
                WinSettings.myWinToKhai.Close();
        }

        partial void BackupData()
        {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Filter = "Zip file (.zip) |*.zip";
            sfd.FileName = "HTKK_" + System.DateTime.Now.ToString("yyyyMMdd") + ".zip";
            if (sfd.ShowDialog() == DialogResult.OK)
                WinDoWorkEvent.WinDoWorkBackup(sfd.FileName);
        }

        partial void RestoreData()
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = "Zip file (.zip) |*.zip";
            if (ofd.ShowDialog() == DialogResult.OK)
                WinDoWorkEvent.WinDoWorkRestore(ofd.FileName);
        }

        partial void ConvertData()
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = "Zip file (.zip) |*.zip";
            if (ofd.ShowDialog() == DialogResult.OK)
                WinDoWorkEvent.WinDoWorkConvert(ofd.FileName);
        }

        partial void SignXml()
        {
            WinDoWorkEvent.WinDoWorkSignXml();
        }
    }
}
