/*
 * Requires every value to be present according to MetadataUtilityMethods.HasValue; a parameter
 * with no values fails.
 */
using Talrotro.FunctionBuilder.Metadata.Data.Interfaces;
using Talrotro.FunctionBuilder.Metadata.Utility;
using System;
using System.Xml.Serialization;

namespace Talrotro.FunctionBuilder.Metadata.Elements
{
  [XmlType(Namespace = "http://talrotro.com/schemas/functionbuilder")]
  [Serializable]
  public class ParameterValueConstraintByHasValue<T> : ParameterValueConstraintBase<T>
  {
    protected override bool IsValueMatch(T v, IFunctionData functionData)
    {
      return MetadataUtilityMethods.HasValue(v);
    }

    /// <summary>
    /// The base class reaches this for null parameter data, for no converted values, and for
    /// all-null values that could not be converted, so each of those cases fails.
    /// </summary>
    protected override bool IsValueMatch()
    {
      return false;
    }

    protected override ParameterValueConstraintAbstract CloneUp()
    {
      return new ParameterValueConstraintByHasValue<T>();
    }

    public override object Clone()
    {
      ParameterValueConstraintByHasValue<T> constraintByHasValue = base.Clone() as ParameterValueConstraintByHasValue<T>;
      if (constraintByHasValue == null)
        throw new InvalidOperationException("Clone failed in ByHasValue<T>");
      return constraintByHasValue;
    }
  }
}
