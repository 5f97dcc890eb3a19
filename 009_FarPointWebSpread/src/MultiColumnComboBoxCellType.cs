using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using FarPoint.Web.Spread.Model;
using System.Xml;
using FarPoint.Web.Spread.Renderer;
using FarPoint.Web.Spread.Editor;
using FarPoint.PDF;

namespace FarPoint.Web.Spread
{
	[System.Serializable]
	
	public class MultiColumnComboBoxCellType : BaseCellType, ISerializeSupport, IRenderer2
	{
		private MultiColumnEditor editor;
		private bool showButton;

		/// <summary>
		/// Constructor for the ComboCellType 
		/// </summary>
		public MultiColumnComboBoxCellType()
		{
			editor = new MultiColumnEditor();
		}

		#region Properties

        [
        DefaultValue(false),
        FpDescription("MultiColumnComboBoxCellType.ShowButton"),
        NotifyParentProperty(true),
        ]
        public bool ShowButton
        {
            get
            {
                return this.showButton;
            }
            set
            {
                this.showButton = value;
            }
        }

		/// <summary>
		/// Indicates the column of the List to display in the edit area
		/// </summary>
		[
		DefaultValue(0),
		FpDescription("MultiColumnComboBoxCellType.ColumnEdit")
		]
		public int ColumnEdit
		{
			get
			{
				return editor.ColumnEdit;
			}
			set
			{
				editor.ColumnEdit = value;
			}
		}
		/// <summary>
		///表示要显示在编辑区域中的列的Name属性。
		/// </summary>
		[
		DefaultValue(""),
		FpDescription("MultiColumnComboBoxCellType.ColumnEditName")
		]
		public string ColumnEditName
		{
			get
			{
				return editor.ColumnEditName;
			}
			set
			{
				editor.ColumnEditName = value;
			}
		}
		/// <summary>
		/// Gets or sets the index of the column used to assert the value for a List when using the SetValue and TypeComboBoxValue methods.
		/// </summary>
		[
		FpDescription("MultiColumnComboBoxCellType.DataColumn")
		]
		public int DataColumn
		{
			get
			{
				return editor.DataColumn;
			}
			set
			{
				editor.DataColumn = value;
			}
		}

		
		/// <summary>
		/// Use this property to indicate the column's Name property to be used as the data column which is the value that is stored in the cell when you insert a value.
		/// If you specify a DataMember and a ColumnName, the DataMember is used.
		/// </summary>
		[
		FpDescription("MultiColumnComboBoxCellType.DataColumnName")
		]
		public string DataColumnName
		{
			get
			{
				return editor.DataColumnName;
			}
			set
			{
				editor.DataColumnName = value;
			}
		}		
		/// <summary>
		/// DataSource members of data bound items contained in the List object.
		/// </summary>
		[
		FpDescription("MultiColumnComboBoxCellType.DataMember")
		]
		public string DataMember
		{
			get
			{
				return editor.DataMember;
			}
			set
			{
				editor.DataMember = value;
			}
		}

		/// <summary>
		/// DataSource containing the collection of data-bound items. 
		/// </summary>
		[
		Browsable( false )
		]
		public object DataSource 
		{
			get
			{
				return editor.DataSource;
			}
			set
			{
				editor.DataSource = value;
			}
		}


		
		/// <summary>
		/// Indicates the alignment of the drop-down portion of the List object.
		/// </summary>
		[
		DefaultValue(ListAlignment.Left),
		FpDescription("MultiColumnComboBoxCellType.ListAlignment")
		]
		public ListAlignment ListAlignment	
		{
			get
			{
				return editor.ListAlignment;
			}
			set
			{
				editor.ListAlignment = value;
			}
		}

		/// <summary>
		/// Offset of the drop-down list.
		/// </summary>
		[
		DefaultValue(0),
		FpDescription("MultiColumnComboBoxCellType.ListOffset")
		]
		public int ListOffset	
		{
			get
			{
				return editor.ListOffset;
			}
			set
			{
				editor.ListOffset = value;
			}
		}
		/// <summary>
		/// Indicates the width in pixels of the drop-down List.
		/// </summary>
		[
		DefaultValue(-1),
		FpDescription("MultiColumnComboBoxCellType.ListWidth")
		]
		public short ListWidth	
		{
			get
			{
				return editor.ListWidth;
			}
			set
			{
				editor.ListWidth = value;
			}
		}

