/*
 * Carries the name of the property whose change raised an element's OnChanged event, for example
 * "Align" or "Visible".
 */
using System;

namespace FarPoint.Win.Spread
{
    public class StatusBarElementChangeArgs : EventArgs
    {
        private string changedPropertyName;

        public string PropertyName => changedPropertyName;

        public StatusBarElementChangeArgs(string propertyName)
        {
            changedPropertyName = propertyName;
        }
    }
}
