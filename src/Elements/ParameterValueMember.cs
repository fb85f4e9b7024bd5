/*
 * Describes one member of a constraint's value set: a primary value, optional synonyms, an
 * optional regex and display details. IsValueMatch decides whether a tested value belongs to the
 * member, and GetDisplayValue turns the display details into a KeyDescriptionTuple. The public
 * properties carry XmlElement attributes, and setting RegexTestString compiles the regex,
 * including during deserialization.
 */
using Talrotro.FunctionBuilder.Common.Enumerations;
using Talrotro.FunctionBuilder.Common.Tuples;
using Talrotro.FunctionBuilder.Metadata.Elements.Interfaces;
using Talrotro.FunctionBuilder.Metadata.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

namespace Talrotro.FunctionBuilder.Metadata.Elements
{
  public class ParameterValueMember<T> : ICloneable, IParameterValueMember<T>
  {
    /// <summary>
    /// Compiled by the RegexTestString setter. When it is non-null, it alone decides a match
    /// against the value's text, and the primary and synonym values are not compared.
    /// </summary>
    private Regex _regexTest;
    private string _regexTestString;

    public ParameterValueMember()
    {
    }

    /// <summary>
    /// The value's text becomes both DisplayName and ShortDescription.
    /// </summary>
    public ParameterValueMember(T primaryValue)
      : this(primaryValue, primaryValue.ToString())
    {
    }

    /// <summary>
    /// synonymValues is copied into a new list and must not be null.
    /// </summary>
    public ParameterValueMember(T primaryValue, IEnumerable<T> synonymValues)
    {
      this.PrimaryValue = primaryValue;
      this.DisplayName = primaryValue != null ? primaryValue.ToString() : string.Empty;
      this.SynonymValues = new List<T>(synonymValues);
    }

    public ParameterValueMember(T primaryValue, string shortDescription)
    {
      this.PrimaryValue = primaryValue;
      this.DisplayName = primaryValue != null ? primaryValue.ToString() : string.Empty;
      this.ShortDescription = shortDescription;
    }

    public ParameterValueMember(T primaryValue, IEnumerable<T> synonymValues, string shortDescription)
    {
      this.PrimaryValue = primaryValue;
      this.DisplayName = primaryValue != null ? primaryValue.ToString() : string.Empty;
      this.SynonymValues = new List<T>(synonymValues);
      this.ShortDescription = shortDescription;
    }

    public bool IsValueMatch(T v)
    {
      if (this._regexTest != null)
        return this._regexTest.IsMatch(v.ToString());
      // The primary and synonym values are compared only when PrimaryValue is set or the tested
      // value is absent. A member with a null PrimaryValue and no regex therefore matches any
      // value that HasValue reports as present.
      if (this.PrimaryValue != null || !MetadataUtilityMethods.HasValue(v))
      {
        // A primary mismatch falls back to the synonyms. With PrimaryValue 'NY' and synonym 'New
        // York', the value 'new york' matches through the synonym.
        if (!this.IsEqual(this.PrimaryValue, v))
          return this.SynonymValues != null && this.SynonymValues.Any(k => this.IsEqual(k, v));
      }
      return true;
    }

    public void GetDisplayValue(List<KeyDescriptionTuple> displayTuples)
    {
      // The tuple's Key is DisplayName, not PrimaryValue, and LongDescription and AppExclusions
      // are not carried over.
      displayTuples.Add(new KeyDescriptionTuple()
      {
        Key = this.DisplayName,
        Description = this.ShortDescription,
        IsNotFilterable = this.IsNotFilterable,
        AltValue = this.AltValue,
        Action = this.Action,
        IsValueLiteral = this.IsValueLiteral,
        IsDefaultValue = this.IsDefaultValue
      });
    }

    [XmlElement]
    public T PrimaryValue { get; set; }

    [XmlElement]
    public List<T> SynonymValues { get; set; }

    [XmlElement]
    public string RegexTestString
    {
      get
      {
        return this._regexTestString;
      }
      set
      {
        this._regexTestString = value;
        // A null pattern removes the regex test. An invalid pattern throws from the Regex
        // constructor here, when the property is assigned.
        this._regexTest = value != null ? new Regex(value) : null;
      }
    }

    [XmlElement]
    public string DisplayName { get; set; }

    [XmlElement]
    public string ShortDescription { get; set; }

    [XmlElement]
    public string LongDescription { get; set; }

    [XmlElement]
    public string AltValue { get; set; }

    [XmlElement]
    public KeyDescriptionActionEnum Action { get; set; }

    [XmlElement]
    public bool IsNotFilterable { get; set; }

    [XmlElement]
    public bool IsValueLiteral { get; set; }

    [XmlElement]
    public bool IsDefaultValue { get; set; }

    [XmlElement]
    public HostingAppEnum[] AppExclusions { get; set; }

    private bool IsEqual(T primaryOrSynonymValue, T testValue)
    {
      // String members compare case-insensitively with the invariant culture, and a non-string
      // tested value never equals them. Other types use the tested value's Equals.
      if (primaryOrSynonymValue is string)
      {
        string strA = primaryOrSynonymValue as string;
        string strB = testValue as string;
        if (strB == null)
          return false;
        return string.Equals(strB, strA, StringComparison.InvariantCultureIgnoreCase);
      }
      return testValue.Equals(primaryOrSynonymValue);
    }

    /// <summary>
    /// SynonymValues gets a new list, while AppExclusions shares the same array. The regex is
    /// recompiled through the RegexTestString setter.
    /// </summary>
    public object Clone()
    {
      return new ParameterValueMember<T>()
      {
        PrimaryValue = this.PrimaryValue,
        SynonymValues = this.SynonymValues != null ? new List<T>(this.SynonymValues) : null,
        RegexTestString = this.RegexTestString,
        DisplayName = this.DisplayName,
        ShortDescription = this.ShortDescription,
        LongDescription = this.LongDescription,
        AltValue = this.AltValue,
        Action = this.Action,
        IsNotFilterable = this.IsNotFilterable,
        IsValueLiteral = this.IsValueLiteral,
        IsDefaultValue = this.IsDefaultValue,
        AppExclusions = this.AppExclusions
      };
    }
  }
}
