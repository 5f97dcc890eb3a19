// Stand-in for the legacy file COM library's choice file class, which reads and writes the choice
// data files of the old choice-based conjoint tools (.cho: one response per concept, usually 1 for
// the chosen concept; .chs: the same layout with constant sum allocations). The stand-in's layout,
// whitespace-separated numbers, blank lines ignored:
//
//   <none option 0 not present | 1 present | 2 dual response> <constant sum 0 | 1>
//   for each respondent:
//     <respondent number> <tasks> <attributes> <count of respondent values> <respondent values...>
//     for each task:
//       <concepts> <dual-response none answer> <subclass> <group>
//       for each concept: <level value of each attribute...> <response>
using System;
using System.Collections.Generic;
using System.Linq;

namespace CoLegacyFileLib
{
    public class CoChoiceFileClass
    {
        private class TaskRecord
        {
            public int Concepts;
            public int Attributes;
            public double[] Values;
            public double[] Ratings;
            public ENUM_LEGACY_DUAL_NONE_RESPONSE DualResponse;
            public int SubClass;
            public int Group;
        }

        private LegacyTextReader reader;
        private LegacyTextWriter writer;
        private bool bHeaderWritten;
        private ENUM_LEGACY_NONE_OPTION enumNoneOption = ENUM_LEGACY_NONE_OPTION.NotPresent;
        private bool bConstantSum;

        private int iRespNum;
        private double[] adRespValues;
        private int iTasks;
        private int iAttributes;
        private readonly List<TaskRecord> lstTasks = new List<TaskRecord>();

        public void OpenRead(string strFile)
        {
            reader = new LegacyTextReader(strFile);
            string[] header = reader.NextFields();
            if (header == null || header.Length < 2) throw reader.Malformed(header == null ? string.Empty : string.Join(" ", header));
            enumNoneOption = (ENUM_LEGACY_NONE_OPTION)reader.ToInt(header[0]);
            bConstantSum = reader.ToInt(header[1]) != 0;
        }

        public void CreateNew(string strFile, ENUM_LEGACY_FILE_ENCODING enumEncoding, ENUM_LEGACY_FILE_LINEFEED enumLinefeed)
        {
            writer = new LegacyTextWriter(strFile, enumEncoding, enumLinefeed);
            bHeaderWritten = false;
        }

        public void SetConstantSumData(bool bConstantSumData)
        {
            bConstantSum = bConstantSumData;
        }

        public ENUM_LEGACY_NONE_OPTION GetNoneOption()
        {
            return enumNoneOption;
        }

        public void SetNoneOption(ENUM_LEGACY_NONE_OPTION enumOption)
        {
            enumNoneOption = enumOption;
        }

        /// <summary>
        /// Reads the next respondent with all of its tasks; false at the end of the file. The tasks
        /// are then fetched one by one with GetTask.
        /// </summary>
        public bool ReadNextRespondent(ref int iRespondent, ref double[] adValues, ref int iNumTasks, ref int iNumAttributes)
        {
            string[] fields = reader.NextFields();
            if (fields == null) return false;
            if (fields.Length < 4) throw reader.Malformed(string.Join(" ", fields));

            iRespondent = reader.ToInt(fields[0]);
            iNumTasks = reader.ToInt(fields[1]);
            iNumAttributes = reader.ToInt(fields[2]);
            int iNumValues = reader.ToInt(fields[3]);
            if (fields.Length != 4 + iNumValues) throw reader.Malformed(string.Join(" ", fields));
            adValues = fields.Skip(4).Select(reader.ToDouble).ToArray();

            lstTasks.Clear();
            for (int i = 0; i < iNumTasks; i++)
            {
                string[] taskFields = reader.NextFields();
                if (taskFields == null || taskFields.Length != 4) throw reader.Malformed(taskFields == null ? "end of file" : string.Join(" ", taskFields));
                TaskRecord task = new TaskRecord();
                task.Concepts = reader.ToInt(taskFields[0]);
                task.DualResponse = (ENUM_LEGACY_DUAL_NONE_RESPONSE)reader.ToInt(taskFields[1]);
                task.SubClass = reader.ToInt(taskFields[2]);
                task.Group = reader.ToInt(taskFields[3]);
                task.Attributes = iNumAttributes;
                task.Values = new double[task.Concepts * iNumAttributes];
                task.Ratings = new double[task.Concepts];
                for (int c = 0; c < task.Concepts; c++)
                {
                    string[] conceptFields = reader.NextFields();
                    if (conceptFields == null || conceptFields.Length != iNumAttributes + 1) throw reader.Malformed(conceptFields == null ? "end of file" : string.Join(" ", conceptFields));
                    for (int a = 0; a < iNumAttributes; a++) task.Values[c * iNumAttributes + a] = reader.ToDouble(conceptFields[a]);
                    task.Ratings[c] = reader.ToDouble(conceptFields[iNumAttributes]);
                }
                lstTasks.Add(task);
            }
            return true;
        }

