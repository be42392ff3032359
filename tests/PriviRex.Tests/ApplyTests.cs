/*
 * Walks through filing new applications: from the service menu through the agreement page to the
 * apply form, then filling it in, attaching photographed documents and submitting. Form, Photo and
 * Number are the shared steps. Form returns the loaded form with its view model, and Photo adds
 * one picked image and waits for the given collection to grow. Number waits for the success alert,
 * clicks OK and reads the trailing number from its message. The tests check the form's validation
 * messages in order, then compare the number from the alert with what the server search or the
 * application log reports.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using Android.App;
using DTO;
using DTO.Responses;
using Plugin.Media;
using PriviRex.Helpers;
using PriviRex.Renderers;
using PriviRex.ViewModels;
using PriviRex.ViewModels.RequestHistory;
using PriviRex.Views;
using PriviRex.Views.Dialogs;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xunit;

namespace PriviRex.Tests
{
    public class ApplyTests
    {
        /// <summary>
        /// From the service menu through the agreement to the form.
        /// </summary>
        private static ApplyPage Form(string iin, string phone, string service, out CreateRequestViewModel model)
        {
            MenuTests.MainPage(iin, phone, service);
            Phone.Tap(Phone.Button(Phone.WaitForPage<MasterDetailPageDetail>(), "Подать заявление"));
            var agreement = Phone.WaitForPage<AgreementPage>();
            Assert.StartsWith("Подавая заявление через приложение", Phone.Find<Label>(agreement, l => l.StyleId == "AgreementText").Text);
            Phone.Tap(Phone.Button(agreement, "Подать заявление"));
            // Tapping submit while the agreement box is unchecked must leave the agreement page in
            // place.
            Assert.Same(agreement, Phone.Current);
            Phone.Find<CheckBox>(agreement).IsChecked = true;
            Phone.Tap(Phone.Button(agreement, "Подать заявление"));
            var form = Phone.WaitForPage<ApplyPage>();
            // No popup may be left on the popup stack when the form opens.
            Assert.Empty(PopupNavigation.Instance.PopupStack);
            var loaded = (CreateRequestViewModel)form.BindingContext;
            // Privilages being filled and IsBusy being false mark the end of loading, and the
            // applicant IIN is then expected to be prefilled from the signed-in user.
            Phone.WaitFor(() => loaded.Privilages.Any() && !loaded.IsBusy, "the form");
            Assert.Equal(iin, loaded.ApplicantIin.Value);
            model = loaded;
            return form;
        }

        private static void Photo(ApplyPage form, string button, System.Collections.Generic.ICollection<Document> documents)
        {
            // The count is taken before the photo, so the wait needs exactly one new document, and
            // a tap that adds none leaves it unmet.
            var count = documents.Count;
            // The image is set up before the tap so that the picker opened by the button returns
            // it.
            Phone.ChoosePhoto("document.png");
            Phone.Tap(Phone.Button(form, button));
            Phone.WaitFor(() => documents.Count == count + 1, "the document");
        }

        private static int Number(string pattern)
        {
            AlertDialog dialog = null;
            // The assignment inside the lambda keeps the matched dialog for use after the wait,
            // and a null Message counts as no match through ?. and == true.
            Phone.WaitFor(() => (dialog = AndroidDevice.Dialogs.FirstOrDefault(d => d.Message?.StartsWith(pattern) == true)) != null, pattern);
            dialog.Click("OK");
            // The regex takes the digits at the very end of the message, so a message ending in
            // "очереди: 12" yields 12, and a message not ending in digits makes int.Parse throw.
            return int.Parse(Regex.Match(dialog.Message, "\\d+$").Value);
        }

        [Fact]
        public void CancelClosesTheAgreement()
        {
            MenuTests.MainPage(Phone.AigulIin, Phone.AigulPhone);
            var menu = Phone.WaitForPage<MasterDetailPageDetail>();
            Phone.Tap(Phone.Button(menu, "Подать заявление"));
            Phone.Tap(Phone.Button(Phone.WaitForPage<AgreementPage>(), "Отмена"));
            Assert.Same(menu, Phone.Current);
        }

        [Fact]
        public void KindergartenApplicationGetsItsQueueNumber()
        {
            var form = Form(Phone.AigulIin, Phone.AigulPhone, "Дошкольное образование", out var model);
            var iin = Phone.Find<CustomEntry>(form, e => e.StyleId == "childIinEntry");
            // This IIN must be rejected with the invalid-IIN label, and submitting must not leave
            // the form.
            iin.Text = "230601500008";
            Assert.Contains(form.Descendants().OfType<Label>(), l => l.Text == "Неверный ИИН");
            Phone.Tap(Phone.Button(form, "Отправить"));
            Assert.Same(form, Phone.Current);

            iin.Text = "230601500007";
            // Each submit reveals the next missing item: first the birth certificate, then, after
            // a privilege type is chosen, the supporting document.
            Phone.Tap(Phone.Button(form, "Отправить"));
            Phone.Answer("Приложите свидетельство о рождении");

            Photo(form, "Свидетельство о рождении", model.BirthCertificates);
            Phone.Choose(Phone.Find<CustomPicker>(form, p => p.StyleId == "privilegeTypePicker"), "Дети из многодетных семей");
            Phone.Tap(Phone.Button(form, "Отправить"));
            Phone.Answer("Приложите документ, подтверждающий льготу");

            Photo(form, "Документ, подтверждающий льготу", model.PrivilegeDocuments);
            Photo(form, "Документ, подтверждающий льготу", model.PrivilegeDocuments);
            // The button labelled with the document count, 2 after two photos, opens the list
            // popup, where one document is deleted and the popup is cancelled.
            Phone.Tap(Phone.Button(form, "2"));
            var popup = Phone.WaitForPage<DocumentListPopup>();
            popup.ViewModel.DeleteDocument.Execute(popup.ViewModel.Documents.First());
            Assert.Single(model.PrivilegeDocuments);
            popup.ViewModel.CancelCommand.Execute(null);
            Assert.Same(form, Phone.Current);

            Phone.Tap(Phone.Button(form, "Отправить"));
            var queueNumber = Number("Заявление принято. Номер в очереди: ");
            Phone.WaitForPage<MasterDetailPageDetail>();
            // The queue number from the alert must match the server's search for the same child
            // IIN.
            var search = new RestClient().SendAsync<SimpleResponse<QueueNumberDto[]>>(API_URL.Search_Uri, HttpMethod.Post, () => new { ChildrenIin = "230601500007" }).Result;
            Assert.Equal(queueNumber, search.Data.Single().QueueNumber);
            Assert.Equal("Ахметов Арман Даниярович", search.Data.Single().ChildrenFullName);

            Phone.Tap(Phone.Button(Phone.Current, "Журнал заявлений"));
            var log = (RequestsHistoryViewModel)Phone.WaitForPage<ApplicationLogPage>().BindingContext;
            Phone.WaitFor(() => log.KindergartenApplications.Any(a => a.ChildXin == "230601500007"), "the new request in the log");
        }

        [Fact]
        public void SchoolApplicationChoosesASchoolWithFreePlaces()
        {
            var form = Form(Phone.SergeyIin, Phone.SergeyPhone, "Зачисление в 1 класс", out var model);
            Phone.Find<CustomEntry>(form, e => e.StyleId == "childIinEntry").Text = "200105600001";
            Photo(form, "Свидетельство о рождении", model.BirthCertificates);
            Phone.Choose(Phone.Find<CustomPicker>(form, p => p.StyleId == "gradePicker"), "1");
            Phone.Choose(Phone.Find<CustomPicker>(form, p => p.StyleId == "languagePicker"), "Русский");
            Phone.Choose(Phone.Find<CustomPicker>(form, p => p.StyleId == "classTypePicker"), "Общеобразовательный");
            // Once grade, language and class type are chosen, the schools list fills with each
            // school's free places, but submitting without choosing a school must still fail.
            Assert.Equal(new[] { "Школа-гимназия №3 10/25", "Средняя школа №17 4/30" }, model.Schools.Select(s => s.Title + " " + s.FreePlace));
            Phone.Tap(Phone.Button(form, "Отправить"));
            Phone.Answer("Заполните все поля");

            var schools = Phone.Find<ListView>(form, l => l.StyleId == "schoolsListView");
            // Row index 1 is the second school, whose SchoolId must be 2.
            schools.NotifyRowTapped(0, 1, null);
            Assert.Equal(2, model.SelectedSchool.Value.SchoolId);
            Phone.Tap(Phone.Button(form, "Отправить"));
            var id = Number("Заявление принято. Номер заявления: ");
            Phone.WaitForPage<MasterDetailPageDetail>();

            Phone.Tap(Phone.Button(Phone.Current, "Журнал заявлений"));
            var log = (RequestsHistoryViewModel)Phone.WaitForPage<ApplicationLogPage>().BindingContext;
            // The log entry must carry the id from the alert, the chosen school and the child IIN.
            Phone.WaitFor(() => log.SchoolApplications.Any(a => a.Id == id && a.SchoolId == 2 && a.ChildIin == "200105600001"), "the new application in the log");
        }
    }
}
