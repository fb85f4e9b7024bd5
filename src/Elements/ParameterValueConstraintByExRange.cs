/*
 * Passes values that fall outside the inclusive span from MinValue to MaxValue, and passes when
 * there are no values; Clone copies both bounds.
 */
using Talrotro.FunctionBuilder.Metadata.Data.Interfaces;
using System;
using System.Xml.Serialization;

namespace Talrotro.FunctionBuilder.Metadata.Elements
{
  [XmlType(Namespace = "http://talrotro.com/schemas/functionbuilder")]
  [Serializable]
  public class ParameterValueConstraintByExRange<T> : ParameterValueConstraintBase<T> where T : IComparable, IComparable<T>
  {
    [XmlElement]
    public T MinValue { get; set; }

    [XmlElement]
    public T MaxValue { get; set; }

    protected override bool IsValueMatch(T v, IFunctionData functionData)
    {
      // A value below MinValue passes at once; otherwise it must exceed MaxValue. With MinValue 1
      // and MaxValue 10, the values 0 and 11 pass, while 1, 5 and 10 fail.
      if (v.CompareTo((object) this.MinValue) >= 0)
        return v.CompareTo((object) this.MaxValue) > 0;
      return true;
    }

    protected override bool IsValueMatch()
    {
      return true;
    }

    protected override ParameterValueConstraintAbstract CloneUp()
    {
      return new ParameterValueConstraintByExRange<T>();
    }

    public override object Clone()
    {
      ParameterValueConstraintByExRange<T> exRange = base.Clone() as ParameterValueConstraintByExRange<T>;
      if (exRange == null)
        throw new InvalidOperationException("Clone failed in ByExRange<T>");
      exRange.MinValue = this.MinValue;
      exRange.MaxValue = this.MaxValue;
      return exRange;
    }
  }
}
