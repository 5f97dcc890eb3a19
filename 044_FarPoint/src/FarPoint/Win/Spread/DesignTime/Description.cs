namespace FarPoint.Win.Spread.DesignTime {
    using System.Diagnostics;
    using System.Resources;
    
    
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    internal class Description {
        
        private static System.Resources.ResourceManager resourceMan;
        
        private static System.Globalization.CultureInfo resourceCulture;
        
        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Description() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    System.Resources.ResourceManager temp = global::SpreadResourceManagers.DesignTimeDescriptionManager;
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string FormulaTextBoxDesignerActionList_AttachTo {
            get {
                return ResourceManager.GetString("FormulaTextBoxDesignerActionList.AttachTo", resourceCulture);
            }
        }
        
        internal static string OpenFileTitle {
            get {
                return ResourceManager.GetString("OpenFileTitle", resourceCulture);
            }
        }
        
        internal static string SaveFileTitle {
            get {
                return ResourceManager.GetString("SaveFileTitle", resourceCulture);
            }
        }
        
        internal static string SerializationStatusDialog_Cancelled {
            get {
                return ResourceManager.GetString("SerializationStatusDialog.Cancelled", resourceCulture);
            }
        }
        
        internal static string SerializationStatusDialog_Cancelled1 {
            get {
                return ResourceManager.GetString("SerializationStatusDialog.Cancelled1", resourceCulture);
            }
        }
        internal static string StringCollectionForm_Instruction {
            get {
                return ResourceManager.GetString("StringCollectionForm.Instruction", resourceCulture);
            }
        }
        
        internal static string StringCollectionForm_Text {
            get {
                return ResourceManager.GetString("StringCollectionForm.Text", resourceCulture);
            }
        }
        
        internal static string StringCollectionForm_Cancel {
            get {
                return ResourceManager.GetString("StringCollectionForm.Cancel", resourceCulture);
            }
        }
        
        internal static string SerializationStatusDialog_Gatheringinformation {
            get {
                return ResourceManager.GetString("SerializationStatusDialog.Gatheringinformation", resourceCulture);
            }
        }
        
        internal static string SerializationStatusDialog_Gatheringinformation1 {
            get {
                return ResourceManager.GetString("SerializationStatusDialog.Gatheringinformation1", resourceCulture);
            }
        }
        
        internal static string SerializationStatusDialog_Serializing {
            get {
                return ResourceManager.GetString("SerializationStatusDialog.Serializing", resourceCulture);
            }
        }
        
        internal static string SerializationStatusDialog_Serializing1 {
            get {
                return ResourceManager.GetString("SerializationStatusDialog.Serializing1", resourceCulture);
            }
        }
        
        internal static string SheetViewDesigner_CellsEditor {
            get {
                return ResourceManager.GetString("SheetViewDesigner.CellsEditor", resourceCulture);
            }
        }
        
        internal static string SheetViewDesigner_EditChart {
            get {
                return ResourceManager.GetString("SheetViewDesigner.EditChart", resourceCulture);
            }
        }
        
        internal static string SheetViewDesigner_QueryRenameCharts {
            get {
                return ResourceManager.GetString("SheetViewDesigner.QueryRenameCharts", resourceCulture);
            }
        }

        internal static string SheetViewDesigner_QueryRenameChartsContextMenuStrips {
            get {
                return ResourceManager.GetString("SheetViewDesigner.QueryRenameChartsContextMenuStrips", resourceCulture);
            }
        }

        internal static string SheetViewDesigner_RenameCharts {
            get {
                return ResourceManager.GetString("SheetViewDesigner.RenameCharts", resourceCulture);
            }
        }
        
        internal static string SheetViewDesigner_Reset {
            get {
                return ResourceManager.GetString("SheetViewDesigner.Reset", resourceCulture);
            }
        }
        
        internal static string SheetViewDesigner_SheetSkinEditor {
            get {
                return ResourceManager.GetString("SheetViewDesigner.SheetSkinEditor", resourceCulture);
            }
        }
        
        internal static string SpreadChartDesigner_QueryRenameContextMenuStrip {
            get {
                return ResourceManager.GetString("SpreadChartDesigner.QueryRenameContextMenuStrip", resourceCulture);
            }
        }

        internal static string SpreadChartDesigner_RenameContextMenuStrip {
            get {
                return ResourceManager.GetString("SpreadChartDesigner.RenameContextMenuStrip", resourceCulture);
            }
        }

        internal static string SpreadDesigner_OpenFile {
            get {
                return ResourceManager.GetString("SpreadDesigner.OpenFile", resourceCulture);
            }
        }
        
        internal static string SpreadDesigner_OpenFileFilter {
            get {
                return ResourceManager.GetString("SpreadDesigner.OpenFileFilter", resourceCulture);
            }
        }
        
        internal static string SpreadDesigner_QueryRenameSheets {
            get {
                return ResourceManager.GetString("SpreadDesigner.QueryRenameSheets", resourceCulture);
            }
        }

        internal static string SpreadDesigner_QueryRenameSheetsCharts {
            get {
                return ResourceManager.GetString("SpreadDesigner.QueryRenameSheetsCharts", resourceCulture);
            }
        }

        internal static string SpreadDesigner_QueryRenameSheetsChartsContextMenuStrips {
            get {
                return ResourceManager.GetString("SpreadDesigner.QueryRenameSheetsChartsContextMenuStrips", resourceCulture);
            }
        }

        internal static string SpreadDesigner_QueryReset {
            get {
                return ResourceManager.GetString("SpreadDesigner.QueryReset", resourceCulture);
            }
        }
        
        internal static string SpreadDesigner_RenameSheets {
            get {
                return ResourceManager.GetString("SpreadDesigner.RenameSheets", resourceCulture);
            }
        }
        
        internal static string SpreadDesigner_Reset {
            get {
                return ResourceManager.GetString("SpreadDesigner.Reset", resourceCulture);
            }
        }
        
        internal static string SpreadDesigner_SaveFile {
            get {
                return ResourceManager.GetString("SpreadDesigner.SaveFile", resourceCulture);
            }
        }
        
        internal static string SpreadDesigner_SaveFileFilter {
            get {
                return ResourceManager.GetString("SpreadDesigner.SaveFileFilter", resourceCulture);
            }
        }
        
        internal static string SpreadDesigner_SpreadDesigner {
            get {
                return ResourceManager.GetString("SpreadDesigner.SpreadDesigner", resourceCulture);
            }
        }
        
        internal static string SpreadDesigner_SpreadSkinEditor {
            get {
                return ResourceManager.GetString("SpreadDesigner.SpreadSkinEditor", resourceCulture);
            }
        }
        
        internal static string SpreadDesigner_UnabletoSaveAutoLaunch {
            get {
                return ResourceManager.GetString("SpreadDesigner.UnabletoSaveAutoLaunch", resourceCulture);
            }
        }
    }
}
