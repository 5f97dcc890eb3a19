/*
 * Holds one typed property value and serializes it as a 4-byte type tag followed by the value
 * bytes. Serialize picks an encoder by type and pads each result with zeros to a multiple of 4
 * bytes. Strings carry their own length prefix, and FileTime values fall back to the current time
 * when they can't be converted.
 */
using System;

namespace FarPoint.Excel
{
	internal class PropertyEntry
    {
       	private uint id;
		private PropertyType type;
		private object value; 
		
        public PropertyEntry (uint id, PropertyType type,object v )
		{
			this.id=id;
			this.type=type; 
			value=v; 
		}
		public PropertyType Type
		{ 
			get{return type;}
		}
		public uint Id
		{ 
			get{return id;}
        }
        public object Value
        {
            get
            {
                return value;
            }
            set
            {
                this.value = value;
            }
        }
        
        internal ByteBuffer Serialized
		{
			get
			{
                ByteBuffer val_part = new ByteBuffer();
                val_part.Append(System.BitConverter.GetBytes((uint)type));  
                val_part.AppendBuffer(Serialize(this));
				return val_part;
			} 
		}
		
		// Producing byte array from IdPropertyValue
        static private ByteBuffer Serialize (PropertyEntry property) 
		{
            ByteBuffer result;

			switch(property.Type)
			{
				//VT_LPSTR, VT_LPWSTR
				case PropertyType.Lpstr: 
                    result = SerializeString(property.Value);
					break;
				case PropertyType.Lpwstr:
                    result = SerializeWideString(property.Value);
					break;

				//VT_BOOL
				case PropertyType.Bool: 
                    // Bool values are written as a 2-byte short, so the stored value must be a
                    // boxed int; a boxed bool fails the cast.
                    result = SerializeShort(property.Value);
					break;

				//VT_I4
				case PropertyType.Int4:
                    result = SerializeInt(property.Value);
					break;

				//VT_FILETIME
				case PropertyType.FileTime:
                    result = SerializeDate(property.Value);
					break;
				// droping not supported types at this time
				default:
					// A defined but unhandled enum value throws NotSupportedException, and a value
					// outside the enum throws ApplicationException.
					if (Enum.IsDefined(typeof(PropertyType), property.Type))
						throw new System.NotSupportedException(String.Format("Property Type {0}", property.Type));
					throw new System.ApplicationException(String.Format("unexpected value {0}", property.Type));
			}

			// A 2-byte Bool result has count 2, so 2 zero bytes are appended to reach 4.
			int count = result.Length % 4;
			if (count!=0 ) result.Append(new byte[4-count]);

            return result;
		}

		static private ByteBuffer SerializeBool(object val)
		{
			bool tempval = (bool)val; 
			int value=0;
			if (tempval==true)	value=-1;					
			return new ByteBuffer (System.BitConverter.GetBytes(value));		
		}

		static private ByteBuffer SerializeDate (object val)
		{
			DateTime newTime = (DateTime)val;
			return new ByteBuffer (ToFileTimeBytes(newTime)); 		
		}
		static private byte[] ToFileTimeBytes(DateTime val)
		{
			long longval = 0;

            // DateTime.MinValue, a failed conversion and a zero result all fall back to the
            // current time.
            if (val != DateTime.MinValue)
            {
                try
                {
                    longval = val.ToFileTime();
                }
                catch
                {
                }
            }

            
            if (longval == 0) longval = DateTime.Now.ToFileTime();
				
			byte[] data = new byte[8]; 				
			data[0]= (byte)(longval & 0x000000FF) ;
			data[1]= (byte)((longval &0x0000FF00)>>8);
			data[2]= (byte)((longval &0x00FF0000)>>16) ;
			data[3]= (byte)((longval &0xFF000000)>>24);
			data[4]= (byte)((longval &0x000000FF00000000)>>32);
			data[5]= (byte)((longval &0x0000FF0000000000)>>40);
			data[6]= (byte)((longval &0x00FF000000000000)>>48);
			// The last byte uses an unsigned shift so that the sign bit does not fill it.
			data[7]= (byte)((ulong)longval>>56);

            return data; 
		}

		static private ByteBuffer SerializeInt(object val)
		{

			int value = (int)val; 
			return new ByteBuffer (System.BitConverter.GetBytes(value));		
		}

		static private ByteBuffer SerializeShort (object val)
		{
			// Only a boxed int unboxes here, and values outside 0..65535 wrap.
			ushort value = (ushort)(int)val; 
			return new ByteBuffer (System.BitConverter.GetBytes(value));						
		}

		// producing string like structures 
		static private ByteBuffer SerializeString(object val)
		{
            ByteBuffer result = new ByteBuffer();
			string newval = val as string;
			System.Text.Encoder enc =System.Text.Encoding.UTF8.GetEncoder();                		
			// Null or empty becomes a single NUL char. Lpstr is encoded as UTF-8.
			char [] charval = (System.String.IsNullOrEmpty(newval)) ? new char[1]: newval.ToCharArray();
			// The buffer is 4 bytes per character, which covers any UTF-8 length. For "abc": 4,
			// +0, so 16 bytes; for "ab": 3, +3, so 24 bytes. Null or empty gives one NUL char: 2,
			// +2, so 16 bytes.
			int count =charval.Length + 1; 
			count+= count%4;
			count *=4;
			byte [] dest = new byte[count]; 			
			enc.GetBytes(charval, 0,charval.Length,dest,0,true);
			
			if (charval.Length==0) count =4; // Making sizes equasls 
					
            // The prefix is the zero-filled buffer size, not the encoded byte count.
            result.Append(System.BitConverter.GetBytes((uint)count));
            result.Append(dest);
            return result;
		}

		// producing UTF-16 string structures, prefixed by the char count including the terminator
		static private ByteBuffer SerializeWideString(object val)
		{
			ByteBuffer result = new ByteBuffer();
			string newval = (val as string) ?? String.Empty;
			byte[] dest = System.Text.Encoding.Unicode.GetBytes(newval + "\0");
			// For "ab" the prefix is 3 and the data is 6 bytes, and Serialize pads this 10-byte
			// result to 12. Null becomes the empty string, with prefix 1 and 2 bytes of data.
			result.Append(System.BitConverter.GetBytes((uint)(newval.Length + 1)));
			result.Append(dest);
			return result;
		}
    }
}
