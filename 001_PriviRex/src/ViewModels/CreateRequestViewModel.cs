/*
 * Gathers one application in kindergarten or school mode, fixed at construction from
 * GlobalSettingsHelper, and posts it as an AddStatement. The constructor builds every field and
 * starts Load without awaiting it. Load fills Privilages and, for a school, ClassTypes and the
 * cached _schools, then runs SortSchoolByFilter once, which rebuilds Schools from that cache for
 * the chosen grade and language. AddDocument and ShowDocuments add to and prune the two document
 * lists through DocumentsOf. Send checks the form, builds the statement from these fields plus the
 * contacts in the global settings, and replaces the main page on success.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using PriviRex.Basics;
using PriviRex.Helpers;
using PriviRex.Models;
using PriviRex.Resources;
using PriviRex.Validation;
using PriviRex.Validation.Rules;
using PriviRex.Views;
using PriviRex.Views.Dialogs;
using DTO;
using DTO.Constants;
using DTO.Responses;
using Plugin.Media;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace PriviRex.ViewModels
{
    /// <summary>
    /// The application form: the child's IIN, the privilege, for a school the grade, language,
    /// class type and school, and the documents. Send posts one AddStatement to the kindergarten or
    /// the school API, as the current mode says.
    /// </summary>
    public class CreateRequestViewModel : BaseViewModel
    {
        /// <summary>
        /// The whole school dictionary from Load; SortSchoolByFilter rebuilds Schools from this
        /// copy. It is empty until Load succeeds, so filtering before then yields no schools.
        /// </summary>
        private List<SchoolDictionaryItem> _schools = new List<SchoolDictionaryItem>();

        /// <summary>
        /// Both are set once in the constructor as opposites, so later changes to the global
        /// setting do not reach an open form. Load, SortSchoolByFilter and Send branch on
        /// IsKindergarten, and Send's extra checks branch on IsSchool.
        /// </summary>
        public bool IsKindergarten { get; set; }
        public bool IsSchool { get; set; }

        /// <summary>
        /// Nothing here sets or validates it; Send copies its Value into Parent.Profile.Iin as it
        /// stands, which is null if nothing has set it.
        /// </summary>
        public ObservableObject<string> ApplicantIin { get; set; }
        /// <summary>
        /// An empty value fails the required rule, and a filled one must also pass
        /// XinValidatorRule; Send will not post while validation fails.
        /// </summary>
        public ValidatableObject<string> ChildIin { get; set; }

        public ObservableCollection<PrivilageDto> Privilages { get; set; }
        public ObservableObject<PrivilageDto> SelectedPrivilage { get; set; }
        public ObservableObject<bool> IsDiplomaVisible { get; set; }

        public List<int> Grades { get; set; }
        public ObservableObject<int?> SelectedGrade { get; set; }
        public List<PickerOption> SchoolLanguages { get; set; }
        public ObservableObject<PickerOption> SelectedLanguage { get; set; }
        public ObservableCollection<PickerOption> ClassTypes { get; set; }
        public ObservableObject<PickerOption> SelectedClassType { get; set; }
        public ObservableRangeCollection<SchoolBaseViewModel> Schools { get; set; }
        public ObservableObject<SchoolBaseViewModel> SelectedSchool { get; set; }

        public ObservableRangeCollection<Document> BirthCertificates { get; set; }
        public ObservableRangeCollection<Document> PrivilegeDocuments { get; set; }

        /// <summary>
        /// Each of these getters makes a new Command on every read. SendCommand wraps Send in
        /// BusyExecute, the same helper the constructor uses for Load.
        /// </summary>
        public ICommand ValidateChildIinCommand => new Command(() => ChildIin.Validate());
        public ICommand AddDocumentCommand => new Command<DocumentTypeEnum>(async type => await AddDocument(type));
        public ICommand ShowDocumentsCommand => new Command<DocumentTypeEnum>(async type => await ShowDocuments(type));
        public ICommand SendCommand => new Command(async () => await BusyExecute(Send));

        public CreateRequestViewModel(INavigation navigation, INotifier notifier) : base(navigation, notifier)
        {
            IsKindergarten = GlobalSettingsHelper.Instance.IsKindergarten;
            IsSchool = !IsKindergarten;
            ApplicantIin = new ObservableObject<string>();
            ChildIin = new ValidatableObject<string>();
            ChildIin.Validations.Add(new IsNotNullOrEmptyRule<string>());
            ChildIin.Validations.Add(new XinValidatorRule<string>());

            Privilages = new ObservableCollection<PrivilageDto>();
            SelectedPrivilage = new ObservableObject<PrivilageDto>();
            IsDiplomaVisible = new ObservableObject<bool>(false);

            // Grades 1 through 11: Range(1, 11) starts at 1 and yields 11 numbers.
            Grades = Enumerable.Range(1, 11).ToList();
            SelectedGrade = new ObservableObject<int?>();
            // Value holds the Language enum number; SortSchoolByFilter matches it against
            // FreePlace.Language, and Send posts it as Info.Language.
            SchoolLanguages = new List<PickerOption>
            {
                new PickerOption { Value = (int)Language.Kk, Name = "Kazakh", LocalizedName = Resource.Kazakh },
                new PickerOption { Value = (int)Language.Ru, Name = "Russian", LocalizedName = Resource.Russian }
            };
            SelectedLanguage = new ObservableObject<PickerOption>();
            ClassTypes = new ObservableCollection<PickerOption>();
            SelectedClassType = new ObservableObject<PickerOption>();
            Schools = new ObservableRangeCollection<SchoolBaseViewModel>();
            SelectedSchool = new ObservableObject<SchoolBaseViewModel>();

            BirthCertificates = new ObservableRangeCollection<Document> { Title = Resource.BirthCertificate };
            PrivilegeDocuments = new ObservableRangeCollection<Document> { Title = Resource.PrivilegeDocument };

            // Not awaited: the pickers fill when the answers arrive.
            _ = BusyExecute(Load);
        }

        private async Task Load()
        {
            var restClient = DependencyService.Resolve<IRestClient>();
            // The privileges offered are those for PrivilagePurpose.Creation, which is put into
            // the URL as its number.
            var url = string.Format(API_URL.AwaliablePrivilages_Uri, (int)PrivilagePurpose.Creation);
            var privilages = await restClient.SendAsync<SimpleResponse<PrivilageDto[]>>(url, HttpMethod.Get);
            // On failure the school dictionaries are not requested either, so in school mode the
            // class type and school pickers stay empty.
            if (!privilages.IsSuccess)
            {
                Alert(Resource.Error, Resource.ServiceNotAvailable);
                return;
            }
            foreach (var item in privilages.Data)
            {
                Privilages.Add(item);
            }

            // A kindergarten form needs only the privileges.
            if (IsKindergarten)
            {
                return;
            }

            // This is an ordinal, case-sensitive match, so any other culture value, even "ru-RU",
            // shows the Kazakh class type names.
            var isRu = GlobalSettingsHelper.Instance.CurrentCulture == "ru-Ru";
            // The two dictionaries are fetched one after the other; if either fails, neither is
            // used.
            var classTypes = await restClient.SendAsync<SimpleResponse<SchoolTypeDictionary[]>>(API_URL.ClassTypeDictionary, HttpMethod.Get);
            var schools = await restClient.SendAsync<SimpleResponse<SchoolDictionaryItem[]>>(API_URL.SchoolDictionary, HttpMethod.Get);
            if (!classTypes.IsSuccess || !schools.IsSuccess)
            {
                Alert(Resource.Error, Resource.ServiceNotAvailable);
                return;
            }
            foreach (var item in classTypes.Data)
            {
                // Name always keeps the Russian text and Value the id cast to int; only
                // LocalizedName follows the culture.
                ClassTypes.Add(new PickerOption { Value = (int)item.Id, Name = item.NameRu, LocalizedName = isRu ? item.NameRu : item.NameKz });
            }
            // The dictionary is stored before the first filter runs; with no grade or language
            // chosen yet, that run leaves Schools empty.
            _schools = schools.Data.ToList();
            SortSchoolByFilter();
        }

        /// <summary>
        /// Lists the schools with free places for the chosen grade and language, most free places
        /// first; the choice of school is cleared.
        /// </summary>
        public void SortSchoolByFilter()
        {
            if (IsKindergarten)
            {
                return;
            }

            // The selection is cleared before any early return, so a school picked under an
            // earlier grade or language is not left selected.
            SelectedSchool.Value = null;
            var grade = SelectedGrade.Value;
            var language = SelectedLanguage.Value;
            // Both filters are needed; with either one missing, the list is emptied rather than
            // showing every school.
            if (grade == null || language == null)
            {
                Schools.ReplaceRange(new SchoolBaseViewModel[0]);
                return;
            }

            // For each school, the first free-place entry with this grade and language counts. A
            // school with no such entry, a null FreePlaces or a FreeCount of 0 is left out, and
            // the rest are sorted largest FreeCount first. Example: A has 3 of 25 free, B 0 of 20
            // and C 10 of 30, so the list is C "10/30", then A "3/25". Languages shows only the
            // chosen language.
            Schools.ReplaceRange(_schools
                .Select(school => new { School = school, Place = school.FreePlaces?.FirstOrDefault(p => p.Grade == grade && p.Language == language.Value) })
                .Where(u => u.Place != null && u.Place.FreeCount > 0)
                .OrderByDescending(u => u.Place.FreeCount)
                .Select(u => new SchoolBaseViewModel
                {
                    SchoolId = u.School.Id,
                    Title = u.School.Title,
                    Address = u.School.Address,
                    WebSite = u.School.WebSite,
                    Phone = u.School.Phone,
                    Languages = language.LocalizedName,
                    FreePlace = $"{u.Place.FreeCount}/{u.Place.TotalCount}"
                }));
        }

        /// <summary>
        /// The privilege's supporting document is asked for only when a privilege other than 0 is
        /// chosen, as on the change-privilege page.
        /// </summary>
        public void ChangeVisibilityOfDiploma()
        {
            // Send requires and posts privilege documents under the same test (a Value other than
            // 0), so what the page shows matches what is checked.
            IsDiplomaVisible.Value = SelectedPrivilage.Value != null && SelectedPrivilage.Value.Value != 0;
        }

        private ObservableRangeCollection<Document> DocumentsOf(DocumentTypeEnum type)
        {
            // Every type other than BirthdayCertificate goes to the privilege documents.
            return type == DocumentTypeEnum.BirthdayCertificate ? BirthCertificates : PrivilegeDocuments;
        }

        private async Task AddDocument(DocumentTypeEnum type)
        {
            if (!CrossMedia.Current.IsPickPhotoSupported)
            {
                Alert(Resource.Error, Resource.GalleryNotAvailable);
                return;
            }
            try
            {
                // The plugin resizes the photo to its Medium size before the file is read.
                var file = await CrossMedia.Current.PickPhotoAsync(new Plugin.Media.Abstractions.PickMediaOptions
                {
                    PhotoSize = Plugin.Media.Abstractions.PhotoSize.Medium
                });
                // Null when the user leaves the gallery without choosing, in which case nothing is
                // added.
                if (file == null)
                {
                    return;
                }
                // The whole photo is read into memory and kept as base64, about 4/3 its size:
                // 300,000 bytes become 400,000 characters, all of which Send posts. MimeType is
                // the fixed text "image" whatever the file format.
                using (var stream = file.GetStream())
                using (var memory = new MemoryStream())
                {
                    await stream.CopyToAsync(memory);
                    DocumentsOf(type).Add(new Document
                    {
                        Name = Path.GetFileName(file.Path),
                        MimeType = "image",
                        Content = Convert.ToBase64String(memory.ToArray())
                    });
                }
            }
            catch (Exception)
            {
                // Any failure, whether a refused permission or a read error, gets the gallery
                // alert and adds nothing.
                Alert(Resource.Error, Resource.GalleryNotAvailable);
            }
        }

        private async Task ShowDocuments(DocumentTypeEnum type)
        {
            var documents = DocumentsOf(type);
            // With no documents of this type, no popup opens.
            if (!documents.Any())
            {
                return;
            }
            var popup = new DocumentListPopup(documents);
            // A delete in the popup removes the document from the same collection Send reads, so
            // it is no longer posted.
            popup.ViewModel.OnDeleteEvent += (sender, document) => documents.Remove(document);
            await PopupNavigation.Instance.PushAsync(popup);
        }

        private async Task Send()
        {
            // A failing IIN stops the send with no alert here.
            if (!ChildIin.Validate())
            {
                return;
            }
            // A birth certificate is required in both modes.
            if (!BirthCertificates.Any())
            {
                Alert(Resource.Error, Resource.BirthCertificateRequired);
                return;
            }
            // If no privilege is chosen, the value counts as 0, the no-privilege value.
            var privilage = SelectedPrivilage.Value?.Value ?? 0;
            // Example: privilege 2 with no privilege documents stops here. Privilege 0 needs none,
            // and any documents added for it are left out of BaseDoc.
            if (privilage != 0 && !PrivilegeDocuments.Any())
            {
                Alert(Resource.Error, Resource.PrivilegeDocumentRequired);
                return;
            }
            // Only a school form needs these four choices; a kindergarten form sends them as 0
            // through the ?? 0 defaults below.
            if (IsSchool && (SelectedGrade.Value == null || SelectedLanguage.Value == null || SelectedClassType.Value == null || SelectedSchool.Value == null))
            {
                Alert(Resource.Error, Resource.SearchErrorEmptyFields);
                return;
            }

            var settings = GlobalSettingsHelper.Instance;
            // ToList copies the document lists, so later edits on the page do not change this
            // statement. RegistrationDate is the device's local time, and the contacts come from
            // the global settings, not from this form.
            var statement = new AddStatement
            {
                Info = new Info
                {
                    BirthCertificate = BirthCertificates.ToList(),
                    BaseDoc = privilage != 0 ? PrivilegeDocuments.ToList() : new List<Document>(),
                    Grade = SelectedGrade.Value ?? 0,
                    SchoolId = SelectedSchool.Value?.SchoolId ?? 0,
                    Language = SelectedLanguage.Value?.Value ?? 0,
                    ClassTypeId = SelectedClassType.Value?.Value ?? 0,
                    RegistrationDate = DateTime.Now,
                    Privilage = privilage
                },
                Parent = new Parent
                {
                    Profile = new Profile { Iin = ApplicantIin.Value },
                    Contacts = new Contacts
                    {
                        Phone = settings.Phone,
                        AdditionalPhone = settings.AdditionalPhone,
                        Email = settings.Email,
                        AdditionalEmail = settings.AdditionalEmail
                    }
                },
                Child = new DTO.Child
                {
                    Profile = new Profile { Iin = ChildIin.Value }
                }
            };

            // The mode picks the endpoint; the body has the same shape for both.
            var url = IsKindergarten ? API_URL.CreateRequest_Uri : API_URL.Send_Form_School;
            var response = await DependencyService.Resolve<IRestClient>()
                .SendAsync<SimpleResponse<RequestSaveResultDto>>(url, HttpMethod.Post, () => statement);
            if (!response.IsSuccess)
            {
                // The server's ErrorText is shown when it has one, otherwise the generic service
                // message, and the form stays as it is.
                Alert(Resource.Error, string.IsNullOrEmpty(response.ErrorText) ? Resource.ServiceNotAvailable : response.ErrorText);
                return;
            }

            // A kindergarten result reports the queue number, and a school result reports the
            // request id.
            Alert(Resource.Message, IsKindergarten
                ? string.Format(Resource.RequestCreatedQueueNumber, response.Data.QueueNumber)
                : string.Format(Resource.RequestCreatedNumber, response.Data.RequestId));
            // A new MainPage replaces the whole page stack, dropping this form and its data.
            Application.Current.MainPage = new MainPage();
        }
    }

    /// <summary>
    /// One school of the school dictionary with its free places per grade and language.
    /// </summary>
    public class SchoolDictionaryItem
    {
        public long Id { get; set; }
        public string Title { get; set; }
        public string Address { get; set; }
        public string WebSite { get; set; }
        public string Phone { get; set; }
        /// <summary>
        /// May be null; SortSchoolByFilter treats a school without it as having no free places.
        /// </summary>
        public List<FreePlace> FreePlaces { get; set; }
    }
}
