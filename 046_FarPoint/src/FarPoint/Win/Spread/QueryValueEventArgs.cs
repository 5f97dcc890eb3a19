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
    /// Event arguments for query value.
    /// </summary>
    public class QueryValueEventArgs : EventArgs
    {
    	string _customName;
    	object _result;

           /// <summary>
           /// Constructor.
           /// </summary>
    	public QueryValueEventArgs(string customName)
    	{
    		_customName = customName;
    		// Result starts as null until a handler assigns it, so a caller reading it must treat
    		// null as "no handler supplied a value".
    		_result = null;
    	}
    	/// <summary>
           /// name
    	/// </summary>
    	public string CustomName
    	{
    		get
    		{
    			return _customName;
    		}
    	}
    	/// <summary>
           /// result
    	/// </summary>
    	public object Result
    	{
    		get
    		{
    			return _result;
    		}
    		set
    		{
    			_result = value;
    		}
    	}
    }
}
