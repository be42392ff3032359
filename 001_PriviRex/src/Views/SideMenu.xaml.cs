/*
 * Builds the side menu page of a master-detail layout and fills it from a background load of the
 * user's profile. The name parts go into the global settings and the view model. Unless
 * kindergarten mode is set, the statuses and states dictionaries are then fetched from the REST
 * API. Each dictionary wholly replaces its local table. The visual template is picked by the
 * current region.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using PriviRex.Basics;
using PriviRex.DAL;
using PriviRex.DAL.Entities;
using PriviRex.Helpers;
using PriviRex.Services;
using PriviRex.ViewModels;
using DTO;
using DTO.Responses;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriviRex.Views
{
   [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class MasterDetailPageMaster : ContentPage
    {
        public ListView ListView;
        MainPageViewModel _viewModel;

        public MasterDetailPageMaster(MasterDetailPage page)
        {
            InitializeComponent();
            // The view model navigates through the detail page's Navigation, so pages it pushes
            // open in the detail pane. Its alerts are shown on this page.
            _viewModel = new MainPageViewModel(page.Detail.Navigation, new DisplayAlertNotifier(this), page);
            BindingContext = _viewModel;
            // Loaded off the constructor, so the name and phone stay empty until the request
            // returns; a failed load is reported.
            Task.Run(async () =>
            {
                var user = await AuthinticationService.Instance.GetUserInfo();
                GlobalSettingsHelper.Instance.ApplicantFirstName = user.FirstName;
                GlobalSettingsHelper.Instance.ApplicantMiddleName = user.MiddleName;
                GlobalSettingsHelper.Instance.ApplicantLastName = user.LastName;
                // The full name is built last, first, middle, separated by single spaces.
                _viewModel.FullName.Value = user.LastName + " " + user.FirstName + " " + user.MiddleName;
                _viewModel.Phone.Value = GlobalSettingsHelper.Instance.Phone;
                if (!GlobalSettingsHelper.Instance.IsKindergarten)
                {
                    // GetStates and GetStatuses each start their own task and return at once.
                    // Their failures therefore never fault the outer task and are not reported by
                    // the continuation below.
                    GetStates();
                    GetStatuses();
                }
            }).ContinueWith(t =>
            {
                // The continuation runs only on fault, so t.Exception is set. GetBaseException
                // unwraps the AggregateException to the first underlying error.
                Console.WriteLine("ERROR " + t.Exception.GetBaseException().Message);
                new DisplayAlertNotifier(this).Alert(PriviRex.Resources.Resource.Error, PriviRex.Resources.Resource.ServiceNotAvailable);
            }, TaskContinuationOptions.OnlyOnFaulted);

            // The key is "SideMenu" plus the current region, so a region value of Brilezo looks up
            // "SideMenuBrilezo"; a region without a matching template in the merged dictionaries
            // makes the indexer throw.
            Content.ControlTemplate = (ControlTemplate)Resources[$"SideMenu{GlobalSettingsHelper.Instance.CurrentRegion}"];
        }



        /// <summary>
        /// Fetches the application states dictionary and replaces the local States table with it.
        /// </summary>
        void GetStates()
        {
            Task.Run(async () =>
            {
                var result = await DependencyService.Get<IRestClient>()
                    .SendAsync<SimpleResponse<LocalizationDictionary[]>>(
                        API_URL.Dictionary_Application_States,
                        method: HttpMethod.Get);

                // On a failed request or null data the local table is left as it was.
                if (result.Data != null && result.IsSuccess)
                {
                    // All entries' translations are flattened and grouped by translation Id, and
                    // each group's texts keep their source order. Every group needs at least three
                    // texts.
                    var translations = result.Data
                        .SelectMany(u => u.Translations)
                        .GroupBy(u => u.Id)
                        .Select(u => new
                            {Key = u.Key, Texts = u.Select(x => x.Text).ToArray()});
                    var rep = new Repository<States>();
                    // Deleting every row before inserting makes the table mirror only the latest
                    // response.
                    rep.DeleteRange(rep.Get());
                    // The position in Texts decides the language: a group with texts [a, b, c]
                    // gives NameRu = a, NameKz = b, NameEn = c.
                    rep.Insert(translations.Select(u => new States
                    {
                        Code = u.Key,
                        NameKz = u.Texts[1],
                        NameRu = u.Texts[0],
                        NameEn = u.Texts[2],
                    }));
                    rep.Commit();
                }
            });
        }
        /// <summary>
        /// Same flow as GetStates, but for the application statuses endpoint and the Statuses
        /// table.
        /// </summary>
        void GetStatuses()
        {
            Task.Run(async () =>
            {
                var result = await DependencyService.Get<IRestClient>()
                    .SendAsync<SimpleResponse<LocalizationDictionary[]>>(
                        API_URL.Dictionary_Application_Statuses,
                        method: HttpMethod.Get);

                if (result.Data != null && result.IsSuccess)
                {
                    var translations = result.Data
                        .SelectMany(u => u.Translations)
                        .GroupBy(u => u.Id)
                        .Select(u => new
                            {Key = u.Key, Texts = u.Select(x => x.Text).ToArray()});
                    var rep = new Repository<Statuses>();
                    rep.DeleteRange(rep.Get());
                    rep.Insert(translations.Select(u => new Statuses
                    {
                        Code = u.Key,
                        NameKz = u.Texts[1],
                        NameRu = u.Texts[0],
                        NameEn = u.Texts[2],
                    }));
                    rep.Commit();
                }
            });
        }
    }
}