		/// <summary>
		/// Indicates the height of the drop down portion of the List object.
		/// </summary>
		[
		DefaultValue(200),
		FpDescription("MultiColumnComboBoxCellType.ListHeight")
		]
		public short ListHeight
		{
			get
			{
				return editor.ListHeight;
			}
			set
			{
				editor.ListHeight = value;
			}
		}

		/// <summary>
		/// Array specifying the widths (in pixels) of columns in the drop-down portion of the List.
		/// </summary>
		[
		FpDescription("MultiColumnComboBoxCellType.ColumnWidths")
		]

		public int [] ColumnWidths
		{
			get
			{
				return editor.ColumnWidths;
			}
			set
			{
				editor.ColumnWidths = value;
			}
		}
        /// <summary>
        /// Gets or sets the selected item index of the list
        /// </summary>
		[
		DefaultValue(-1)
		]
		internal int ListSelectedIndex 
		{
			get
			{
				return editor.ListSelectedIndex;
			}
			set
			{
				editor.ListSelectedIndex = value;
			}
   		}
		#endregion Properties

		#region Methods


		/// <summary>
		/// Gets the editor control that is created for this cell type.
		/// </summary>
		/// <param name="id">The cell id.</param>
		/// <param name="parent">The parent table cell.</param>
		/// <param name="style">The appearance of the cell.</param>
		/// <param name="margin">Inset between the cell border and editor control.</param>
		/// <param name="value">The cell value.</param>
		/// <param name="upperLevel">Indicates whether the cell is in an upper level spreadsheet.</param>
		/// <returns><see cref="Control"/> The combobox control.</returns>
		public override Control GetEditorControl(string id, TableCell parent, FarPoint.Web.Spread.Appearance style, FarPoint.Web.Spread.Inset margin, object value, bool upperLevel)
		{
			if (editor == null)
				return new LiteralControl("Error creating MultiColumnComboBoxCellType object");

            // The editor is used when there is no button, or when the id contains a comma; commas
            // become underscores so the id stays usable as a control id. With a button and a
            // comma-free id, no editor control is returned.
            if (!ShowButton || (id != null && id.Length > 0 && id.IndexOf(',') >= 0))
				return editor.GetEditorControl(id == null ? id : id.Replace(',', '_'), parent, style, margin, value, upperLevel);
			
			return null;
		}
		/// <summary>
		/// Renders the cell to the specified control.
		/// </summary>
		/// <param name="id">The id that uniquely identifies the cell.</param>
		/// <param name="parent">The parent cell.</param>
		/// <param name="style">The style to use to render the cell.</param>
		/// <param name="margin">The margins to use to render the cell.</param>
		/// <param name="value">The value to render in the cell.</param>
		/// <param name="upperLevel">True to render the cell in Upper level; otherwise, false.</param>
		/// <returns>The <see cref="Control"/> rendered.</returns>
		public override Control PaintCell(string id, TableCell parent, Appearance style, Inset margin, object value, bool upperLevel)
        {
            if (id != null)
            {

                // The suffix keeps the rendered control's id distinct from the id the editor
                // control gets in GetEditorControl.
                id = id.Replace(',', '_');
                id += "_mcct";
            }
            parent.Attributes.Add("FpCellType", "MultiColumnComboBoxCellType");
                    
            // With a button, no margin is passed to the style, so the combo box fills the cell;
            // without one, the margin is applied as for a text cell.
            if (ShowButton)
                ApplyStyleTo(parent, style, null, upperLevel);				
            else
                ApplyStyleTo(parent, style, margin, upperLevel);			
		
            if (ShowButton)
            {
                return editor.GetEditorControl(id, parent, style, margin, value, upperLevel);
            }
            else
            {
        
                //Don't treat it as a combobox.  Treat it as a TextBoxCellType instead.
                return CreateContent(parent, style, value, upperLevel);
            }	
        }
        /// <summary>
        /// Creates the viewer control
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="style"></param>
        /// <param name="value"></param>
        /// <param name="upperLevel"></param>
        /// <returns></returns>
		protected virtual Control CreateContent(TableCell parent, Appearance style, object value, bool upperLevel)
		{
			LiteralControl c = new LiteralControl();
			if (value==null)
				value=string.Empty;

			// Text is HTML-encoded and spaces become non-breaking ones so runs of spaces are kept;
			// an empty or null value still renders &nbsp; so the cell keeps its height.
			c.Text = System.Web.HttpUtility.HtmlEncode(value.ToString());
			c.Text = c.Text.Replace(" ", "&nbsp;");
			if (c.Text.Length == 0)
				c.Text = "&nbsp;";

			return c;
		}

