using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Android.App;
using DTO;
using DTO.Responses;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json;
using PriviRex.Droid;
using PriviRex.Helpers;
using PriviRex.Server;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace PriviRex.Tests
{
    /// <summary>
    /// The user's part: starts the server stand-in once, launches MainActivity on the stand-in
    /// Android, and finds, taps and types into what the screen shows.
    /// </summary>
    internal static class Phone
    {
        public const string AigulIin = "900512400008";
        public const string AigulPhone = "77011234567";
        public const string SergeyIin = "851103300009";
        public const string SergeyPhone = "77017654321";
        public const string DinaraIin = "920228400008";
        public const string DinaraPhone = "77051112233";

        private static readonly Lazy<string> ServerUrl = new Lazy<string>(StartServer);
        private static readonly Dictionary<string, string> Tokens = new Dictionary<string, string>();
        private static readonly StringBuilder Output = new StringBuilder();

        public static string Url => ServerUrl.Value;

        private static string StartServer()
        {
            Console.SetOut(new TeeWriter(Console.Out));
            var app = ServerApp.Create(new[] { "--urls", "http://127.0.0.1:0" });
            app.StartAsync().Wait();
            return app.Urls.First();
        }

        /// <summary>
        /// The last SMS code that the server sent to the phone.
        /// </summary>
        public static string SmsCode(string phone)
        {
            lock (Output)
            {
                return Regex.Matches(Output.ToString(), $"SMS to {phone}: (\\d{{6}})").Last().Groups[1].Value;
            }
        }

        /// <summary>
        /// A fresh device state: settings pointed at the server, no dialogs or popups open.
        /// With an IIN, that person is signed in (the token is asked for once a run).
        /// </summary>
        public static void Reset(string iin = null, string phone = null, bool kindergarten = true)
        {
            var settings = GlobalSettingsHelper.Instance;
            settings.KindergartenApiUrl = Url;
            settings.SchoolApiUrl = Url;
            settings.CurrentCulture = "ru-Ru";
            settings.CurrentLanguage = 0;
            settings.IsKindergarten = kindergarten;
            settings.UserInfo = string.Empty;
            settings.ApplicantBirthDate = string.Empty;
            settings.ApplicantRegionId = 1;
            settings.ApplicantXin = iin ?? string.Empty;
            settings.Phone = phone ?? string.Empty;
            settings.AuthToken = iin == null ? string.Empty : Token(iin, phone);
            PriviRex.Resources.Resource.Culture = null;
            PopupNavigation.Instance.PopAllAsync().Wait();
            foreach (var dialog in AndroidDevice.Dialogs)
            {
                dialog.Dismiss();
            }
            foreach (var dialog in UserDialogs.Open)
            {
                dialog.Dispose();
            }
        }

        private static string Token(string iin, string phone)
        {
            lock (Tokens)
            {
                if (!Tokens.TryGetValue(iin, out var token))
                {
                    using (var client = new HttpClient())
                    {
                        client.PostAsync($"{Url}/api/auth/sms?phone={phone}", null).Result.EnsureSuccessStatusCode();
                        var body = JsonConvert.SerializeObject(new { UserName = iin, Phone = phone, Code = SmsCode(phone) });
                        var answer = client.PostAsync($"{Url}/api/auth/authentication", new StringContent(body, Encoding.UTF8, "application/json")).Result;
                        token = JsonConvert.DeserializeObject<SimpleResponse<AuthenticationResultDto>>(answer.Content.ReadAsStringAsync().Result).Data.JWTToken;
                    }
                    Tokens[iin] = token;
                }
                return token;
            }
        }

        /// <summary>
        /// The user chooses a photo in the stand-in gallery: a small PNG file in the device folder.
        /// </summary>
        public static void ChoosePhoto(string name)
        {
            var photo = Path.Combine(TestDevice.Folder, name);
            File.WriteAllBytes(photo, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg=="));
            Plugin.Media.CrossMedia.Current.ChoosePhoto(photo);
        }

        public static MainActivity Launch()
        {
            return AndroidDevice.Launch<MainActivity>();
        }

        public static Page Current => Screen.CurrentPage;

        /// <summary>
        /// Waits until the condition holds, for 10 s at the most. A list that the app is filling
        /// while the condition reads it is not there yet.
        /// </summary>
        public static void WaitFor(Func<bool> condition, string what = "the screen")
        {
            var until = DateTime.Now.AddSeconds(10);
            while (!Holds(condition))
            {
                if (DateTime.Now > until)
                {
                    throw new TimeoutException("Waited in vain for " + what + "; the screen showed:\n" + string.Join("\n", AndroidDevice.Lines.Skip(Math.Max(0, AndroidDevice.Lines.Count - 8))));
                }
                Thread.Sleep(20);
            }
        }

        private static bool Holds(Func<bool> condition)
        {
            try
            {
                return condition();
            }
            catch (InvalidOperationException)
            {
                return false;
            }
        }

        public static T WaitForPage<T>() where T : Page
        {
            WaitFor(() => Current is T && Screen.PagesShown.Contains(Current), typeof(T).Name);
            return (T)Current;
        }

        public static IEnumerable<Element> All(Element root)
        {
            yield return root;
            foreach (var child in ((IElementController)root).LogicalChildren.ToList())
            {
                foreach (var element in All(child))
                {
                    yield return element;
                }
            }
        }

        public static T Find<T>(Element root, Func<T, bool> match = null) where T : Element
        {
            return All(root).OfType<T>().FirstOrDefault(e => match == null || match(e))
                ?? throw new InvalidOperationException($"No {typeof(T).Name} on {root.GetType().Name}");
        }

        public static Button Button(Element root, string text) => Find<Button>(root, b => b.Text == text && b.IsVisible);

        /// <summary>
        /// Taps a button through its renderer's native view, as the screen does, once it is enabled.
        /// </summary>
        public static void Tap(Button button)
        {
            WaitFor(() => button.IsEnabled, "the button " + button.Text + " to be enabled");
            var renderer = (ButtonRenderer)Screen.RendererOf(button);
            renderer.Control.PerformClick();
        }

        /// <summary>
        /// Taps the label with this text: its own tap gesture, else the nearest one above it.
        /// </summary>
        public static void TapText(Element root, string text)
        {
            Element element = Find<Label>(root, l => l.Text == text);
            while (!(element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any()))
            {
                element = element.Parent;
            }
            ((View)element).GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped((View)element);
        }

        /// <summary>
        /// Opens a picker through its renderer and chooses the item with this text.
        /// </summary>
        public static void Choose(Picker picker, string item)
        {
            var renderer = (Xamarin.Forms.Platform.Android.AppCompat.PickerRenderer)Screen.RendererOf(picker);
            renderer.Control.PerformClick();
            var dialog = AndroidDevice.Dialogs.Last();
            dialog.ClickItem(Array.IndexOf(dialog.Items, item));
        }

        /// <summary>
        /// Waits for the dialog with this message and answers it with the button.
        /// </summary>
        public static AlertDialog Answer(string message, string button = "OK")
        {
            AlertDialog dialog = null;
            WaitFor(() => (dialog = AndroidDevice.Dialogs.FirstOrDefault(d => d.Message == message)) != null, "the dialog " + message);
            dialog.Click(button);
            return dialog;
        }

        private class TeeWriter : TextWriter
        {
            private readonly TextWriter _inner;

            public TeeWriter(TextWriter inner)
            {
                _inner = inner;
            }

            public override Encoding Encoding => _inner.Encoding;

            public override void Write(char value)
            {
                lock (Output)
                {
                    Output.Append(value);
                }
                _inner.Write(value);
            }

            public override void WriteLine(string value)
            {
                lock (Output)
                {
                    Output.AppendLine(value);
                }
                _inner.WriteLine(value);
            }
        }
    }
}
