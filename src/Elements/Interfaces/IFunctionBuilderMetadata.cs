/*
 * Declares the root of the metadata tree: the list of function metadata, a list of prototype
 * parameters, and lookups by function id, or by function and parameter id, with alternative-name
 * matching off by default. The two lists are marked XmlIgnore and only IsExtended is marked as an
 * XML element. Prompt text and function-list display values are produced from this root for a
 * function id and the user's input.
 */
using System;
using Talrotro.FunctionBuilder.Common.Enumerations;
using Talrotro.FunctionBuilder.Common.Tuples;
using Talrotro.FunctionBuilder.Metadata.Data.Interfaces;
using System.Xml.Serialization;
using System.Collections.Generic;
using Talrotro.FunctionBuilder.Common.Text;
using Unity;
using Talrotro.FunctionBuilder.Common;
using Talrotro.FunctionBuilder.Metadata.Interfaces;

namespace Talrotro.FunctionBuilder.Metadata.Elements.Interfaces
{
    public interface IFunctionBuilderMetadata
    {
        [XmlIgnore()]
        List<ParameterMetadata> PrototypeParameters { get; set; }
        [XmlIgnore()]
        List<IFunctionMetadata> Functions { get; set; }
        [XmlElement()]
        bool IsExtended { get; set; }

        bool TryGetFunctionMetadata(string functionId, out IFunctionMetadata functionMetadata, bool matchAlternativeNames = false);
        bool TryGetMetadata(string functionId, string parameterId, out IFunctionMetadata functionMetadata, out IParameterMetadata parameterMetadata, bool matchAlternativeNames = false);
        /// <summary>
        /// Returns void, so its results are side effects, and functionData is the one object passed
        /// in to receive them.
        /// </summary>
        void GetFunctionErrors(string functionId, IFunctionData functionData);
        IEnumerable<string> GetSanityErrors();
        IEnumerable<KeyDescriptionTuple> GetFunctionListDisplayValues(string userString, Predicate<IFunctionMetadata> functionFilterPredicate);
        IEnumerable<IFunctionMetadata> GetOverloadSet(IFunctionMetadata functionMetadata);
        IEnumerable<TextRun> GetPrompt(string functionId, bool isFunctionIdSelected, bool isParameterSelected, string selectedParameterId);
    }
}
