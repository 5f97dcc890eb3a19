/*
 * Holds the names of client-side script functions for nine client events of an owner control, and
 * turns them into JavaScript that hooks each function onto the owner's rendered element. Each
 * property setter checks a non-empty name with ClientEventEditor.IsInvalidName before storing it,
 * so only accepted names reach the generated script. GetAttachEventScript walks the nine events in
 * a fixed order through CreateAttachEventScript, which emits nothing for an unset handler. Two
 * persistence routes keep only non-empty names: a Hashtable pair, GetObjectData and SetObjectData,
 * and an XML pair, Serialize and Deserialize, whose element names must match each other.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using FarPoint.Web.Spread.Design;
using FarPoint.Web.Spread.Model;

namespace FarPoint.Web.Spread
{
    /// <summary>
    /// Marked Serializable for runtime serialization; the XML pair Serialize and Deserialize below
    /// fulfils ISerializeSupport.
    /// </summary>
    [Serializable]
    public class RalraNoClientEvents : ISerializeSupport
    {

        /// <summary>
        /// Supplies ClientID for every generated script; GetAttachEventScript reads it even when no
        /// handler is set, so it must be non-null before that call.
        /// </summary>
        private WebControl owner;
        private string eventArgs = "event";
        /// <summary>
        /// Each handler field starts as string.Empty, matching DefaultValue(""), so an unset event
        /// produces no script and is left out of both persistence routes.
        /// </summary>
        private string activeCellChanged = string.Empty;
        private string activeCellChanging = string.Empty;
        private string callBackStart = string.Empty;
        private string callBackStopped = string.Empty;
        private string dataChanged = string.Empty;
        private string editStart = string.Empty;
        private string editStopped = string.Empty;
        private string scroll = string.Empty;
        private string selectionChanged = string.Empty;

        /// <summary>
        /// Only the owner is set here; every handler starts empty until a property setter,
        /// SetObjectData or Deserialize fills it.
        /// </summary>
        public RalraNoClientEvents(WebControl owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// The owner can be replaced after construction; scripts use whichever owner is set at the
        /// moment GetAttachEventScript runs.
        /// </summary>
        internal WebControl Owner
        {
            get { return owner; }
            set { owner = value; }
        }

        internal string EventArgs
        {
            get { return eventArgs; }
            set { eventArgs = value; }
        }

        #region Properties

        /// <summary>
        /// Every handler property follows the same pattern: null or empty is stored unchecked,
        /// which clears the handler; any other value must pass ClientEventEditor.IsInvalidName or
        /// the setter throws a plain Exception and the previous value stays.
        /// </summary>
        [
        FpDescription("RalraNoClientEvents.ActiveCellChanged"),
        Browsable(true),
        DefaultValue(""),
        NotifyParentProperty(true),
        Editor(typeof(ClientEventEditor), typeof(UITypeEditor))
        ]
        public string ActiveCellChanged
        {
            get { return activeCellChanged; }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    if (ClientEventEditor.IsInvalidName(value))
                    {
                        throw new Exception("The name isn't a qualified method name!");
                    }
                }
                activeCellChanged = value;
            }
        }

        [
        Browsable(true),
        FpDescription("RalraNoClientEvents.ActiveCellChanging"),
        DefaultValue(""),
        NotifyParentProperty(true),
        Editor(typeof(ClientEventEditor), typeof(UITypeEditor))
        ]
        public string ActiveCellChanging
        {
            get { return activeCellChanging; }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    if (ClientEventEditor.IsInvalidName(value))
                    {
                        throw new Exception("The name isn't a qualified method name!");
                    }
                }
                activeCellChanging = value;
            }
        }

        [
        DefaultValue(""),
        Browsable(true),
        FpDescription("RalraNoClientEvents.CallBackStart"),
        NotifyParentProperty(true),
        Editor(typeof(ClientEventEditor), typeof(UITypeEditor))
        ]
        public string CallBackStart
        {
            get { return callBackStart; }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    if (ClientEventEditor.IsInvalidName(value))
                    {
                        throw new Exception("The name isn't a qualified method name!");
                    }
                }
                callBackStart = value;
            }
        }

        [
        Browsable(true),
        FpDescription("RalraNoClientEvents.CallBackStopped"),
        DefaultValue(""),
        NotifyParentProperty(true),
        Editor(typeof(ClientEventEditor), typeof(UITypeEditor))
        ]
        public string CallBackStopped
        {
            get { return callBackStopped; }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    if (ClientEventEditor.IsInvalidName(value))
                    {
                        throw new Exception("The name isn't a qualified method name!");
                    }
                }
                callBackStopped = value;
            }
        }

        [
        NotifyParentProperty(true),
        FpDescription("RalraNoClientEvents.DataChanged"),
        Browsable(true),
        DefaultValue(""),
        Editor(typeof(ClientEventEditor), typeof(UITypeEditor))
        ]
        public string DataChanged
        {
            get { return dataChanged; }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    if (ClientEventEditor.IsInvalidName(value))
                    {
                        throw new Exception("The name isn't a qualified method name!");
                    }
                }
                dataChanged = value;
            }
        }

        [
        FpDescription("RalraNoClientEvents.EditStart"),
        Editor(typeof(ClientEventEditor), typeof(UITypeEditor)),
        Browsable(true),
        DefaultValue(""),
        NotifyParentProperty(true)
        ]
        public string EditStart
        {
            get { return editStart; }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    if (ClientEventEditor.IsInvalidName(value))
                    {
                        throw new Exception("The name isn't a qualified method name!");
                    }
                }
                editStart = value;
            }
        }

        [
        NotifyParentProperty(true),
        FpDescription("RalraNoClientEvents.EditStopped"),
        Editor(typeof(ClientEventEditor), typeof(UITypeEditor)),
        Browsable(true),
        DefaultValue("")
        ]
        public string EditStopped
        {
            get { return editStopped; }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    if (ClientEventEditor.IsInvalidName(value))
                    {
                        throw new Exception("The name isn't a qualified method name!");
                    }
                }
                editStopped = value;
            }
        }

        [
        Browsable(true),
        NotifyParentProperty(true),
        FpDescription("RalraNoClientEvents.Scroll"),
        DefaultValue(""),
        Editor(typeof(ClientEventEditor), typeof(UITypeEditor))
        ]
        public string Scroll
        {
            get { return scroll; }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    if (ClientEventEditor.IsInvalidName(value))
                    {
                        throw new Exception("The name isn't a qualified method name!");
                    }
                }
                scroll = value;
            }
        }
    
        [
        Editor(typeof(ClientEventEditor), typeof(UITypeEditor)),
        FpDescription("RalraNoClientEvents.SelectionChanged"),
        NotifyParentProperty(true),
        Browsable(true),
        DefaultValue("")
        ] 
        public string SelectionChanged
        {
            get { return selectionChanged; }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    if (ClientEventEditor.IsInvalidName(value))
                    {
                        throw new Exception("The name isn't a qualified method name!");
                    }
                }
                selectionChanged = value;
            }
        }
        #endregion

        /// <summary>
        /// Concatenates one line per set handler, always in the order ActiveCellChanged through
        /// SelectionChanged; with no handler set the result is an empty string.
        /// </summary>
        internal string GetAttachEventScript(bool firefox)
        {
            string script = string.Empty;
            string clientId = Owner.ClientID;

            // The event name passed here becomes both the on-property suffix and the AttachEvent
            // event argument, so it must match the name the client side expects.
            script += CreateAttachEventScript("ActiveCellChanged", ActiveCellChanged, firefox);
            script += CreateAttachEventScript("ActiveCellChanging", ActiveCellChanging, firefox);
            script += CreateAttachEventScript("CallBackStart", CallBackStart, firefox);
            script += CreateAttachEventScript("CallBackStopped", CallBackStopped, firefox);
            script += CreateAttachEventScript("DataChanged", DataChanged, firefox);
            script += CreateAttachEventScript("EditStart", EditStart, firefox);
            script += CreateAttachEventScript("EditStopped", EditStopped, firefox);
            script += CreateAttachEventScript("Scroll", Scroll, firefox);
            script += CreateAttachEventScript("SelectionChanged", SelectionChanged, firefox);

            return script;
        }

        /// <summary>
        /// Emits nothing unless both the event name and the handler name are non-empty. Each
        /// emitted wrapper passes on its argument, or window.event when the browser calls it with
        /// none, then calls the handler by name.
        /// </summary>
        private string CreateAttachEventScript(string eventName, string handle, bool firefox)
        {
            if (eventName != null && eventName.Length > 0 && handle != null && handle.Length > 0)
            {
                string id = Owner.ClientID;
                if (firefox)
                {
                    // With the firefox flag, registration goes through the_ralraNo.AttachEvent
                    // instead of a direct property assignment.
                    return "the_ralraNo.AttachEvent(document.getElementById('" + id + "'),'" + eventName + "',function(event){if(event==null)event=window.event;" + handle + "(event);});\r\n";

                }
                else
                {
                    // Example: eventName DataChanged, handle myFn and ClientID Spread1 give
                    // document.getElementById('Spread1').onDataChanged=function(event){if(event==null)event=window.event;myFn(event);}
                    // followed by CRLF.
                    string script = "document.getElementById('" + id + "').on" + eventName + "=function(event){if(event==null)event=window.event;" + handle + "(event);}";
                    // Only Scroll is wrapped in setTimeout with a 0 delay, so its assignment runs
                    // after the current script finishes instead of immediately.
                    if (eventName.Equals("Scroll"))
                        script = "setTimeout(function(){" + script + "},0);";
                    // Each piece ends with CRLF so the concatenated script keeps one statement per
                    // line.
                    return script + "\r\n";
                }
            }
            return string.Empty;
        }

        #region custom serializer
        /// <summary>
        /// Stores only non-empty handlers, keyed by field name, so an empty table means no handler
        /// is set; SetObjectData reads the same keys back.
        /// </summary>
        internal Hashtable GetObjectData()
        {
            Hashtable ht = new Hashtable();
            // The null check matters because SetObjectData can store null when a table value is
            // null; such a field is then skipped like an empty one.
            if (this.activeCellChanged != null && this.activeCellChanged.Length > 0) { ht.Add("activeCellChanged", this.activeCellChanged); }
            if (this.activeCellChanging != null && this.activeCellChanging.Length > 0) { ht.Add("activeCellChanging", this.activeCellChanging); }
            if (this.callBackStart != null && this.callBackStart.Length > 0) { ht.Add("callBackStart", this.callBackStart); }
            if (this.callBackStopped != null && this.callBackStopped.Length > 0) { ht.Add("callBackStopped", this.callBackStopped); }
            if (this.dataChanged != null && this.dataChanged.Length > 0) { ht.Add("dataChanged", this.dataChanged); }
            if (this.editStart != null && this.editStart.Length > 0) { ht.Add("editStart", this.editStart); }
            if (this.editStopped != null && this.editStopped.Length > 0) { ht.Add("editStopped", this.editStopped); }
            if (this.scroll != null && this.scroll.Length > 0) { ht.Add("scroll", this.scroll); }
            if (this.selectionChanged != null && this.selectionChanged.Length > 0) { ht.Add("selectionChanged", this.selectionChanged); }
            return ht;
        }

        /// <summary>
        /// Overwrites only fields whose key is present; missing keys leave the current value, so
        /// loading a table does not clear handlers set earlier. A non-string value under a known
        /// key fails the cast with InvalidCastException, and fields assigned before it keep their
        /// new values.
        /// </summary>
        internal void SetObjectData(Hashtable state)
        {
            if (state.ContainsKey("activeCellChanged")) { this.activeCellChanged = (string)state["activeCellChanged"]; }
            if (state.ContainsKey("activeCellChanging")) { this.activeCellChanging = (string)state["activeCellChanging"]; }
            if (state.ContainsKey("callBackStart")) { this.callBackStart = (string)state["callBackStart"]; }
            if (state.ContainsKey("callBackStopped")) { this.callBackStopped = (string)state["callBackStopped"]; }
            if (state.ContainsKey("dataChanged")) { this.dataChanged = (string)state["dataChanged"]; }
            if (state.ContainsKey("editStart")) { this.editStart = (string)state["editStart"]; }
            if (state.ContainsKey("editStopped")) { this.editStopped = (string)state["editStopped"]; }
            if (state.ContainsKey("scroll")) { this.scroll = (string)state["scroll"]; }
            if (state.ContainsKey("selectionChanged")) { this.selectionChanged = (string)state["selectionChanged"]; }  
        }

        /// <summary>
        /// Writes one element per non-empty handler through Serializer.SerializeString, using the
        /// same names Deserialize matches; unset handlers write nothing, and the result is always
        /// true.
        /// </summary>
        public bool Serialize(XmlTextWriter w)
        {
            if (this.activeCellChanged != null && this.activeCellChanged.Length > 0) { Serializer.SerializeString(this.activeCellChanged, "activeCellChanged", w); }
            if (this.activeCellChanging != null && this.activeCellChanging.Length > 0) { Serializer.SerializeString(this.activeCellChanging, "activeCellChanging", w); }
            if (this.callBackStart != null && this.callBackStart.Length > 0) { Serializer.SerializeString(this.callBackStart, "callBackStart", w); }
            if (this.callBackStopped != null && this.callBackStopped.Length > 0) { Serializer.SerializeString(this.callBackStopped, "callBackStopped", w); }
            if (this.dataChanged != null && this.dataChanged.Length > 0) { Serializer.SerializeString(this.dataChanged, "dataChanged", w); }
            if (this.editStart != null && this.editStart.Length > 0) { Serializer.SerializeString(this.editStart, "editStart", w); }
            if (this.editStopped != null && this.editStopped.Length > 0) { Serializer.SerializeString(this.editStopped, "editStopped", w); }
            if (this.scroll != null && this.scroll.Length > 0) { Serializer.SerializeString(this.scroll, "scroll", w); }
            if (this.selectionChanged != null && this.selectionChanged.Length > 0) { Serializer.SerializeString(this.selectionChanged, "selectionChanged", w); }

            return true;
        }

        /// <summary>
        /// Reads handler elements until an end tag it does not own, assigning each text node to the
        /// field whose element is open. Example:
        /// &lt;ClientEvents&gt;&lt;scroll&gt;onScr&lt;/scroll&gt;&lt;/ClientEvents&gt; raises
        /// isScroll on the start tag, stores the text in scroll, clears the flag on &lt;/scroll&gt;
        /// and returns on &lt;/ClientEvents&gt;. Fields without an element keep their current
        /// value.
        /// </summary>
        public bool Deserialize(XmlNodeReader r)
        {
            bool isContinue = true;
            bool isActiveCellChanged = false;
            bool isActiveCellChanging = false;
            bool isCallBackStart = false;
            bool isCallBackStopped = false;
            bool isDataChanged = false;
            bool isEditStart = false;
            bool isEditStopped = false;
            bool isScroll = false;
            bool isSelectionChanged = false;

            // An empty current element carries no handlers, so nothing is read and every field
            // keeps its value.
            if (r.IsEmptyElement) { return true; }

            while (true)
            {
                if (isContinue)
                {
                    // Running out of input ends the loop, and the method still reports success.
                    if (!r.Read())
                        break;
                }
                else
                {
                    isContinue = true;
                }

                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        // A recognised start tag only raises its flag; continue moves on to the
                        // next node, expected to be its text. An unrecognised element falls
                        // through to break and is skipped without ending the loop.
                        if (r.Name.Equals("activeCellChanged")) { isActiveCellChanged = true; continue; }
                        else if (r.Name.Equals("activeCellChanging")) { isActiveCellChanging = true; continue; }
                        else if (r.Name.Equals("callBackStart")) { isCallBackStart = true; continue; }
                        else if (r.Name.Equals("callBackStopped")) { isCallBackStopped = true; continue; }
                        else if (r.Name.Equals("dataChanged")) { isDataChanged = true; continue; }
                        else if (r.Name.Equals("editStart")) { isEditStart = true; continue; }
                        else if (r.Name.Equals("editStopped")) { isEditStopped = true; continue; }
                        else if (r.Name.Equals("scroll")) { isScroll = true; continue; }
                        else if (r.Name.Equals("selectionChanged")) { isSelectionChanged = true; continue; }
                        break;

                    case XmlNodeType.Text:
                        // The first raised flag in this chain receives the text; since each flag
                        // is cleared at its end tag, only one is raised for flat input. Text with
                        // no raised flag is ignored.
                        if (isActiveCellChanged ) { this.activeCellChanged = Serializer.DeserializeString(r); continue; }
                        else if (isActiveCellChanging ) { this.activeCellChanging = Serializer.DeserializeString(r); continue; }
                        else if (isCallBackStart) { this.callBackStart = Serializer.DeserializeString(r); continue; }
                        else if (isCallBackStopped) { this.callBackStopped = Serializer.DeserializeString(r); continue; }
                        else if (isDataChanged ) { this.dataChanged = Serializer.DeserializeString(r); continue; }
                        else if (isEditStart ) { this.editStart = Serializer.DeserializeString(r); continue; }
                        else if (isEditStopped ) { this.editStopped = Serializer.DeserializeString(r); continue; }
                        else if (isScroll) { this.scroll = Serializer.DeserializeString(r); continue; }
                        else if (isSelectionChanged ) { this.selectionChanged = Serializer.DeserializeString(r); continue; }
                        break;

                    case XmlNodeType.EndElement:
                        // Besides ClientEvents, any end tag that is not a handler name also ends
                        // reading, so the method stops at the boundary of an enclosing element.
                        if (r.Name.Equals("ClientEvents"))
                        {
                            return true;
                        }
                        else if (r.Name.Equals("activeCellChanged")) { isActiveCellChanged = false; }
                        else if (r.Name.Equals("activeCellChanging")) { isActiveCellChanging = false; }
                        else if (r.Name.Equals("callBackStart")) { isCallBackStart = false; }
                        else if (r.Name.Equals("callBackStopped")) { isCallBackStopped = false; }
                        else if (r.Name.Equals("dataChanged")) { isDataChanged = false; }
                        else if (r.Name.Equals("editStart")) { isEditStart = false; }
                        else if (r.Name.Equals("editStopped")) { isEditStopped = false; }
                        else if (r.Name.Equals("scroll")) { isScroll = false; }
                        else if (r.Name.Equals("selectionChanged")) { isSelectionChanged = false; }
                        else { return true; }
                        break;
                }
            }
            return true;
        }
        #endregion

    }
}
