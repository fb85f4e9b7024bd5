/*
 * Root of the parameter value constraints. Subclasses supply the value test, the display list and
 * a fresh instance through CloneUp, which Clone hands back without copying any fields itself. The
 * element type a constraint works on is kept as a Type and reaches XML only as a type-name string
 * through ValueTypeName. Parent points to the owning test, is set and cleared by SetParent and
 * UnSetParent, and is never serialized.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using Talrotro.FunctionBuilder.Common.Tuples;
using Talrotro.FunctionBuilder.Metadata.Data.Interfaces;
using Talrotro.FunctionBuilder.Metadata.Elements.Interfaces;

namespace Talrotro.FunctionBuilder.Metadata.Elements
{
    [Serializable]
    [XmlType(Namespace = "http://talrotro.com/schemas/functionbuilder")]
    public abstract class ParameterValueConstraintAbstract : IParameterValueConstraintAbstract, ICloneable
    {
        private Type _valueType;

        public abstract bool IsValueMatch(IParameterData valuesForThisParameter, IFunctionData functionData = null);
        public abstract void GetDisplayValues(List<KeyDescriptionTuple> displayTuples, string parameterName, IParameterMetadata parameterMetadata, IFunctionData functionData);

        protected abstract ParameterValueConstraintAbstract CloneUp();

        [XmlIgnore]
        public Type ValueType
        {
            get => _valueType;
            set
            {
                _valueType = value;
                // Has no effect beyond the line above, because the ValueTypeName setter resolves
                // the assembly-qualified name back to the same type.
                ValueTypeName = (_valueType ?? typeof(object)).AssemblyQualifiedName;
            }
        }

        [XmlElement]
        public string ValueTypeName
        {
            // Writes FullName, not the assembly-qualified name, so when this is read back
            // Type.GetType can resolve it only for types in the core library or the calling
            // assembly.
            get => (_valueType ?? typeof(object)).FullName;
            set => _valueType = Type.GetType(value ?? "System.object");
        }

        [XmlIgnore]
        public IParameterTestBase Parent { get; set; }

        public void SetParent(IParameterTestBase p)
        {
            Parent = p;
        }

        public void UnSetParent()
        {
            Parent = null;
        }

        public virtual object Clone()
        {
            return CloneUp();
        }
    }
}
