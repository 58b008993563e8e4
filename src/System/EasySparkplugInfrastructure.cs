using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Linq;
using JetBrains.Annotations;
using BriviNex.BaseLib;
using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib.Collections.Generic;
using BriviNex.BaseLib.Collections.ObjectModel;
using BriviNex.BaseLib.ComponentModel.Design;
using BriviNex.BaseLib.ComponentModel.Design.Extensions;
using BriviNex.BaseLib.Configuration.Abstract;
using BriviNex.BaseLib.Console.Interaction;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.Extensibility;
using BriviNex.BaseLib.Extensibility.Internal;
using BriviNex.BaseLib.Extensions.Internal;
using BriviNex.BaseLib.OperationModel;
using BriviNex.BaseLib.OperationModel.Generic;
using BriviNex.BaseLib.Plugins.ConsoleInteraction;
using BriviNex.BaseLib.Portable;
using BriviNex.BaseLib.Reflection.Utilities;
using BriviNex.BaseLib.Timing;
using BriviNex.BaseLib.Utilities.Internal;
using BriviNex.EasySparkplug.Engine.Implementation;
using BriviNex.EasySparkplug.OperationModel;

namespace BriviNex.EasySparkplug.System
{
	/// <summary>
	/// Provides access to the singleton instance (i.e. process-local shared instance)
	/// of <see cref="T:BriviNex.EasySparkplug.System.EasySparkplugInfrastructure"/>.
	/// Provided for easy access to the functionality of the <see cref="T:BriviNex.EasySparkplug.System.EasySparkplugInfrastructure"/>.
	/// Static equivalent of <see cref="T:BriviNex.EasySparkplug.System.EasySparkplugInfrastructure"/>.
	/// </summary>
	[ExceptionContractAnnotation(true)]
	public sealed class EasySparkplugInfrastructure : Object2, IServiceProvider
	{
		#region Private methods

		/// <summary>
		/// Static constructor.
		/// </summary>
		[ThrowsNothing]
		static EasySparkplugInfrastructure()
		{
			// Static field initializers, including Instance, the activation lock and the
			// auto-create flag, run before this body. Instance therefore exists while the fields
			// assigned here are still null.
			SharedServiceContainer =
				new ServiceContainer().
				AsAutoAccumulating();

			SharedSystems = new SelectorDefinedKeyedCollection<string, EasySparkplugSystem>(system => system.SystemId);

			SharedPluginResolveService = new StaticPluginResolveService();
			_sharedParameters = new ComponentParameters
			{
				PluginConfigurations = DefaultPluginConfigurations,
				PluginSetups = DefaultPluginSetups,
			};
			SharedSerialize = new object();
			// The plugin manager is built on first use and reads _sharedParameters at that moment.
			// Changes made through Parameters after that first use do not reach the existing
			// plugin manager.
			SharedLazyPluginManager = new Lazy<PluginManager>(CreateSharedPluginManager);
		}

		/// <summary>
		/// Creates the plugin manager instance.
		/// </summary>
		[ThrowsNothing]
		[NotNull]
		private static PluginManager CreateSharedPluginManager()
		{
			return
				new PluginManager(SharedPluginResolveService)
				{
					PluginSetups = _sharedParameters.PluginSetups,
					ConfigurationService = { ConfigurationParts = _sharedParameters.PluginConfigurations },
				};
		}

		/// <summary>
		/// Ensures that static activation had been executed.
		/// </summary>
		[ThrowsNothing]
		private static void EnsureStaticActivation()
		{
			lock (SerializeStaticActivation)
			{
				if (!_staticActivated)
				{
					// The flag is set before StaticActivate runs. The lock is re-entrant, so if
					// ActivatePlugins reads SharedServiceProvider on the same thread, it sees the
					// flag and returns instead of recursing. The flag also stays set when
					// StaticActivate throws, so activation is never retried.
					_staticActivated = true;
					StaticActivate();
				}
			}
		}

		/// <summary>
		/// Generates a new unique system Id.
		/// </summary>
		[ThrowsNothing]
		[NotNull]
		private static string NewSystemId()
		{
			return Guid.NewGuid().ToString("B");
		}

