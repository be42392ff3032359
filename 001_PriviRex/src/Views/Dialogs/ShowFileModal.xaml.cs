/*
 * Shows a file in a popup WebView and can save it to the device. The constructor loads the PDF or
 * image HTML template from the assets and substitutes the base64 content and a page number into
 * it. It sets the bundle path as the base URL so the page's relative assets resolve. The base64
 * string is kept so Download can decode it and pass the bytes to IDownloadService, then report the
 * result in an alert.
 */
using PriviRex.Helpers;
using PriviRex.Resources;
using PriviRex.Services;
using Rg.Plugins.Popup.Pages;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriviRex.Views.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShowFileModal : PopupPage
    {
        private readonly string file_base64;

        public ShowFileModal(string base64, bool isPdf)
        {
            InitializeComponent();
            file_base64 = base64;

            var assetsManager = DependencyService.Resolve<IAssetsManager>();
            var fileResolver = DependencyService.Get<IFilePathProvider>();

            var fileName = isPdf ? "pdfview.html" : "image.html";
            var html = assetsManager.Get(fileName);

            // Example: a PDF with culture "en-US" gives "2", and a school image gives "1". The !=
            // comparison is ordinal, so it is case-sensitive.
            var page = (isPdf || GlobalSettingsHelper.Instance.IsKindergarten) && GlobalSettingsHelper.Instance.CurrentCulture != "ru-Ru" ? "2" : "1";
            // string.Replace swaps every occurrence of the literal marker text, so the template
            // must contain base64string and pageNumber only where values belong.
            html = html.Replace("base64string", base64);
            html = html.Replace("pageNumber", page);
            WebView.Source = new HtmlWebViewSource {
                BaseUrl = fileResolver.GetBundlePath(),
                Html = html
            };
        }

        private async void Button_OnClicked(object sender, EventArgs e)
        {
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
        }

        private async void Download(object sender, EventArgs e)
        {
            // Convert.FromBase64String throws FormatException if the stored string is not valid
            // base64.
            var saveSuccess = await DependencyService.Resolve<IDownloadService>().SaveImage(Convert.FromBase64String(file_base64));
            if (saveSuccess)
            {
                await DisplayAlert("", Resource.DocumentSaveSuccess, "OK");
            }
            else
            {
                await DisplayAlert("", Resource.DocumentSaveFail, "OK");
            }
        }
    }
}
