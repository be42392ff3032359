/*
 * Wraps a request's history steps in a range collection that starts empty, not null.
 */
using PriviRex.Helpers;
using DTO;

namespace PriviRex.ViewModels
{
    public class StateInfoViewModel
    {
        public ObservableRangeCollection<RequestHistoryModel> States { get; set; }

        public StateInfoViewModel()
        {
            States = new ObservableRangeCollection<RequestHistoryModel>();
        }
    }
}
