/*
 * Drives MaskFormatter with picture, date, integer and double masks. For each mask the tests
 * format a value, read it back, and feed typed or pasted characters through its ManageInput
 * object. That object returns false when the mask refuses a character, and otherwise gives the new
 * text and caret position through its out parameters.
 */
using System;
using FarPoint.Win.SuperEdit;
using Xunit;

public class MaskTests
{
    [Fact]
    public void PictureMaskFormatsAndTakesOnlyMatchingCharacters()
    {
        MaskFormatter phone = new MaskFormatter(MaskType.PicMask, "###-####");
        Assert.Equal("123-4567", phone.ToFormattedString("1234567"));
        Assert.Equal("1234567", phone.FromFormattedString("123-4567"));

        IManageFmtInput input = phone.ManageInput;
        string text;
        int pos;
        // Slot 0 of the mask is a # placeholder, so 'a' is refused and '5' is accepted, which
        // moves the caret to 1.
        Assert.False(input.CharInput(0, 'a', "", 0, 0, out text, out pos, false));
        Assert.True(input.CharInput(0, '5', "", 0, 0, out text, out pos, false));
        Assert.Equal('5', text[0]);
        Assert.Equal(1, pos);
    }

    [Fact]
    public void PictureMaskTakesPastedTextWithItsLiterals()
    {
        MaskFormatter phone = new MaskFormatter(MaskType.PicMask, "###-####");
        // FromUnformattedString also drops the literal dash from text that already contains it.
        Assert.Equal("1234567", phone.FromUnformattedString("123-4567"));

        IManageFmtInput input = phone.ManageInput;
        string text;
        int pos;
        // Pasting text that already holds the mask's literal over the initial text keeps a single
        // dash.
        Assert.True(input.ChangeText(input.GetInitialText(), 0, 0, "123-4567", out text, out pos, false));
        Assert.Equal("123-4567", text);
    }

    [Fact]
    public void DateMaskFormatsAndReadsBackTheDate()
    {
        MaskFormatter date = new MaskFormatter(MaskType.Date, "yyyy/MM/dd");
        Assert.Equal("2024/03/05", date.ToFormattedString(new DateTime(2024, 3, 5)));
        Assert.Equal(new DateTime(2024, 3, 5), date.FromFormattedString("2024/03/05"));

        IManageFmtInput input = date.ManageInput;
        string text;
        int pos;
        // A letter typed into the first slot of a date mask is refused.
        Assert.False(input.CharInput(0, 'x', input.GetInitialText(), 0, 0, out text, out pos, false));
    }

    [Fact]
    public void NumberMasksRoundToTheirFractionDigits()
    {
        Assert.Equal("42", new MaskFormatter(MaskType.Integer, "9999").ToFormattedString(42));
        MaskFormatter amount = new MaskFormatter(MaskType.Double, "9990.00");
        // With two fraction digits, 3.456 rounds to 3.46, and "3.50" reads back as 3.5.
        Assert.Equal("3.46", amount.ToFormattedString(3.456));
        Assert.Equal(3.5, amount.FromFormattedString("3.50"));
    }

    [Fact]
    public void MalformedMasksAreRefused()
    {
        // A three-letter year is refused when the mask is built. A null picture mask is accepted
        // but formats to null.
        Assert.Throws<ArgumentException>(() => new MaskFormatter(MaskType.Date, "yyy"));
        Assert.Null(new MaskFormatter(MaskType.PicMask, null).ToFormattedString("1"));
    }
}
