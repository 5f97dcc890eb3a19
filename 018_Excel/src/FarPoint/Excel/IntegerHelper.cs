namespace FarPoint.Excel 
{
	/// <summary>
	/// Summary description for IntegerHelper.
	/// </summary>
    internal class IntegerHelper
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		private IntegerHelper()
		{
		}

        #region Operator
		/// <summary>
		/// Retrieve the integer value from two given byte values.
		/// </summary>
		/// <param name="b1">Lower byte.</param>
		/// <param name="b2">Higher byte.</param>
		/// <returns>The integer value.</returns>
		public static int GetInt(byte b1, byte b2)
		{
			int val1 = b1 & 0xFF;
			int val2 = b2 & 0xFF; 
			// Little-endian: GetInt(0x34, 0x12) gives 0x1234, and the result never exceeds 0xFFFF.
			return val2 << 8 | val1;
		}

		/// <summary>
		/// Retrieve the integer value from four given byte values.
		/// </summary>
		/// <param name="b1">First byte.</param>
		/// <param name="b2">Second byte.</param>
		/// <param name="b3">Third byte.</param>
		/// <param name="b4">Fourth byte.</param>
		/// <returns>The target integer value.</returns>
		public static int GetInt(byte b1, byte b2, byte b3, byte b4)
		{
			int val1 = GetInt( b1, b2 ); 
			int val2 = GetInt( b3, b4 );
			// Bytes 0x78, 0x56, 0x34, 0x12 give 0x12345678. When b4 is 0x80 or more the result is
			// negative.
			return val2 << 16 | val1;
		}

		/// <summary>
		/// Retrieve the two byte values from the given integer value.
		/// </summary>
		/// <param name="intValue">The source integer value.</param>
		/// <returns>The two bytes values.</returns>
		public static byte[] GetTwoBytes(int intValue)
		{
			byte[] result = new byte[2];
			// Retrieve lower order byte. 
			result[0] = (byte) (intValue & 0xFF); 
			// Retrieve higher order byte. 
			result[1] = (byte) ((intValue & 0xFF00) >> 8); 
			return result;
		}

		/// <summary>
		/// Retrieve the four byte values from the given integer value.
		/// </summary>
		/// <param name="intValue">The source integer value.</param>
		/// <returns>The four bytes values.</returns>
		public static byte[] GetFourBytes(int intValue)
		{
			byte[] result = new byte[4];
			// Process lower order 16 bits.
			int sword1 = intValue & 0xFFFF ;
			// Process higher order 16 bits.
			int sword2 = (int) (( intValue & 0xFFFF0000 )>> 16); 
			// int & uint is evaluated as long, so sword2 stays within 0..0xFFFF even for negative
			// input. For example, -1 gives FF FF FF FF.
			GetTwoBytes( sword1 , result , 0 );
			GetTwoBytes( sword2 , result , 2 );
			return result;
		}

		/// <summary>
		/// Place the two byte values retrieved from the given integer value into the specific location.
		/// </summary>
		/// <param name="i">The source integer value.</param>
		/// <param name="target">The placed byte buffer.</param>
		/// <param name="pos">The beginning index of writing of byte buffer.</param>
		public static void GetTwoBytes(int i, byte [] target, int pos)
		{
			// Retrieve lower order byte. 
			target[ pos ] = ( byte ) (i & 0xFF); 
			// Retrieve higher order byte. 
			target[ pos + 1 ] = ( byte ) ((i & 0xFF00) >> 8); 
		}

		/// <summary>
		/// Place the four byte values retrieved from the given integer value into the specific location.
		/// </summary>
		/// <param name="i">The source integer value.</param>
		/// <param name="target">The placed byte buffer.</param>
		/// <param name="pos">The beginning index of writing of byte buffer.</param>
		public static void GetFourBytes(int i, byte [] target, int pos)
		{
			// pos + 3 must lie inside target, or an IndexOutOfRangeException is thrown.
			byte[] save = GetFourBytes(i);
			target[ pos ] = save[0]; 
			target[ pos + 1 ] = save[1]; 
			target[ pos + 2 ] = save[2]; 
			target[ pos + 3 ] = save[3]; 
		}
		#endregion
    }
}