		/// <summary>
		/// Static activation (lazy).
		/// </summary>
		[ThrowsNothing]
		private static void StaticActivate()
		{
			// The services are registered before plugin activation below, so plugins can already
			// resolve IPluginManagement and ITiming from the provider they are handed.
			SharedServiceContainer.AddService(typeof (IPluginManagement), SharedPluginManager);
			SharedServiceContainer.AddService(typeof (ITiming), SystemTiming.Instance);

			// Activate the plugins
			SharedPluginManager.ActivatePlugins(SharedServiceProvider, SharedServiceContainer);
		}

		#endregion

		#region Public fields

		/// <summary>
		/// The singleton instance of the <see cref="EasySparkplugInfrastructure"/>.
		/// </summary>
		[NotNull]
		public static readonly EasySparkplugInfrastructure Instance = new EasySparkplugInfrastructure();

		#endregion

		#region Private fields

		/// <summary>
		/// An object used to synchronize the serialization of static activation.
		/// </summary>
		[NotNull]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly object SerializeStaticActivation = new object();

		/// <summary>
		/// Indicates whether system should be automatically created when an operation uses a connection
		/// which has not been registered before.
		/// </summary>
		private static bool _sharedAutoCreateSystem = true;

		/// <summary>
		/// Service container for the shared service provider.
		/// </summary>
		[NotNull]
		private static readonly IServiceContainer SharedServiceContainer;

		[ItemNotNull]
		[NotNull]
		private static readonly SelectorDefinedKeyedCollection<string, EasySparkplugSystem> SharedSystems;

		[NotNull]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly Lazy<PluginManager> SharedLazyPluginManager;

		[NotNull]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly StaticPluginResolveService SharedPluginResolveService;

		[NotNull]
		private static ComponentParameters _sharedParameters;

		[NotNull]
		private static readonly object SharedSerialize;

		/// <summary>
		/// Indicates whether static activation had already been executed.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static bool _staticActivated;

		#endregion

		#region Public properties

		/// <summary>
		/// Indicates whether system should be automatically created when an operation uses a connection
		/// which has not been registered before.
		/// </summary>
		[ThrowsNothing]
		public bool AutoCreateSystem
		{
			// This is an instance property over a static field. Setting it on any instance changes
			// auto-creation for the whole process.
			get { return _sharedAutoCreateSystem; }
			set { _sharedAutoCreateSystem = value; }
		}

		/// <summary>
		/// Service provider containing objects shared by all <see cref="EasySparkplugSystem"/> instances.
		/// </summary>
		[NotNull]
		public static IServiceProvider SharedServiceProvider
		{
			[ThrowsNothing]
			get
			{
				// The first read of the provider triggers plugin activation. Later reads only take
				// the lock and check the flag.
				EnsureStaticActivation();
				return SharedServiceContainer;
			}
		}

		[NotNull]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[ThrowsNothing]
		private static PluginManager SharedPluginManager
		{
			// Lazy<T> in its default mode runs CreateSharedPluginManager at most once, even when
			// several threads read this together.
			get { return SharedLazyPluginManager.Value; }
		}

		/// <summary>
		/// Gets or sets the component parameters, which are used to initialize various components.
		/// </summary>
		/// <exception cref="ArgumentNullException">
		/// An attempt was made to set the property value to <c>null</c>.
		/// </exception>
		[NotNull]
		public ComponentParameters Parameters
		{
			[ThrowsNothing]
			get { return _sharedParameters; }
			[Throws(typeof(ArgumentNullException))]
			set { _sharedParameters = Check.PassThroughNonNull(value, "value"); }
		}

		/// <summary>
		/// The collection of <see cref="Systems"/> instances.
		/// </summary>
		[ItemNotNull]
		[NotNull]
		[ThrowsNothing]
		public IReadOnlyKeyedCollection<string, EasySparkplugSystem> Systems
		{
			get { return SharedSystems; }
		}

		#endregion

		#region Public methods

		/// <summary>
		/// The default plugin configuration parts.
		/// </summary>
		/// 
		/// <returns>
		/// The collection.
		/// </returns>
		[NotNull]
		[ItemNotNull]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public static ConfigurationPartCollection DefaultPluginConfigurations
		{
			[ThrowsNothing]
			get
			{
				// A new collection is built on every read. Callers may change the returned parts
				// without affecting the defaults or other callers.
				return new ConfigurationPartCollection
				{
					new ConsoleInteractionParameters(),
					new BriviNex.BaseLib.Forms.Interaction.WindowsFormsInteractionParameters(),
				};
			}
		}

