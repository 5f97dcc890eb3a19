namespace FarPoint.Win.Spread.DesignTime {
    using System.Diagnostics;
    using System.Resources;
    
    
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    internal class ExceptionStrings {
        
        private static System.Resources.ResourceManager resourceMan;
        
        private static System.Globalization.CultureInfo resourceCulture;
        
        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ExceptionStrings() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    System.Resources.ResourceManager temp = global::SpreadResourceManagers.DesignTimeExceptionStringsManager;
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
        
        internal static string RalraNo_AlternatingRowsExpected {
            get {
                return ResourceManager.GetString("RalraNo.AlternatingRowsExpected", resourceCulture);
            }
        }
        
        internal static string RalraNo_CellCollectionExpected {
            get {
                return ResourceManager.GetString("RalraNo.CellCollectionExpected", resourceCulture);
            }
        }
        
        internal static string RalraNo_CellRange_NullElement {
            get {
                return ResourceManager.GetString("RalraNo.CellRange.NullElement", resourceCulture);
            }
        }
        
        internal static string RalraNo_ChartFromChildView {
            get {
                return ResourceManager.GetString("RalraNo.ChartFromChildView", resourceCulture);
            }
        }
        
        internal static string RalraNo_CodeStatementCollectionExpected {
            get {
                return ResourceManager.GetString("RalraNo.CodeStatementCollectionExpected", resourceCulture);
            }
        }
        
        internal static string RalraNo_ColumnsExpected {
            get {
                return ResourceManager.GetString("RalraNo.ColumnsExpected", resourceCulture);
            }
        }
        
        internal static string RalraNo_CompositeSeries_InnerSeriesRequired {
            get {
                return ResourceManager.GetString("RalraNo.CompositeSeries.InnerSeriesRequired", resourceCulture);
            }
        }
        
        internal static string RalraNo_CurrentObjectNotExist {
            get {
                return ResourceManager.GetString("RalraNo.CurrentObjectNotExist", resourceCulture);
            }
        }
        
        internal static string RalraNo_DataSourceNotSupportedByCompositeSeries {
            get {
                return ResourceManager.GetString("RalraNo.DataSourceNotSupportedByCompositeSeries", resourceCulture);
            }
        }
        
        internal static string RalraNo_DateTimeCellTypeExpected {
            get {
                return ResourceManager.GetString("RalraNo.DateTimeCellTypeExpected", resourceCulture);
            }
        }
        
        internal static string RalraNo_DuplicatedShapeName {
            get {
                return ResourceManager.GetString("RalraNo.DuplicatedShapeName", resourceCulture);
            }
        }
        
        internal static string RalraNo_DuplicatedSheetName {
            get {
                return ResourceManager.GetString("RalraNo.DuplicatedSheetName", resourceCulture);
            }
        }
        
        internal static string RalraNo_EmptyCellRangeRequired {
            get {
                return ResourceManager.GetString("RalraNo.EmptyCellRangeRequired", resourceCulture);
            }
        }
        
        internal static string RalraNo_RalraNoExpected {
            get {
                return ResourceManager.GetString("RalraNo.RalraNoExpected", resourceCulture);
            }
        }
        
        internal static string RalraNo_GeneralCellTypeExpected {
            get {
                return ResourceManager.GetString("RalraNo.GeneralCellTypeExpected", resourceCulture);
            }
        }
        
        internal static string RalraNo_InvalidCellRange {
            get {
                return ResourceManager.GetString("RalraNo.InvalidCellRange", resourceCulture);
            }
        }
        
        internal static string RalraNo_InvalidRowColIndex1 {
            get {
                return ResourceManager.GetString("RalraNo.InvalidRowColIndex1", resourceCulture);
            }
        }
        
        internal static string RalraNo_InvalidRowColIndex2 {
            get {
                return ResourceManager.GetString("RalraNo.InvalidRowColIndex2", resourceCulture);
            }
        }
        
        internal static string RalraNo_InvalidSeriesType {
            get {
                return ResourceManager.GetString("RalraNo.InvalidSeriesType", resourceCulture);
            }
        }
        
        internal static string RalraNo_NotImplemented {
            get {
                return ResourceManager.GetString("RalraNo.NotImplemented", resourceCulture);
            }
        }
        
        internal static string RalraNo_PropertyNotFound {
            get {
                return ResourceManager.GetString("RalraNo.PropertyNotFound", resourceCulture);
            }
        }
        
        internal static string RalraNo_Series_DataFieldCountMismatch {
            get {
                return ResourceManager.GetString("RalraNo.Series.DataFieldCountMismatch", resourceCulture);
            }
        }
        
        internal static string RalraNo_SheetViewExpected {
            get {
                return ResourceManager.GetString("RalraNo.SheetViewExpected", resourceCulture);
            }
        }
        
        internal static string RalraNo_SpreadChart_CannotChangeCompositeSeries {
            get {
                return ResourceManager.GetString("RalraNo.SpreadChart.CannotChangeCompositeSeries", resourceCulture);
            }
        }
        
        internal static string RalraNo_SpreadChart_ChartModel_CannotChangeChartType {
            get {
                return ResourceManager.GetString("RalraNo.SpreadChart.ChartModel.CannotChangeChartType", resourceCulture);
            }
        }
        
        internal static string RalraNo_SpreadChart_EmptyDataRef {
            get {
                return ResourceManager.GetString("RalraNo.SpreadChart.EmptyDataRef", resourceCulture);
            }
        }
        
        internal static string RalraNo_SpreadChart_InvalidCategoryAndDataRef {
            get {
                return ResourceManager.GetString("RalraNo.SpreadChart.InvalidCategoryAndDataRef", resourceCulture);
            }
        }
        
        internal static string RalraNo_SpreadChart_InvalidCategoryAndSeriesNameRef {
            get {
                return ResourceManager.GetString("RalraNo.SpreadChart.InvalidCategoryAndSeriesNameRef", resourceCulture);
            }
        }
        
        internal static string RalraNo_SpreadChart_InvalidSeries {
            get {
                return ResourceManager.GetString("RalraNo.SpreadChart.InvalidSeries", resourceCulture);
            }
        }
        
        internal static string RalraNo_SpreadChart_InvalidSeriesNameAndDataRef {
            get {
                return ResourceManager.GetString("RalraNo.SpreadChart.InvalidSeriesNameAndDataRef", resourceCulture);
            }
        }
        
        internal static string RalraNo_SpreadChart_NullOrEmptyCellRanges {
            get {
                return ResourceManager.GetString("RalraNo.SpreadChart.NullOrEmptyCellRanges", resourceCulture);
            }
        }
        
        internal static string RalraNo_SpreadChart_Series_CannotChangeChartType {
            get {
                return ResourceManager.GetString("RalraNo.SpreadChart.Series.CannotChangeChartType", resourceCulture);
            }
        }
        
        internal static string RalraNo_SpreadRowsExpected {
            get {
                return ResourceManager.GetString("RalraNo.SpreadRowsExpected", resourceCulture);
            }
        }
    }
}
