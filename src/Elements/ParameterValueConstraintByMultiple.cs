/*
 * Constraint passing numeric values that are a whole multiple of Multiple, computed in double
 * arithmetic. The parameterless test always fails, and Clone carries Multiple over.
 */
using System;
using System.Xml.Serialization;
using Talrotro.FunctionBuilder.Metadata.Data.Interfaces;

namespace Talrotro.FunctionBuilder.Metadata.Elements
{
    [Serializable]
    [XmlType(Namespace = "http://talrotro.com/schemas/functionbuilder")]
    public class ParameterValueConstraintByMultiple<T> : ParameterValueConstraintBase<T> where T : struct, IComparable
    {
        [XmlElement]
        public int Multiple { get; set; }

        protected override bool IsValueMatch(T v, IFunctionData functionData)
        {
            // For example, 12 with Multiple 4 gives 12 % 4 = 0 and matches, while 10 gives 2 and
            // does not. A Multiple of 0 yields NaN, so no value matches.
            return Convert.ToDouble(v) % Multiple == 0d;
        }

        protected override bool IsValueMatch()
        {
            return false;
        }

        protected override ParameterValueConstraintAbstract CloneUp()
        {
            return new ParameterValueConstraintByMultiple<T>();
        }

        public override object Clone()
        {
            if (!(base.Clone() is ParameterValueConstraintByMultiple<T> p)) throw new InvalidOperationException("Clone failed in ByMultiple");
            p.Multiple = Multiple;
            return p;
        }
    }
}
