/*
 * A single-selection list box that draws its own items. It shows in bold each item whose variable
 * index has a dependency, according to the supplied IVariableInfo. The DrawMode and SelectionMode
 * overrides are hidden from the designer and throw for any value other than the fixed ones set in
 * the constructor.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using BRASATEC.Desktop.Data.Mbc.Core;
  
namespace BRASATEC.Desktop.WinForms.Mbc.Data
{
    public class ConditionalDVView : ListBox
    {
        private IVariableInfo VariableInfo;
 
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public override DrawMode DrawMode {
            get { return base.DrawMode; }
            set { if (value != DrawMode.OwnerDrawFixed) throw new Exception("Invalid value for DrawMode property"); base.DrawMode = value; }
        }
 
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override SelectionMode SelectionMode
        {
            get { return base.SelectionMode; }
            set { if (value != SelectionMode.One) throw new Exception("Invalid value for SelectionMode property"); base.SelectionMode = value; }
        }
 
        public ConditionalDVView()
        {
            DrawMode = DrawMode.OwnerDrawFixed;
            SelectionMode = SelectionMode.One;
            IntegralHeight = false;
        }
 
        public void Initialize(IVariableInfo varinfo)
        {
            VariableInfo = varinfo;
        }
 
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
 
            if (!DesignMode)
            {
                if (e.Index >= 0)
                {
                    // Every item must be an IndexedListBoxItem, and Initialize must have been
                    // called before items are drawn outside design mode.
                    var item = (BRASATEC.Desktop.WinForms.Core.IndexedListBoxItem)Items[e.Index];
                    var font = Font;
                    if (VariableInfo.DoesDependencyExist(item.Index))
                    {
                        font = new Font(Font, FontStyle.Bold);
                    }
                    // Selected items use the highlight text colour so they stay readable on the
                    // selection background.
                    var brush = ((e.State & DrawItemState.Selected) != DrawItemState.Selected) ? SystemBrushes.WindowText : SystemBrushes.HighlightText;
                    e.Graphics.DrawString(item.Label, font, brush, e.Bounds);
                }
            }
 
            e.DrawFocusRectangle();
        }
    }
}
