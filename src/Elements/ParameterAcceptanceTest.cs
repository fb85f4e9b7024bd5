/*
 * Acceptance test on a parameter that matches by default and when the target value is absent, can
 * be limited to certain function flavors, and supplies display choices from its source value
 * constraints. Cloning copies the base test state plus the flavor list.
 */
using Talrotro.FunctionBuilder.Common.Enumerations;
using Talrotro.FunctionBuilder.Common.Tuples;
using Talrotro.FunctionBuilder.Metadata.Data.Interfaces;
using Talrotro.FunctionBuilder.Metadata.Elements.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Talrotro.FunctionBuilder.Metadata.Elements
{
    [Serializable]
    [XmlType(Namespace = Namespace.TalrotroXmlNamespace)]
    public class ParameterAcceptanceTest : ParameterTestBase, IParameterAcceptanceTest
    {
        public bool MatchesFunctionFlavor(FunctionFlavorEnum? flavor)
        {
            // A null flavor or an empty FunctionFlavors list means every flavor matches; otherwise
            // the flavor must be listed.
            return !flavor.HasValue || !FunctionFlavors.Any() || FunctionFlavors.Any(f => f == flavor.Value);
        }

        public override void GetDisplayValues(List<KeyDescriptionTuple> displayTuples, IParameterMetadata parameterMetadata, IFunctionData functionData)
        {
            if ((SourceParameterValueConstraints != null) && SourceParameterValueConstraints.Any())
            {
                // Each constraint appends its own tuples, labelled with the parameter's display
                // name.
                SourceParameterValueConstraints.ForEach(apvc => apvc.GetDisplayValues(displayTuples, parameterMetadata.DisplayName, parameterMetadata, functionData));
            }
        }

        public override bool GetDefaultMatch()
        {
            return true;
        }

        protected override bool GetIsMatchForAbsentTargetValue()
        {
            return true;
        }


        protected void CloneFrom(IParameterAcceptanceTest parameterAcceptanceTest)
        {
            base.CloneFrom(parameterAcceptanceTest);
            // The flavor array is assigned by reference, so the clone shares it with the source.
            this.FunctionFlavors = parameterAcceptanceTest.FunctionFlavors;
        }

        public object Clone()
        {
            var clone = new ParameterAcceptanceTest();
            clone.CloneFrom(this);
            return clone;
        }

        public FunctionFlavorEnum[] FunctionFlavors { get; set; } = new FunctionFlavorEnum[] { };
    }
}
