/*
 * Response envelopes carry a success flag and a message. Token calls carry their payload in one
 * attributes object, and model and share link calls carry it in a data list.
 */
using System.Collections.Generic;
using System.Linq;

namespace VelraTro.HjcBim.Response
{
    public class HjcBimResponse
    {
        public bool IsSuccessful { get; set; }

        public string Message { get; set; }
    }

    public class AttributesResponse<T> : HjcBimResponse
    {
        public T Attributes { get; set; }
    }

    public class DataResponse<T> : HjcBimResponse
    {
        public List<T> Data { get; set; }

        /// <summary>
        /// A null Data and an empty Data both give default, which is null for ModelItem and string;
        /// with two items, the first is returned.
        /// </summary>
        public T FirstOrDefault => Data is null ? default : Data.FirstOrDefault();
    }

    public class AccessTokenAttributes
    {
        public string AccessToken { get; set; }
    }

    public class UserTokenAttributes
    {
        public string UserToken { get; set; }
    }

    public class ModelItem
    {
        public string ModelToken { get; set; }

        public string Name { get; set; }
    }

    public class GetAccessTokenResponse : AttributesResponse<AccessTokenAttributes> { }

    public class GetUserTokenResponse : AttributesResponse<UserTokenAttributes> { }

    public class GetModelResponse : DataResponse<ModelItem> { }

    public class GetModelListResponse : DataResponse<ModelItem> { }

    public class GetShareLinkResponse : DataResponse<string> { }
}
