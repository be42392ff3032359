/*
 * Covers the application log: the list of a user's kindergarten and school requests, the tabbed
 * details page opened from it, and document preview and download. Log and Open are steps that
 * other test classes also call. Log goes from the service menu to a loaded log page, and Open
 * selects one request by id and waits until its details are on screen. Download goes from the
 * documents tab through the preview to the file saved in the public Documents folder. The tests
 * check view-model values, the dictionaries stored in local repositories, and the withdrawal of a
 * school application as seen by both the app and the server.
 */
using System.IO;
using System.Linq;
using Acr.UserDialogs;
using Android.App;
using DTO.Responses;
using PriviRex.DAL;
using PriviRex.DAL.Entities;
using PriviRex.Helpers;
using PriviRex.Models;
using PriviRex.ViewModels;
using PriviRex.ViewModels.RequestHistory;
using PriviRex.Views;
using PriviRex.Views.Dialogs;
using Xamarin.Forms;
using Xunit;

namespace PriviRex.Tests
{
    public class ApplicationLogTests
    {
        /// <summary>
        /// Signs the given applicant in on the chosen service and opens the log from the menu. It
        /// returns only once the view model holds at least one kindergarten or school application
        /// and is no longer busy, so a user with no applications leaves the wait unmet. The IIN and
        /// phone default to the first test applicant.
        /// </summary>
        internal static ApplicationLogPage Log(string service, string iin = Phone.AigulIin, string phone = Phone.AigulPhone)
        {
            MenuTests.MainPage(iin, phone, service);
            Phone.Tap(Phone.Button(Phone.WaitForPage<MasterDetailPageDetail>(), "Журнал заявлений"));
            var page = Phone.WaitForPage<ApplicationLogPage>();
            var model = (RequestsHistoryViewModel)page.BindingContext;
            Phone.WaitFor(() => model.KindergartenApplications.Count + model.SchoolApplications.Count > 0 && !model.IsBusy, "the application log");
            return page;
        }

        internal static RequestDetailPage Open(ApplicationLogPage log, int id)
        {
            var list = Phone.Find<ListView>(log);
            // The list mixes ApplicationLogItem and SchoolHistory rows, so the id is matched on
            // either type, and Single throws if no row or more than one row has it. The wait that
            // follows expects the selection alone to navigate.
            list.SelectedItem = list.ItemsSource.Cast<object>().Single(i => (i as ApplicationLogItem)?.Id == id || (i as SchoolHistory)?.Id == id);
            // Current is one child tab of the details page, so the test waits both for its parent
            // to be RequestDetailPage and for the screen to have actually shown it.
            Phone.WaitFor(() => Phone.Current?.Parent is RequestDetailPage && Xamarin.Forms.Platform.Android.Screen.PagesShown.Contains(Phone.Current), "the request details");
            return (RequestDetailPage)Phone.Current.Parent;
        }

        /// <summary>
        /// Taps the document in the documents tab and downloads it from the preview.
        /// </summary>
        private static string Download(RequestDetailPage details, string title, out string html)
        {
            var attachments = details.Children.OfType<AttachmentsPage>().Single();
            var list = Phone.Find<ListView>(attachments);
            // The title must match an attachment exactly, and its position in ItemsSource is the
            // row index tapped below.
            var index = list.ItemsSource.Cast<Attachment>().ToList().FindIndex(a => a.Title == title);
            list.NotifyRowTapped(0, index, null);
            var preview = Phone.WaitForPage<ShowFileModal>();
            // The preview's HTML is handed back through html so callers can check the embedded
            // data URI.
            html = ((HtmlWebViewSource)Phone.Find<WebView>(preview).Source).Html;
            var documents = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDocuments).AbsolutePath;
            // The folder is listed before and after the tap to isolate the one new file, and
            // Single fails if the download wrote no file or more than one.
            var before = Directory.GetFiles(documents);
            Phone.Tap(Phone.Button(preview, "Скачать"));
            // The save only counts as done once this confirmation appears, and the back tap then
            // returns to the details so a second Download can follow.
            Phone.Answer("Документ сохранён в папку «Документы»");
            Phone.Tap(Phone.Button(preview, "Назад"));
            return Directory.GetFiles(documents).Except(before).Single();
        }

