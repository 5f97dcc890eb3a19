/*
 * Defines the exception raised for bar-code errors, which carries one of the EnumErrorCode values
 * and a message string. The constructor that takes only a code looks the code up in a private
 * static table of descriptions. Entries built from just a code read localized text through
 * LocalizedDescriptionAttribute with the key "bcd.err." plus the enum name, while the others carry
 * fixed text. A code missing from the table gets "Error = " plus its name. The Message override
 * returns ErrorMessage.
 */
using System;
using System.Runtime.Serialization;

namespace FarPoint.Win.Spread.CellType.BarCode
{
	[Serializable()]
	internal class BarCodeException : ApplicationException
	{
		internal string ErrorMessage;
		internal EnumErrorCode Code;

		public BarCodeException()
		{
		}

		public BarCodeException(string message)
			: base(message)
		{
		}

		public BarCodeException(string message, Exception inner)
		{
		}

		protected BarCodeException(SerializationInfo info, StreamingContext context)
		{
		}

		public BarCodeException(EnumErrorCode error)
		{
			Code = error;

			int n;
			// Linear search: when no entry matches, n finishes equal to Table.Length, which
			// selects the fallback text below.
			for (n = 0; n < ErrorInfo.Table.Length; n++)
			{
				if (ErrorInfo.Table[n].Code == error)
				{
					break;
				}
			}

			if (n < ErrorInfo.Table.Length)
			{
				ErrorMessage = ErrorInfo.Table[n].Description;
			}
			else
			{
				ErrorMessage = "Error = " + error.ToString();
			}
		}

		public BarCodeException(EnumErrorCode error, string message)
		{
			Code = error;
			ErrorMessage = message;
		}

		public override string Message
		{
			get
			{
				return ErrorMessage;
			}

		}

		public EnumErrorCode ErrorCode
		{
			get
			{
				return Code;
			}

		}

		private struct ErrorInfo
		{
			public EnumErrorCode Code;
			public string Description;

			public ErrorInfo(EnumErrorCode error)
			{
				Code = error;
				// Runs while the static table is initialized, so each localized description is
				// read once, e.g. key "bcd.err.BadValue" for BadValue.
				Description = (new FarPoint.Win.Spread.CellType.BarCode.LocalizedDescriptionAttribute("bcd.err." + error.ToString())).Description;
			}

			public ErrorInfo(EnumErrorCode error, string text)
			{
				Code = error;
				Description = text;
			}

			public static ErrorInfo[] Table =
			{
				new ErrorInfo(EnumErrorCode.NotHaveValue),
				new ErrorInfo(EnumErrorCode.ConvertBitmapStrideError, "ConvertBitmap Error"),
				new ErrorInfo(EnumErrorCode.ValueError),
				new ErrorInfo(EnumErrorCode.BadValue),
				new ErrorInfo(EnumErrorCode.TooBigValue),
				new ErrorInfo(EnumErrorCode.NoMoreGroup),
				new ErrorInfo(EnumErrorCode.ParameterError),
				new ErrorInfo(EnumErrorCode.NoMoreConnection),
				new ErrorInfo(EnumErrorCode.OverConnection),
				new ErrorInfo(EnumErrorCode.InternalErrorAtoL, "Internal error (ATOL)"),
				new ErrorInfo(EnumErrorCode.InternalErrorPDF417CodeConv, "Internal error (PDF417:CodeConv)"),
			};
		}

		/// <summary>
		/// The numeric values have gaps (no 4, and nothing from 11 to 99), so a code cannot be used
		/// as an index into Table.
		/// </summary>
		public enum EnumErrorCode : int
		{
			NotHaveValue = 1,
			ConvertBitmapStrideError = 2,
			ValueError = 3,
			BadValue = 5,
			TooBigValue = 6,
			NoMoreGroup = 7,
			ParameterError = 8,
			NoMoreConnection = 9,
			OverConnection = 10,
			InternalErrorAtoL = 100,
			InternalErrorPDF417CodeConv = 101,
		}
	}
}
