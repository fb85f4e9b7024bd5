/*
 * Holds one process-wide Unity container that can be assigned only once. Reading it before
 * assignment throws unless test mode is on, and switching test mode on clears the container so a
 * test can assign its own.
 */
using Unity;
using System;

namespace Talrotro.FunctionBuilder.Metadata.Di
{
    public class DiContainerProvider
    {
        private static volatile IUnityContainer _container;
        private static bool _isTestMode;

        public static IUnityContainer Container
        {
            get
            {
                // In test mode an unassigned container is returned as null instead of throwing.
                if (_container == null && !IsTestMode)
                {
                    throw new InvalidOperationException("The DiContainerProvider has not been initialized");
                }

                return _container;
            }
            set
            {
                // A second assignment throws, even of the same instance; only enabling test mode
                // clears the slot again.
                if (_container == null)
                {
                    _container = value;
                }
                else
                {
                    throw new InvalidOperationException("The DiContainerProvider has already been initialized");
                }
            }
        }

        public static bool IsTestMode
        {
            get
            {
                return _isTestMode;
            }

            set
            {
                _isTestMode = value;

                if (_isTestMode)
                {
                    // Reset the container to ensure test isolation
                    _container = null;
                }
            }
        }
    }
}
