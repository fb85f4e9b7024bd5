/*
 * Defines a parameter test that yields false in two cases: when its source constraints fail while
 * target constraints are set, and when the named target parameter is missing. It adds no display
 * values.
 */
using Talrotro.FunctionBuilder.Common.Tuples;
using Talrotro.FunctionBuilder.Metadata.Data.Interfaces;
using Talrotro.FunctionBuilder.Metadata.Elements.Interfaces;
using System;
using System.Collections.Generic;

namespace Talrotro.FunctionBuilder.Metadata.Elements
{
    [Serializable, System.Xml.Serialization.XmlType(Namespace = "http://functionbuilder.example/schemas/functionbuilder"), System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "The class is instantiated via XML serialization")]
    public class ParameterRejectionTest : ParameterTestBase, IParameterRejectionTest
    {
        public override void GetDisplayValues(List<KeyDescriptionTuple> displayTuples, IParameterMetadata parameterMetadata, IFunctionData functionData)
        {
            // No display values for this type of parameter test
        }

        public override bool GetDefaultMatch()
        {
            return false;
        }

        /// <summary>
        /// Makes IsMatch return false when TargetParameterId names no parameter in the function
        /// data.
        /// </summary>
        protected override bool GetIsMatchForAbsentTargetValue()
        {
            return false;
        }

        /// <summary>
        /// Returns a new instance filled by the base CloneFrom, so the constraint lists are deep
        /// copies and Parent stays unset.
        /// </summary>
        public object Clone()
        {
            var parameterRejectionTest = new ParameterRejectionTest();
            parameterRejectionTest.CloneFrom(this);
            return parameterRejectionTest;
        }
    }
}
