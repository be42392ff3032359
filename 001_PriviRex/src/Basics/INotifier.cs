using Xamarin.Forms;

namespace PriviRex.Basics
{
    /// <summary>
    /// Shows a message to the user.
    /// </summary>
    public interface INotifier
    {
        void Alert(string title, string message);
    }

    /// <summary>
    /// Shows messages through the page's DisplayAlert, on the main thread; without a page, through
    /// the application's main page.
    /// </summary>
    public class DisplayAlertNotifier : INotifier
    {
        private readonly Page _page;

        public DisplayAlertNotifier(Page page)
        {
            _page = page;
        }

        public void Alert(string title, string message)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                await (_page ?? Application.Current.MainPage).DisplayAlert(title, message, "OK");
            });
        }
    }
}
