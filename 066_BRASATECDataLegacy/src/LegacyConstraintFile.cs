/*
 * Reads a legacy constraint (.con) file through the IConFile reader into typed Constraint objects.
 * Read asks for the row count, fetches three integer fields per row and hands them to
 * Constraint.Import, which picks the concrete constraint type from those fields. Constraints
 * returns a new array built from the private list on each call. Of the three constraint classes,
 * Import only produces LinearZeroConstraint and LevelConstraint.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CoLegacyFileLib;

namespace BRASATEC.Data.Legacy
{
    public class LegacyConstraintFile
    {
        public Constraint[] Constraints
        {
            get
            {
                // A new array is built on each call, so changes to it do not alter the stored
                // list.
                return lstConstraints.ToArray();
            }
        }

        public static LegacyConstraintFile Read(string strFile)
        {
            // 1. Open the file for read and query the number of constraint rows.
            IConFile conFile = new CoConFileClass();
            conFile.OpenRead(strFile);

            LegacyConstraintFile file = new LegacyConstraintFile();

            // 2. Loop through each contraint value row, reading the constraint fields, and populating new Constraints array.
            int iRows = conFile.GetNumConstraints();
            // Rows are read in file order, so constraint i in the result corresponds to row i of
            // the file.
            for (int i = 0; i < iRows; i++)
            {
                int iField1 = 0, iField2 = 0, iField3 = 0;
                // The three fields start at zero and are filled by GetConstraint before being
                // decoded.
                conFile.GetConstraint(i, ref iField1, ref iField2, ref iField3);
                file.lstConstraints.Add(Constraint.Import(iField1, iField2, iField3));
            }

            conFile.Close();
            return file;
        }

        private List<Constraint> lstConstraints = new List<Constraint>();

        public enum ConstraintType
        {
            Level = 0,
            LinearZero = 1,
            TwoLinears = 2,
        }

        public enum ConstraintComparator
        {
            LessThan = 0,
            GreaterThan = 1,
        }

        public abstract class Constraint
        {
            public ConstraintComparator Comparator { get; set; }
            public ConstraintType Type { get; protected set; }

            /// <summary>
            /// A third field of zero selects a linear-zero constraint, otherwise a level
            /// constraint. For example, (3, 1, 0) gives LinearZero on attribute 3 with GreaterThan,
            /// (3, 0, 0) gives LessThan because the test is strictly greater than zero, and (2, 1,
            /// 4) gives Level with attribute 2, Level1 1, Level2 4.
            /// </summary>
            public static Constraint Import(int iField1, int iField2, int iField3)
            {
                if (iField3 == 0) return new LinearZeroConstraint(iField1, iField2 > 0 ? ConstraintComparator.GreaterThan : ConstraintComparator.LessThan);
                else return new LevelConstraint(iField1, iField2, iField3);
            }
        }

        /// <summary>
        /// Compares two levels of one attribute; both constructors fix the comparator to
        /// GreaterThan.
        /// </summary>
        public class LevelConstraint : Constraint
        {
            public int Attribute { get; set; }
            public int Level1 { get; set; }
            public int Level2 { get; set; }

            public LevelConstraint()
            {
                Type = ConstraintType.Level;
                Comparator = ConstraintComparator.GreaterThan;
            }
            public LevelConstraint(int iAtt, int iLev1, int iLev2)
            {
                Type = ConstraintType.Level;
                Comparator = ConstraintComparator.GreaterThan;

                Attribute = iAtt;
                Level1 = iLev1;
                Level2 = iLev2;
            }
        }

        /// <summary>
        /// Constrains a single attribute against zero, with the comparator taken from the sign of
        /// the second field on import.
        /// </summary>
        public class LinearZeroConstraint : Constraint
        {
            public int Attribute { get; set; }

            /// <summary>
            /// The parameterless constructor leaves Comparator at its default, LessThan.
            /// </summary>
            public LinearZeroConstraint()
            {
                Type = ConstraintType.LinearZero;
            }
            public LinearZeroConstraint(int iAtt, ConstraintComparator enumComparator)
            {
                Type = ConstraintType.LinearZero;

                Comparator = enumComparator;
                Attribute = iAtt;
            }
        }

        /// <summary>
        /// Compares two attributes with the given comparator.
        /// </summary>
        public class TwoLinearsConstraint : Constraint
        {
            public int Attribute1 { get; set; }
            public int Attribute2 { get; set; }

            public TwoLinearsConstraint()
            {
                Type = ConstraintType.TwoLinears;
            }
            public TwoLinearsConstraint(int iAtt1, ConstraintComparator enumComparator, int iAtt2)
            {
                Type = ConstraintType.TwoLinears;

                Comparator = enumComparator;
                Attribute1 = iAtt1;
                Attribute2 = iAtt2;
            }
        }
    }
}
