/*
 * Requires every value to be absent according to MetadataUtilityMethods.NoValue; a parameter with
 * no values passes.
 */
using Talrotro.FunctionBuilder.Metadata.Data.Interfaces;
using Talrotro.FunctionBuilder.Metadata.Utility;
using System;
using System.Xml.Serialization;

namespace Talrotro.FunctionBuilder.Metadata.Elements
{
  [XmlType(Namespace = "http://talrotro.com/schemas/functionbuilder")]
  [Serializable]
  public class ParameterValueConstraintByNoValue<T> : ParameterValueConstraintBase<T>
  {
    protected override bool IsValueMatch(T v, IFunctionData functionData)
    {
      return MetadataUtilityMethods.NoValue(v);
    }

    protected override bool IsValueMatch()
    {
      // The base class reaches this for null parameter data, for no converted values, and for
      // all-null values that could not be converted, so each of those cases passes.
      return true;
    }

    protected override ParameterValueConstraintAbstract CloneUp()
    {
      return new ParameterValueConstraintByNoValue<T>();
    }

    public override object Clone()
    {
      ParameterValueConstraintByNoValue<T> valueConstraintByNoValue = base.Clone() as ParameterValueConstraintByNoValue<T>;
      if (valueConstraintByNoValue == null)
        throw new InvalidOperationException("Clone failed in ByNoValue<T>");
      return valueConstraintByNoValue;
    }
  }
}
