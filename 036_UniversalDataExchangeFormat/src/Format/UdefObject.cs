/*
 * Holds the description of a data exchange package (task codes, reporting period, encoding,
 * delimiter, row count and an ordered set of columns) and converts it to and from an XML
 * description through the generated datainfo types and XmlSerializer. An object comes either from
 * the public constructor followed by AddColumn calls, or from ReadDescription, which uses the
 * private constructor and sets the state itself. Both paths fill the column set and the KspCode
 * lookup together, so GetDataColumnByKspCodeOrNull finds each added column. CreateArchive then
 * packs the serialized description and the rows written by UdefRow.WriteData into one zip held in
 * memory.
 */
namespace UniversalDataExchangeFormat.Format
{
    using ICSharpCode.SharpZipLib.Zip;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.Serialization;
    using System.Text;
    using System.Xml.Serialization;
    using UniversalDataExchangeFormat.Serialization;

    public class UdefObject
    {
        #region Статические константы.

        /// <summary>
        /// Used when a description has no encoding value and by the public constructor; it is
        /// resolved with Encoding.GetEncoding, so the runtime must support this code page.
        /// </summary>
        public const string DefaultEncodingName = @"windows-1251";
        /// <summary>
        /// Delimiter used when a description omits it or leaves it empty; the public constructor
        /// also sets it.
        /// </summary>
        public const string DefaultColumnDataDelimeter = @"#";

        #endregion

        #region Поля.

        /// <summary>
        /// Columns in the order they were added; AddColumn numbers a new column from this count.
        /// </summary>
        private Set<UdefColumn> _columns;

        private string _fileName;

        private int _rowsCount;

        /// <summary>
        /// Lookup by KspCode, filled together with _columns; a duplicate KspCode makes
        /// Dictionary.Add throw ArgumentException.
        /// </summary>
        private Dictionary<string, UdefColumn> _columnKspCodeToColumnMap;
        #endregion

        #region Конструкторы.

        /// <summary>
        /// Used only by ReadDescription, which must create _columns and the lookup itself; without
        /// that, Columns and GetDataColumnByKspCodeOrNull would hit null.
        /// </summary>
        private UdefObject()
        { }

        #endregion

        #region Статические методы.

        /// <summary>
        /// Maps the object onto the generated datainfo tree and serializes it to destination as
        /// XML; the stream is written from its current position and is neither rewound nor closed.
        /// </summary>
        public static void WriteDescription(UdefObject source, Stream destination)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }
            if (destination == null)
            {
                throw new ArgumentNullException("destination");
            }

            // Each column keeps its stored Number, so the written n values match what AddColumn or
            // ReadDescription assigned.
            var dataColumns = new List<datainfoDataColumn>();
            foreach (var column in source.Columns)
            {
                dataColumns.Add(
                    new datainfoDataColumn
                    {
                        n = column.Number,
                        type = column.Type,
                        uid = column.Uid,
                        name = column.Name,
                        code = column.KspCode,
                        okei = column.OkeiCode,
                        okeiname = column.OkeiName,
                        cumulative = column.IsCummulative
                    });
            }

