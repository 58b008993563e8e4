using System;
using System.Text;
using BriviNex.BaseLib.Diagnostics;

namespace BriviNex.BaseLib
{
    /// <summary>
    /// Describes a resource by its URL (scheme, user information, host, port and the rest of the URL).
    /// </summary>
    /// <remarks>
    /// The descriptor string is taken apart without validation (malformed text fails where the URL is resolved); a
    /// string without <c>"://"</c> gets <see cref="InitialScheme"/>. Descriptors of the same runtime type are equal when
    /// their URL parts are, the scheme and the host compared case-insensitively.
    /// </remarks>
    [Serializable]
    public class ResourceDescriptor : Info
    {
        #region Fields

        /// <summary>The scheme given explicitly; empty when none was given.</summary>
        private string _scheme = "";

        /// <summary>The user information (e.g. "user:password"), without the "@".</summary>
        private string _userInfo = "";

        /// <summary>The host (an IPv6 address includes its brackets).</summary>
        private string _host = "";

        /// <summary>The port text, without the ":".</summary>
        private string _port = "";

        /// <summary>The rest of the URL: path, query and fragment, as given.</summary>
        private string _rest = "";

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new, empty instance (<see cref="IsNull"/> is <see langword="true"/>).
        /// </summary>
        public ResourceDescriptor()
        {
        }

        /// <summary>
        /// Initializes a new instance from a descriptor string. The string is not validated.
        /// </summary>
        /// <param name="descriptorString">The descriptor string: a URL, possibly without a scheme, or a host name.</param>
        /// <exception cref="ArgumentNullException"><paramref name="descriptorString"/> is <see langword="null"/>.</exception>
        public ResourceDescriptor(string descriptorString)
        {
            Always.RequiresNotNull(descriptorString, nameof(descriptorString));
            Parse(descriptorString);
        }

        /// <summary>
        /// Initializes a new instance from a <see cref="Uri"/>.
        /// </summary>
        /// <param name="uri">The URI, taken as originally written. <see langword="null"/> gives an empty descriptor.</param>
        public ResourceDescriptor(Uri uri)
        {
            if (uri != null)
                Parse(uri.OriginalString);
        }

        /// <summary>
        /// Initializes a new instance that is a copy of another descriptor.
        /// </summary>
        /// <param name="resourceDescriptor">The descriptor to copy.</param>
        /// <exception cref="ArgumentNullException"><paramref name="resourceDescriptor"/> is <see langword="null"/>.</exception>
        public ResourceDescriptor(ResourceDescriptor resourceDescriptor)
            : base(Always.PassThroughNonNull(resourceDescriptor, nameof(resourceDescriptor)))
        {
            _scheme = resourceDescriptor._scheme;
            _userInfo = resourceDescriptor._userInfo;
            _host = resourceDescriptor._host;
            _port = resourceDescriptor._port;
            _rest = resourceDescriptor._rest;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the host part of the URL. Setting it leaves the other parts unchanged.
        /// </summary>
        /// <exception cref="ArgumentNullException">The value set is <see langword="null"/>.</exception>
        public string Host
        {
            get => _host;
            set => _host = Always.PassThroughNonNull(value, nameof(value));
        }

        /// <summary>
        /// Gets whether the descriptor is empty (no part of the URL is set).
        /// </summary>
        public bool IsNull => _scheme.Length == 0 && IsEmptyExceptScheme;

        /// <summary>
        /// Gets the full URL, with <see cref="InitialScheme"/> when no scheme was given; empty for an empty descriptor.
        /// </summary>
        public string UrlString
        {
            get
            {
                if (IsNull)
                    return "";

                var builder = new StringBuilder();
                string scheme = EffectiveScheme;
                if (scheme.Length != 0)
                    builder.Append(scheme).Append("://");
                if (_userInfo.Length != 0)
                    builder.Append(_userInfo).Append('@');
                // An IPv6 address given without brackets gets them, so that the port stays separable.
                if (_host.IndexOf(':') >= 0 && !_host.StartsWith("[", StringComparison.Ordinal))
                    builder.Append('[').Append(_host).Append(']');
                else
                    builder.Append(_host);
                if (_port.Length != 0)
                    builder.Append(':').Append(_port);
                builder.Append(_rest);
                return builder.ToString();
            }
        }

        /// <summary>
        /// Gets the scheme used when the descriptor string gives none. Empty (no scheme) in this class.
        /// </summary>
        protected virtual string InitialScheme => "";

        #endregion

        #region Public methods

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
                return true;
            // Info.Equals checks that the runtime types are the same.
            if (!(obj is ResourceDescriptor other) || !base.Equals(obj))
                return false;
            return string.Equals(EffectiveScheme, other.EffectiveScheme, StringComparison.OrdinalIgnoreCase) &&
                   string.Equals(_userInfo, other._userInfo, StringComparison.Ordinal) &&
                   string.Equals(_host, other._host, StringComparison.OrdinalIgnoreCase) &&
                   string.Equals(_port, other._port, StringComparison.Ordinal) &&
                   string.Equals(_rest, other._rest, StringComparison.Ordinal);
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            return HashCode.Combine(
                base.GetHashCode(),
                StringComparer.OrdinalIgnoreCase.GetHashCode(EffectiveScheme),
                StringComparer.Ordinal.GetHashCode(_userInfo),
                StringComparer.OrdinalIgnoreCase.GetHashCode(_host),
                StringComparer.Ordinal.GetHashCode(_port),
                StringComparer.Ordinal.GetHashCode(_rest));
        }

