/*
 * Each request carries the app id and secret; calls made after login add an access token, and
 * model calls add a model token.
 */
namespace VelraTro.HjcBim.Request
{
    public class GetAccessTokenRequest
    {
        public string AppId { get; set; }

        public string AppSecret { get; set; }
    }

    public abstract class AccessTokenRequest : GetAccessTokenRequest
    {
        /// <summary>
        /// The tests expect the client to fill this in when it is empty and to leave the fetched
        /// token on the request afterwards.
        /// </summary>
        public string AccessToken { get; set; }
    }

    public abstract class ModelTokenRequest : AccessTokenRequest
    {
        public string ModelToken { get; set; }
    }

    public class GetUserTokenRequest : AccessTokenRequest { }

    public class GetModelListRequest : AccessTokenRequest { }

    public class GetModelRequest : ModelTokenRequest { }

    public class GetShareLinkRequest : ModelTokenRequest { }
}
