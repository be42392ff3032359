/*
 * Holds the request-level details for the request screen: number, dates, state and status, extra
 * contacts, history, school, language, request type and class type. The constructor sets each text
 * field to "-", so views show a dash until loading replaces it.
 */
using PriviRex.Basics;
using PriviRex.Validation;
using Xamarin.Forms;

namespace PriviRex.ViewModels
{
    public class RequestInfoViewModel : BaseViewModel
    {
        public ValidatableObject<string> RequestNumber { get; set; }
        
        public ValidatableObject<string> CreationDateTime { get; set; }

        public ValidatableObject<string> ConNumber { get; set; }

        public ValidatableObject<string> PepNumber { get; set; }

        public ValidatableObject<string> State { get; set; }

        public ValidatableObject<string> Status { get; set; }

        public ValidatableObject<string> StateDateTime { get; set; }

        public ValidatableObject<string> AddittionalEmail { get; set; }

        public ValidatableObject<string> AddittionalPhone { get; set; }

        /// <summary>
        /// Starts out wrapping an empty StateInfoViewModel, so the bound history list is not null
        /// before loading. LoadDataForSchool later replaces the inner States collection.
        /// </summary>
        public ValidatableObject<StateInfoViewModel> States { get; set; }

        /// <summary>
        /// SchoolName, EducationLanguage, RequestType and ClassType are plain ObservableObjects,
        /// and LoadDataForSchool fills them.
        /// </summary>
        public ObservableObject<string> SchoolName { get; set; }

        public ObservableObject<string> EducationLanguage { get; set; }

        public ObservableObject<string> RequestType { get; set; }

        public ObservableObject<string> ClassType { get; set; }

        public RequestInfoViewModel(INavigation nav, INotifier notifier) : base(nav, notifier)
        {
            RequestNumber = new ValidatableObject<string>("-");
            CreationDateTime = new ValidatableObject<string>("-");

            SchoolName = new ObservableObject<string>("-");
            EducationLanguage = new ObservableObject<string>("-");
            RequestType = new ObservableObject<string>("-");
            ConNumber = new ValidatableObject<string>("-");
            PepNumber = new ValidatableObject<string>("-");
            State = new ValidatableObject<string>("-");
            Status = new ValidatableObject<string>("-");
            StateDateTime = new ValidatableObject<string>("-");
            AddittionalEmail = new ValidatableObject<string>("-");
            AddittionalPhone = new ValidatableObject<string>("-");
            ClassType = new ObservableObject<string>("-");
            States = new ValidatableObject<StateInfoViewModel>(new StateInfoViewModel());
        }
    }
}
