/*
 * Holds one respondent's coded build data and stores it in a flat binary layout for memory-mapped
 * files. Serialize writes the layout, and Deserialize reads it back from offset 0 of a view
 * accessor. The layout is an int32 ID byte count and the UTF-8 ID, the double weight, an int32
 * demographic count and its doubles, an int32 task count, and then for each task an int32 column
 * count, the columns and the double response. GetSerializedSize computes the byte length of that
 * same layout.
 */
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Text;
using BRASATEC.Extensions.Core;
using BRASATEC.Shared.SpecializedCollections;

namespace BRASATEC.Analysis.Build.HbReg
{
    public class BuildRespondent : ISupportMemoryMappedFileSerialization
    {
        public string ID { get; set; }
        public double Weight { get; set; }
        public double[] Demographics { get; set; }
        public double[][] X { get; set; }
        public double[] Y { get; set; }

        public BuildRespondent()
        {
            Weight = 1.0;
        }

        /// <summary>
        /// -1 means not yet computed. The first call caches the size, so later changes to the
        /// properties are not reflected.
        /// </summary>
        private long _serializedSize = -1;

        public long GetSerializedSize()
        {
            if (_serializedSize == -1)
            {
                // With ID "A7" (2 bytes), no demographics and two tasks of 5 columns: 4 + 2 + 8 +
                // 4 + 4 + 2 × (4 + 40 + 8) = 126 bytes.
                long size = sizeof(int); // number of bytes in ID string
                size += Encoding.UTF8.GetByteCount(ID); // ID string
                size += sizeof(double); // Weight
                size += sizeof(int); // demographic length
                if (Demographics != null)
                {
                    size += Demographics.Length * sizeof(double); // Demographics proper
                }
                size += sizeof(int); // number of tasks
                foreach (var x in X)
                {
                    size += sizeof(int); // number of variables
                    size += x.Length * sizeof(double); // variables
                    size += sizeof(double); // response
                }
                _serializedSize = size; // Cache...
            }

            return _serializedSize;
        }

        public void Serialize(BinaryWriter writer)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(ID);
            writer.Write(bytes.Length);
            writer.Write(bytes);

            writer.Write(Weight);

            if (Demographics != null)
            {
                writer.Write(Demographics.Length);
                foreach (var d in Demographics)
                {
                    writer.Write(d);
                }
            }
            else
            {
                writer.Write(0);
            }

            // Y needs at least as many entries as X has rows; if either is null, a task count of 0
            // is written.
            if (X != null && Y != null)
            {
                writer.Write(X.RowCount());
                for (int i = 0; i < X.RowCount(); i++)
                {
                    var x = X[i];
                    int cols = x.Length;
                    writer.Write(cols);
                    for (int j = 0; j < cols; j++)
                    {
                        writer.Write(x[j]);
                    }
                    writer.Write(Y[i]);
                }
            }
            else
            {
                writer.Write(0);
            }
        }

        /// <summary>
        /// Returns the number of bytes consumed, so a caller can step to the next record. A stored
        /// count of 0 reads back as null, so an empty Demographics array or an empty task list
        /// round-trips to null.
        /// </summary>
        public long Deserialize(MemoryMappedViewAccessor va)
        {
            long position = 0;
            int idlen = va.ReadInt32(position);
            position += sizeof(int);
            byte[] idbytes = new byte[idlen];
            va.ReadArray(position, idbytes, 0, idlen);
            position += idlen;
            ID = Encoding.UTF8.GetString(idbytes);

            Weight = va.ReadDouble(position);
            position += sizeof(double);

            int demographiclen = va.ReadInt32(position);
            position += sizeof(int);
            if (demographiclen > 0)
            {
                Demographics = new double[demographiclen];
                va.ReadArray(position, Demographics, 0, demographiclen);
                position += Demographics.Length * sizeof(double);
            }
            else
            {
                Demographics = null;
            }

            int tasks = va.ReadInt32(position);
            position += sizeof(int);
            if (tasks > 0)
            {
                X = new double[tasks][];
                Y = new double[tasks];
                for (int i = 0; i < tasks; i++)
                {
                    int cols = va.ReadInt32(position);
                    position += sizeof(int);
                    X[i] = new double[cols];
                    va.ReadArray(position, X[i], 0, cols);
                    position += cols * sizeof(double);
                    Y[i] = va.ReadDouble(position);
                    position += sizeof(double);
                }
            }
            else
            {
                X = null;
                Y = null;
            }

            return position;
        }
    }
}
