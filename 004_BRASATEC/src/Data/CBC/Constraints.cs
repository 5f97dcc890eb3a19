/*
 * Models three kinds of design constraint under an abstract base that carries the comparator and a
 * kind tag. Each constructor sets Type. Because Type is not serialized, a deserialized object gets
 * it back from the parameterless constructor of the derived class that the XmlInclude attributes
 * let the serializer create. Import maps a raw three-number record onto a level or linear-zero
 * constraint.
 */
using System;

using System.Xml.Serialization;

namespace BRASATEC.Data.CBC
{
    [XmlInclude(typeof(LevelConstraint))]
    [XmlInclude(typeof(LinearZeroConstraint))]
    [XmlInclude(typeof(TwoLinearsConstraint))]
    public abstract class Constraint
    {
        //  Properties ...

        public ConstraintComparator Comparator { get; set; }

        /// <summary>
        /// Only constructors assign Type, so it matches the runtime class.
        /// </summary>
        [XmlIgnore]
        public ConstraintType Type { get; protected set; }

        /// <summary>
        /// A zero in the third field marks a linear-zero constraint. Example: (2, 1, 0) becomes
        /// attribute 2 with LessThan, and (2, 0, 0) becomes GreaterThan. Any other third
        /// field gives a level constraint with the three values taken as one-based.
        /// </summary>
        public static Constraint Import(int iField1, int iField2, int iField3)
        { 
            if (iField3 == 0)
            {
                return new LinearZeroConstraint(iField1, iField2 > 0 ? ConstraintComparator.LessThan : ConstraintComparator.GreaterThan);
            }
            return new LevelConstraint(iField1, iField2, iField3);
        }
    }

    /// <summary>
    /// Both constructors fix Comparator to GreaterThan, and ConstraintInfo's level accessors
    /// neither read nor change it. Attribute and levels are one-based.
    /// </summary>
    public class LevelConstraint : Constraint
    {
        //  Constructors ...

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

        //  Properties ...

        public int Attribute { get; set; }

        public int Level1 { get; set; }

        public int Level2 { get; set; }
    }

    /// <summary>
    /// The parameterless constructor leaves Comparator at the enum's default until the serializer
    /// or a caller sets it.
    /// </summary>
    public class LinearZeroConstraint : Constraint
    {
        //  Constructors ...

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

        //  Properties ...

        public int Attribute { get; set; }
    }

    /// <summary>
    /// Holds two one-based attribute numbers and a comparator; ConstraintInfo passes them in the
    /// order attribute 1, comparator, attribute 2.
    /// </summary>
    public class TwoLinearsConstraint : Constraint
    {
        //  Constructors ...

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

        //  Properties ...

        public int Attribute1 { get; set; }
        
        public int Attribute2 { get; set; }
    }
}
