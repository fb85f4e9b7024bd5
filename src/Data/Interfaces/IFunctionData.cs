/*
 * Declares the runtime data of one function call being edited: its metadata, one IParameterData
 * per parameter keyed by that parameter's metadata, and errors kept at three levels. Each
 * IParameterData holds a list of IParameterValueData, so one parameter can carry several values,
 * each with its own string form, object value, external values and errors. The GetErrorsTo methods
 * append into a list the caller supplies, while GetAllErrors returns an enumeration. Lookups go
 * either by Guid or by ParameterSemanticsEnum, and the semantic lookups use the Try pattern with
 * out parameters.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using Talrotro.FunctionBuilder.Metadata;
using Talrotro.FunctionBuilder.Metadata.Enumerations;
using Talrotro.FunctionBuilder.Metadata.Elements;
using Talrotro.FunctionBuilder.Metadata.Elements.Interfaces;
using Talrotro.FunctionBuilder.Common.Enumerations;


namespace Talrotro.FunctionBuilder.Metadata.Data.Interfaces
{
    public interface IFunctionData
    {
        HostingAppEnum HostingApp { get; set; }
        Guid UniqueIdentifier { get; set; }
        IFunctionMetadata FunctionMetadata { get; set; }
        /// <summary>
        /// Keyed by parameter metadata objects, so lookups depend on how the key type defines
        /// equality. The two InitializeFrom overloads differ only in whether incoming values are
        /// keyed by string or by parameter metadata.
        /// </summary>
        Dictionary<IParameterMetadata,IParameterData> Parameters { get; set; }
        /// <summary>
        /// Has no setter, but the List it returns can still be added to by callers.
        /// </summary>
        List<MetadataError> Errors { get; }
        bool HasError { get; }
        IParameterMetadata CurrentParameter { get; set; }
        object CurrentParameterValue { get; set; }
        FunctionFlavorEnum? FunctionFlavor { get; set; }

        /// <summary>
        /// Returns the concrete FunctionData class rather than the interface.
        /// </summary>
        FunctionData Clone();
        void InitializeFrom(IFunctionMetadata functionMetadata, Dictionary<string, IEnumerable<object>> paramValuesDict);
        void InitializeFrom(IFunctionMetadata functionMetadata, Dictionary<IParameterMetadata, IEnumerable<object>> paramValuesDict);
        IEnumerable<MetadataError> GetAllErrors();
        IParameterData GetParameterData(Guid uniqueIdentifier);
        IParameterValueData GetParameterValueData(Guid uniqueIdentifier);
        bool TryGetParameterData(ParameterSemanticsEnum parameterSemantics, out IParameterData parameterData);
        bool TryGetParameterValueData(ParameterSemanticsEnum parameterSemantics, out IEnumerable<IParameterValueData> parameterValueData);
        bool TryGetParameterValue(ParameterSemanticsEnum parameterSemantics, out IEnumerable<string> parameterValue);
        IEnumerable<string> GetSecurities();
        IEnumerable<string> GetFields();
               
    }
    public interface IParameterData 
    {
        Guid UniqueIdentifier { get; set; }
        List<IParameterValueData> Values { get; set; }
        List<MetadataError> Errors { get; }
        bool HasError { get; }

        void GetErrorsTo(List<MetadataError> list);
        bool TryGetStringValue(out string s);
    }
    
    public interface IParameterValueData
    {
        Guid UniqueIdentifier { get; set; }
        string StringValue { get; set; }
        bool IsValueLiteral { get; set; }
        object ObjectValue { get; set; }
        string[] ExternalValue { get; set; }
        List<MetadataError> Errors { get; }
        bool HasError { get; }

        void GetErrorsTo(List<MetadataError> list);
        bool TryConvert<T>(out T val);
    }

}
