using System;
using System.ComponentModel;
using System.Windows.Forms;

using Xunit;

namespace FarPoint.Web.Spread.Design4.Tests
{
    public class ControlDesignerTests
    {
        /// <summary>
        /// The skin editor opens on a control sited on a design surface, made by name as the
        /// control's designer makes it (the designer itself cannot be made under Mono).
        /// </summary>
        [Fact]
        public void SkinEditorOpensOnTheControl()
        {
            RalraNo spread = new RalraNo(1);
            new Container().Add(spread, "FpSpread1");
            Type editorType = typeof(DesignerForm).Assembly.GetType("FarPoint.Web.Spread.Design4.SheetSkinEditor");

            Assert.Equal("SheetSkinEditor", Dialogs.ShownBy(() =>
            {
                using (Form editor = (Form)Activator.CreateInstance(editorType, new object[] { null, spread }))
                {
                    editor.ShowDialog();
                }
            }));
        }
    }
}
