using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Utilities.Core;

namespace HTKK
{
    /// <summary>
    /// The main window: the taxpayer's tax code, the catalogue of declarations (VersionToKhai.XML
    /// of the Project folder) as a tree, and the area where the period form of the chosen
    /// declaration (panelPeriod) and then the declaration itself open.
    /// </summary>
    public partial class frmHTKKSystems : Form
    {
        public frmHTKKSystems()
        {
            InitializeComponent();
            WinSettings.myHTKKSystems = this;
            LoadMenu();
        }

        /// <summary>
        /// Fills the tree: one node per Group element with the Menu elements whose ParentID names
        /// it; a menu's node carries its Menu element.
        /// </summary>
        private void LoadMenu()
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(Path.Combine(HTKKConfig.PROJECT, "VersionToKhai.XML"));
                tvToKhai.Nodes.Clear();
                foreach (XmlNode group in doc.SelectNodes("/Root/Group"))
                {
                    TreeNode groupNode = tvToKhai.Nodes.Add(group.Attributes["Name"].Value);
                    foreach (XmlNode menu in doc.SelectNodes("/Root/Menu[@ParentID='" + group.Attributes["ID"].Value + "']"))
                    {
                        TreeNode menuNode = groupNode.Nodes.Add(menu.Attributes["Name"].Value);
                        menuNode.Name = menu.Attributes["ID"].Value;
                        menuNode.Tag = menu;
                    }
                }
                tvToKhai.ExpandAll();
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Works for the taxpayer of that tax code (10 digits, or 13 with or without the dash):
        /// reads its header, creates its data folder. False, after a message, for a bad code.
        /// </summary>
        public bool OpenTaxpayer(string mst)
        {
            mst = (mst ?? "").Trim().Replace("-", "");
            long number;
            if ((mst.Length != 10 && mst.Length != 13) || !long.TryParse(mst, out number))
            {
                new frmMessage("0001", "3", "3", "Thông báo").ShowDialog();
                txtMST.Focus();
                return false;
            }
            WinSettings.HTKKHeaderInfo = WinFnProcess.ReadHeaderInfo(mst);
            Directory.CreateDirectory(Path.Combine(HTKKConfig.DATAFILES, mst));
            txtMST.Text = mst;
            lblTenNNT.Text = WinSettings.HTKKHeaderInfo.tenNNT;
            return true;
        }

        /// <summary>
        /// Opens the period form of a declaration of the catalogue, for the taxpayer logged in.
        /// </summary>
        public void ChooseMenu(XmlNode menuNode)
        {
            if (HTKKFormater.isNullString(WinSettings.HTKKHeaderInfo.mst))
            {
                new frmMessage("0002", "3", "3", "Thông báo").ShowDialog();
                txtMST.Focus();
                return;
            }
            WinSettings.xmlMenuNode = menuNode;
            WinSettings.MenuID = menuNode.Attributes["ID"].Value;
            WinSettings.KieuKy = menuNode.Attributes["KieuKy"] == null ? "" : menuNode.Attributes["KieuKy"].Value;
            OpenMenu(menuNode);
        }

        /// <summary>Shows the period form for the menu (frmHTKKSystems.2.cs).</summary>
        partial void OpenMenu(XmlNode menuNode);
        partial void BackupData();
        partial void RestoreData();
        partial void ConvertData();
        partial void SignXml();

        private void btnMoMST_Click(object sender, EventArgs e)
        {
            OpenTaxpayer(txtMST.Text);
        }

        private void tvToKhai_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Node.Tag is XmlNode)
                ChooseMenu((XmlNode)e.Node.Tag);
        }

        private void tvToKhai_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter && tvToKhai.SelectedNode != null && tvToKhai.SelectedNode.Tag is XmlNode)
                ChooseMenu((XmlNode)tvToKhai.SelectedNode.Tag);
        }

        private void mnuSaoLuu_Click(object sender, EventArgs e)
        {
            BackupData();
        }

        private void mnuPhucHoi_Click(object sender, EventArgs e)
        {
            RestoreData();
        }

        private void mnuChuyenDoi_Click(object sender, EventArgs e)
        {
            ConvertData();
        }

        private void mnuKyDienTu_Click(object sender, EventArgs e)
        {
            SignXml();
        }

        private void mnuThoat_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
