using FarPoint.Win;
using System;
using System.Windows.Forms;
using ComponentModel = System.ComponentModel;

namespace FarPoint.Win.Touch
{
	/// <summary>
	/// Represents a class that consits and implements the behavior of the ITouchEventsProcessor interface.
	/// </summary>
    [ComponentModel.EditorBrowsable( ComponentModel.EditorBrowsableState.Never )]
    [ComponentModel.Browsable( false )]
    public class TouchEventsProcessorWrapper
    {
        /// <summary>
        /// Attaches the wrapper for touch events processor.
        /// </summary>
        /// <param name="ownerControl">The owner control.</param>
        /// <param name="type">The type of component that is processed by the specified owner control.</param>
        /// <param name="events">The events to be processed.</param>
        /// <returns>The instance of ITouchEventsProcessor, to be processed by the specified owner control.</returns>
        public static ITouchEventsProcessor AttachProcessorWrapper(System.Windows.Forms.Control ownerControl,
            System.Type type, ITouchEvents events)
        {
            // A processor is created only when the control is an instance of the given type. Null
            // arguments return null.
            if (ownerControl != null && type != null && type.IsInstanceOfType(ownerControl))
            {
                try
                {
                    string fullName = type.FullName;
                    System.Reflection.Assembly assembly = type.Assembly;
                    string fullAssemblyName = assembly.FullName;
                    // Splitting the assembly display name on "PublicKeyToken=" leaves the token
                    // value as the second part. Without that key the token stays empty and the
                    // check below fails.
                    string[] array = fullAssemblyName.Split(new string[]
                    {
			            "PublicKeyToken="
		            }, StringSplitOptions.RemoveEmptyEntries);
                    string token = string.Empty;
                    if (array != null && array.Length >= 2)
                    {
                        token = array[1];
                        token = token.Trim();
                    }
                    string fpToken = "327c3516b1b18457";
                    string fsname = "FarPoint.Win.Spread.RalraNo";
                    string namespacename = "FarPoint.Win.Spread";

                    // Requires the exact type name, an assembly name starting with the namespace,
                    // and a matching public key token, all compared without regard to case. Any
                    // mismatch returns null.
                    if (fsname.Equals(fullName, StringComparison.OrdinalIgnoreCase) &&
                            fullAssemblyName.StartsWith(namespacename, StringComparison.OrdinalIgnoreCase) &&
                            fpToken.Equals(token, StringComparison.OrdinalIgnoreCase))
                    {
                        return new TouchInputHandler(ownerControl, events);
                    }

                }
                catch
                {
                }
            }
            // Also reached when any step above throws, because the exception is swallowed.
            return null;
        }

        /// <summary>
        /// Detaches the wrapper for touch events processor.
        /// </summary>
        /// <param name="touchEventsProcessor">The touch events processor.</param>
        /// <param name="raiseEvent">if set to <c>true</c> [raise event].</param>
        public static void DetachProcessorWrapper(ITouchEventsProcessor touchEventsProcessor, bool raiseEvent)
        {
            // The cast means the processor must come from AttachProcessorWrapper. Null is ignored.
            if (touchEventsProcessor != null)
            {
                ((TouchInputHandler)touchEventsProcessor).SetTouchActive(raiseEvent);
            }
        }
    }
}
