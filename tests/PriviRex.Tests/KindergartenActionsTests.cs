/*
 * Drives the kindergarten actions on a request's details page for a signed-in applicant: choosing
 * a place, a refused second choice, confirming interest and changing the privilege. Details opens
 * a request by id through ApplicationLogTests and waits for its view model to finish loading;
 * Choose then walks the type dialog, the list of free places and the confirmation. FreeCount asks
 * the server directly through RestClient, so a booking is checked against the server's own count
 * rather than against the screen.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using Acr.UserDialogs;
using Android.App;
using DTO;
using DTO.Responses;
using Plugin.Media;
using PriviRex.Helpers;
using PriviRex.Models;
using PriviRex.Renderers;
using PriviRex.ViewModels;
using PriviRex.Views;
using PriviRex.Views.Dialogs;
using Xamarin.Forms;
using Xunit;

namespace PriviRex.Tests
{
    public class KindergartenActionsTests
    {
        private static ApplicationLogItemDetails Details(int requestId, out RequestDetailViewModel model)
        {
            // Opens the preschool log as the second applicant and the request by its id; the out
            // parameter hands back the view model already cast.
            var details = ApplicationLogTests.Open(ApplicationLogTests.Log("Дошкольное образование", Phone.SergeyIin, Phone.SergeyPhone), requestId);
            var page = details.Children.OfType<ApplicationLogItemDetails>().Single();
            var loaded = (RequestDetailViewModel)page.BindingContext;
            // The request number shows '-' until the details arrive, so both it and the busy flag
            // are awaited.
            Phone.WaitFor(() => loaded.RequestInfo.RequestNumber.Value != "-" && !loaded.IsBusy, "the request details");
            model = loaded;
            return page;
        }

        private static int FreeCount(long requestId, int type, int kindergartenId)
        {
            // Posts the request id and the free place type; a kindergarten the server does not
            // list counts as 0, and Single throws if it is listed twice.
            return new RestClient().SendAsync<SimpleResponse<KindergartenSelectionDto>>(API_URL.ByType_Uri, HttpMethod.Post, () => new { RequestId = requestId, FreePlaceType = type }).Result
                .Data.DayCareFreePlaces.Where(p => p.Id == kindergartenId).Select(p => p.FreeCount).DefaultIfEmpty(0).Single();
        }

        /// <summary>
        /// Opens the type dialog from the details page, the type's free places, and picks one.
        /// </summary>
        private static void Choose(ApplicationLogItemDetails page, RequestDetailViewModel model, string type, string kindergarten, string language)
        {
            Phone.WaitFor(() => model.HasAllowedKindergartens.Value, "the choose button");
            Phone.Tap(Phone.Button(page, "Выбор детского сада"));
            var modal = Phone.WaitForPage<KindergartenSelectionModal>();
            // The modal must offer exactly these two types, in this order.
            Assert.Equal(new[] { "Государственный", "Частный" }, modal.Descendants().OfType<CustomButton>().Select(b => b.Text));
            Phone.Tap(Phone.Button(modal, type));
            var selection = Phone.WaitForPage<KindergartenSelectionPage>();
            var choice = (KindergartenSelectionViewModel)selection.BindingContext;
            var places = choice.Kindergartens;
            // Waits for the kindergarten to be listed and loading to be done, so the selection
            // below is not made on a half-filled list.
            Phone.WaitFor(() => places.Any(k => k.Title == kindergarten) && !choice.IsBusy, "the free places");
            Assert.Equal("Государственный детский сад", selection.Title);
            // Setting SelectedItem picks the row; the app then asks for confirmation naming the
            // kindergarten and its language, answered with Yes.
            Phone.Find<ListView>(selection).SelectedItem = places.Single(k => k.Title == kindergarten);
            Phone.Answer("Вы уверены в выборе? (" + kindergarten + ", Язык обучения - " + language + ")", "Да");
        }

        [Fact]
        public void ChoosingAKindergartenBooksThePlaceAndNotifies()
        {
            var page = Details(101, out var model);
            // Read before booking so the count after it can be compared.
            var free = FreeCount(101, 0, 2);
            Choose(page, model, "Государственный", "Детский сад №5 «Солнышко»", "Русский");

            Phone.Answer("Место выбрано");
            Phone.WaitForPage<MasterDetailPageDetail>();
            // The count is asked under another request id and still expected one lower, which
            // holds only if it belongs to the kindergarten and type, not to the request.
            Assert.Equal(free - 1, FreeCount(107, 0, 2));
            // The notification text names the kindergarten; it arrives after the page change, so
            // it is awaited.
            Phone.WaitFor(() => AndroidDevice.Notifications.TryGetValue(1100, out var n) && n.Text == "Вы получили направление в Детский сад №5 «Солнышко»", "the notification");
            Assert.Equal("Место выбрано", AndroidDevice.Notifications[1100].Title);
        }

        [Fact]
        public void ChildWithAnActiveReferralCannotChooseAgain()
        {
            var page = Details(102, out var model);
            Choose(page, model, "Государственный", "Детский сад №12 «Балапан»", "Қазақша");
            Phone.Answer("У ребёнка уже есть действующее направление");
            // The refusal leaves the user on the selection page.
            Assert.IsType<KindergartenSelectionPage>(Phone.Current);
        }

        [Fact]
        public void ApprovingInterestHidesTheButtonAndAFailureShowsTheServersText()
        {
            var page = Details(107, out var model);
            Phone.Tap(Phone.Button(page, "Подтвердить заинтересованность"));
            // The confirmation is an Acr.UserDialogs dialog, not an Android alert, so it is read
            // from UserDialogs.Open.
            var confirm = UserDialogs.Open.Single();
            Assert.Equal("Подтвердить заинтересованность в получении места?", confirm.Message);
            confirm.Ok();
            Phone.Answer("Заинтересованность подтверждена");
            // Once interest is confirmed, the flag that shows the button is off.
            Assert.False(model.AllowApproveInterest.Value);

            // Calling ApproveInterest directly sends the request again, which the hidden button no
            // longer allows; the server refuses and its text is shown as it came.
            model.ApproveInterest(107);
            UserDialogs.Open.Single().Ok();
            Phone.Answer("Interest is approved already");
        }

        [Fact]
        public void ChangingThePrivilegeNeedsAPhotoAndReloadsTheDetails()
        {
            var page = Details(108, out var model);
            Phone.Tap(Phone.Button(page, "Изменить льготу"));
            var change = Phone.WaitForPage<ChangePrivilegePage>();
            var privileges = (ChangePrivilageViewModel)change.BindingContext;
            // Five privileges are expected; sending a chosen privilege with no document is
            // refused.
            Phone.WaitFor(() => privileges.Privilages.Count == 5 && !privileges.IsBusy, "the privileges");
            Phone.Choose(Phone.Find<CustomPicker>(change), "Дети из многодетных семей");
            Phone.Tap(Phone.Button(change, "Отправить"));
            Phone.Answer("Выберите льготу и приложите подтверждающий документ");

            Phone.ChoosePhoto("certificate.png");
            Phone.Tap(Phone.Button(change, "Выбрать документ"));
            Phone.ChoosePhoto("certificate.png");
            Phone.Tap(Phone.Button(change, "Выбрать документ"));
            // Two photos are attached and the first removed; Single proves exactly one remains.
            Assert.Equal(2, privileges.Attachments.Value.Count);
            privileges.CancelDocumentCommand.Execute(privileges.Attachments.Value[0]);
            Assert.Equal("certificate.png", privileges.Attachments.Value.Single().Name);

            var added = 0;
            // Counts the actions added, so the wait below sees the details being reloaded rather
            // than the old list; a reload adds two.
            model.Actions.CollectionChanged += (sender, e) => added += e.NewItems?.Count ?? 0;
            Phone.Tap(Phone.Button(change, "Отправить"));
            Phone.Answer("Льгота изменена");
            Phone.WaitFor(() => Phone.Current is ApplicationLogItemDetails && model.ChildInfo.PrivilageType.Value == "Дети из многодетных семей", "the reloaded details");
            Phone.WaitFor(() => added == 2, "the reloaded actions");
            Assert.Equal(new[] { "Государственный детский сад", "Частный детский сад" }, model.Actions.Select(a => a.Name));

            // Without a privilege no photo is needed.
            Phone.Tap(Phone.Button(page, "Изменить льготу"));
            change = Phone.WaitForPage<ChangePrivilegePage>();
            privileges = (ChangePrivilageViewModel)change.BindingContext;
            Phone.WaitFor(() => privileges.Privilages.Count == 5 && !privileges.IsBusy, "the privileges");
            // With no privilege chosen, sending needs no attachment and still reloads the details.
            Phone.Choose(Phone.Find<CustomPicker>(change), "Без льгот");
            Phone.Tap(Phone.Button(change, "Отправить"));
            Phone.Answer("Льгота изменена");
            Phone.WaitFor(() => model.ChildInfo.PrivilageType.Value == "Без льгот", "the reloaded details");
        }
    }
}
