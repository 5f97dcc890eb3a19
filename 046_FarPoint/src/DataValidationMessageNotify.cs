using GrapeCity.Spreadsheet;
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using FarPoint.Win.Spread;

/// <summary>
/// The reasons argument must be an enum value; any other type fails the cast in the constructor
/// with InvalidCastException.
/// </summary>
class ValidateReasonsAttribute : Attribute
{
    object reasons;
    public ValidateReasonsAttribute(object o)
    {
        reasons = (Enum)o;
    }
    public object Reasons {  get {  return reasons; } }
}

/// <summary>
/// This holds the message, the caption and the error style of a data validation.
/// It corresponds to GrapeCity.Spreadsheet.DataValidation
/// </summary>
class ErrorStyledValidateAction : ValidateActionBase
{
    internal DataValidationErrorStyle errorStyle;
    internal string title = "";
    internal string text = "";
    /// <summary>
    /// The first argument is stored as title and the second as text.
    /// </summary>
    internal ErrorStyledValidateAction(string msg, string cap, DataValidationErrorStyle type)
    {
        title = msg;
        text = cap;
        errorStyle = type;
    }

    /// <summary>
    /// This type only carries data; running it as an action always throws.
    /// </summary>
    protected override void DoAction(ValidateActionContext context)
    {
        throw new InvalidProgramException();
    }
}
