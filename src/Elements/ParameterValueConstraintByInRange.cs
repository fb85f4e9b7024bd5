/*
 * Passes values within MinValue to MaxValue, with both ends included, and fails when there are no
 * values; Clone copies both bounds.
 */
using Talrotro.FunctionBuilder.Metadata.Data.Interfaces;
using System;
using System.Xml.Serialization;

namespace Talrotro.FunctionBuilder.Metadata.Elements
{
  [XmlType(Namespace = "http://talrotro.com/schemas/functionbuilder")]
  [Serializable]
  public class ParameterValueConstraintByInRange<T> : ParameterValueConstraintBase<T> where T : IComparable, IComparable<T>
  {
    [XmlElement]
    public T MinValue { get; set; }

    [XmlElement]
    public T MaxValue { get; set; }

    protected override bool IsValueMatch(T v, IFunctionData functionData)
    {
      // Both comparisons must hold. With MinValue 1 and MaxValue 10, the values 1 and 10 pass,
      // while 0 and 11 fail.
      if (v.CompareTo((object) this.MinValue) >= 0)
        return v.CompareTo((object) this.MaxValue) <= 0;
      return false;
    }

    protected override bool IsValueMatch()
    {
      // Returning false makes a parameter without values fail this constraint.
      return false;
    }

    protected override ParameterValueConstraintAbstract CloneUp()
    {
      return new ParameterValueConstraintByInRange<T>();
    }

    public override object Clone()
    {
      ParameterValueConstraintByInRange<T> inRange = base.Clone() as ParameterValueConstraintByInRange<T>;
      if (inRange == null)
        throw new InvalidOperationException("Clone failed in ByInRange<T>");
      inRange.MinValue = this.MinValue;
      inRange.MaxValue = this.MaxValue;
      return inRange;
    }
  }
}
