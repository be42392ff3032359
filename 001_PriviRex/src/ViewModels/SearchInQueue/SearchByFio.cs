/*
 * Holds the inputs for a queue search by a child's first, last and middle name and birth date.
 * First and last name each carry one required-field rule. The search command checks those two for
 * null, builds a request from all four values and hands it to the base SearchInfo, which calls the
 * Validate defined here before anything is sent.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using PriviRex.Basics;
using PriviRex.Localization;
using PriviRex.Resources;
using PriviRex.Validation;
using PriviRex.Validation.Rules;
using Xamarin.Forms;

namespace PriviRex.ViewModels.SearchInQueue
{
    public class SearchByFio : SearchInQueueViewModelBase
    {
        public ValidatableObject<string> FirstName { get; set; }

        public ValidatableObject<string> LastName { get; set; }

        public ValidatableObject<string> MiddleName { get; set; }

        public ValidatableObject<DateTime> BirthDate { get; set; }

        public SearchByFio(INavigation navigation, INotifier notifier)
            : base(navigation, notifier)
        {
            FirstName = new ValidatableObject<string>();
            // Fails for null, empty or whitespace-only input, so "  " shows the translated
            // NameRequiredField message.
            FirstName.Validations.Add(new AbstractValidationRule<string>(firstName =>
            {
                return !string.IsNullOrWhiteSpace(firstName);
            }, TranslateService.TranslateKey("NameRequiredField")));
            LastName = new ValidatableObject<string>();
            LastName.Validations.Add(new AbstractValidationRule<string>(lastName =>
            {
                return !string.IsNullOrWhiteSpace(lastName);
            }, TranslateService.TranslateKey("SurnameRequiredField")));
            MiddleName = new ValidatableObject<string>();
            // Starts at DateTime.Now when the view model is built, so a search with an untouched
            // date sends that moment, time of day included.
            BirthDate = new ValidatableObject<DateTime>(DateTime.Now);
        }

        public ICommand ValidateFirstNameCommand => new Command(() =>
        {
            FirstName.Validate();
        });

        public ICommand ValidateLastNameCommand => new Command(() =>
        {
            LastName.Validate();
        });

        public override ICommand SearchCommand => new Command(async () =>
        {
            await Search();
        });

        private async Task Search()
        {
            // The middle name is optional, as a child may have none. A value typed and then
            // cleared may no longer be null, so this is not the same as a blank check.
            if (FirstName.Value == null || LastName.Value == null)
            {
                Alert(Resource.Error, Resource.SearchErrorEmptyFields);
                return;
            }
            // ChildrenIin is not assigned here; when it is null the base picks the name-search
            // not-found message.
            var request = new Requests.QueueNumberRequest
            {
                LastName = LastName.Value,
                FirstName = FirstName.Value,
                MiddleName = MiddleName.Value,
                BirthDate = BirthDate.Value
            };
            await SearchInfo(request);
        }

        /// <summary>
        /// Both fields are validated before the result is combined, so both show their errors at
        /// once. A first name typed and then cleared to "" passes the null check in Search but
        /// fails here, so no request is sent.
        /// </summary>
        protected override bool Validate()
        {
            FirstName.Validate();
            LastName.Validate();
            return FirstName.IsValid && LastName.IsValid;
        }
    }
}