		/// <summary>
		/// The default plugin setups.
		/// </summary>
		/// 
		/// <returns>
		/// The collection.
		/// </returns>
		[NotNull]
		[ItemNotNull]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public static PluginSetupCollection DefaultPluginSetups
		{
			[ThrowsNothing]
			get
			{
				// A new collection is built on every read, in the same way as
				// DefaultPluginConfigurations. The two URIs listed here are the only ones
				// StaticPluginResolveService resolves.
				return new PluginSetupCollection
				{
					new PluginSetup(ConsoleInteractionPlugin.UriString, false),
					new PluginSetup(BriviNex.BaseLib.Forms.Plugins.WindowsFormsInteraction.WindowsFormsInteractionPlugin.UriString),
				};
			}
		}

		/// <summary>
		/// Factory method.
		/// </summary>
		/// 
		/// <param name="systemId">
		/// User-defined identifier of <see cref="EasySparkplugSystem"/>. When empty, it will cause the <see cref="EasySparkplugSystem"/>
		/// to be found using the <paramref name="connectionDescriptor"/> parameter - if the assumption is allowed.
		/// </param>
		/// <param name="connectionDescriptor">
		/// The connection descriptor to give to the new instance.
		/// </param>
		/// 
		/// <returns>
		/// The new instance.
		/// </returns>
		/// 
		/// <exception cref="ArgumentException">
		/// An <see cref="EasySparkplugSystem"/> instance with a given <paramref name="systemId"/> is already created.
		/// </exception>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="systemId"/> or <paramref name="connectionDescriptor"/> is <c>null</c>.
		/// </exception>
		[NotNull]
		[Throws(typeof(ArgumentException))]
		[Throws(typeof(ArgumentNullException))]
		public EasySparkplugSystem CreateSystem([NotNull] string systemId, [NotNull] SparkplugConnectionDescriptor connectionDescriptor)
		{
			#region Check arguments

			Always.RequiresNotNull(systemId, "systemId");
			Always.RequiresNotNull(connectionDescriptor, "connectionDescriptor");

			#endregion

			// SparkplugVersions.None is resolved to PayloadB inside the overload below.
			return CreateSystem(systemId, connectionDescriptor, SparkplugVersions.None);
		}

		/// <summary>
		/// Factory method.
		/// </summary>
		/// 
		/// <param name="systemId">
		/// User-defined identifier of <see cref="EasySparkplugSystem"/>. When empty, it will cause the <see cref="EasySparkplugSystem"/>
		/// to be found using the <paramref name="connectionDescriptor"/> parameter - if the assumption is allowed.
		/// </param>
		/// <param name="connectionDescriptor">
		/// The connection descriptor to give to the new instance.
		/// </param>
		/// <param name="sparkplugVersion">
		/// The Sparkplug version.
		/// </param>
		/// 
		/// <returns>
		/// The new instance.
		/// </returns>
		/// 
		/// <exception cref="ArgumentException">
		/// An <see cref="EasySparkplugSystem"/> instance with a given <paramref name="systemId"/> is already created.
		/// </exception>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="systemId"/> or <paramref name="connectionDescriptor"/> is <c>null</c>.
		/// </exception>
		[NotNull]
		[Throws(typeof(ArgumentException))]
		[Throws(typeof(ArgumentNullException))]
		public EasySparkplugSystem CreateSystem([NotNull] string systemId, [NotNull] SparkplugConnectionDescriptor connectionDescriptor, SparkplugVersions sparkplugVersion)
		{
			#region Check arguments

			Always.RequiresNotNull(systemId, "systemId");
			Always.RequiresNotNull(connectionDescriptor, "connectionDescriptor");

			#endregion

			// Serialize to prevent simultaneous creation of the same system by different threads
			lock (SharedSerialize)
			{
				// On creation, None is replaced by PayloadB, so a stored system always carries a
				// concrete version. On lookup, None means any version instead.
				if (sparkplugVersion == SparkplugVersions.None)
					sparkplugVersion = SparkplugVersions.PayloadB;

				// Create new system and append it to the collection
				EasySparkplugSystem result = new EasySparkplugSystem(systemId, connectionDescriptor, sparkplugVersion, this);
				// The collection is keyed by SystemId through the selector given in the static
				// constructor. Adding an id that is already present throws ArgumentException,
				// which matches this method's documented contract.
				SharedSystems.Add(result);
				return result;
			}
		}