        [Fact]
        public void KindergartenLogListsTheRequestsAndOpensTheirDetailsAndDocuments()
        {
            var log = Log("Дошкольное образование");
            var items = ((RequestsHistoryViewModel)log.BindingContext).KindergartenApplications;
            // The log must omit request 100 and list the remaining requests by descending id.
            Assert.DoesNotContain(items, i => i.Id == 100);
            Assert.Equal(items.OrderByDescending(i => i.Id).Select(i => i.Id), items.Select(i => i.Id));
            Assert.Equal("Ахметов Тимур Даниярович", items.Single(i => i.Id == 103).ChildFullName);

            var details = Open(log, 103);
            var model = (RequestDetailViewModel)details.Children.OfType<ApplicationLogItemDetails>().Single().BindingContext;
            // The action flags are asserted only after HasAllowedKindergartens turns true, which
            // marks that the details have loaded.
            Phone.WaitFor(() => model.HasAllowedKindergartens.Value, "the available actions");
            Assert.Equal("KG-00103", model.RequestInfo.RequestNumber.Value);
            Assert.Equal("В очереди", model.RequestInfo.Status.Value);
            Assert.Equal("Зарегистрировано", model.RequestInfo.State.Value);
            Assert.Equal("Ахметова Айгуль Серикқызы", model.ApplicantInfo.Name.Value);
            Assert.Equal("Без льгот", model.ChildInfo.PrivilageType.Value);
            Assert.Equal(1, model.ChildInfo.ActualQueueNumber.Value);
            Assert.True(model.AllowChangePrivilage.Value && model.AllowedButtonsBlock.Value && model.AllowApproveInterest.Value);
            Assert.False(model.CanCancel.Value);
            var history = (HistoryViewModel)details.Children.OfType<StatesListPage>().Single().BindingContext;
            Assert.Equal(new[] { "В очереди 01/04/2022" }, history.States.Select(s => s.StepName + " " + s.DateTimeText));

            // Download taps rows of the attachments tab, so that tab is made current first.
            details.CurrentPage = details.Children.OfType<AttachmentsPage>().Single();
            var pdf = Download(details, "Регистрация ребенка в книге учета", out var html);
            // The HTML must carry both the PDF data URI and the #page=1 fragment, and the saved
            // file must start with the %PDF signature.
            Assert.Contains("data:application/pdf;base64,JVBERi0", html);
            Assert.Contains("#page=1", html);
            Assert.EndsWith(".pdf", pdf);
            Assert.StartsWith("%PDF", File.ReadAllText(pdf));
            // A second download from the same details page yields a .png file, with an image data
            // URI in its preview.
            Assert.EndsWith(".png", Download(details, "Свидетельство о рождении", out html));
            Assert.Contains("data:image/png;base64,iVBORw0", html);
        }

        [Fact]
        public void DocumentsButtonOfTheDetailsShowsTheRequestsDocuments()
        {
            var details = Open(Log("Дошкольное образование"), 103);
            // Here the documents list is reached through the details page's button instead of the
            // tab, and it must open the same preview.
            Phone.Tap(Phone.Button(details.Children.OfType<ApplicationLogItemDetails>().Single(), "Документы"));
            var attachments = Phone.WaitForPage<AttachmentsPage>();
            var list = Phone.Find<ListView>(attachments);
            list.NotifyRowTapped(0, list.ItemsSource.Cast<Attachment>().ToList().FindIndex(a => a.Title == "Регистрация ребенка в книге учета"), null);
            var preview = Phone.WaitForPage<ShowFileModal>();
            Assert.Contains("data:application/pdf;base64,JVBERi0", ((HtmlWebViewSource)Phone.Find<WebView>(preview).Source).Html);
        }

