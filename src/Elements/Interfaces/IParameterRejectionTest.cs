using System;

namespace Talrotro.FunctionBuilder.Metadata.Elements.Interfaces
{
    /// <summary>
    /// A test whose match makes a parameter or value unacceptable.
    /// </summary>
    public interface IParameterRejectionTest : IParameterTestBase, ICloneable
    {
    }
}
