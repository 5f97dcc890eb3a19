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
}
