/*
 * Converts between keys and characters through user32 calls, compares input maps, and saves and
 * loads them as XML. Each save method writes an InputMaps root holding one InputMap element per
 * map. Mode maps are named from their mode and operation mode; the others are named
 * WhenChildHasFocus or WhenShapeHasFocus. WriteInputMap then writes each map's entries and nested
 * Parent chain, and the ToFile variants delete any existing file before wrapping the stream
 * methods. Loading goes through the file or mode wrappers into LoadInputMapWithScope, which parses
 * the document, rebuilds each map with ReadInputMap and passes the selected ones to ApplyInputMap
 * to set on the view. Load failures surface as InvalidFileFormatException with text from the
 * shared resources field.
 */
using FarPoint.Win.Spread;
using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Xml;

internal static class InputMapXml
{
    /// <summary>
    /// These are flag values, so passing both bits together asks LoadInputMapWithScope to accept
    /// maps of either InputMapMode.
    /// </summary>
    [Flags]
    public enum InputMapScope
    {
        AncestorOfFocused = 0x1,
        Focused = 0x2
    }
    /// <summary>
    /// Win32 key translation fills buffer with the characters the virtual key produces under the
    /// given 256-entry key state; GetKeyString ignores its return value and reads only the buffer.
    /// </summary>
    [DllImport("user32.dll", EntryPoint = "ToUnicode")]
    public static extern int ToUnicode(uint virtualKey, uint scanCode, byte[] keyState, [Out] [MarshalAs(UnmanagedType.LPWStr)] StringBuilder buffer, int bufferSize, uint flags);


    [DllImport("user32.dll", EntryPoint = "MapVirtualKeyW")]
    public static extern uint MapVirtualKeyW(uint code, uint mapType);


    private const uint MapVkVkToChar = 0x02;
    /// <summary>
    /// Win32 lookup of the key for a character: the low byte is the key code, the high byte holds
    /// shift-state bits, and -1 means no key produces the character.
    /// </summary>
    [DllImport("user32.dll", EntryPoint = "VkKeyScan", CharSet = CharSet.Unicode)]
    private static extern short VkKeyScan(char ch);

    /// <summary>
    /// Returns the first character the key types with the given modifiers, or '\0' when it types
    /// none; a key that yields several characters is reduced to its first.
    /// </summary>
    public static char KeyToChar(Keys key, bool shift, bool controlAlt)
    {
        string text = GetKeyString(key, shift, controlAlt);
        if (string.IsNullOrEmpty(text))
        {
            return '\0';
        }
        return text[0];
    }

    /// <summary>
    /// Maps a character back to a key code plus Shift, Control and Alt flags for the current
    /// keyboard layout; characters that no key can type give Keys.None.
    /// </summary>
    public static Keys CharToKey(char ch)
    {
        short scan = VkKeyScan(ch);
        if (scan == -1)
        {
            return Keys.None;
        }

        // As an example, a scan value of 0x0141 gives modifier bits 0x01 and key code 0x41, so the
        // result is (Keys)0x41 with Keys.Shift added.
        byte modifierBits = (byte)((scan & 0xFF00) >> 8);
        byte keyCode = (byte)(scan & 0xFF);

        bool lShiftDown = (modifierBits & 0x01) == 0x01;
        bool lControlDown = (modifierBits & 0x02) == 0x02;
        bool lAltDown = (modifierBits & 0x04) == 0x04;

        Keys keys = (Keys)keyCode;
        if (lShiftDown)
        {
            keys |= Keys.Shift;
        }

        if (lControlDown)
        {
            keys |= Keys.Control;
        }

        if (lAltDown)
        {
            keys |= Keys.Alt;
        }

        return keys;
    }

