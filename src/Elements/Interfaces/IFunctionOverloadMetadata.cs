/*
 * Declares one overload of a function: its own id, help id, names, descriptions, visibility and
 * service names, plus per-parameter settings in ParameterOverloads. Its members largely mirror
 * those on IFunctionMetadata, but here ShortDescription and LongDescription are plain string
 * elements rather than XmlNode arrays. Parent is marked XmlIgnore and has the owning function's
 * type.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Talrotro.FunctionBuilder.Common;
using Talrotro.FunctionBuilder.Common.Enumerations;
using Talrotro.FunctionBuilder.Common.Tuples;
using Talrotro.FunctionBuilder.Metadata.Data.Interfaces;


namespace Talrotro.FunctionBuilder.Metadata.Elements.Interfaces
{
    public interface IFunctionOverloadMetadata
    {

        [XmlElement()]
        string Id { get; set; }
        [XmlElement()]
        string BbHelpId { get; set; }
        [XmlElement()]
        string DisplayName { get; set; }
        [XmlElement()]
        string ShortDescription { get; set; }
        [XmlElement()]
        string LongDescription { get; set; }
        [XmlElement()]
        string ApiRegistryId { get; set; }
        [XmlElement()]
        string HintText { get; set; }
        [XmlElement()]
        FunctionListVisibility[] FunctionListVisibilities { get; set; }
        [XmlElement()]
        bool DoKeepOverloadFunctionName { get; set; }
        [XmlElement()]
        string OptionalParameterProviderServiceName { get; set; }
        [XmlElement()]
        string CustomFunctionMetadataFilterName { get; set; }
        [XmlElement()]
        List<IParameterOverloadMetadata> ParameterOverloads { get; set; }
        [XmlIgnore()]
        IFunctionMetadata Parent { get; set; }

      }
}
