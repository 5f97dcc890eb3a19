/// <summary>
/// String constants, one per designer help topic. Each is a dotted prefix followed by
/// underscore-separated segments naming the guide area, the window or dialog, and a trailing
/// suffix. As constants they are copied into callers at compile time, so changing a topic string
/// means rebuilding every user.
/// </summary>
internal static class UserGuideNames
{
    /// <summary>
    /// Each entry from here through CellValidateActionGuide is a dialog topic under the
    /// DesignerWindows_Dialogs segment.
    /// </summary>
    public const string CellBorderGuide = "GrapeCity.Win.MultiRow.UserGuide_DesignerWindows_Dialogs_CellBorder_v70";
    public const string CellStyleCollectionGuide = "GrapeCity.Win.MultiRow.UserGuide_DesignerWindows_Dialogs_CellStyleCollectionEditor_v70";
    public const string CellStyleFormatGuide = "GrapeCity.Win.MultiRow.UserGuide_DesignerWindows_Dialogs_CellStyleFormat_v70";
    public const string ConditionalFormattingGuide = "GrapeCity.Win.MultiRow.UserGuide_DesignerWindows_Dialogs_ConditionalFormattingRuleEditor_v70";
    /// <summary>
    /// This topic ends in _v80, while every other entry ends in _v70.
    /// </summary>
    public const string ConditionItemGuide = "GrapeCity.Win.MultiRow.UserGuide_DesignerWindows_Dialogs_MultiRowConditionItemCollectionEditor_v80";
    public const string DropDownItemGuide = "GrapeCity.Win.MultiRow.UserGuide_DesignerWindows_Dialogs_DropDownItemCollectionEditor_v70";
    public const string FreezeLinesGuide = "GrapeCity.Win.MultiRow.UserGuide_DesignerWindows_Dialogs_FreezeLines_v70";
    public const string PopupEditorGuide = "GrapeCity.Win.MultiRow.UserGuide_DesignerWindows_Dialogs_PopupEditor_v70";
    public const string RegularExpressionGuide = "GrapeCity.Win.MultiRow.UserGuide_DesignerWindows_Dialogs_RegularExpression_v70";
    public const string ShortcutKeyGuide = "GrapeCity.Win.MultiRow.UserGuide_DesignerWindows_Dialogs_ShortcutKeyManager_v70";
    public const string SplitStyleGuide = "GrapeCity.Win.MultiRow.UserGuide_DesignerWindows_Dialogs_SplitStyle_v70";
    public const string PrintSettingsGuide = "GrapeCity.Win.MultiRow.UserGuide_DesignerWindows_Dialogs_PrintSettings_v70";
    public const string CellValidatorsGuide = "GrapeCity.Win.MultiRow.UserGuide_DesignerWindows_Dialogs_CellValidatorsCollectionEditor_v70";
    public const string CellValidateActionGuide = "GrapeCity.Win.MultiRow.UserGuide_DesignerWindows_Dialogs_CellValidateActionCollectionEditor_v70";
    /// <summary>
    /// This entry and PrintPreviewGuide sit under DesignerWindows_DocumentWindow rather than the
    /// Dialogs segment.
    /// </summary>
    public const string DocumentWindowGuide = "GrapeCity.Win.MultiRow.UserGuide_DesignerWindows_DocumentWindow_Runtime_v70";
    public const string PrintPreviewGuide = "GrapeCity.Win.MultiRow. UserGuide_DesignerWindows_DocumentWindow_PrintPreview_v70";
    /// <summary>
    /// The only entry under the DesignerAdvanced segment rather than DesignerWindows.
    /// </summary>
    public const string TemplateWizardGuide = "GrapeCity.Win.MultiRow.UserGuide_DesignerAdvanced_TemplateWizard_v70";
    /// <summary>
    /// Dialog topics resume here with the CellBindingOption, DataSourceSelector and Setting dialog
    /// segments.
    /// </summary>
    public const string CellBindingGuide = "GrapeCity.Win.MultiRow.UserGuide_DesignerWindows_Dialogs_CellBindingOption_v70";
    public const string DataSourceGuide = "GrapeCity.Win.MultiRow.UserGuide_DesignerWindows_Dialogs_DataSourceSelector_v70";
    public const string SettingGuide = "GrapeCity.Win.MultiRow.UserGuide_DesignerWindows_Dialogs_Setting_v70";
    /// <summary>
    /// NamedCellStyleManager and PropertiesWindow sit directly under DesignerWindows with no
    /// Dialogs segment, as does TemplateExplorerGuide at the end.
    /// </summary>
    public const string NamedCellStyleGuide = "GrapeCity.Win.MultiRow.UserGuide_DesignerWindows_NamedCellStyleManager_v70";
    public const string PropertiesWindowGuide = "GrapeCity.Win.MultiRow.UserGuide_DesignerWindows_PropertiesWindow_v70";
    public const string SelectColumnsGuide = "GrapeCity.Win.MultiRow.UserGuide_DesignerWindows_Dialogs_SelectColumns_v70";
    /// <summary>
    /// The two StyleEditor topics differ only in their New or Modified segment.
    /// </summary>
    public const string StyleEditorNewGuide = "GrapeCity.Win.MultiRow.UserGuide_DesignerWindows_Dialogs_StyleEditor_New_v70";
    public const string StyleEditorModifiedGuide = "GrapeCity.Win.MultiRow.UserGuide_DesignerWindows_Dialogs_StyleEditor_Modified_v70";
    public const string TemplateExplorerGuide = "GrapeCity.Win.MultiRow.UserGuide_DesignerWindows_TemplateExplorer_v70";
}
