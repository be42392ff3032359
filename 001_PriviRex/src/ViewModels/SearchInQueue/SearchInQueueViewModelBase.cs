/*
 * Shares the request path used by the split search view models. A subclass builds a
 * QueueNumberRequest and calls SearchInfo, which first calls the subclass's Validate, then posts
 * the request inside BusyExecute with a bearer token and a region header. A successful reply with
 * rows fills Results with one QueueNumberViewModel per row and sets HasResult. An empty success
 * clears both and alerts, and a failed reply only alerts.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using PriviRex.Basics;
using PriviRex.Helpers;
using PriviRex.Requests;
using PriviRex.Resources;
using DTO;
using DTO.Responses;
using Xamarin.Forms;

namespace PriviRex.ViewModels.SearchInQueue
{
    public abstract class SearchInQueueViewModelBase : BaseViewModel
    {
        public abstract ICommand SearchCommand { get; }
        protected abstract bool Validate();

        public ObservableCollection<QueueNumberViewModel> Results { get; set; }
        public ObservableObject<bool> HasResult { get; set; }
        public SearchInQueueViewModelBase(INavigation navigation, INotifier notifier)
            : base(navigation, notifier)
        {
            Results = new ObservableCollection<QueueNumberViewModel>();
            // Set to true by a result with rows and back to false by a search that finds nothing.
            HasResult = new ObservableObject<bool>(false);
        }

        protected async Task SearchInfo(QueueNumberRequest request)
        {
            // A failed Validate leaves Results and HasResult untouched and sends nothing.
            if (!Validate())
            {
                return;
            }
            await BusyExecute(async () =>
            {
                var restClient = DependencyService.Resolve<IRestClient>();
                var headers = new Dictionary<string, string>
                {
                    { "Authorization", $"Bearer {GlobalSettingsHelper.Instance.AuthToken}" }
                };
                // The region id comes from the global settings and is sent as a string header
                // alongside the token.
                headers.Add("Region", GlobalSettingsHelper.Instance.ApplicantRegionId.ToString());

                var response = await restClient.SendAsync<SimpleResponse<QueueNumberDto[]>>(API_URL.Search_Uri, HttpMethod.Post, () => request, headers);
                if (response.IsSuccess)
                {
                    // An empty success clears Results and HasResult, and shows an alert.
                    if (response.Data.Length == 0)
                    {
                        Results.Clear();
                        HasResult.Value = false;
                        // The kind of search is told apart by ChildrenIin: a non-null value, as
                        // set by SearchByXin, gets the identifier message, and anything else gets
                        // the name message.
                        if (request.ChildrenIin != null)
                        {
                            Alert(Resource.Error, Resource.SearchRequestIinError);
                        }
                        else
                        {
                            Alert(Resource.Error, Resource.SearchRequestFioError);
                        }
                    }
                    else
                    {
                        // The previous rows are replaced by the new ones.
                        Results.Clear();
                        // Data is non-empty in this branch, so HasResult becomes true for every
                        // non-empty success.
                        if (response.Data.Any())
                        {
                            HasResult.Value = true;
                        }
                        foreach (var item in response.Data)
                        {
                            var resultModel = new QueueNumberViewModel();

                            resultModel.QueueNumber.Value = item.QueueNumber;
                            resultModel.PrivilageQueueNumber.Value = item.PrivilageQueueNumber;
                            resultModel.ChildBirthDate.Value = item.ChildBirthDate;
                            resultModel.ChildrenFullName.Value = item.ChildrenFullName;

                            Results.Add(resultModel);
                        }
                    }
                }
                else
                {
                    // On failure the earlier rows and HasResult stay as they were, and the
                    // empty-fields message is shown.
                    Alert(Resource.Error, Resource.SearchErrorEmptyFields);
                }
            });
        }
    }
}