        /// <summary>
        /// Gets the prefered size of the cell.
        /// </summary>
        /// <param name="g">The graphics to use to calculate the prefered size.</param>
        /// <param name="size">The control size.</param>
        /// <param name="appearance">The appearance of the cell.</param>
        /// <param name="value">The value.</param>
        /// <param name="zoomFactor">Zoom factor.</param>
        /// <param name="fitColumn">Column should fit.</param>
        /// <param name="fitRow">Rows should fit.</param>
        public override Size GetPreferredSize(System.Drawing.Graphics g, Size size, Appearance appearance, object value, float zoomFactor, bool fitColumn, bool fitRow)
        {
            // A single space is measured for null, so an empty cell still gets the height of one
            // line.
            if (value == null)
                value = " ";
            Size prefSize = base.GetPreferredSize(g, size, appearance, value, zoomFactor, fitColumn, fitRow);
            if (this.ShowButton)
                prefSize.Width += 15;

            return prefSize;
        }
		#endregion Methods

		#region Pdf export functions

		/// <summary>
		/// Renders the cell to the specified output stream.
		/// </summary>
		/// <param name="g">The output stream.</param>
		/// <param name="r">The cell rectangle.</param>
		/// <param name="appearance">The cell appearance.</param>
		/// <param name="value">The cell value.</param>
		/// <param name="isSelected">True if the cell is selected.</param>
		/// <param name="isLocked">True if the parent sheet is locked.</param>
		public override void PaintCell(PdfGraphics g, RectangleF r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
		{
			if (appearance.HorizontalAlign==HorizontalAlign.NotSet)			
				appearance.HorizontalAlign = GetHorizontalAlignment(value);

			DrawBackgroundImage(g, r, appearance, isLocked);
			string backgroundImage = BackgroundImageUrlInner;
			// The background image is cleared while the base class paints so it is not drawn a
			// second time over the combo box, and it is restored at the end of the method.
			BackgroundImageUrlInner = string.Empty;

			RectangleF contentRect;
			if (ShowButton)
			{
				// Draw a combo box
				r = ProcessMargin(r, appearance.Margin);
				appearance.Margin = null;

				// Set backcolor to white (somewhat different from 255/255/255)
				appearance.BackColor = Color.FromArgb(255, 255, 254);
				appearance.ForeColor = Color.Black;

				// Get the content font
				Font contentFont = PdfExport.GetFontFromFontInfo(appearance.Font, null);
				// The font is scaled so the combo box height follows the zoom; for example, 10 pt
				// at zoom 1.5 becomes 15 pt.
				if (zoomFactor != 1)
				{
					float emSize = contentFont.Size * zoomFactor;
					contentFont = new Font(contentFont.FontFamily, emSize, contentFont.Style);
				}

				// The combo box is one and a half lines of text high but never taller than the
				// cell. For a 10 pt font with a 12 pt line height and a 40 pt cell, it is 18 pt
				// high.
				RectangleF comboRect = new RectangleF(r.Left, r.Top, r.Width, Math.Min(contentFont.GetHeight() * 1.5f, r.Height));
				comboRect.Inflate(-PdfExport.PDF_SMART_DISTANCE, -PdfExport.PDF_SMART_DISTANCE);

				StringFormat sf = MakeStringFormat(appearance.HorizontalAlign, appearance.VerticalAlign);
				// Vertical alignment only matters when the combo box is shorter than the cell;
				// with the same numbers, centring moves it down by (40 - 18) / 2 = 11 pt.
				if (r.Height - comboRect.Height > 0)
				{
					if (sf.LineAlignment == StringAlignment.Center)
						comboRect.Y += (r.Height - comboRect.Height) / 2.0f;
					else if (sf.LineAlignment == StringAlignment.Far)
						comboRect.Y += r.Height - comboRect.Height;
				}

				// Keep the combo box inside the cell when the text is aligned to the top.
				comboRect.Intersect(r);

				// The text is then drawn inside the returned inner rectangle, left and vertically
				// centred, regardless of the cell's own alignment.
				contentRect = PaintHelper.DrawComboBox(g, comboRect);		// Draw it from bottom, otherwise it overlaps the content

				appearance.VerticalAlign = VerticalAlign.Middle;
				appearance.HorizontalAlign = HorizontalAlign.Left;


				// Clean-up
				if (sf != null)
					sf.Dispose();
				if (contentFont != null)
					contentFont.Dispose();

			}
			else
			{
				contentRect = r;
			}

			// Without a button, the base class paints the whole cell rectangle with the cell's own
			// appearance, as a plain text cell would.
			base.PaintCell(g, contentRect, appearance, value, isSelected, isLocked, zoomFactor);

			BackgroundImageUrlInner = backgroundImage;
		}
		
		#endregion Pdf export functions

		#region ISerializeSupport Members

		/// <summary>
		/// Serializes the object state.
		/// </summary>
		/// <param name="w">The <see cref="XmlTextWriter"/> used to write the object state.</param>
		/// <returns>True if the operation is successful; otherwise, false.</returns>
		public bool Serialize(XmlTextWriter w)
		{			

			if (editor == null)
				return false;
		
			if (ColumnEdit != 0)
				w.WriteElementString("ColumnEdit", ColumnEdit.ToString());
			if (!IsNullOrEmpty(ColumnEditName))
				w.WriteElementString("ColumnEditName", ColumnEditName);
			if (DataColumn != 0)
				w.WriteElementString("DataColumn", DataColumn.ToString());
			if (!IsNullOrEmpty(DataColumnName))
				w.WriteElementString("DataColumnName", DataColumnName);
			if (!IsNullOrEmpty(DataMember))
				w.WriteElementString("DataMember", DataMember);

			if (DataSource != null)
			{
				FarPoint.Web.Spread.Model.Serializer.SerializeObject(DataSource, "DataSource", w);
			}
			if (ListAlignment != 0)
				FarPoint.Web.Spread.Model.Serializer.SerializeEnum(ListAlignment, "ListAlignment", w);
			if (ListOffset != 0)
				w.WriteElementString("ListOffset", ListOffset.ToString());
			// Each setting is written only when it differs from the value this method treats as
			// its default (-1 for ListWidth, 0 for the others), so a missing element leaves the
			// editor's current value in place when read back.
			if (ListWidth != -1)
				w.WriteElementString("ListWidth", ListWidth.ToString());
			// A height of 0 is never written, so after a round trip the restored ListHeight is
			// whatever the editor holds, not 0.
			if (ListHeight != 0)
				w.WriteElementString("ListHeight", ListHeight.ToString());

			if (ListSelectedIndex != 0)
				w.WriteElementString("ListSelectedIndex", ListSelectedIndex.ToString());

            if (this.ShowButton)
            {
                w.WriteElementString("ShowButton", "True");
            }

			if (ColumnWidths != null)
			{
				// Widths are joined with commas and no trailing comma, for example {50, 80}
				// becomes "50,80", which is the format Deserialize splits.
				string str = "";
				for (int i =0; i < ColumnWidths.Length; i++)
				{
					if (i == ColumnWidths.Length -1)
						str += Convert.ToString(ColumnWidths[i]);
					else
						str += Convert.ToString(ColumnWidths[i])+",";
				}
				w.WriteElementString("ColumnWidths", str);
			}


			return true;
		}

		/// <summary>
		/// Deserializes the object state.
		/// </summary>
		/// <param name="r">The <see cref="XmlNodeReader"/> used to read the object state.</param>
		/// <returns>True if the operation is successful; otherwise, false.</returns>
		public bool Deserialize(XmlNodeReader r)
		{
			bool read = true;
			bool columnEditFound = false;
			bool columnEditNameFound = false;
			bool dataColumnFound = false;
			bool dataColumnNameFound = false;
			bool dataMemberFound = false;
			bool listAlignmentFound = false;
			bool listOffsetFound = false;
			bool listWidthFound = false;
			bool listHeightFound = false;
			bool listSelectedIndexFound = false;
            bool showButtonFound = false;
			bool columnWidthsFound = false;

			// When a DataSource element was consumed by the object deserializer, read is false, so
			// the reader is not advanced again and the node it stopped on is processed on the next
			// pass instead of being skipped.
			while (read == false || r.Read())
			{
				read = true;

				switch (r.NodeType)
				{
					case XmlNodeType.Element:
						if (r.Name.Equals("ColumnEdit")) {
							columnEditFound = true;
						} else if (r.Name.Equals("ColumnEditName")) {
							columnEditNameFound = true;
						} else if (r.Name.Equals("DataColumn")) {
							dataColumnFound = true;
						} else if (r.Name.Equals("DataColumnName")) {
							dataColumnNameFound = true;
						} else if (r.Name.Equals("DataMember")) {
							dataMemberFound = true;
						} else if (r.Name.Equals("DataSource")) {
							object o =FarPoint.Web.Spread.Model.Serializer.CreateObjectInstanceAndDeserialize(r, typeof(object));
							if (o != null)
								DataSource=o;
							// The object deserializer has already moved the reader past the
							// DataSource subtree, so the next loop pass must reuse the current
							// node rather than call Read.
							read = false;
						} else if (r.Name.Equals("ListAlignment")) {
							listAlignmentFound = true;
						} else if (r.Name.Equals("ListOffset")) {
							listOffsetFound = true;
						} else if (r.Name.Equals("ListWidth")) {
							listWidthFound = true;
						} else if (r.Name.Equals("ListHeight")) {
							listHeightFound = true;
						} else if (r.Name.Equals("ListSelectedIndex")) {
							listSelectedIndexFound = true;
						} else if (r.Name.Equals("ShowButton")) {
                            showButtonFound = true;
                        } else if (r.Name.Equals("ColumnWidths")) {
							columnWidthsFound = true;
						} 
						break;
					// Text is routed by the single found flag that is currently set; the flags are
					// checked in a fixed order, so if two flags were ever set together only the
					// first one in this chain receives the value.
					case XmlNodeType.Text:
						if (columnEditFound)
						{
							ColumnEdit = System.Xml.XmlConvert.ToInt32(r.Value);
						}

						else if (columnEditNameFound)
						{
							ColumnEditName =r.Value;
						}
						else if (dataColumnFound)
						{
							DataColumn =System.Xml.XmlConvert.ToInt32(r.Value);
						}

						else if (dataColumnNameFound)
						{
							DataColumnName=r.Value;
						}

						else if (dataMemberFound)
						{
							DataMember =r.Value;
						}

						else if (listAlignmentFound)
						{
							ListAlignment = (FarPoint.Web.Spread.Editor.ListAlignment)FarPoint.Web.Spread.Model.Serializer.DeserializeEnumValue(r.Value, typeof(FarPoint.Web.Spread.Editor.ListAlignment));
						}

						else if (listOffsetFound)
						{
							ListOffset = System.Xml.XmlConvert.ToInt32(r.Value);
						}

						else if (listWidthFound)
						{
							ListWidth =System.Xml.XmlConvert.ToInt16(r.Value);
						}

						else if (listHeightFound)
						{
							ListHeight =System.Xml.XmlConvert.ToInt16(r.Value);
						}

						else if (listSelectedIndexFound)
						{
							ListSelectedIndex = System.Xml.XmlConvert.ToInt32(r.Value);
						}

                        else if (showButtonFound)
                        {
                            // Lowercasing lets "True", as written by Serialize, pass
                            // XmlConvert.ToBoolean, which accepts only lowercase "true"/"false" or
                            // "1"/"0".
                            this.ShowButton = System.Xml.XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                        }

						else if (columnWidthsFound)
						{
							// The stored form is a comma-separated list such as "50,80,120", which
							// yields three widths. An empty element has no text node, so
							// ColumnWidths keeps its previous value; a non-numeric entry makes
							// int.Parse throw.
							string [] strs = r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture).Split(new Char[] { ',' });
							ColumnWidths= new int[strs.Length];
							for (int i =0 ; i < strs.Length; i++)
							{
								ColumnWidths[i]= int.Parse(strs[i]);

							}
						}

						break;
					// A flag is cleared only by the end tag with the matching name, so text inside
					// an element of another name cannot be assigned to the wrong property.
					case XmlNodeType.EndElement:
						if (columnEditFound && r.Name.Equals("ColumnEdit")) {
							columnEditFound = false;
						} else if (columnEditNameFound && r.Name.Equals("ColumnEditName")) {
							columnEditNameFound = false;
						} else if (dataColumnFound && r.Name.Equals("DataColumn")) {
							dataColumnFound = false;
						} else if (dataColumnNameFound && r.Name.Equals("DataColumnName")) {
							dataColumnNameFound = false;
						} else if (dataMemberFound && r.Name.Equals("DataMember")) {
							dataMemberFound = false;
						} else if (listAlignmentFound && r.Name.Equals("ListAlignment")) {
							listAlignmentFound = false;
						} else if (listOffsetFound && r.Name.Equals("ListOffset")) {
							listOffsetFound = false;
						} else if (listWidthFound && r.Name.Equals("ListWidth")) {
							listWidthFound = false;
						} else if (listHeightFound && r.Name.Equals("ListHeight")) {
							listHeightFound = false;
						} else if (listSelectedIndexFound && r.Name.Equals("ListSelectedIndex")) {
							listSelectedIndexFound = false;
						} else if (showButtonFound && r.Name.Equals("ShowButton")) {
                            showButtonFound = false;
                        } 
                        else if (columnWidthsFound) {
							if (r.Name.Equals("ColumnWidths"))
								columnWidthsFound = false;
						}

						break;
				}
			}
			return true;
		}

