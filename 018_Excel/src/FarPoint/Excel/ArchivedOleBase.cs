/*
 * Keeps property entries keyed by id in ascending order and serializes them as a table of
 * id/offset pairs followed by every entry's content in the same order. Section and ImageCacheKey
 * are plain holders, and a Section is constructed with exactly one descriptor.
 */
using System;
using System.Collections.Generic;

namespace FarPoint.Excel
{
	internal class PropertySet
    {
		private SortedDictionary <uint, PropertyEntry> properties = new SortedDictionary<uint, PropertyEntry>();
		internal PropertySet(){}
		internal SortedDictionary <uint, PropertyEntry> Properties
		{ 
			get {return  properties;}
		}
		public PropertyEntry this[uint id]
		{
			get{return properties[id];}
            // The setter ignores the index and keys the entry by value.Id, so assigning through
            // [5] an entry whose Id is 7 stores it under 7.
            set { Add(value); }
		}
		public uint Count
		{
			get{return (uint) properties.Count;}
		}

        public void Add(PropertyEntry value)
        {
            // A duplicate id replaces the earlier entry instead of adding a second one.
            properties[value.Id] = value;
        }
		
		internal ByteBuffer Serialized 
		{
			get
			{
				ByteBuffer propertysets = new ByteBuffer();
				
				int count = new int();
				// Offsets count 8 bytes ahead of the pair table plus 8 bytes (id and offset) per
				// entry, so with two entries the first offset is 24, and a 12-byte first content
				// puts the second at 36.
				count = 4 + 4 + 8*properties.Count;
 				
				ByteBuffer val_part = new ByteBuffer();
								
				foreach (uint key in properties.Keys) 
				{
					PropertyEntry property  = properties[key];
                    ByteBuffer content = property.Serialized;
					
					propertysets.Append(System.BitConverter.GetBytes(property.Id));
					propertysets.Append(System.BitConverter.GetBytes((uint)count));
					// Each following offset grows by the previous entry's content length.
					count += content.Length;
					val_part.AppendBuffer(content);
				}
				
				ByteBuffer result = new ByteBuffer();
				result.AppendBuffer(propertysets);
				result.AppendBuffer(val_part);

				return result;
			}
		}
		public bool ContainsId(uint key)
		{
			return properties.ContainsKey (key);
		}
		public bool RemoveById (uint key)
		{
			return properties.Remove (key);
		}
    }

    internal class ImageCacheKey 
    {
		public bool Enabled;
		public int Index;
		public int Limit;
		public int Position;
        /// <summary>
        /// Arguments are stored crosswise: valueLen goes to Position, valuep to Index and namep to
        /// Limit.
        /// </summary>
        public ImageCacheKey(bool nameZ, int valueLen, int valuep, int namep)
		{
			Enabled = nameZ;
			Position= valueLen;
			Index= valuep;
			Limit= namep;
		}
    }
    internal class Section
    {
		public int Id;	  
		public List<ImageCacheKey> Descriptors=new List<ImageCacheKey>();
        public Section(int version, bool nameZ, int valueLen, int valuep, int namep)
		{ 
			Id=version;		
			Descriptors.Add (new ImageCacheKey (nameZ,valueLen, valuep,namep) );
		}
	}
}
