using System;
using System.Drawing;
using System.Xml;
using System.Windows.Forms;
using System.Globalization;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Represents the base class for status bar elements.
	/// </summary>
	public abstract class FpBaseStatusBarElement : IFpStatusBarElement, ISerializeSupport
	{
		/// <summary>
		/// Each string field starts as "" rather than null, because the setters call Equals on the
		/// current value.
		/// </summary>
		private string elementText = "";

		private string menuText = "";

		private IFpStatusBar owner;

		protected bool visible = true;

		protected ElementAlign align;

		protected Rectangle bound;

		private ElementChangeHandler changeHandler;

		/// <summary>
		/// Gets the status bar that owns the element.
		/// </summary>
		public virtual IFpStatusBar Owner
		{
			get
			{
				return owner;
			}
			internal set
			{
				owner = value;
			}
		}

		/// <summary>
		/// Calculates the display value of the status bar element.
		/// </summary>
		public virtual void CalculateValue()
		{
		}

		/// <summary>
		/// Gets or sets the alignment value of the status bar element.
		/// </summary>
		public ElementAlign Align
		{
			get
			{
				return align;
			}
			set
			{
				if (align != value)
				{
					align = value;
					// Align raises OnChanged only while an owner is attached. Text, MenuText and
					// Visible raise it whether or not there is an owner.
					if (Owner != null)
					{
						FireOnChanged("Align");
					}
				}
			}
		}

		internal virtual object Value
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		/// <summary>
		/// Gets the text of the status bar element.
		/// </summary>
		public virtual string Text
		{
			get
			{
				return elementText;
			}
			internal set
			{
				// The change is raised only when the text differs, so assigning the same value
				// again is silent.
				if (!elementText.Equals(value))
				{
					elementText = value;
					FireOnChanged("Text");
				}
			}
		}

		/// <summary>
		/// Gets or sets the text appearing with status bar element name on the status bar context menu.
		/// </summary>
		public virtual string MenuText
		{
			get
			{
				return menuText;
			}
			internal set
			{
				if (!menuText.Equals(value))
				{
					menuText = value;
					// Listeners receive "TextMenuStrip" for this property, not "MenuText".
					// Handlers that match on the name must use this string.
					FireOnChanged("TextMenuStrip");
				}
			}
		}

		/// <summary>
		/// Gets or sets the visibility of the status bar element.
		/// </summary>
		public virtual bool Visible
		{
			get
			{
				return visible;
			}
			set
			{
				if (!visible.Equals(value))
				{
					visible = value;
					FireOnChanged("Visible");
				}
			}
		}

		/// <summary>
		/// This requires an attached Owner, and that owner's Owner, both non-null; otherwise it
		/// throws NullReferenceException.
		/// </summary>
		internal virtual bool HasActiveSheet => Owner.Owner.ActiveSheet != null;

		/// <summary>
		/// Gets the value of the status bar element.
		/// </summary>
		public virtual string ValueText
		{
			get
			{
				// The base Value is always null, so the base ValueText is "" unless a subclass
				// overrides Value.
				if (Value != null)
				{
					return Value.ToString();
				}
				return string.Empty;
			}
		}

		/// <summary>
		/// Init status element class.
		/// </summary>
		public FpBaseStatusBarElement()
		{
			
		}

		/// <summary>
		/// Returns the preferred total width of the status bar cells.
		/// </summary>
		public virtual int GetPreferedWidth()
		{
			return 0;
		}

		/// <summary>
		/// Renders the status bar element.
		/// </summary>
		public virtual void Dopaint(Graphics g, Rectangle r)
		{
		}

		/// <summary>
		/// This method is called when a mouse button is pressed while the mouse pointer is within the status bar element bounds.
		/// </summary>
		public virtual void OnMouseDown(MouseEventArgs e)
		{
		}

		/// <summary>
		/// This method is called when a mouse button is released over the status bar element.
		/// </summary>
		public virtual void OnMouseUp(MouseEventArgs e)
		{
		}

		/// <summary>
		/// This method is called when the mouse pointer moves over the status bar element.
		/// </summary>
		public virtual void OnMouseMove(MouseEventArgs e)
		{
		}

		/// <summary>
		/// This method is called when the mouse pointer leaves the status bar element bounds.
		/// </summary>
		public virtual void OnMouseLeave(EventArgs e)
		{
		}

		/// <summary>
		/// This is a lock-free subscribe/unsubscribe. If another thread replaces the handler
		/// between the read and the CompareExchange, the loop retries against the new delegate, so
		/// no subscription is lost.
		/// </summary>
		public event ElementChangeHandler OnChanged
		{
			add
			{
				ElementChangeHandler elementChangeHandler = changeHandler;
				ElementChangeHandler elementChangeHandler2;
				do
				{
					elementChangeHandler2 = elementChangeHandler;
					ElementChangeHandler value2 = (ElementChangeHandler)Delegate.Combine(elementChangeHandler2, value);
					elementChangeHandler = System.Threading.Interlocked.CompareExchange(ref changeHandler, value2, elementChangeHandler2);
				}
				while ((object)elementChangeHandler != elementChangeHandler2);
			}
			remove
			{
				ElementChangeHandler elementChangeHandler = changeHandler;
				ElementChangeHandler elementChangeHandler2;
				do
				{
					elementChangeHandler2 = elementChangeHandler;
					ElementChangeHandler value2 = (ElementChangeHandler)Delegate.Remove(elementChangeHandler2, value);
					elementChangeHandler = System.Threading.Interlocked.CompareExchange(ref changeHandler, value2, elementChangeHandler2);
				}
				while ((object)elementChangeHandler != elementChangeHandler2);
			}
		}

		/// <summary>
		/// Sets the boundary of the status bar element.
		/// </summary>
		public virtual void SetBound(Rectangle r)
		{
			bound = r;
		}

		/// <summary>
		/// Gets the tooltip text.
		/// </summary>
		/// <param name="pt">The display coordinate.</param>
		public virtual string GetTextTip(Point pt)
		{
			return "";
		}

		/// <summary>
		/// Handlers run synchronously on the caller's thread, in subscription order.
		/// </summary>
		protected virtual void FireOnChanged(string propertyName)
		{
			if (changeHandler != null)
			{
				changeHandler((object)this, (StatusBarElementChangeArgs)new StatusBarElementChangeArgs(propertyName));
			}
		}

		/// <summary>
		/// Serializes all of the FpStatusBarElement properties to an XML-formatted file.
		/// </summary>
		public virtual bool Serialize(XmlTextWriter w)
		{
			// bool.ToString writes "True"/"False". Deserialize lowercases this, because
			// XmlConvert.ToBoolean accepts only lowercase "true"/"false" or "1"/"0".
			w.WriteElementString("Visible", Visible.ToString());
			w.WriteElementString("Text", Text.ToString());
			w.WriteElementString("MenuText", MenuText.ToString());
			Serializer.SerializeEnum(Align, "Align", w);
			return true;
		}

		/// <summary>
		/// Deserializes the XML stream and applies the properties to an FpStatusBarElement.
		/// </summary>
		public virtual bool Deserialize(XmlNodeReader r)
		{
			bool flag = true;
			bool flag2 = false;
			bool flag3 = false;
			bool flag4 = false;
			bool flag5 = false;
			// Reads until the reader is exhausted. There is no early return on this element's end
			// tag.
			while (true)
			{
				if (flag)
				{
					if (!r.Read())
					{
						break;
					}
				}
				else
				{
					flag = true;
				}
				switch (r.NodeType)
				{
				// flag2..flag5 record which child element is open, so the following text node
				// reaches the right property.
				case XmlNodeType.Element:
					if (r.Name.Equals("Visible"))
					{
						flag2 = true;
					}
					else if (r.Name.Equals("Text") && !r.IsEmptyElement)
					{
						flag3 = true;
					}
					else if (r.Name.Equals("MenuText") && !r.IsEmptyElement)
					{
						flag4 = true;
					}
					else if (r.Name.Equals("Align"))
					{
						flag5 = true;
					}
					break;
				case XmlNodeType.Text:
					if (flag2)
					{
						// This assignment goes through the Visible setter, so loading a changed
						// value raises OnChanged.
						Visible = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
					}
					if (flag3)
					{
						Text = r.Value;
					}
					if (flag4)
					{
						MenuText = r.Value;
					}
					if (flag5)
					{
						string text = r.Value.ToLower(CultureInfo.InvariantCulture);
						// Any value other than "right", in any letter case, becomes Left,
						// including unknown names.
						if (text == "right")
						{
							Align = ElementAlign.Right;
						}
						else
						{
							Align = ElementAlign.Left;
						}
					}
					break;
				case XmlNodeType.EndElement:
					if (flag2 && r.Name.Equals("Visible"))
					{
						flag2 = false;
					}
					else if (flag3 && r.Name.Equals("Text"))
					{
						flag3 = false;
					}
					else if (flag4 && r.Name.Equals("MenuText"))
					{
						flag4 = false;
					}
					else if (flag5 && r.Name.Equals("Align"))
					{
						flag5 = false;
					}
					break;
				}
			}
			return true;
		}

		/// <summary>
		/// Called when the context is attached.
		/// </summary>
		public virtual void OnAttachSpreadContext()
		{
		}

		/// <summary>
		/// Called when the context is detached.
		/// </summary>
		public virtual void OnDetachSpreadContext()
		{
		}
	}
}
