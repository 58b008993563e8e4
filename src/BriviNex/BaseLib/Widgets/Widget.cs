using System;
using System.ComponentModel;

using JetBrains.Annotations;

using BriviNex.BaseLib.Diagnostics;

namespace BriviNex.BaseLib.Widgets
{
    /// <summary>
    /// A component (<see cref="Component"/>) that acts as a public service provider and knows whether it has been disposed.
    /// </summary>
    public class Widget : Component, IServiceProvider
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="Widget"/> class.
        /// </summary>
        public Widget()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Widget"/> class as a copy of another widget.
        /// </summary>
        /// <param name="widget">The widget to copy. Cannot be <c>null</c>.</param>
        /// <remarks>
        /// The site (container membership) and the disposed state are not copied; the copy starts unsited and alive.
        /// </remarks>
        public Widget([NotNull] Widget widget)
        {
            Always.RequiresNotNull(widget, nameof(widget));
        }

        #endregion

        #region Public members

        /// <summary>
        /// Gets a value indicating whether the widget has been disposed.
        /// </summary>
        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Returns an object that represents a service provided by the widget.
        /// </summary>
        /// <param name="serviceType">The type of the requested service.</param>
        /// <returns>
        /// The service object, or <c>null</c> if the widget does not provide the service. The base implementation asks the
        /// widget's site, if any.
        /// </returns>
        [CanBeNull]
        public new virtual object GetService([NotNull] Type serviceType)
        {
            Always.RequiresNotNull(serviceType, nameof(serviceType));
            return base.GetService(serviceType);
        }

        #endregion

        #region Protected members

        /// <summary>
        /// Releases the resources used by the widget and marks it as disposed.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            IsDisposed = true;
            base.Dispose(disposing);
        }

        #endregion
    }
}
