/*
 * Holds one picture for a workbook: an id, a name, an output ImageFormat (PNG unless changed), a
 * list of blip fill properties, and raw image data that may be an Image, a byte array or a Base64
 * string. Reading Stream passes that data through GetStream into a new MemoryStream, re-encoded in
 * Format. When there is no image data, Stream returns whatever was last assigned to it.
 */
using System;
using System.Collections.Generic;
using System.IO;

using FarPoint.Excel.EntityClassLibrary.DrawingML;
using System.ComponentModel;
using System.Drawing.Imaging;
using System.Drawing;

namespace FarPoint.Excel
{
    [CLSCompliant(false)]
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class Blip
    {
        private string _id;

        private string _name;

        private System.IO.Stream _stream;

        private ImageFormat _format = ImageFormat.Png;
        
        private List<CT_BlipFillProperties> _refProperties;

        /// <summary>
        /// Typed as object, but GetStream writes output only for an Image, a byte[] or a string,
        /// and writes nothing for any other type.
        /// </summary>
        private object _imageData;

        public ImageFormat Format
        {
            get {
                return _format;
            }
            set {
                _format = value;
            }
        }

        public string Id
        {
            get {
                return _id;
            }
            set {
                _id = value;
            }
        }

        public string Name
        {
            get {
                return _name;
            }
            set {
                _name = value;
            }
        }

        public object imageData
        {
            get {
                return _imageData;
            }
            set {
                _imageData = value;
            }
        }

        /// <summary>
        /// Writes the image data into the caller's stream, re-encoded in Format. A byte array is
        /// first loaded as an image file, and a string is Base64-decoded before that. Any exception
        /// is swallowed, so a failed conversion leaves the stream empty or partly written and
        /// raises no error.
        /// </summary>
        public void GetStream(ref System.IO.Stream memoryStream)
        {
            try {
                if (imageData is Image)
                {
                    ((Image)imageData).Save(memoryStream, Format);
                }
                if (imageData is byte[])
                {
                    Image image = Image.FromStream(new System.IO.MemoryStream((byte[])imageData));
                    image.Save(memoryStream, Format);
                }
                else if (imageData is String)
                {
                    Byte[] bytes = null;
                    bytes = Convert.FromBase64String((String)imageData);
                    Image image = Image.FromStream(new System.IO.MemoryStream(bytes));
                    image.Save(memoryStream, Format);
                }
            } catch
            { 
            }

        }

        public Stream Stream
        {
            get
            {
                // Each read with image data present builds a fresh stream and overwrites _stream,
                // so a value given to the setter is discarded in that case.
                if (imageData != null)
                {
                    try
                    {
                        
                        _stream = new System.IO.MemoryStream();
                        GetStream(ref _stream);
                    }
                    catch(Exception)
                    {
                        _stream = null;
                    }
                    return _stream;
                }
                else
                    return _stream;
            }
            set {
                _stream = value;
            }
        }

        /// <summary>
        /// Created on first read, so callers never get null and can add to the list directly.
        /// </summary>
        public List<CT_BlipFillProperties> RefProperties {
            get {
                if (_refProperties == null) {
                    _refProperties = new List<CT_BlipFillProperties>();
                }
                return _refProperties;
            }
        }
    }
}