		/// <summary>
		/// Finds a <see cref="EasySparkplugSystem"/> for given connection descriptor.
		/// </summary>
		/// 
		/// <param name="connectionDescriptor">
		/// The connection descriptor.
		/// </param>
		/// 
		/// <returns>
		/// The system, or <c>null</c> (Nothing in Visual Basic) if the system does not exist.
		/// </returns>
		/// 
		/// <exception cref="ArgumentNullException">
		/// <paramref name="connectionDescriptor"/> is <c>null</c>.
		/// </exception>
		[CanBeNull]
		[Throws(typeof(ArgumentNullException))]
		public EasySparkplugSystem FindSystemByConnectionDescriptor([NotNull] SparkplugConnectionDescriptor connectionDescriptor)
		{
			#region Check arguments

			Always.RequiresNotNull(connectionDescriptor, nameof(connectionDescriptor));

			#endregion

			// Passing None makes the version irrelevant, so the first system with an equal
			// descriptor is returned.
			return FindSystemByConnectionDescriptor(connectionDescriptor, SparkplugVersions.None);
		}

		/// <summary>
		/// Finds a <see cref="EasySparkplugSystem"/> for given connection descriptor.
		/// </summary>
		/// 
		/// <param name="connectionDescriptor">
		/// The connection descriptor.
		/// </param>
		/// <param name="sparkplugVersion">
		/// The Sparkplug version.
		/// </param>
		/// 
		/// <returns>
		/// The system, or <c>null</c> (Nothing in Visual Basic) if the system does not exist.
		/// </returns>
		/// 
		/// <exception cref="ArgumentNullException">
		/// <paramref name="connectionDescriptor"/> is <c>null</c>.
		/// </exception>
		[CanBeNull]
		[Throws(typeof(ArgumentNullException))]
		public EasySparkplugSystem FindSystemByConnectionDescriptor([NotNull] SparkplugConnectionDescriptor connectionDescriptor, SparkplugVersions sparkplugVersion)
		{
			#region Check arguments

			Always.RequiresNotNull(connectionDescriptor, nameof(connectionDescriptor));

			#endregion

			// Serialize to prevent simultaneous creation of the same system by different threads
			lock (SharedSerialize)
			{
				return
					SharedSystems.FirstOrDefault(
						delegate(EasySparkplugSystem candidateSystem)
						{
							// Matching uses the == operator of the descriptor type. When
							// sparkplugVersion is None, a system of any version with that
							// descriptor matches. Only the first match in collection order is
							// returned.
							return
								candidateSystem.ConnectionDescriptor == connectionDescriptor &&
								(sparkplugVersion == SparkplugVersions.None || candidateSystem.SparkplugVersion == sparkplugVersion);
						});
			}
		}

		/// <summary>
		/// Finds a <see cref="EasySparkplugSystem"/> with a given system Id.
		/// </summary>
		/// 
		/// <param name="systemId">
		/// The system Id.
		/// </param>
		/// 
		/// <returns>
		/// The system with a given <paramref name="systemId"/>, or <c>null</c> (Nothing in Visual Basic) if such system does not exist.
		/// </returns>
		/// 
		/// <exception cref="ArgumentNullException">
		/// <paramref name="systemId"/> is <c>null</c>.
		/// </exception>
		[CanBeNull]
		[Throws(typeof(ArgumentNullException))]
		public EasySparkplugSystem FindSystemBySystemId([NotNull] string systemId)
		{
			#region Check arguments

			Always.RequiresNotNull(systemId, "systemId");

			#endregion

			// Serialize to prevent simultaneous creation of the same system by different threads
			lock (SharedSerialize)
			{
				EasySparkplugSystem system;
				// This is an exact-key lookup on SystemId. An empty id is looked up like any other
				// key.
				return SharedSystems.TryGetValue(systemId, out system) ? system : null;
			}
		}

