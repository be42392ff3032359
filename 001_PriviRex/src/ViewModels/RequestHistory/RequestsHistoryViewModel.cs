/*
 * Loads the applicant's application history for whichever service the global kindergarten setting
 * selects, and exposes it in bound collections. The constructor sets the mode flags and the
 * service title, then starts the loads without awaiting them. Kindergarten mode sends one POST
 * with the applicant's number. School mode runs three dictionary downloads and a history GET at
 * once in background tasks. History results reach the UI collections through the main thread,
 * while dictionaries are written to local repositories. Failures are shown through Alert, either
 * inside each task or, for dictionaries, through ReportFailure as a faulted-task continuation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using PriviRex.Basics;
using PriviRex.DAL;
using PriviRex.DAL.Entities;
using PriviRex.Models;
using PriviRex.Requests;
using PriviRex.Resources;
using DTO;
using PriviRex.Helpers;
using DTO.Responses;
using DelegateCommand = PriviRex.Basics.DelegateCommand;

namespace PriviRex.ViewModels.RequestHistory
{
    public class RequestsHistoryViewModel : BaseViewModel
    {
        /// <summary>
        /// Exactly one of IsSchool and IsKindergarten is true, set once in the constructor; they
        /// are plain properties, so later changes do not notify bindings.
        /// </summary>
        public bool IsSchool { get; set; }
        public bool IsKindergarten { get; set; }
        public ObservableObject<string> ServiceName { get; set; }
        /// <summary>
        /// Only the collection matching the mode is filled; the other stays empty.
        /// </summary>
        public ObservableRangeCollection<ApplicationLogItem> KindergartenApplications { get; set; }
        public ObservableRangeCollection<SchoolHistory> SchoolApplications { get; set; }

        public RequestsHistoryViewModel(INavigation navigation, INotifier notifier) : base(navigation, notifier)
        {
            IsKindergarten = GlobalSettingsHelper.Instance.IsKindergarten;
            IsSchool = !IsKindergarten;

            ServiceName = new ObservableObject<string>();
            ServiceName.Value = IsKindergarten
                ? Resource.KindergartenEducation
                : Resource.SchoolEducation;

            KindergartenApplications = new ObservableRangeCollection<ApplicationLogItem>();
            SchoolApplications = new ObservableRangeCollection<SchoolHistory>();

            if (IsKindergarten)
            {
                // Called from the constructor and returns at once; the data arrives later.
                GetKindergartenApplications();
            }
            else
            {
                GetSchoolApplications();
            }
        }

        private void GetKindergartenApplications()
        {
            // Fire-and-forget. Results are handed to the main thread for the bound collections,
            // and any exception outside the try is lost.
            _ = Task.Run(async () =>
            {
                // IsBusy is set from the worker thread and is reset after both success and a
                // caught failure.
                IsBusy = true;

                try
                {
                    var service = DependencyService.Get<IRestClient>();
                    var requestContent = new ApplicationLogRequest
                    {
                        ApplicantXin = GlobalSettingsHelper.Instance.ApplicantXin
                    };

                    // The body is supplied through a factory delegate that returns the request
                    // built above.
                    var r = await service.SendAsync<SimpleResponse<ApplicationLogItem[]>>(API_URL.Requests_Uri,
                        HttpMethod.Post, () => requestContent);

                    if (r.IsSuccess)
                    {
                        // Deleted entries are dropped and the newest Id comes first. The list is
                        // built here, so the main-thread callback only swaps contents.
                        var applications = r.Data.Where(u=>!u.IsDeleted).OrderByDescending(x => x.Id).ToList();
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            // Clear then AddRange replaces the contents, so a repeated load does
                            // not append duplicates.
                            KindergartenApplications.Clear();
                            KindergartenApplications.AddRange(applications);
                        });
                    }
                    else
                    {
                        // A failed reply leaves the collection as it was and shows a
                        // service-unavailable alert.
                        Alert(Resource.Error, Resource.ServiceNotAvailable);
                    }
                }
                catch (Exception exp)
                {
                    // Caught errors are logged to the console and shown with the same alert as a
                    // failed reply.
                    Console.WriteLine("ERROR " + exp.Message);
                    Alert(Resource.Error, Resource.ServiceNotAvailable);
                }

                IsBusy = false;
            });
        }

        private void GetSchoolApplications()
        {
            // These four tasks are neither awaited nor ordered, so the history may appear before
            // the dictionaries are stored.
            this.GetDocumentInput();
            this.GetDocumentOutput();
            this.GetHistoryStates();
            this.GetHistory();
        }
        
        private void GetHistory()
        {
            // Unlike the dictionary loads, this task handles its own exceptions and resets IsBusy;
            // in school mode it is the only load that touches IsBusy.
            _ = Task.Run(async () =>
            {
                IsBusy = true;

                try
                {
                    var r = await DependencyService.Get<IRestClient>().SendAsync<SimpleResponse<List<SchoolHistory>>>(API_URL.School_History, HttpMethod.Get);
                    // Missing Data is treated the same as a failed reply.
                    if (r.IsSuccess && r.Data != null)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            SchoolApplications.Clear();
                            SchoolApplications.AddRange(r.Data.OrderByDescending(x => x.Id));
                        });
                    }
                    else
                    {
                        Alert(Resource.Error, Resource.ServiceNotAvailable);
                    }
                }
                catch (Exception exp)
                {
                    Console.WriteLine("ERROR " + exp.Message);
                    Alert(Resource.Error, Resource.ServiceNotAvailable);
                }

                IsBusy = false;
            });
        }
        /// <summary>
        /// Reports a dictionary load whose task failed.
        /// </summary>
        private void ReportFailure(Task task)
        {
            // task.Exception wraps the error in an AggregateException; GetBaseException unwraps it
            // to the innermost error for the log line.
            Console.WriteLine("ERROR " + task.Exception.GetBaseException().Message);
            Alert(Resource.Error, Resource.ServiceNotAvailable);
        }
        private void GetDocumentInput()
        {
            _ = Task.Run(async () =>
            {
                var result = await DependencyService.Get<IRestClient>().SendAsync<SimpleResponse<LocalizationDictionary[]>>(API_URL.Dictionary_Document_Input, HttpMethod.Get);

                // Data is checked before IsSuccess; a null result itself throws and ends up in
                // ReportFailure.
                if (result.Data != null && result.IsSuccess)
                {
                    // Translations are grouped by id, and each group's texts are taken in arrival
                    // order. The indexes below assume each group holds at least three texts, in
                    // the order Russian, Kazakh, English. A group with fewer throws, and the
                    // failure is reported when the task ends.
                    var inputDocuments = result.Data
                        .SelectMany(u => u.Translations)
                        .GroupBy(u => u.Id)
                        .Select(u => new
                        {
                            Key = u.Key,
                            Texts = u.Select(x => x.Text).ToArray(),
                        });

                    // All stored rows are passed to DeleteRange before the new rows are inserted,
                    // and Commit follows both. Example: a group with Id 4 and texts A, B, C
                    // becomes Code 4, NameRu A, NameKz B, NameEn C.
                    var repository = new Repository<DocumentInput>();
                    repository.DeleteRange(repository.Get());
                    repository.Insert(inputDocuments.Select(u => new DAL.Entities.DocumentInput
                    {
                        Code = u.Key,
                        NameKz = u.Texts[1],
                        NameRu = u.Texts[0],
                        NameEn = u.Texts[2]
                    }));

                    repository.Commit();
                }
            }).ContinueWith(ReportFailure, TaskContinuationOptions.OnlyOnFaulted);
        }
        private void GetDocumentOutput()
        {
            _ = Task.Run(async () =>
            {
                var result = await DependencyService.Get<IRestClient>().SendAsync<SimpleResponse<LocalizationDictionary[]>>(API_URL.Dictionary_Document_Output, HttpMethod.Get);

                if (result.Data != null && result.IsSuccess)
                {
                    // Same grouping as the input dictionary: each id's texts in arrival order,
                    // indexed as Russian, Kazakh, English.
                    var outputDocuments = result.Data
                        .SelectMany(u => u.Translations)
                        .GroupBy(u => u.Id)
                        .Select(u => new
                        {
                            Key = u.Key,
                            Texts = u.Select(x => x.Text).ToArray(),
                        });
                    

                    // Replaces the stored output documents in the same delete, insert, commit
                    // order.
                    var repository = new Repository<DocumentOutput>();
                    repository.DeleteRange(repository.Get());
                    repository.Insert(outputDocuments.Select(u => new DAL.Entities.DocumentOutput
                    {
                        Code = u.Key,
                        NameKz = u.Texts[1],
                        NameRu = u.Texts[0],
                        NameEn = u.Texts[2]
                        
                    }));

                    repository.Commit();
                }
            }).ContinueWith(ReportFailure, TaskContinuationOptions.OnlyOnFaulted);
        }
        private void GetHistoryStates()
        {
            _ = Task.Run(async () =>
            {
                var result = await DependencyService.Get<IRestClient>().SendAsync<SimpleResponse<LocalizationDictionary[]>>(API_URL.Dictionary_Application_HistoryStates, HttpMethod.Get);

                if (result.Data != null && result.IsSuccess)
                {
                    // History state names are grouped and indexed the same way as the document
                    // dictionaries.
                    var historyStates = result.Data
                        .SelectMany(u => u.Translations)
                        .GroupBy(u => u.Id)
                        .Select(u => new
                        {
                            Key = u.Key,
                            Texts = u.Select(x => x.Text).ToArray(),
                        });
                    
                    // Same replace sequence as above, for history state names.
                    var repository = new Repository<HistoryStates>();
                    repository.DeleteRange(repository.Get());
                    repository.Insert(historyStates.Select(u => new DAL.Entities.HistoryStates
                    {
                        Code = u.Key,
                        NameKz = u.Texts[1],
                        NameRu = u.Texts[0],
                        NameEn = u.Texts[2]
                    }));

                    repository.Commit();
                }
            }).ContinueWith(ReportFailure, TaskContinuationOptions.OnlyOnFaulted);
        }
    }
}
