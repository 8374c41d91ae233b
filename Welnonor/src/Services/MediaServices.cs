/*
 * Uploads a picked media file to the server as multipart form data and deletes uploaded media by
 * picture guid, both through RestService with the inherited access token. Endpoints are relative
 * paths made absolute by the server configuration and then filled with guids.
 */
using System.Net.Http;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;
using Welnonor.Core.Auth;
using Welnonor.Core.Extensions;
using Welnonor.Core.Models.Response;
using Welnonor.Core.Services;
using Welnonor.Services.Base;

namespace Welnonor.Services
{
    public class MediaServices : BaseServices
    {
        private const string ENDPOINT_POST_MEDIA = "media/upload/{0}/{1}";
        private const string ENDPOINT_DELETE_MEDIA = "media/delete/{0}";

        public async Task<ResponseModel> UploadMediaAsync(MediaFile mediaFile, string accountGuid, string assetGuid = "")
        {
            var restSrv = new RestService<string>(_oAuthServerConfiguration, _accessToken);
            // accountGuid and assetGuid fill the two placeholders after the path is made absolute;
            // assetGuid defaults to an empty string.
            var endpoint = _oAuthServerConfiguration.GetAbsoluteUri(ENDPOINT_POST_MEDIA).Fmt(accountGuid, assetGuid);
            var fileName = System.IO.Path.GetFileName(mediaFile.Path);
            // A single part named "file" carries the media stream with the file name taken from
            // the media path; both name and file name are sent wrapped in quotes.
            var content = new MultipartFormDataContent
                                {
                                    {
                                        new StreamContent(mediaFile.GetStream()),
                                        "\"file\"",
                                        string.Format("\"{0}\"", fileName)
                                    }
                                };
            
            return await restSrv.PostAsync(endpoint, content);
        }

        public async Task<bool> DeleteMediaAsync(string pictureGuid)
        {
            var restSrv = new RestService<string>(_oAuthServerConfiguration, _accessToken);
            var endpoint = _oAuthServerConfiguration.GetAbsoluteUri(ENDPOINT_DELETE_MEDIA).Fmt(pictureGuid);

            var response = await restSrv.DeleteAsync(endpoint);

            // True only for a non-null response with code OK.
            return response != null && response.Code == ResponseCode.OK;
        }

        public MediaServices(OAuthServerConfiguration oAuthServerConfiguration, AccessToken accessToken) : base(oAuthServerConfiguration, accessToken)
        {
        }
    }
}
