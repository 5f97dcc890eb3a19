/*
 * Builds a browser for batch scripts under a UsC folder: subfolders of PathUsc become tree nodes,
 * and selecting a node binds the .bat files in its Tbatch subfolder to the grid. The constructor
 * order matters: InitializeVars sets PathUsc before FormLoad reads it, and InitializeSpread binds
 * the Name column before any data source is assigned. In the grid, the button column runs an
 * edited copy of a script and a double click opens the original in notepad++. A right click on the
 * tree opens the folder stored in the node's Tag. On closing, copies recorded in the bound list
 * are deleted.
 */
using CommonUtils;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace UsC_TBatch
{
    public partial class frmMain : Form
    {
        public enum Col
        {
            Name,
            RunScript,
        }
        public class BatFile
        {
            public string CopiedFileFullPath { get; set; }
            public string Ext
            {
                get
                {
                    // Text after the last dot of Name; a name with no dot returns the whole name,
                    // which the bat filter then drops.
                    return Name.Split('.').Last();
                }
            }
            public string FullName { get; set; }
            /// <summary>
            /// Takes the text after "Tbatch" and drops its leading separator, e.g.
            /// "C:\g\UsC\A\Tbatch\run.bat" gives "\run.bat", then "run.bat".
            /// </summary>
            public string Name => FullName.Split(new string[] { "Tbatch" }, StringSplitOptions.RemoveEmptyEntries)[1].Remove(0, 1);
            public BatFile(string fullName)
            {
                this.CopiedFileFullPath = string.Empty;
                this.FullName = fullName;
            }
            public bool RunScript()
            {
                try
                {
                    // For "run.bat" this gives "run.copy.bat" in the same folder, overwritten on
                    // each run.
                    var temp = this.FullName.Replace(".bat", "") + ".copy.bat";
                    File.Copy(this.FullName, temp, true);
                    // Swaps javaw for java and appends pause, so the script runs in a console that
                    // stays open after it finishes.
                    var appended = File.ReadAllText(temp).Replace("javaw", "java") + Environment.NewLine + "pause";
                    File.WriteAllText(temp, appended);
                    Process.Start(temp);
                    // Set only after the process starts, so FormClosing deletes just the copies
                    // that were launched.
                    this.CopiedFileFullPath = temp;
                    return true;
                }
                catch (Exception)
                {
                    // Any failure from copying, editing or starting is reported as false, and the
                    // caller shows a message.
                    return false;
                }
            }
        }
        /// <summary>
        /// Set by FormLoad when the UsC folder does not exist.
        /// </summary>
        public bool Aborted { get; set; } = false;
        public string PathUsc { get; set; }
        public List<BatFile> SpreadDataSource => spread.DataSource as List<BatFile>;
        public frmMain(string pathGb)
        {
            InitializeComponent();
            InitializeVars(pathGb);
            InitializeSpread();
            FormLoad();
        }
        private void frmUsCTBatch_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (SpreadDataSource == null)
            {
                return;
            }
            foreach (var item in SpreadDataSource)
            {
                if (item.CopiedFileFullPath != string.Empty)
                {
                    File.Delete(item.CopiedFileFullPath);
                }
            }
        }
        private void spread_ButtonClicked(object sender, EditorNotifyEventArgs e)
        {
            // e.Row indexes the bound list directly, because grid rows follow the list order.
            if (SpreadDataSource[e.Row].RunScript() == false)
            {
                MessageBox.Show("Esecuzione script fallita");
            }
        }
        private void spread_CellDoubleClick(object sender, CellClickEventArgs e)
        {
            Process.Start("notepad++.exe", SpreadDataSource[e.Row].FullName);
        }
        private void tree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // The node text is the subfolder name, so the path is PathUsc\<name>\Tbatch\.
            var path = PathUsc + "\\" + tree.SelectedNode.Text + "\\Tbatch\\";
            var files = Directory.Exists(path) ? Directory.GetFiles(path).ToList() : new List<string>();
            spread.DataSource = GetDataSource(files);
            spread.ActiveSheet.Protect = false;
        }
        private void tree_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
            {
                return;
            }
            if (tree.SelectedNode == null)
            {
                return;
            }
            Process.Start(tree.SelectedNode.Tag.ToString());
        }
        private void FormLoad()
        {
            if (Directory.Exists(PathUsc) == false)
            {
                MessageBox.Show("Nessuna cartella " + PathUsc + " trovata");
                this.Aborted = true;
                return;
            }
            foreach (var item in Directory.GetDirectories(PathUsc))
            {
                // The text after "UsC" with its separator removed is the subfolder name, e.g.
                // "C:\g\UsC\Alpha" gives "Alpha".
                var split = item.Split(new string[] { "UsC" }, StringSplitOptions.RemoveEmptyEntries);
                var node = new TreeNode()
                {
                    Text = split[1].Remove(0, 1),
                    Tag = item,
                };
                tree.Nodes.Add(node);
            }
        }
        private List<BatFile> GetDataSource(List<string> files)
        {
            List<BatFile> result = new List<BatFile>();
            foreach (var item in files)
            {
                result.Add(new BatFile(item));
            }
            // Keeps only files whose extension is bat, ignoring case.
            result = result.Where(x => x.Ext.ToLower() == "bat").ToList();
            return result;
        }
        private void InitializeSpread()
        {
            Utils.SetDefaultProperties(spread);
            spread.ActiveSheet.Columns[Utils.ToInt(Col.Name)].DataField = nameof(BatFile.Name);
            spread.ActiveSheet.Columns[Utils.ToInt(Col.RunScript)].CellType = new ButtonCellType()
            {
                Text = "..."
            };
        }
        private void InitializeVars(string pathGb)
        {
            PathUsc = Utils.AdjustSlashes(pathGb + "\\UsC");
            this.Text += " - " + PathUsc;
        }
    }
}
