/*
 * A validation action that plays a sound when a cell value fails validation, plus a designer
 * editor for choosing the sound file. SoundNotify keeps a system sound type and an optional file
 * location. DoAction plays the file when a location is set and otherwise maps the type to a system
 * sound. Settings are saved through binary serialization and through XML elements that are written
 * only for non-default values. WavFileEditor is attached to SoundLocation so the property grid can
 * open a file dialog for it.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml;
using System.Media;
using System.Drawing.Design;
using System.Windows.Forms;

/// <summary>
/// Lets the user pick a wave file for a sound location.
/// </summary>
internal class WavFileEditor : UITypeEditor
{
    /// <summary>
    /// Opens a modal file dialog limited to .wav files, starting from the current value. On OK the
    /// chosen path becomes the new value; on any other result the base editor's result is returned,
    /// which for UITypeEditor is the unchanged value.
    /// </summary>
    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
        OpenFileDialog dialog = new OpenFileDialog();
        dialog.Filter = "Wav files|*.wav";
        dialog.Multiselect = false;
        // A null value casts to a null string without error.
        dialog.FileName = (string)value;
        if (dialog.ShowDialog() == DialogResult.OK)
        {
            return dialog.FileName;
        }
        return base.EditValue(context, provider, value);
    }

    /// <summary>
    /// Modal makes the property grid show an ellipsis button that calls EditValue.
    /// </summary>
    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
        return UITypeEditorEditStyle.Modal;
    }
}

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Plays a sound when an invalid value is entered.
    /// </summary>
    [Serializable]
    [DefaultProperty("SoundType")]
    [System.Drawing.ToolboxBitmap(typeof(RalraNo), "SoundNotify.png")]
    [TypeConverter(typeof(SoundNotifyConverter))]
    [ToolboxItem(false)]
    public class SoundNotify : ValidateActionBase
    {
        /// <summary>
        /// Works like the other notify converters: designer code creates the action with the
        /// parameterless constructor and then writes its properties.
        /// </summary>
        private class SoundNotifyConverter : InstanceDescriptorTypeConverter
        {
            public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type type)
            {
                if (type == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
                {
                    SoundNotify item = (SoundNotify)value;
                    return new System.ComponentModel.Design.Serialization.InstanceDescriptor(item.GetType().GetConstructor(Type.EmptyTypes), null, false);
                }
                return base.ConvertTo(context, culture, value, type);
            }
        }

        /// <summary>
        /// Starts at the enum's default value; the SoundType constructor goes through the setter,
        /// so an undefined value is refused there.
        /// </summary>
        private SystemSoundType _soundType;
        private const int _saveVersion = 1;
        /// <summary>
        /// Empty means no file, and DoAction then plays the system sound for _soundType.
        /// </summary>
        private string _soundLocation = "";

        /// <summary>
        /// SoundNotify constructor
        /// </summary>
        public SoundNotify()
        {
        }

        /// <summary>
        /// SoundNotify constructor
        /// </summary>
        /// <param name="soundType">The type of system sound to play.</param>
        public SoundNotify(SystemSoundType soundType)
        {
            SoundType = soundType;
        }

        /// <summary>
        /// SoundNotify constructor
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The streaming context.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1300:SpecifyMessageBoxOptions", Justification = "MessageBoxOptions Right used for Right To Left.")]
        public SoundNotify(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Keys mirror the ones GetObjectData writes; the base reads its own entries first
            // through base(info, context).
            int num = info.GetInt32("SoundNotify_saveVersion");
            _soundType = (SystemSoundType)info.GetValue("_soundType", typeof(SystemSoundType));
            _soundLocation = (string)info.GetValue("_soundLocation", typeof(string));
        }

        /// <summary>
        /// Serialization information.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("SoundNotify_saveVersion", _saveVersion);
            info.AddValue("_soundType", _soundType);
            info.AddValue("_soundLocation", _soundLocation);
        }


        #region Serialization

        /// <summary>
        /// Serialize object to XMLTextWriter. 
        /// </summary>
        /// <param name="w">Xml textwriter.</param>               
        /// <returns>Return true: serialized successfully</returns>
        public override bool Serialize(XmlTextWriter w)
        {
            // Elements are written only for non-default values, so an empty location and the
            // Asterisk type produce no element.
            base.Serialize(w);
            //<SoundLocation>My Documents</SoundLocation>
            if (!string.IsNullOrEmpty(_soundLocation))
                w.WriteElementString("SoundLocation", _soundLocation);
            //<SoundType>4</SoundType>
            if (_soundType != SystemSoundType.Asterisk)
                Serializer.SerializeEnum(_soundType, "SoundType", w);
            return true;
        }
        /// <summary>
        /// Get object from XML, deserialize. 
        /// </summary>                       
        /// <param name="r">XmlNodeReader.</param>               
        /// <returns>return true: deserialized successfully.</returns>
        public override bool Deserialize(XmlNodeReader r)
        {
            base.Deserialize(r);
            bool first =true;
            // Flags record which known element is open, so the text that follows goes to the
            // matching field; SoundType takes priority if both are set.
            bool useSoundType = false;
            bool useSoundLocation = false;
            if (r.IsEmptyElement)   // short cut
            {
                return true;  
            }
            // first stays true throughout, so every pass calls Read and the loop runs until the
            // reader has no more nodes.
            while (first ? r.Read() :true)
            {
                first = true;
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        if (r.Name.Equals("SoundType"))
                            useSoundType = true;
                        else if (r.Name.Equals("SoundLocation"))
                            useSoundLocation = true;
                        break;
                    case XmlNodeType.Text:
                        if (useSoundType)
                        {
                            // The text goes through Serializer.DeserializeEnumValue and is
                            // assigned to the field directly, so the setter's IsDefined check does
                            // not run on this path.
                            this._soundType = (SystemSoundType)Serializer.DeserializeEnumValue(r.Value, typeof(SystemSoundType));
                        }
                        else if (useSoundLocation)
                        {
                            this._soundLocation = r.Value;
                        }
                        break;
                    // A flag is cleared only by its own end tag.
                    case XmlNodeType.EndElement:
                        if (useSoundType && r.Name.Equals("SoundType"))
                            useSoundType = false;
                        else if (useSoundLocation && r.Name.Equals("SoundLocation"))
                            useSoundLocation = false;
                        break;
                }
            }
            return true;
        }
        #endregion

        /// <summary>
        /// Gets or sets a value that specifies the type of sound to play when an invalid value is entered.
        /// </summary>
        [DefaultValue(typeof(SystemSoundType), "Asterisk")]
        [FpDescription("pd:SoundNotify_SoundType")]
        public SystemSoundType SoundType
        {
            get
            {
                return _soundType;
            }
            set
            {
                // Only named SystemSoundType values pass; any other value throws
                // InvalidEnumArgumentException and keeps the old value.
                if (!Enum.IsDefined(typeof(SystemSoundType), value))
                {
                    throw new InvalidEnumArgumentException("SoundType",
                        Convert.ToInt32(value), typeof(SystemSoundType));
                }
                if (value != _soundType)
                {
                    _soundType = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the file name for the file that contains the sound.
        /// </summary>
        [DefaultValue("")]
        [Editor(typeof(WavFileEditor), typeof(UITypeEditor))]
        [FpDescription("pd:SoundNotify_SoundLocation")]
        public string SoundLocation
        {
            get
            {
                return _soundLocation;
            }
            set
            {
                // Any string, including null, is stored as given. DoAction treats null and empty
                // alike and only touches the file when it plays.
                _soundLocation = value;
            }
        }

        /// <summary>
        /// Retrives the system sound
        /// </summary>
        /// <param name="type"> One of the <see cref="SystemSoundType"/> enumeration values.</param>
        /// <returns>returns <see cref="SystemSound"/></returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily", Justification = "Avoid or hide the compiler warning for MessageBoxDefaultButton casting to uint.")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "System.Media.SystemSound.Play", Justification = "SR.Designer.SoundNoMatch doesn't exist at this time.")]
        private static SystemSound GetSystemSound(SystemSoundType type)
        {
            // Maps the five listed types to the matching SystemSounds members; any other value
            // yields null, which DoAction treats as nothing to play.
            switch (type)
            {
                case SystemSoundType.Asterisk:
                    return SystemSounds.Asterisk;
                case SystemSoundType.Beep:
                    return SystemSounds.Beep;
                case SystemSoundType.Exclamation:
                    return SystemSounds.Exclamation;
                case SystemSoundType.Hand:
                    return SystemSounds.Hand;
                case SystemSoundType.Question:
                    return SystemSounds.Question;
                default:
                    return null;
            }
        }


        /// <summary>
        /// Refers to <see cref="ValidateActionBase.DoAction"/>
        /// </summary>
        /// <param name="context">current validation action context.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "System.Media.SoundPlayer", Justification = "Thrown exceptions are already caught.")]
        protected override void DoAction(ValidateActionContext context)
        {
            // Plays only for a non-null context whose value is invalid; valid input makes no
            // sound.
            if (context != null && !context.IsValid)
            {
                // With no location, the system sound is used and the method returns, so no file is
                // tried.
                if (String.IsNullOrEmpty(SoundLocation))
                {
                    SystemSound sound = GetSystemSound(SoundType);
                    if (sound != null)
                    {
                        sound.Play();
                    }
                    return;
                }

                // Each call creates a new SoundPlayer with the location exactly as stored.
                SoundPlayer sp = new SoundPlayer(SoundLocation);
                try
                {
                    // Play loads the file if needed and plays it on a new thread. The three
                    // exceptions below are caught and ignored, so a missing, unreadable or
                    // slow-to-load file gives silence; other exception types still propagate.
                    sp.Play();
                }
                catch (FileNotFoundException)
                {
                    // this is not an available ../filelocation
                }

                catch (InvalidOperationException)
                {
                    // Means can not locate available sound.
                }
                catch (TimeoutException)
                {
                    // Loading wav more than 5 sec, to throw this.
                }
            }
        }
        
        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        public override ValidateActionBase Clone()
        {
            // Copies the type and the location onto the object from base.Clone; the location
            // string is immutable, so sharing its reference behaves like a copy.
            SoundNotify target = base.Clone() as SoundNotify;
            target._soundType = _soundType;
            target._soundLocation = _soundLocation;
            return target;
        }
    }
}
