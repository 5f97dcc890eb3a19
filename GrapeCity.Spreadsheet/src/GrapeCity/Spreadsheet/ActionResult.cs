using System;
using GrapeCity.Spreadsheet.UI;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// The outcome of an action on a sheet: whether it succeeded, its value, and when it failed, what kind of failure
    /// it was, on which cells, and why.
    /// </summary>
    public sealed class ActionResult<T>
    {
        private readonly Type exceptionType;

        public ActionResult(T value)
        {
            Value = value;
            Success = true;
            Category = ActionCategory.None;
            Range = default(Reference);
            Details = null;
            exceptionType = null;
        }

        public ActionResult(T value, ActionCategory category, Reference range, string details, Type exceptionType)
        {
            Value = value;
            Success = false;
            Category = category;
            Range = range;
            Details = details;
            this.exceptionType = exceptionType;
        }

        public static ActionResult<T> Succeeded(T value) => new ActionResult<T>(value);

        public static ActionResult<T> Failed(T value, ActionCategory category, Reference range, string details, Type exceptionType = null)
            => new ActionResult<T>(value, category, range, details, exceptionType ?? typeof(InvalidOperationException));

        public bool Success { get; }

        public static implicit operator bool(ActionResult<T> result) => result != null && result.Success;

        public T Value { get; }

        /// <summary>What the failure concerned (the value of a cell, the layout...).</summary>
        public ActionCategory Category { get; }

        /// <summary>The cells the failure concerned.</summary>
        public Reference Range { get; }

        /// <summary>The message of the failure.</summary>
        public string Details { get; }

        /// <summary>The exception a caller that wants one throws for the failure, or null on success.</summary>
        public Type GetExceptionType() => Success ? null : exceptionType;

        /// <summary>Throws the failure's exception with its message.</summary>
        public void ThrowIfFailed()
        {
            if (Success) return;
            throw (Exception)Activator.CreateInstance(exceptionType ?? typeof(InvalidOperationException), Details ?? "The action failed.");
        }
    }
}
