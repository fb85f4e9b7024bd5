/*
 * Constraint requiring every '|'-separated part of a value to be found in a set of allowed
 * members, unless IsOptionalMatch makes it pass outright. The set comes from a named provider when
 * one is required; otherwise it comes from Values, which reaches XML only through the
 * SerializableParameterValueMembers array. The same choice of source feeds GetDisplayValues, so
 * the offered list and the accepted values come from one place. Clone copies the flag and
 * deep-copies the members.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Talrotro.FunctionBuilder.Common.Tuples;
using Talrotro.FunctionBuilder.Metadata.Data.Interfaces;
using Talrotro.FunctionBuilder.Metadata.Elements.Interfaces;
using Talrotro.FunctionBuilder.Metadata.Interfaces;
using Talrotro.FunctionBuilder.Metadata.Utility;

namespace Talrotro.FunctionBuilder.Metadata.Elements
{
    [Serializable]
    [XmlType(Namespace = "http://talrotro.com/schemas/functionbuilder")]
    public class ParameterValueConstraintBySubsetInSet<T> : ParameterValueConstraintBase<T>
    {
        /// <summary>
        /// Typed as interfaces, which XmlSerializer cannot write, so it is ignored and the array
        /// property below carries its contents instead.
        /// </summary>
        [XmlIgnore]
        public List<IParameterValueMember<T>> Values { get; set; }

        [XmlElement]
        public bool IsOptionalMatch { get; set; }

        [XmlArray]
        public ParameterValueMember<T>[] SerializableParameterValueMembers
        {
            // Only members whose runtime type is ParameterValueMember<T> are written; other
            // IParameterValueMember<T> implementations are left out of the XML.
            get => Values?.OfType<ParameterValueMember<T>>().ToArray();
            set => 
                Values = 
                value != null ? 
                value.OfType<IParameterValueMember<T>>().ToList() : null;
        }

        public override void GetDisplayValues(List<KeyDescriptionTuple> displayTuples, string parameterName, IParameterMetadata parameterMetadata, IFunctionData functionData)
        {
            if (GetRequiresServiceProvider())
            {
                ISetProviderService<T> sp;
                if (this.TryGetServiceProvider(out sp))
                {
                    sp.GetValuesOfSet(functionData).ToList().ForEach(v => v.GetDisplayValue(displayTuples));
                }
                else
                {
                    throw new InvalidOperationException($"Failed to get service provider of type {typeof(ISetProviderService<T>).Name}");
                }
            }
            else
            {
                // Adds nothing when no provider is required and Values is null.
                Values?.ForEach(v => v.GetDisplayValue(displayTuples));
            }
        }

        protected override bool IsValueMatch(T v, IFunctionData functionData = null)
        {
            IEnumerable<IParameterValueMember<T>> values = null;
            if (GetRequiresServiceProvider())
            {
                ISetProviderService<T> sp;
                if (this.TryGetServiceProvider(out sp))
                {
                    values = sp.GetValuesOfSet(functionData);
                }
                else
                {
                    throw new InvalidOperationException($"Failed to get service provider of type {typeof(ISetProviderService<T>).Name}");
                }
            }
            else
            {
                values = Values;
            }
            // With IsOptionalMatch false, "A|B" splits into "A" and "B", and both must match some
            // member; an empty string gives one empty part that must match. Each part is a string
            // cast to T, so T must be string or object, and values must not be null.
            return IsOptionalMatch || v.ToString().Split('|').All(t => values.Any(k => k.IsValueMatch((T)(object)t)));
        }

        protected override bool IsValueMatch()
        {
            return IsOptionalMatch;
        }

        protected override ParameterValueConstraintAbstract CloneUp()
        {
            return new ParameterValueConstraintBySubsetInSet<T>();
        }

        public override object Clone()
        {
            if (!(base.Clone() is ParameterValueConstraintBySubsetInSet<T> p)) throw new InvalidOperationException("Clone failed in ByInSet<T>");
            p.IsOptionalMatch = IsOptionalMatch;
            if (Values != null)
            {
                // Deep copy of members; an empty list gives the clone an empty list.
                p.Values = Values.Select(v => (IParameterValueMember<T>)v.Clone()).ToList();
            }
            return p;
        }
    }
}
