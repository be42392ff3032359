/*
 * Exposes the app's persisted settings as properties backed by the cross-platform settings plugin.
 * Each stored property reads and writes a named key in one settings file and returns a fixed
 * default when the key is absent. CurrentLanguage and CurrentRegion live only in memory. Access
 * goes through the lazily created Instance. LogOut clears the identity part of the profile and
 * then resets the main page.
 */
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace PriviRex.Helpers
{
    public class GlobalSettingsHelper
    {

        /// <summary>
        /// Every key below is read from and written to this one named settings file.
        /// </summary>
        public const string SettingsFileName = "ddopeldetia.conf";

        private static readonly object SyncInstance = new object();

        /// <summary>
        /// Once this is set, Instance returns it without taking the lock.
        /// </summary>
        private static GlobalSettingsHelper _instance;

        public static GlobalSettingsHelper Instance
        {
            get
            {
                if (_instance != null)
                {
                    return _instance;
                }

                // The instance is created under the lock and published with an atomic exchange
                // before Instance returns it.
                lock (SyncInstance)
                {
                    var instance = new GlobalSettingsHelper();
                    System.Threading.Interlocked.Exchange(ref _instance, instance);
                }

                return _instance;
            }
        }

        private GlobalSettingsHelper()
        {
            
        }

        /// <summary>
        /// Returns the plugin's current settings only on platforms where the plugin is supported,
        /// and null otherwise.
        /// </summary>
        private ISettings AppSettings
        {
            get
            {
                var settings = CrossSettings.Current;

                if (CrossSettings.IsSupported)
                {
                    return settings;
                }

                return null;
            }
        }

        public string AuthToken
        {
            // Empty string when no token has been stored, which HasAuthorizarion treats as logged
            // out. RestClient puts this value into its default bearer header.
            get => AppSettings.GetValueOrDefault(nameof(AuthToken), string.Empty, SettingsFileName);
            set => AppSettings.AddOrUpdateValue(nameof(AuthToken), value, SettingsFileName);
        }
        public string CurrentCulture
        {
            // Defaults to the culture name "ru-Ru" until a value is saved.
            get => AppSettings.GetValueOrDefault(nameof(CurrentCulture), "ru-Ru", SettingsFileName);
            set => AppSettings.AddOrUpdateValue(nameof(CurrentCulture), value, SettingsFileName);
        }

        public string ApplicantXin
        {
            get => AppSettings.GetValueOrDefault(nameof(ApplicantXin), string.Empty, SettingsFileName);
            set => AppSettings.AddOrUpdateValue(nameof(ApplicantXin), value, SettingsFileName);
        }

        public string ApplicantLastName
        {
            get => AppSettings.GetValueOrDefault(nameof(ApplicantLastName), string.Empty, SettingsFileName);
            set => AppSettings.AddOrUpdateValue(nameof(ApplicantLastName), value, SettingsFileName);
        }

        public string ApplicantFirstName
        {
            get => AppSettings.GetValueOrDefault(nameof(ApplicantFirstName), string.Empty, SettingsFileName);
            set => AppSettings.AddOrUpdateValue(nameof(ApplicantFirstName), value, SettingsFileName);
        }

        public string ApplicantMiddleName
        {
            get => AppSettings.GetValueOrDefault(nameof(ApplicantMiddleName), string.Empty, SettingsFileName);
            set => AppSettings.AddOrUpdateValue(nameof(ApplicantMiddleName), value, SettingsFileName);
        }

        public string ApplicantBirthDate
        {
            get => AppSettings.GetValueOrDefault(nameof(ApplicantBirthDate), string.Empty, SettingsFileName);
            set => AppSettings.AddOrUpdateValue(nameof(ApplicantBirthDate), value, SettingsFileName);
        }
        public bool IsKindergarten
        {
            // Defaults to true, so RestClient sends requests to the kindergarten base address
            // until this is set to false.
            get => AppSettings.GetValueOrDefault(nameof(IsKindergarten), true, SettingsFileName);
            set => AppSettings.AddOrUpdateValue(nameof(IsKindergarten), value, SettingsFileName);
        }
        public int ApplicantRegionId
        {
            // Defaults to 1. RestClient sends this value in its default Region header, and logout
            // keeps it.
            get => AppSettings.GetValueOrDefault(nameof(ApplicantRegionId), 1, SettingsFileName);
            set => AppSettings.AddOrUpdateValue(nameof(ApplicantRegionId), value, SettingsFileName);
        }

        public string ApplicantRegionName
        {
            get => AppSettings.GetValueOrDefault(nameof(ApplicantRegionName), string.Empty, SettingsFileName);
            set => AppSettings.AddOrUpdateValue(nameof(ApplicantRegionName), value, SettingsFileName);
        }

        public string UserInfo
        {
            get => AppSettings.GetValueOrDefault(nameof(UserInfo), string.Empty, SettingsFileName);
            set => AppSettings.AddOrUpdateValue(nameof(UserInfo), value, SettingsFileName);
        }

        public string DbPath
        {
            // Stored under the literal key "dbpath" rather than the property name. DbProvider
            // combines it with the database file name. With the empty default, that combined path
            // is just the file name.
            get => AppSettings.GetValueOrDefault("dbpath", "", SettingsFileName);
            set => AppSettings.AddOrUpdateValue("dbpath", value, SettingsFileName);
        }

        /// <summary>
        /// True whenever a non-empty token is stored. ClearProfile makes it false by emptying the
        /// token.
        /// </summary>
        public bool HasAuthorizarion=> !string.IsNullOrEmpty(AuthToken);
        /// <summary>
        /// Not persisted, so the value lasts only as long as this instance.
        /// </summary>
        public int CurrentLanguage { get; set; }

        public string Phone
        {
            get => AppSettings.GetValueOrDefault(nameof(Phone), "", SettingsFileName);
            set => AppSettings.AddOrUpdateValue(nameof(Phone), value, SettingsFileName);
        }

        public string AdditionalPhone
        {
            get => AppSettings.GetValueOrDefault(nameof(AdditionalPhone), "", SettingsFileName);
            set => AppSettings.AddOrUpdateValue(nameof(AdditionalPhone), value, SettingsFileName);
        }

        public string Email
        {
            get => AppSettings.GetValueOrDefault(nameof(Email), "", SettingsFileName);
            set => AppSettings.AddOrUpdateValue(nameof(Email), value, SettingsFileName);
        }

        public string AdditionalEmail
        {
            get => AppSettings.GetValueOrDefault(nameof(AdditionalEmail), "", SettingsFileName);
            set => AppSettings.AddOrUpdateValue(nameof(AdditionalEmail), value, SettingsFileName);
        }
        /// <summary>
        /// Not persisted. Its private setter means only this class can change it from the initial
        /// value.
        /// </summary>
        public string CurrentRegion { get; private set; } = "Peldetia";

        /// <summary>
        /// Base addresses of the kindergarten and the school API, without a trailing slash.
        /// </summary>
        public string KindergartenApiUrl
        {
            // Read again every time a request is built, so a saved change applies to the next
            // request. RestClient appends the request path to this value directly, with no
            // separator added.
            get => AppSettings.GetValueOrDefault(nameof(KindergartenApiUrl), "https://api.kindergarten.example", SettingsFileName);
            set => AppSettings.AddOrUpdateValue(nameof(KindergartenApiUrl), value, SettingsFileName);
        }

        public string SchoolApiUrl
        {
            get => AppSettings.GetValueOrDefault(nameof(SchoolApiUrl), "https://api.school.example", SettingsFileName);
            set => AppSettings.AddOrUpdateValue(nameof(SchoolApiUrl), value, SettingsFileName);
        }

        /// <summary>
        /// The profile is cleared before App.SetMainPage runs, so anything that page setup reads
        /// from settings already sees the emptied token.
        /// </summary>
        public void LogOut()
        {
            ClearProfile();
            App.SetMainPage();
        }

        /// <summary>
        /// Contacts, region id, kindergarten flag and DbPath are kept on logout. The token, the
        /// identity fields and the cached UserInfo are cleared.
        /// </summary>
        private void ClearProfile()
        {
            AuthToken = string.Empty;
            ApplicantXin = string.Empty;
            ApplicantLastName = string.Empty;
            ApplicantFirstName = string.Empty;
            ApplicantMiddleName = string.Empty;
            ApplicantBirthDate = string.Empty;
            ApplicantRegionName = string.Empty;
            UserInfo = string.Empty;
        }
    }
}
