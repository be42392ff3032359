/*
 * Holds the request id and the list of actions shown in a modal for choosing a kindergarten type.
 */
using System.Collections.ObjectModel;
using PriviRex.Basics;
using Xamarin.Forms;

namespace PriviRex.ViewModels
{
    public class KindergartensTypeModalViewModel : BaseViewModel
    {
        public long RequestId { get; set; }
        public ObservableCollection<ActionViewModel> Actions { get; set; }
        public KindergartensTypeModalViewModel(INavigation navigation, INotifier notifier) : base(navigation, notifier)
        {
            Actions = new ObservableCollection<ActionViewModel>();
        }
        public void SetActions(ObservableCollection<ActionViewModel> actions)
        {
            // Stores the caller's collection itself rather than a copy. The auto-property setter
            // raises no change notification.
            Actions = actions;
        }

    }
}
