/*
 * Covers the service choice screen and the main page's side menu: switching language and service
 * mode, the applicant's profile, changing service and language, signing out, switching person,
 * editing personal data and a profile that cannot load. MainPage signs a person in through
 * Phone.Reset, launches the app and picks a service; it is shared with other test classes. Results
 * are checked on the screen, in GlobalSettingsHelper and, for contacts, on the server through the
 * Contacts helper, independently of the app.
 */
using System.Linq;
using System.Net.Http;
using Acr.UserDialogs;
using DTO;
using PriviRex.DAL;
using PriviRex.DAL.Entities;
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
    public class MenuTests
    {
        /// <summary>
        /// Signed in, the service chosen: the main page with its side menu.
        /// </summary>
        internal static MainPage MainPage(string iin, string phone, string service = "Дошкольное образование")
        {
            // Reset stores a token for the person, so the app starts signed in and shows the
            // service choice.
            Phone.Reset(iin, phone);
            Phone.Launch();
            Phone.TapText(Phone.WaitForPage<SelectService>(), service);
            // Waits on Application.Current.MainPage rather than Phone.Current, because the cast
            // below needs the MainPage itself and not its detail page.
            Phone.WaitFor(() => Application.Current.MainPage is MainPage, "the main page");
            return (MainPage)Application.Current.MainPage;
        }

        /// <summary>
        /// Entries are found by StyleId; Find throws if no entry on the page has it.
        /// </summary>
        private static CustomEntry Entry(Element page, string name) => Phone.Find<CustomEntry>(page, e => e.StyleId == name);

        [Fact]
        public void ServiceChoiceSwitchesLanguageAndOpensTheMainPageInThatMode()
        {
            Phone.Reset(Phone.AigulIin, Phone.AigulPhone);
            Phone.Launch();
            // Tapping the language label switches the culture at once; the service screen comes
            // back in Kazakh, which the label lookup proves, since Find throws when nothing
            // matches.
            Phone.TapText(Phone.WaitForPage<SelectService>(), "қаз");
            Assert.Equal("kk-Kz", GlobalSettingsHelper.Instance.CurrentCulture);
            Phone.Find<Label>(Phone.WaitForPage<SelectService>(), l => l.Text == "Қызметті ауыстыру");
            Phone.TapText(Phone.Current, "рус");
            Phone.TapText(Phone.WaitForPage<SelectService>(), "Зачисление в 1 класс");

            var main = Phone.WaitForPage<MasterDetailPageDetail>();
            // The school service turns kindergarten mode off both in settings and in the menu's
            // view model.
            Assert.False(GlobalSettingsHelper.Instance.IsKindergarten);
            Assert.False(((ServiceMenuViewModel)main.BindingContext).IsKindergarten);
            // The languages dictionary is stored in the background after the main page opens, so
            // both entries are awaited before one is read.
            Phone.WaitFor(() => new Repository<Languages>().Count() == 2, "the languages dictionary");
            Assert.Equal("Қазақ тілі", new Repository<Languages>().Get(l => l.Code == 0).Single().NameKz);
        }

        [Fact]
        public void SideMenuShowsTheApplicantAndChangesServiceLanguageAndSignsOut()
        {
            var main = MainPage(Phone.AigulIin, Phone.AigulPhone);
            var menu = (MainPageViewModel)main.Master.BindingContext;
            // The profile loads after the page appears, so each value is awaited rather than
            // asserted.
            Phone.WaitFor(() => menu.FullName.Value == "Ахметова Айгуль Серикқызы", "the full name");
            Phone.WaitFor(() => menu.Phone.Value == Phone.AigulPhone, "the phone");
            Phone.WaitFor(() => GlobalSettingsHelper.Instance.ApplicantBirthDate == "12.05.1990", "the stored profile");
            Assert.Equal("Серикқызы", GlobalSettingsHelper.Instance.ApplicantMiddleName);

            Phone.TapText(main.Master, "Сменить услугу");
            Phone.TapText(Phone.WaitForPage<SelectService>(), "Дошкольное образование");
            // Changing service replaces the main page, so it is read again before its menu is
            // used.
            main = (MainPage)Application.Current.MainPage;
            Phone.TapText(main.Master, "Сменить язык");
            Phone.Tap(Phone.Button(Phone.WaitForPage<ChangelanguagePopup>(), "Қазақша"));
            // A Kazakh title on the detail page shows the page was rebuilt in the new language.
            Phone.WaitFor(() => Phone.Current is MasterDetailPageDetail detail && detail.Title == "Басты бет", "the Kazakh main page");
            Assert.Equal("kk-Kz", GlobalSettingsHelper.Instance.CurrentCulture);

            Phone.TapText(((MainPage)Application.Current.MainPage).Master, "Шығу");
            Phone.WaitForPage<SendSmsCodePage>();
            // Signing out clears the token and the IIN in settings, leaving empty strings.
            Assert.Equal("", GlobalSettingsHelper.Instance.AuthToken);
            Assert.Equal("", GlobalSettingsHelper.Instance.ApplicantXin);
        }

        [Fact]
        public void SigningOutAndInAsAnotherPersonShowsTheirNameInTheMenu()
        {
            var main = MainPage(Phone.SergeyIin, Phone.SergeyPhone);
            var menu = (MainPageViewModel)main.Master.BindingContext;
            Phone.WaitFor(() => menu.FullName.Value == "Иванов Сергей Петрович", "the first person's name");
            // The main page has loaded: the profile that the service menu stores is the first person's.
            Phone.WaitFor(() => GlobalSettingsHelper.Instance.ApplicantBirthDate == "03.11.1985", "the first person's stored profile");
            Phone.TapText(main.Master, "Выход");

            var page = SignInTests.SignInPageWithDistricts();
            SignInTests.Type(Entry(page, "PhoneEntry"), "7023334455");
            Phone.Tap(Phone.Button(page, "Получить код по SMS"));
            Phone.Answer("Код отправлен на ваш номер");
            var second = Phone.WaitForPage<AuthinticationPage>();
            Entry(second, "Xin").Text = "880714300003";
            // The code is read from the server's console output for this number; Phone.SmsCode
            // takes the last one sent.
            Entry(second, "SmsCode").Text = Phone.SmsCode("77023334455");
            Phone.Tap(Phone.Button(second, "Войти"));
            Phone.TapText(Phone.WaitForPage<SelectService>(), "Дошкольное образование");

            // next != main skips the first person's page, which could still be current while the
            // new one is built.
            Phone.WaitFor(() => Application.Current.MainPage is MainPage next && next != main, "the main page");
            menu = (MainPageViewModel)((MainPage)Application.Current.MainPage).Master.BindingContext;
            Phone.WaitFor(() => menu.FullName.Value == "Касымов Нурлан Болатович", "the second person's name");
        }

        [Fact]
        public void PersonalDataSavesContactsAndAsksForACodeWhenThePhoneChanges()
        {
            var main = MainPage(Phone.SergeyIin, Phone.SergeyPhone);
            Phone.TapText(main.Master, "Личные данные");
            var page = Phone.WaitForPage<EditPersonalDataPage>();
            var model = (PersonalDataViewModel)page.BindingContext;
            // Waits until loading is done and the stored email is shown.
            Phone.WaitFor(() => !model.IsBusy && model.Email.Value == "ivanov@mail.kz", "the contacts");
            // The stored phone is shown through the entry's mask.
            Assert.Equal("+7 (701) 765-4321", Entry(page, "PhoneEntry").Text);

            Entry(page, "EmailEntry").Text = "sergey@";
            // An invalid email shows the error label while typing, before any save.
            Assert.Contains(page.Descendants().OfType<Label>(), l => l.Text == "Неверный e-mail");
            Entry(page, "EmailEntry").Text = "";
            Phone.Tap(Phone.Button(page, "Сохранить изменения"));
            Phone.Answer("Заполните телефон и e-mail");

            Entry(page, "EmailEntry").Text = "sergey@mail.kz";
            Phone.Tap(Phone.Button(page, "Сохранить изменения"));
            Phone.Answer("Данные сохранены");
            Assert.Equal("sergey@mail.kz", Contacts(Phone.SergeyIin).Email);

            // A partly typed additional phone is saved as typed.
            Entry(page, "PhoneEntry2").Text = "+7 (702";
            Phone.Tap(Phone.Button(page, "Сохранить изменения"));
            Phone.Answer("Данные сохранены");
            // Only the digits are kept: "+7 (702" is saved as 7702.
            Assert.Equal("7702", Contacts(Phone.SergeyIin).AddittionalPhone);

            Entry(page, "PhoneEntry").Text = "+7 (";
            // Digits are added one at a time, so each change reaches the entry as typed input.
            foreach (var digit in "7771234455")
            {
                Entry(page, "PhoneEntry").Text += digit;
            }
            Phone.Tap(Phone.Button(page, "Сохранить изменения"));
            // A changed phone is not saved directly: a code is sent to the new number and asked
            // for in a prompt.
            Phone.Answer("Код отправлен на ваш номер");
            var prompt = UserDialogs.Open.Single();
            // Ok on an empty prompt returns false and keeps the prompt open.
            Assert.False(prompt.Ok());
            var code = Phone.SmsCode("77771234455");
            // Whichever of the two six-digit values differs from the sent code is typed, so the
            // code is surely wrong and is refused.
            prompt.Type(code == "111111" ? "222222" : "111111");
            Assert.True(prompt.Ok());
            Phone.Answer("Неверный код из SMS");

            // After the refusal the prompt opens again and takes the right code.
            prompt = UserDialogs.Open.Single();
            prompt.Type(code);
            prompt.Ok();
            Phone.Answer("Данные сохранены");
            // The new phone is stored both on the server and in settings.
            Assert.Equal("77771234455", Contacts(Phone.SergeyIin).Phone);
            Assert.Equal("77771234455", GlobalSettingsHelper.Instance.Phone);
        }

        [Fact]
        public void AMainPageWhoseProfileCannotLoadSaysSo()
        {
            Phone.Reset(Phone.AigulIin, Phone.AigulPhone);
            // An invalid token makes the profile request fail once the service is chosen, and the
            // app says so.
            GlobalSettingsHelper.Instance.AuthToken = "expired";
            Phone.Launch();
            Phone.TapText(Phone.WaitForPage<SelectService>(), "Дошкольное образование");
            Phone.Answer("Не удалось получить данные");
        }

        private static User Contacts(string iin)
        {
            // Reads the person's stored data from the server, bypassing the app's screens.
            return new RestClient().SendAsync<SimpleResponse<User>>(string.Format(API_URL.User_GetInfo, iin), HttpMethod.Get).Result.Data;
        }
    }
}
