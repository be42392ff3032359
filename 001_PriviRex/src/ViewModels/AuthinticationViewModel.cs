/*
 * Drives the sign-in screens: it loads the region's website, support phone and district list,
 * sends an SMS code to the entered phone number, then exchanges phone, ID, district and code for a
 * token. GetRegionInfo must run before Authinticate succeeds, because it builds the district list
 * and the district field that the final check needs. SendSmsCode pushes the code-entry page with
 * this same instance, so the phone number typed on the first page is still there when Authinticate
 * runs. On success the token and applicant details go to GlobalSettingsHelper and the app's main
 * page is replaced. Changing the language stores the choice there too and rebuilds the first page
 * under the new culture.
 */
using PriviRex.Basics;
using PriviRex.Helpers;
using PriviRex.Models;
using PriviRex.Validation;
using PriviRex.Validation.Rules;
using PriviRex.Views;
using PriviRex.Views.Dialogs;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Services;
using DTO;
using DTO.Constants;
using DTO.Responses;
using Newtonsoft.Json;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace PriviRex.ViewModels
{
    /// <summary>
    /// Holds the form state and commands shared by the SMS-request and code-entry pages.
    /// </summary>
    public class AuthinticationViewModel : BaseViewModel
    {

        /// <summary>
        /// Copied from global settings once, at construction, so later changes to the global flag
        /// are not reflected here.
        /// </summary>
        public bool IsKindergarten { get; set; }
        /// <summary>
        /// Six matches the MinLengthRule(6) on SmsCode.
        /// </summary>
        public ValidatableObject<int> SMS_CODE_MAX_LENGTH = new ValidatableObject<int>(6);
        public ValidatableObject<int> PHONE_MAX_LENGTH = new ValidatableObject<int>(15);

        public ValidatableObject<string> Phone { get; set; }
        public ValidatableObject<string> Xin { get; set; }
        public ObservableRangeCollection<PickerOption> Languages { get; set; }
        public ObservableObject<PickerOption> CurrentLanguage { get; set; }
        public ValidatableObject<string> SmsCode { get; set; }
        public ObservableCollection<PickerOption> AreaCollection { get; set; }
        public ValidatableObject<PickerOption> SelectedArea { get; set; }
        public ObservableObject<string> Website { get; set; }         
        public ObservableObject<string> SupportServicePhone { get; set; }
        public ICommand ValidatePhoneNumberCommand => new Command(() => Phone.Validate());
        public ICommand ShowAgreementCommand => new Command(() => ShowAgreement());
        public ICommand ValidateXinCommand => new Command(() => Xin.Validate());
        /// <summary>
        /// Strips the mask characters from the entered number, so "+7 (701) 123-45-67" becomes
        /// "77011234567". This digits-only form goes into the SMS request URI and the authorization
        /// body.
        /// </summary>
        public string NumberWithCountryCode => string.Format(Phone.Value.Replace("+", "").Replace("(", "").Replace(")", "").Replace("-", "").Replace(" ", ""));
        public ICommand SendSmsCodeCommand => new Command(async () => await SendSmsCode());
        public ICommand AuthinticateCommand => new Command(async () => await Authinticate());
        public ICommand ValidateAreaCommand => new Command(() => SelectedArea.Validate());
        public ICommand ValidateCodeCommand => new Command(() => SmsCode.Validate());
        public ICommand ChangeLanguageCommand => new Command(() => ChangeLanguage());
        public ICommand OpenWebsiteCommand => new Command(() => OpenWebsiteAsync());
        
        public AuthinticationViewModel(INavigation navigation, INotifier notifier) : base(navigation, notifier)
        {
            SupportServicePhone = new ObservableObject<string>();
            Website = new ObservableObject<string>();
            IsKindergarten = GlobalSettingsHelper.Instance.IsKindergarten;
            // Starts the field with the country prefix "+7 (" so the user types only the rest of
            // the number.
            Phone = new ValidatableObject<string> { Value = "+7 (" };
            Phone.Validations.Add(new PhoneNumberRule<string> { ValidationMessage = Resources.Resource.IncorrectPhoneNumber });
            Phone.Validations.Add(new IsNotNullOrEmptyRule<string> { });


            Xin = new ValidatableObject<string>("");
            Xin.Validations.AddRange(new IValidationRule<string>[]
            {
                new IsNotNullOrEmptyRule <string>{ },
                new XinValidatorRule <string>() { }
            });

            SmsCode = new ValidatableObject<string>("");
            SmsCode.Validations.Add(new IsNotNullOrEmptyRule<string> { });
            SmsCode.Validations.Add(new MinLengthRule<string>(6));

            AreaCollection = new ObservableCollection<PickerOption>();

            Languages = new ObservableRangeCollection<PickerOption>();
            Languages.Add(new PickerOption { Value = 0, Name = "Russian", LocalizedName = Resources.Resource.Russian });
            Languages.Add(new PickerOption { Value = 1, Name = "Kazakh", LocalizedName = Resources.Resource.Kazakh });
            CurrentLanguage = new ObservableObject<PickerOption>();

            // The check is an exact string comparison: only "ru-Ru" selects Russian, and any other
            // value, null included, selects Kazakh.
            if (GlobalSettingsHelper.Instance.CurrentCulture == "ru-Ru")
            {
                CurrentLanguage = new ObservableObject<PickerOption>(Languages[0]);
            }
            else
            {
                CurrentLanguage = new ObservableObject<PickerOption>(Languages[1]);
            }
            // Stores the picker value (0 or 1) so that ChangeLanguage can tell later whether the
            // selection actually changed.
            GlobalSettingsHelper.Instance.CurrentLanguage = CurrentLanguage.Value.Value;
        }

        public async Task GetRegionInfo()
        {
            // If any region data is already present, the method returns without any request, so
            // repeated page appearances do not refetch.
            if (Website.Value != null || SupportServicePhone.Value != null || AreaCollection.Count > 0)
            {
                return;
            }
            else
            {
                IsBusy = true;
                var httpClient = DependencyService.Resolve<IRestClient>();

                // The two requests run one after the other, and a failure of the first only
                // alerts; the district list is still requested.
                var result = await httpClient.SendAsync<SimpleResponse<RegionInformation>>(API_URL.RegionInfo_Uri, method: HttpMethod.Get, headers: null);
                
                if (result.IsSuccess)
                {
                    this.Website.Value = result.Data.Website;
                    this.SupportServicePhone.Value = result.Data.Phone;
                }
                else
                {
                    Alert("Error", "Check internet connection!");
                }

                var subregions = await httpClient.SendAsync<SimpleResponse<SubregionInformation[]>>(API_URL.Regions_Uri, method: HttpMethod.Get, headers: null);

                if (subregions.IsSuccess)
                {
                    InitCollection(subregions.Data);
                }
                else
                {
                    Alert("Error", "There is no awailable regions. App will not work properly!");
                }
            }
            // Reached only on the fetching path; the early return never set IsBusy.
            IsBusy = false;
        }

        /// <summary>
        /// An option is valid only if its Value is positive. Since InitCollection preselects the
        /// first entry, a zero-valued first entry fails validation until the user picks another.
        /// </summary>
        private bool ValidationFunc(PickerOption areaViewModel) => areaViewModel.Value > 0;

        private async void ShowAgreement()
        {
            await PopupNavigation.Instance.PushAsync(new AuthenticationAgreement());
        }

        private void ChangeLanguage()
        {
            // Returns early when the picker still holds the stored language, so re-selecting the
            // same item does not rebuild the page.
            if (GlobalSettingsHelper.Instance.CurrentLanguage == CurrentLanguage.Value.Value) return;
            GlobalSettingsHelper.Instance.CurrentLanguage = CurrentLanguage.Value.Value;

            // Values other than 0 and 1 leave the culture string unchanged, though the new
            // language number is already stored.
            switch (CurrentLanguage.Value.Value)
            {
                case (0):
                    GlobalSettingsHelper.Instance.CurrentCulture = "ru-Ru";
                    break;
                case (1):
                    GlobalSettingsHelper.Instance.CurrentCulture = "kk-Kz";
                    break;
            }

            Resources.Resource.Culture = new CultureInfo(GlobalSettingsHelper.Instance.CurrentCulture);
            // Replacing the main page with a fresh SendSmsCodePage makes every localized string
            // load again under the new resource culture.
            Device.BeginInvokeOnMainThread(() =>
            {
                Application.Current.MainPage = new NavigationPage(new SendSmsCodePage());
            });
        }

        private async Task OpenWebsiteAsync()
        {
            await Browser.OpenAsync(this.Website.Value);
        }

        private async Task SendSmsCode()
        {
            // Validation runs first, so an invalid number shows the rule's message and sends no
            // request.
            if (!Phone.Validate())
            {
                return;
            }
            IsBusy = true;
            var httpClient = DependencyService.Resolve<IRestClient>();

            string requestUri = String.Format(API_URL.SendSms_Uri, NumberWithCountryCode);
            var result = await httpClient.SendAsync<SmsCodeResponseDto>(requestUri, HttpMethod.Post, null);

            // In production a success shows only the generic "code sent" text. Outside production
            // the text returned in Data is shown instead.
            if (result.IsSuccess && AppConfiguration.IsProduction)
            {
                Alert(Resources.Resource.SmsCode, Resources.Resource.CodeWasSendToNumber);
                // The code-entry page gets this same view model, which keeps Phone, the district
                // list and the website.
                await
                    Navigation.PushAsync(new AuthinticationPage(this));
            }
            else if (result.IsSuccess && !string.IsNullOrEmpty(result.Data))
            {
                Alert(Resources.Resource.SmsCode, result.Data);
                await
                    Navigation.PushAsync(new AuthinticationPage(this));
            }
            else
            {
                // This exact server message is mapped to a localized "too many tries" text; any
                // other error text is shown as received.
                if (result.ErrorText == "To match request for sms sending. Try after 2 min")
                {
                    Alert(Resources.Resource.Error, Resources.Resource.TooMuchTriesToAuthenticate);
                }
                else
                {
                    Alert(Resources.Resource.Error, result.ErrorText);
                }

            }
            IsBusy = false;
        }

        private async Task Authinticate()
        {
            // Phone, ID, district and code are checked in that order, and the first failure stops
            // the rest. SelectedArea is only created in InitCollection, so without the district
            // list the check fails.
            if (!ModelIsValid()) return;
            IsBusy = true;
            var httpClient = DependencyService.Resolve<IRestClient>();
            // Format with no arguments returns the template as is.
            string requestUrl = string.Format(API_URL.Authinticate_Uri);

            var authRequestBody = new Requests.AuthorizeRequest
            {
                UserName = Xin.Value,
                Phone = NumberWithCountryCode,
                Code = SmsCode.Value
            };

            // The body is passed as a factory, which SendAsync calls to obtain the request object.
            var authResponse = await httpClient.SendAsync<SimpleResponse<AuthenticationResultDto>>(requestUrl, HttpMethod.Post, bodyProvider: () => authRequestBody, headers: null);
            // Busy is cleared before the branches, so the alerts below show with the indicator
            // already gone.
            IsBusy = false;
            if (authResponse.IsSuccess)
            {
                GlobalSettingsHelper.Instance.AuthToken = authResponse.Data.JWTToken;
                GlobalSettingsHelper.Instance.ApplicantXin = this.Xin.Value;
                GlobalSettingsHelper.Instance.ApplicantRegionId = this.SelectedArea.Value.Value;
                GlobalSettingsHelper.Instance.ApplicantRegionName = this.SelectedArea.Value.Name;
                // Stores the masked phone as typed, not the digits-only form sent to the server.
                GlobalSettingsHelper.Instance.Phone = this.Phone.Value;

                // The Brilezo region goes straight to the kindergarten flow and skips service
                // selection.
                if (GlobalSettingsHelper.Instance.CurrentRegion == "Brilezo")
                {
                    GlobalSettingsHelper.Instance.IsKindergarten = true;
                    Application.Current.MainPage = new MainPage();
                }
                else
                {
                    Application.Current.MainPage = new SelectService();
                }
                    

            }
            else
            {
                // An error containing "cred", in any case, gets a message that puts the region
                // website between two localized parts. Every other failure is reported as a wrong
                // SMS code.
                if (authResponse.ErrorText.ToLower().Contains("cred"))
                {
                    var message = Resources.Resource.ApproveYourPhone1 + this.Website.Value + Resources.Resource.ApproveYourPhone2;
                    Alert(Resources.Resource.Error, message);
                }
                else
                {
                    Alert(Resources.Resource.Error, Resources.Resource.InvalidSmsCode);
                }
            }
        }

        /// <summary>
        /// Rebuilds the district list from the server data, replacing any earlier entries.
        /// </summary>
        private void InitCollection(SubregionInformation[] regions)
        {
            this.AreaCollection.Clear();
            foreach (var reg in regions)
            {
                // The region's Name doubles as the resource key for its localized label, looked up
                // in the current resource culture. int.Parse throws on a non-numeric Value.
                AreaCollection.Add(new PickerOption { Value = int.Parse(reg.Value), Name = reg.Name, LocalizedName = Resources.Resource.ResourceManager.GetString(reg.Name, Resources.Resource.Culture) });
            }
            // Each call creates a new SelectedArea object, preset to the first district, with the
            // positive-value rule attached.
            SelectedArea = new ValidatableObject<PickerOption>(AreaCollection[0]);
            SelectedArea.Validations.Add(new AbstractValidationRule<PickerOption>(ValidationFunc, Resources.Resource.FieldDistrictRequired));
        }

        private bool ModelIsValid()
        {
            // The && chain stops at the first failing field, so later fields are not validated.
            // The ?. yields null when SelectedArea was never created, and null == true is false.
            return
                Phone.Validate()
                && Xin.Validate()
                && SelectedArea?.Validate() == true
                && SmsCode.Validate();
        }
    }

    /// <summary>
    /// Holds a name together with a 64-bit numeric value.
    /// </summary>
    public class BasicPickerModel
    {
        public string Name { set; get; }
        public long Value { set; get; }
    }
}
