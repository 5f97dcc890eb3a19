using System;
using System.ComponentModel;
using System.Security.Permissions;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.Resources;
using FarPoint.Win;


namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Event arguments carrying an applied formula.
	/// </summary>
    public class ApplyEventArgs : EventArgs
    {
        string _f;
        /// <summary>
        /// The formula is stored as given, and null is not rejected.
        /// </summary>
        public ApplyEventArgs(string newFormula)
        {
            _f = newFormula;
        }
        public string Formula
        { 
            get
            {
                return _f;
            }
        }
    }

	/// <summary>
	/// Event arguments for query value.
	/// </summary>
	public class QueryValueEventArgs : EventArgs
	{
		string _n;
		object _r;

        /// <summary>
        /// Constructor.
        /// </summary>
		public QueryValueEventArgs(string customName)
		{
			_n = customName;
			// Result starts as null until a handler assigns it, so a caller reading it must treat
			// null as "no handler supplied a value".
			_r = null;
		}
		/// <summary>
        /// name
		/// </summary>
		public string CustomName
		{
			get
			{
				return _n;
			}
		}
		/// <summary>
        /// result
		/// </summary>
		public object Result
		{
			get
			{
				return _r;
			}
			set
			{
				_r = value;
			}
		}
	}

	/// <summary>
	/// Event arguments for set property by UI.
	/// </summary>
	public class BeforeSettingPropertyValueEventArgs: EventArgs
	{
		object _owner;
		PropertyDescriptor _desc;
		object _value;

        /// <summary>
        /// Constructor.
        /// </summary>
		public BeforeSettingPropertyValueEventArgs(object ownerObject, PropertyDescriptor propDesc, object value)
		{
			_owner = ownerObject;
			_desc = propDesc;
			_value = value;
		}
        /// <summary>
        /// Ownerobject.
        /// </summary>
		public object OwnerObject
		{
			get
			{
				return _owner;
			}
		}
        /// <summary>
        /// Propertydescriptor.
        /// </summary>
		public PropertyDescriptor PropertyDescriptor
		{
			get
			{
				return _desc;
			}
		}
        /// <summary>
        /// Value.
        /// </summary>
		public object Value
		{
			get
			{
				return _value;
			}
			// Value is settable so a handler can replace the value before it is applied to the
			// property on the owner object.
			set
			{
				_value = value;
			}
		}
	}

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
