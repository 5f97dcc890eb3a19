/*
 * Rewrites a CSV file so that fields which parse as numbers under the source culture are
 * re-emitted in the destination culture, while all other fields are copied unchanged. Convert
 * pulls each row through ReadRecord, converts it field by field, and hands the array to
 * WriteRecord, which writes one UTF-8 output row per input row.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using CsvHelper;
using CsvHelper.Configuration;
using CsvHelper.Configuration.Attributes;
using System.Linq;
using System.Text;

namespace BRASATEC.Files.Csv.CultureConverter {
	public static class CsvFileCultureConverter {
		public static void Convert (string source, CultureInfo localeScource, string destination, CultureInfo localeDest) {
			StreamReader sourceStream = new StreamReader( source );
            CsvConfiguration config = new CsvConfiguration(localeScource);
            // With no header, the first line is read as data, so header text that does not parse
            // as a number passes through unchanged.
            config.HasHeaderRecord = false;
			using (var reader = new CsvReader(sourceStream, config)) 
			{
                
				var writer = new StreamWriter(destination, false, Encoding.UTF8);
				var csvConfig = new CsvConfiguration(localeDest);
				csvConfig.Encoding = Encoding.UTF8;
				using (var csvWrite = new CsvWriter (writer, csvConfig)) 
				{
					string[] field = reader.ReadRecord(localeScource);
					while (field != null){
						for(int i = 0; i<field.Length; i++){
							double cleanDouble;
							// NumberStyles.Number accepts group separators, so with pt-BR as the
							// source, "1.234,5" parses to 1234.5 and is written as "1234.5" under
							// en-US, dropping the grouping.
							if(!string.IsNullOrWhiteSpace(field[i]) && double.TryParse(field[i], NumberStyles.Number, localeScource, out cleanDouble))
							    field[i] = cleanDouble.ToString(localeDest);
						}
						// The string array is passed as the params object array, so each element
						// becomes one field.
						WriteRecord(csvWrite, field);
						field = reader.ReadRecord(localeScource);
					}
				}
			}
		}

        private static string[] ReadRecord(this CsvReader reader, CultureInfo locale) {
            // Null only at the end of the file; a read failure is passed on to the caller.
            if(!reader.Read()) 
                return null;
            var listfield = new List<string>();
            // The length is taken from the parser's raw record, so rows of differing widths keep
            // all of their columns.
            for(int i = 0;i<reader.Context.Parser.Record.Length; i++){
                var s = reader[i];
                if(s != null)
                    listfield.Add(s);
                else
                    listfield.Add(reader[i].ToString(locale));
            }
            return listfield.ToArray();
        }

		private static void WriteRecord(this CsvWriter writer, params object[] fields){
			foreach (var f in fields)
			{
				// Convert passes only strings here, so the string branch is the one that runs for
				// every field.
				if(f is int){
					var i = (int)f;
					writer.WriteField<int>(i);
				}
				else if(f is double){
					var d = (double)f;
					writer.WriteField<double>(d);
				}
				else if(f is string){
					writer.WriteField((f as string));
				}
				else{
					writer.WriteField(f.ToString()); 
				}
			}
			// The row is ended only after every field has been written.
			writer.NextRecord();
		}
	}
}
