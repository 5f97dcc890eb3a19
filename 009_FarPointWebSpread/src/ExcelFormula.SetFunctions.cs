/*
 * Encodes formula parts as Excel binary formula tokens, and rewrites functions that have no token
 * encoding into generic named calls on an expression stack. Each Set method builds one token or
 * token run in a new byte array through a MemoryStream and BinaryWriter, then appends the array to
 * xlFormulaElement, so the list's order is the token order. The IF and CHOOSE builders take
 * parameters that are already encoded as byte arrays. They wrap them with jump tokens whose
 * offsets come from those arrays' lengths. Multi-byte numbers are written little-endian by
 * BinaryWriter.
 */
namespace FarPoint.Web.Spread
{
    using FarPoint.CalcEngine;
    using FarPoint.Excel;
    using System;
    using System.Collections;
    using System.Globalization;
    using System.IO;
    using System.Text;

    internal partial class ExcelFormula
    {
        /// <summary>
        /// Replaces the top argCount expressions on the shared stack with a single
        /// FunctionExpression named after fn, so a function with no token encoding stays as a
        /// generic named call whose arguments keep their stack order.
        /// </summary>
        private void BuildUnsupportedFunction(ArrayList stack, Xlf fn, int argCount)
        {
            string name = fn.ToString();

            // TEXT is always rebuilt with two arguments, whatever count was passed, so exactly two
            // entries are popped for it.
            if (fn == Xlf.Text)
            {
                argCount = 2;
            }

            Expression[] args = new Expression[argCount];
            // args[argCount - 1] receives the topmost stack entry, so the array is filled from the
            // last slot backwards. The stack must hold at least argCount entries.
            for (int i = 0; i < argCount; i++)
            {
                args[argCount - 1 - i] = (Expression)stack[stack.Count - 1];
                stack.RemoveAt(stack.Count - 1);
            }

            // The call name is the enum member's name, upper-cased with the current culture.
            stack.Add(new FunctionExpression(name.ToUpper(CultureInfo.CurrentCulture), args));
        }

        // Builds constant operand tokens, the type depends on the value
        private void SetValue(ArrayList xlFormulaElement, ConstantExpression val)
        {
            // Each branch sizes b to exactly the bytes it writes. The stream wraps that fixed
            // buffer and cannot grow, and the whole array is appended after the writer is closed.
            byte[] b = null;
            MemoryStream ms = null;
            BinaryWriter bw = null;

            if (val is DoubleExpression)
            {
                // An id byte followed by the 8-byte IEEE double.
                b = new byte[1 + 8];
                ms = new MemoryStream(b);
                bw = new BinaryWriter(ms);

                bw.Write((byte)0x1F);
                bw.Write((Double)((DoubleExpression)val).DoubleValue);
            }
            else if (val is StringExpression)
            {
                string text = ((StringExpression)val).StringValue;
                int strLength = text.Length;
                // sizeOfRecord starts at one byte per character and doubles once any character
                // falls outside 0–127. For example, "abc" gives 3 while "aé" gives 4.
                int sizeOfRecord = strLength;
                bool bWide = false;
                for (int i = 0; i < strLength; i++)
                {
                    Char c = text[i];
                    if (c < 0 || c > 127)
                    {
                        bWide = true;
                        sizeOfRecord *= 2; // multiply by 2 as each character now occupies 2 bytes
                        break;
                    }
                }

                // Layout is an id byte, the length in characters, a flag byte (1 for two-byte
                // characters, 0 otherwise), then the character data; "abc" makes a 6-byte array.
                b = new byte[1 + 1 + 1 + sizeOfRecord];
                ms = new MemoryStream(b);
                bw = new BinaryWriter(ms);

                bw.Write((byte)0x17);
                bw.Write((byte)strLength);
                bw.Write((byte)((bWide) ? 1 : 0));
                if (bWide)
                {
                    // Encoding.Unicode writes UTF-16 little-endian at two bytes per char, which
                    // matches the doubled size.
                    bw.Write(Encoding.Unicode.GetBytes(text));
                }
                else
                {
                    // Every character is below 128 in this branch, so BinaryWriter's default UTF-8
                    // encoding writes exactly one byte per character.
                    bw.Write(text.ToCharArray());
                }
            }
            else if (val is ErrorExpression)
            {
                // An id byte followed by one error-code byte chosen from the CalcError value. A
                // CalcError not listed below writes nothing further, and the second byte stays
                // zero from the array's initialisation.
                b = new byte[1 + 1];
                ms = new MemoryStream(b);
                bw = new BinaryWriter(ms);

                bw.Write((byte)0x1C);

                if (((ErrorExpression)val).ErrorValue == CalcError.DivideByZero)
                {
                    bw.Write((byte)0x07);
                }
                else if (((ErrorExpression)val).ErrorValue == CalcError.Name)
                {
                    bw.Write((byte)0x1D);
                }
                else if (((ErrorExpression)val).ErrorValue == CalcError.NotAvailable)
                {
                    bw.Write((byte)0x2A);
                }
                else if (((ErrorExpression)val).ErrorValue == CalcError.Null)
                {
                    bw.Write((byte)0x00);
                }
                else if (((ErrorExpression)val).ErrorValue == CalcError.Number)
                {
                    bw.Write((byte)0x24);
                }
                else if (((ErrorExpression)val).ErrorValue == CalcError.Reference)
                {
                    bw.Write((byte)0x17);
                }
                else if (((ErrorExpression)val).ErrorValue == CalcError.Value)
                {
                    bw.Write((byte)0x0F);
                }
            }
            else if (val is BooleanExpression)
            {
                // An id byte, then 1 for true or 0 for false.
                b = new byte[1 + 1];
                ms = new MemoryStream(b);
                bw = new BinaryWriter(ms);

                bw.Write((byte)0x1D);
                bw.Write((byte)((((BooleanExpression)val).BooleanValue) ? 1 : 0));
            }
            else if (val is MissingArgumentExpression)
            {
                // A missing argument is a lone id byte with no payload.
                b = new byte[1];
                ms = new MemoryStream(b);
                bw = new BinaryWriter(ms);

                bw.Write((byte)0x16);
            }

            bw.Close();
            xlFormulaElement.Add(b);
        }

