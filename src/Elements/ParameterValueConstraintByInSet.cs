/*
 * Requires each value to be matched, by a member's own IsValueMatch, by some member of an allowed
 * set. When IsOptionalMatch is set, every value passes and so does an empty parameter. Members
 * come from ISetProviderService<T> when ServiceProviderName is set; otherwise they come from
 * Values, which XML serialization reaches through a concrete array property. GetDisplayValues
 * lists the same set as one KeyDescriptionTuple per member.
 */
using Talrotro.FunctionBuilder.Common.Tuples;
using Talrotro.FunctionBuilder.Metadata.Data.Interfaces;
using Talrotro.FunctionBuilder.Metadata.Elements.Interfaces;
using Talrotro.FunctionBuilder.Metadata.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Talrotro.FunctionBuilder.Metadata.Elements
{
  [XmlType(Namespace = "http://talrotro.com/schemas/functionbuilder")]
  [Serializable]
  public class ParameterValueConstraintByInSet<T> : ParameterValueConstraintBase<T>
  {
    [XmlIgnore]
    public List<IParameterValueMember<T>> Values { get; set; }

    [XmlElement]
    public bool IsOptionalMatch { get; set; }

    /// <summary>
    /// Mirrors Values for XmlSerializer, which cannot handle an interface-typed list. Members that
    /// are not ParameterValueMember&lt;T&gt; are dropped when it is read.
    /// </summary>
    [XmlArray]
    public ParameterValueMember<T>[] SerializableParameterValueMembers
    {
      get
      {
        if (this.Values == null)
          return null;
        return this.Values.OfType<ParameterValueMember<T>>().ToArray();
      }
      set
      {
        this.Values = value != null ? value.OfType<IParameterValueMember<T>>().ToList() : null;
      }
    }

    /// <summary>
    /// Adds one display entry per allowed member, taken from the provider when a provider name is
    /// set, otherwise from Values, if any.
    /// </summary>
    public override void GetDisplayValues(List<KeyDescriptionTuple> displayTuples, string parameterName, IParameterMetadata parameterMetadata, IFunctionData functionData)
    {
      if (this.GetRequiresServiceProvider())
      {
        ISetProviderService<T> serviceProvider;
        if (this.TryGetServiceProvider(out serviceProvider))
        {
          // The provider's set is fetched with the caller's functionData and copied to a list, and
          // then each member appends its own entry.
          serviceProvider.GetValuesOfSet(functionData).ToList().ForEach(v => v.GetDisplayValue(displayTuples));
          return;
        }
        throw new InvalidOperationException(string.Format("Failed to get service provider of type {0}", typeof (ISetProviderService<T>).Name));
      }
      this.Values?.ForEach(v => v.GetDisplayValue(displayTuples));
    }

    protected override bool IsValueMatch(T v, IFunctionData functionData = null)
    {
      IEnumerable<IParameterValueMember<T>> parameterValueMembers = null;
      // The set is fetched before IsOptionalMatch is checked, so an optional constraint with a
      // provider name still needs a provider that resolves.
      if (this.GetRequiresServiceProvider())
      {
        ISetProviderService<T> serviceProvider;
        if (this.TryGetServiceProvider(out serviceProvider))
          parameterValueMembers = serviceProvider.GetValuesOfSet(functionData);
        else
          throw new InvalidOperationException(string.Format("Failed to get service provider of type {0}", typeof (ISetProviderService<T>).Name));
      }
      else
        parameterValueMembers = this.Values;
      // With IsOptionalMatch false, one matching member is enough. For members 'Red' and 'Blue'
      // with string values, 'red' passes because string members compare case-insensitively, and
      // 'Green' fails.
      if (!this.IsOptionalMatch)
        return parameterValueMembers.Any(k => k.IsValueMatch(v));
      return true;
    }

    protected override bool IsValueMatch()
    {
      return this.IsOptionalMatch;
    }

    protected override ParameterValueConstraintAbstract CloneUp()
    {
      return new ParameterValueConstraintByInSet<T>();
    }

    public override object Clone()
    {
      ParameterValueConstraintByInSet<T> inSet = base.Clone() as ParameterValueConstraintByInSet<T>;
      if (inSet == null)
        throw new InvalidOperationException("Clone failed in ByInSet<T>");
      inSet.IsOptionalMatch = this.IsOptionalMatch;
      // An empty list gives the clone an empty list.
      if (this.Values != null)
        inSet.Values = new List<IParameterValueMember<T>>(this.Values.Select(v => (IParameterValueMember<T>) v.Clone()));
      return inSet;
    }
  }
}
