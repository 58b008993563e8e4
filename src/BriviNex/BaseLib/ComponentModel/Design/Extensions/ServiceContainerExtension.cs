using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using JetBrains.Annotations;
using BriviNex.BaseLib.Diagnostics;

namespace BriviNex.BaseLib.ComponentModel.Design.Extensions
{
    /// <summary>
    /// Extension methods for <see cref="IServiceContainer"/>.
    /// </summary>
    public static class ServiceContainerExtension
    {
        /// <summary>
        /// Returns a view of the container in which services accumulate: adding a service of a type that is
        /// already present does not throw, but puts the new service in front (it is what
        /// <see cref="IServiceProvider.GetService"/> returns), and removing it brings the previous one back.
        /// The view is safe for use from several threads.
        /// </summary>
        /// <param name="serviceContainer">The container that holds the services.</param>
        /// <returns>The accumulating view.</returns>
        [NotNull]
        public static IServiceContainer AsAutoAccumulating([NotNull] this IServiceContainer serviceContainer)
        {
            Always.RequiresNotNull(serviceContainer, nameof(serviceContainer));
            return new AutoAccumulatingServiceContainer(serviceContainer);
        }

        /// <summary>
        /// Keeps, per service type, the services added through it (instances or creator callbacks) and lets
        /// the inner container hold the most recent one.
        /// </summary>
        private sealed class AutoAccumulatingServiceContainer : IServiceContainer
        {
            public AutoAccumulatingServiceContainer([NotNull] IServiceContainer innerServiceContainer)
            {
                _innerServiceContainer = innerServiceContainer;
            }

            #region IServiceContainer Members

            public void AddService(Type serviceType, object serviceInstance)
            {
                AddService(serviceType, serviceInstance, false);
            }

            public void AddService(Type serviceType, object serviceInstance, bool promote)
            {
                Always.RequiresNotNull(serviceType, nameof(serviceType));
                Always.RequiresNotNull(serviceInstance, nameof(serviceInstance));
                Accumulate(serviceType, serviceInstance, promote);
            }

            public void AddService(Type serviceType, ServiceCreatorCallback callback)
            {
                AddService(serviceType, callback, false);
            }

            public void AddService(Type serviceType, ServiceCreatorCallback callback, bool promote)
            {
                Always.RequiresNotNull(serviceType, nameof(serviceType));
                Always.RequiresNotNull(callback, nameof(callback));
                Accumulate(serviceType, callback, promote);
            }

            public void RemoveService(Type serviceType)
            {
                RemoveService(serviceType, false);
            }

            public void RemoveService(Type serviceType, bool promote)
            {
                Always.RequiresNotNull(serviceType, nameof(serviceType));
                lock (_serialize)
                {
                    _innerServiceContainer.RemoveService(serviceType, promote);
                    if (!_accumulatedServices.TryGetValue(serviceType, out List<object> services) || services.Count == 0)
                        return;
                    services.RemoveAt(services.Count - 1);
                    if (services.Count == 0)
                        _accumulatedServices.Remove(serviceType);
                    else
                        AddToInner(serviceType, services[services.Count - 1], promote);
                }
            }

            #endregion

            #region IServiceProvider Members

            public object GetService(Type serviceType)
            {
                // The view stands for the container, also when asked for the container service itself.
                if (serviceType == typeof(IServiceContainer))
                    return this;
                lock (_serialize)
                {
                    return _innerServiceContainer.GetService(serviceType);
                }
            }

            #endregion

            #region Private methods

            private void Accumulate([NotNull] Type serviceType, [NotNull] object service, bool promote)
            {
                lock (_serialize)
                {
                    if (!_accumulatedServices.TryGetValue(serviceType, out List<object> services))
                    {
                        services = new List<object>();
                        _accumulatedServices.Add(serviceType, services);
                    }
                    if (services.Count != 0)
                        _innerServiceContainer.RemoveService(serviceType, promote);
                    AddToInner(serviceType, service, promote);
                    services.Add(service);
                }
            }

            private void AddToInner([NotNull] Type serviceType, [NotNull] object service, bool promote)
            {
                if (service is ServiceCreatorCallback callback)
                    _innerServiceContainer.AddService(serviceType, callback, promote);
                else
                    _innerServiceContainer.AddService(serviceType, service, promote);
            }

            #endregion

            #region Private fields

            [NotNull] private readonly IServiceContainer _innerServiceContainer;
            [NotNull] private readonly Dictionary<Type, List<object>> _accumulatedServices = new Dictionary<Type, List<object>>();
            [NotNull] private readonly object _serialize = new object();

            #endregion
        }
    }
}
