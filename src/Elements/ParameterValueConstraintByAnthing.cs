/*
 * Constraint that accepts any value: the public test and the per-value test always return true,
 * and only the parameterless test returns false. It still supplies a list of offered values for
 * display. That list comes either from a named set provider or from its own Values list, filtered
 * by hosting application. Clone builds a fresh instance through CloneUp and then deep-copies
 * Values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Talrotro.FunctionBuilder.Common.Enumerations;
using Talrotro.FunctionBuilder.Common.ExtensionMethods;
using Talrotro.FunctionBuilder.Common.Tuples;
using Talrotro.FunctionBuilder.Metadata.Data.Interfaces;
using Talrotro.FunctionBuilder.Metadata.Elements.Interfaces;
using Talrotro.FunctionBuilder.Metadata.Interfaces;
using Talrotro.FunctionBuilder.Metadata.Utility;

namespace Talrotro.FunctionBuilder.Metadata.Elements
{
    [Serializable]
    [XmlType(Namespace = "http://talrotro.com/schemas/functionbuilder")]
    public class ParameterValueConstraintByAnthing<T> : ParameterValueConstraintBase<T>
    {
        [XmlArray]
        public List<ParameterValueMember<T>> Values { get; set; }

        public override void GetDisplayValues(List<KeyDescriptionTuple> displayTuples, string parameterName, IParameterMetadata parameterMetadata, IFunctionData functionData)
        {
            // When a provider is required, the provider's values replace Values entirely, and a
            // provider that cannot be obtained throws instead of falling back to Values.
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
                // A member is skipped when its AppExclusions contain the current hosting app.
                // functionData is read only for members with a non-empty exclusion list, and a
                // null Values adds nothing.
                Values?
                    .Where(v => v.AppExclusions == null || v.AppExclusions.All(ae => ae != functionData.HostingApp))
                    .ForEach(v => v.GetDisplayValue(displayTuples));
            }
        }

        public override bool IsValueMatch(IParameterData valuesForThisParameter, IFunctionData functionData = null)
        {
            return true;
        }

        protected override bool IsValueMatch(T v, IFunctionData functionData)
        {
            return true;
        }

        protected override bool IsValueMatch()
        {
            return false;
        }

        protected override ParameterValueConstraintAbstract CloneUp()
        {
            return new ParameterValueConstraintByAnthing<T>();
        }

        public override object Clone()
        {
            if (!(base.Clone() is ParameterValueConstraintByAnthing<T> p)) throw new InvalidOperationException("Clone failed in ByAnything<T>");
            // An empty Values list is not copied, so the clone keeps whatever Values it already
            // had when base.Clone returned it.
            if (Values != null && Values.Any())
            {
                p.Values = new List<ParameterValueMember<T>>(Values.Select(v => (ParameterValueMember<T>)v.Clone()));
            }
            return p;
        }
    }
}
