using Xunit;

namespace Talrotro.FunctionBuilder.Metadata.Tests
{
    /// <summary>
    /// DiContainerProvider and ApiRegistrySettings are static, so the tests that touch them run one
    /// at a time; each starts with DiContainerProvider.IsTestMode = true.
    /// </summary>
    [CollectionDefinition(Name, DisableParallelization = true)]
    public class StaticStateCollection
    {
        public const string Name = "Static state";
    }
}
