using System;
using System.Xml;
using System.Drawing;
using FarPoint.Win.Spread.CellType;

namespace FarPoint.Win.Spread
{
    [Serializable]
    public class TipAppearance : ISerializeSupport
    {
        private Color _backColor;
        private Color _foreColor;
        private Font _font;

        public TipAppearance()
        {
        }
        public TipAppearance(Color backColor, Color foreColor, Font font)
        {
            _backColor = backColor;
            _foreColor = foreColor;
            _font = font;
        }

        /// <summary>
        /// Gets or sets the background color.
        /// </summary>
        /// <value>
        /// A <see cref="System.Drawing.Color"></see> that represents the background toolTip color.
        /// </value>
        /// <remarks>
        /// <para class="CLASSES">You can set it in the Designer at run-time or in code. In the Designer select <a href="sprdlgCustomTipAppearance.htm">TipAppearance</a> from the smart tag or in the Properties pane click on the (...) button next to the TipAppearance property. In code set TipAppearance.BackColor property with an instance of <b>Color</b>.
        /// </para>
        /// <example>
        /// The following code sets the TipAppearance BackColor property.
        /// <code>
        /// Visual Basic
        /// RalraNo1.ActiveSheet.TipAppearance.BackColor = System.Drawing.Color.FromArgb(255, 255, 233)
        /// 
        /// C#
        /// ralraNo1.ActiveSheet.TipAppearance.BackColor = System.Drawing.Color.FromArgb(255, 255, 233);
        /// </code>  
        ///</example>
        /// </remarks>
        public Color BackColor { get { return _backColor; } set { _backColor = value; } }

        /// <summary>
        /// Gets or sets the foreground color (can be the text color).
        /// </summary>
        /// <value>
        /// A <see cref="System.Drawing.Color"></see> that represents the foreground toolTip color.
        /// </value>
        /// <remarks>
        /// <para class="CLASSES">You can set it in the Designer at run-time or in code. In the Designer select <a href="sprdlgCustomTipAppearance.htm">TipAppearance</a> from the smart tag or in the Properties pane click on the (...) button next to the TipAppearance property. In code set TipAppearance.ForeColor property with an instance of <b>Color</b>.
        /// </para>
        /// <example>
        /// The following code sets the TipAppearance ForeColor property.
        /// <code>
        /// Visual Basic
        /// RalraNo1.ActiveSheet.TipAppearance.ForeColor = System.Drawing.Color.Black
        /// 
        /// C#
        /// ralraNo1.ActiveSheet.TipAppearance.ForeColor = System.Drawing.Color.Black;
        /// </code>  
        ///</example>
        /// </remarks>
        public Color ForeColor { get { return _foreColor; } set { _foreColor = value; } }

        /// <summary>
        /// Gets or sets the toolTip font.
        /// </summary>
        /// <value>
        /// A <see cref="System.Drawing.Font"></see> that represents the toolTip font.
        /// </value>
        /// <remarks>
        /// <para class="CLASSES">You can set it in the Designer at run-time or in code. In the Designer select <a href="sprdlgCustomTipAppearance.htm">TipAppearance</a> from the smart tag or in the Properties pane click on the (...) button next to the TipAppearance property. In code set TipAppearance.Font property with an instance of <b>Font</b>.
        /// </para>
        /// <example>
        /// The following code sets the TipAppearance Font property.
        /// <code>
        /// Visual Basic
        /// RalraNo1.ActiveSheet.TipAppearance.Font = New System.Drawing.Font("Verdana", 11.25F, System.Drawing.FontStyle.Regular)
        /// 
        /// C#
        /// ralraNo1.ActiveSheet.TipAppearance.Font = new System.Drawing.Font("Verdana", 11.25F, System.Drawing.FontStyle.Regular);
        /// </code>  
        ///</example>
        /// </remarks>
        public Font Font { get { return _font; } set { _font = value; } }