        // handles build Fn without token class
        private void SetFn(ArrayList xlFormulaElement, Xlf fn, int args)
        {
            // Callers that give no class get the value class, which the fixed-argument branch
            // treats the same as Default.
            SetFn(xlFormulaElement, fn, args, TokenClass.Value);
        }

        // Builds Excel function tokens, the type depends on the args
        private void SetFn(ArrayList xlFormulaElement, Xlf fn, int args, TokenClass tokenClass)
        {
            // fn selects the layout. Fixed-argument functions get a 3-byte token (flag plus 2-byte
            // function index), and variable-argument functions get a 4-byte token (flag,
            // argument-count byte, index).
            byte[] b = null;
            MemoryStream ms = null;
            BinaryWriter bw = null;
            Ptg ptg = Ptg.empty;

            switch (fn)
            {
                case Xlf.Abs: case Xlf.Acos: case Xlf.Acosh: case Xlf.Asin: case Xlf.Asinh: case Xlf.Atan:
                case Xlf.Atanh: case Xlf.Atan2: case Xlf.Binomdist: case Xlf.Ceiling: case Xlf.Char:
                case Xlf.Chidist: case Xlf.Chiinv: case Xlf.Chitest: case Xlf.Clean: case Xlf.Code: 
                case Xlf.Columns: case Xlf.Combin: case Xlf.Confidence: case Xlf.Correl: case Xlf.Cos: 
                case Xlf.Cosh: case Xlf.Countif: case Xlf.Covar: case Xlf.Countblank: case Xlf.Critbinom:
                case Xlf.Dcount: case Xlf.Dcounta: case Xlf.Dget: case Xlf.Dmax: case Xlf.Dmin:
                case Xlf.Daverage: case Xlf.Dproduct: case Xlf.Dstdev: case Xlf.Dstdevp: case Xlf.Dsum: 
                case Xlf.Dvar: case Xlf.Dvarp: case Xlf.Date: case Xlf.Datedif: case Xlf.Datevalue: 
                case Xlf.Day: case Xlf.Degrees: case Xlf.Echo: case Xlf.ErrorType: case Xlf.Even: 
                case Xlf.Exact: case Xlf.Exp: case Xlf.Expondist: case Xlf.Fact: case Xlf.False: 
                case Xlf.Fdist: case Xlf.Finv: case Xlf.Fisher: case Xlf.Fisherinv: case Xlf.Floor: 
                case Xlf.Forecast: case Xlf.Frequency: case Xlf.Ftest: case Xlf.Gammadist: case Xlf.Gammainv: 
                case Xlf.Gammaln: case Xlf.Hour: case Xlf.Hypgeomdist: case Xlf.Int: case Xlf.Intercept: 
                case Xlf.Isblank: case Xlf.Iserr: case Xlf.Iserror: case Xlf.Islogical: case Xlf.Isna: 
                case Xlf.Isnontext: case Xlf.Isnumber: case Xlf.Ispmt: case Xlf.Isref: case Xlf.Istext: 
                case Xlf.Large: case Xlf.Len: case Xlf.Ln: case Xlf.Log10: case Xlf.Loginv: 
                case Xlf.Lognormdist: case Xlf.Lower: case Xlf.Mdeterm: case Xlf.Mid: case Xlf.Minute: 
                case Xlf.Minverse: case Xlf.Mirr: case Xlf.Mmult: case Xlf.Mod: case Xlf.Month: 
                case Xlf.N: case Xlf.Na: case Xlf.Negbinomdist: case Xlf.Normdist: case Xlf.Norminv: 
                case Xlf.Normsdist: case Xlf.Normsinv: case Xlf.Not: case Xlf.Now: case Xlf.Odd: 
                case Xlf.Pearson: case Xlf.Percentile: case Xlf.Permut: case Xlf.Pi: case Xlf.Poisson: 
                case Xlf.Power: case Xlf.Proper: case Xlf.Quartile: case Xlf.Radians: case Xlf.Rand: 
                case Xlf.Replace: case Xlf.Rept: case Xlf.Round: case Xlf.Rounddown: 
                case Xlf.Roundup: case Xlf.Rows: case Xlf.Rsq: case Xlf.Second: case Xlf.Sign: 
                case Xlf.Sin: case Xlf.Sinh: case Xlf.Slope: case Xlf.Sln: case Xlf.Small: 
                case Xlf.Sqrt: case Xlf.Standardize: case Xlf.Steyx: case Xlf.Sumx2my2: case Xlf.Sumx2py2: 
                case Xlf.Sumxmy2: case Xlf.Syd: case Xlf.T: case Xlf.Tan: case Xlf.Tanh: 
                case Xlf.Tdist: case Xlf.Time: case Xlf.Timevalue: case Xlf.Tinv: case Xlf.Today: 
                case Xlf.Transpose: case Xlf.Trim: case Xlf.Trimmean: case Xlf.True: case Xlf.Ttest: 
                case Xlf.Type: case Xlf.Upper: case Xlf.Value:case Xlf.Weibull:case Xlf.Year:
                    {
                        // Only Value, Default and Array choose a Ptg here, and the flag byte
                        // written below follows that choice.
                        if (tokenClass == TokenClass.Value || tokenClass == TokenClass.Default)
                        {
                            ptg = Ptg.FuncV;
                        }
                        else if (tokenClass == TokenClass.Array)
                        {
                            ptg = Ptg.FuncA;
                        }

                        b = new byte[1 + 2];
                        break;
                    }
                // GROWTH is always written as a variable-argument array-class token, whatever
                // tokenClass is.
                case Xlf.Growth:
                    {
                        ptg = Ptg.FuncVarA;
                        b = new byte[1 + 1 + 2];
                        break;
                    }
                case Xlf.And: case Xlf.Address: case Xlf.Average: case Xlf.AverageA: case Xlf.Avedev: 
                case Xlf.Betadist: case Xlf.Betainv: case Xlf.Choose: case Xlf.Column: case Xlf.Concatenate: 
                case Xlf.Count: case Xlf.Counta: case Xlf.Days360: case Xlf.Db: case Xlf.Ddb: 
                case Xlf.Devsq: case Xlf.Dollar: case Xlf.Find: case Xlf.Fixed: case Xlf.Fv: 
                case Xlf.Geomean: case Xlf.Harmean: case Xlf.Index: case Xlf.Ipmt: case Xlf.Irr: 
                case Xlf.Kurt: case Xlf.Left: case Xlf.Linest: case Xlf.Log: case Xlf.Logest: 
                case Xlf.Max: case Xlf.MaxA: case Xlf.Median: case Xlf.Min: case Xlf.MinA: 
                case Xlf.Mode: case Xlf.Nper: case Xlf.Npv: case Xlf.Offset: case Xlf.Or: 
                case Xlf.Percentrank: case Xlf.Prob: case Xlf.Product: case Xlf.Pmt: case Xlf.Ppmt: 
                case Xlf.Pv: case Xlf.Rank: case Xlf.Rate: case Xlf.Right: case Xlf.Roman: 
                case Xlf.Row: case Xlf.Skew: case Xlf.Search: case Xlf.Stdev: case Xlf.StDevA: 
                case Xlf.Stdevp: case Xlf.StDevPA: case Xlf.Substitute: case Xlf.Subtotal: case Xlf.Sum: 
                case Xlf.Sumif: case Xlf.Sumproduct: case Xlf.Sumsq: case Xlf.Trend: case Xlf.Trunc: 
                case Xlf.Var: case Xlf.VarA: case Xlf.Varp: case Xlf.VarPA: case Xlf.Vdb: 
                case Xlf.Weekday: case Xlf.Ztest:
                    {
                        ptg = Ptg.FuncVarV;
                        b = new byte[1 + 1 + 2];
                        break;
                    }
                default:
                    {
                        // An fn not listed above with exactly one argument appends no token and
                        // returns. Any other argument count is written as a variable-argument
                        // value token.
                        if (args != 1)
                        {
                            ptg = Ptg.FuncVarV;
                            b = new byte[1 + 1 + 2];
                        }
                        else
                        {
                            return;
                        }
                        break;
                    }
            }

            ms = new MemoryStream(b);
            bw = new BinaryWriter(ms);
            // flags
            if (ptg == Ptg.FuncV)
            {
                bw.Write((byte)0x41);
            }
            else if (ptg == Ptg.FuncA)
            {
                bw.Write((byte)0x61);
            }
            else if (ptg == Ptg.FuncVarV)
            {
                bw.Write((byte)0x42);
                // The argument count is cast to a single byte after the flag.
                bw.Write((byte)args);
            }
            else if (ptg == Ptg.FuncVarA)
            {
                bw.Write((byte)0x62);
                bw.Write((byte)args);
            }


            // The enum's numeric value fills the last two bytes of b as the little-endian function
            // index.
            bw.Write((Int16)fn);
            bw.Close();
            xlFormulaElement.Add(b);
        }

