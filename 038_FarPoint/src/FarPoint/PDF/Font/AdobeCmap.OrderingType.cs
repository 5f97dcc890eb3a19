using System;

namespace FarPoint.PDF.Font
{
	public partial class AdobeCmap
	{
		/// <summary>
		/// The character collections a text run can be written in. The CJK members name the Adobe
		/// orderings written into CIDSystemInfo; the script members mark text that needs a
		/// substitute font.
		/// </summary>
		[Flags]
		public enum OrderingType
		{
			Ascii = 0x1,
			Japan1 = 0x2,
			GB1 = 0x4,
			CNS1 = 0x8,
			Korea1 = 0x10,
			Mask_CJK = Japan1 | GB1 | CNS1 | Korea1,

			Armenian = 0x100,
			Hebrew = 0x200,
			Arabic = 0x400,
			Devanagari = 0x800,
			Bengali = 0x1000,
			Gurmukhi = 0x2000,
			Gujarati = 0x4000,
			Oriya = 0x8000,
			Tamil = 0x10000,
			Telugu = 0x20000,
			Kannada = 0x40000,
			Malayalam = 0x80000,
			Sinhala = 0x100000,
			Thai = 0x200000,
			Lao = 0x400000,
			Tibetan = 0x800000,
			Myanmar = 0x1000000,
			Georgian = 0x2000000,
			Ethiopic = 0x4000000,
			Khmer = 0x8000000,
			Mongolian = 0x10000000,
			Arabic_Urdu = 0x20000000,
			Mask_Substitute = 0x3FFFFF00
		}
	}
}
