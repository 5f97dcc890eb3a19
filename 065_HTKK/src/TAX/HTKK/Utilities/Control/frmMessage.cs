/*
 * Builds a fixed-size message dialog entirely in code: the constructor fills the label from the
 * given text or, when that is empty, from the message catalogue, picks an optional system icon and
 * lays out one or two buttons. The caller shows the form and then reads Yes. Closing with the
 * title bar's close box leaves Yes false. A catalogue lookup that fails or finds nothing shows the
 * ID itself.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using TAX.HTKK.Utilities.Core;

namespace TAX.HTKK.Utilities.Control
{
    /// <summary>
    /// The program's message box. The text is message ID of Message.xml unless given; buttonType
    /// "2" asks yes/no (Yes tells the answer), any other shows one OK button; iconType "1" is
    /// information, "2" a question, "3" a warning, "" none.
    /// </summary>
    public class frmMessage : Form
    {
        private readonly Label lblMessage = new Label();
        private readonly PictureBox picIcon = new PictureBox();
        private readonly Button btnYes = new Button();
        private readonly Button btnNo = new Button();

        /// <summary>True when the user answered yes (or OK).</summary>
        public bool Yes { get; private set; }
        public string MessageID { get; private set; }
        public string MessageText { get { return lblMessage.Text; } }

        public frmMessage(string messageID, string buttonType, string iconType, string title)
            : this(messageID, "", buttonType, iconType, title)
        {
        }

        public frmMessage(string messageID, string message, string buttonType, string iconType, string title)
        {
            MessageID = messageID;
            // A null or empty text both mean the ID is looked up.
            if (string.IsNullOrEmpty(message))
                message = ReadMessage(messageID);

            Text = title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(400, 130);

            picIcon.Location = new Point(12, 16);
            picIcon.Size = new Size(32, 32);
            picIcon.Image = IconFor(iconType);
            // Without an icon the label moves into the icon's place and takes its width: 12+376
            // and 56+332 both end at 388.
            lblMessage.Location = new Point(picIcon.Image == null ? 12 : 56, 16);
            lblMessage.Size = new Size(picIcon.Image == null ? 376 : 332, 64);
            lblMessage.Text = message;

            btnYes.Size = btnNo.Size = new Size(80, 25);
            // A single 80-pixel button is centred at 160 in the 400-wide window. With two buttons,
            // Yes at 112 and No at 208 leave a 16-pixel gap.
            btnYes.Location = new Point(buttonType == "2" ? 112 : 160, 92);
            btnNo.Location = new Point(208, 92);
            btnYes.Text = buttonType == "2" ? "&Có" : "Đồng ý";
            btnNo.Text = "&Không";
            btnNo.Visible = buttonType == "2";
            // Setting DialogResult closes a modal dialog, and Close also ends one shown
            // modelessly.
            btnYes.Click += delegate { Yes = true; DialogResult = DialogResult.Yes; Close(); };
            btnNo.Click += delegate { Yes = false; DialogResult = DialogResult.No; Close(); };
            AcceptButton = btnYes;
            // In the one-button box, Escape also presses OK, so it too sets Yes to true.
            CancelButton = buttonType == "2" ? btnNo : btnYes;

            Controls.Add(picIcon);
            Controls.Add(lblMessage);
            Controls.Add(btnYes);
            Controls.Add(btnNo);
        }

        private static string ReadMessage(string messageID)
        {
            try
            {
                // Message.xml is read again for every dialog, from the Project folder.
                string text = new XMLMessage(Path.Combine(HTKKConfig.PROJECT, "Message.xml")).GetMessage(messageID);
                return string.IsNullOrEmpty(text) ? messageID : text;
            }
            catch (Exception ex)
            {
                HTKKFile.Log("frmMessage", ex);
                return messageID;
            }
        }

        private static Image IconFor(string iconType)
        {
            switch (iconType)
            {
                case "1": return SystemIcons.Information.ToBitmap();
                case "2": return SystemIcons.Question.ToBitmap();
                case "3": return SystemIcons.Warning.ToBitmap();
                // Any other code, including "" or null, gives no image, which the label layout
                // tests for.
                default: return null;
            }
        }
    }
}