        // build the family of If function
        private void SetIfFn(ArrayList ifParams, ArrayList xlFormulaElement)
        {
            // ifParams holds two or three encoded arrays: the condition, the true branch and an
            // optional false branch. The output is the condition, a 4-byte IF jump token, the true
            // branch and its 4-byte skip token, the optional false branch with its own skip token,
            // then the 4-byte call. len counts exactly these bytes, so parts of 3, 3 and 9 bytes
            // give 15 + 12 + 4 = 31.
            int count = ifParams.Count; // args
            Int16 len = 0;

            byte[] b = null;
            MemoryStream ms = null;
            BinaryWriter bw = null;

            Int16 cb = 0; // bytes to write

            // add up the formula records for each param
            for (int i = 0; i < count; i++)
            {
                // Each parameter contributes its own length plus the 4-byte token that follows it,
                // and the extra 4 after the loop is the closing call.
                len += (Int16)((byte[])ifParams[i]).Length;
                // add in the size of the tfuncs (4 bytes each)
                len += 4;
            }
            // Add in the if function to write.
            len += 4;

            b = new byte[len];
            ms = new MemoryStream(b);
            bw = new BinaryWriter(ms);

            // add conditional
            bw.Write((byte[])ifParams[0]);
            // add tFuncIF
            bw.Write((byte)0x19);
            bw.Write((byte)0x2);

            // add true param(1st param)
            cb = (Int16)(((byte[])ifParams[1]).Length + 4);
            // cb spans the true branch plus its 4-byte skip token, so a 3-byte true branch gives
            // 7, which lands on the false branch.
            bw.Write(cb);
            bw.Write((byte[])ifParams[1]);
            // add tFuncMid
            bw.Write((byte)0x19);
            bw.Write((byte)0x8);

            // add the false param (optional)
            if (count == 3)
            {
                cb = (Int16)(((byte[])ifParams[2]).Length + 4);
            }
            else
            {
                cb = 0;
            }
            // add the true param tFuncMid size
            cb += 3;


            bw.Write((Int16)(cb));

            if (count == 3)
            {
                bw.Write((byte[])ifParams[2]);
                // add tFuncMid
                bw.Write((byte)0x19);
                bw.Write((byte)0x8);

                // add the false param tFuncMid size
                bw.Write((Int16)(3));
            }

            // The closing call token is a flag byte, the argument count, then the two bytes 0x01
            // 0x00 as the function index.
            bw.Write((byte)0x42);
            bw.Write((byte)count);
            bw.Write((byte)0x1);
            bw.Write((byte)0x0);

            bw.Close();
            xlFormulaElement.Add(b);
        }

