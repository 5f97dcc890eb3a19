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
}
