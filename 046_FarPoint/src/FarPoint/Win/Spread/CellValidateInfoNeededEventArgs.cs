using System;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Information about the CellValidateInfoNeeded event.
    /// </summary>
    public class CellValidateInfoNeededEventArgs : EventArgs
    {
        BaseDataValidator validator;
        ValidateActionContext context;
        bool isValid;

        /// <summary>
        /// isValid is captured at construction and is not read back from context, so the two can
        /// differ.
        /// </summary>
        internal CellValidateInfoNeededEventArgs(BaseDataValidator validator, ValidateActionContext context, bool isValid)
        {
            this.validator = validator;
            this.context = context;
            this.isValid = isValid;
        }

        /// <summary>
        /// The current composite validator of spread;
        /// </summary>
        public BaseDataValidator CellValidator
        {
            get { return this.validator; }
        }

        /// <summary>
        /// Gets the validation context object of spread.
        /// </summary>
        public ValidateActionContext ValidateContext
        {
            get { return this.context; }
        }

        /// <summary>
        /// A boolean indicating whether the current validation is TRUE or not.
        /// </summary>
        public bool IsValid
        {
            get { return isValid; }
        }
    }
}
