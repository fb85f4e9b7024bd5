/*
 * Passes a value only when no member of an exclusion set matches it, and passes when there are no
 * values. The set comes from ISetProviderService<T> when ServiceProviderName is set. Otherwise it
 * comes from Values, which XML serialization reaches through a concrete array property.
 */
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
  public class ParameterValueConstraintByExSet<T> : ParameterValueConstraintBase<T>
  {
    [XmlIgnore]
    public List<IParameterValueMember<T>> Values { get; set; }

    /// <summary>
    /// XmlSerializer cannot handle the interface-typed Values list, so this array mirrors it.
    /// Members that are not ParameterValueMember&lt;T&gt; are dropped when it is read.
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

    protected override bool IsValueMatch(T v, IFunctionData functionData = null)
    {
      IEnumerable<IParameterValueMember<T>> parameterValueMembers = null;
      // The provider is asked for the set once per tested value, using the caller's functionData.
      // A provider that cannot be resolved throws rather than letting the value pass.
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
      return parameterValueMembers.All(k => !k.IsValueMatch(v));
    }

    protected override bool IsValueMatch()
    {
      return true;
    }

    protected override ParameterValueConstraintAbstract CloneUp()
    {
      return new ParameterValueConstraintByExSet<T>();
    }

    public override object Clone()
    {
      ParameterValueConstraintByExSet<T> exSet = base.Clone() as ParameterValueConstraintByExSet<T>;
      if (exSet == null)
        throw new InvalidOperationException("Clone failed in ByExSet<T>");
      // An empty or null Values list is not copied, so the clone keeps the Values it already has.
      if (this.Values != null && this.Values.Any())
        exSet.Values = new List<IParameterValueMember<T>>(this.Values.Select(v => (ParameterValueMember<T>) v.Clone()));
      return exSet;
    }
  }
}
