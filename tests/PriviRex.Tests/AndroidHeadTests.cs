/*
 * Drives the app through its Android head and checks what the platform renderers build on the
 * native side. The tests cover which start page a launch picks with or without stored credentials,
 * how the custom picker's native dialog reports a choice back to the Forms control, how the
 * preview web view gets its zoom settings, and how the custom entry is styled. Each test either
 * resets the simulated phone or reaches its page through the log helpers. It then gets the native
 * views through Screen.RendererOf and the dialogs and lines recorded by AndroidDevice.
 */
using System.Linq;
using Android.App;
using Android.Graphics.Drawables;
using Android.Text;
using PriviRex.Droid.Renderers.FormsIssue.Droid;
using PriviRex.Renderers;
using PriviRex.Views;
using PriviRex.Views.Dialogs;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace PriviRex.Tests
{
    public class AndroidHeadTests
    {
        [Fact]
        public void WithoutATokenTheSignInPageIsShown()
        {
            // Reset with no arguments is the case without a saved sign-in, so the launch must fall
            // back to the SMS code page.
            Phone.Reset();
            Phone.Launch();
            Assert.IsType<SendSmsCodePage>(Phone.Current);
            // Besides the page type, the device's text log must record the page with its title,
            // which shows the page reached the Android screen and not only the Forms navigation.
            Assert.Contains("Page: SendSmsCodePage \"Вход\"", AndroidDevice.Lines);
        }

        [Fact]
        public void WithATokenTheServiceChoiceIsShown()
        {
            // Reset with an IIN and phone stores a sign-in for that applicant, so the launch skips
            // the SMS page.
            Phone.Reset(Phone.AigulIin, Phone.AigulPhone);
            Phone.Launch();
            Assert.IsType<SelectService>(Phone.Current);
        }

        [Fact]
        public void CustomPickerOpensTheRenderersDialogAndChoosesAnItem()
        {
            Phone.Reset();
            Phone.Launch();
            var page = Phone.WaitForPage<SendSmsCodePage>();
            var picker = Phone.Find<CustomPicker>(page);
            var raised = 0;
            picker.SelectedIndexChanged += (s, e) => raised++;

            ((Xamarin.Forms.Platform.Android.AppCompat.PickerRenderer)Screen.RendererOf(picker)).Control.PerformClick();
            var dialog = AndroidDevice.Dialogs.Last();
            Assert.Equal(new[] { "Русский", "Қазақша" }, dialog.Items);
            Assert.Contains("Отмена", dialog.Buttons);
            // Choosing index 1 must flow back to the Forms picker: SelectedIndex becomes 1, the
            // event fires exactly once, and the dialog is dismissed and dropped from the list.
            dialog.ClickItem(1);

            Assert.Equal(1, picker.SelectedIndex);
            Assert.Equal(1, raised);
            Assert.DoesNotContain(dialog, AndroidDevice.Dialogs);
        }

        [Fact]
        public void DocumentPreviewIsAZoomableWebView()
        {
            // Reuses the log helpers to open request 103 and tap its first document, which opens
            // the preview modal.
            var details = ApplicationLogTests.Open(ApplicationLogTests.Log("Дошкольное образование"), 103);
            Phone.Find<ListView>(details.Children.OfType<AttachmentsPage>().Single()).NotifyRowTapped(0, 0, null);
            var webView = Phone.Find<MyWebView>(Phone.WaitForPage<ShowFileModal>());
            var control = Assert.IsType<MyWebViewRenderer>(Screen.RendererOf(webView)).Control;
            // TextZoom already equals ZoomInLevel before any layout, so the renderer sets it when
            // it creates the control.
            Assert.Equal(webView.ZoomInLevel, control.Settings.TextZoom);

            // Android lays the shown view out, and the renderer hears of each change.
            webView.Layout(new Rectangle(0, 0, 360, 640));
            Assert.True(control.Settings.BuiltInZoomControls);
            Assert.True(control.Settings.DisplayZoomControls);
        }

        [Fact]
        public void CustomEntryGetsItsBorderAndPadding()
        {
            Phone.Reset();
            Phone.Launch();
            var page = Phone.WaitForPage<SendSmsCodePage>();
            var entry = Phone.Find<CustomEntry>(page);
            var control = ((EntryRenderer)Screen.RendererOf(entry)).Control;

            // These values are read from the native EditText, so they check what the renderer
            // applied rather than anything set on the Forms CustomEntry.
            var border = Assert.IsType<GradientDrawable>(control.Background);
            Assert.Equal(1, border.StrokeWidth);
            Assert.Equal(10f, border.CornerRadius);
            Assert.Equal(24, control.PaddingLeft);
            Assert.Equal(24, control.PaddingRight);
            Assert.Equal(InputTypes.ClassText, control.InputType);

            // Assigning a new entry as the page content makes the platform create a fresh renderer
            // for it, and with EnableAutofill false that renderer must add the no-suggestions flag
            // to plain text input.
            var noSuggestions = new CustomEntry { EnableAutofill = false };
            ((ContentPage)Phone.Current).Content = noSuggestions;
            Assert.Equal(InputTypes.ClassText | InputTypes.TextFlagNoSuggestions, ((EntryRenderer)Screen.RendererOf(noSuggestions)).Control.InputType);
        }
    }
}
