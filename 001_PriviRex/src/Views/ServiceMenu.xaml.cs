/*
 * Code-behind for the service menu page. The constructor binds a view model built from the page's
 * navigation and an alert notifier, then applies a control template chosen by the current region.
 * It also starts a background load of the applicant's profile into the global settings. Each time
 * the page appears, except in kindergarten mode, the stored language list is replaced in the
 * background with the server's dictionary.
 */
namespace PriviRex.Views
{
    using Basics;
    using DAL;
    using DAL.Entities;
    using DTO;
    using DTO.Responses;
    using Helpers;
    using Newtonsoft.Json;
    using Plugin.Permissions;
    using Plugin.Permissions.Abstractions;
    using Rg.Plugins.Popup.Services;
    using Services;
    using System;
    using System.Linq;
    using System.Net.Http;
    using System.Threading.Tasks;
    using ViewModels;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using Localization;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MasterDetailPageDetail : ContentPage
    {
        private readonly ServiceMenuViewModel viewModel;

        public MasterDetailPageDetail()
        {
            // The binding context is set before InitializeComponent, so XAML bindings resolve
            // against the view model as soon as they are created.
            BindingContext =
                viewModel =
                new ServiceMenuViewModel(this.Navigation,
                new DisplayAlertNotifier(this));
            InitializeComponent();

            // This runs after InitializeComponent because both Content and Resources come from the
            // XAML. The key is "ServiceMenu" plus the current region, so each region needs its own
            // template in the page resources.
            Content.ControlTemplate =
                this.Resources["ServiceMenu" + GlobalSettingsHelper.Instance.CurrentRegion] as ControlTemplate;

            getUserInfo();
        }

        private void LogOutButton_Clicked(object sender, EventArgs e)
        {
            GlobalSettingsHelper.Instance.LogOut();
        }

        private async void QueueNumberButton_Clicked2(object sender, EventArgs e)
        {
            await AuthinticationService.Instance.GetUserInfo();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (!GlobalSettingsHelper.Instance.IsKindergarten)
            {
                // This runs on every appearance, so returning to the page refreshes the language
                // list again.
                SyncDictionary();
            }
        }

        private void SyncDictionary()
        {
            Task.Run(async () =>
           {
               var response = await DependencyService.Get<IRestClient>()
                .SendAsync<SimpleResponse<LocalizationDictionary[]>>(API_URL.Dictionary_Application_Languages, HttpMethod.Get);
               // A failed request keeps the stored languages.
               if (!response.IsSuccess || response.Data == null)
               {
                   return;
               }

               // Translations from all dictionaries are grouped by Id. Each group's texts keep the
               // order of the dictionaries in the response, which decides which position becomes
               // which language below.
               var result = response.Data
                .SelectMany(u => u.Translations)
                .GroupBy(u => u.Id)
                .Select(u => new
                {
                    Key = u.Key,
                    Texts = u.Select(x => x.Text).ToArray()
                });

               var repository = new Repository<Languages>();
               // All existing rows are deleted first so the table holds only the latest list, and
               // Commit follows both steps.
               repository.DeleteRange(repository.Get());
               // Text index 0 fills Russian, 1 fills Kazakh and 2 fills English, so every Id needs
               // at least three texts.
               repository.Insert(result
                   .Select(u => new Languages
                   {
                       Code = u.Key,
                       NameKz = u.Texts[1],
                       NameRu = u.Texts[0],
                       NameEn = u.Texts[2],
                   }));
               repository.Commit();
           });
        }

        private void getUserInfo()
        {
            Task.Run(async () =>
            {
                // The storage permission is requested before the database folder is resolved and
                // stored.
                await CrossPermissions.Current.RequestPermissionsAsync(Permission.Storage);
                try
                {
                    var directoryProvider = DependencyService.Get<IFilePathProvider>();
                    GlobalSettingsHelper.Instance.DbPath = directoryProvider.GetFolder();

                    var restClient = DependencyService.Resolve<IRestClient>();
                    var requestUri = string.Format(API_URL.GetUserInfo_Uri, GlobalSettingsHelper.Instance.ApplicantXin);
                    // This call is synchronous, but it runs on the Task.Run worker thread, so the
                    // UI is not blocked.
                    var response = restClient.Send<SimpleResponse<UserInfo>>(requestUri, HttpMethod.Get);
                    if (response.IsSuccess)
                    {
                        // The profile is kept as a JSON string in the settings rather than as an
                        // object.
                        GlobalSettingsHelper.Instance.UserInfo = JsonConvert.SerializeObject(response.Data);

                        saveApplicantInfo(response.Data);
                    }
                    else
                    {
                        new DisplayAlertNotifier(this).Alert(PriviRex.Resources.Resource.Error, PriviRex.Resources.Resource.DataRetrieveError);
                    }
                }
                catch (Exception exp)
                {
                    Console.WriteLine("ERROR " + exp.Message);
                    new DisplayAlertNotifier(this).Alert(PriviRex.Resources.Resource.Error, PriviRex.Resources.Resource.DataRetrieveError);
                }
            });
        }

        private void saveApplicantInfo(UserInfo info)
        {
            GlobalSettingsHelper.Instance.ApplicantLastName = info.LastName;
            GlobalSettingsHelper.Instance.ApplicantFirstName = info.FirstName;
            GlobalSettingsHelper.Instance.ApplicantMiddleName = info.MiddleName;
            // The date is stored as day.month.year text, for example 5 March 1990 becomes
            // "05.03.1990".
            GlobalSettingsHelper.Instance.ApplicantBirthDate = info.BirthDate.ToString("dd.MM.yyyy");
        }
    }
}
