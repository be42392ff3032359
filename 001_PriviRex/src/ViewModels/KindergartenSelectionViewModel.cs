/*
 * Loads the kindergartens that have free places of one type for a request, and sends the user's
 * choice of one of them. A caller passes a type guid to LoadByTypeInfo, which sets the title and,
 * under BusyExecute, fills Kindergartens from the ByType endpoint. Execute then posts the chosen
 * free place and, on success, notifies the user and replaces the main page. GuidDefiner maps each
 * known step guid to the numeric type sent to the server and to the page title.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using PriviRex.Basics;
using PriviRex.DAL.Entities;
using PriviRex.Helpers;
using PriviRex.Requests;
using PriviRex.Resources;
using PriviRex.Views;
using DTO;
using DTO.Responses;
using Xamarin.Forms;

namespace PriviRex.ViewModels
{
    public class KindergartenSelectionViewModel : BaseViewModel
    {
        private readonly INavigation _navigation;

        public ObservableCollection<KindergartenViewModel> Kindergartens { get; set; }
        public long RequestId { get; set; }

        /// <summary>
        /// Built once by the field initializer, so the token and region id are the ones current
        /// when this object was created; later changes in GlobalSettingsHelper are not picked up.
        /// </summary>
        private Dictionary<string, string> _defaultHeaders = new Dictionary<string, string>
        {
            { "Authorization", $"Bearer {GlobalSettingsHelper.Instance.AuthToken}" },
            {"Region",GlobalSettingsHelper.Instance.ApplicantRegionId.ToString()}
        };
        public KindergartenSelectionViewModel(INavigation navigation, INotifier notifier, long requestId) : base(navigation, notifier)
        {
            _navigation = navigation;
            Kindergartens = new ObservableCollection<KindergartenViewModel>();
            RequestId = requestId;
            Title = GuidDefiner.DefineTitle("");
        }
        public async Task LoadByTypeInfo(string guid)
        {
            Title = GuidDefiner.DefineTitle(guid);


            await this.BusyExecute(async () => { await Load(guid); });
        }
        private async Task Load(string guid)
        {
            try
            {
                // An unknown guid gives -1, and that value is still sent as the type.
                int freePlaceType = GuidDefiner.Define(guid);
                var request = new KindergartenRequest { RequestId = RequestId, FreePlaceType = freePlaceType };
                var response = await DependencyService.Resolve<IRestClient>().SendAsync<SimpleResponse<KindergartenSelectionDto>>(API_URL.ByType_Uri, HttpMethod.Post, () => request, _defaultHeaders);
                // Items are appended without clearing the collection, so each load adds to what is
                // already there. A failed response adds nothing and shows no message.
                if (response.IsSuccess)
                {
                    foreach (var item in response.Data.DayCareFreePlaces)
                    {
                        // LanguageName is Kazakh for language 0 and Russian for any other value.
                        Kindergartens.Add(new KindergartenViewModel
                        {
                            Phone = item.Phone,
                            Address = item.Address,
                            DayCareType = item.DayCareType,
                            DayCareTypeText = item.DayCareTypeText,
                            DayCareWebSite = item.DayCareWebSite,
                            FreeCount = item.FreeCount,
                            Id = item.Id,
                            Language = item.Language,
                            LanguageName = item.Language == 0 ? Resource.Kazakh : Resource.Russian,
                            Title = item.Title
                        });
                    }
                }
            }

            catch (Exception e)
            {
                // Any exception from the request or the mapping is shown as an alert instead of
                // escaping BusyExecute.
                Alert("WARNING", e.Message);
            }
        }
        public async Task Execute(long freePlaceId, string guid)
        {
            var client = DependencyService.Resolve<IRestClient>();
            var type = GuidDefiner.Define(guid);
            var executeRequest = new ExecuteRequest { RequestId = RequestId, FreePlaceId = freePlaceId, FreePlaceType = type };
            var result = await client.SendAsync<SimpleResponse>(API_URL.KindergartenSelection_Uri, HttpMethod.Post, () => executeRequest, _defaultHeaders);

            if (result.IsSuccess)
            {
                // The push text reads current.Title, so freePlaceId is expected to be one of the
                // loaded kindergartens.
                var current = Kindergartens.FirstOrDefault(x => x.Id == freePlaceId);
                Alert(Resource.Message, Resource.SuccessfulSelection);

                NotificationRunner.Push(Resource.SuccessfulSelection, Resource.YouTookDirection + current.Title);
                Application.Current.MainPage = new MainPage();
            }
            else if (result.Code == 100)
            {
                // Code 100 shows the existing-active-referral message; any other failure shows
                // service unavailable.
                Alert(Resource.Error, Resource.ExistActiveReferral);

            }
            else
            {
                Alert(Resource.Error, Resource.ServiceNotAvailable);
            }
        }



    }
    public static class GuidDefiner
    {
        /// <summary>
        /// Maps a step guid to its free-place type (0, 1, 3, 2, 5 in the order checked) or to -1
        /// for anything else.
        /// </summary>
        public static int Define(string guid)
        {
            if (guid == StepDefinitions.Goverenment) return 0;
            if (guid == StepDefinitions.Private) return 1;
            if (guid == StepDefinitions.Minicenter) return 3;
            if (guid == StepDefinitions.Vilaged) return 2;
            if (guid == StepDefinitions.PreSchool) return 5;
            return -1;
        }
        /// <summary>
        /// Uses the same guid checks as Define, so the two must change together. An unmatched guid
        /// gets the generic selection title.
        /// </summary>
        public static string DefineTitle(string guid)
        {
            if (guid == StepDefinitions.Goverenment) return Resource.Goverenment;
            if (guid == StepDefinitions.Private) return Resource.Private;
            if (guid == StepDefinitions.Minicenter) return Resource.Minicenter;
            if (guid == StepDefinitions.Vilaged) return Resource.Vilaged;
            if (guid == StepDefinitions.PreSchool) return Resource.PreSchool;
            return Resource.SelectSolvirel;
        }
    }
    /// <summary>
    /// Flat row built from each DayCareFreePlaces item.
    /// </summary>
    public class KindergartenViewModel
    {
        public int Id { get; set; }

        public int DayCareType { get; set; }

        public string DayCareTypeText { get; set; }

        public string DayCareWebSite { get; set; }

        public string Title { get; set; }

        public string Address { get; set; }

        public string Phone { get; set; }

        public int Language { get; set; }

        public string LanguageName { get; set; }

        public int FreeCount { get; set; }


    }

}
