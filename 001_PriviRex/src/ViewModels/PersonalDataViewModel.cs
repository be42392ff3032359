/*
 * Loads, edits and saves the user's phones and e-mails. The constructor starts GetData, which
 * fetches the user by Xin and writes the values into both the validated fields and
 * GlobalSettingsHelper. Saving first checks the required fields. If the main phone differs from
 * the stored one, an SMS is sent and the entered code is verified before Save posts the data;
 * otherwise Save runs directly. After a save GetData reloads everything, and any failed load or
 * save shows an alert and leaves the page.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using PriviRex.Basics;
using PriviRex.Helpers;
using PriviRex.Models;
using PriviRex.Validation;
using PriviRex.Validation.Rules;
using DTO;
using DTO.Constants;
using Xamarin.Forms;

namespace PriviRex.ViewModels
{
    public class PersonalDataViewModel : BaseViewModel
    {
        public ValidatableObject<string> Phone { get; set; }
        public ValidatableObject<string> Phone2 { get; set; }
        public ValidatableObject<string> Email { get; set; }
        public ValidatableObject<string> Email2 { get; set; }
        public ICommand ValidatePhoneCommand => new Command(() => Phone.Validate());
        public ICommand ValidateEmailCommand => new Command(() => Email.Validate());
        public ICommand ValidateEmail2Command => new Command(() => Email2.Validate());

        /// <summary>
        /// Save goes through CheckPhone, so a changed main phone must pass SMS verification first.
        /// </summary>
        public ICommand SaveCommand => new Command(async () => await CheckPhone());
        public ICommand CancelCommand => new Command(async () => await Cancel());

        public PersonalDataViewModel(INavigation navigation, INotifier notifier) : base(navigation, notifier)
        {
            Phone = new ValidatableObject<string>();
            // Phone and Email are required. Phone2 has no rules, and Email2 has only the e-mail
            // rule.
            Phone.Validations.Add(new IsNotNullOrEmptyRule<string>());

            Phone2 = new ValidatableObject<string>();

            Email = new ValidatableObject<string>();
            Email.Validations.Add(new EmailValidationRule<string>());
            Email.Validations.Add(new IsNotNullOrEmptyRule<string>());

            Email2 = new ValidatableObject<string>();
            Email2.Validations.Add(new EmailValidationRule<string>());

            // Started without await once the fields exist, since SetData writes to them.
            GetData();
        }
        /// <summary>
        /// On failure IsBusy stays true until FatalError clears it after popping the page.
        /// </summary>
        private async Task GetData()
        {
            IsBusy = true;

            IRestClient client = DependencyService.Resolve<IRestClient>();
            var url = string.Format(API_URL.User_GetInfo, GlobalSettingsHelper.Instance.ApplicantXin);

            SimpleResponse<Models.User> response = await client.SendAsync<SimpleResponse<Models.User>>(url, System.Net.Http.HttpMethod.Get);

            if (!response.IsSuccess)
            {
                await FatalError(Resources.Resource.DataRetrieveError);
                return;
            }

            SetData(response.Data);

            IsBusy = false;
        }
        private void SetData(User user)
        {
            // Each phone is cut to 10 characters and then prefixed with 7. An 11-character number
            // drops its first character and a 12-character one drops its first two, so
            // "80001112233" becomes "0001112233" and is stored as "70001112233". Any other length
            // is kept whole and still gets the 7.
            if (!string.IsNullOrEmpty(user.Phone))
            { var numberPhone = user.Phone.Length == 11 ? user.Phone.Substring(1, 10) : user.Phone.Length == 12 ? user.Phone.Substring(2, 10) : user.Phone;

                // CheckPhone compares against this stored value to decide whether an SMS is
                // needed.
                GlobalSettingsHelper.Instance.Phone = $"7{numberPhone}";
                Phone.Value = GlobalSettingsHelper.Instance.Phone;
            }
            if (!string.IsNullOrEmpty(user.AddittionalPhone))
            {
                // Same normalization as the main phone.
                var numberPhone2 = user.AddittionalPhone.Length == 11 ? user.AddittionalPhone.Substring(1, 10) : user.AddittionalPhone.Length == 12 ? user.AddittionalPhone.Substring(2, 10) : user.AddittionalPhone;
                GlobalSettingsHelper.Instance.AdditionalPhone = $"7{numberPhone2}";
                Phone2.Value = GlobalSettingsHelper.Instance.AdditionalPhone;
            }
            if (!string.IsNullOrEmpty(user.Email))
            {
                GlobalSettingsHelper.Instance.Email = user.Email;
                Email.Value = GlobalSettingsHelper.Instance.Email;
            }
            if (!string.IsNullOrEmpty(user.AddittionalEmail))
            {
                GlobalSettingsHelper.Instance.AdditionalEmail = user.AddittionalEmail;
                Email2.Value = GlobalSettingsHelper.Instance.AdditionalEmail;
            }
        }
        private async Task CheckPhone()
        {
            // The two fields are only checked for emptiness here; their validation rules are not
            // run.
            if (string.IsNullOrEmpty(Phone.Value) || string.IsNullOrEmpty(Email.Value))
            {
                Alert("", Resources.Resource.NeedToFillFields);
                return;
            }

            // The comparison is made after the mask is stripped, so an entry of "+7 (000)
            // 111-22-33" equals a stored "70001112233" and needs no SMS.
            if (UnmaskPhone(Phone.Value) != GlobalSettingsHelper.Instance.Phone)
            {
                IsBusy = true;

                IRestClient client = DependencyService.Resolve<IRestClient>();
                string phone = UnmaskPhone(Phone.Value);
                var url = string.Format(API_URL.SendSms_Uri, phone);

                var response = await client.SendAsync<SimpleResponse<string>>(url, System.Net.Http.HttpMethod.Post);
                if (!response.IsSuccess)
                {
                    await FatalError(Resources.Resource.DataSaveError);
                    return;
                }

                // response.Data is passed as the message, which the dialog shows only outside
                // production.
                ShowSmsCodeDialog(phone, response.Data);
            }
            else
            {
                await Save();
            }
        }
        /// <summary>
        /// IsBusy is cleared before the prompt opens. Only an OK result goes on to CheckSms, and
        /// cancelling ends the flow with nothing saved.
        /// </summary>
        private void ShowSmsCodeDialog(string phone, string msg)
        {
            IsBusy = false;

            // OnTextChanged marks a blank or whitespace code as invalid.
            PromptConfig config = new PromptConfig
            {
                CancelText = Resources.Resource.Cancel,
                Title = Resources.Resource.SmsCode,
                OnTextChanged = args => args.IsValid = !string.IsNullOrWhiteSpace(args.Value),
                OnAction = async result =>
                {
                    if (result.Ok)
                        await CheckSms(result.Value, phone);
                }
            };

            UserDialogs.Instance.Prompt(config);
            if (AppConfiguration.IsProduction)
            {
                Alert(Resources.Resource.SmsCode, Resources.Resource.CodeWasSendToNumber);
            }
            else
            {
                if (!string.IsNullOrEmpty(msg))
                {
                    Alert(Resources.Resource.SmsCode, msg);
                }

            }
        }
        private async Task CheckSms(string code, string phone)
        {
            IsBusy = true;

            IRestClient client = DependencyService.Resolve<IRestClient>();
            var url = string.Format(API_URL.VerifySms_Uri);
            var verificationData = new Requests.VerifyRequest
            {
                Phone = phone,
                Code = code
            };
            var response = await client.SendAsync<SimpleResponse>(url, System.Net.Http.HttpMethod.Post, () => verificationData);

            if (!response.IsSuccess)
            {
                // A wrong code reopens the prompt with no extra message, so the user can retry
                // without a new SMS being sent.
                ShowSmsCodeDialog(phone, "");
                Alert("", Resources.Resource.InvalidSmsCode);

                return;
            }

            await Save();
        }
        private async Task Save()
        {
            IsBusy = true;

            IRestClient client = DependencyService.Resolve<IRestClient>();
            var url = string.Format(API_URL.User_UpdateInfo);
            // Phones are unmasked and cut to their first 11 characters. Empty fields are sent as
            // empty strings, not null.
            User user = new User
            {
                IIN = GlobalSettingsHelper.Instance.ApplicantXin,
                Phone = !string.IsNullOrEmpty(Phone.Value) ? new string(UnmaskPhone(Phone.Value).Take(11).ToArray()) : "",
                AddittionalPhone = !string.IsNullOrEmpty(Phone2.Value) ? new string(UnmaskPhone(Phone2.Value).Take(11).ToArray()) : "",
                Email = !string.IsNullOrEmpty(Email.Value) ? Email.Value : "",
                AddittionalEmail = !string.IsNullOrEmpty(Email2.Value) ? Email2.Value : ""
            };

            SimpleResponse response = await client.SendAsync<SimpleResponse<User>>(url, System.Net.Http.HttpMethod.Post, () => user);
            if (!response.IsSuccess)
            {
                await FatalError(Resources.Resource.DataSaveError);
                return;
            }

            // The reload refreshes both the fields and GlobalSettingsHelper, so a newly verified
            // phone becomes the stored one for the next CheckPhone.
            await GetData();

            IsBusy = false;
            Alert("", Resources.Resource.DataSaveSuccess);

        }
        private async Task Cancel()
        {
            await Navigation.PopAsync();
        }
        /// <summary>
        /// Strips only "+", "(", ")", "-" and spaces; all other characters stay.
        /// </summary>
        private string UnmaskPhone(string phone)
        {
            return phone.Replace("+", "").Replace("(", "").Replace(")", "").Replace("-", "").Replace(" ", "");
        }
        /// <summary>
        /// The page is popped after the alert, so every failure leaves the editor; IsBusy is
        /// cleared last.
        /// </summary>
        private async Task FatalError(string msg)
        {
            Alert(Resources.Resource.Error, msg);
            await Navigation.PopAsync();
            IsBusy = false;
        }
    }
}
