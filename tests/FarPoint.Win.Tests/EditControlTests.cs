/*
 * Checks that texts come from the string tables: an input error, the border editor's title and an
 * ink menu item. It also checks that a button style shows only its own part, that an FpButton's
 * second back color and size survive its XML form, and that ButtonTextAlign matches TextAlign by
 * name and number. The first test needs real window handles, so it runs inside a shown form.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FarPoint.Win;
using FarPoint.Win.Ink;
using Xunit;

/// <summary>
/// The edit controls' string tables, button parts and saved buttons. Needs a display: run under xvfb-run -a.
/// </summary>
public class EditControlTests
{
    [Fact]
    public void StringTablesGiveTheirTexts()
    {
        using (Form form = new Form())
        {
            SuperEditPreview edit = new SuperEditPreview();
            form.Controls.Add(edit);
            form.Show();
            string error = null;
            edit.UserError += (s, e) => error = e.ErrorInfo;
            // The first InputTextBox inside the edit takes the key, and its text is emptied before
            // the key is sent.
            InputTextBox box = edit.Controls.OfType<InputTextBox>().First();
            box.Text = "";
            Message up = Message.Create(box.Handle, 0x100, (IntPtr)Keys.Up, IntPtr.Zero);
            // ProcessKeyMessage is protected on Control, so it is reached by reflection. The Up
            // key on empty text must raise UserError with the movement message.
            typeof(Control).GetMethod("ProcessKeyMessage", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { up });
            Assert.Equal("Invalid movement.", error);
        }
        using (BorderEditorUI ui = new BorderEditorUI(new LineBorder(System.Drawing.Color.Red, 2)))
        {
            Assert.Equal("Border Editor", ui.Text);
        }
        Assert.Equal("Ink", new InkNotation().ContextMenu.MenuItems[0].Text);
    }

    /// <summary>
    /// Exposes the protected ButtonPriv so the test can read which button parts are visible.
    /// </summary>
    private class Edit : SuperEditPreview
    {
        public SEditButton Button { get { return ButtonPriv; } }
    }

    [Fact]
    public void ButtonStyleShowsOnlyItsPart()
    {
        // Switching from Spin to DropDown checks that the spin part gets hidden, not only that the
        // drop-down appears.
        Edit edit = new Edit { ButtonStyle = ButtonStyle.Spin };
        edit.ButtonStyle = ButtonStyle.DropDown;
        Assert.True(edit.Button.DropdownVisible);
        Assert.False(edit.Button.SpinVisible);
        edit.ButtonStyle = ButtonStyle.Spin;
        Assert.False(edit.Button.DropdownVisible);
    }

    [Fact]
    public void ButtonSavedToXmlKeepsItsSecondColor()
    {
        System.IO.StringWriter sw = new System.IO.StringWriter();
        System.Xml.XmlTextWriter w = new System.Xml.XmlTextWriter(sw);
        w.WriteStartElement("root");
        // Serialize writes into the open root element, and Deserialize later reads from a node
        // reader on that same root.
        new FpButton { BackColor2 = System.Drawing.Color.Red, Size = new System.Drawing.Size(70, 20) }.Serialize(w);
        w.WriteEndElement();
        System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
        doc.LoadXml(sw.ToString());
        FpButton button = new FpButton();
        button.Deserialize(new System.Xml.XmlNodeReader(doc.DocumentElement));
        Assert.Equal(System.Drawing.Color.Red.ToArgb(), button.BackColor2.ToArgb());
        Assert.Equal(new System.Drawing.Size(70, 20), button.Size);
    }

    [Fact]
    public void ButtonTextAlignNumbersAsTextAlign()
    {
        // Every TextAlign name must parse as a ButtonTextAlign with the same integer value. A
        // missing name would make Enum.Parse throw.
        foreach (TextAlign align in Enum.GetValues(typeof(TextAlign)))
            Assert.Equal((int)align, (int)Enum.Parse(typeof(ButtonTextAlign), align.ToString()));
    }
}
