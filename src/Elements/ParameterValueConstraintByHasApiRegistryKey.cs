/*
 * Constraint whose outcome ignores the value. Both tests pass only when ApiRegistryKey is
 * non-blank and ApiRegistrySettings reports that key as enabled. Clone copies the key onto the
 * instance that base.Clone returns.
 */
using System;
using System.Xml.Serialization;
using Talrotro.FunctionBuilder.Common.ApiSettings;
using Talrotro.FunctionBuilder.Metadata.Data.Interfaces;

namespace Talrotro.FunctionBuilder.Metadata.Elements
{
    [Serializable]
    [XmlType(Namespace = "http://talrotro.com/schemas/functionbuilder")]
    public class ParameterValueConstraintByHasApiRegistryKey<T> : ParameterValueConstraintBase<T> where T : IComparable, IComparable<T>
    {
        [XmlElement]
        public string ApiRegistryKey { get; set; }

        protected override bool IsValueMatch(T v, IFunctionData functionData = null)
        {
            // A blank key short-circuits to false before the registry lookup, so no lookup is ever
            // made with an empty or whitespace key.
            return !string.IsNullOrWhiteSpace(ApiRegistryKey) && ApiRegistrySettings.IsFuncEnabled(ApiRegistryKey);
        }

        protected override bool IsValueMatch()
        {
            return !string.IsNullOrWhiteSpace(ApiRegistryKey) && ApiRegistrySettings.IsFuncEnabled(ApiRegistryKey);
        }

        protected override ParameterValueConstraintAbstract CloneUp()
        {
            return new ParameterValueConstraintByHasApiRegistryKey<T>();
        }

        public override object Clone()
        {
            if (!(base.Clone() is ParameterValueConstraintByHasApiRegistryKey<T> p)) throw new InvalidOperationException("Clone failed in ByHasApiRegistryKey<T>");
            p.ApiRegistryKey = ApiRegistryKey;
            return p;
        }
    }
}
