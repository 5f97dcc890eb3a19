/*
 * Exercises the calculator and clock that cells drop down. Both types are looked up by name in the
 * grid assembly and created by reflection. Key presses are simulated by invoking the calculator's
 * non-public click handlers with the matching button field as sender, and results are read from
 * its Value property. The clock is set and read through ISubEditor.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using Xunit;

/// <summary>
/// The calculator that drops down from number, currency and percent cells, and the clock that drops
/// down from a time cell: the value they hand back to the cell.
/// </summary>
public class CalculatorPopupTests
{
    /// <summary>
    /// A bare name finds only a type declared outside any namespace; if none is found this is null
    /// and every test using it fails.
    /// </summary>
    static readonly Type CalculatorType = typeof(SheetView).Assembly.GetType("Calculator");

    // A button of the calculator pressed as its click handler runs it.
    static void Press(Control calculator, string handler, string button)
    {
        // The button field itself goes in as sender, as in a real click, since one handler such as
        // OnDigitClick serves many buttons.
        object sender = CalculatorType.GetField(button, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(calculator);
        CalculatorType.GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(calculator, new[] { sender, EventArgs.Empty });
    }

    static void Digits(Control calculator, string digits)
    {
        foreach (char c in digits)
        {
            // For example "1.5" becomes digit1Button, decimalButton, digit5Button.
            if (c == '.')
                Press(calculator, "OnDecimalClick", "decimalButton");
            else
                Press(calculator, "OnDigitClick", "digit" + c + "Button");
        }
    }

    static double Shown(Control calculator)
    {
        return (double)CalculatorType.GetProperty("Value").GetValue(calculator);
    }

    [Fact]
    public void TypedDecimalsAndResultsKeepTheirValue()
    {
        using (var calculator = (Control)Activator.CreateInstance(CalculatorType))
        {
            // 200 + 1.5 % is 3.
            Digits(calculator, "200");
            Press(calculator, "OnOperatorClick", "addButton");
            Digits(calculator, "1.5");
            // The percent is taken of the pending 200, giving 200 * 1.5 / 100 = 3 as the second
            // operand.
            Press(calculator, "OnPercentClick", "percentButton");
            Assert.Equal(3.0, Shown(calculator));

            // 1.5 stored in memory is recalled as 1.5.
            Press(calculator, "OnClearClick", "clearButton");
            Digits(calculator, "1.5");
            Press(calculator, "OnMemoryStoreClick", "memoryStoreButton");
            Press(calculator, "OnClearClick", "clearButton");
            Press(calculator, "OnMemoryRecallClick", "memoryRecallButton");
            Assert.Equal(1.5, Shown(calculator));

            // After sqrt of 9, typing .5 starts a new number.
            Press(calculator, "OnClearClick", "clearButton");
            Digits(calculator, "9");
            Press(calculator, "OnUnaryClick", "sqrtButton");
            Assert.Equal(3.0, Shown(calculator));
            // Appending to the shown 3 would give 3.5 instead.
            Digits(calculator, ".5");
            Assert.Equal(0.5, Shown(calculator));

            // Backspace on the result of 5 / 2 leaves 2.5 shown.
            Press(calculator, "OnClearClick", "clearButton");
            Digits(calculator, "5");
            Press(calculator, "OnOperatorClick", "divideButton");
            Digits(calculator, "2");
            Press(calculator, "OnEqualsClick", "equalsButton");
            // The 2.5 is a result, not typed input, so backspace leaves it whole rather than
            // trimming it to 2.
            Press(calculator, "OnBackspaceClick", "backspaceButton");
            Assert.Equal(2.5, Shown(calculator));
        }
    }

    [Fact]
    public void EqualsOnATypedNumberGivesThatNumber()
    {
        using (var calculator = (Control)Activator.CreateInstance(CalculatorType))
        {
            // 5 = with no operator is 5, and 5 = + 3 = is 8.
            Digits(calculator, "5");
            Press(calculator, "OnEqualsClick", "equalsButton");
            Assert.Equal(5.0, Shown(calculator));
            Press(calculator, "OnOperatorClick", "addButton");
            Digits(calculator, "3");
            Press(calculator, "OnEqualsClick", "equalsButton");
            Assert.Equal(8.0, Shown(calculator));
        }
    }

    [Fact]
    public void TheClockGivesBackTheCellsTimeUntilItsHandsMove()
    {
        Type clockType = typeof(SheetView).Assembly.GetType("ClockEditor");
        // The arguments go to the ClockEditor constructor by position: a format info, a date at
        // 8:00, and two time spans. The 8:00 is what comes back once the value is cleared.
        var clock = (ISubEditor)Activator.CreateInstance(clockType, DateTimeFormatInfo.InvariantInfo, new DateTime(2000, 1, 1, 8, 0, 0), new TimeSpan(23, 59, 59), TimeSpan.Zero);
        try
        {
            clock.SetValue(new DateTime(2021, 5, 6, 10, 30, 0));
            // Only the time of day of the set date, 10:30, is given back, as a TimeSpan.
            Assert.Equal(new TimeSpan(10, 30, 0), clock.GetValue());
            clock.SetValue(null);
            Assert.Equal(new TimeSpan(8, 0, 0), clock.GetValue());
        }
        finally
        {
            ((IDisposable)clock).Dispose();
        }
    }
}
