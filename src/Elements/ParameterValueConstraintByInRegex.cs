/*
 * Passes values whose text matches RegexString. It fails when there are no values or when a
 * value's text is empty, and the pattern is compiled lazily on first use.
 */
using Talrotro.FunctionBuilder.Metadata.Data.Interfaces;
using System;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

namespace Talrotro.FunctionBuilder.Metadata.Elements
{
  [XmlType(Namespace = "http://talrotro.com/schemas/functionbuilder")]
  [Serializable]
  public class ParameterValueConstraintByInRegex<T> : ParameterValueConstraintBase<T> where T : IComparable, IComparable<T>
  {
    private Regex _regex;

    [XmlElement]
    public string RegexString { get; set; }

    protected override bool IsValueMatch(T v, IFunctionData functionData)
    {
      string input = v.ToString();
      // Empty text fails without consulting the regex. IsMatch finds the pattern anywhere in the
      // text unless the pattern is anchored with ^ and $.
      if (!string.IsNullOrEmpty(input))
        return this.GetRegex().IsMatch(input);
      return false;
    }

    protected override bool IsValueMatch()
    {
      return false;
    }

    protected override ParameterValueConstraintAbstract CloneUp()
    {
      return new ParameterValueConstraintByInRegex<T>();
    }

    private Regex GetRegex()
    {
      // The regex is compiled once and cached, so a later change to RegexString is not picked up
      // by this instance. An unset pattern throws on first use.
      if (this._regex == null)
      {
        if (string.IsNullOrEmpty(this.RegexString))
          throw new InvalidOperationException(string.Format("You must set the RegexString before using the {0} class", this.GetType().Name));
        this._regex = new Regex(this.RegexString);
      }
      return this._regex;
    }

    public override object Clone()
    {
      ParameterValueConstraintByInRegex<T> inRegex = base.Clone() as ParameterValueConstraintByInRegex<T>;
      if (inRegex == null)
        throw new InvalidOperationException("Clone failed in ByInRegex<T>");
      inRegex.RegexString = this.RegexString;
      return inRegex;
    }
  }
}