    /// <summary>
    /// Asks ToUnicode what the key produces under a key state built from scratch, in which only the
    /// entries chosen by shift and controlAlt are marked pressed and no toggle keys are on. Scan
    /// code 0 is passed, so translation depends on the virtual key alone.
    /// </summary>
    private static string GetKeyString(Keys key, bool shift, bool controlAlt)
    {
        StringBuilder builder = new StringBuilder(0x100);
        byte[] lpKeyState = new byte[0x100];
        if (shift)
        {
            // The value 0xff sets the high bit, which marks that key-state entry as pressed;
            // controlAlt marks two entries at once.
            lpKeyState[0x10] = 0xff;
        }
        if (controlAlt)
        {
            lpKeyState[0x11] = 0xff;
            lpKeyState[0x12] = 0xff;
        }
        ToUnicode((uint)key, 0, lpKeyState, builder, 0x100, 0);
        return builder.ToString();
    }

    /// <summary>
    /// Structural comparison: true when both arguments are the same reference or both are null.
    /// Otherwise sizes must match, every keystroke of the first map must resolve to an equal action
    /// in both maps, and the parent chains must compare equal recursively.
    /// </summary>
    public static bool InputMapsEqual(InputMap first, InputMap second)
    {
        if (first == second)
        {
            return true;
        }
        // Exactly one side is null here, because the both-null case already returned true above.
        if ((first == null && second != null) || (first != null && second == null))
        {
            return false;
        }
        if (first.Size != second.Size)
        {
            return false;
        }
        Keystroke[] strokeArray = first.Keys();
        // A map with no keys of its own is compared only by its parent chain.
        if (strokeArray == null || strokeArray.Length == 0)
        {
            return InputMapsEqual(first.Parent, second.Parent);
        }
        int length = strokeArray.Length;
        // Only the first map's keystrokes are walked; each is looked up in both maps.
        for (int i = 0; i < length; i++)
        {
            Keystroke keystroke = strokeArray[i];
            object firstAction = first.FindMatchingAction(keystroke);
            object secondAction = second.FindMatchingAction(keystroke);
            // String actions compare by value, so two separately built maps with equal text
            // compare equal; any other action must be the very same object.
            if (firstAction is string && secondAction is string)
            {
                if (!firstAction.Equals(secondAction))
                {
                    return false;
                }
            }
            else if (firstAction != secondAction)
            {
                return false;
            }
        }
        return InputMapsEqual(first.Parent, second.Parent);
    }

