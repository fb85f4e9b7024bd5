/*
 * Adds a list of function flavors and a check against a flavor that may be null to the shared
 * parameter test contract, and makes tests cloneable.
 */
using System;
using System.Xml.Serialization;

using Talrotro.FunctionBuilder.Common.Enumerations;
using Talrotro.FunctionBuilder.Common.Tuples;
using Talrotro.FunctionBuilder.Common.Text;
using Talrotro.FunctionBuilder.Metadata.Data.Interfaces;
using Unity;
using Talrotro.FunctionBuilder.Common;

namespace Talrotro.FunctionBuilder.Metadata.Elements.Interfaces
{
    public interface IParameterAcceptanceTest : IParameterTestBase, ICloneable
    {
        FunctionFlavorEnum[] FunctionFlavors { get; set; }
        bool MatchesFunctionFlavor(FunctionFlavorEnum? flavor);
    }
}
