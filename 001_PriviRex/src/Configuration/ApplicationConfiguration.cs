using PriviRex.Helpers;
using Xamarin.Forms;

namespace PriviRex.Configuration
{
    public static class ApplicationConfiguration
    {
        /// <summary>
        /// Registers the services that the app resolves and no platform registers.
        /// </summary>
        public static void InitDepencies()
        {
            DependencyService.Register<IRestClient, RestClient>();
        }
    }
}