    /// <summary>
    /// Writes one map, chosen by mapMode and operationMode, as a complete XML document to stream
    /// and returns true; exceptions propagate after unwrapping.
    /// </summary>
    public static bool SaveInputMap(Stream stream, SpreadView view, InputMapMode mapMode, OperationMode operationMode)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }
        // The wait cursor shows during the write, and the previous cursor is restored in finally
        // even when writing fails.
        Cursor current = Cursor.Current;
        if (current != Cursors.WaitCursor)
        {
            Cursor.Current = Cursors.WaitCursor;
        }
        // The document is UTF-8 with two-space indentation; the writer is flushed and closed in
        // finally whether or not writing succeeds.
        XmlTextWriter writer = new XmlTextWriter(stream, Encoding.UTF8);
        writer.Formatting = Formatting.Indented;
        writer.Indentation = 2;
        writer.WriteStartDocument();
        try
        {
            writer.WriteStartElement("InputMaps");

            writer.WriteStartElement("InputMap");
            // Name joins both enum names with an underscore, so WhenFocused with Normal gives
            // WhenFocused_Normal; ApplyInputMap parses the two separate attributes, not the Name.
            writer.WriteAttributeString("Name", mapMode.ToString() + "_" + operationMode.ToString());
            writer.WriteAttributeString("InputMapMode", mapMode.ToString());
            writer.WriteAttributeString("OperationMode", operationMode.ToString());
            WriteInputMap(writer, view.GetInputMap(mapMode, operationMode));
            writer.WriteEndElement();

            writer.WriteEndElement();
            writer.WriteEndDocument();

        }
        catch (Exception exception)
        {
            // Failures from reflection arrive wrapped in TargetInvocationException. The loop
            // rethrows the innermost exception that is not such a wrapper, or the last wrapper if
            // it has no inner exception.
            while ((exception is TargetInvocationException) && (exception.InnerException != null))
            {
                exception = exception.InnerException;
            }
            throw exception;
        }
        finally
        {
            writer.Flush();
            writer.Close();
            Cursor.Current = current;
        }
        return true;
    }

    /// <summary>
    /// Replaces fileName with a newly written single-map document; any existing file is deleted
    /// before the new one is created.
    /// </summary>
    public static bool SaveInputMapToFile(string fileName, SpreadView view, InputMapMode mapMode, OperationMode operationMode)
    {
        if (File.Exists(fileName))
        {
            File.Delete(fileName);
        }

        try
        {
            Stream stream = File.Open(fileName, FileMode.Create);
            bool result = SaveInputMap(stream, view, mapMode, operationMode);
            stream.Close();

            return result;
        }
        catch (Exception exception)
        {
            while ((exception is TargetInvocationException) && (exception.InnerException != null))
            {
                exception = exception.InnerException;
            }
            throw exception;
        }
    }

    /// <summary>
    /// Same document shape as SaveInputMap, but the single InputMap carries only a Name of
    /// WhenChildHasFocus and no mode attributes, which is how ApplyInputMap recognizes it on load.
    /// </summary>
    public static bool SaveWhenChildHasFocus(Stream stream, SpreadView view)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }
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
            writer.WriteAttributeString("Name", "WhenChildHasFocus");
            WriteInputMap(writer, view.GetInputMapWhenChildHasFocus());
            writer.WriteEndElement();

            writer.WriteEndElement();
            writer.WriteEndDocument();

        }
        catch (Exception exception)
        {
            while ((exception is TargetInvocationException) && (exception.InnerException != null))
            {
                exception = exception.InnerException;
            }
            throw exception;
        }
        finally
        {
            writer.Flush();
            writer.Close();
            Cursor.Current = current;
        }
        return true;
    }

    /// <summary>
    /// File wrapper for SaveWhenChildHasFocus, with the same delete-then-create behavior as
    /// SaveInputMapToFile.
    /// </summary>
    public static bool SaveWhenChildHasFocusToFile(string fileName, SpreadView view)
    {
        if (File.Exists(fileName))
        {
            File.Delete(fileName);
        }

        try
        {
            Stream stream = File.Open(fileName, FileMode.Create);
            bool result = SaveWhenChildHasFocus(stream, view);
            stream.Close();

            return result;
        }
        catch (Exception exception)
        {
            while ((exception is TargetInvocationException) && (exception.InnerException != null))
            {
                exception = exception.InnerException;
            }
            throw exception;
        }
    }

    /// <summary>
    /// Writes only the WhenShapeHasFocus map, named but without mode attributes, just as
    /// SaveWhenChildHasFocus does for the child map.
    /// </summary>
    public static bool SaveWhenShapeHasFocus(Stream stream, SpreadView view)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }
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
            writer.WriteAttributeString("Name", "WhenShapeHasFocus");
            WriteInputMap(writer, view.GetInputMapWhenShapeHasFocus());
            writer.WriteEndElement();

            writer.WriteEndElement();
            writer.WriteEndDocument();

        }
        catch (Exception exception)
        {
            while ((exception is TargetInvocationException) && (exception.InnerException != null))
            {
                exception = exception.InnerException;
            }
            throw exception;
        }
        finally
        {
            writer.Flush();
            writer.Close();
            Cursor.Current = current;
        }
        return true;
    }

    /// <summary>
    /// File wrapper for SaveWhenShapeHasFocus; any existing file is deleted first.
    /// </summary>
    public static bool SaveWhenShapeHasFocusToFile(string fileName, SpreadView view)
    {
        if (File.Exists(fileName))
        {
            File.Delete(fileName);
        }

        try
        {
            Stream stream = File.Open(fileName, FileMode.Create);
            bool result = SaveWhenShapeHasFocus(stream, view);
            stream.Close();

            return result;
        }
        catch (Exception exception)
        {
            while ((exception is TargetInvocationException) && (exception.InnerException != null))
            {
                exception = exception.InnerException;
            }
            throw exception;
        }
    }

    /// <summary>
    /// Writes every map the view holds into one document: one element for each InputMapMode and
    /// OperationMode pair in enum order, followed by the child-focus and shape-focus maps.
    /// LoadAllInputMaps reads this layout back.
    /// </summary>
    public static bool SaveAllInputMaps(Stream stream, SpreadView view)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }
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

            // Every enum value written here must also be handled by ParseInputMapMode and
            // ParseOperationMode, otherwise loading this file applies that map through
            // ApplyInputMap and throws.
            foreach (InputMapMode mapMode in Enum.GetValues(typeof(InputMapMode)))
            {
                foreach (OperationMode operationMode in Enum.GetValues(typeof(OperationMode)))
                {
                    writer.WriteStartElement("InputMap");
                    writer.WriteAttributeString("Name", mapMode.ToString() + "_" + operationMode.ToString());
                    writer.WriteAttributeString("InputMapMode", mapMode.ToString());
                    writer.WriteAttributeString("OperationMode", operationMode.ToString());
                    WriteInputMap(writer, view.GetInputMap(mapMode, operationMode));
                    writer.WriteEndElement();
                }
            }

            // The two focus maps come after all mode maps and carry no mode attributes.
            writer.WriteStartElement("InputMap");
            writer.WriteAttributeString("Name", "WhenChildHasFocus");
            WriteInputMap(writer, view.GetInputMapWhenChildHasFocus());
            writer.WriteEndElement();

            writer.WriteStartElement("InputMap");
            writer.WriteAttributeString("Name", "WhenShapeHasFocus");
            WriteInputMap(writer, view.GetInputMapWhenShapeHasFocus());
            writer.WriteEndElement();

            writer.WriteEndElement();
            writer.WriteEndDocument();

        }
        catch (Exception exception)
        {
            while ((exception is TargetInvocationException) && (exception.InnerException != null))
            {
                exception = exception.InnerException;
            }
            throw exception;
        }
        finally
        {
            writer.Flush();
            writer.Close();
            Cursor.Current = current;
        }
        return true;
    }

    /// <summary>
    /// File wrapper for SaveAllInputMaps; any existing file is deleted first.
    /// </summary>
    public static bool SaveAllInputMapsToFile(string fileName, SpreadView view)
    {
        if (File.Exists(fileName))
        {
            File.Delete(fileName);
        }

        try
        {
            Stream stream = File.Open(fileName, FileMode.Create);
            bool result = SaveAllInputMaps(stream, view);
            stream.Close();

            return result;
        }
        catch (Exception exception)
        {
            while ((exception is TargetInvocationException) && (exception.InnerException != null))
            {
                exception = exception.InnerException;
            }
            throw exception;
        }
    }

    public static void LoadInputMapFile(string fileName, SpreadView view, bool loadMode, bool loadChildFocus, bool loadShapeFocus, InputMapMode mapMode, OperationMode operationMode)
    {
        // WhenAncestorOfFocused maps to the AncestorOfFocused scope, and any other value maps
        // to Focused.
        if (mapMode == InputMapMode.WhenAncestorOfFocused)
        {
            LoadInputMapFileWithScope(fileName, view, loadMode, loadChildFocus, loadShapeFocus, InputMapScope.AncestorOfFocused, operationMode);
        }
        else
        {
            LoadInputMapFileWithScope(fileName, view, loadMode, loadChildFocus, loadShapeFocus, InputMapScope.Focused, operationMode);
        }
    }

    /// <summary>
    /// Opens fileName read-only and loads from it with the given scope; the stream is closed in
    /// finally on success or failure, and errors are rethrown unchanged.
    /// </summary>
    public static void LoadInputMapFileWithScope(string fileName, SpreadView view, bool loadMode, bool loadChildFocus, bool loadShapeFocus, InputMapScope scope, OperationMode operationMode)
    {
        FileStream stream = null;
        try
        {
            stream = new FileStream(fileName, FileMode.Open, FileAccess.Read);

            LoadInputMapWithScope(stream, view, loadMode, loadChildFocus, loadShapeFocus, scope, operationMode);
            stream.Close();
        }
        catch (Exception)
        {
            throw;
        }
        finally
        {
            if (stream != null)
            {
                stream.Close();
            }
        }
    }

    /// <summary>
    /// Stream counterpart of LoadInputMapFile with the same mode-to-scope mapping; returns whatever
    /// LoadInputMapWithScope returns.
    /// </summary>
    public static bool LoadInputMap(Stream stream, SpreadView view, bool loadMode, bool loadChildFocus, bool loadShapeFocus, InputMapMode mapMode, OperationMode operationMode)
    {
        if (mapMode == InputMapMode.WhenAncestorOfFocused)
        {
            return LoadInputMapWithScope(stream, view, loadMode, loadChildFocus, loadShapeFocus, InputMapScope.AncestorOfFocused, operationMode);
        }
        return LoadInputMapWithScope(stream, view, loadMode, loadChildFocus, loadShapeFocus, InputMapScope.Focused, operationMode);
    }

    /// <summary>
    /// Parses the stream and applies the maps that the flags select. loadChildFocus and
    /// loadShapeFocus pick the named focus maps; loadMode picks mode maps whose OperationMode
    /// equals operationMode and whose InputMapMode fits scope. With all three flags false, every
    /// map in the file is applied. Returns true, or throws InvalidFileFormatException on any parse
    /// or apply failure or when there is no top-level InputMaps element.
    /// </summary>
    public static bool LoadInputMapWithScope(Stream stream, SpreadView view, bool loadMode, bool loadChildFocus, bool loadShapeFocus, InputMapScope scope, OperationMode operationMode)
    {
        XmlDocument document = new XmlDocument();
        // Null resolvers stop loading from fetching external entities or DTDs.
        document.XmlResolver = null;
        XmlTextReader reader = null;

        bool found = false;

        try
        {
            reader = new XmlTextReader(stream);
            reader.XmlResolver = null;
            document.Load(reader);
            InputMap map = null;
            // Only top-level nodes are scanned, so an InputMaps element nested deeper is not
            // found.
            for (int i = 0; i < document.ChildNodes.Count; i++)
            {
                XmlNode node = document.ChildNodes[i];
                if (node.Name == "InputMaps")
                {
                    found = true;
                    for (int j = 0; j < node.ChildNodes.Count; j++)
                    {
                        XmlNode mapNode = node.ChildNodes[j];
                        // Each child gets its own node reader, so ReadInputMap starts on that
                        // element and reads only its subtree.
                        XmlNodeReader nodeReader = new XmlNodeReader(mapNode);
                        map = ReadInputMap(nodeReader);
                        // Attributes missing from the element stay empty; ApplyInputMap treats
                        // empty mode names as the sign of a named focus map.
                        string operationModeName = string.Empty;
                        string inputMapModeName = string.Empty;
                        string mapName = string.Empty;
                        foreach (XmlAttribute attribute in mapNode.Attributes)
                        {
                            switch (attribute.Name)
                            {
                                case "Name":
                                    {
                                        mapName = attribute.Value;
                                        break;
                                    }
                                case "OperationMode":
                                    {
                                        operationModeName = attribute.Value;
                                        break;
                                    }
                                case "InputMapMode":
                                    {
                                        inputMapModeName = attribute.Value;
                                        break;
                                    }
                            }
                        }
                        // For the mode maps, the operation mode name is compared and the
                        // InputMapMode attribute must match the scope. With both scope bits set,
                        // both WhenFocused and WhenAncestorOfFocused maps are accepted.
                        if ((loadChildFocus && (mapName == "WhenChildHasFocus")) || ((loadShapeFocus && (mapName == "WhenShapeHasFocus")) || (loadMode && operationMode.ToString() == operationModeName && (scope == (InputMapScope.Focused | InputMapScope.AncestorOfFocused) || (scope == InputMapScope.AncestorOfFocused && inputMapModeName == "WhenAncestorOfFocused") || (scope == InputMapScope.Focused && inputMapModeName == "WhenFocused")))))
                        {
                            ApplyInputMap(mapName, inputMapModeName, operationModeName, map, view);

                            // A match returns at once, closing the reader. The exception is a mode
                            // map matched while both scope bits are set: scanning then continues,
                            // so the WhenFocused and WhenAncestorOfFocused maps for that operation
                            // mode can both be applied.
                            string name = Enum.GetName(typeof(OperationMode), operationMode);
                            if (reader == null || (loadMode && name == operationModeName && (scope == (InputMapScope.Focused | InputMapScope.AncestorOfFocused))))
                            {
                                continue;
                            }
                            document = null;
                            reader.Close();
                            return true;
                        }
                        // With no selection flags, every map is applied in file order, which is
                        // how LoadAllInputMaps restores a SaveAllInputMaps file.
                        if (!loadMode && !loadChildFocus && !loadShapeFocus)
                        {
                            ApplyInputMap(mapName, inputMapModeName, operationModeName, map, view);
                        }
                    }
                    continue;
                }
            }
        }

        catch
        {
            // Any failure while parsing or applying is replaced by a new
            // InvalidFileFormatException carrying the resource message, including one already
            // thrown by ApplyInputMap.
            document = null;
            if (reader != null)
            {
                reader.Close();
            }
            throw new InvalidFileFormatException(resources.GetString("message.LoadFileError"));
        }
        finally
        {
            document = null;
            if (reader != null)
            {
                reader.Close();
            }
            // found is set as soon as a top-level InputMaps element is seen. A document without
            // one throws here even though the try block finished, while a document whose maps
            // matched nothing still returns true.
            if (!found)
            {
                throw new InvalidFileFormatException(resources.GetString("message.LoadFileError"));
            }
        }

        return true;
    }

    /// <summary>
    /// Applies every map in the stream to the view; the scope and operation mode arguments have no
    /// effect because all selection flags are false.
    /// </summary>
    public static void LoadAllInputMaps(Stream stream, SpreadView view)
    {
        LoadInputMapWithScope(stream, view, false, false, false, InputMapScope.AncestorOfFocused | InputMapScope.Focused, OperationMode.Normal);
    }

    /// <summary>
    /// File counterpart of LoadAllInputMaps; every map in the file is applied.
    /// </summary>
    public static void LoadAllInputMapsFromFile(string fileName, SpreadView view)
    {
        LoadInputMapFileWithScope(fileName, view, false, false, false, InputMapScope.AncestorOfFocused | InputMapScope.Focused, OperationMode.Normal);
    }

    /// <summary>
    /// Routes a parsed map to the view. When either mode attribute is missing, the Name selects the
    /// child-focus or shape-focus setter, an empty Name throws, and any other name is ignored. With
    /// both mode attributes present, both are parsed and the map is set for that pair, throwing on
    /// unknown names.
    /// </summary>
    private static void ApplyInputMap(string mapName, string inputMapModeName, string operationModeName, InputMap map, SpreadView view)
    {
        if (string.IsNullOrEmpty(inputMapModeName) || string.IsNullOrEmpty(operationModeName))
        {
            if (string.IsNullOrEmpty(mapName))
            {
                throw new InvalidFileFormatException(resources.GetString("message.LoadFileError"));
            }
            if (mapName == "WhenChildHasFocus")
            {
                view.SetInputMapWhenChildHasFocus(map);
            }
            else if (mapName == "WhenShapeHasFocus")
            {
                view.SetInputMapWhenShapeHasFocus(map);
            }
            return;
        }
        InputMapMode inputMapMode = ParseInputMapMode(inputMapModeName);
        OperationMode operationMode = ParseOperationMode(operationModeName);
        view.SetInputMap(inputMapMode, operationMode, map);
    }

    /// <summary>
    /// Case-sensitive match on the names the save methods write from InputMapMode.ToString(); any
    /// other text throws InvalidFileFormatException.
    /// </summary>
    public static InputMapMode ParseInputMapMode(string name)
    {
        switch (name)
        {
            case "WhenAncestorOfFocused":
                return InputMapMode.WhenAncestorOfFocused;
            case "WhenFocused":
                return InputMapMode.WhenFocused;
            default:
                throw new InvalidFileFormatException(resources.GetString("message.LoadFileError"));
        }
    }

    /// <summary>
    /// Same rule for operation modes: "ReadOnly" gives OperationMode.ReadOnly, while "readonly"
    /// throws.
    /// </summary>
    public static OperationMode ParseOperationMode(string name)
    {
        switch (name)
        {
            case "ExtendedSelect":
                return OperationMode.ExtendedSelect;
            case "MultiSelect":
                return OperationMode.MultiSelect;
            case "Normal":
                return OperationMode.Normal;
            case "ReadOnly":
                return OperationMode.ReadOnly;
            case "RowMode":
                return OperationMode.RowMode;
            case "SingleSelect":
                return OperationMode.SingleSelect;
        }
        throw new InvalidFileFormatException(resources.GetString("message.LoadFileError"));
    }

    /// <summary>
    /// Writes the map's entries inside the element already open on writer, then its parent chain
    /// nested as Parent elements with the same layout. A null map is instead marked with
    /// IsNull="True" on that element. Always returns true.
    /// </summary>
    private static bool WriteInputMap(XmlTextWriter writer, InputMap map)
    {
        if (map == null)
        {
            writer.WriteAttributeString("IsNull", "True");
            return true;
        }
        // Each entry holds a Key element. KeyCode and Modifiers are written as integers only when
        // nonzero, KeyChar only when set, and OnKeyRelease always; ReadInputMap falls back to
        // defaults for omitted attributes.
        for (int i = 0; i < map.Keys().Length; i++)
        {
            Keystroke keystroke = map.Keys()[i];
            object action = map.FindMatchingAction(keystroke);
            writer.WriteStartElement("Entry");

            writer.WriteStartElement("Key");
            if (keystroke.KeyCode != 0)
            {
                writer.WriteAttributeString("KeyCode", ((int)keystroke.KeyCode).ToString());
            }
            if (keystroke.Modifiers != 0)
            {
                writer.WriteAttributeString("Modifiers", ((int)keystroke.Modifiers).ToString());
            }
            if (keystroke.KeyChar != '\0')
            {
                writer.WriteAttributeString("KeyChar", keystroke.KeyChar.ToString());
            }
            writer.WriteAttributeString("OnKeyRelease", XmlConvert.ToString(keystroke.OnKeyRelease));
            writer.WriteEndElement();

            // The action is saved as its ToString text, so on load it comes back from
            // DeserializeString rather than as the original object.
            FarPoint.Win.Serializer.SerializeString(action.ToString(), "Value", writer);
            writer.WriteEndElement();
        }
        // Parent is written after all entries, which ReadInputMap relies on because its nested
        // call reads to the end of the reader.
        if (map.Parent != null)
        {
            writer.WriteStartElement("Parent");
            WriteInputMap(writer, map.Parent);
            writer.WriteEndElement();
        }
        return true;
    }

    /// <summary>
    /// Rebuilds a map from the node the reader is on. An IsNull marker or an empty element gives
    /// null; otherwise it scans forward, turning each Entry into a keystroke-action pair and a
    /// Parent element into the parent map. The outer loop stops only when Read returns false, so a
    /// call consumes everything left in the reader.
    /// </summary>
    private static InputMap ReadInputMap(XmlNodeReader reader)
    {
        string isNullText;
        bool read;
        XmlNodeType type;

        isNullText = reader.GetAttribute("IsNull");
        // Only the exact text True, after trimming, counts as null.
        bool isNull = !string.IsNullOrEmpty(isNullText) && isNullText.Trim().Equals("True");
        if (isNull)
        {
            reader.ReadEndElement();
            return null;
        }
        var inputMap = new InputMap();
        read = true;
        bool entryDone = false;

        // An empty element has no entries, so null is returned rather than an empty map.
        if (reader.IsEmptyElement)
            return null;

        entryDone = false;
        while (true)
        {
            // read is set to false after a Parent call, so the node the reader sits on when that
            // call returns is examined before advancing.
            if (read)
            {
                if (!reader.Read())
                    break;
            }
            else
                read = true;

            type = reader.NodeType;
            switch (type)
            {
                case XmlNodeType.Element:
                    {
                        if (reader.Name.Equals("Entry"))
                        {
                            Keystroke keystroke;

                            {
                                object action = null;
                                // The inner loop ends at the first end tag it meets. Key is
                                // written as an empty element, which yields no end tag, so the
                                // entry ends at the next end tag after it.
                                entryDone = false;
                                keystroke = new Keystroke();
                                while (true)
                                {
                                    if (entryDone)
                                        break;
                                    else
                                    {
                                        if (read)
                                        {
                                            if (!reader.Read())
                                                break;
                                        }
                                        else
                                            read = true;
                                    }

                                    type = reader.NodeType;
                                    switch (type)
                                    {
                                        case XmlNodeType.Element:
                                            {
                                                if (reader.Name.Equals("Key"))
                                                {
                                                    Keys keyCode;
                                                    Keys modifiers;
                                                    keyCode = Keys.None;
                                                    modifiers = Keys.None;
                                                    char keyChar = '\0';
                                                    bool onKeyRelease = false;

                                                    while (reader.MoveToNextAttribute())
                                                    {
                                                        switch (reader.Name)
                                                        {
                                                            case "KeyCode":
                                                                {
                                                                    keyCode = (Keys)XmlConvert.ToInt32(reader.Value);
                                                                    break;
                                                                }
                                                            case "Modifiers":
                                                                {
                                                                    modifiers = (Keys)XmlConvert.ToInt32(reader.Value);
                                                                    break;
                                                                }
                                                            case "KeyChar":
                                                                {
                                                                    keyChar = XmlConvert.ToChar(reader.Value);
                                                                    break;
                                                                }
                                                            case "OnKeyRelease":
                                                                {
                                                                    onKeyRelease = XmlConvert.ToBoolean(reader.Value);
                                                                    break;
                                                                }
                                                        }
                                                    }
                                                    // A KeyChar keystroke takes precedence; KeyCode,
                                                    // Modifiers and OnKeyRelease read from the same Key
                                                    // element are then not used.
                                                    if (keyChar != '\0')
                                                    {
                                                        keystroke = new Keystroke(keyChar);
                                                    }
                                                    else
                                                    {
                                                        keystroke = new Keystroke(keyCode, modifiers, onKeyRelease);
                                                    }
                                                }
                                                break;
                                            }
                                        case XmlNodeType.EndElement:
                                            {
                                                entryDone = true;
                                                break;
                                            }
                                        case XmlNodeType.Text:
                                            {
                                                // The text node is handed to
                                                // Serializer.DeserializeString, and its result
                                                // becomes the entry's action.
                                                action = FarPoint.Win.Serializer.DeserializeString(reader);
                                                break;
                                            }
                                    }
                                }
                                // An entry with no text node gets no action and is left out of the
                                // map.
                                if (action != null)
                                {
                                    inputMap.PutMatching(keystroke, action);
                                }
                            }
                            break;
                        }
                        if (reader.Name.Equals("Parent"))
                        {
                            // The nested call reads through the rest of the reader, so anything
                            // after the Parent element belongs to the parent's scan.
                            inputMap.Parent = ReadInputMap(reader);
                            if (inputMap.Parent != null)
                            {
                                read = false;
                            }
                        }
                        break;
                    }

                case XmlNodeType.EndElement:
                    {
                        // End tags outside an entry only reset the flag; they do not end the map.
                        entryDone = false;
                        break;
                    }
            }
        }
        return inputMap;
    }

    /// <summary>
    /// Supplies the message.LoadFileError text for every InvalidFileFormatException raised in this
    /// class.
    /// </summary>
    private static ResourceManager resources = SpreadResources.p_ak;

}