		/// <summary>
		/// Finds the <see cref="EasySparkplugHostApplication"/> with a given <paramref name="hostDescriptor"/>,
		/// or creates it, if not yet exists, with the given Host Id from the descriptor.
		/// </summary>
		/// 
		/// <param name="hostDescriptor">
		/// Descriptor of the Host.
		/// </param>
		/// 
		/// <returns>
		/// The host application.
		/// </returns>
		/// 
		/// <exception cref="ArgumentNullException">
		/// <paramref name="hostDescriptor"/> is <c>null</c>.
		/// </exception>
		/// <exception cref="SparkplugException">
		/// Underlying Sparkplug operation failed.
		/// </exception>
		[NotNull]
		[Throws(typeof(ArgumentNullException))]
		[Throws(typeof(SparkplugException))]
		public EasySparkplugHostApplication FindOrCreateHostApplication([NotNull] SparkplugHostDescriptor hostDescriptor)
		{
			#region Check arguments
			
			Always.RequiresNotNull(hostDescriptor, nameof(hostDescriptor));
			
			#endregion

			EasySparkplugSystem system = FindOrCreateSystem(hostDescriptor);
			// The system is found or created first, subject to AutoCreateSystem, and the host is
			// then looked up by HostId within that system only.
			return system.FindOrCreateHostApplication(hostDescriptor.HostId);
		}

		/// <summary>
		/// Finds the <see cref="EasySparkplugSystem"/> with a given <paramref name="systemDescriptor"/>,
		/// or creates it, if not yet exists.
		/// </summary>
		/// 
		/// <param name="systemDescriptor">
		/// Descriptor of the system.
		/// </param>
		/// 
		/// <returns>
		/// The system.
		/// </returns>
		/// 
		/// <exception cref="ArgumentNullException">
		/// <paramref name="systemDescriptor"/> is <c>null</c>.
		/// </exception>
		/// <exception cref="SparkplugException">
		/// Underlying Sparkplug operation failed.
		/// </exception>
		[NotNull]
		[Throws(typeof(ArgumentNullException))]
		[Throws(typeof(SparkplugException))]
		public EasySparkplugSystem FindOrCreateSystem([NotNull] SparkplugSystemDescriptor systemDescriptor)
		{
			#region Check arguments
			
			Always.RequiresNotNull(systemDescriptor, nameof(systemDescriptor));
			
			#endregion

			// The descriptor's SystemId, ConnectionDescriptor and SparkplugVersion drive the same
			// find-or-create rules as the explicit overload.
			return FindOrCreateSystem(systemDescriptor.SystemId, systemDescriptor.ConnectionDescriptor, systemDescriptor.SparkplugVersion);
		}

		/// <summary>
		/// Finds the <see cref="EasySparkplugSystem"/> with a given connection descriptor and system Id or easy.
		/// If not found, then the system will be created, unless <see cref="AutoCreateSystem"/> is <c>false</c>.
		/// </summary>
		/// <param name="systemId">
		/// User-defined Id of <see cref="EasySparkplugSystem"/>. When empty, it will cause the <see cref="EasySparkplugSystem"/>
		/// to be found using the <paramref name="connectionDescriptor"/> parameter - if the assumption is allowed.
		/// </param>
		/// 
		/// <param name="connectionDescriptor">
		/// The connection descriptor.
		/// </param>
		/// 
		/// <returns>
		/// The system.
		/// </returns>
		/// 
		/// <exception cref="ArgumentNullException">
		/// <paramref name="systemId"/> or <paramref name="connectionDescriptor"/> is <c>null</c>.
		/// </exception>
		/// <exception cref="SparkplugException">
		/// Underlying Sparkplug operation failed.
		/// </exception>
		[NotNull]
		[Throws(typeof(ArgumentNullException))]
		[Throws(typeof(SparkplugException))]
		public EasySparkplugSystem FindOrCreateSystem([NotNull] string systemId, [NotNull] SparkplugConnectionDescriptor connectionDescriptor)
		{
			#region Check arguments

			Always.RequiresNotNull(systemId, "systemId");
			
			#endregion

			// None lets an existing system of any version match. A newly created system gets
			// PayloadB.
			return FindOrCreateSystem(systemId, connectionDescriptor, SparkplugVersions.None);
		}

