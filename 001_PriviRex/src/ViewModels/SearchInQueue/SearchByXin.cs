/*
 * Holds a single child-identifier input for a queue search. The search command checks it for null,
 * wraps it in a QueueNumberRequest as ChildrenIin and passes it to the base SearchInfo, which runs
 * both validation rules through Validate before sending.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using PriviRex.Basics;
using PriviRex.Localization;
using PriviRex.Requests;
using PriviRex.Validation;
using PriviRex.Validation.Rules;
using Xamarin.Forms;
using PriviRex.Resources;
namespace PriviRex.ViewModels.SearchInQueue
{
    public class SearchByXin : SearchInQueueViewModelBase
    {
        public ValidatableObject<string> Xin { get; set; }

        public ICommand ValidateXinCommand => new Command(() =>
        {
            Xin.Validate();
        });

        public SearchByXin(INavigation navigation, INotifier notifier)
            : base(navigation, notifier)
        {
            Xin = new ValidatableObject<string>();
            Xin.Validations.Add(new XinValidatorRule<string>());
            Xin.Validations.Add(new IsNotNullOrEmptyRule<string>(Resource.FieldIsRequired));
        }

        public override ICommand SearchCommand => new Command(async () =>
        {
            await Search();
        });

        private async Task Search()
        {
            // Only null is caught here; an empty string goes on to Validate, where the
            // required-field rule rejects it.
            if (Xin.Value == null)
            {
                Alert(Resource.Error, Resource.SearchErrorEmptyFields);
                return;
            }
            var request = new QueueNumberRequest
            {
                ChildrenIin = Xin.Value
            };
            await SearchInfo(request);
        }

        protected override bool Validate()
        {
            Xin.Validate();
            return Xin.IsValid;
        }
    }
}