        // build the family of Choose function
        private void SetChooseFn(ArrayList chooseParams, ArrayList xlFormulaElement)
        {
            // chooseParams[0] is the encoded selector and each later entry is one encoded case.
            // The output is the selector, a jump-table token, each case followed by a 4-byte skip
            // token, then the call token.
            int count = chooseParams.Count; // args
            Int16 len = 0;

            byte[] b = null;
            MemoryStream ms = null;
            BinaryWriter bw = null;
            short jumpRow = 0;

            // offsetPertubation holds running totals that begin at count*2, the size of the offset
            // table, and add each case's length plus 4. With count 3 and cases of 3 and 9 bytes it
            // holds 6, 13, 26.
            short[] offsetPertubation = new short[count];
            short offset = (Int16)(count * 2);

            // first param is the switch
            offsetPertubation[0] = (Int16)(offset);

            for (int i = 1; i < count; i++)
            {
                offset += (Int16)(((byte[])chooseParams[i]).Length + 4);
                offsetPertubation[i] = (Int16)(offset);
            }
            // add up the formula records for each param
            len += (Int16)((byte[])chooseParams[0]).Length;

            // add the tChoose payload 2 bytes for record size
            // and the (count-1) * 2 into the array of short
            len += 4;
            // offset now equals the table plus every case with its skip token. len is therefore
            // the selector, the 4-byte table header, that total and the 4-byte call; with a 3-byte
            // selector in the example above this is 3 + 4 + 26 + 4 = 37.
            len += (Int16)(offset);

            // add another tChoose
            len += 4;

            b = new byte[len];
            ms = new MemoryStream(b);
            bw = new BinaryWriter(ms);

            // add switch param byte[]
            bw.Write((byte[])chooseParams[0]);
            // add payload record (array of shorts)
            // tFuncChoose
            bw.Write((byte)0x19);
            bw.Write((byte)0x4);
            // count - 1 to leave out the switch
            // param
            bw.Write((short)(count - 1));
            // array of shorts
            for (int i = 0; i < count; i++)
            {
                // The table holds count entries, one more than the case count written just above
                // it.
                bw.Write((short)(offsetPertubation[i]));
            }

            // add the param(2..n) for each case
            for (int i = 1; i < count; i++)
            {
                bw.Write((byte[])chooseParams[i]);
                // add in the tFuncChoose
                bw.Write((byte)0x19);
                bw.Write((byte)0x08);
                // jumpRow runs from the current position, just before its own 2-byte value, to 3
                // bytes short of the buffer end. In the 37-byte example the first case writes 16
                // and the last writes 3.
                jumpRow = (short)(len - ms.Position - 3L);
                bw.Write((short)(jumpRow));
            }

            // add CHOOSE function call
            bw.Write((byte)0x42);
            bw.Write((byte)count);
            // The call token is the flag, the total argument count including the selector, and 100
            // as the 2-byte function index.
            bw.Write((short)100);

            bw.Close();
            xlFormulaElement.Add(b);
        }

