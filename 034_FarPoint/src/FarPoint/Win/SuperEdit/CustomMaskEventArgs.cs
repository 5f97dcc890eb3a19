/*
 * Carries one typed character to a CustomMask handler for checking against a user-defined mask
 * slot, and the constructor turns that slot's mask code, from 19 to 28, into an index from 0 to 9.
 * The handler reads the character and index and sets Valid. Valid starts false, so a handler that
 * never sets it rejects the character.
 */
using System;

namespace FarPoint.Win.SuperEdit
{
	public class CustomMaskEventArgs : EventArgs
	{
		protected const int MaskUser0 = 19;
		protected const int MaskUser1 = 20;
		protected const int MaskUser2 = 21;
		protected const int MaskUser3 = 22;
		protected const int MaskUser4 = 23;
		protected const int MaskUser5 = 24;
		protected const int MaskUser6 = 25;
		protected const int MaskUser7 = 26;
		protected const int MaskUser8 = 27;
		protected const int MaskUser9 = 28;

		private char	inputChar;
		private readonly int customMaskIndex;
		private bool	valid;

		public CustomMaskEventArgs(int mask, char inChar)
		{
			inputChar = inChar;
			// A mask value outside 19 to 28 matches no case and leaves the index at its default 0,
			// the same as MaskUser0.
			switch (mask) 
			{
				case MaskUser0:
					customMaskIndex = 0;
					break;
				case MaskUser1:
					customMaskIndex = 1;
					break;
				case MaskUser2:
					customMaskIndex = 2;
					break;
				case MaskUser3:
					customMaskIndex = 3;
					break;
				case MaskUser4:
					customMaskIndex = 4;
					break;
				case MaskUser5:
					customMaskIndex = 5;
					break;
				case MaskUser6:
					customMaskIndex = 6;
					break;
				case MaskUser7:
					customMaskIndex = 7;
					break;
				case MaskUser8:
					customMaskIndex = 8;
					break;
				case MaskUser9:
					customMaskIndex = 9;
					break;
			}
			valid = false;
		}
		
		public char InputCharacter
		{
			get{return inputChar;}
			set{inputChar = value;}
		}

		public char CustomMaskCharacter
		{
			// Converts the index to its digit character, so index 3 yields the digit '3'.
			get{return customMaskIndex.ToString()[00];}
		}

		public int CustomMaskIndex
		{
			get{return customMaskIndex;}
		}

		public bool Valid
		{
			get{return valid;}
			set{valid = value;}
		}
	}
}
