/*
 * Carries, to handlers of an event, the validator, the ValidateActionContext and the validity flag
 * for one cell; all three are set by the internal constructor and exposed read-only.
 */
using System;

namespace FarPoint.Win.Spread
{
    public class CellValidateInfoNeededEventArgs : EventArgs
    {
        private bool _isValid;
        private BaseDataValidator _cellValidator;
        private ValidateActionContext _validateContext;

        /// <summary>
        /// Only code in this assembly can create these arguments; handlers receive them and can
        /// read but not change them.
        /// </summary>
        internal CellValidateInfoNeededEventArgs(BaseDataValidator cellValidator, ValidateActionContext validateContext, bool isValid)
        {
            _cellValidator = cellValidator;
            _validateContext = validateContext;
            _isValid = isValid;
        }

        public BaseDataValidator CellValidator
        {
            get
            {
                return _cellValidator;
            }
        }

        public ValidateActionContext ValidateContext
        {
            get
            {
                return _validateContext;
            }
        }

        public bool IsValid
        {
            get { return _isValid; }
        }
    }
}
