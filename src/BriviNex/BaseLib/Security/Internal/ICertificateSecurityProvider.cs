using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Security.Internal
{
    /// <summary>
    /// Decides on certificates used in TLS connections: accepts or rejects the remote certificate, and
    /// supplies the client certificates to present. Optional service; when none is registered the
    /// platform's validation applies and no client certificate is presented.
    /// </summary>
    public interface ICertificateSecurityProvider
    {
        /// <summary>
        /// Gets the client certificates to present to the remote host.
        /// </summary>
        /// <param name="targetHost">The host name the connection is made to.</param>
        /// <returns>The certificates, or <c>null</c> for none.</returns>
        [CanBeNull]
        X509CertificateCollection GetClientCertificates([NotNull] string targetHost);

        /// <summary>
        /// Decides whether the certificate presented by the remote host is accepted.
        /// </summary>
        /// <param name="targetHost">The host name the connection is made to.</param>
        /// <param name="certificate">The remote certificate, or <c>null</c> when none was presented.</param>
        /// <param name="chain">The chain built for the certificate, or <c>null</c>.</param>
        /// <param name="sslPolicyErrors">The errors found by the platform's validation.</param>
        /// <returns><c>true</c> to accept the certificate.</returns>
        bool ValidateRemoteCertificate([NotNull] string targetHost, [CanBeNull] X509Certificate certificate,
            [CanBeNull] X509Chain chain, SslPolicyErrors sslPolicyErrors);
    }
}
