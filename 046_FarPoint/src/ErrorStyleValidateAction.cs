/*
 * Carries the caption, message and error style of a validation error action, all set by the
 * internal constructor. DoAction always throws InvalidProgramException.
 */
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet;
using System;
using System.Windows.Forms;

class ErrorStyleValidateAction : ValidateActionBase
{
	internal string Caption = "";

	internal string Message = "";

	internal DataValidationErrorStyle ErrorStyle;

	internal ErrorStyleValidateAction(string caption, string message, DataValidationErrorStyle errorStyle)
	{
		Caption = caption;
		Message = message;
		ErrorStyle = errorStyle;
	}

	protected override void DoAction(ValidateActionContext context)
	{
		throw new InvalidProgramException();
	}
}
