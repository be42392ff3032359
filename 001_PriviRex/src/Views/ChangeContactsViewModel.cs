/*
 * Backs a screen for editing a user's contact details. The constructor gives four validatable
 * fields their rules, and the per-field properties let the view re-check one field at a time. The
 * save command checks every field, fills a ChangeContactsRequest from their values and issues a
 * POST through the REST client resolved from DependencyService. GetInfo awaits the authentication
 * service's user-info call.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using DTO;
using PriviRex.Basics;
using PriviRex.Helpers;
using PriviRex.Services;
using PriviRex.Resources;
using PriviRex.Validation;
using PriviRex.Views;
using PriviRex.Validation.Rules;
using System.Dynamic;
using System.Net.Http;

namespace PriviRex.Views
{
   public class ChangeContactsViewModel : BaseViewModel
    {

        #region Конструктор и наследование объектов и методов
        public ValidatableObject<string> Phone { get; set; }
        public ValidatableObject<string> AdditionalPhone { get; set; }
        public ValidatableObject<string> Email { get; set; }
        public ValidatableObject<string> AdditionalEmail { get; set; }

        public ChangeContactsViewModel(INavigation navigation, INotifier notifier) : base(navigation, notifier)
        {
            // Phone carries both a format rule and a required rule, so an empty value fails even
            // if the format rule would accept it.
            Phone = new ValidatableObject<string>();
            Phone.Validations.Add(new PhoneNumberRule<string>
            {
                ValidationMessage = Resource.IncorrectPhoneNumber
            });
            Phone.Validations.Add(new IsNotNullOrEmptyRule<string>
            {
                ValidationMessage = Resource.FieldIsRequired
            });

            // AdditionalPhone gets only the format rule, so it is not a required field.
            AdditionalPhone = new ValidatableObject<string>();
            AdditionalPhone.Validations.Add(new PhoneNumberRule<string>
            {
                ValidationMessage = Resource.IncorrectPhoneNumber
            });

            Email = new ValidatableObject<string>();
            Email.Validations.Add(new IsNotNullOrEmptyRule<string>
            {
                ValidationMessage = Resource.FieldIsRequired
            });
            

            // AdditionalEmail is given no rules here.
            AdditionalEmail = new ValidatableObject<string>();
        }
        #endregion
        public async void GetInfo()
        {
            await AuthinticationService.Instance.GetUserInfo();
        }
        #region Проверка полей
        /// <summary>
        /// Each of these properties runs the field's rules again on every read instead of caching a
        /// result.
        /// </summary>
        public bool ValidatePhoneCommand => Phone.Validate();
        public bool ValidateEmailCommand => Email.Validate();
        public bool ValidateAdditionalEmail => AdditionalEmail.Validate();
        public bool ValidateAdditionalPhone => AdditionalPhone.Validate();
        public bool ValidateFields()
        {
            
                // The && chain short-circuits: once a field fails, the fields after it are not
                // checked. For example, an invalid Phone means AdditionalPhone, Email and
                // AdditionalEmail keep their previous validation state after this call.
                return 
                       Phone.Validate() &&
                       AdditionalPhone.Validate() &&
                       Email.Validate() &&
                       AdditionalEmail.Validate();
        }
        #endregion
        #region другое
        /// <summary>
        /// A new Command is built on every read of this property, and its work runs inside the base
        /// class's BusyExecute.
        /// </summary>
        public ICommand SaveButtonNewCommand =>
      new Command(async () => await BusyExecute(async () =>
            {
                // Nothing is sent when any field fails validation.
                if (ValidateFields())
                {
                    var restClient = DependencyService.Get<IRestClient>();
                    ChangeContactsRequest request = new ChangeContactsRequest();
                    request.AdditionalEmail = AdditionalEmail.Value;
                    request.AdditionaPhone = AdditionalPhone.Value;
                    request.Email = Email.Value;
                    request.Phone = Phone.Value;
                    var response = await restClient.SendAsync<SimpleResponse<bool>>("", HttpMethod.Post);
                }
            }));
        #endregion
    }
}
