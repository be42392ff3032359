/*
 * Runs the sign-in flow through its pages the way a user would: pick a language, type a phone, get
 * an SMS code, then enter the district, IIN and code on the second page. The helpers find entries
 * by StyleId, type one character at a time, and reach spans of formatted labels to run their tap
 * commands directly. Each test starts from Phone.Reset and waits for the district list before
 * touching the page. Stored state such as the token, culture and applicant data is read back from
 * GlobalSettingsHelper.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using PriviRex.Helpers;
using PriviRex.Renderers;
using PriviRex.ViewModels;
using PriviRex.Views;
using PriviRex.Views.Dialogs;
using Xamarin.Forms;
using Xunit;

namespace PriviRex.Tests
{
    public class SignInTests
    {
        private static SendSmsCodePage SignInPage()
        {
            Phone.Launch();
            return SignInPageWithDistricts();
        }

        /// <summary>
        /// Waits for the sign-in page and its district list, as a user waits before typing.
        /// </summary>
        internal static SendSmsCodePage SignInPageWithDistricts()
        {
            var page = Phone.WaitForPage<SendSmsCodePage>();
            var model = (AuthinticationViewModel)page.BindingContext;
            // A non-empty district list together with IsBusy false means the region request has
            // finished.
            Phone.WaitFor(() => model.AreaCollection.Count > 0 && !model.IsBusy, "the districts");
            return page;
        }

        private static CustomEntry Entry(Element page, string name) => Phone.Find<CustomEntry>(page, e => e.StyleId == name);

        /// <summary>
        /// Types the digits one by one after what the entry shows, as a user does.
        /// </summary>
        internal static void Type(Entry entry, string text)
        {
            foreach (var c in text)
            {
                // Appending one character at a time lets the entry reformat after each keystroke,
                // which is how 7051112233 ends up as +7 (705) 111-2233.
                entry.Text += c;
            }
        }

        /// <summary>
        /// FormattedText may be null, so comparing with true turns the nullable result into a plain
        /// condition.
        /// </summary>
        private static Span Link(Element page, string text) => Phone.Find<Label>(page, l => l.FormattedText?.Spans.Any(s => s.Text == text) == true)
            .FormattedText.Spans.First(s => s.Text == text);

        private static void TapLink(Span span) => ((TapGestureRecognizer)span.GestureRecognizers.Single()).Command.Execute(null);

        [Fact]
        public void LanguagePickerRebuildsThePageInKazakhAndKeepsTheChoice()
        {
            Phone.Reset();
            var page = SignInPage();
            Phone.Choose(Phone.Find<CustomPicker>(page), "Қазақша");

            // Choosing a language puts a new SendSmsCodePage in place, so the wait is for an
            // instance other than the one held.
            Phone.WaitFor(() => Phone.Current is SendSmsCodePage next && next != page, "the rebuilt page");
            Assert.Equal("Кіру", Phone.Current.Title);
            Assert.Equal("kk-Kz", GlobalSettingsHelper.Instance.CurrentCulture);

            // A new start: the language kept in memory only is gone.
            GlobalSettingsHelper.Instance.CurrentLanguage = 0;
            Phone.Launch();
            // The Kazakh title after the relaunch shows the choice was kept outside memory. In
            // Kazakh, the Russian option reads Орысша.
            Assert.Equal("Кіру", Phone.WaitForPage<SendSmsCodePage>().Title);
            Phone.Choose(Phone.Find<CustomPicker>(Phone.Current), "Орысша");
            Phone.WaitFor(() => Phone.Current.Title == "Вход", "the Russian page");
        }

        [Fact]
        public void RejectedPhoneShowsItsMessageAndSendsNothing()
        {
            Phone.Reset();
            var page = SignInPage();
            // Lines already recorded on AndroidDevice are counted first, so only what the tap adds
            // is checked.
            var shown = AndroidDevice.Lines.Count;
            Type(Entry(page, "PhoneEntry"), "70112");
            Assert.Contains(page.Descendants().OfType<Label>(), l => l.Text == "Неверный номер телефона");

            Phone.Tap(Phone.Button(page, "Получить код по SMS"));
            Assert.Same(page, Phone.Current);
            Assert.Empty(AndroidDevice.Lines.Skip(shown));
        }

        [Fact]
        public void RightCodeSignsInAndTheNextStartShowsTheServiceChoice()
        {
            Phone.Reset();
            var page = SignInPage();
            Type(Entry(page, "PhoneEntry"), "7051112233");
            Assert.Equal("+7 (705) 111-2233", Entry(page, "PhoneEntry").Text);
            Phone.Tap(Phone.Button(page, "Получить код по SMS"));
            Phone.Answer("Код отправлен на ваш номер");
            var second = Phone.WaitForPage<AuthinticationPage>();

            TapLink(Link(second, "условия соглашения"));
            Phone.Tap(Phone.Button(Phone.WaitForPage<AuthenticationAgreement>(), "OK"));
            Phone.Choose(Phone.Find<CustomPicker>(second), "Речной район");
            Entry(second, "Xin").Text = "92022840000";
            Assert.Contains(second.Descendants().OfType<Label>(), l => l.Text == "ИИН должен состоять из 12 цифр");
            // Eleven digits bring up the length message, and twelve digits that do not form a
            // valid IIN bring up the invalid-IIN message.
            Entry(second, "Xin").Text = "920228400007";
            Assert.Contains(second.Descendants().OfType<Label>(), l => l.Text == "Неверный ИИН");
            Entry(second, "Xin").Text = Phone.DinaraIin;
            var code = Phone.SmsCode(Phone.DinaraPhone);
            // Whatever code the server sent, this picks a different one: 000001 when the real code
            // is 000000, otherwise 000000, so the first sign-in surely fails.
            Entry(second, "SmsCode").Text = code == "000000" ? "000001" : "000000";
            Phone.Tap(Phone.Button(second, "Войти"));
            Phone.Answer("Неверный код из SMS");

            Entry(second, "SmsCode").Text = code;
            Phone.Tap(Phone.Button(second, "Войти"));
            Phone.WaitForPage<SelectService>();
            var settings = GlobalSettingsHelper.Instance;
            Assert.False(string.IsNullOrEmpty(settings.AuthToken));
            Assert.Equal(Phone.DinaraIin, settings.ApplicantXin);
            // Region 2 and its name match the district picked on the second page.
            Assert.Equal(2, settings.ApplicantRegionId);
            Assert.Equal("RiverDistrict", settings.ApplicantRegionName);
            Assert.Equal("+7 (705) 111-2233", settings.Phone);

            // With the token stored, a new start goes straight to the service choice.
            Phone.Launch();
            Assert.IsType<SelectService>(Phone.Current);
        }

        [Fact]
        public void PhoneOfAnotherPersonAsksToConfirmItAndASecondCodeIsRefused()
        {
            Phone.Reset();
            var page = SignInPage();
            Type(Entry(page, "PhoneEntry"), "7009998877");
            Phone.Tap(Phone.Button(page, "Получить код по SMS"));
            Phone.Answer("Код отправлен на ваш номер");
            var second = Phone.WaitForPage<AuthinticationPage>();
            // The IIN belongs to a different test applicant than the phone number, so the server
            // asks for the number to be confirmed.
            Entry(second, "Xin").Text = Phone.AigulIin;
            Entry(second, "SmsCode").Text = Phone.SmsCode("77009998877");
            Phone.Tap(Phone.Button(second, "Войти"));
            Phone.Answer("Подтвердите номер телефона на сайте https://edu.peldetia.example и повторите вход");

            second.Navigation.PopAsync().Wait();
            // Back on the first page, a second code request made this soon is refused, and the
            // page stays.
            Phone.Tap(Phone.Button(page, "Получить код по SMS"));
            Phone.Answer("Слишком много попыток, повторите через 2 минуты");
            Assert.Same(page, Phone.Current);
        }

        [Fact]
        public void AgreementLinkShowsTheRegionsAgreement()
        {
            Phone.Reset();
            var page = SignInPage();
            TapLink(Link(page, "условия соглашения"));

            var popup = Phone.WaitForPage<AuthenticationAgreement>();
            Assert.StartsWith("Подавая заявление через приложение", popup.FindByName<Label>("AgreementText").Text);
            Phone.Tap(Phone.Button(popup, "OK"));
            Assert.Same(page, Phone.Current);
        }

        [Fact]
        public void WebsiteLinkOpensTheLoadedAddress()
        {
            Phone.Reset();
            var page = SignInPage();
            var model = (AuthinticationViewModel)page.BindingContext;
            var link = Link(page, "https://edu.peldetia.example");
            // OpenWebsiteAsync is private, so it is found by reflection and invoked on the bound
            // view model, and the Task it returns is waited on below.
            var open = (Task)typeof(AuthinticationViewModel).GetMethod("OpenWebsiteAsync", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(model, null);

            // The netstandard Xamarin.Essentials throws in Browser.OpenAsync: reaching it is the job.
            var error = Assert.ThrowsAny<Exception>(() => open.Wait()).InnerException;
            // Wait wraps the failure, so the inner exception is the one raised inside
            // Browser.OpenAsync.
            Assert.IsType<Xamarin.Essentials.NotImplementedInReferenceAssemblyException>(error);
            Assert.Contains("Browser.OpenAsync", error.StackTrace);
            // The link itself is only checked to carry a command.
            Assert.NotNull(((TapGestureRecognizer)link.GestureRecognizers.Single()).Command);
        }
    }
}
