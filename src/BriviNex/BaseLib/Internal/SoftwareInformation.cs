using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using JetBrains.Annotations;
using BriviNex.BaseLib.Diagnostics;

namespace BriviNex.BaseLib.Internal
{
    /// <summary>
    /// Provides the licence and notice texts of an assembly and of the assemblies it depends on. The texts
    /// are the manifest resources whose file part is NOTICE or LICENSE (optionally with .txt or .md).
    /// </summary>
    public class SoftwareInformation
    {
        #region Construction

        /// <summary>
        /// Creates an instance for the given assembly.
        /// </summary>
        /// <param name="assembly">The assembly whose notices are provided.</param>
        public SoftwareInformation([NotNull] Assembly assembly)
        {
            Always.RequiresNotNull(assembly, nameof(assembly));
            Assembly = assembly;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets the assembly whose notices are provided.
        /// </summary>
        [NotNull]
        public Assembly Assembly { get; }

        #endregion

        #region Public methods

        /// <summary>
        /// Returns the notices (licences, copyrights) of the assembly and of the assemblies named by
        /// <see cref="GetReferencedAssemblyNames"/>, skipping the assemblies already in
        /// <paramref name="artifactsScanned"/>; each assembly scanned is added to the set. Assemblies
        /// that cannot be loaded are skipped.
        /// </summary>
        /// <param name="artifactsScanned">The set of artifacts scanned so far; updated as the sequence is enumerated.</param>
        /// <returns>The notice texts.</returns>
        [NotNull]
        [ItemNotNull]
        public virtual IEnumerable<string> GetNotices([NotNull] ISet<object> artifactsScanned)
        {
            Always.RequiresNotNull(artifactsScanned, nameof(artifactsScanned));
            return GetNoticesIterator(artifactsScanned);
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Returns the names of the assemblies this assembly depends on, whose notices are also provided.
        /// The default is the assemblies referenced by <see cref="Assembly"/>.
        /// </summary>
        [NotNull]
        [ItemNotNull]
        protected virtual IEnumerable<string> GetReferencedAssemblyNames()
        {
            return Assembly.GetReferencedAssemblies().Select(assemblyName => assemblyName.FullName);
        }

        #endregion

        #region Private methods

        [NotNull]
        [ItemNotNull]
        private IEnumerable<string> GetNoticesIterator([NotNull] ISet<object> artifactsScanned)
        {
            foreach (string notice in GetAssemblyNotices(Assembly, artifactsScanned))
                yield return notice;

            foreach (string assemblyName in GetReferencedAssemblyNames())
            {
                Assembly referencedAssembly = TryLoadAssembly(assemblyName);
                if (referencedAssembly == null)
                    continue;
                foreach (string notice in GetAssemblyNotices(referencedAssembly, artifactsScanned))
                    yield return notice;
            }
        }

        /// <summary>
        /// Returns the notices of one assembly unless it has been scanned already.
        /// </summary>
        [NotNull]
        [ItemNotNull]
        private static IEnumerable<string> GetAssemblyNotices([NotNull] Assembly assembly, [NotNull] ISet<object> artifactsScanned)
        {
            if (!artifactsScanned.Add(assembly))
                yield break;

            foreach (string resourceName in assembly.GetManifestResourceNames().Where(IsNoticeResourceName).OrderBy(name => name, StringComparer.Ordinal))
            {
                using Stream stream = assembly.GetManifestResourceStream(resourceName);
                if (stream == null)
                    continue;
                using var reader = new StreamReader(stream);
                yield return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// Determines whether a manifest resource name denotes a notice or licence file.
        /// </summary>
        private static bool IsNoticeResourceName([NotNull] string resourceName)
        {
            return NoticeFileNames.Any(fileName => resourceName.Equals(fileName, StringComparison.OrdinalIgnoreCase) ||
                resourceName.EndsWith("." + fileName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Loads the assembly of the given name, or returns <c>null</c> when it cannot be loaded.
        /// </summary>
        [CanBeNull]
        private static Assembly TryLoadAssembly([NotNull] string assemblyName)
        {
            try
            {
                return Assembly.Load(assemblyName);
            }
            catch (Exception exception) when (exception is FileNotFoundException or FileLoadException or BadImageFormatException or ArgumentException)
            {
                return null;
            }
        }

        #endregion

        #region Private fields

        [NotNull]
        [ItemNotNull]
        private static readonly string[] NoticeFileNames =
        {
            "NOTICE", "NOTICE.txt", "NOTICE.md", "LICENSE", "LICENSE.txt", "LICENSE.md",
        };

        #endregion
    }
}
