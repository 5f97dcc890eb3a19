/*
 * Checks the formula engine's built-in functions by writing sample data into a fresh sheet and
 * comparing each formula's result with a known value, with errors compared as their text. NewSheet
 * gives each test its own workbook with the data starting at A1. Value stores a formula in J10 and
 * reads that cell back, while Result parses and evaluates the formula at J10 without storing it,
 * so whole arrays can be compared. Each Value call overwrites the same cell. One test answers a
 * single request from a local HTTP listener so that WEBSERVICE has something to fetch.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.PivotTables;
using Xunit;

namespace GrapeCity.Spreadsheet.Tests
{
    /// <summary>The built-in functions the formula editor offers by name, computed in a sheet's formulas.</summary>
    public class FunctionJobs
    {
        /// <summary>
        /// Creates a new workbook set with the invariant culture and writes the 2D array with its
        /// first item at A1; row and column indexes here are zero-based.
        /// </summary>
        private static Worksheet NewSheet(object[,] data)
        {
            var sheet = new WorkbookSet(System.Globalization.CultureInfo.InvariantCulture).Workbooks.Add().Worksheets[0];
            sheet.SetValue(0, 0, data);
            return sheet;
        }

        /// <summary>A formula's value in the cell J10 (an error as its text).</summary>
        private static object Value(Worksheet sheet, string formula)
        {
            // Row 9, column 9 is J10, outside every data block used by these tests, and each call
            // reuses it.
            sheet.SetFormula(9, 9, formula);
            var v = sheet.GetValue(9, 9);
            // An error value is turned into its text, such as "#N/A", so a test can compare it
            // with a string.
            return v is CalcError e ? FormulaEngine.UnparseError(e) : v;
        }

        /// <summary>A formula's whole result (an array stays an array).</summary>
        private static object Result(Worksheet sheet, string formula)
        {
            var engine = sheet.Workbook.FormulaEngine;
            // Parse and Evaluate both get the sheet and the J10 position, so relative references
            // resolve as they would from J10. No SetFormula call is made, so the whole array
            // result comes back rather than what one cell would show.
            var v = engine.Evaluate(engine.Parse(formula, sheet, 9, 9), sheet, 9, 9);
            return v is CalcError e ? FormulaEngine.UnparseError(e) : v;
        }

        [Fact]
        public void LookupsAndReferences()
        {
            // Rows 2 to 4 hold apple 3 1.5, Banana 5 0.25 and cherry 7 4, and the second sheet
            // Other holds "far" in A1 for INDIRECT.
            var sheet = NewSheet(new object[,] { { "Name", "Qty", "Price" }, { "apple", 3, 1.5 }, { "Banana", 5, 0.25 }, { "cherry", 7, 4 } });
            sheet.Workbook.Worksheets.Add("Other").SetValue(0, 0, "far");
            // The match ignores case: "banana" finds "Banana" and returns its price, 0.25.
            Assert.Equal(0.25, Value(sheet, "=XLOOKUP(\"banana\",A2:A4,C2:C4)"));
            Assert.Equal("none", Value(sheet, "=XLOOKUP(\"kiwi\",A2:A4,C2:C4,\"none\")"));
            Assert.Equal("#N/A", Value(sheet, "=XLOOKUP(\"kiwi\",A2:A4,C2:C4)"));
            // There is no 6 in the quantities, so match mode -1 takes the next smaller value, 5
            // (Banana), and mode 1 on the next line takes the next larger value, 7 (cherry).
            Assert.Equal("Banana", Value(sheet, "=XLOOKUP(6,B2:B4,A2:A4,,-1)"));
            Assert.Equal("cherry", Value(sheet, "=XLOOKUP(6,B2:B4,A2:A4,,1)"));
            // Match mode 2 treats * as a wildcard, so "c*" matches cherry and returns its
            // quantity, 7.
            Assert.Equal(7.0, Value(sheet, "=XLOOKUP(\"c*\",A2:A4,B2:B4,,2)"));
            // A two-column return range gives the whole matched row, 7 and 4, which SUM adds to
            // 11.
            Assert.Equal(11.0, Value(sheet, "=SUM(XLOOKUP(\"cherry\",A2:A4,B2:C4))"));
            // Lookup and return ranges of different lengths give #VALUE!.
            Assert.Equal("#VALUE!", Value(sheet, "=XLOOKUP(3,B2:B4,A2:A3)"));
            Assert.Equal(3.0, Value(sheet, "=XMATCH(7,B2:B4)"));
            // There is no 4 in 3, 5, 7, so mode 1 takes 5 at position 2 and mode -1 takes 3 at
            // position 1.
            Assert.Equal(2.0, Value(sheet, "=XMATCH(4,B2:B4,1)"));
            Assert.Equal(1.0, Value(sheet, "=XMATCH(4,B2:B4,-1)"));
            // Search modes 2 and -2 search sorted arrays, ascending and descending. In {7,5,3,1}
            // the next smaller value than 6 is 5, at position 2.
            Assert.Equal(3.0, Value(sheet, "=XMATCH(5,{1,3,5,7},0,2)"));
            Assert.Equal(2.0, Value(sheet, "=XMATCH(6,{7,5,3,1},-1,-2)"));
            // A two-dimensional lookup array gives #VALUE!.
            Assert.Equal("#VALUE!", Value(sheet, "=XMATCH(1,A1:B2)"));
            Assert.Equal(5.0, Value(sheet, "=INDIRECT(\"B\"&3)"));
            // FALSE reads the text as R1C1, so row 4, column 3 is C4, which holds cherry's price,
            // 4.
            Assert.Equal(4.0, Value(sheet, "=INDIRECT(\"R4C3\",FALSE)"));
            Assert.Equal("far", Value(sheet, "=INDIRECT(\"Other!A1\")"));
            // Text that names no reference gives #REF!.
            Assert.Equal("#REF!", Value(sheet, "=INDIRECT(\"no such\")"));
            // Two rows down and one column right of A1 is B3, which holds 5.
            Assert.Equal(5.0, Value(sheet, "=OFFSET(A1,2,1)"));
            // A height of 3 from B2 covers B2:B4, so 3+5+7 = 15. On the next line a height of -3
            // from B4 reaches upward to the same block.
            Assert.Equal(15.0, Value(sheet, "=SUM(OFFSET(A1,1,1,3))"));
            Assert.Equal(15.0, Value(sheet, "=SUM(OFFSET(B4,0,0,-3))"));
            // Moving above row 1 leaves the sheet, which gives #REF!.
            Assert.Equal("#REF!", Value(sheet, "=OFFSET(A1,-1,0)"));
        }

        [Fact]
        public void DynamicArrays()
        {
            // Column C is the include flag for FILTER, and the two identical "a",5 rows test ties
            // in SORT and repeats in UNIQUE.
            var sheet = NewSheet(new object[,] { { "b", 2, true }, { "a", 5, false }, { "c", 1, true }, { "a", 5, false }, { "d", 3, true } });
            Assert.Equal(new object[,] { { "b", 2.0 }, { "c", 1.0 }, { "d", 3.0 } }, Result(sheet, "=FILTER(A1:B5,C1:C5)"));
            Assert.Equal("none", Result(sheet, "=FILTER(A1:A5,{0;0;0;0;0},\"none\")"));
            // When no rows are kept and there is no if-empty value, the result is #CALC!. An
            // include array of the wrong shape gives #VALUE!.
            Assert.Equal("#CALC!", Result(sheet, "=FILTER(A1:A5,{0;0;0;0;0})"));
            Assert.Equal("#VALUE!", Result(sheet, "=FILTER(A1:A5,{1,0})"));
            // Sorting on the second column in descending order puts the keys in the order 5, 5, 3,
            // 2, 1.
            Assert.Equal(new object[,] { { "a", 5.0 }, { "a", 5.0 }, { "d", 3.0 }, { "b", 2.0 }, { "c", 1.0 } }, Result(sheet, "=SORT(A1:B5,2,-1)"));
            Assert.Equal(new object[,] { { "a" }, { "a" }, { "b" }, { "c" }, { "d" } }, Result(sheet, "=SORT(A1:A5)"));
            // Sorting by the keys 2, 5, 1, 5, 3 in ascending order gives c (1), b (2), d (3) and
            // then both a rows (5).
            Assert.Equal(new object[,] { { "c" }, { "b" }, { "d" }, { "a" }, { "a" } }, Result(sheet, "=SORTBY(A1:A5,B1:B5)"));
            Assert.Equal("#VALUE!", Result(sheet, "=SORTBY(A1:A5,B1:B3)"));
            // Values keep the order in which they first appear. With the third argument TRUE, only
            // values that occur exactly once remain, so a is dropped.
            Assert.Equal(new object[,] { { "b" }, { "a" }, { "c" }, { "d" } }, Result(sheet, "=UNIQUE(A1:A5)"));
            Assert.Equal(new object[,] { { "b" }, { "c" }, { "d" } }, Result(sheet, "=UNIQUE(A1:A5,,TRUE)"));
            // Start 10 and step 5, filled row by row: 10, 15, 20 and then 25, 30, 35.
            Assert.Equal(new object[,] { { 10.0, 15.0, 20.0 }, { 25.0, 30.0, 35.0 } }, Result(sheet, "=SEQUENCE(2,3,10,5)"));
            // A zero size gives #CALC!, and a negative size gives #VALUE!.
            Assert.Equal("#CALC!", Result(sheet, "=SEQUENCE(0)"));
            Assert.Equal("#VALUE!", Result(sheet, "=SEQUENCE(-1)"));
            // Three rows by two columns give 6 values, and because whole numbers are asked for,
            // each lies between 5 and 10 with no fraction.
            var random = (object[,])Result(sheet, "=RANDARRAY(3,2,5,10,TRUE)");
            Assert.Equal(6, random.Length);
            foreach (double d in random) Assert.True(d >= 5 && d <= 10 && d == Math.Floor(d));
            // Asking for whole numbers with a minimum that is not whole gives #VALUE!.
            Assert.Equal("#VALUE!", Result(sheet, "=RANDARRAY(2,2,1.5,3,TRUE)"));
            // The values 2 through 7 add up to 27.
            Assert.Equal(27.0, Value(sheet, "=SUM(SEQUENCE(2,3,2,1))"));
        }

        [Fact]
        public void LambdaWithLetAndItsCallers()
        {
            // Column A holds 1, 2, 3 and column B holds 10, 20, 30. The workbook name Twice holds
            // a lambda that formulas call by that name.
            var sheet = NewSheet(new object[,] { { 1, 10 }, { 2, 20 }, { 3, 30 } });
            sheet.Workbook.Names.Add("Twice", "=LAMBDA(x,x*2)");
            // y is bound to x*3 = 6 using the x bound before it, so x+y = 8.
            Assert.Equal(8.0, Value(sheet, "=LET(x,2,y,x*3,x+y)"));
            Assert.Equal(12.0, Value(sheet, "=LET(f,LAMBDA(a,b,a*b),f(3,4))"));
            Assert.Equal(8.0, Value(sheet, "=Twice(4)"));
            // A lambda that is never called, left as a cell's result, gives #CALC!.
            Assert.Equal("#CALC!", Value(sheet, "=LAMBDA(x,x)"));
            // An even number of arguments leaves LET with no final calculation, which gives
            // #VALUE!. With three arguments, the last one, y, is the calculation, but y is bound
            // nowhere, which gives #NAME?.
            Assert.Equal("#VALUE!", Value(sheet, "=LET(x,1,y,2)"));
            Assert.Equal("#NAME?", Value(sheet, "=LET(x,1,y)"));
            // The lambda reads k from the enclosing LET: 1*10 + 2*10 + 3*10 = 60.
            Assert.Equal(60.0, Value(sheet, "=LET(k,10,SUM(MAP(A1:A3,LAMBDA(v,v*k))))"));
            Assert.Equal(new object[,] { { 11.0 }, { 22.0 }, { 33.0 } }, Result(sheet, "=MAP(A1:A3,B1:B3,LAMBDA(p,q,p+q))"));
            // A two-parameter lambda given only one array gives #VALUE!.
            Assert.Equal("#VALUE!", Result(sheet, "=MAP(A1:A3,LAMBDA(p,q,p+q))"));
            // acc runs 0, 1, 5, 14 as each square is added.
            Assert.Equal(14.0, Value(sheet, "=REDUCE(0,A1:A3,LAMBDA(acc,v,acc+v*v))"));
            // SCAN keeps every intermediate value of the accumulator: 1, 3, 6.
            Assert.Equal(new object[,] { { 1.0 }, { 3.0 }, { 6.0 } }, Result(sheet, "=SCAN(0,A1:A3,LAMBDA(acc,v,acc+v))"));
            Assert.Equal(new object[,] { { 11.0 }, { 22.0 }, { 33.0 } }, Result(sheet, "=BYROW(A1:B3,LAMBDA(row,SUM(row)))"));
            Assert.Equal(new object[,] { { 3.0, 30.0 } }, Result(sheet, "=BYCOL(A1:B3,LAMBDA(col,MAX(col)))"));
            // Row and column indexes start at 1, so cell (2,3) is 2*10+3 = 23.
            Assert.Equal(new object[,] { { 11.0, 12.0, 13.0 }, { 21.0, 22.0, 23.0 } }, Result(sheet, "=MAKEARRAY(2,3,LAMBDA(i,j,i*10+j))"));
            // A parameter left out of the call counts as omitted, so f(1) returns a alone.
            Assert.Equal(1.0, Value(sheet, "=LET(f,LAMBDA(a,b,IF(ISOMITTED(b),a,a+b)),f(1))"));
            Assert.Equal(3.0, Value(sheet, "=LET(f,LAMBDA(a,b,IF(ISOMITTED(b),a,a+b)),f(1,2))"));
            // An argument given as a reference does not count as omitted.
            Assert.Equal(false, Value(sheet, "=ISOMITTED(A1)"));
            // A lambda can be called directly by putting its arguments after it. A3 holds 3, which
            // gives 4, and the stored formula text comes back unchanged.
            Assert.Equal(3.0, Value(sheet, "=LAMBDA(x,x+1)(2)"));
            Assert.Equal(4.0, Value(sheet, "=LAMBDA(x,x+1)(A3)"));
            Assert.Equal("=LAMBDA(x,x+1)(A3)", sheet.GetFormula(9, 9));
            // f(3) returns an inner lambda that keeps a = 3, and (4) then calls it: 3*4 = 12.
            Assert.Equal(12.0, Value(sheet, "=LET(f,LAMBDA(a,LAMBDA(b,a*b)),f(3)(4))"));
            // Passing more arguments than there are parameters gives #VALUE!.
            Assert.Equal("#VALUE!", Value(sheet, "=LAMBDA(x,x)(1,2)"));
            // The accumulator becomes a 1x2 array once v*{1,10} is added, ending at (1+2+3)*{1,10}
            // = {6,60}.
            Assert.Equal(new object[,] { { 6.0, 60.0 } }, Result(sheet, "=REDUCE(0,A1:A3,LAMBDA(acc,v,acc+v*{1,10}))"));
            // SEQUENCE(1,2,0,-1) starts acc at {0,-1}, and adding 1+2+3 to each element gives
            // {6,5}.
            Assert.Equal(new object[,] { { 6.0, 5.0 } }, Result(sheet, "=REDUCE(SEQUENCE(1,2,0,-1),A1:A3,LAMBDA(acc,v,acc+v))"));
            // INDEX reads the second element of the array REDUCE returns, {6,60}.
            Assert.Equal(60.0, Value(sheet, "=INDEX(REDUCE(0,A1:A3,LAMBDA(acc,v,acc+v*{1,10})),1,2)"));
        }

        [Fact]
        public void OperatorsOverArrays()
        {
            // Column A holds 1, 4, 2, 5, 3 and column B holds 10 to 50.
            var sheet = NewSheet(new object[,] { { 1, 10 }, { 4, 20 }, { 2, 30 }, { 5, 40 }, { 3, 50 } });
            Assert.Equal(new object[,] { { 4.0 }, { 5.0 }, { 3.0 } }, Result(sheet, "=FILTER(A1:A5,A1:A5>2)"));
            // Multiplying two conditions works as AND: the rows (4,20) and (5,40) pass, and (3,50)
            // fails B<50.
            Assert.Equal(new object[,] { { 20.0 }, { 40.0 } }, Result(sheet, "=FILTER(B1:B5,(A1:A5>2)*(B1:B5<50))"));
            // A true condition counts as 1, so the products keep 20, 40 and 50, which sum to 110.
            // The next line uses -- to turn the conditions into numbers for the two-argument form.
            Assert.Equal(110.0, Value(sheet, "=SUMPRODUCT((A1:A5>2)*B1:B5)"));
            Assert.Equal(110.0, Value(sheet, "=SUMPRODUCT(--(A1:A5>2),B1:B5)"));
            // The column {1;4} times the row {1,10} spreads to {1,10;4,40}, which sums to 55.
            Assert.Equal(55.0, Value(sheet, "=SUMPRODUCT(A1:A2*{1,10})"));
            // A3 has no partner in B1:B2, so that element is #N/A and the whole sum is #N/A.
            Assert.Equal("#N/A", Value(sheet, "=SUMPRODUCT(A1:A3+B1:B2)"));
            // Sorting by the keys -1, -4, -2 in ascending order gives the labels 4x, 2x, 1x.
            Assert.Equal(new object[,] { { "4x" }, { "2x" }, { "1x" } }, Result(sheet, "=SORTBY(A1:A3&\"x\",-A1:A3)"));
            // Each row is summed after doubling: (1+10)*2 = 22 and (4+20)*2 = 48.
            Assert.Equal(new object[,] { { 22.0 }, { 48.0 } }, Result(sheet, "=BYROW(A1:B2,LAMBDA(r,SUM(r*2)))"));
            // A plain formula takes the cell in line with it; an array formula works element by element.
            sheet.SetFormula(1, 2, "=A1:A5*2");
            // C2 lines up with A2, which holds 4, so the result is 8.
            Assert.Equal(8.0, sheet.GetValue(1, 2));
            // D1:D5 holds one array formula, so D3 is 2*30 = 60 and D5 is 3*50 = 150.
            sheet.SetFormulaArray(0, 3, 4, 3, "=A1:A5*B1:B5", false);
            Assert.Equal(60.0, sheet.GetValue(2, 3));
            Assert.Equal(150.0, sheet.GetValue(4, 3));
        }

        [Fact]
        public void FunctionsTakingSingleValuesApplyToEachElementInArrays()
        {
            var sheet = NewSheet(new object[,] { { "ab", 1, 3 }, { "abcd", 4, 1 }, { "abc", 2, 5 }, { "x", 0, 0 }, { "wxyz", 0, 0 } });
            // |1-3| + |4-1| + |2-5| = 2+3+3 = 8.
            Assert.Equal(8.0, Value(sheet, "=SUMPRODUCT(ABS(B1:B3-C1:C3))"));
            Assert.Equal(new object[,] { { "abcd" }, { "abc" }, { "wxyz" } }, Result(sheet, "=FILTER(A1:A5,LEN(A1:A5)>2)"));
            // A range a function takes as it is stays whole while its single values are taken one by one; a row and a column spread.
            Assert.Equal(4.0, Value(sheet, "=SUMPRODUCT(COUNTIF(B1:C3,B1:B3))"));
            // B1:B3/3 is a column and {0,1} is a row, so ROUND works on a 3x2 grid. Rounding to 0
            // places gives 0+1+1 = 2, rounding to 1 place gives 0.3+1.3+0.7 = 2.3, and the total
            // is 4.3. The outer ROUND trims floating-point noise.
            Assert.Equal(4.3, Value(sheet, "=ROUND(SUMPRODUCT(ROUND(B1:B3/3,{0,1})),6)"));
            // As an array formula, IF tests each row. B2 = 4 and B3 = 2 exceed 1, so C2+C3 = 1+5 =
            // 6.
            sheet.SetFormulaArray(9, 9, 9, 9, "=SUM(IF(B1:B3>1,C1:C3))", false);
            Assert.Equal(6.0, sheet.GetValue(9, 9));
        }

        [Fact]
        public void PivotDataAndFieldValues()
        {
            var sheet = NewSheet(new object[,]
            {
                { "Region", "Category", "Quantity" }, { "East", "Breads", 10 }, { "East", "Beverages", 4 }, { "West", "Breads", 7 }, { "East", "Breads", 1 },
            });
            // The table covers the header and the four data rows, and it feeds a pivot cache whose
            // pivot table starts at E1.
            var pivot = sheet.Workbook.PivotCaches.Create(sheet.Tables.Add(0, 0, 5, 3)).CreatePivotTable(sheet.Cells["E1"]);
            pivot.AddDataField(pivot.PivotFields["Quantity"], "Sum of quantity", ConsolidationFunction.Sum);
            pivot.PivotFields["Region"].Orientation = PivotFieldOrientation.Row;
            pivot.PivotFields["Category"].Orientation = PivotFieldOrientation.Column;
            // East Breads adds 10 and 1 to make 11, and the data field can be named by its source
            // field.
            Assert.Equal(11.0, Value(sheet, "=GETPIVOTDATA(\"Quantity\",E1,\"Region\",\"East\",\"Category\",\"Breads\")"));
            // The data field's caption also works, any cell inside the pivot can serve as its
            // reference, and item names match without regard to case.
            Assert.Equal(7.0, Value(sheet, "=GETPIVOTDATA(\"Sum of quantity\",G4,\"Region\",\"west\")"));
            // With no field and item pairs, the grand total 10+4+7+1 = 22 is returned.
            Assert.Equal(22.0, Value(sheet, "=GETPIVOTDATA(\"Quantity\",E1)"));
            // An item that is not in the pivot, or a reference outside the pivot, gives #REF!.
            Assert.Equal("#REF!", Value(sheet, "=GETPIVOTDATA(\"Quantity\",E1,\"Region\",\"North\")"));
            Assert.Equal("#REF!", Value(sheet, "=GETPIVOTDATA(\"Quantity\",A1)"));

            // D1 gets a rich value whose fields FIELDVALUE reads through the Place class below.
            sheet.SetValue(0, 3, new Place("Lyon", 522250));
            Assert.Equal(522250.0, Value(sheet, "=FIELDVALUE(D1,\"Population\")"));
            // Place reports no field called Area, and plain text has no fields at all, so both
            // cases give #VALUE!.
            Assert.Equal("#VALUE!", Value(sheet, "=FIELDVALUE(D1,\"Area\")"));
            Assert.Equal("#VALUE!", Value(sheet, "=FIELDVALUE(A1,\"Population\")"));
        }

        [Fact]
        public async Task WebTextEngineeringAndTheRest()
        {
            var sheet = NewSheet(new object[,] { { 1 } });
            // Each built-in function's name equals its enum member's name with every underscore
            // read as a dot.
            foreach (BuiltinFunction f in Enum.GetValues(typeof(BuiltinFunction)))
                Assert.Equal(f.ToString().Replace('_', '.'), f.GetFunction().Name);
            Assert.Equal(6, BuiltinFunction.XLOOKUP.GetFunction().MaxArgs);
            // By default the items are listed, separated by a comma and a space. Format 1 gives
            // the strict form, with braces, quoted text and ; between rows.
            Assert.Equal("1, a, TRUE, 2", Value(sheet, "=ARRAYTOTEXT({1,\"a\";TRUE,2})"));
            Assert.Equal("{1,\"a\";TRUE,2}", Value(sheet, "=ARRAYTOTEXT({1,\"a\";TRUE,2},1)"));
            Assert.Equal(0.277388, Value(sheet, "=ROUND(BESSELK(1.5,1),6)"));
            Assert.Equal(0.06151, Value(sheet, "=ROUND(BESSELK(3,2),5)"));
            Assert.Equal(0.145918, Value(sheet, "=ROUND(BESSELY(2.5,1),6)"));
            Assert.Equal(-0.75606, Value(sheet, "=ROUND(BESSELY(2.5,3),5)"));
            Assert.Equal("#NUM!", Value(sheet, "=BESSELY(-1,1)"));
            // HYPERLINK's value is its friendly name, or the link text itself when no name is
            // given.
            Assert.Equal("site", Value(sheet, "=HYPERLINK(\"http://example.org\",\"site\")"));
            Assert.Equal("#top", Value(sheet, "=HYPERLINK(\"#top\")"));
            Assert.Equal("#N/A", Value(sheet, "=RTD(\"prices.server\",,\"EURUSD\")"));
            // Each node the XPath selects becomes one row, and text that reads as a number becomes
            // a number, as "1" does.
            Assert.Equal(new object[,] { { 1.0 }, { "x" } }, Result(sheet, "=FILTERXML(\"<r><a>1</a><a>x</a></r>\",\"//a\")"));
            // An XPath that selects nothing gives #VALUE!, and so does XML that does not parse, on
            // the next line.
            Assert.Equal("#VALUE!", Value(sheet, "=FILTERXML(\"<r><a>1</a></r>\",\"//b\")"));
            Assert.Equal("#VALUE!", Value(sheet, "=FILTERXML(\"<r>\",\"//a\")"));

            // Port 0 lets the system choose a free port. The listener is stopped at once so the
            // HttpListener can take that port for the URL.
            var port = new TcpListener(IPAddress.Loopback, 0);
            port.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port + "/rate/";
            port.Stop();
            using (var server = new HttpListener())
            {
                server.Prefixes.Add(url);
                server.Start();
                // GetContext waits until a request arrives, so it runs on another task while the
                // formula below makes the request and receives the XML body.
                var answer = Task.Run(() =>
                {
                    var request = server.GetContext();
                    var body = Encoding.UTF8.GetBytes("<rate>1.25</rate>");
                    request.Response.OutputStream.Write(body, 0, body.Length);
                    request.Response.Close();
                });
                Assert.Equal(1.25, Value(sheet, "=FILTERXML(WEBSERVICE(\"" + url + "\"),\"//rate\")"));
                // Awaiting the task after the assert makes any exception thrown while answering
                // fail the test.
                await answer;
            }
            // A URL that does not use HTTP gives #VALUE!.
            Assert.Equal("#VALUE!", Value(sheet, "=WEBSERVICE(\"ftp://127.0.0.1/x\")"));
        }

        /// <summary>A place as a linked data type gives it: its name, with fields.</summary>
        private sealed class Place : IRichValue
        {
            private readonly string name;
            private readonly double population;

            public Place(string name, double population)
            {
                this.name = name;
                this.population = population;
            }

            public int FieldCount => 2;
            public bool? ShowDetailsIcon { get; set; }
            /// <summary>
            /// Field 0 is the name and any other index is the population. Both index-based
            /// TryGetFieldValue overloads follow the same rule and return true.
            /// </summary>
            public string GetFieldName(int field) => field == 0 ? "Name" : "Population";
            public bool TryGetFieldValue(int field, IPrimitiveValue value) { value.SetValue(null, field == 0 ? (object)name : population); return true; }
            public bool TryGetFieldValue(int field, ref CellValue value) { value = new CellValue(field == 0 ? (object)name : population); return true; }
            /// <summary>
            /// Lookup by name is an exact, case-sensitive comparison. An unknown name gives null
            /// and therefore false, which is what makes FIELDVALUE(D1,"Area") return #VALUE!.
            /// </summary>
            public bool TryGetFieldValue(string field, out object value)
            {
                value = field == "Name" ? (object)name : field == "Population" ? (object)population : null;
                return value != null;
            }
            public bool IsSameField(IRichValue other) => other is Place;
            /// <summary>
            /// The value reads as text, namely its name, so the cell shows the place's name. The
            /// number, logical, date and time forms return default values.
            /// </summary>
            public PrimitiveValueType ValueType => PrimitiveValueType.Text;
            public object GetObject(IEvaluationContext context, bool coerce) => name;
            public string GetText(IEvaluationContext context, bool coerce) => name;
            public double GetNumber(IEvaluationContext context, bool coerce) => 0;
            public bool GetLogical(IEvaluationContext context, bool coerce) => false;
            public CalcError GetError(IEvaluationContext context) => CalcError.None;
            public DateTime GetDate(IEvaluationContext context, bool coerce) => DateTime.MinValue;
            public TimeSpan GetTime(IEvaluationContext context, bool coerce) => TimeSpan.Zero;
        }
    }
}
