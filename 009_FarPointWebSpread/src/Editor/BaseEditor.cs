using System;
using System.ComponentModel;
using System.Reflection;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing;

namespace FarPoint.Web.Spread.Editor
{
    /// <summary>
    /// Defines the interface for the cell editor.
    /// </summary>
    [Serializable]
    abstract public class BaseEditor : IEditor
    {
        /// <summary>
        /// Renders the editor client script at run time.
        /// </summary>
        virtual public string EditorClientScriptUrl
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the validator of cell value.
        /// </summary>
        virtual public BaseValidator GetValidator()
        {
            return null;
        }

        /// <summary>
        /// Validates the cell value. The validation failure will cancel editing process.
        /// </summary>
        /// <param name="value">The cell value.</param>
        virtual public string ValidateEditorValue(object value)
        {
            return null;
        }

        /// <summary>
        /// Gets the editor control.
        /// </summary>
        /// <param name="id">The editor id.</param>
        /// <param name="parent">The parent table cell.</param>
        /// <param name="value">The cell value.</param>
        abstract public Control GetEditorControl(string id, TableCell parent, Appearance style, Inset margin, object value, bool upperLevel);


        /// <summary>
        /// Gets the editor value.
        /// </summary>
        /// <param name="id">The editor id.</param>
        // When a postback occurs, the web form will save control and view state for the spread control.
        // When doing the load back, A control tree need to be built, some controls needs to be created,
        // and the state needs to be applied. However, due to the nature of our editor, the id of the editor
        // control is rendered and generated at run time, (not cached in the Spread control).
        // Thus, the load back of the spread control will fail when it is doing the load back,
        // the load back will fail because it cannot find which control to apply the view state.
        // This method is introduced for the purpose of recovering editor control.
        virtual public object GetEditorValue(Control owner, string id)
        {
            // The posted form carries the raw text under the editor id; a missing field yields
            // null, which is returned unchanged.
            return owner.Page.Request.Form[id];
        }

        /// <summary>
        /// Copies only the style properties marked as defined, so unset properties leave the cell's
        /// existing formatting alone. A null style or cell does nothing.
        /// </summary>
        protected void ApplyStyleTo(System.Web.UI.WebControls.TableCell tc, Appearance style, Inset margin, bool upperLevel)
        {
            if ((style != null) && (tc != null))
            {
                if (style.IsDefined(AppearanceProperty.HorizontalAlign))
                {
                    tc.HorizontalAlign = style.HorizontalAlign;
                }

                if (style.IsDefined(AppearanceProperty.VerticalAlign))
                {
                    tc.VerticalAlign = style.VerticalAlign;
                }

                if (style.IsDefined(AppearanceProperty.ForeColor))
                {
                    // At the upper level colors go through the cell's own properties or the
                    // bgColor attribute; otherwise they are written as inline CSS.
                    if (upperLevel)
                    {
                        tc.ForeColor = style.ForeColor;
                    }
                    else
                    {
                        tc.Style.Add("color", RalraNo.GetColorValue(style.ForeColor));
                    }

                }

                if (style.IsDefined(AppearanceProperty.BackColor))
                {
                    if (upperLevel)
                    {
                        tc.Attributes.Add("bgColor", RalraNo.GetColorValue(style.BackColor));
                    }
                    else
                    {
                        tc.Style.Add("background-color", RalraNo.GetColorValue(style.BackColor));
                    }
                }

                if (style.IsDefined(AppearanceProperty.Font))
                {
                    tc.Font.CopyFrom(style.Font);
                }
            }
        }

        internal string GetAssemblyVersion()
        {
            string result = string.Empty;

            string vs = typeof(RalraNo).Assembly.FullName;
            int i = vs.IndexOf("Version=");
            if (i > 0)
            {
                // The search starts 8 characters past the match, the length of "Version=", so the
                // comma found is the one ending the version.
                int j = vs.IndexOf(",", i + 8);
                if (j > 0)
                {
                    result = vs.Substring(i + 8, j - i - 8);
                    result = result.Trim();
                    result = result.Replace(".", "_");
                }
            }

            return result;
        }
    }
}
