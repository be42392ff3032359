/*
 * Combines both search modes in one view model, with IsXin choosing between an identifier search
 * and a name-and-birth-date search. The name rules read IsXin when they run, so they pass in
 * identifier mode, and Validate returns only the active mode's result. The Search command
 * validates, then inside BusyExecute posts one QueueNumberRequest built for the current mode with
 * a bearer token and a region header, and rebuilds Results from the reply. QueueNumberViewModel is
 * the row type used both here and by the split search view models.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using PriviRex.Basics;
using PriviRex.Helpers;
using PriviRex.Localization;
using PriviRex.Requests;
using PriviRex.Validation;
using PriviRex.Validation.Rules;
using DTO;
using DTO.Responses;
using Xamarin.Forms;

namespace PriviRex.ViewModels
{
    public class SearchInQueueViewModel : BaseViewModel
    {
        public ObservableObject<bool> IsXin { get; set; }

        public ValidatableObject<string> Xin { get; set; }

        public ValidatableObject<string> FirstName { get; set; }

        public ValidatableObject<string> LastName { get; set; }

        public ValidatableObject<string> MiddleName { get; set; }

        public ValidatableObject<DateTime> BirthDate { get; set; }

        public ObservableCollection<QueueNumberViewModel> Results { get; set; }

        public SearchInQueueViewModel(INavigation navigation, INotifier notifier)
            : base(navigation, notifier)
        {
            // Identifier mode is the starting mode.
            IsXin = new ObservableObject<bool>(true);
            Xin = new ValidatableObject<string>();
            // Xin has only this rule here, with no separate required-field rule.
            Xin.Validations.Add(new XinValidatorRule<string>());
            FirstName = new ValidatableObject<string>();
            FirstName.Validations.Add(new AbstractValidationRule<string>(firstName =>
                {
                    // IsXin is read each time the rule runs, not when the rule is built, so
                    // switching modes changes the outcome: with IsXin true an empty first name
                    // passes.
                    return IsXin.Value || !string.IsNullOrWhiteSpace(firstName);
                }, TranslateService.TranslateKey("NameRequiredField")));
            LastName = new ValidatableObject<string>();
            LastName.Validations.Add(new AbstractValidationRule<string>(lastName =>
                {
                    return IsXin.Value || !string.IsNullOrWhiteSpace(lastName);
                }, TranslateService.TranslateKey("SurnameRequiredField")));
            MiddleName = new ValidatableObject<string>();
            BirthDate = new ValidatableObject<DateTime>(DateTime.Now);
            Results = new ObservableCollection<QueueNumberViewModel>();
        }

        /// <summary>
        /// Unlike the split view models, no null check comes before validation, so a null field
        /// reaches Validate directly.
        /// </summary>
        public ICommand Search => new Command(async () =>
        {
            await SearchInfo();
        });

        public ICommand ValidateXinCommand => new Command(() =>
        {
            Xin.Validate();
        });

        public ICommand ValidateFirstNameCommand => new Command(() =>
        {
            FirstName.Validate();
        });

        public ICommand ValidateLastNameCommand => new Command(() =>
        {
            LastName.Validate();
        });

        private async Task SearchInfo()
        {
            if (!Validate()) return;

            await BusyExecute(async () =>
            {
                var restClient = DependencyService.Resolve<IRestClient>();
                var headers = new Dictionary<string, string>
                {
                    { "Authorization", $"Bearer {GlobalSettingsHelper.Instance.AuthToken}" }
                };
                headers.Add("Region", GlobalSettingsHelper.Instance.ApplicantRegionId.ToString());

                QueueNumberRequest request;
                // Only the active mode's fields go into the request; the other mode's inputs are
                // ignored even if filled.
                if (IsXin.Value)
                {
                    request = new QueueNumberRequest
                    {
                        ChildrenIin = Xin.Value
                    };
                }
                else
                {
                    request = new QueueNumberRequest
                    {
                        LastName = LastName.Value,
                        FirstName = FirstName.Value,
                        MiddleName = MiddleName.Value,
                        BirthDate = BirthDate.Value
                    };
                }

                var response = await restClient.SendAsync<SimpleResponse<QueueNumberDto[]>>(API_URL.Search_Uri, HttpMethod.Post, () => request, headers);
                // The previous results are cleared whatever the answer, and a failed response
                // says so.
                Results.Clear();
                if (response.IsSuccess)
                {
                    // Each reply row becomes one row view model, in reply order; an empty success
                    // just leaves Results empty, with no alert.
                    foreach (var item in response.Data)
                    {
                        // These nested initializers set Value on the ObservableObject instances
                        // the constructor already created, rather than replacing them.
                        Results.Add(new QueueNumberViewModel
                        {
                            QueueNumber =
                            {
                                Value = item.QueueNumber
                            },
                            PrivilageQueueNumber =
                            {
                                Value = item.PrivilageQueueNumber
                            },
                            ChildBirthDate =
                            {
                                Value = item.ChildBirthDate
                            },
                            ChildrenFullName =
                            {
                                Value = item.ChildrenFullName
                            }
                        });
                    }
                }
                else
                {
                    Alert(Resources.Resource.Error, Resources.Resource.ServiceNotAvailable);
                }
            });
        }

        /// <summary>
        /// All three fields are validated whatever the mode, so each refreshes its error state, and
        /// the result then depends on the mode. For example, with IsXin false, FirstName "Ann" and
        /// LastName " ", the name rules give true and false, so this returns false.
        /// </summary>
        private bool Validate()
        {
            FirstName.Validate();
            Xin.Validate();
            LastName.Validate();

            if (IsXin.Value)
            {
                return Xin.IsValid;
            }
            else
            {
                return FirstName.IsValid && LastName.IsValid;
            }
        }
    }

    /// <summary>
    /// Plain holder for one queue result row. Every property is created in the constructor, so
    /// callers can set Value without null checks.
    /// </summary>
    public class QueueNumberViewModel
    {
        public ObservableObject<int> QueueNumber { get; set; }
        public ObservableObject<int> PrivilageQueueNumber { get; set; }
        public ObservableObject<string> ChildrenFullName { get; set; }
        public ObservableObject<DateTime> ChildBirthDate { get; set; }
        public QueueNumberViewModel()
        {
            QueueNumber = new ObservableObject<int>();
            PrivilageQueueNumber = new ObservableObject<int>();
            ChildrenFullName = new ObservableObject<string>();
            ChildBirthDate = new ObservableObject<DateTime>();
        }
    }
}
