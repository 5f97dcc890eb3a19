/*
 * Turns parsed function calls and constants into tokens on a shared ArrayList that works like a
 * stack. AppendFunctionExpression pops the last argCount entries, which must already be Expression
 * objects, and pushes one FunctionExpression in their place. AppendConstantBytes instead pushes a
 * raw byte array: a one-byte type tag followed by the constant's payload.
 * AppendFunctionWithDefault passes its call to AddFunctionToken with ArgKind.Value.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;

using FarPoint.CalcEngine;
using FarPoint.Win.Spread;

internal partial class FormulaParser2
{
	void AppendFunctionExpression(ArrayList tokens, Xlf function, int argCount)
	{
		string txt = function.ToString();
		// Row and Column keep the caller's count, while Text always takes exactly two tokens,
		// whatever argCount was passed in.
		switch(function)
		{
			case Xlf.Row : // Xlf.ROW takes a variable number of arguments 0/1
			case Xlf.Column :
			{
				break;
			}
			case Xlf.Text :
			{
				argCount = 2;	// Xlf.TEXT takes two arguments
				break;
			}
		}

		// With argCount 0 the array is empty and no tokens are removed. Example: tokens [a, b, c]
		// with argCount 2 gives elements [b, c] and leaves [a, F(b,c)].
		Expression[] elements = new Expression[argCount];
		for(int i = 0; i < argCount; i++)
		{
			// Arguments are popped from the end of the list and stored from the back, so elements
			// keep their original order.
			elements[argCount-1-i] = (Expression)tokens[tokens.Count-1];
			tokens.RemoveAt(tokens.Count-1);
		}
		// The function name is upper-cased with the invariant culture, so the stored name does not depend
		// on the thread's culture settings.
		tokens.Add(new FunctionExpression(txt.ToUpper(CultureInfo.InvariantCulture),elements));
	}

	void AppendConstantBytes(ArrayList tokens, ConstantExpression constant)
	{
		byte[] buffer=null;
		MemoryStream stream=null;
		BinaryWriter writer=null;
		if (constant is DoubleExpression)
		{
			// Nine bytes hold the tag plus the eight bytes of the double written by BinaryWriter.
			buffer = new byte[9];
			stream = new MemoryStream(buffer);
			writer = new BinaryWriter(stream);
			writer.Write((byte)0x1f);
			writer.Write(((DoubleExpression)constant).DoubleValue);
		}
		else if (constant is StringExpression)
		{
			string st = ((StringExpression)constant).StringValue;
			int length = st.Length;

				// if the string can be written as single-byte characters write 
				// it as such, otherwise write it as unicode

			int unicodelensize = length;
			bool usingunicode = false;

			// One character outside 0–127 switches the whole string to two bytes per character, so
			// the loop stops at the first such character.
			for (int i=0;i<length;i++)
			{
				char ch = st[i];
				if (ch<0 || ch>=128) 
				{
					usingunicode=true;
					unicodelensize *= 2;
					break;
				}
			}

			// The three header bytes are the tag, the character count and the unicode flag.
			buffer = new byte[3 + unicodelensize];
			stream = new MemoryStream(buffer);
			writer = new BinaryWriter(stream);
			writer.Write((byte)0x17);
			writer.Write((byte)length);
			writer.Write((byte)(usingunicode?1:0));

			if (usingunicode)
			{
				writer.Write(System.Text.Encoding.Unicode.GetBytes(st));
			}
			else
			{
				// BinaryWriter writes chars in its default UTF-8 encoding, which gives one byte
				// per character here because every character is below 128.
				writer.Write(st.ToCharArray());
			}

		}
		else if (constant is ErrorExpression)
		{
			buffer = new byte[2];
			stream = new MemoryStream(buffer);
			writer = new BinaryWriter(stream);
			writer.Write((byte)0x1c);
			// An error value that matches no branch leaves the second byte at zero, since a new
			// byte array starts zeroed.
			if (((ErrorExpression)constant).ErrorValue == CalcError.DivideByZero)
			{
				writer.Write((byte)0x7);
			}
			else if (((ErrorExpression)constant).ErrorValue == CalcError.Name)
			{
				writer.Write((byte)0x1d);
			}
			else if (((ErrorExpression)constant).ErrorValue == CalcError.NotAvailable)
			{
				writer.Write((byte)0x2a);
			}
			else if (((ErrorExpression)constant).ErrorValue == CalcError.Null)
			{
				writer.Write((byte)0x0);
			}
			else if (((ErrorExpression)constant).ErrorValue == CalcError.Number)
			{
				writer.Write((byte)0x24);
			}
			else if (((ErrorExpression)constant).ErrorValue == CalcError.Reference)
			{
				writer.Write((byte)0x17);
			}
			else if (((ErrorExpression)constant).ErrorValue == CalcError.Value)
			{
				writer.Write((byte)0x0f);
			}
		}
		else if (constant is BooleanExpression)
		{
			buffer = new byte[2];
			stream = new MemoryStream(buffer);
			writer = new BinaryWriter(stream);
			writer.Write((byte)0x1d);
			writer.Write((byte)( ((BooleanExpression)constant).BooleanValue ?1:0));
		}
		else if (constant is MissingArgumentExpression)
		{
			buffer = new byte[1];
			stream = new MemoryStream(buffer);
			writer = new BinaryWriter(stream);
			writer.Write((byte)0x16);
		}
		// Closing the writer flushes it, and the filled buffer is then added as the token.
		writer.Close();
		tokens.Add(buffer);
	}

	void AppendFunctionWithDefault(ArrayList tokens, Xlf function, int argCount)
	{
		// The argument kind passed on is always ArgKind.Value.
		AddFunctionToken(tokens, function, argCount, ArgKind.Value);
	}
}