        /// <summary>
        /// Returns the URL of the resource.
        /// </summary>
        /// <returns>The <see cref="UrlString"/>.</returns>
        public override string ToString()
        {
            return UrlString;
        }

        #endregion

        #region Private members

        /// <summary>
        /// Whether all parts other than the scheme are empty.
        /// </summary>
        private bool IsEmptyExceptScheme =>
            _userInfo.Length == 0 && _host.Length == 0 && _port.Length == 0 && _rest.Length == 0;

        /// <summary>
        /// The scheme the URL is composed with: the explicit one, else <see cref="InitialScheme"/> (none for an empty
        /// descriptor).
        /// </summary>
        private string EffectiveScheme
        {
            get
            {
                if (_scheme.Length != 0)
                    return _scheme;
                return IsEmptyExceptScheme ? "" : InitialScheme ?? "";
            }
        }

        /// <summary>
        /// Takes a descriptor string apart into the URL parts, without validation.
        /// </summary>
        private void Parse(string text)
        {
            text = text.Trim();

            int schemeEnd = text.IndexOf("://", StringComparison.Ordinal);
            if (schemeEnd >= 0)
            {
                _scheme = text.Substring(0, schemeEnd);
                text = text.Substring(schemeEnd + 3);
            }

            // The authority ends where the path, query or fragment starts.
            int authorityEnd = text.IndexOfAny(new[] { '/', '?', '#' });
            string authority = authorityEnd >= 0 ? text.Substring(0, authorityEnd) : text;
            _rest = authorityEnd >= 0 ? text.Substring(authorityEnd) : "";

            int at = authority.LastIndexOf('@');
            if (at >= 0)
            {
                _userInfo = authority.Substring(0, at);
                authority = authority.Substring(at + 1);
            }

            // The port follows the last ':', unless that ':' is inside an IPv6 address.
            int colon = authority.LastIndexOf(':');
            bool isPortColon = colon >= 0 &&
                (authority.StartsWith("[", StringComparison.Ordinal)
                    ? authority.IndexOf(']') < colon
                    : authority.IndexOf(':') == colon);
            if (isPortColon)
            {
                _host = authority.Substring(0, colon);
                _port = authority.Substring(colon + 1);
            }
            else
            {
                _host = authority;
            }
        }

        #endregion
    }
}
