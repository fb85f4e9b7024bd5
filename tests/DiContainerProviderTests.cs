/*
 * Checks that DiContainerProvider accepts one container, rejects a second assignment, and refuses
 * to hand out a container outside test mode.
 */
using System;
using Talrotro.FunctionBuilder.Metadata.Di;
using Unity;
using Xunit;

namespace Talrotro.FunctionBuilder.Metadata.Tests
{
    [Collection(StaticStateCollection.Name)]
    public class DiContainerProviderTests
    {
        [Fact]
        public void ContainerIsSetOnceAndRequiredOutsideTestMode()
        {
            DiContainerProvider.IsTestMode = true;
            // Right after IsTestMode is set to true, no container is expected, even though other
            // tests in the collection may have assigned one earlier.
            Assert.Null(DiContainerProvider.Container);

            var container = new UnityContainer();
            DiContainerProvider.Container = container;
            Assert.Same(container, DiContainerProvider.Container);
            Assert.Throws<InvalidOperationException>(() => DiContainerProvider.Container = new UnityContainer());

            DiContainerProvider.IsTestMode = true;
            DiContainerProvider.IsTestMode = false;
            // Outside test mode, reading Container when none has been set is expected to throw.
            Assert.Throws<InvalidOperationException>(() => DiContainerProvider.Container);
            // Test mode is restored so that later tests in the shared collection can set their own
            // container.
            DiContainerProvider.IsTestMode = true;
        }
    }
}
