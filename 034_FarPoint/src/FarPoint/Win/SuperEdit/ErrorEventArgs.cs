using System;

namespace FarPoint.Win.SuperEdit
{
	/// <summary>
	/// IsValid starts false, so a handler must set it to true to accept Value.
	/// </summary>
	public class IsValidEventArgs : EventArgs
	{
		private bool _isValid;
		private object _value;

		#region Constructors
		public IsValidEventArgs(object value)
		{
			_value = value;
		}
		#endregion

		#region Public Properties
		public bool IsValid
		{
			get { return _isValid;}
			set { _isValid = value;}
		}

		public object Value
		{
			get { return _value;}
		}
		#endregion
	}
	
	public class ErrorEventArgs : EventArgs
	{
		private int _errorCode;
		private string _errorInfo;

		public ErrorEventArgs(int errorCode) : this(errorCode, null)
		{
		}


		/// <summary>
		/// errorText may be null; the one-argument constructor passes null.
		/// </summary>
		public ErrorEventArgs(int errorCode, string errorText)
		{
			_errorCode = errorCode;
			_errorInfo = errorText;
		}

		#region Public Properties

		/// <summary>
		/// Gets the ErrorCode
		/// </summary>
		public virtual int ErrorCode
		{
			get { return _errorCode;}
		}

		/// <summary>
		/// Gets the private version of the ErrorCode.Sets the ErrorCode
		/// </summary>
		protected virtual int ErrorCodePriv
		{
			get
			{
				return _errorCode;
			}
			set
			{
				_errorCode = value;
			}
		}

		/// <summary>
		/// Gets the readable summary of the Error
		/// </summary>
		public virtual string ErrorInfo
		{
			get { return _errorInfo;}
		}

		/// <summary>
		/// Gets the private version of the ErrorInfo. Sets the ErrorInfo.
		/// </summary>
		protected virtual string ErrorInfoPriv
		{
			get
			{
				return _errorInfo;
			}
			set
			{
				_errorInfo = value;
			}
		}
		#endregion

	}

	public class UserErrorEventArgs : ErrorEventArgs
	{
		public UserErrorEventArgs( UserErrorCode errorCode) 
			: this(errorCode, null)
		{
		}

		/// <summary>
		/// The enum is stored as an int in the base class; UserErrorCode casts it back, so both
		/// properties always report the same code.
		/// </summary>
		public UserErrorEventArgs(UserErrorCode errorCode, string errorText) 
			: base(Convert.ToInt32(errorCode), errorText)
		{

		}

		#region Public Properties
		public virtual UserErrorCode UserErrorCode
		{
			get { return (UserErrorCode) ErrorCodePriv;}
		}
		#endregion
	}
}
