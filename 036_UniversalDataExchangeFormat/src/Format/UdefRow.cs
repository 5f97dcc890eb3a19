using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UniversalDataExchangeFormat.Format
{
    /// <summary>
    /// Описывает одну строку УФОД
    /// </summary>
    public class UdefRow : IEnumerable<KeyValuePair<UdefColumn, object>>
    {
        /// <summary>
        /// Создает строку УФОД
        /// </summary>
        /// <param name="columns">Колонки УФОД файла</param>
        public UdefRow(IEnumerable<UdefColumn> columns)
        {
            // Two views of the same values: _sortedData enumerates by column Number, _indexedData
            // looks up by KspCode. A duplicate Number or a duplicate KspCode in columns makes Add
            // throw ArgumentException.
            this._sortedData = new SortedDictionary<UdefColumn, object>(new UdefColumnComparer());
            this._indexedData = new Dictionary<UdefColumn, object>(new UdefColumnEqualityComparer());
            foreach (var column in columns)
            {
                this._sortedData.Add(column, null);
                this._indexedData.Add(column, null);
            }
        }

        /// <summary>
        /// Колекция сгруппированных по колонкам данных упорядоченных по номеру колонки
        /// </summary>
        private readonly SortedDictionary<UdefColumn, object> _sortedData;

        /// <summary>
        /// Колекция сгруппированных по колонкам данных
        /// </summary>
        private readonly Dictionary<UdefColumn, object> _indexedData;

        public object TryGetValue(UdefColumn column)
        {
            // Returns null both for a column not in the row and for a column whose value is null.
            this._indexedData.TryGetValue(column, out object value);
            return value;
        }

        /// <summary>
        /// Возвращает данные поля по имени поля
        /// </summary>
        /// <param name="col">Имя поля</param>
        public object this[UdefColumn col]
        {
            get { return this._indexedData[col]; }
            // Both collections are assigned together so enumeration order and lookup always show
            // the same value.
            set { this._sortedData[col] = this._indexedData[col] = value; }
        }

        /// <summary>
        /// Записывает данные в УФОД файл
        /// </summary>
        /// <typeparam name="TRow">Преобразуемый тип</typeparam>
        /// <param name="udefObject">Объект описывающий данные УФОД</param>
        /// <param name="stream">Поток для записи данных</param>
        /// <param name="rows">Массив данных</param>
        /// <param name="converter">Конвертер, который необходимо использовать для конвертирования пользовательского формата данных,
        /// в массив строковых значений требуемых для корректной записи данных в файл УФОД</param>
        public static void WriteData<TRow>(UdefObject udefObject, Stream stream, TRow[] rows, UdefConverterInput<TRow> converter)
        {
            if (udefObject == null)
                throw new ArgumentNullException("udefObject");
            if (stream == null)
                throw new ArgumentNullException("stream");
            if (converter == null)
                throw new ArgumentNullException("converter");
            if (rows == null)
                throw new ArgumentException("rows");
            
            // Checked before the try, so a count mismatch surfaces as UdefException rather than
            // the wrapped exception below. It compares rows.Length, not the number of lines
            // actually written.
            CheckCount(udefObject, rows.Length);
            try
            {
                // Returning here leaves stream open and unwritten. Otherwise disposing the
                // StreamWriter also disposes stream.
                if (rows.Length == 0)
                    return;
                var position = 1;
                using (var writer = new StreamWriter(stream, udefObject.Encoding))
                {
                    foreach (var row in rows)
                    {
                        var convertedRow = converter(position++, row);
                        // An empty converted row writes nothing, but position still advances, so
                        // converter numbers follow the input array.
                        if (convertedRow.Length == 0)
                            continue;
                        var sb = new StringBuilder();
                        sb.Append(convertedRow[0]);
                        for (var x = 1; x < convertedRow.Length; x++)
                        {
                            sb.Append(udefObject.Delimeter);
                            sb.Append(convertedRow[x]);
                        }
                        // Rows are ended with Environment.NewLine, the same separator the reader
                        // splits on.
                        sb.Append(Environment.NewLine);
                        writer.Write(sb);
                    }
                }
            }
            catch (Exception e)
            {
                // Every failure inside, including converter exceptions, is wrapped with the
                // original as InnerException.
                throw new Exception("При сериализации данных УФОД возникла непредвиденная ошибка", e);
            }
        }

        /// <summary>
        /// Стандартный конвертирующий метод, который преобразует данные типа <see cref="UdefRow"/> в формат необходимый для корректной записи данных в файл УФОД
        /// </summary>
        /// <param name="rowNumber">Позиция строки</param>
        /// <param name="row">Массив данных</param>
        private static string[] UdefDefaultConverterinput(int rowNumber, UdefRow row)
        {
            var result = new List<string>();
            foreach (var value in row)
            {
                // Enumeration runs in column Number order, so fields are written in column order.
                result.Add(value.Key.FormatData(value.Value));
            }
            return result.ToArray();
        }

        /// <summary>
        /// Записывает данные в УФОД файл
        /// </summary>
        /// <param name="udefObject">Объект описывающий данные УФОД</param>
        /// <param name="stream">Поток для записи данных</param>
        /// <param name="rows">Массив данных</param>
        public static void WriteData(UdefObject udefObject, Stream stream, UdefRow[] rows)
        {
            WriteData<UdefRow>(udefObject, stream, rows, UdefDefaultConverterinput);
        }

        #region GetData

        /// <summary>
        /// Проверяет количество УФОД строк фактически переданных в файл данных с тем количеством данных которое описано в метаданных
        /// </summary>
        /// <param name="udefObject">Объект описывающий данные УФОД</param>
        /// <param name="rowsCount">Количество строк</param>
        private static void CheckCount(UdefObject udefObject, int rowsCount)
        {
            if (udefObject.RowsCount != rowsCount)
                throw new UdefException(
                    $"Количество строк указанное в описателе (метаданных) УФОД [{udefObject.RowsCount}] не соответствует количеству фактически переданных строк в данных УФОД [{rowsCount}]"
                );
        }

        /// <summary>
        /// Читает указанный УФОД файл данных, с фиксированным размером буфера равным 1МБ
        /// </summary>
        /// <param name="udefObject">Объект описывающий данные УФОД</param>
        /// <param name="streamProvider">Поток для чтения УФОД файла</param>
        private static IEnumerable<string> GetBufferedLineEnumerable(UdefObject udefObject, UdefDataStreamProvider streamProvider)
        {
            // прочитать весь указанный УФОД файл данных, с фиксированным размером буфера
            var source = streamProvider();
            var reader = new BinaryReader(source);
            try
            {
                var totalReadDataSize = 0L;
                var readData = reader.ReadBytes(1024 * 1024);
                totalReadDataSize += readData.Length;

                // Holds the unterminated tail of the previous chunk, so a line that crosses a 1 MB
                // boundary is joined before splitting.
                string restString = null;
                var decoder = udefObject.Encoding.GetDecoder();
                while (readData.Length != 0)
                {
                    var chars = new char[decoder.GetCharCount(readData, 0, readData.Length)];
                    decoder.GetChars(readData, 0, readData.Length, chars, 0, false);
                    var testString = new string(chars);
                    if (restString != null)
                        testString = restString + testString;

                    // Only Environment.NewLine ends a line. A lone line feed or carriage return
                    // stays inside the text.
                    var testStrings = testString.Split(new[] {Environment.NewLine}, StringSplitOptions.None);
                    for (var x = 0; x < testStrings.Length - 1; x++)
                        yield return testStrings[x];

                    // so the last element will always be a fragment testString
                    restString = testStrings[testStrings.Length - 1];

                    // retry once if reading fails
                    try
                    {
                        readData = reader.ReadBytes(1024 * 1024);
                    }
                    catch (Exception e1)
                    {
                        // Retry: open a new stream and re-read the bytes already consumed, to
                        // check they are still there and to position the reader after them.
                        // Math.Min shrinks the last request, so the loop reads exactly
                        // totalReadDataSize bytes, then asks for 0 and stops. If fewer bytes come
                        // back, the inner throw is caught and the original read error e1 is thrown
                        // instead.
                        try
                        {
                            // try another connection
                            source.Dispose();
                            reader.Close();
                            source = streamProvider();
                            reader = new BinaryReader(source);
                            // and see if the data is still available
                            var check = 0L;
                            byte[] checkBuffer;
                            do
                            {
                                checkBuffer = reader.ReadBytes((int) Math.Min(1024 * 1024L, totalReadDataSize - check));

                                check += checkBuffer.Length;
                            } while (checkBuffer.Length != 0);

                            if (totalReadDataSize != check)
                                throw;
                            // check is ok - retry read
                            readData = reader.ReadBytes(1024 * 1024);
                        }
                        catch
                        {
                            throw e1;
                        }
                    }
                        
                    // Kept as the byte offset already consumed, which the retry above depends on.
                    totalReadDataSize += readData.Length;
                }
                // Data ending with a line break leaves an empty tail here. It is filtered out as a
                // blank line by GetNotEmptyLineEnumerable.
                if (restString != null)
                    yield return restString;

                readData = null;
            }
            finally
            {
                // Runs when enumeration finishes or when the caller disposes the enumerator early,
                // including after a retry replaced source and reader.
                source.Dispose();
                reader.Close();
            }
        }

        /// <summary>
        /// Читает данные из УФОД файла и возвращает не пустые строки
        /// </summary>
        /// <param name="udefObject">Объект описывающий данные УФОД</param>
        /// <param name="streamProvider">Поток для чтения УФОД файла</param>
        private static IEnumerable<RawRow<string[]>> GetNotEmptyLineEnumerable(UdefObject udefObject, UdefDataStreamProvider streamProvider)
        {
            var position = 1;
            foreach (var line in GetBufferedLineEnumerable(udefObject, streamProvider))
            {
                if (line != null && line.Trim() != string.Empty)
                    yield return new RawRow<string[]>
                    {
                        Number = position,
                        Value = line.Split(new[] { udefObject.Delimeter }, StringSplitOptions.None)
                    };
                // Counts blank lines too, so Number is the physical line number, not the row
                // index.
                position++;
            }
        }

        /// <summary>
        /// Читает данные из УФОД файла и возвращает строки имеющие необходимое количество данных с учетом символов разделительных новые строки в данных УФОД
        /// </summary>
        /// <param name="udefObject">Объект описывающий данные УФОД</param>
        /// <param name="streamProvider">Поток для чтения УФОД файла</param>
        private static IEnumerable<string[]> GetSplittedLineEnumerable(UdefObject udefObject, UdefDataStreamProvider streamProvider)
        {
            using (var tmpDataEn = GetNotEmptyLineEnumerable(udefObject, streamProvider).GetEnumerator())
            {
                while (tmpDataEn.MoveNext())
                {
                    var rowNumber = tmpDataEn.Current.Number;
                    var rowData = tmpDataEn.Current.Value;
                    string[] tmpData;
                    // A row with fewer fields than ColumnsCount is taken to contain a line break
                    // inside its last value. The next non-empty line is glued on with
                    // Environment.NewLine, and its first field continues that value. Example with
                    // ColumnsCount 3: "a;b" then "c;d" gives ["a", "b" + NewLine + "c", "d"].
                    while (rowData.Length < udefObject.ColumnsCount && tmpDataEn.MoveNext())
                    {
                        tmpData = tmpDataEn.Current.Value;
                        rowData[rowData.Length - 1] = rowData[rowData.Length - 1] + Environment.NewLine + tmpData[0]; // склеиваем последний элемент старой со следующей строкой
                        var updatedRowData = new string[rowData.Length + tmpData.Length - 1];
                        Array.Copy(rowData, updatedRowData, rowData.Length);
                        Array.Copy(tmpData, 1, updatedRowData, rowData.Length, tmpData.Length - 1); // добавляем следующую строку без первого элемента, который находится в последней слоной для текущей
                        rowData = updatedRowData;
                    }
                    // Too many fields, or too few at end of data, fails with the physical line
                    // number at which the row started.
                    if (rowData.Length != udefObject.ColumnsCount)
                        throw
                            new UdefException(
                                $"В ходе чтения файла данных УФОД [{udefObject.FileName}] была получена строка, которая имеет некорректное количество столбцов. Начальное количество столбцов: [{udefObject.ColumnsCount}]. Текущее количество столбцов: [{rowData.Length}]. Номер строки, которая содержит ошибку: [{rowNumber}]. Содержимое строки: [{string.Join(udefObject.Delimeter, rowData)}]"
                            );
                    yield return rowData;
                }
            }
        }

        /// <summary>
        /// Читает УФОД данные из файла не грузя их в память, и преобразует их в пользовательский тип используя указанный конвертер
        /// </summary>
        /// <typeparam name="TRow">Тип в который будут преобразованы данные</typeparam>
        /// <param name="udefObject">Объект описывающий данные УФОД</param>
        /// <param name="streamProvider">Поток для чтения УФОД файла</param>
        /// <param name="converter">Конвертер, который будет использоваться для конвертации данных из УФОД файла в требуемы формат</param>
        public static IEnumerable<TRow> GetDataEnumerable<TRow>(UdefObject udefObject, UdefDataStreamProvider streamProvider, UdefConverterOutput<TRow> converter)
        {
            if (udefObject == null)
                throw new ArgumentNullException("udefObject");
            if (streamProvider == null)
                throw new ArgumentNullException("streamProvider");
            if (converter == null)
                throw new ArgumentNullException("converter");
            // The data is read twice. The first pass counts rows so CheckCount can fail before any
            // row reaches the caller. streamProvider must therefore return a new stream positioned
            // at the start on every call. As this is an iterator, the argument checks above only
            // run on the first MoveNext.
            var rowsCount = 0;
            foreach (var _ in GetSplittedLineEnumerable(udefObject, streamProvider))
                rowsCount++;

            CheckCount(udefObject, rowsCount);
            var position = 1;
            foreach (var row in GetSplittedLineEnumerable(udefObject, streamProvider))
                yield return converter(position++, row);
        }

        /// <summary>
        /// Читает УФОД данные из файла не грузя их в память
        /// </summary>
        /// <param name="udefObject">Объект описывающий данные УФОД</param>
        /// <param name="streamProvider">Поток для чтения УФОД файла</param>
        public static IEnumerable<UdefRow> GetDataEnumerable(UdefObject udefObject, UdefDataStreamProvider streamProvider)
        {
            return
                GetDataEnumerable(udefObject, streamProvider, (rowNumber, splittedRow) =>
                {
                    var row = new UdefRow(udefObject.Columns);
                    foreach (var column in udefObject.Columns)
                        row[column] = splittedRow[column.Number - 1];
                    return row;
                });
        }

        #endregion GetData

        public IEnumerator<KeyValuePair<UdefColumn, object>> GetEnumerator()
        {
            return this._sortedData.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this._sortedData.GetEnumerator();
        }

        #region Вложенные классы

        /// <summary>
        /// Pairs split fields with the physical line number they came from, for error messages.
        /// </summary>
        private struct RawRow<T>
        {
            public int Number;
            public T Value;
        }

        private class UdefColumnComparer : IComparer<UdefColumn>
        {
            public int Compare(UdefColumn x, UdefColumn y)
            {
                // Orders columns by ascending Number. Equal Numbers count as the same key in
                // _sortedData.
                return x.Number - y.Number;
            }
        }

        private class UdefColumnEqualityComparer : IEqualityComparer<UdefColumn>
        {
            public bool Equals(UdefColumn x, UdefColumn y)
            {
                // Columns are identified by KspCode only, so two column objects with the same
                // KspCode address one value.
                return x.KspCode == y.KspCode;
            }

            public int GetHashCode(UdefColumn obj)
            {
                return obj.KspCode.GetHashCode();
            }
        }

        #endregion Вложенные классы
    }
}
