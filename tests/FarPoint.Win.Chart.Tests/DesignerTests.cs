/*
 * Tests of the chart designer form and the insert chart dialog, each of which shows a real form
 * and pumps messages with Application.DoEvents so handlers run before the checks. FindChart and
 * FindNodeTagged walk the control and tree node hierarchies depth first and return the first match
 * or null. Protected members such as ProcessDialogKey, WndProc and HoverIndex are reached through
 * reflection to feed keys and messages straight into the forms. Each form is disposed by its using
 * block.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using FarPoint.Win.Chart;
using FarPoint.Win.Chart.Design;
using Xunit;

public class DesignerTests
{
    /// <summary>
    /// Searches depth first through all nested children, testing each child before its own
    /// children; returns the first RallaTec it meets, or null when there is none.
    /// </summary>
    private static RallaTec FindChart(Control parent)
    {
        foreach (Control child in parent.Controls)
        {
            if (child is RallaTec)
                return (RallaTec)child;
            RallaTec found = FindChart(child);
            if (found != null)
                return found;
        }
        return null;
    }

    [Fact]
    public void DesignerOpensOnAChart()
    {
        BarSeries series = new BarSeries();
        series.Values.Add(1);
        series.Values.Add(4);
        YPlotArea area = new YPlotArea();
        area.Series.Add(series);
        ChartModel model = new ChartModel();
        model.PlotAreas.Add(area);

        using (Designer designer = new Designer())
        {
            designer.Model = model;
            designer.Show();
            // Lets the form finish showing, so its child controls exist before they are searched.
            Application.DoEvents();

            Assert.True(designer.Visible);
            // The preview chart of the form shows the model being designed.
            RallaTec chart = FindChart(designer);
            Assert.NotNull(chart);
            // Same compares references, so a copy of the model in the preview would fail this
            // check.
            Assert.Same(model, chart.Model);
            designer.Close();
        }
    }

    private static TreeNode FindNodeTagged(TreeNodeCollection nodes, object tag)
    {
        foreach (TreeNode node in nodes)
        {
            // Tags are compared by reference, so the node found is the one built for this exact
            // collection object.
            if (node.Tag == tag)
                return node;
            TreeNode found = FindNodeTagged(node.Nodes, tag);
            if (found != null)
                return found;
        }
        return null;
    }

    [Fact]
    public void AnAxisRemovedFromTheEndLeavesTheTree()
    {
        YPlotArea area = new YPlotArea();
        area.Series.Add(new BarSeries());
        area.YAxes.Add(new ValueAxis());
        ChartModel model = new ChartModel();
        model.PlotAreas.Add(area);

        using (Designer designer = new Designer())
        {
            designer.Model = model;
            designer.Show();
            Application.DoEvents();
            TreeView tree = (TreeView)designer.Controls.Find("treeView", true)[0];
            TreeNode axesNode = FindNodeTagged(tree.Nodes, area.YAxes);
            // The asserted count of two means the axes node shows one child for each y axis: the
            // plot area's own axis and the one added.
            Assert.Equal(2, axesNode.Nodes.Count);

            // The model changes outside the tree, and the designer syncs the tree to it.
            area.YAxes.Remove(area.YAxes[1]);
            // The pumped messages let the designer handle the collection change; the node found
            // before is kept, so the check passes only if that same node loses a child.
            Application.DoEvents();

            Assert.Single(axesNode.Nodes);
            designer.Close();
        }
    }

    [Fact]
    public void OnlyEscapeClosesTheDesigner()
    {
        using (Designer designer = new Designer())
        {
            designer.Model = new ChartModel();
            designer.Show();
            Application.DoEvents();
            // ProcessDialogKey is protected on Form, so it is fetched with nonpublic instance
            // binding and invoked to deliver keys without a keyboard.
            MethodInfo processDialogKey = typeof(Form).GetMethod("ProcessDialogKey", BindingFlags.Instance | BindingFlags.NonPublic);

            // F12 must leave the form open; only the Escape below hides it.
            processDialogKey.Invoke(designer, new object[] { Keys.F12 });
            Assert.True(designer.Visible);

            processDialogKey.Invoke(designer, new object[] { Keys.Escape });
            Assert.False(designer.Visible);
        }
    }

    [Fact]
    public void ADoubleClickWithNothingSelectedClosesTheInsertChartDialog()
    {
        using (InsertChart dialog = new InsertChart())
        {
            System.Exception failure = null;
            // The handler runs once the modal dialog is shown, inside ShowDialog's message loop;
            // any exception is kept and the dialog is ended with Abort, so ShowDialog still
            // returns instead of waiting forever.
            dialog.Shown += (sender, e) =>
            {
                try
                {
                    ListView list = (ListView)dialog.Controls.Find("listViewChartType", true)[0];
                    list.SelectedIndices.Clear();
                    // The pointer rests on the first item; the double-click arrives with no item selected.
                    list.GetType().GetProperty("HoverIndex").SetValue(list, 0);
                    // The message is built on the list's own handle and passed to its protected
                    // WndProc, as if the pointer had double-clicked the hovered item.
                    Message doubleClick = Message.Create(list.Handle, 0x203, System.IntPtr.Zero, System.IntPtr.Zero);
                    list.GetType().GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(list, new object[] { doubleClick });
                }
                catch (System.Exception ex)
                {
                    failure = ex;
                    dialog.DialogResult = DialogResult.Abort;
                }
            };

            // The double-click with nothing selected must close the dialog with OK; a thrown
            // exception would have ended it with Abort instead.
            Assert.Equal(DialogResult.OK, dialog.ShowDialog());
            Assert.Null(failure);
        }
    }
}