            // A null DataVersion is written as DateTime.MinValue with versionSpecified false,
            // which by the XmlSerializer Specified convention leaves the element out;
            // ReadDescription uses the same flag to restore null. The encoding is stored by
            // WebName, giving windows-1251 for the default.
            var datainfo = new datainfo
            {
                formatversion = source.FormatVersion,
                version = source.DataVersion ?? DateTime.MinValue,
                versionSpecified = source.DataVersion.HasValue,
                info = new datainfoInfo
                {
                    description = source.DataDescription,
                    task = new datainfoInfoTask
                    {
                        code = source.StatWorkCode, 
                        OKUD = source.Okud
                    },
                    period = new datainfoInfoPeriod
                    {
                        periodicity = source.PeriodNsiPeriodicity, 
                        year = source.PeriodYear, 
                        number = source.PeriodNsiCode, 
                        name = source.PeriodName
                    },
                    filename = source.FileName,
                    crc = new datainfoInfoCrc
                    {
                        algorithm = source.CrcAlgorithm
                    },
                    date = source.Date,
                    encoding = source.Encoding.WebName,
                    delimiter = source.Delimeter,
                    customparameters = source.CustomParameters,
                    rowcount = source.RowsCount
                },
                data = new datainfoData
                {
                    column = dataColumns.ToArray()
                }
            };
            var xmlSerializer = new XmlSerializer(typeof(datainfo));
            xmlSerializer.Serialize(destination, datainfo);
        }

        /// <summary>
        /// Rebuilds an object from an XML description as WriteDescription produces it; a root that
        /// is not datainfo, or a missing info or data element, raises SerializationException.
        /// </summary>
        public static UdefObject ReadDescription(Stream source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }
            var xmlSerializer = new XmlSerializer(typeof(datainfo));
            var datainfo = xmlSerializer.Deserialize(source) as datainfo;
            if (datainfo == null)
            {
                throw new SerializationException(@"Не удалось десериализиовать объект универсального формата обмена данными");
            }
            var datainfoInfo = datainfo.info;
            if (datainfoInfo == null)
            {
                throw new SerializationException(@"Не найден элемент data-info.info");
            }
            if (datainfo.data == null)
            {
                throw new SerializationException(@"Не найден элемент data-info.data");
            }
            // FileName goes through its setter, so a missing or blank filename throws
            // ArgumentException, and a negative rowcount throws ArgumentOutOfRangeException. An
            // empty encoding or delimiter falls back to windows-1251 or #.
            var udefObject = new UdefObject
            {
                FormatVersion = datainfo.formatversion,
                DataVersion = datainfo.versionSpecified ? new DateTime?(datainfo.version) : null,
                FileName = datainfo.info.filename,
                DataDescription = datainfoInfo.description,
                Date = datainfoInfo.date,
                Encoding = string.IsNullOrEmpty(datainfoInfo.encoding) ? Encoding.GetEncoding(DefaultEncodingName) : Encoding.GetEncoding(datainfoInfo.encoding),
                Delimeter = string.IsNullOrEmpty(datainfoInfo.delimiter) ? DefaultColumnDataDelimeter : datainfoInfo.delimiter,
                CustomParameters = datainfoInfo.customparameters,
                RowsCount = datainfoInfo.rowcount
            };
            // Missing task, period or crc elements leave those properties at null or 0 instead of
            // failing.
            if (datainfoInfo.task != null)
            {
                udefObject.StatWorkCode = datainfoInfo.task.code;
                udefObject.Okud = datainfoInfo.task.OKUD;
            }
            if (datainfoInfo.period != null)
            {
                udefObject.PeriodNsiPeriodicity = datainfoInfo.period.periodicity;
                udefObject.PeriodYear = datainfoInfo.period.year;
                udefObject.PeriodNsiCode = datainfoInfo.period.number;
                udefObject.PeriodName = datainfoInfo.period.name;
            }
            if (datainfoInfo.crc != null)
            {
                udefObject.CrcAlgorithm = datainfoInfo.crc.algorithm;
            }
            udefObject._columns = new Set<UdefColumn>();
            udefObject._columnKspCodeToColumnMap = new Dictionary<string, UdefColumn>();

            // Columns keep the n read from the file rather than being renumbered; DataType is
            // always String because the description carries no data type.
            foreach (var column in datainfo.data.column)
            {
                var dataColumn = new UdefColumn(column.n, column.code)
                {
                    DataType = UdefDataType.String,
                    Type = column.type,
                    Uid = column.uid,
                    Name = column.name,
                    OkeiCode = column.okei,
                    OkeiName = column.okeiname,
                    IsCummulative = column.cumulative
                };
                udefObject._columns.Add(dataColumn);
                udefObject._columnKspCodeToColumnMap.Add(dataColumn.KspCode, dataColumn);
            }
            return udefObject;
        }

        #endregion

        #region Конструкторы.

        /// <summary>
        /// Builds a description for writing: checks the arguments, starts an empty column set and
        /// sets the delimiter to # and the encoding to windows-1251. Without a period the period
        /// numbers stay 0 and PeriodName stays null.
        /// </summary>
        public UdefObject(string dataDescription, DateTime date, string fileName, int rowsCount, 
            string code = null, string okud = null, UdefPeriod period = null, string togsNumber = null)
        {
            if (string.IsNullOrEmpty(dataDescription))
            {
                throw new ArgumentException("dataDescription");
            }
            if (fileName == null)
            {
                throw new ArgumentException("fileName");
            }
            // Trimmed before the emptiness check, so a name made only of spaces is rejected.
            fileName = fileName.Trim();
            if (fileName == string.Empty)
            {
                throw new ArgumentException("fileName");
            }
            if (rowsCount < 0)
            {
                throw new ArgumentException("rowsCount");
            }

            _columns = new Set<UdefColumn>();
            _columnKspCodeToColumnMap = new Dictionary<string, UdefColumn>();
            DataDescription = dataDescription;
            Date = date;
            FileName = fileName;
            RowsCount = rowsCount;
            Okud = okud;
            StatWorkCode = code;
            if (period != null)
            {
                PeriodYear = period.Year;
                PeriodNsiPeriodicity = period.PeriodType;
                PeriodNsiCode = period.PeriodNumber;
                PeriodName = period.PeriodName;
            }
            // A togsNumber becomes the only custom parameter, so 12 gives TogsNumber=12; otherwise
            // CustomParameters stays null.
            if (!string.IsNullOrEmpty(togsNumber))
            {
                CustomParameters = "TogsNumber=" + togsNumber;
            }
            
            Delimeter = DefaultColumnDataDelimeter;
            Encoding = Encoding.GetEncoding(DefaultEncodingName);
        }

        /// <summary>
        /// Appends a column numbered one past the current count, so the first column gets 1 and the
        /// fourth gets 4. A KspCode already present makes Dictionary.Add throw ArgumentException,
        /// and a null one throws ArgumentNullException.
        /// </summary>
        public void AddColumn(columntype type, string kspCode, string uid = null,
            string name = null, UdefDataType dataType = UdefDataType.String, 
            string okeicode = null, string okeiName = null, bool isCummulative = false)
        {
            var dataColumn = new UdefColumn(_columns.Count + 1, kspCode)
            {
                Type = type,
                DataType = dataType,
                Uid = uid,
                Name = name,
                OkeiCode = okeicode,
                OkeiName = okeiName,
                IsCummulative = isCummulative
            };
            _columns.Add(dataColumn);
            _columnKspCodeToColumnMap.Add(dataColumn.KspCode, dataColumn);
        }

        #endregion

        #region Свойства.

        public string FormatVersion { get; private set; }

        public DateTime? DataVersion { get; private set; }

        public string DataDescription { get; private set; }

        /// <summary>
        /// Rejects null and whitespace-only names and stores the trimmed value, so " data.txt "
        /// becomes "data.txt"; the setter is public, so callers can rename after construction.
        /// </summary>
        public string FileName
        {
            get { return _fileName; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentException("FileName");
                }
                value = value.Trim();
                if (value == string.Empty)
                {
                    throw new ArgumentException("FileName");
                }
                _fileName = value;
            }
        }

        public DateTime Date { get; private set; }

        public Encoding Encoding { get; private set; }

        public string Delimeter { get; private set; }

        /// <summary>
        /// Public setter, so the count can be updated once the rows are known; a negative value
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public int RowsCount
        {
            get { return _rowsCount; }
            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("RowsCount");
                }
                _rowsCount = value;
            }
        }

        public IEnumerable<UdefColumn> Columns
        {
            get { return _columns; }
        }

        public int ColumnsCount
        {
            get { return _columns.Count; }
        }

        public string CrcAlgorithm { get; private set; }

        public string StatWorkCode { get; private set; }

        public string Okud { get; private set; }

        public int PeriodNsiPeriodicity { get; private set; }

        public int PeriodYear { get; private set; }

        public int PeriodNsiCode { get; private set; }

        public string PeriodName { get; private set; }

        /// <summary>
        /// Holds whatever ReadDescription took from customparameters, unchanged; the public
        /// constructor stores a string here.
        /// </summary>
        public object CustomParameters { get; private set; }

        #endregion

        #region Методы.

        /// <summary>
        /// Returns null when no column has this KspCode; a null kspCode makes TryGetValue throw
        /// ArgumentNullException.
        /// </summary>
        public UdefColumn GetDataColumnByKspCodeOrNull(string kspCode)
        {
            UdefColumn dataColumn;
            _columnKspCodeToColumnMap.TryGetValue(kspCode, out dataColumn);
            return dataColumn;
        }

        /// <summary>
        /// Writes one complete zip entry. Each '/', '&lt;' and '&gt;' in the name becomes '_', so
        /// "a/b.txt" is stored as "a_b.txt" and the slash does not create a folder.
        /// </summary>
        static void AddToArchive(ZipOutputStream zipStream, byte[] data, string name)
        {
            var validName = name.Replace('/', '_').Replace('>', '_').Replace('<', '_');
            ZipEntry entry = new ZipEntry(validName);
            zipStream.PutNextEntry(entry);
            zipStream.Write(data, 0, data.Length);
            zipStream.CloseEntry();
        }

        /// <summary>
        /// Returns the bytes of a zip with two entries: the XML description under FileName with its
        /// extension changed to xml, and the rows under FileName itself, so report.txt yields
        /// report.xml and report.txt.
        /// </summary>
        public byte[] CreateArchive(List<UdefRow> rows)
        {
            using (var memoryStream = new MemoryStream())
            {
                using (var zipOutputStream = new ZipOutputStream(memoryStream))
                {
                    // Описательная часть
                    using (var descriptionDataMemoryStream = new MemoryStream())
                    {
                        WriteDescription(this, descriptionDataMemoryStream);
                        AddToArchive(zipOutputStream, descriptionDataMemoryStream.ToArray(), Path.ChangeExtension(FileName, "xml"));
                    }
                    // Данные
                    using (var dataMemoryStream = new MemoryStream())
                    {
                        // rows must be a non-null list; it is copied to an array for WriteData.
                        UdefRow.WriteData(this, dataMemoryStream, rows.ToArray());
                        AddToArchive(zipOutputStream, dataMemoryStream.ToArray(), FileName);
                    }
                    // Finish writes the zip central directory before ToArray reads the buffer, so
                    // the returned bytes form a complete archive; a MemoryStream still returns its
                    // contents after it is closed.
                    zipOutputStream.Finish();
                    zipOutputStream.Close();
                    return memoryStream.ToArray();
                }
            }
        }

        #endregion
    }
}
