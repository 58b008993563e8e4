using System;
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
        /// Returns a thread-safe view of the container in which adding a service of a type that is already present
        /// does not throw, but replaces the service.
        /// </summary>
        /// <param name="serviceContainer">The container that holds the services.</param>
        /// <returns>The view.</returns>
        [NotNull]
        public static IServiceContainer AsAutoAccumulating([NotNull] this IServiceContainer serviceContainer)
        {
            Always.RequiresNotNull(serviceContainer, nameof(serviceContainer));
            return new AutoAccumulatingServiceContainer(serviceContainer);
        }

        /// <summary>
        /// Passes the calls on to the inner container, removing a service of the same type before adding one.
        /// </summary>
        private sealed class AutoAccumulatingServiceContainer : IServiceContainer
        {
            public AutoAccumulatingServiceContainer([NotNull] IServiceContainer innerServiceContainer)
            {
                _innerServiceContainer = innerServiceContainer;
            }

            public void AddService(Type serviceType, object serviceInstance) => AddService(serviceType, serviceInstance, false);

            public void AddService(Type serviceType, object serviceInstance, bool promote)
            {
                Always.RequiresNotNull(serviceInstance, nameof(serviceInstance));
                Replace(serviceType, promote, () => _innerServiceContainer.AddService(serviceType, serviceInstance, promote));
            }

            public void AddService(Type serviceType, ServiceCreatorCallback callback) => AddService(serviceType, callback, false);

            public void AddService(Type serviceType, ServiceCreatorCallback callback, bool promote)
            {
                Always.RequiresNotNull(callback, nameof(callback));
                Replace(serviceType, promote, () => _innerServiceContainer.AddService(serviceType, callback, promote));
            }

            public void RemoveService(Type serviceType) => RemoveService(serviceType, false);

            public void RemoveService(Type serviceType, bool promote)
            {
                lock (_serialize)
                    _innerServiceContainer.RemoveService(serviceType, promote);
            }

            public object GetService(Type serviceType)
            {
                // The view stands for the container, also when asked for the container service itself.
                if (serviceType == typeof(IServiceContainer))
                    return this;
                lock (_serialize)
                    return _innerServiceContainer.GetService(serviceType);
            }

            private void Replace([NotNull] Type serviceType, bool promote, [NotNull] Action add)
            {
                Always.RequiresNotNull(serviceType, nameof(serviceType));
                lock (_serialize)
                {
                    _innerServiceContainer.RemoveService(serviceType, promote);
                    add();
                }
            }

            [NotNull] private readonly IServiceContainer _innerServiceContainer;
            [NotNull] private readonly object _serialize = new object();
        }
    }
}
