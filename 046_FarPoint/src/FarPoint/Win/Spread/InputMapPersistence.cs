/*
 * Saves a spread view's keyboard input maps to XML and loads them back, and converts between
 * WinForms Keys values and characters through user32 keyboard calls. Each writer puts InputMap
 * elements under an InputMaps root. Each element holds one Entry per keystroke and a nested Parent
 * element for the map's parent chain, and the loader reads that same shape back. The loader picks
 * maps by their Name, InputMapMode and OperationMode attributes and passes them to the SpreadView
 * setters. Load failures of every kind surface as InvalidFileFormatException with one shared
 * resource message. The rest is a ListView item comparer that sorts by one sub item while pinning
 * rows that match a filter, and a TextBox that can sit in a drawing space and paint itself onto a
 * supplied Graphics.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using System.Xml;
using FarPoint.Win.Spread;

namespace FarPoint.Win.Spread
{
	#region InputMap

	#region InputMap Exceptions
	/// <summary>
	/// Raised by the loading code when a file can't be used: no InputMaps root, an element with
	/// neither mode attributes nor a name, an unknown mode name, or any exception thrown while
	/// parsing all end up as this type, with a message from the shared resource manager.
	/// </summary>
	public class InvalidFileFormatException : Exception
	{
		/// <summary>
		/// Takes only a message, so no inner exception is carried along.
		/// </summary>
		public InvalidFileFormatException(string message) : base(message) { }
	}
	#endregion

	#endregion
}

#region Internal InputMap Helpers
/// <summary>
/// Static helpers shared by the save and load paths; the only shared state is the resources field
/// used to build load error messages.
/// </summary>
internal static class InputMapPersistence
{
    #region External Methods

    /// <summary>
    /// Translates the specified virtual-key code and keyboard state to the corresponding Unicode character or characters.
    /// </summary>
    [DllImport("user32.dll", EntryPoint = "ToUnicode")]
    public static extern int ToUnicode(uint virtualKeyCode, uint scanCode, byte[] keyboardState,
        [Out, MarshalAs(UnmanagedType.LPWStr)]
       StringBuilder receivingBuffer,
        int bufferSize, uint menuActive);

    /// <summary>
    /// Translates a virtual-key code into a scan code or character value, or a scan code into a virtual-key code.
    /// </summary>
    [DllImport("user32.dll", EntryPoint = "MapVirtualKeyW")]
    public static extern uint MapVirtualKey(uint uCode, uint uMapType);

    /// <summary>
    /// Translates a character to the corresponding virtual-key code and shift state for the current keyboard.
    /// </summary>
    [DllImport("user32.dll", EntryPoint = "VkKeyScan", CharSet = CharSet.Unicode)]
    private static extern short VkKeyScan(char ch);

    #endregion

    #region Public Methods

    /// <summary>
    /// Converts System.Windows.Forms.Keys to a character.
    /// </summary>
    /// <param name="keys">Key to convert to character.</param>
    /// <param name="shift">Whether the shift key is down during conversion.</param>
    /// <param name="control">Whether the control and alt keys are down during conversion.</param>
    /// <returns>Character representing the keys and modifier states.</returns>
    public static char GetCharFromKey(Keys keys, bool shift, bool control)
    {
        // GetChars lets ToUnicode fill a 256-character buffer; only its first character is kept,
        // so when more than one character is produced the rest are dropped.
        string resultString = GetChars(keys, shift, control);

        // '\0' is returned when no character is produced, as for a non-printing key such as F1 or
        // an arrow key.
        char resultCharacter = '\0';
        if (string.IsNullOrEmpty(resultString) == false)
        {
            resultCharacter = resultString[0];
        }

        return resultCharacter;
    }

    /// <summary>
    /// The VkKeyScan function translates a character to the corresponding virtual-key code and shift state for the current keyboard.
    /// </summary>
    /// <param name="keyChar">Character to convert to corresponding virtual-key code and shift state.</param>
    /// <returns>The return value specifies a virtual-key code and shift state for the specified character. The low-order byte contains the virtual-key code, and the high-order byte contains the shift state, which can be a combination of the flags</returns>
    public static Keys GetKeysFromChar(char keyChar)
    {
        // VkKeyScan returns -1 when no key produces the character; that gives no key.
        short vk = VkKeyScan(keyChar);
        if (vk == -1)
        {
            return Keys.None;
        }

        // The shift state sits in the high byte and the virtual-key code in the low byte; a result
        // of 0x0141, for example, gives hiByte 0x01 and loByte 0x41, which becomes Keys.A |
        // Keys.Shift below.
        byte hiByte = (byte)((vk & 0xFF00) >> 8);
        byte loByte = (byte)(vk & 0xFF);
        
        // bit 1 shift key was pressed.
        // bit 2 Either CTRL key was pressed.
        // bit 3 Either ALT key was pressed.

        bool shift = ((hiByte & 0x1) == 0x1);
        bool control = ((hiByte & 0x2) == 0x2);
        bool alt = ((hiByte & 0x4) == 0x4);
        
        // The low byte can be cast straight to Keys because WinForms key codes equal Windows
        // virtual-key codes; high-byte bits other than the three tested are dropped.
        Keys keys = (Keys)loByte;
        if (shift)
        {
            keys = keys | Keys.Shift;
        }
        if (control)
        {
            keys = keys | Keys.Control;
        }
        if (alt)
        {
            keys = keys | Keys.Alt;
        }

        return keys;
    }

    /// <summary>
    /// Builds a synthetic keyboard state so the translation depends only on the flags passed in,
    /// not on which keys the user is holding; scan code 0 and flags 0 are passed, and the text
    /// returned is whatever ToUnicode left in the buffer.
    /// </summary>
    private static string GetChars(Keys keys, bool shift, bool control)
    {
        // The capacity of 256 is also passed as the buffer size, which bounds how many characters
        // ToUnicode may write.
        StringBuilder sb = new StringBuilder(256); 

        // Build the keyboard state manually instead of reading it with GetKeyboardState.
        byte[] keyState = new byte[256];

        // ToUnicode treats a key as down when the high bit of its state byte is set; 0xff sets it.
        if (shift)
        {
            keyState[(int)Keys.ShiftKey] = 0xff;
        }
        if (control)
        {
            // Setting both Ctrl and Alt (Menu) down gives the combination ToUnicode treats as
            // AltGr, so characters on a layout's AltGr level can be looked up.
            keyState[(int)Keys.ControlKey] = 0xff;
            keyState[(int)Keys.Menu] = 0xff;
        }

        ToUnicode((uint)keys, 0, keyState, sb, sb.Capacity, 0);
        return sb.ToString();
    }
    #endregion

    #region Methods

    ///<summary>Returns whether the InputMaps are identical.</summary>
    public static bool AreInputMapsEqual(InputMap map, InputMap obj)
    {
        // The same reference, including both null, counts as equal; after the two null checks both
        // maps are known to be non-null.
        if (map == obj)
            return true;
        if (map == null && obj != null)
            return false;
        if (map != null && obj == null)
            return false;
        // Different entry counts mean unequal maps without looking at entries; note that the loop
        // below walks only map's keys.
        if (map.Size != obj.Size)
            return false;
        Keystroke[] keys = map.Keys();
        // With no keys of its own, only the parent chains are left to compare.
        if (keys == null || keys.Length == 0)
            return AreInputMapsEqual(map.Parent, obj.Parent);
        int keysLength = keys.Length;
        for (int i = 0; i < keysLength; i++)
        {
            Keystroke key = keys[i];
            object location = map.FindMatchingAction(key);
            object location2 = obj.FindMatchingAction(key);
            // Two string actions compare by value, so equal names built separately still match;
            // any other pair of actions must be the very same reference.
            if (location is string && location2 is string)
            {
                if (!location.Equals(location2))
                    return false;
            }
            else
            {
                if (location != location2)
                    return false;
            }
        }
        // Parents are compared the same way, so the maps are equal only when every level of both
        // parent chains matches; the recursion ends when both parents are null or exactly one is.
        return InputMapPersistence.AreInputMapsEqual(map.Parent, obj.Parent);
    }

    #region Saving and Loading

    ///<summary>Saves the InputMaps setup information for the SpreadView object. </summary>
    public static bool WriteInputMap(Stream stream, SpreadView spreadLayout, FarPoint.Win.Spread.InputMapMode inputMapMode, FarPoint.Win.Spread.OperationMode operationMode)
    {
        if (stream == null)
            throw new ArgumentNullException("stream");
        // The current cursor is saved and the wait cursor shown while writing; the finally block
        // restores the saved cursor whether writing succeeds or throws.
        Cursor current = Cursor.Current;
        if (current != Cursors.WaitCursor)
        {
            Cursor.Current = Cursors.WaitCursor;
        }
        // The writer wraps the caller's stream, and closing the writer in the finally block also
        // closes that stream, so it can't be used again after this call.
        XmlTextWriter writer = new XmlTextWriter(stream, Encoding.UTF8);
        writer.Formatting = Formatting.Indented;
        writer.Indentation = 2;
        writer.WriteStartDocument();
        try
        {
            writer.WriteStartElement("InputMaps");
            writer.WriteStartElement("InputMap");
            // Name joins both modes with an underscore, for example WhenFocused_Normal; the loader
            // places mode-based maps by the separate InputMapMode and OperationMode attributes,
            // not by this name.
            writer.WriteAttributeString("Name", inputMapMode.ToString() + "_" + operationMode.ToString());
            writer.WriteAttributeString("InputMapMode", inputMapMode.ToString());
            writer.WriteAttributeString("OperationMode", operationMode.ToString());

            // The map's entries and parent chain go inside this InputMap element; a null map
            // becomes an IsNull attribute on it instead, which is why nothing else is written into
            // the element before this call.
            m_SaveInputMap(writer, spreadLayout.GetInputMap(inputMapMode, operationMode));

            writer.WriteEndElement();
            writer.WriteEndElement();

            writer.WriteEndDocument();
        }
        catch (Exception ex)
        {
            // Peels nested TargetInvocationException layers down to the innermost cause and throws
            // that, so callers see the underlying error rather than a reflection wrapper; every
            // save method does the same.
            while (ex is TargetInvocationException && ex.InnerException != null)
                ex = ex.InnerException;
            throw ex;

        }
        finally
        {
            writer.Flush();
            writer.Close();
            Cursor.Current = current;
        }
        // Returns true on every path that doesn't throw.
        return true;
    }

    ///<summary>Saves the InputMaps setup information for the SpreadView object. </summary>
    public static bool SaveInputMapToFile(string filePath, SpreadView spreadLayout, FarPoint.Win.Spread.InputMapMode inputMapMode, FarPoint.Win.Spread.OperationMode operationMode)
    {
        // Any existing file is deleted and FileMode.Create makes a new one, so the file holds only
        // the map written now.
        if (File.Exists(filePath))
            File.Delete(filePath);
        try
        {
            // If writing fails, WriteInputMap's finally block has already closed this stream
            // through the writer before the exception arrives here.
            Stream reportInfoStream = File.Open(filePath, FileMode.Create);
            bool result = InputMapPersistence.WriteInputMap(reportInfoStream, spreadLayout, inputMapMode, operationMode);
            reportInfoStream.Close();
            return result;
        }
        catch (Exception stream)
        {
            while (stream is TargetInvocationException && stream.InnerException != null)
                stream = stream.InnerException;
            throw stream;
        }
    }

    ///<summary>Saves the InputMaps ancestor InputMap setup information for the SpreadView object.. </summary>
    public static bool WriteWhenChildHasFocusMap(Stream stream, SpreadView spreadLayout)
    {
        if (stream == null)
            throw new ArgumentNullException("stream");
        Cursor current = Cursor.Current;
        if (current != Cursors.WaitCursor)
        {
            Cursor.Current = Cursors.WaitCursor;
        }
        XmlTextWriter writer = new XmlTextWriter(stream, Encoding.UTF8);
        writer.Formatting = Formatting.Indented;
        writer.Indentation = 2;
        writer.WriteStartDocument();
        try
        {
            writer.WriteStartElement("InputMaps");
            writer.WriteStartElement("InputMap");
            // Only a Name attribute is written; with no InputMapMode or OperationMode attribute
            // the loader routes this map to SetInputMapWhenChildHasFocus by its name.
            writer.WriteAttributeString("Name", "WhenChildHasFocus");

            m_SaveInputMap(writer, spreadLayout.GetInputMapWhenChildHasFocus());

            writer.WriteEndElement();
            writer.WriteEndElement();

            writer.WriteEndDocument();
        }
        catch (Exception ex)
        {
            while (ex is TargetInvocationException && ex.InnerException != null)
                ex = ex.InnerException;
            throw ex;
        }
        finally
        {
            writer.Flush();
            writer.Close();
            Cursor.Current = current;
        }
        return true;
    }

    ///<summary>Saves the InputMaps ancestor InputMap setup information for the SpreadView object.. </summary>
    public static bool SaveWhenChildHasFocusMapToFile(string filePath, SpreadView spreadLayout)
    {
        // Same replace-then-write sequence as SaveInputMapToFile, with WriteWhenChildHasFocusMap
        // producing the content.
        if (File.Exists(filePath))
            File.Delete(filePath);

        try
        {
            Stream reportInfoStream = File.Open(filePath, FileMode.Create);
            bool result = InputMapPersistence.WriteWhenChildHasFocusMap(reportInfoStream, spreadLayout);
            reportInfoStream.Close();
            return result;
        }
        catch (Exception stream)
        {
            while (stream is TargetInvocationException && stream.InnerException != null)
                stream = stream.InnerException;
            throw stream;
        }
    }

    ///<summary>Saves the InputMaps ancestor InputMap setup information for the SpreadView object.. </summary>
    public static bool WriteWhenShapeHasFocusMap(Stream stream, SpreadView spreadLayout)
    {
        if (stream == null)
            throw new ArgumentNullException("stream");
        Cursor current = Cursor.Current;
        if (current != Cursors.WaitCursor)
        {
            Cursor.Current = Cursors.WaitCursor;
        }
        XmlTextWriter writer = new XmlTextWriter(stream, Encoding.UTF8);
        writer.Formatting = Formatting.Indented;
        writer.Indentation = 2;
        writer.WriteStartDocument();
        try
        {
            writer.WriteStartElement("InputMaps");
            writer.WriteStartElement("InputMap");
            // Like the child-focus map it is identified only by Name, which the loader matches to
            // SetInputMapWhenShapeHasFocus.
            writer.WriteAttributeString("Name", "WhenShapeHasFocus");

            m_SaveInputMap(writer, spreadLayout.GetInputMapWhenShapeHasFocus());

            writer.WriteEndElement();
            writer.WriteEndElement();

            writer.WriteEndDocument();
        }
        catch (Exception ex)
        {
            while (ex is TargetInvocationException && ex.InnerException != null)
                ex = ex.InnerException;
            throw ex;
        }
        finally
        {
            writer.Flush();
            writer.Close();
            Cursor.Current = current;
        }
        return true;
    }

    ///<summary>Saves the InputMaps ancestor InputMap setup information for the SpreadView object.. </summary>
    public static bool SaveWhenShapeHasFocusMapToFile(string filePath, SpreadView spreadLayout)
    {
        // Same replace-then-write sequence, with WriteWhenShapeHasFocusMap producing the content.
        if (File.Exists(filePath))
            File.Delete(filePath);

        try
        {
            Stream reportInfoStream = File.Open(filePath, FileMode.Create);
            bool result = InputMapPersistence.WriteWhenShapeHasFocusMap(reportInfoStream, spreadLayout);
            reportInfoStream.Close();
            return result;
        }
        catch (Exception stream)
        {
            while (stream is TargetInvocationException && stream.InnerException != null)
                stream = stream.InnerException;
            throw stream;
        }
    }

    ///<summary>Saves the InputMaps setup information for the SpreadView object. </summary>
    public static bool WriteAllInputMaps(Stream stream, SpreadView spreadLayout)
    {
        if (stream == null)
            throw new ArgumentNullException("stream");
        Cursor current = Cursor.Current;
        if (current != Cursors.WaitCursor)
        {
            Cursor.Current = Cursors.WaitCursor;
        }
        XmlTextWriter writer = new XmlTextWriter(stream, Encoding.UTF8);
        writer.Formatting = Formatting.Indented;
        writer.Indentation = 2;
        writer.WriteStartDocument();
        try
        {
            writer.WriteStartElement("InputMaps");
            // Writes one InputMap element for every pair of InputMapMode and OperationMode values,
            // so m input map modes and n operation modes give m×n elements; each name written must
            // be one that ParseInputMapMode and ParseOperationMode accept, or loading the file
            // throws.
            foreach (FarPoint.Win.Spread.InputMapMode inputMapMode in Enum.GetValues(typeof(FarPoint.Win.Spread.InputMapMode)))
            {
                foreach (FarPoint.Win.Spread.OperationMode operationMode in Enum.GetValues(typeof(FarPoint.Win.Spread.OperationMode)))
                {
                    writer.WriteStartElement("InputMap");
                    writer.WriteAttributeString("Name", inputMapMode.ToString() + "_" + operationMode.ToString());
                    writer.WriteAttributeString("InputMapMode", inputMapMode.ToString());
                    writer.WriteAttributeString("OperationMode", operationMode.ToString());

                    m_SaveInputMap(writer, spreadLayout.GetInputMap(inputMapMode, operationMode));

                    writer.WriteEndElement();
                }
            }

            // The two focus maps follow the mode-based maps under the same root.
            writer.WriteStartElement("InputMap");
            writer.WriteAttributeString("Name", "WhenChildHasFocus");

            m_SaveInputMap(writer, spreadLayout.GetInputMapWhenChildHasFocus());

            writer.WriteEndElement();

            writer.WriteStartElement("InputMap");
            writer.WriteAttributeString("Name", "WhenShapeHasFocus");

            m_SaveInputMap(writer, spreadLayout.GetInputMapWhenShapeHasFocus());

            writer.WriteEndElement();

            writer.WriteEndElement();

            writer.WriteEndDocument();
        }
        catch (Exception ex)
        {
            while (ex is TargetInvocationException && ex.InnerException != null)
                ex = ex.InnerException;
            throw ex;
        }
        finally
        {
            writer.Flush();
            writer.Close();
            Cursor.Current = current;
        }

        return true;
    }

    ///<summary>Saves the InputMaps setup information for the SpreadView object. </summary>
    public static bool SaveAllInputMaps(string filePath, SpreadView spreadLayout)
    {

        // Same replace-then-write sequence, producing the full file that LoadAllInputMaps and
        // LoadAllInputMapsFromFile read back.
        if (File.Exists(filePath))
            File.Delete(filePath);

        try
        {
            Stream reportInfoStream = File.Open(filePath, FileMode.Create);
            bool result = InputMapPersistence.WriteAllInputMaps(reportInfoStream, spreadLayout);
            reportInfoStream.Close();
            return result;
        }
        catch (Exception stream)
        {
            while (stream is TargetInvocationException && stream.InnerException != null)
                stream = stream.InnerException;
            throw stream;
        }
    }

    #endregion

    #region Load

    ///<summary>Loads the InputMaps setup information for the SpreadView object. </summary>
    public static void SaveInputMapByMode(string filePath, SpreadView spreadLayout, bool loadOperationMode, bool loadInputMapWhenChildHasFocus, bool loadInputMapWhenShapeHasFocus, FarPoint.Win.Spread.InputMapMode inputMapMode, FarPoint.Win.Spread.OperationMode operationMode)
    {
        // Reads filePath and applies maps to spreadLayout; WhenAncestorOfFocused selects the
        // WhenAncestorOfFocused2 filter and every other mode selects WhenFocused, so this call
        // never sets both filter bits.
        if (inputMapMode == FarPoint.Win.Spread.InputMapMode.WhenAncestorOfFocused)
        {
            InputMapPersistence.SaveInputMapToFileWithFilter(filePath, spreadLayout, loadOperationMode, loadInputMapWhenChildHasFocus, loadInputMapWhenShapeHasFocus, InputMapModeFilter.WhenAncestorOfFocused2, operationMode);
        }
        else
        {
            InputMapPersistence.SaveInputMapToFileWithFilter(filePath, spreadLayout, loadOperationMode, loadInputMapWhenChildHasFocus, loadInputMapWhenShapeHasFocus, InputMapModeFilter.WhenFocused, operationMode);
        }
    }

    ///<summary>Loads the InputMaps setup information for the SpreadView object. </summary>
    public static void SaveInputMapToFileWithFilter(string filePath, SpreadView spreadLayout, bool loadOperationMode, bool loadInputMapWhenChildHasFocus, bool loadInputMapWhenShapeHasFocus, InputMapModeFilter loadInputMapModeFlags, FarPoint.Win.Spread.OperationMode operationMode)
    {

        // Opens filePath read-only and passes the stream to LoadInputMapWithFilter with the same
        // arguments; a missing file throws from the FileStream constructor before any map is
        // touched.
        FileStream infoStream = null;
        try
        {
            infoStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
            InputMapPersistence.LoadInputMapWithFilter(infoStream, spreadLayout, loadOperationMode, loadInputMapWhenChildHasFocus, loadInputMapWhenShapeHasFocus, loadInputMapModeFlags, operationMode);

            infoStream.Close();
        }
        catch (Exception)
        {
            // Rethrows the exception unchanged, keeping its stack trace; the finally block still
            // closes the stream.
            throw;
        }
        finally
        {
            // Null only when opening failed; otherwise the stream is closed here even after the
            // Close above, and a second Close on a FileStream does nothing.
            if (null != infoStream)
            {
                infoStream.Close();
            }
        }
    }

    ///<summary>Loads the InputMaps setup information for the SpreadView object. </summary>
    public static bool LoadInputMapByMode(Stream stream, SpreadView spreadLayout, bool loadOperationMode, bool loadInputMapWhenChildHasFocus, bool loadInputMapWhenShapeHasFocus, FarPoint.Win.Spread.InputMapMode inputMapMode, FarPoint.Win.Spread.OperationMode operationMode)
    {
        // Stream version of SaveInputMapByMode with the same mode-to-filter choice; it returns
        // LoadInputMapWithFilter's result, which is true whenever that method returns at all.
        if (inputMapMode == FarPoint.Win.Spread.InputMapMode.WhenAncestorOfFocused)
        {
            return InputMapPersistence.LoadInputMapWithFilter(stream, spreadLayout, loadOperationMode, loadInputMapWhenChildHasFocus, loadInputMapWhenShapeHasFocus, InputMapModeFilter.WhenAncestorOfFocused2, operationMode);
        }
        else
        {
            return InputMapPersistence.LoadInputMapWithFilter(stream, spreadLayout, loadOperationMode, loadInputMapWhenChildHasFocus, loadInputMapWhenShapeHasFocus, InputMapModeFilter.WhenFocused, operationMode);
        }
    }

    ///<summary>Loads the InputMaps setup information for the SpreadView object. </summary>
    public static bool LoadInputMapWithFilter(Stream stream, SpreadView spreadLayout, bool loadOperationMode, bool loadInputMapWhenChildHasFocus, bool loadInputMapWhenShapeHasFocus, InputMapModeFilter loadInputMapModeFlags, FarPoint.Win.Spread.OperationMode operationMode)
    {
        // The whole stream is parsed into an XmlDocument before anything is applied, so malformed
        // XML fails first; maps applied before a later failure, such as an unknown mode name, stay
        // applied.
        XmlDocument file = new XmlDocument();
        XmlTextReader input = null;
        // Becomes true once an InputMaps root is found; the finally block throws when none was
        // seen, so well-formed XML with any other root is rejected.
        bool readInputMaps = false;

        try
        {
            input = new XmlTextReader(stream);
            // DTD processing is prohibited, so a document that contains a DTD fails to load and is
            // reported as an invalid file format.
            input.DtdProcessing = DtdProcessing.Prohibit;
            file.Load(input);

            InputMap inputMap = null;

            // Document-level children include the XML declaration; only an element named InputMaps
            // is processed.
            for (int i = 0; i < file.ChildNodes.Count; ++i)
            {
                XmlNode node = file.ChildNodes[i];
                if (node.Name == "InputMaps")
                {
                    readInputMaps = true;

                    for (int j = 0; j < node.ChildNodes.Count; ++j)
                    {
                        // Each child of the root is parsed into an InputMap before its attributes
                        // are checked, so every map is parsed even when it isn't applied, and a
                        // parse error in any one of them aborts the load.
                        XmlNode input_map_node = node.ChildNodes[j];
                        XmlNodeReader xmlreader = new XmlNodeReader(input_map_node);

                        inputMap = InputMapPersistence.m_LoadInputMap(xmlreader);

                        // Attributes left empty here send the map down the name-based route in the
                        // applying overload of m_LoadInputMap.
                        string operationModeString = string.Empty;
                        string inputMapModeString = string.Empty;
                        string mapName = string.Empty;

                        foreach (XmlAttribute attribute in input_map_node.Attributes)
                        {
                            switch (attribute.Name)
                            {
                                case "Name":
                                    mapName = attribute.Value;
                                    break;
                                case "OperationMode":
                                    operationModeString = attribute.Value;
                                    break;
                                case "InputMapMode":
                                    inputMapModeString = attribute.Value;
                                    break;
                            }
                        }

                        // A map is applied when its name is a requested focus map, or when
                        // operation modes are requested, its OperationMode attribute matches
                        // the given mode and its InputMapMode attribute matches the filter.
                        if ((loadInputMapWhenChildHasFocus && mapName == "WhenChildHasFocus") ||
                            (loadInputMapWhenShapeHasFocus && mapName == "WhenShapeHasFocus") ||
                            (loadOperationMode && (operationMode.ToString() == operationModeString &&
                                (loadInputMapModeFlags == (InputMapModeFilter.WhenAncestorOfFocused2 | InputMapModeFilter.WhenFocused) ||
                                (loadInputMapModeFlags == InputMapModeFilter.WhenAncestorOfFocused2 && inputMapModeString == "WhenAncestorOfFocused") ||
                                (loadInputMapModeFlags == InputMapModeFilter.WhenFocused && inputMapModeString == "WhenFocused")))))
                        {
                            // Example: with loadOperationMode true, operationMode Normal and the
                            // WhenFocused filter, an element with OperationMode Normal and
                            // InputMapMode WhenFocused is applied, while the same element with
                            // WhenAncestorOfFocused is not; a filter with both bits accepts either
                            // mode.
                            InputMapPersistence.m_LoadInputMap(mapName, inputMapModeString, operationModeString, inputMap, spreadLayout);

                            // check to see if the name of the current operation mode matches operationModeString.
                            string operationModeName = System.Enum.GetName(typeof(FarPoint.Win.Spread.OperationMode), operationMode);

                            // keep iterating only when the operation mode matches and both input map modes are requested;
                            // otherwise stop after this map.
                            if (null == input || (loadOperationMode && operationModeName == operationModeString && loadInputMapModeFlags == (InputMapModeFilter.WhenAncestorOfFocused2 | InputMapModeFilter.WhenFocused)))
                            {
                                continue;
                            }
                            else
                            {
                                // Unless the combined-filter case above holds, only the first
                                // matching element is applied and any later match is not; the
                                // finally block still runs and closes the reader again.
                                file = null;
                                input.Close();
                                return true; // only loaded 1 field.
                            }
                        }
                        else if (!loadOperationMode && !loadInputMapWhenChildHasFocus && !loadInputMapWhenShapeHasFocus)
                        {
                            // With no selection flag set, every map is applied as read, each
                            // placed by its own attributes; this is the path LoadAllInputMaps
                            // takes.
                            InputMapPersistence.m_LoadInputMap(mapName, inputMapModeString, operationModeString, inputMap, spreadLayout);
                        }
                    }
                }
            }
        }
        catch
        {
            // Any failure, such as XML syntax errors, XmlConvert errors or unknown mode names, is
            // replaced by InvalidFileFormatException with the resource message.
            file = null;
            if (null != input)
            {
                input.Close();
            }
            throw new FarPoint.Win.Spread.InvalidFileFormatException(resources.GetString("message.LoadFileError"));
        }
        finally
        {
            // Also runs on the early return above; readInputMaps is already true there, so no
            // exception follows.
            file = null;
            if (null != input)
            {
                input.Close();
            }

            if (readInputMaps == false)
            {
                //not loaded, raise exception
                throw new FarPoint.Win.Spread.InvalidFileFormatException(resources.GetString("message.LoadFileError"));
            }
        }

        return true;
    }

    ///<summary>Loads the InputMaps setup information for the SpreadView object. </summary>
    public static void LoadAllInputMaps(Stream stream, SpreadView spreadLayout)
    {
        // All three flags are false, so every InputMap element in the stream is applied and the
        // filter and Normal arguments are never consulted; the result is dropped because the call
        // either returns true or throws.
        InputMapPersistence.LoadInputMapWithFilter(stream, spreadLayout, false, false, false, (InputMapModeFilter.WhenAncestorOfFocused2 | InputMapModeFilter.WhenFocused), OperationMode.Normal);
    }

    ///<summary>Loads the InputMaps setup information for the SpreadView object. </summary>
    public static void LoadAllInputMapsFromFile(string filePath, SpreadView spreadLayout)
    {
        // Same as LoadAllInputMaps but for a file, opened read-only and closed by
        // SaveInputMapToFileWithFilter.
        InputMapPersistence.SaveInputMapToFileWithFilter(filePath, spreadLayout, false, false, false, (InputMapModeFilter.WhenAncestorOfFocused2 | InputMapModeFilter.WhenFocused), OperationMode.Normal);
    }

    /// <summary>
    /// Places one parsed map on the view: when both mode attributes are present it is set for that
    /// mode pair and the name is ignored; when either is missing the name decides, and a non-empty
    /// name other than the two focus-map names is skipped without error.
    /// </summary>
    private static void m_LoadInputMap(string inputMapName, string inputMapMode, string operationMode, InputMap inputMap, SpreadView spreadLayout)
    {
        if ((String.IsNullOrEmpty(inputMapMode) || String.IsNullOrEmpty(operationMode)))
        {
            if (String.IsNullOrEmpty(inputMapName))
            {
                // An element with neither a mode pair nor a name can't be placed anywhere, so the
                // file is rejected.
                throw new FarPoint.Win.Spread.InvalidFileFormatException(resources.GetString("message.LoadFileError"));
            }

            if (inputMapName == "WhenChildHasFocus")
            {
                spreadLayout.SetInputMapWhenChildHasFocus(inputMap);
            }
            else if (inputMapName == "WhenShapeHasFocus")
            {
                spreadLayout.SetInputMapWhenShapeHasFocus(inputMap);
            }
        }
        else
        {
            // Both parsers throw for unknown text, so an element with a misspelled mode fails the
            // whole load rather than being skipped.
            FarPoint.Win.Spread.InputMapMode mode = InputMapPersistence.ParseInputMapMode(inputMapMode);
            FarPoint.Win.Spread.OperationMode operation = InputMapPersistence.ParseOperationMode(operationMode);

            spreadLayout.SetInputMap(mode, operation, inputMap);
        }
    }

    /// <summary>
    /// Returns an InputMapMode for the specified string.
    /// </summary>
    /// <param name="inputMapMode"></param>
    public static InputMapMode ParseInputMapMode(string inputMapMode)
    {
        // Matching is exact and case-sensitive; "whenfocused", an empty string or any other text
        // throws InvalidFileFormatException.
        switch (inputMapMode)
        {
            case "WhenAncestorOfFocused":
                return FarPoint.Win.Spread.InputMapMode.WhenAncestorOfFocused;
            case "WhenFocused":
                return FarPoint.Win.Spread.InputMapMode.WhenFocused;
            default:
                throw new FarPoint.Win.Spread.InvalidFileFormatException(resources.GetString("message.LoadFileError"));
        }
    }

    /// <summary>
    /// Returns an OperationMode for the specified string.
    /// </summary>
    /// <param name="operationMode"></param>
    public static OperationMode ParseOperationMode(string operationMode)
    {
        // Accepts only the six listed names exactly as written; anything else, including a name
        // that differs only in case, throws.
        switch (operationMode)
        {
            case "ExtendedSelect":
                return FarPoint.Win.Spread.OperationMode.ExtendedSelect;
            case "MultiSelect":
                return FarPoint.Win.Spread.OperationMode.MultiSelect;
            case "Normal":
                return FarPoint.Win.Spread.OperationMode.Normal;
            case "ReadOnly":
                return FarPoint.Win.Spread.OperationMode.ReadOnly;
            case "RowMode":
                return FarPoint.Win.Spread.OperationMode.RowMode;
            case "SingleSelect":
                return FarPoint.Win.Spread.OperationMode.SingleSelect;
            default:
                throw new FarPoint.Win.Spread.InvalidFileFormatException(resources.GetString("message.LoadFileError"));
        }
    }
    #endregion

    #region Serializer

    /// <summary>
    /// Writes into the element the caller has already opened: a null map becomes IsNull="True" on
    /// it, otherwise one Entry per key, then, when there is a parent, a Parent element holding the
    /// parent written the same way, so the whole chain nests; a map with one key whose parent has
    /// two yields one Entry followed by Parent containing two Entry elements.
    /// </summary>
    private static bool m_SaveInputMap(XmlTextWriter writer, FarPoint.Win.Spread.InputMap inputMap)
    {
        if (inputMap == null)
        {
            // The attribute has to land on the open element before anything else is written into
            // it; the reading overload looks for it with GetAttribute.
            writer.WriteAttributeString("IsNull", "True");
            return true;
        }
        for (int i = 0; i < inputMap.Keys().Length; i++)
        {
            FarPoint.Win.Spread.Keystroke key = inputMap.Keys()[i];
            Object location = inputMap.FindMatchingAction(key);
            writer.WriteStartElement("Entry");
            writer.WriteStartElement("Key");
            // KeyCode, Modifiers and KeyChar are written only when set, while OnKeyRelease is
            // always written; on load, missing ones default to None or '\0'.
            if (key.KeyCode != Keys.None)
            {
                // Keys values are stored as integer codes, Keys.Enter as 13 for example, and read
                // back with XmlConvert.ToInt32.
                writer.WriteAttributeString("KeyCode", ((int)key.KeyCode).ToString());
            }
            if (key.Modifiers != Keys.None)
            {
                writer.WriteAttributeString("Modifiers", ((int)key.Modifiers).ToString());
            }
            if (key.KeyChar != '\0')
            {
                writer.WriteAttributeString("KeyChar", key.KeyChar.ToString());
            }
            writer.WriteAttributeString("OnKeyRelease", XmlConvert.ToString(key.OnKeyRelease));
            writer.WriteEndElement();

            // The action is stored as location.ToString() through Serializer.SerializeString, so
            // actions are saved in string form and come back as whatever
            // Serializer.DeserializeString returns.
            FarPoint.Win.Serializer.SerializeString(location.ToString(), "Value", writer);
            writer.WriteEndElement();
        }
        if (inputMap.Parent != null)
        {
            // The parent chain goes inside Parent after all entries; the loader depends on Parent
            // coming last, because reading it consumes the rest of the node.
            writer.WriteStartElement("Parent");
            m_SaveInputMap(writer, inputMap.Parent);
            writer.WriteEndElement();
        }

        return true;
    }

    /// <summary>
    /// Reads one InputMap element, or a nested Parent element, from reader: each Entry becomes a
    /// keystroke mapped to its deserialized value through PutMatching, and a Parent element is read
    /// by a recursive call whose result becomes inputMap.Parent; returns null when the reader is on
    /// an IsNull or empty element, otherwise a new map that may have no entries.
    /// </summary>
    private static FarPoint.Win.Spread.InputMap m_LoadInputMap(XmlNodeReader reader)
    {
        string nullValue = reader.GetAttribute("IsNull");
        bool isNull = (!String.IsNullOrEmpty(nullValue) && nullValue.Trim().Equals("True"));
        if (isNull)
        {
            reader.ReadEndElement();
            return null;
        }

        FarPoint.Win.Spread.InputMap inputMap = new FarPoint.Win.Spread.InputMap();
        // readItem false means the node under the reader hasn't been handled yet, so the next loop
        // test skips Read once; endOfFile ends the inner Entry loop.
        bool readItem = true;
        bool endOfFile = false;
        if (reader.IsEmptyElement)
        {
            return null;
        }
        else
        {
            endOfFile = false;
            // When readItem is false the condition resets it to true and yields true, so the body
            // looks at the node the reader is already on instead of moving on; otherwise it
            // advances, and the loop stops only when Read finds no more nodes.
            while ((readItem) ? reader.Read() : (readItem = true))
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        if (reader.Name.Equals("Entry"))
                        {
                            Object objValue = null;
                            FarPoint.Win.Spread.Keystroke theKeystroke = new FarPoint.Win.Spread.Keystroke();
                            endOfFile = false;
                            // Reads the children of one Entry up to the first EndElement node met,
                            // or until input runs out.
                            while (endOfFile == false)
                            {
                                if (readItem && !reader.Read())
                                {
                                    break;
                                }
                                readItem = true;

                                switch (reader.NodeType)
                                {
                                    case XmlNodeType.Element:
                                        if (reader.Name.Equals("Key"))
                                        {
                                            Keys keyCode = Keys.None;
                                            Keys modifiers = Keys.None;
                                            char keyChar = '\0';
                                            bool onKeyRelease = false;
                                            // Attributes may come in any order and unknown names
                                            // are ignored; malformed numbers, characters or
                                            // booleans make XmlConvert throw, which the caller
                                            // turns into InvalidFileFormatException.
                                            while (reader.MoveToNextAttribute())
                                            {
                                                switch (reader.Name)
                                                {
                                                    case "KeyCode":
                                                        keyCode = (Keys)XmlConvert.ToInt32(reader.Value);
                                                        break;
                                                    case "Modifiers":
                                                        modifiers = (Keys)XmlConvert.ToInt32(reader.Value);
                                                        break;
                                                    case "KeyChar":
                                                        keyChar = XmlConvert.ToChar(reader.Value);
                                                        break;
                                                    case "OnKeyRelease":
                                                        onKeyRelease = XmlConvert.ToBoolean(reader.Value);
                                                        break;
                                                }
                                            }

                                            // A stored KeyChar wins: the keystroke is built from
                                            // the character alone, and KeyCode, Modifiers and
                                            // OnKeyRelease are not used.
                                            if (keyChar != '\0')
                                            {
                                                theKeystroke = new FarPoint.Win.Spread.Keystroke(keyChar);
                                            }
                                            else
                                            {
                                                theKeystroke = new FarPoint.Win.Spread.Keystroke(keyCode, modifiers, onKeyRelease);
                                            }
                                        }

                                        break;
                                    case XmlNodeType.Text:
                                        // The Value text is passed to Serializer.DeserializeString
                                        // with the reader on that text node.
                                        objValue = FarPoint.Win.Serializer.DeserializeString(reader);
                                        break;

                                    case XmlNodeType.EndElement:
                                        endOfFile = true;
                                        break;

                                    default:
                                        break;
                                }
                            }
                            // An Entry without a Value text node adds nothing to the map.
                            if (objValue != null)
                            {
                                inputMap.PutMatching(theKeystroke, objValue);
                            }

                        }
                        else if (reader.Name.Equals("Parent"))
                        {
                            // The nested call reads until the reader has no nodes left, since its
                            // loop ends only when Read fails; that is why Parent must be the last
                            // child written.
                            inputMap.Parent = m_LoadInputMap(reader);
                            if (null != inputMap.Parent)
                            {
                                // After a non-null parent the reader has reached the end, so the
                                // outer loop re-checks the current node once instead of reading
                                // first; a null parent leaves readItem true.
                                readItem = false;
                            }
                        }

                        break;
                    case XmlNodeType.EndElement:
                        // EndElement nodes at this level, such as the end of an Entry or of the
                        // map itself, don't end the loop.
                        endOfFile = false;
                        break;

                }
            }
        }
        return inputMap;
    }
    #endregion

    #endregion

    /// <summary>
    /// Source of the message.LoadFileError text used by every InvalidFileFormatException thrown in
    /// this class.
    /// </summary>
    private static ResourceManager resources = SpreadResources.ResourceStrings2;

    /// <summary>
    /// Selects which InputMapMode maps a filtered load applies; the loader compares whole values
    /// rather than testing bits, so only exactly WhenFocused, exactly WhenAncestorOfFocused2, or
    /// both combined (which accepts either mode) match, and any other value, 0 included, matches no
    /// mode-based map.
    /// </summary>
    [Flags]
    public enum InputMapModeFilter
    {
        /// <summary>
        /// Matches InputMapMode attribute text WhenAncestorOfFocused in the file.
        /// </summary>
        WhenAncestorOfFocused2 = 0x0001,
        WhenFocused = 0x0002
    };
}

#endregion

#region Internal ListView Classes

/// <summary>
/// Defines a Comparer class for sorting listview items using the sub item and the specified sort order.
/// </summary>
internal class ListViewItemComparer2 : IComparer
{
    #region private fields

    /// <summary>
    /// Index into SubItems whose text is compared; every item passed to Compare must have a sub
    /// item at this index.
    /// </summary>
    private int sortColumnIndex;
    private System.Windows.Forms.SortOrder sortOrder;
    private String filterText = string.Empty;
    /// <summary>
    /// True only when built with the filtering constructor; turns on the filter check in Compare.
    /// </summary>
    private bool filterTextFound;
    /// <summary>
    /// Sub item whose text is tested against filterText; items must have a sub item here when
    /// filtering is on.
    /// </summary>
    private int filterSubItemIndex;
    #endregion

    #region Ctors

    /// <summary>
    /// Constructs a ListViewItemComparer2 using column 0 and SortOrder.Ascending.
    /// </summary>
    public ListViewItemComparer2()
    {

        sortColumnIndex = 0;
        sortOrder = System.Windows.Forms.SortOrder.Ascending;
    }

    /// <summary>
    /// Constructs a ListViewItemComparer2 using the specified sortColumnIndex and sortOrder.
    /// </summary>
    /// <param name="sortColumnIndex">Integer specifying the index of the sub item column to use when when sorting list view items.</param>
    /// <param name="sortOrder">The sortring order to use when sorting list view items.</param>
    public ListViewItemComparer2(int sortColumnIndex, System.Windows.Forms.SortOrder sortOrder)
    {
        this.sortColumnIndex = sortColumnIndex;
        this.sortOrder = sortOrder;
    }

    /// <summary>
    /// Adds filtering: an item whose sub item at filterSubItemIndex equals filterText exactly
    /// (ordinal, case-sensitive String.Equals) sorts as if its sort text were empty.
    /// </summary>
    public ListViewItemComparer2(int sortColumnIndex, System.Windows.Forms.SortOrder sortOrder, string filterText, int filterSubItemIndex)
        : this(sortColumnIndex, sortOrder)
    {
        this.filterTextFound = true;
        this.filterText = filterText;
        this.filterSubItemIndex = filterSubItemIndex;
    }
    #endregion
    #region IComparer Members

    /// <summary>
    /// Compares two list view items and returns an indication of their relative values based on the current comparer settings.
    /// </summary>
    /// <param name="x">An System.Object that represents the first ListViewItem to compare.</param>
    /// <param name="y">An System.Object that represents the second ListViewItem to compare.</param>
    /// <returns>Returns a value less than 0 if item x is less than item y. Returns 0 if item x is equal to item 
    /// y. Returns a value greater than 0 if item x is greater than item y.</returns>
    public int Compare(Object x, Object y)
    {
        int compareResult = -1;

        String itemX, itemY;
        // The casts throw if either argument is not a ListViewItem.
        itemX = ((ListViewItem)x).SubItems[sortColumnIndex].Text;
        itemY = ((ListViewItem)y).SubItems[sortColumnIndex].Text;

        bool foundMatch = false;
        if (filterTextFound == true)
        {
            if (((ListViewItem)x).SubItems[filterSubItemIndex].Text.Equals(filterText))
            {
                itemX = string.Empty;
                foundMatch = true;
            }
            if (((ListViewItem)y).SubItems[filterSubItemIndex].Text.Equals(filterText))
            {
                itemY = string.Empty;
                foundMatch = true;
            }
        }

        // String.Compare uses the current culture. Example: sorting descending on column 0 with
        // filter "X" on column 1, items with texts "b" and "a" where only the first has "X"
        // compare as "" against "a"; the negative result isn't negated, so the filtered item comes
        // first in both orders.
        compareResult = String.Compare(itemX, itemY);
        // Descending order negates the result only when neither item matched the filter; two
        // matching items compare as equal.
        if (sortOrder == System.Windows.Forms.SortOrder.Descending && foundMatch == false)
        {
            compareResult *= -1;
        }
        return compareResult;
    }
    #endregion
}

#endregion

#region TestingClasses

/// <summary>
/// Text box that can be embedded in a drawing space.
/// </summary>
internal class EmbeddedTextBox : TextBox, FarPoint.Win.Spread.DrawingSpace.IEmbeddedControlSupport
{
    #region Fields
    /// <summary>
    /// Shared across all instances and holds a weak reference to each EmbeddedTextBox built, so the
    /// list doesn't keep any box alive.
    /// </summary>
    private static List<WeakReference> drawingSpaceTestList = new List<WeakReference>();
    FarPoint.Win.Spread.DrawingSpace.ChildActivationPolicy activationPolicy;
    FarPoint.Win.Spread.DrawingSpace.Moving canMove;
    FarPoint.Win.Spread.DrawingSpace.Sizing canSize;
    #endregion

    #region Ctors

    /// <summary>
    /// Constructs an EmbeddedTextBox
    /// </summary>
    public EmbeddedTextBox()
    {
        // The lock guards concurrent adds, since List<T> isn't thread-safe.
        lock (drawingSpaceTestList)
        {
            drawingSpaceTestList.Add(new WeakReference(this));
        }

        // Defaults: movable and resizable in both directions, activated by a double-click.
        canMove = FarPoint.Win.Spread.DrawingSpace.Moving.HorizontalAndVertical;
        canSize = FarPoint.Win.Spread.DrawingSpace.Sizing.HeightAndWidth;
        activationPolicy = FarPoint.Win.Spread.DrawingSpace.ChildActivationPolicy.DoubleClick;

        this.TextChanged += new EventHandler(HandleTextChanged);
    }
    #endregion

    #region Events
    /// <summary>
    /// Turns the box beige on any text change, including changes made from code; nothing shown here
    /// resets the color.
    /// </summary>
    public void HandleTextChanged(object sender, EventArgs e)
    {
        this.BackColor = Color.Beige;
    }
    #endregion
    #region Properties

    public virtual FarPoint.Win.Spread.DrawingSpace.ChildActivationPolicy ActivationPolicy
    {
        get { return activationPolicy; }
        set { }
    }

    public virtual FarPoint.Win.Spread.DrawingSpace.Moving CanMove
    {
        get
        {
            return canMove;
        }
        set
        {
            canMove = value;
        }
    }

    public virtual FarPoint.Win.Spread.DrawingSpace.Sizing CanSize
    {
        get
        {
            return canSize;
        }
        set
        {
            canSize = value;
        }
    }
    #endregion
    #region Methods

    /// <summary>
    /// Paints the control within the bounds rectangle.
    /// </summary>
    /// <param name="g">Graphics the control is painted to.</param>
    /// <param name="bounds">Rectangle equal to the bounds of the control.</param>
    /// <param name="currentAppearance">Current appearance of the control.</param>
    /// <param name="currentValue">Current data item value.</param>
    /// <param name="hasActiveBorder">Boolean indicating whether or not the border should be drawn active.</param>
    /// <param name="hasFocus">Boolean indicating whether or not the control currently has the focus.</param>
    /// <param name="tempzoomFactor">Float indicating the current zoom factor of the control.</param> 
    public void ControlPaint(Graphics g, Rectangle bounds, FarPoint.Win.Spread.Appearance currentAppearance, object currentValue, bool hasActiveBorder, bool hasFocus, float tempzoomFactor)
    {

        // Clipping to bounds keeps the fill and the text inside the control's rectangle.
        g.SetClip(bounds);
        // Paint the background of the control.
        SolidBrush backgroundBrush = new SolidBrush(this.BackColor);
        // The background uses BackColor, so after a text edit the painted box shows the beige set
        // by HandleTextChanged.
        g.FillRectangle(backgroundBrush, bounds);
        backgroundBrush.Dispose();

        // Paint the foreground of the control.
        SolidBrush forgroundBrush = new SolidBrush(this.ForeColor);
        // Text is drawn once from the top-left corner of bounds without wrapping; each paint
        // creates and disposes its own brushes.
        g.DrawString(this.Text, this.Font, forgroundBrush, bounds.X, bounds.Y);
        forgroundBrush.Dispose();

    }
    #endregion
}
#endregion
