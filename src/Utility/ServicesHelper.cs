/*
 * Looks up a named registration of a service type in the shared Unity container and reports
 * success as a bool instead of throwing. An empty name, a resolution error or a null result is
 * logged through the container's IFbLogger and turns into false with a null out value.
 */
using System;
using Talrotro.FunctionBuilder.Common.Logging;
using Talrotro.FunctionBuilder.Metadata.Di;
using Unity;

namespace Talrotro.FunctionBuilder.Metadata.Utility
{
    public static class ServicesHelper
    {
        public static bool TryGetServiceProvider<TSp>(string serviceProviderName, out TSp serviceProvider) where TSp : class
        {
            serviceProvider = null;
            try
            {
                //use DI to retrieve the service provider.
                if (string.IsNullOrEmpty(serviceProviderName))
                {
                    throw new InvalidOperationException("The ServiceProviderName is not set.");
                }

                // This catch sits inside the outer try, so an exception raised while logging here
                // falls to the outer catch, and one raised while logging there leaves the method.
                try
                {
                    serviceProvider = DiContainerProvider.Container.Resolve<TSp>(serviceProviderName);


                    if (serviceProvider == null)
                    {
                        throw new InvalidOperationException(string.Format("Cannot create instance of service for ServiceProviderName = {0}.", serviceProviderName));
                    }
                }
                catch (Exception ex)
                {
                    var logFactory = DiContainerProvider.Container.Resolve<IFbLogger>();
                    logFactory?.GetLogger(typeof(ServicesHelper)).ErrorException("Error in TryGetServiceProvider", ex);
                    serviceProvider = null;
                    return false;
                }
            }
            catch (Exception ex)
            {
                var logFactory = DiContainerProvider.Container.Resolve<IFbLogger>();
                logFactory?.GetLogger(typeof(ServicesHelper)).ErrorException("Error in TryGetServiceProvider", ex);
                serviceProvider = null;
                return false;
            }

            return true;
        }
    }
}
