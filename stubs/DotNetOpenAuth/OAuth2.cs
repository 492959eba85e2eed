// Stand-in for the DotNetOpenAuth OAuth2 client package (not served): the members SendMailGMAIL uses.
// It builds the consent page address; the code-for-token exchange and the refresh (Google sign-in)
// are not rebuilt and throw NotSupportedException, which SendMailGMAIL turns into false.
using System;
using System.Collections.Generic;

namespace DotNetOpenAuth.OAuth2
{
    public enum ProtocolVersion { V20 }

    public class AuthorizationServerDescription
    {
        public Uri AuthorizationEndpoint { get; set; }
        public Uri TokenEndpoint { get; set; }
        public ProtocolVersion ProtocolVersion { get; set; }
    }

    public interface IAuthorizationState
    {
        string AccessToken { get; set; }
        string RefreshToken { get; set; }
        DateTime? AccessTokenExpirationUtc { get; set; }
    }

    public class AuthorizationState : IAuthorizationState
    {
        public AuthorizationState(IEnumerable<string> scopes)
        {
        }

        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }
        public DateTime? AccessTokenExpirationUtc { get; set; }
    }

    public class ClientCredentialApplicator
    {
        public static ClientCredentialApplicator PostParameter(string secret)
        {
            return new ClientCredentialApplicator();
        }
    }

    /// <summary>
    /// An installed application's client: the user copies the code shown on the consent page.
    /// </summary>
    public class NativeApplicationClient
    {
        const string OutOfBand = "urn:ietf:wg:oauth:2.0:oob";
        readonly AuthorizationServerDescription server;
        readonly string clientId;

        public NativeApplicationClient(AuthorizationServerDescription server, string clientIdentifier, string clientSecret)
        {
            this.server = server;
            clientId = clientIdentifier;
        }

        public ClientCredentialApplicator ClientCredentialApplicator { get; set; }

        public Uri RequestUserAuthorization(IEnumerable<string> scope)
        {
            var query = "response_type=code&client_id=" + Uri.EscapeDataString(clientId) +
                        "&redirect_uri=" + Uri.EscapeDataString(OutOfBand) +
                        "&scope=" + Uri.EscapeDataString(string.Join(" ", scope));
            return new UriBuilder(server.AuthorizationEndpoint) { Query = query }.Uri;
        }

        public IAuthorizationState ProcessUserAuthorization(string authorizationCode)
        {
            throw new NotSupportedException("OAuth2 sign-in is not available in this build.");
        }

        public bool RefreshAuthorization(IAuthorizationState authorization)
        {
            throw new NotSupportedException("OAuth2 sign-in is not available in this build.");
        }
    }
}
