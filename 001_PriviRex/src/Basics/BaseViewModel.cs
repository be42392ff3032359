/*
 * Base for view models: it holds the page's navigation and a notifier for alerts, and tracks a
 * busy flag. IsBusy and IsNotBusy both read one field, so they can never disagree. BusyExecute
 * sets the flag around an awaited action and drops any call made while the flag is set.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace PriviRex.Basics
{
    /// <summary>
    /// Shows alerts through its notifier; IsBusy and IsNotBusy are kept opposite.
    /// </summary>
    public class BaseViewModel : ObservableObject
    {
        private readonly INotifier _notifier;
        private string _title;
        private bool _isBusy;

        public BaseViewModel(INavigation navigation, INotifier notifier)
        {
            Navigation = navigation;
            _notifier = notifier;
        }

        public INavigation Navigation { get; }

        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }

        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                // Only a real change also raises IsNotBusy; setting the same value raises nothing.
                if (SetProperty(ref _isBusy, value))
                {
                    OnPropertyChanged(nameof(IsNotBusy));
                }
            }
        }

        public bool IsNotBusy
        {
            get { return !_isBusy; }
            set { IsBusy = !value; }
        }

        protected void Alert(string title, string message)
        {
            _notifier.Alert(title, message);
        }

        /// <summary>
        /// Runs the action while busy; a call made while busy is skipped.
        /// </summary>
        public async Task BusyExecute(Func<Task> action)
        {
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;
            try
            {
                await action();
            }
            finally
            {
                // This sits in finally, so an action that throws still clears the flag, and the
                // exception still reaches the caller.
                IsBusy = false;
            }
        }

        public Task BusyExecute<T>(Func<T> action) where T : Task
        {
            // The cast lets, for example, a lambda returning Task<int> run through the non-generic
            // busy guard above.
            return BusyExecute(() => (Task)action());
        }
    }
}