        /// <summary>
        /// Gives one task of the respondent last read: the level values concept by concept (one per
        /// attribute) and one response per concept. The arrays are copies.
        /// </summary>
        public void GetTask(int iTask, ref int iNumConcepts, ref int iNumAttributes, ref double[] adValues, ref double[] adRatings,
            ref ENUM_LEGACY_DUAL_NONE_RESPONSE enumDualResponse, ref int iSubClass, ref int iGroup)
        {
            TaskRecord task = lstTasks[iTask];
            iNumConcepts = task.Concepts;
            iNumAttributes = task.Attributes;
            adValues = (double[])task.Values.Clone();
            adRatings = (double[])task.Ratings.Clone();
            enumDualResponse = task.DualResponse;
            iSubClass = task.SubClass;
            iGroup = task.Group;
        }

        /// <summary>
        /// Starts a respondent to write; its tasks follow with PrepTask and AddRespondent writes it.
        /// </summary>
        public void PrepRespondent(int iRespondent, ref double[] adValues, int iNumTasks, int iNumAttributes)
        {
            iRespNum = iRespondent;
            adRespValues = adValues == null ? new double[0] : (double[])adValues.Clone();
            iTasks = iNumTasks;
            iAttributes = iNumAttributes;
            lstTasks.Clear();
        }

        public void PrepTask(int iNumConcepts, int iNumAttributes, ref double[] adValues, ref double[] adRatings,
            ENUM_LEGACY_DUAL_NONE_RESPONSE enumDualResponse, int iSubClass, int iGroup)
        {
            lstTasks.Add(new TaskRecord
            {
                Concepts = iNumConcepts,
                Attributes = iNumAttributes,
                Values = (double[])adValues.Clone(),
                Ratings = (double[])adRatings.Clone(),
                DualResponse = enumDualResponse,
                SubClass = iSubClass,
                Group = iGroup
            });
        }

        public void AddRespondent()
        {
            if (lstTasks.Count != iTasks) throw new InvalidOperationException(string.Format("Respondent {0} was given {1} tasks but announced {2}.", iRespNum, lstTasks.Count, iTasks));
            WriteHeader();

            List<object> fields = new List<object> { iRespNum, iTasks, iAttributes, adRespValues.Length };
            fields.AddRange(adRespValues.Cast<object>());
            writer.WriteFields(fields);
            foreach (TaskRecord task in lstTasks)
            {
                writer.WriteFields(new object[] { task.Concepts, (int)task.DualResponse, task.SubClass, task.Group });
                for (int c = 0; c < task.Concepts; c++)
                {
                    List<object> concept = new List<object>();
                    for (int a = 0; a < task.Attributes; a++) concept.Add(task.Values[c * task.Attributes + a]);
                    concept.Add(task.Ratings[c]);
                    writer.WriteFields(concept);
                }
            }
            lstTasks.Clear();
        }

        public void Close()
        {
            if (writer != null)
            {
                WriteHeader();
                writer.Close();
                writer = null;
            }
            if (reader != null)
            {
                reader.Close();
                reader = null;
            }
        }

        private void WriteHeader()
        {
            if (bHeaderWritten) return;
            writer.WriteFields(new object[] { (int)enumNoneOption, bConstantSum });
            bHeaderWritten = true;
        }
    }
}
