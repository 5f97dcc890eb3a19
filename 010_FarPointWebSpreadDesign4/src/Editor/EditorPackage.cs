/*
 * Holds two Type values, CellType and EditorType, as public fields assigned from the constructor's
 * arguments in the same order.
 */
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Windows.Forms;

namespace FarPoint.Web.Spread.Design4.Editor
{
    class EditorPackage
    {
        public Type CellType;
        public Type EditorType;

        public EditorPackage(Type celltype, Type editortype)
        {
            this.CellType = celltype;
            this.EditorType = editortype;
        }
    }
}
