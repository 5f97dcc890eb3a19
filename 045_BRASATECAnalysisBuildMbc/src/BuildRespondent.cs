/*
 * Holds one respondent's build data, including ID, weight, demographics and per-task design matrix
 * and responses. It reads and writes this data in a fixed binary layout. GetSerializedSize
 * predicts the byte count that Serialize writes. Deserialize reads the same layout back from a
 * memory-mapped view, starting at offset 0, and returns the number of bytes consumed. That return
 * value lets a caller step to the next record. All three methods must keep the same field order
 * and the same length prefixes.
 */
namespace BRASATEC.Analysis.Build.Mbc
{
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.IO.MemoryMappedFiles;

    using BRASATEC.Extensions.Core;
    using BRASATEC.Shared.SpecializedCollections;

    using System.Text;

    [ExcludeFromCodeCoverage]
    public class BuildRespondent : ISupportMemoryMappedFileSerialization
    {
        public string ID { get; set; }
        public double Weight { get; set; }
        public double[] Demographics { get; set; }
        public Task[] Tasks { get; set; }
        /// <summary>
        /// The size is computed once and cached with -1 meaning not yet computed, so it reflects
        /// the fields as they were at the first call.
        /// </summary>
        private long _serializedSize = -1;

        public BuildRespondent()
        {
            // Respondents are unweighted (weight 1) unless a weight is assigned.
            this.Weight = 1;
        }

        public long GetSerializedSize()
        {
            if (_serializedSize == -1)
            {
                // This is the int length prefix for the ID, followed by its UTF-8 bytes, not its
                // character count.
                long size = sizeof(int);
                size += Encoding.UTF8.GetByteCount(this.ID);
                size += sizeof(double);

                // demographics
                size += sizeof(int);
                if (Demographics != null)
                {
                    size += this.Demographics.Length * sizeof(double);
                }
                
                // tasks
                size += sizeof(int);

                if (this.Tasks != null)
                {
                    foreach (var task in this.Tasks)
                    {
                        // Each task stores its row count and column count before its data.
                        size += sizeof(int) + sizeof(int);
                        // For example, a task with 3 rows and 4 columns adds 8 + 3*4*8 + 3*8 = 128
                        // bytes.
                        size += task.X.RowCount() * task.X.ColumnCount() * sizeof(double);
                        size += task.Y.Length * sizeof(double);
                    }
                }

                _serializedSize = size;
            }

            return _serializedSize;
        }

        public void Serialize(BinaryWriter writer)
        {
            // The prefix is the UTF-8 byte length, which matches what GetSerializedSize counted.
            var idBytes = Encoding.UTF8.GetBytes(this.ID);
            writer.Write(idBytes.Length);
            writer.Write(idBytes);
            writer.Write(this.Weight);

            if (this.Demographics != null)
            {
                writer.Write(this.Demographics.Length);
                foreach (var d in this.Demographics)
                {
                    writer.Write(d);
                }
            }
            else
            {
                // Null demographics are written as a zero count. Deserialize turns a zero count
                // back into null, so an empty array also comes back as null.
                writer.Write(0);
            }

            if (this.Tasks != null)
            {
                writer.Write(this.Tasks.Length);
                foreach (var task in this.Tasks)
                {
                    var rows = task.X.RowCount();
                    writer.Write(rows);
                    var columns = task.X.ColumnCount();
                    writer.Write(columns);
                    for (int i = 0; i < rows; i++)
                    {
                        for (int j = 0; j < columns; j++)
                        {
                            writer.Write(task.X[i][j]);
                        }
                    }

                    // Y is written for as many entries as X has rows, so Y is expected to have one
                    // value per row.
                    for (int i = 0; i < rows; i++)
                    {
                        writer.Write(task.Y[i]);
                    }
                }
            }
            else
            {
                // Null tasks are written as a zero count and read back as null.
                writer.Write(0);
            }
        }

        /// <summary>
        /// Offsets are relative to the start of the view, so the accessor must begin at this
        /// respondent's first byte.
        /// </summary>
        public long Deserialize(MemoryMappedViewAccessor va)
        {
            long position = 0;
            // This prefix holds the UTF-8 byte count written by Serialize.
            int idCharCount = va.ReadInt32(position);
            position += sizeof(int);
            var idBytes = new byte[idCharCount];
            va.ReadArray<byte>(position, idBytes, 0, idCharCount);
            position += idCharCount;
            this.ID = Encoding.UTF8.GetString(idBytes);
            this.Weight = va.ReadDouble(position);
            position += sizeof(double);

            // demographics
            int demoCount = va.ReadInt32(position);
            position += sizeof(int);
            // A zero or negative count leaves Demographics null and reads no values.
            if (demoCount > 0)
            {
                this.Demographics = new double[demoCount];
                va.ReadArray<double>(position, this.Demographics, 0, demoCount);
                position += this.Demographics.Length * sizeof(double);
            }
            else
            {
                this.Demographics = null;
            }

            // tasks
            int taskCount = va.ReadInt32(position);
            position += sizeof(int);
            if (taskCount > 0)
            {
                this.Tasks = new Task[taskCount];
                for (int i = 0; i < taskCount; i++)
                {
                    this.Tasks[i] = new Task();
                    int rowCount = va.ReadInt32(position);
                    position += sizeof(int);
                    int columnCount = va.ReadInt32(position);
                    position += sizeof(int);
                    // X is filled one element at a time because its rows are separate arrays. Y is
                    // contiguous, so it is read in one block below.
                    this.Tasks[i].X = MatrixExtensions.AllocateMatrix<double>(rowCount, columnCount); 
                    this.Tasks[i].Y = new double[rowCount];
                    for (int j = 0; j < rowCount; j++)
                    {
                        for (int k = 0; k < columnCount; k++)
                        {
                            this.Tasks[i].X[j][k] = va.ReadDouble(position);
                            position += sizeof(double);
                        }
                    }

                    va.ReadArray<double>(position, this.Tasks[i].Y, 0, rowCount);
                    position += rowCount * sizeof(double);
                }
            }
            else
            {
                this.Tasks = null;
            }

            return position;
        }

        /// <summary>
        /// Holds one task, with one X row of coded values and one Y response per concept.
        /// </summary>
        public class Task
        {
            public double[][] X;
            public double[] Y;
        }
    }
}
