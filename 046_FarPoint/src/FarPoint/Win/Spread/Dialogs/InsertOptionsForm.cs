/*
 * Lets the user choose which way cells shift when inserting or deleting, and returns the choice as
 * SelectedDirection. The constructor builds one radio group through the base OptionsForm and
 * checks its first entry. On OK, a delete form casts the checked index to DeleteShiftDirection and
 * an insert form maps it through GetInsertShiftDirection; on Cancel the result is null.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using GrapeCity.Spreadsheet;
using FarPoint.Win.Spread;

namespace FarPoint.Win.Spread.Dialogs
{
    internal class InsertOptionsForm : OptionsForm
    {
        private IContainer components;
        /// <summary>
        /// Set once in the constructor; it decides which enum type OnOkConfirmed stores.
        /// </summary>
        private bool isDeleteType;
       
        /// <summary>
        /// Holds a DeleteShiftDirection, an InsertShiftDirection or null after Cancel, so callers
        /// must check for null and cast by the form's kind.
        /// </summary>
        public object SelectedDirection { get; private set; }
     
        public InsertOptionsForm(bool deleteType, bool includeInsertEntireRowColumn = true, bool shiftCellsToLeft = false, bool RTL = false)
        {
            InitializeComponent();
            this.isDeleteType = deleteType;
            string title, beginningDesp;
            if (deleteType)
            {
                // Delete inverts the flag, so with the default false a delete form offers Shift
                // cells left while an insert form offers Shift cells right.
                shiftCellsToLeft = !shiftCellsToLeft;
                title = resourcesManager.GetString("Delete");
                beginningDesp = resourcesManager.GetString("ShiftCellsUp");
            }
            else
            {
                title = resourcesManager.GetString("Insert");
                beginningDesp = resourcesManager.GetString("ShiftCellsDown");
            }
            this.Text = title;
            
            string shiftLeftRight = shiftCellsToLeft ? resourcesManager.GetString("ShiftCellsLeft") : resourcesManager.GetString("ShiftCellsRight");
            // The horizontal label is index 0 and the vertical one index 1; the entire row and
            // column entries, when included, take 2 and 3, the order both result mappings rely on.
            string[][] radioButtonGroup = includeInsertEntireRowColumn ? 
                new string[][] { new string[] { shiftLeftRight, beginningDesp, resourcesManager.GetString("EntireRow"), resourcesManager.GetString("EntireColumn") } } : 
                new string[][] { new string[] { shiftLeftRight, beginningDesp } };
            SetOptions( new string[] { title }, 1, radioButtonGroup, new bool[] { false } );
            // Preselects index 0 so OnOkConfirmed finds a checked entry even if the user changes
            // nothing.
            SetOptionChecked( 0, new int[] { 0 } );
        }

        protected override void OnOkConfirmed(EventArgs e)
        {
            int[] selectedRadioIndex = GetOptionChecked(0);
            // The index is cast straight to DeleteShiftDirection, so that enum's numeric values
            // decide what each button means.
            if (isDeleteType)   SelectedDirection = (DeleteShiftDirection)selectedRadioIndex[0];
            else                SelectedDirection = GetInsertShiftDirection(selectedRadioIndex[0]);
        }
       
        /// <summary>
        /// Index 0 maps to Right and 1 to Down, as the button labels are placed for insert; any
        /// other index falls back to Right.
        /// </summary>
        InsertShiftDirection GetInsertShiftDirection(int index)
        {
            // Indices 2 and 3 exist only when the entire row and column entries are included, and
            // map to EntireRow and EntireColumn.
            switch (index)
            {
                case 0:
                    return InsertShiftDirection.Right;
                case 1:
                    return InsertShiftDirection.Down;
                case 2:
                    return InsertShiftDirection.EntireRow;
                case 3:
                    return InsertShiftDirection.EntireColumn;
                default:
                    return InsertShiftDirection.Right;
            }
        }

        protected override void OnCancelConfirmed(EventArgs e)
        {
            SelectedDirection = null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        }
    }
}