		/// <summary>
		/// Finds the <see cref="EasySparkplugSystem"/> with a given connection descriptor and system Id or easy.
		/// If not found, then the system will be created, unless <see cref="AutoCreateSystem"/> is <c>false</c>.
		/// </summary>
		/// <param name="systemId">
		/// User-defined Id of <see cref="EasySparkplugSystem"/>. When empty, it will cause the <see cref="EasySparkplugSystem"/>
		/// to be found using the <paramref name="connectionDescriptor"/> parameter - if the assumption is allowed.
		/// </param>
		/// 
		/// <param name="connectionDescriptor">
		/// The connection descriptor.
		/// </param>
		/// <param name="sparkplugVersion">
		/// The Sparkplug version.
		/// </param>
		/// 
		/// <returns>
		/// The system.
		/// </returns>
		/// 
		/// <exception cref="ArgumentNullException">
		/// <paramref name="systemId"/> or <paramref name="connectionDescriptor"/> is <c>null</c>.
		/// </exception>
		/// <exception cref="SparkplugException">
		/// Underlying Sparkplug operation failed.
		/// </exception>
		[NotNull]
		[Throws(typeof(ArgumentNullException))]
		[Throws(typeof(SparkplugException))]
		public EasySparkplugSystem FindOrCreateSystem([NotNull] string systemId, [NotNull] SparkplugConnectionDescriptor connectionDescriptor, SparkplugVersions sparkplugVersion)
		{
			#region Check arguments

			Always.RequiresNotNull(systemId, "systemId");
			
			#endregion

			// Serialize to prevent simultaneous creation of the same system by different threads
			lock (SharedSerialize)
			{
				// An empty id means "find by connection". A system with a matching descriptor and
				// version is reused; otherwise a fresh id is generated, but only when
				// AutoCreateSystem allows it.
				if (String.IsNullOrEmpty(systemId))
				{
					// SharedSerialize is already held here, and the nested lock in this call
					// re-enters it without blocking.
					EasySparkplugSystem existingSystem = FindSystemByConnectionDescriptor(connectionDescriptor, sparkplugVersion);
					if (existingSystem != null)
						return existingSystem;

                    // Check whether automatic system creation is allowed to proceed
                    if (!AutoCreateSystem)
						throw
							SparkplugException.Create(
								SparkplugEngine.CreateSystemNotFoundByConnectionDescriptorException(
									connectionDescriptor, sparkplugVersion));

					// Example: the "B" format gives 38 characters, 32 hex digits in hyphenated
					// groups enclosed in braces. A generated id cannot be empty, so the next
					// lookup goes by this id.
					systemId = NewSystemId();
				}
				else
				{
					// SharedSerialize is already held here as well, so this nested lock re-enters
					// it the same way.
					EasySparkplugSystem existingSystem = FindSystemBySystemId(systemId);
					if (existingSystem != null)
					{
						// A system with this id already exists. It is accepted only with the same
						// connection descriptor and any other descriptor throws. The requested
						// Sparkplug version is not compared here.
						if (connectionDescriptor != existingSystem.ConnectionDescriptor)
							throw
								SparkplugException.Create(
									SparkplugEngine.CreateSystemConnectionDescriptorMismatchException(systemId));
						return existingSystem;
					}

                    // Check whether automatic system creation is allowed to proceed
                    if (!AutoCreateSystem)
						throw
							SparkplugException.Create(
								SparkplugEngine.CreateSystemNotFoundBySystemIdException(systemId));
				}

				// CreateSystem takes SharedSerialize again. The monitor is re-entrant for this
				// thread, so lookup and creation form one atomic step and no other thread can add
				// the same id in between.
				return CreateSystem(systemId, connectionDescriptor, sparkplugVersion);
			} // lock (SharedSerialize)
		}

		/// <summary>
		/// Destroys a <see cref="EasySparkplugSystem"/> with a given system Id.
		/// </summary>
		/// 
		/// <param name="systemId">
		/// The system Id.
		/// </param>
		/// 
		/// <exception cref="ArgumentNullException">
		/// <paramref name="systemId"/> is <c>null</c>.
		/// </exception>
		/// <exception cref="SparkplugException">
		/// Underlying Sparkplug operation failed.
		/// </exception>
		[Throws(typeof(ArgumentNullException))]
		[Throws(typeof(SparkplugException))]
		public void DestroySystem([NotNull] string systemId)
		{
			#region Check arguments

			Always.RequiresNotNull(systemId, "systemId");

			#endregion

			// Serialize to prevent simultaneous creation of the same system by different threads
			lock (SharedSerialize)
			{
				// Remove returns false when no system has this id. That case is reported as
				// ArgumentException rather than a silent no-op.
				if (!SharedSystems.Remove(systemId))
				{
					throw new ArgumentException("Attempt to destroy non-existing Sparkplug system with system Id \"" + systemId + "\".").
						SetErrorId("BriviNex.{E0B6FE4F}");
				}
			}
		}

