using VelraTro.Http.Client;
using VelraTro.HjcBim.Response;
using System.Threading.Tasks;

namespace VelraTro.HjcBim.Api
{
    /// <summary>
    /// Route placeholders in braces are filled from the parameters of the same name; the rest
    /// travel as query values.
    /// </summary>
    public interface IHjcBimApi : IHttpApi, IHttpDeclarative
    {
        /// <summary>
        /// 获取 accessToken
        /// </summary>
        /// <param name="appId">应用 appId</param>
        /// <param name="appSecret">应用 appSecret</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        [Get("/oauth2/accessToken/{appId}/{appSecret}")]
        Task<GetAccessTokenResponse> GetAccessTokenAsync(string appId, string appSecret, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// 获取 userToken
        /// </summary>
        /// <param name="accessToken">访问 accessToken</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        [Get("/oauth2/userToken/{accessToken}")]
        Task<GetUserTokenResponse> GetUserTokenAsync(string accessToken, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// 根据 modelToken 查询模型信息
        /// </summary>
        /// <param name="accessToken">访问 accessToken</param>
        /// <param name="modelToken">模型 token</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        [Get("/api/hjcBim/model")]
        Task<GetModelResponse> GetModelAsync([Query("accessToken")] string accessToken, [Query("modelToken")] string modelToken, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// 获取用户下模型列表
        /// </summary>
        /// <param name="accessToken">访问 accessToken</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        [Get("/api/hjcBim/models")]
        Task<GetModelListResponse> GetModelListAsync([Query("accessToken")] string accessToken, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// 生成模型分享链接
        /// </summary>
        /// <param name="accessToken">访问 accessToken</param>
        /// <param name="modelToken">模型 token</param>
        /// <param name="language">模型内置 UI 语言，默认为中文: zh 中文; en: 英文</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        [Get("/api/hjcBim/model/shareLink")]
        Task<GetShareLinkResponse> GetShareLinkAsync([Query("accessToken")] string accessToken, [Query("modelToken")] string modelToken, [Query("language")] string language = "zh", System.Threading.CancellationToken cancellationToken = default);
    }
}
