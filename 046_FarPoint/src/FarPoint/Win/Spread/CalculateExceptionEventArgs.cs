using System;
using System.ComponentModel;
using System.Security.Permissions;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.Resources;
using FarPoint.Win;

namespace FarPoint.Win.Spread
{
    // Taken from 044_FarPoint/src/FarPoint/Win/Spread/QueryValueEventArgs.cs (which holds more types that 046 has in files of its own).
    /// <summary>
    /// Carries an exception raised during calculation together with the control it occurred on.
    /// </summary>
    public class CalculateExceptionEventArgs : EventArgs
    {
        System.Exception _ex = null;
        Control _ctrl = null;



        /// <summary>
        /// Either argument may be null, since the constructor stores both without checks.
        /// </summary>
        public CalculateExceptionEventArgs(Exception ex, Control ctrl)
        {
            _ex = ex;
            _ctrl = ctrl;
        }



        /// <summary>
        /// Gets an exception occuring while updating controls
        /// </summary>
        public System.Exception Exception
        {
            get
            {
                return _ex;
            }
        }



        /// <summary>
        /// Gets a control on which an exception occurs while updating.
        /// </summary>
        public Control Control
        {
            get{ return _ctrl;}
        }        
    }
}