		/// <summary>
		/// Static equivalent of <see cref="IServiceProvider.GetService"/>.
		/// </summary>
		[Throws(typeof(ArgumentNullException))]
		public object GetService([NotNull] Type serviceType)
		{
			#region Check arguments
			Always.RequiresNotNull(serviceType, "serviceType");
			#endregion

			// Read through SharedServiceProvider, so the static activation that adds the
			// plugin-management and timing services has run.
			return SharedServiceProvider.GetService(serviceType);
		}

		#endregion

		#region Internal methods

		/// <summary>
		/// Generates a component ID from the given <paramref name="template"/>,
		/// using standard interpolation format as a pattern.
		/// It inserts things such as module name, method name, etc. into the result instead of
		/// interpolation parts.
		/// </summary>
		/// <param name="template">
		/// The attribute value template.
		/// </param>
		/// <returns>
		/// The formatted string filled with information about the current method
		/// (module name, method name, class name, application name, application version etc.),
		/// if patterns were used, or the <paramref name="template"/> itself if it did not contain
		/// patterns.
		/// </returns>
		[ThrowsNothing]
		[NotNull]
		internal string GenerateComponentId(
			[NotNull] string template)
		{
			// Application information is gathered anew on each call, so the placeholders reflect
			// the module and version at call time.
			ApplicationInformation appInfo = new ApplicationInformation
				(
				ApplicationInformation.FindModuleName(),
				AssemblyUtilities.ApplicationAssembly,
				ApplicationInformation.FindVersionInfo()
				);
			// A template without placeholders is returned unchanged.
			return appInfo.FormatParameterizedString(template, false);
		}

		#endregion

		#region Nested classes

		/// <summary>
		/// Implementation of <see cref="IPluginResolveService"/> for static infrastructure object.
		/// </summary>
		private class StaticPluginResolveService : IPluginResolveService
		{
			#region IPluginResolveService Members

			public ValueResult<IPlugin> ResolvePlugin(string uriString)
			{
				switch (uriString)
				{
					case ConsoleInteractionPlugin.UriString:
						return ValueResult.Success<IPlugin>(new ConsoleInteractionPlugin());
					case BriviNex.BaseLib.Forms.Plugins.WindowsFormsInteraction.WindowsFormsInteractionPlugin.UriString:
						// The type is looked up by its assembly-qualified name at run time, so the
						// forms assembly may be absent. An absent type gives a null type without
						// an exception; a load problem is returned as the exception.
						Exception exception = TypeUtilities.EnrichedTryGetType(
							"BriviNex.BaseLib.Forms.Plugins.WindowsFormsInteraction.WindowsFormsInteractionPlugin, BriviNex.BaseLibForms, Version=5.83.0.1, Culture=neutral, PublicKeyToken=6faddca41dacb409", false, out Type windowsFormsServicePluginType);
						if (exception != null)
							return ValueResult.Failure<IPlugin>(exception);
						// A missing forms assembly becomes a failure result with a stable error
						// id, not an exception. Console-only processes still activate.
						if (windowsFormsServicePluginType == null)
							return ValueResult.Failure<IPlugin>(new CustomException("BaseLibForms assembly (for WindowsFormsInteractionPlugin type) was not found. This is normal unless Windows user interaction is needed.").SetErrorId("BriviNex.{22C3C569}"));
						// The plugin type must have a public parameterless constructor for
						// Activator.CreateInstance to succeed.
						return ValueResult.Success<IPlugin>((IPlugin)Activator.CreateInstance(windowsFormsServicePluginType));
					default:
						// An unknown URI yields null, not a failure result. This separates "not
						// ours" from "ours but could not be loaded".
						return null;
				}
			}

			#endregion
		}

		#endregion
	}
}