        // build the family of Sum function, add no of elements to the frmla
        private void SetSumFn(FunctionExpression fn, ArrayList xlFormulaElement)
        {
            byte[] b = new byte[1 + 1 + 2];

            MemoryStream ms = new MemoryStream(b);
            BinaryWriter bw = new BinaryWriter(ms);
            // Both forms take 4 bytes. A single-argument sum becomes a 0x19 0x10 token followed by
            // the count 1 as a 2-byte value.
            if (fn.ArgCount == 1)
            {
                bw.Write((byte)0x19);
                bw.Write((byte)0x10);
                bw.Write((Int16)(fn.ArgCount));
            }
            else
            {
                // With any other argument count, a variable-argument call token is written with
                // the count byte and 4 as the function index.
                bw.Write((byte)0x42);
                bw.Write((byte)fn.ArgCount);
                bw.Write((Int16)0x04);
            }
            bw.Close();
            xlFormulaElement.Add(b);
        }

        // builds operator tokens
        private void SetOp(ArrayList xlFormulaElement, Ptg op)
        {
            // An operator token is one byte, the Ptg enum's numeric value.
            byte[] b = new byte[1];
            b[0] = (byte)op;
            xlFormulaElement.Add(b);
        }

        // Builds Name tokens
        private void SetName(ArrayList xlFormulaElement, Int16 index, TokenClass tokenClass)
        {
            // Five bytes: a class flag (0x23 for Default, 0x43 for any other class), the stored
            // name number, then two zero bytes.
            byte[] b = new byte[1 + 2 + 2];
            MemoryStream ms = new MemoryStream(b);
            BinaryWriter bw = new BinaryWriter(ms);

            if (tokenClass == TokenClass.Default)
            {
                bw.Write((byte)0x23);
            }
            else
            {
                bw.Write((byte)0x43);
            }

            // The stored number is index + 1, so index 0 writes 1.
            bw.Write((Int16)(index + 1));
            bw.Write((Int16)0);
            bw.Close();
            xlFormulaElement.Add(b);
        }
    }


}