		#endregion ISerializeSupport Members

        #region IRenderer2 Members

        System.Web.UI.Control IRenderer2.PaintCell(string id, System.Web.UI.WebControls.TableCell parent, FarPoint.Web.Spread.Appearance style, FarPoint.Web.Spread.Inset margin, object value, bool upperLevel, bool locked, bool print, bool editMode)
        {
            Control control = this.PaintCell(id, parent, style, margin, value, upperLevel);
            if (this.ShowButton && control is MultiColumnComboBox)
            {
                // A combo box shown read-only, printed or outside edit mode must not post back
                // when its selection changes.
                if (locked || print || !editMode)
                {
                    ((MultiColumnComboBox)control).AutoPostBack = false;
                }
            }
            // Controls are disabled when the sheet is locked or not in edit mode; print alone does
            // not disable them.
            if (locked || !editMode)
            {
                if (control is WebControl)
                    ((WebControl)control).Enabled = false;
            }
            return control;

        }

        #endregion

        #region Private methods
        private bool IsNullOrEmpty(string str)
        {
            return string.IsNullOrEmpty(str);
        }
        #endregion
		/// <summary>
		/// Converts the text to a value.
		/// </summary>
		/// <param name="s">The text.</param>
		/// <returns>The equivalent object.</returns>
		public override object Parse(string s)
		{
			// Parse and Format map between text shown in the list and the stored value, following
			// the editor's data column and edit column.
			return this.editor.GetSelectedDataFromText(s);			
		}


		/// <summary>
		/// Converts the value to a text.
		/// </summary>
		/// <param name="o">The value.</param>
		/// <returns>The equivalent text.</returns>
		public override string Format(object o)
		{
			return this.editor.GetSelectedTextFromData(o);
		}

    }
}