        [Fact]
        public void DownloadThatCannotBeSavedSaysSo()
        {
            var details = Open(Log("Дошкольное образование"), 103);
            var list = Phone.Find<ListView>(details.Children.OfType<AttachmentsPage>().Single());
            list.NotifyRowTapped(0, 0, null);
            var preview = Phone.WaitForPage<ShowFileModal>();
            // The Documents path is built under AndroidDevice.Folder, and the real folder is moved
            // aside and replaced by a plain file of the same name so that saving into it fails.
            var documents = Path.Combine(AndroidDevice.Folder, "sdcard", "Documents");
            // Creating the folder first lets the Move succeed even when nothing has been
            // downloaded yet.
            Directory.CreateDirectory(documents);
            Directory.Move(documents, documents + ".away");
            File.WriteAllText(documents, "not a folder");
            try
            {
                Phone.Tap(Phone.Button(preview, "Скачать"));
                Phone.Answer("Не удалось сохранить документ");
            }
            finally
            {
                // This runs even when the assertions fail and restores the real folder, so later
                // download tests still find it.
                File.Delete(documents);
                Directory.Move(documents + ".away", documents);
            }
        }

        [Fact]
        public void SchoolLogFillsTheDictionariesAndTheApplicationCanBeWithdrawn()
        {
            var log = Log("Зачисление в 1 класс");
            var items = ((RequestsHistoryViewModel)log.BindingContext).SchoolApplications;
            // The filter drops larger ids, such as applications added by the school apply test,
            // and the remaining ones must come by descending id.
            Assert.Equal(new[] { 201, 200 }, items.Select(i => i.Id).Where(id => id <= 201));
            // Opening the school log must also fill the local dictionary tables. The whole
            // condition, with each table's expected count or entry, is retried until it holds.
            Phone.WaitFor(() => new Repository<HistoryStates>().Count() == 3 && new Repository<DocumentOutput>().Count() == 1
                && new Repository<DocumentInput>().Any(d => d.Code == 7) && new Repository<Languages>().Count() == 2
                && new Repository<States>().Count() == 3 && new Repository<Statuses>().Any(s => s.NameRu == "Подано"), "the school dictionaries");

            var details = Open(log, 201);
            var page = details.Children.OfType<ApplicationLogItemDetails>().Single();
            var model = (RequestDetailViewModel)page.BindingContext;
            Assert.Equal("Школа-гимназия №3", model.RequestInfo.SchoolName.Value);
            Assert.Equal("Казахский", model.RequestInfo.EducationLanguage.Value);
            Assert.Equal("Общеобразовательный", model.RequestInfo.ClassType.Value);
            Assert.Equal("Принято", model.RequestInfo.State.Value);
            Assert.Equal(new[] { "Свидетельство о рождении", "Уведомление о приёме документов" }, model.Attachments.Select(a => a.Title));
            var history = (HistoryViewModel)details.Children.OfType<StatesListPage>().Single().BindingContext;
            Assert.Equal("Заявление подано", history.States.Single().StepName);

            Phone.Tap(Phone.Button(page, "Отозвать заявление"));
            var prompt = UserDialogs.Open.Single();
            // A reason of only spaces must be refused, with Ok returning false and the prompt kept
            // open, while a real reason is accepted.
            prompt.Type("  ");
            Assert.False(prompt.Ok());
            prompt.Type("Переезд в другой район");
            Assert.True(prompt.Ok());
            Phone.WaitFor(() => UserDialogs.Open.Any(d => d.Message == "Заявление отозвано"), "the withdrawal message");
            // The server is queried directly so the withdrawal is confirmed at its source, where
            // application 201 must now have Status 3.
            var applications = new RestClient().SendAsync<DTO.SimpleResponse<SchoolHistory[]>>(API_URL.School_History, System.Net.Http.HttpMethod.Get).Result.Data;
            Assert.Equal(3, applications.Single(a => a.Id == 201).Status);
            Phone.WaitFor(() => model.RequestInfo.State.Value == "Отозвано", "the withdrawn status");
            // After withdrawal the button is hidden rather than removed, so Find still returns it.
            Assert.False(Phone.Find<Button>(page, b => b.Text == "Отозвать заявление").IsVisible);
        }
    }
}
