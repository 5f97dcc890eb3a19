using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.Serialization;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Accepts the edited text only when it holds no surrogate characters (characters outside the
    /// basic multilingual plane). An empty edit is valid.
    /// </summary>
    [Serializable, ToolboxItem(false)]
    public class SurrogateCharValidator : BaseDataValidator
    {
        public SurrogateCharValidator()
        {
        }

        public SurrogateCharValidator(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        protected internal override bool Validate(ValidateActionContext context)
        {
            object edited = context.EditedValue;
            string text = (edited == null || edited == DBNull.Value) ? string.Empty : Convert.ToString(edited, CultureInfo.CurrentCulture);
            bool result = true;
            foreach (char c in text)
            {
                if (char.IsSurrogate(c))
                {
                    result = false;
                    break;
                }
            }
            context.valid = result;
            return result;
        }
    }
}
