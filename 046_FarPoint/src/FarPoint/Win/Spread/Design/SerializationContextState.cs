using System;

namespace FarPoint.Win.Spread.Design
{
    /// <summary>
    /// State the code serializers of one serialization pass share through the serialization
    /// manager's context: when the pass started, how long it may run before the status dialog is
    /// shown, and whether the user cancelled it (Set), after which the remaining serializers return
    /// at once.
    /// </summary>
    internal class SerializationContextState
    {
        /// <summary>
        /// Set once the pass was cancelled.
        /// </summary>
        public bool Set;

        /// <summary>
        /// When the pass started.
        /// </summary>
        public DateTime Start = DateTime.Now;

        /// <summary>
        /// How long the pass runs silently before the status dialog is shown.
        /// </summary>
        public TimeSpan Elapsed = TimeSpan.FromSeconds(2);
    }
}
