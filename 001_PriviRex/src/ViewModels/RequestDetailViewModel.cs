/*
 * Loads and shows one request's details, and picks one of two flows by the global kindergarten
 * flag. For kindergartens, Load posts to the details endpoint, maps the answer into this view
 * model and sets the button flags from the queue state. GetAvailableActions then fetches the
 * allowed transitions for the RequestId that Load stored. For schools, GetClassTypes fills the
 * class type list first, and LoadDataForSchool then fetches the school details and fills the
 * child, applicant, request info and attachment sub-models. CancelCommand and ApproveInterest ask
 * the user first and send their request only after the user confirms.
 */
using Acr.UserDialogs;
using PriviRex.Basics;
using PriviRex.Converters;
using PriviRex.DAL;
using PriviRex.DAL.Entities;
using PriviRex.Helpers;
using PriviRex.Requests;
using PriviRex.Resources;
using PriviRex.Validation;
using DTO;
using DTO.Constants;
using DTO.Responses;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace PriviRex.ViewModels
{
    public class RequestDetailViewModel : BaseViewModel
    {
        /// <summary>
        /// LoadInfo sets this for schools, LoadDataForSchool sets it from the server answer, and
        /// Load sets it after a successful fetch. GetAvailableActions and CancelCommand read it.
        /// </summary>
        public long RequestId { get; set; }

        /// <summary>
        /// True only for a school request whose status is 1 or 4. Each LoadDataForSchool call sets
        /// it again.
        /// </summary>
        public ObservableObject<bool> CanCancel { get; set; }

        /// <summary>
        /// Filled only by GetClassTypes. If that call fails it stays null, and LoadDataForSchool
        /// shows "-" for the class type.
        /// </summary>
        private List<SchoolTypeDictionary> _classTypeDictionaries { get; set; }

        public ApplicantInfoViewModel ApplicantInfo { get; set; }

        public ChildInfoViewModel ChildInfo { get; set; }

        public RequestInfoViewModel RequestInfo { get; set; }

        /// <summary>
        /// Set once at construction from the global kindergarten flag. IsSchool is always its
        /// opposite.
        /// </summary>
        public bool IsSchool { get; set; }

        public bool IsKindergarten { get; set; }
        public ObservableCollection<ActionViewModel> Actions { get; set; }

        /// <summary>
        /// GetAvailableActions sets this to true when at least one transition comes back. Nothing
        /// here sets it back to false.
        /// </summary>
        public ObservableObject<bool> HasAllowedKindergartens { get; set; }
        /// <summary>
        /// These three flags start false, and Load sets them from the request's StateInQueue.
        /// ApproveInterest also clears AllowApproveInterest after a successful approval.
        /// </summary>
        public ObservableObject<bool> AllowChangePrivilage { get; set; }
        public ObservableObject<bool> AllowedButtonsBlock { get; set; }
        public ObservableObject<bool> AllowApproveInterest { get; set; }

        public ObservableCollection<Attachment> Attachments { get; set; }


        /// <summary>
        /// Built once, when the view model is created, from the token and region id at that moment.
        /// Only CancelCommand sends these headers.
        /// </summary>
        private Dictionary<string, string> _defaultHeaders = new Dictionary<string, string>
        {
            { "Authorization", $"Bearer {GlobalSettingsHelper.Instance.AuthToken}" },
            { "Region", $"{GlobalSettingsHelper.Instance.ApplicantRegionId}" }
        };

        /// <summary>
        /// Each read of this property creates a new Command. Running it opens a text prompt that
        /// asks for the recall reason.
        /// </summary>
        public ICommand CancelCommand => new Command(() =>
        {
            var config = new PromptConfig
            {
                CancelText = Resource.Cancel,
                Title = Resource.RecallReason,
                OnTextChanged = (args) =>
                {
                    // The prompt's OK counts as valid only when the reason has some non-whitespace
                    // text.
                    args.IsValid = !string.IsNullOrWhiteSpace(args.Value);
                },
                OnAction = async (result) =>
                {
                    if (result.Ok)
                    {
                        var cancelRequest = new
                        {
                            FormId = RequestId,
                            Reason = result.Value
                        };
                        // The request is sent only after the user confirms. A successful send
                        // reloads the data, so the status and the cancel button follow the server.
                        var response = await DependencyService.Get<IRestClient>().SendAsync<SimpleResponse>(API_URL.Cancel_Form_School, HttpMethod.Post, () => cancelRequest, _defaultHeaders);
                        if (response.IsSuccess)
                        {
                            UserDialogs.Instance.Alert(Resource.AlreadyRecall);
                            LoadDataForSchool(RequestId);
                        }
                        else
                        {
                            // The server's error text always goes to the console. The user sees it
                            // only outside production; production shows a generic service message
                            // instead.
                            Console.WriteLine($"ERROR: {response.ErrorText}");
                            if (!AppConfiguration.IsProduction)
                            {
                                Alert(Resource.Error, response.ErrorText);
                            }
                            else
                            {
                                Alert(Resource.Error, Resource.ServiceNotAvailable);
                            }
                        }
                    }
                }
            };
            UserDialogs.Instance.Prompt(config);
        });

        public RequestDetailViewModel(INavigation navigation, INotifier notifier) : base(navigation, notifier)
        {
            ApplicantInfo = new ApplicantInfoViewModel();
            IsKindergarten = GlobalSettingsHelper.Instance.IsKindergarten;
            IsSchool = !IsKindergarten;
            ChildInfo = new ChildInfoViewModel();
            RequestInfo = new RequestInfoViewModel(navigation, notifier);
            CanCancel = new ObservableObject<bool>(false);
            Actions = new ObservableCollection<ActionViewModel>();
            HasAllowedKindergartens = new ObservableObject<bool>(false);
            AllowChangePrivilage = new ObservableObject<bool>(false);
            AllowedButtonsBlock = new ObservableObject<bool>(false);
            AllowApproveInterest = new ObservableObject<bool>(false);
            Attachments = new ObservableCollection<Attachment>();
        }

        /// <summary>
        /// Picks the flow from the global flag when it is called. For kindergartens the order
        /// matters: GetAvailableActions builds its URL from RequestId, and Load sets RequestId only
        /// after a successful fetch. A failed Load therefore leaves the earlier RequestId, which is
        /// 0 on a new view model.
        /// </summary>
        public async Task LoadInfo(long requestId)
        {
            if (GlobalSettingsHelper.Instance.IsKindergarten)
            {
                Load(requestId);
                await GetAvailableActions();
            }
            else
            {
                // For schools, RequestId is set before any call, so CancelCommand has an id even
                // if the details fetch fails. GetClassTypes runs first because LoadDataForSchool
                // looks up the class type name in its result.
                RequestId = requestId;
                GetClassTypes();
                LoadDataForSchool(requestId);
            }
        }

        /// <summary>
        /// Shows an attention alert. The approve request is sent synchronously, with headers built
        /// at that moment, and only from the alert's OK action.
        /// </summary>
        public void ApproveInterest(int requestId)
        {
            var approveInterestAlertConfig = new AlertConfig();
            approveInterestAlertConfig.SetMessage(Resource.ApproveInterestAlert);
            approveInterestAlertConfig.SetTitle(Resource.PoliteAttention);
            approveInterestAlertConfig.SetOkText("OK");
            approveInterestAlertConfig.SetAction(() =>
            {
                var restClient = DependencyService.Get<IRestClient>();
                Dictionary<string, string> headers = new Dictionary<string, string>
                {
                    { "Authorization", "Bearer " + GlobalSettingsHelper.Instance.AuthToken },
                    { "Region", GlobalSettingsHelper.Instance.ApplicantRegionId.ToString() }
                };
                var request = new ApproveInteresRequest { RequestId = requestId };
                var response = restClient.Send<SimpleResponse>(API_URL.ApproveInterest, HttpMethod.Post, () => request, headers);
                if (response.IsSuccess)
                {
                    Alert(Resource.Message, Resource.ApproveInterestSuccesseded);
                    // Hides the approve option once the server accepts the approval.
                    AllowApproveInterest.Value = false;
                }
                else
                {
                    Alert(Resource.Message, response.ErrorText);
                }
            });
            UserDialogs.Instance.Alert(approveInterestAlertConfig);
        }

        /// <summary>
        /// Fetches the class type dictionary synchronously and sends no headers. On failure,
        /// _classTypeDictionaries stays unchanged.
        /// </summary>
        private void GetClassTypes()
        {
            var restClient = DependencyService.Get<IRestClient>();

            var res = restClient.Send<SimpleResponse<SchoolTypeDictionary[]>>(API_URL.ClassTypeDictionary, HttpMethod.Get, null, null);
            if (res.IsSuccess)
            {
                _classTypeDictionaries = res.Data.ToList();
            }
        }

        /// <summary>
        /// Fetches the school request details synchronously and copies them into the sub-models.
        /// The language, state and document name tables are read from local repositories first, so
        /// each code in the answer can be turned into a name in the current language. A failed
        /// fetch or a null Data leaves every field as it was and shows no alert.
        /// </summary>
        public void LoadDataForSchool(long requestId)
        {
            var languageRepository = new Repository<Languages>(null);
            var stateRepository = new Repository<States>(languageRepository);
            var documentRepository = new Repository<DocumentInput>(languageRepository);
            var documentRepositoryOutput = new Repository<DocumentOutput>(languageRepository);
            var languages = languageRepository.Get().ToArray();
            var docs = documentRepository.Get().ToArray();
            var docsOutput = documentRepositoryOutput.Get().ToArray();
            var states = stateRepository.Get().ToArray();
            // Only the exact culture string "ru-Ru" selects the Russian names. Any other culture
            // gets the Kazakh names.
            bool isRu = GlobalSettingsHelper.Instance.CurrentCulture == "ru-Ru";

            // This call goes through a RestClient created here and sends no headers, unlike the
            // other requests in this class.
            var restClient = new RestClient();
            var response = restClient.Send<SimpleResponse<SchoolDetailInfo>>(string.Format(API_URL.School_Detail_Info, requestId.ToString()), HttpMethod.Get, null, null);
            if (response.IsSuccess)
            {
                if (response.Data != null)
                {
                    RequestId = response.Data.Request.Id;

                    ChildInfo.Name.Value = response.Data.Child.Name;
                    ChildInfo.BirthDate.Value = response.Data.Child.BirthDate;
                    ChildInfo.Xin.Value = response.Data.Child.Xin;
                    ChildInfo.Address.Value = response.Data.Child.Address;

                    ApplicantInfo.Name.Value = response.Data.Applicant.Name;
                    ApplicantInfo.Address.Value = response.Data.Applicant.Address;
                    ApplicantInfo.BirthDate.Value = response.Data.Applicant.BirthDate;
                    ApplicantInfo.Email.Value = response.Data.Applicant.Email;
                    ApplicantInfo.Phone.Value = response.Data.Applicant.Phone;
                    ApplicantInfo.Xin.Value = response.Data.Applicant.Xin;

                    RequestInfo.AddittionalEmail.Value = response.Data.Request.AddittionalEmail;
                    RequestInfo.AddittionalPhone.Value = response.Data.Request.AddittionalPhone;
                    // If the class types did not load, the class type id has no match, or the
                    // dictionary entry has no name, the field shows "-".
                    RequestInfo.ClassType.Value = GlobalSettingsHelper.Instance.CurrentCulture != "ru-Ru" ? _classTypeDictionaries?.FirstOrDefault(x => x.Id == response.Data.Request.ClassTypeId)?.NameKz ?? "-" : _classTypeDictionaries?.FirstOrDefault(x => x.Id == response.Data.Request.ClassTypeId)?.NameRu ?? "-";
                    RequestInfo.RequestNumber.Value = response.Data.Request.RequestNumber;

                    // Example: status 4 gives true and status 2 gives false. A kindergarten view
                    // model always gets false.
                    CanCancel.Value = IsSchool && new int[] { 1, 4 }.Contains(response.Data.Request.Status);

                    // The history list is replaced with a new collection instead of being cleared,
                    // and each state is stored as its ToString text.
                    RequestInfo.States.Value.States = new ObservableRangeCollection<RequestHistoryModel>(response.Data.States.States.Select(u => new RequestHistoryModel
                    {
                        DateTime = u.DateTime,
                        State = u.State.ToString()
                    }));

                    RequestInfo.SchoolName.Value = isRu ? response.Data.Request.School.Ru : response.Data.Request.School.Kk;
                    RequestInfo.RequestType.Value = response.Data.Request.IsDesired ? Resource.DesiredOrganization : Resource.RegistrationOnServicePlace;
                    RequestInfo.CreationDateTime.Value = response.Data.Request.CreationDateTime;
                    // FirstOrDefault gives null when no language or state code matches, so the
                    // field then holds null instead of "-".
                    RequestInfo.EducationLanguage.Value = (languages.Where(u => u.Code == response.Data.Request.Language).Select(u => isRu ? u.NameRu : u.NameKz)).FirstOrDefault();
                    RequestInfo.State.Value = (states.Where(u => u.Code == response.Data.Request.State).Select(u => isRu ? u.NameRu : u.NameKz)).FirstOrDefault();
                    // Input documents come first and output documents follow. Each is titled from
                    // its own name table and marked with IsOutput.
                    var attachments = response.Data.Documents.AttachmentDocuments.Select(u => new Attachment
                    {
                        IsOutput = false,
                        Type = u.Type,
                        Title = docs.Where(x => x.Code == u.Type).Select(doc => isRu ? doc.NameRu : doc.NameKz).FirstOrDefault(),
                        Id = u.Id
                    }).ToList();
                    attachments.AddRange(response.Data.Documents.OutputDocuments.Select(u => new Attachment
                    {
                        IsOutput = true,
                        Type = u.Type,
                        Title = docsOutput.Where(x => x.Code == u.Type).Select(doc => isRu ? doc.NameRu : doc.NameKz).FirstOrDefault(),
                        Id = u.Id
                    }));
                    // Refills the existing collection, so the documents tab bound to it shows them.
                    Attachments.Clear();
                    attachments.ForEach(Attachments.Add);
                }
            }
        }

        /// <summary>
        /// Kindergarten flow: posts the id and the applicant Xin to the details endpoint, maps the
        /// answer into this view model, then derives the three button flags from StateInQueue.
        /// Failures, exceptions included, are shown in an "ALERT" dialog instead of being thrown.
        /// </summary>
        private void Load(long requestId)
        {
            // State codes for the flags: privilege change is allowed only in state 1, the buttons
            // block is hidden in states 5, 6 and 0, and approval is blocked in states 3 and 5.
            int[] allowChangePrivilage = { 1 };
            int[] allowedButtonsBlock = { 5, 6, 0 };
            int[] requestAllowApproveInterest = { 3, 5 };
            try
            {
                var payload = new ApplicationLogDetailRequest
                {
                    Id = requestId,
                    ApplicantXin = GlobalSettingsHelper.Instance.ApplicantXin
                };
                var restClient = DependencyService.Resolve<IRestClient>();
                Dictionary<string, string> headers = new Dictionary<string, string>
                {
                    { "Authorization", "Bearer " + GlobalSettingsHelper.Instance.AuthToken },
                    { "Region", $"{GlobalSettingsHelper.Instance.ApplicantRegionId}" }
                };

                var result = restClient.Send<SimpleResponse<RequestDetailDto>>(API_URL.Details_Uri, HttpMethod.Post, () => payload, headers);
                if (result.IsSuccess)
                {
                    Mapper.MapViewModel<RequestDetailDto, RequestDetailViewModel, RequestDtoToViewModelConverter>(result.Data, this);
                    // Example: StateInQueue 3 with IsApproved false gives AllowChangePrivilage
                    // false, AllowedButtonsBlock true and AllowApproveInterest false. State 1, not
                    // approved, gives true, true and true. If StateInQueue has no value, reading
                    // Value throws, and the catch turns that into an alert.
                    AllowChangePrivilage.Value = allowChangePrivilage.Contains(result.Data.Request.StateInQueue.Value);
                    AllowedButtonsBlock.Value = !allowedButtonsBlock.Contains(result.Data.Request.StateInQueue.Value);
                    AllowApproveInterest.Value = !requestAllowApproveInterest.Contains(result.Data.Request.StateInQueue.Value) && !result.Data.Request.IsApproved;
                    // Set last and only on success, so GetAvailableActions uses the id of this
                    // request.
                    RequestId = requestId;
                }
                else
                {
                    Alert("ALERT", result.ErrorText);
                }
            }
            catch (Exception ex)
            {
                Alert("ALERT", ex.Message);
            }
        }

        /// <summary>
        /// Fetches the transitions allowed for RequestId and rebuilds Actions from them. A failed
        /// response changes nothing. An exception is logged and then rethrown to the caller of
        /// LoadInfo.
        /// </summary>
        private async Task GetAvailableActions()
        {
            try
            {
                Dictionary<string, string> headers = new Dictionary<string, string>
                {
                    { "Authorization", "Bearer " + GlobalSettingsHelper.Instance.AuthToken },
                    { "Region", $"{GlobalSettingsHelper.Instance.ApplicantRegionId}" }
                };
                var result = await DependencyService.Resolve<IRestClient>().SendAsync<SimpleResponse<TransitionDto[]>>(string.Format(API_URL.Awailable_Uri, RequestId), HttpMethod.Get, headers);
                if (result.IsSuccess)
                {
                    // The actions section is shown only when at least one transition is returned.
                    // The loaded items replace the previous ones, so a reload adds no duplicates.
                    if (result.Data.Length > 0)
                        HasAllowedKindergartens.Value = true;
                    Actions.Clear();
                    foreach (var item in result.Data)
                    {
                        Actions.Add(new ActionViewModel
                        {
                            Name = item.Name,
                            Definition = item.Definition,
                            ActionName = item.ActionName
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                throw;
            }
        }
    }
}
