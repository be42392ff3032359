/*
 * Lazily creates one shared instance and uses it to load the current user's profile. SetAuthInfo
 * stores the token in global settings. GetUserInfo(string) later sends that token as a bearer
 * header, together with the applicant's region, and serializes a successful reply back into
 * settings. The parameterless GetUserInfo reads that cached JSON first and calls the server only
 * when it is empty. SetAuthInfo must therefore run before the first fetch for the request to carry
 * a token.
 */
using System.Net.Http;
using System.Threading.Tasks;
using PriviRex.Helpers;
using Newtonsoft.Json;
using DTO.Responses;
using Xamarin.Forms;

namespace PriviRex.Services
{
    public class AuthinticationService
    {
        private static AuthinticationService _instance;
        
        public static AuthinticationService Instance
        {
            get
            {
                // Fast path: once the instance is set, it is returned without taking the lock.
                if (_instance != null) { return _instance;}

                lock (SyncInstance)
                {
                    var newVal = new AuthinticationService();
                    System.Threading.Interlocked.Exchange(ref _instance, newVal);
                }
                return _instance;
            }
        }

        private static readonly object SyncInstance = new object();

        private AuthinticationService()
        {
        }
        
        public void SetAuthInfo(string jwtToken)
        {
            GlobalSettingsHelper.Instance.AuthToken = jwtToken;
        }

        public async Task<UserInfo> GetUserInfo()
        {
            if (!string.IsNullOrEmpty(GlobalSettingsHelper.Instance.UserInfo))
            {
                return JsonConvert.DeserializeObject<UserInfo>(GlobalSettingsHelper.Instance.UserInfo);
            }
            // Fetches with the stored applicant number; the result reaches the caller only through
            // the settings cache written by that call.
            await GetUserInfo(GlobalSettingsHelper.Instance.ApplicantXin);
            return JsonConvert.DeserializeObject<UserInfo>(GlobalSettingsHelper.Instance.UserInfo);
        }
        
        public async Task GetUserInfo(string xin)
        {
            var headers = new System.Collections.Generic.Dictionary<string, string>
            {
                {"Authorization", $"Bearer {GlobalSettingsHelper.Instance.AuthToken}"},
                {"Region", Helpers.GlobalSettingsHelper.Instance.ApplicantRegionId.ToString()}
            };

            var service = Xamarin.Forms.DependencyService.Resolve<IRestClient>();
            var url = string.Format(API_URL.GetUserInfo_Uri, xin);

            var result = await service.SendAsync<DTO.SimpleResponse<DTO.Responses.UserInfo>>(url, HttpMethod.Get, headers);

            if (result.IsSuccess)
            {
                GlobalSettingsHelper.Instance.UserInfo = JsonConvert.SerializeObject(result.Data);
            }
        }
    }
}