        /// <summary>
        /// Copies TipAppearance object properties from one TipAppearance object to another.
        /// </summary>
        /// <remarks>
        /// <para class="CLASSES">In code use the CopyFrom method.
        /// </para>
        /// </remarks>
        /// <example>
        /// The following code sets a TipAppearance object with new values and copies them to two other TipAppearance objects.
        /// <code>
        /// Visual Basic
        /// 
        /// ' Set TipAppearance object properties.
        /// RalraNo1.TipAppearance.BackColor = System.Drawing.Color.FromArgb(255, 255, 233)
        /// RalraNo1.TipAppearance.Font = New System.Drawing.Font("Verdana", 11.25F, System.Drawing.FontStyle.Regular)
        /// RalraNo1.TipAppearance.ForeColor = System.Drawing.Color.Black
        /// 
        /// ' Create two new TipAppearance objects.
        /// Dim newAppearance_A As FarPoint.Win.Spread.TipAppearance = New FarPoint.Win.Spread.TipAppearance()
        /// Dim newAppearance_B As FarPoint.Win.Spread.TipAppearance = New FarPoint.Win.Spread.TipAppearance()
        /// 
        /// ' Copy TipAppearance object to the new TipAppearance objects.
        /// newAppearance_A.CopyFrom(RalraNo1.TipAppearance)
        /// newAppearance_B.CopyFrom(RalraNo1.TipAppearance)
        /// 
        /// C#
        /// 
        /// // Set TipAppearance object properties.
        /// ralraNo1.TipAppearance.BackColor = System.Drawing.Color.FromArgb(255, 255, 233);
        /// ralraNo1.TipAppearance.Font = new System.Drawing.Font("Verdana", 11.25F, System.Drawing.FontStyle.Regular);
        /// ralraNo1.TipAppearance.ForeColor = System.Drawing.Color.Black;
        /// 
        /// // Create two new TipAppearance objects.
        /// FarPoint.Win.Spread.TipAppearance newAppearance_A = new FarPoint.Win.Spread.TipAppearance();
        /// FarPoint.Win.Spread.TipAppearance newAppearance_B = new FarPoint.Win.Spread.TipAppearance();
        /// 
        /// // Copy TipAppearance object to the new TipAppearance objects.
        /// newAppearance_A.CopyFrom(ralraNo1.TipAppearance);
        /// newAppearance_B.CopyFrom(ralraNo1.TipAppearance);
        /// </code>
        ///</example>
        public void CopyFrom(TipAppearance appearance)
        {
            if (appearance != null)
            {
                this.BackColor = appearance.BackColor;
                this.ForeColor = appearance.ForeColor;
                this.Font = appearance.Font;
            }
        }

        bool ISerializeSupport.Serialize(XmlTextWriter writer)
        {
            // Save background color
            Serializer.SerializeColor(_backColor, "BackColor", writer);

            // Save foreground color
            Serializer.SerializeColor(_foreColor, "ForeColor", writer);

            // Save the font
            Serializer.SerializeFont(_font, "Font", (XmlWriter)writer);

            return true;
        }

        bool ISerializeSupport.Deserialize(XmlNodeReader reader)
        {
            bool readOnce = true;
            bool readBackColor = false;
            bool readForeColor = false;

            // After a Text node the flag reads as false, so the loop reads the next node rather
            // than stopping; once true it keeps reading.
            while (readOnce ? reader.Read() : readOnce = true)
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        // Element names only mark which colour the following text node belongs to.
                        if (reader.Name.Equals("BackColor"))
                        {
                            readBackColor = true;
                        }
                        else if (reader.Name.Equals("ForeColor"))
                        {
                            readForeColor = true;
                        }
                        else if (reader.Name.Equals("Font"))
                        {
                            // Font is written last by Serialize, so reading it ends
                            // deserialization and anything after it is left unread.
                            this.Font = Serializer.DeserializeFont(Serializer.ExtractNode(reader));
                            return true;
                        }
                        break;

                    case XmlNodeType.Text:
                        // A text node outside a BackColor or ForeColor element is ignored.
                        if (readBackColor)
                            BackColor = Serializer.DeserializeColorValue(reader.Value);
                        else if (readForeColor)
                            ForeColor = Serializer.DeserializeColorValue(reader.Value);
                        break;

                    case XmlNodeType.EndElement:
                        // The ForeColor flag clears only on its own end element, so unrelated end
                        // tags leave it set.
                        if (readBackColor && reader.Name.Equals("BackColor"))
                        {
                            readBackColor = false;
                        }
                        else if (readForeColor)
                        {
                            if (reader.Name.Equals("ForeColor"))
                            {
                                readForeColor = false;
                            }
                        }
                        break;
                }
            }
            return true;
        }
    }
}
