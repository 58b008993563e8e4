using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using JetBrains.Annotations;
using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib.Diagnostics;

namespace BriviNex.BaseLib.Portable
{
    /// <summary>
    /// Information about the running application, and formatting of strings with placeholders filled from it.
    /// </summary>
    public class ApplicationInformation
    {
        #region Construction

        /// <summary>
        /// Creates an instance from the given pieces of information; each may be <c>null</c> when not known.
        /// </summary>
        /// <param name="moduleName">The name of the application's main module.</param>
        /// <param name="assembly">The application assembly.</param>
        /// <param name="versionInfo">The version information of the application file.</param>
        public ApplicationInformation([CanBeNull] string moduleName, [CanBeNull] Assembly assembly, [CanBeNull] FileVersionInfo versionInfo)
        {
            _moduleName = moduleName;
            _assembly = assembly;
            _versionInfo = versionInfo;
        }

        #endregion

        #region Public static methods

        /// <summary>
        /// Finds the name of the application's main module, without extension: the module of the entry
        /// assembly, or the main module of the process when the entry assembly has no module file.
        /// </summary>
        /// <returns>The module name, or <c>null</c> when it cannot be determined.</returns>
        [CanBeNull]
        [ThrowsNothing]
        public static string FindModuleName()
        {
            try
            {
                string moduleName = Assembly.GetEntryAssembly()?.ManifestModule.Name;
                // Single-file and in-memory assemblies report a module name such as "<Unknown>".
                if (string.IsNullOrEmpty(moduleName) || moduleName.StartsWith("<", StringComparison.Ordinal))
                {
                    using Process process = Process.GetCurrentProcess();
                    moduleName = process.MainModule?.ModuleName;
                }
                return string.IsNullOrEmpty(moduleName) ? null : Path.GetFileNameWithoutExtension(moduleName);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Finds the version information of the application: of the entry assembly file, or of the process
        /// executable when the entry assembly has no file.
        /// </summary>
        /// <returns>The version information, or <c>null</c> when it cannot be determined.</returns>
        [CanBeNull]
        [ThrowsNothing]
        public static FileVersionInfo FindVersionInfo()
        {
            try
            {
                string path = Assembly.GetEntryAssembly()?.Location;
                if (string.IsNullOrEmpty(path))
                    path = Environment.ProcessPath;
                return string.IsNullOrEmpty(path) || !File.Exists(path) ? null : FileVersionInfo.GetVersionInfo(path);
            }
            catch (Exception)
            {
                return null;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Replaces the <c>$(Token)</c> placeholders of a template with information about the application, using the
        /// first of the ';'-separated alternatives whose tokens all have a value.
        /// </summary>
        /// <remarks>
        /// Tokens (case-insensitive): <c>CanonicalizedHostName</c> (lower case), <c>ModuleName</c>,
        /// <c>VersionInfoTokens</c> (company, product, file description) and <c>AssemblyTokens</c> (company, product,
        /// name); the last two join their distinct parts with ':'. '/', '+', '#' and control characters become '_'.
        /// </remarks>
        /// <param name="template">The template; returned unchanged when it has no placeholder.</param>
        /// <param name="throwOnError">
        /// <c>true</c> to throw a <see cref="FormatException"/> when no alternative can be filled; <c>false</c> to
        /// return the last alternative with the missing tokens left empty.
        /// </param>
        /// <returns>The formatted string.</returns>
        [NotNull]
        public string FormatParameterizedString([NotNull] string template, bool throwOnError)
        {
            Always.RequiresNotNull(template, nameof(template));

            if (template.IndexOf(PlaceholderStart, StringComparison.Ordinal) < 0)
                return template;

            string[] alternatives = template.Split(AlternativeSeparator);
            string result = null;
            string unresolvedTokenName = null;
            foreach (string alternative in alternatives)
            {
                result = FormatAlternative(alternative, out unresolvedTokenName);
                if (unresolvedTokenName == null)
                    return result;
            }

            if (throwOnError)
                throw new FormatException($"No alternative of the template \"{template}\" can be filled; the token \"{unresolvedTokenName}\" has no value.");
            return result;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Fills the placeholders of one alternative; <paramref name="unresolvedTokenName"/> receives the name of
        /// the first token without value (which is left empty), or <c>null</c>.
        /// </summary>
        [NotNull]
        private string FormatAlternative([NotNull] string alternative, [CanBeNull] out string unresolvedTokenName)
        {
            unresolvedTokenName = null;
            var stringBuilder = new StringBuilder();
            int index = 0;
            while (index < alternative.Length)
            {
                int start = alternative.IndexOf(PlaceholderStart, index, StringComparison.Ordinal);
                int end = start < 0 ? -1 : alternative.IndexOf(PlaceholderEnd, start + PlaceholderStart.Length);
                if (end < 0)
                {
                    // No further (complete) placeholder: the rest is literal text.
                    stringBuilder.Append(alternative, index, alternative.Length - index);
                    break;
                }

                stringBuilder.Append(alternative, index, start - index);
                string tokenName = alternative.Substring(start + PlaceholderStart.Length, end - start - PlaceholderStart.Length);
                string value = GetTokenValue(tokenName);
                if (string.IsNullOrEmpty(value))
                    unresolvedTokenName ??= tokenName;
                else
                    stringBuilder.Append(value);
                index = end + 1;
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Returns the value of a token, or <c>null</c> when the token is unknown or has no value.
        /// </summary>
        [CanBeNull]
        private string GetTokenValue([NotNull] string tokenName)
        {
            string value = tokenName.Trim().ToLowerInvariant() switch
            {
                "canonicalizedhostname" => FindHostName()?.ToLowerInvariant(),
                "modulename" => _moduleName,
                "versioninfotokens" => _versionInfo == null ? null
                    : JoinTokens(_versionInfo.CompanyName, _versionInfo.ProductName, _versionInfo.FileDescription),
                "assemblytokens" => _assembly == null ? null : JoinTokens(
                    _assembly.GetCustomAttribute<AssemblyCompanyAttribute>()?.Company,
                    _assembly.GetCustomAttribute<AssemblyProductAttribute>()?.Product,
                    _assembly.GetName().Name),
                _ => null,
            };
            return value == null ? null : MakeTopicLevelSafe(value.Trim());
        }

        /// <summary>
        /// Returns the host name of this computer, or <c>null</c>.
        /// </summary>
        [CanBeNull]
        private static string FindHostName()
        {
            try
            {
                string hostName = Dns.GetHostName();
                return string.IsNullOrWhiteSpace(hostName) ? Environment.MachineName : hostName;
            }
            catch (Exception)
            {
                return Environment.MachineName;
            }
        }

        /// <summary>
        /// Joins the non-empty values, without repeats (case-insensitive), with ':'; <c>null</c> when there
        /// is none.
        /// </summary>
        [CanBeNull]
        private static string JoinTokens([NotNull] params string[] values)
        {
            var tokens = new List<string>();
            foreach (string value in values)
            {
                string token = value?.Trim();
                if (!string.IsNullOrEmpty(token) && !tokens.Exists(t => string.Equals(t, token, StringComparison.OrdinalIgnoreCase)))
                    tokens.Add(token);
            }
            return tokens.Count == 0 ? null : string.Join(":", tokens);
        }

        /// <summary>
        /// Replaces the characters that cannot appear in an MQTT topic level ('/', '+', '#', control
        /// characters) with '_'.
        /// </summary>
        [NotNull]
        private static string MakeTopicLevelSafe([NotNull] string value)
        {
            var stringBuilder = new StringBuilder(value.Length);
            foreach (char c in value)
                stringBuilder.Append(c == '/' || c == '+' || c == '#' || char.IsControl(c) ? '_' : c);
            return stringBuilder.ToString();
        }

        #endregion

        #region Private fields

        [NotNull] private const string PlaceholderStart = "$(";
        private const char PlaceholderEnd = ')';
        private const char AlternativeSeparator = ';';

        [CanBeNull] private readonly string _moduleName;
        [CanBeNull] private readonly Assembly _assembly;
        [CanBeNull] private readonly FileVersionInfo _versionInfo;

        #endregion
    }
}
