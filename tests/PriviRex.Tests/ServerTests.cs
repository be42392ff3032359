/*
 * Talks to the server itself, both through RestClient and through the sign-in page, after
 * Phone.Reset clears the device state. The tests block on each call with Result, or wait until the
 * view model stops being busy.
 */
using System.Net.Http;
using DTO;
using DTO.Responses;
using PriviRex.Helpers;
using PriviRex.ViewModels;
using PriviRex.Views;
using Xunit;

namespace PriviRex.Tests
{
    public class ServerTests
    {
        [Fact]
        public void SignInPageLoadsTheRegionFromTheServer()
        {
            Phone.Reset();
            var answer = new RestClient().SendAsync<SimpleResponse<RegionInformation>>(API_URL.RegionInfo_Uri, HttpMethod.Get, headers: null).Result;
            Assert.True(answer.IsSuccess);
            Assert.Equal("8 (7172) 55-01-01", answer.Data.Phone);

            Phone.Launch();
            var model = (AuthinticationViewModel)Phone.WaitForPage<SendSmsCodePage>().BindingContext;
            // Three districts and IsBusy false mean the page has finished loading the region data
            // that the asserts below read.
            Phone.WaitFor(() => model.AreaCollection.Count == 3 && !model.IsBusy, "the districts");
            Assert.Equal("https://edu.peldetia.example", model.Website.Value);
            Assert.Equal("8 (7172) 55-01-01", model.SupportServicePhone.Value);
            Assert.Equal("Центральный район", model.AreaCollection[0].LocalizedName);
        }

        [Fact]
        public void SchoolModeUsesTheSchoolAddress()
        {
            Phone.Reset(kindergarten: false);
            // The kindergarten address is replaced by a local one, so a successful region list
            // here shows that school mode sends its requests to a different address.
            GlobalSettingsHelper.Instance.KindergartenApiUrl = "http://127.0.0.1:9";
            var answer = new RestClient().SendAsync<SimpleResponse<SubregionInformation[]>>(API_URL.Regions_Uri, HttpMethod.Get).Result;
            Assert.True(answer.IsSuccess);
            Assert.Equal(3, answer.Data.Length);
        }

        [Fact]
        public void ProtectedCallWithoutATokenFails()
        {
            Phone.Reset();
            // Nothing has signed in since Reset, so the request goes without a token and the
            // server refuses it.
            var answer = new RestClient().SendAsync<SimpleResponse<UserInfo>>(string.Format(API_URL.GetUserInfo_Uri, Phone.AigulIin), HttpMethod.Get).Result;
            Assert.False(answer.IsSuccess);
            Assert.Contains("Unauthorized", answer.ErrorText);
        }
    }
}
