using GrapeCity.Spreadsheet;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView
    {
        public partial class BuiltInAction
        {
            /// <summary>
            /// Runs the action on the view that received the key (the sender). Actions the view
            /// has no handler for yet do nothing.
            /// </summary>
            public override void PerformAction(object sender)
            {
                SpreadView view = sender as SpreadView;
                if (view == null)
                    return;
                SheetView sheet = view.GetSheetView();
                switch (this.action)
                {
                    case Actions.ShowFormatCellsDialog:
                        ShowFormatCellsDialog2(view);
                        break;
                    case Actions.ShowHyperlinkDialog:
                        ShowHyperlinkOrShapeDialog(view);
                        break;
                    case Actions.DisplayFormulas:
                        view.ToggleFormulaDisplay();
                        break;
                    case Actions.FormatCell:
                        // The argument names the font attribute (bold, italic, underline) to toggle
                        // on the selection; a child view with a selection takes it first.
                        if (sheet != null && this.argument is FontAttributes)
                        {
                            SheetView target = FindActiveChildView(sheet) ?? sheet;
                            StyleFormat format = BuildFontStyleFormat(target, (FontAttributes)this.argument);
                            ApplyStyleFormatLegacy(target, ref format);
                        }
                        break;
                    case Actions.StartAddingCommentThreaded:
                    case Actions.StartReplyingToCommentThreaded:
                    case Actions.StartCommentEditing:
                        if (sheet != null && sheet.AsWorksheet().ActiveCell.CommentThreaded != null)
                            view.ShowCommentThreaded();
                        break;
                    case Actions.CalculateEntireWorkbook:
                        if (sheet != null)
                            ((Worksheet)sheet.Worksheet).Workbook.Calculate();
                        break;
                    case Actions.CalculateSheet:
                        if (sheet != null)
                            ((Worksheet)sheet.Worksheet).CalculateAll();
                        break;
                }
            }
        }
    }
}
