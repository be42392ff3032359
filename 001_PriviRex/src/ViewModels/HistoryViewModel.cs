/*
 * Builds the list of request-history entries a history view binds to. Outside kindergarten mode,
 * each incoming entry is copied and its step name is replaced with the Russian or Kazakh name of
 * the HistoryStates record whose code matches the entry's State. In kindergarten mode the given
 * history is wrapped as is.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using PriviRex.Basics;
using PriviRex.DAL;
using PriviRex.DAL.Entities;
using PriviRex.Helpers;
using DTO;
using Xamarin.Forms;

namespace PriviRex.ViewModels
{
    public class HistoryViewModel : BaseViewModel
    {
        public ObservableRangeCollection<RequestHistoryModel> States { get; set; }
        
        public HistoryViewModel(INavigation navigation, INotifier notifier,ObservableRangeCollection<RequestHistoryModel> history) : base(navigation, notifier)
        {
            // Only the exact culture string "ru-Ru" selects NameRu; any other culture selects
            // NameKz.
            var isRu = GlobalSettingsHelper.Instance.CurrentCulture == "ru-Ru";
            if (!GlobalSettingsHelper.Instance.IsKindergarten)
            {


                Repository<HistoryStates> rep = new Repository<HistoryStates>();

                var historyStates = rep.Get().ToArray();

                // State must parse as a long or long.Parse throws; an entry with no matching code
                // gets a null StepName.
                var localizedHistory = history.Select(x => new RequestHistoryModel
                {
                    StepName = historyStates.Where(u => u.Code == long.Parse(x.State)).Select(u => isRu ? u.NameRu : u.NameKz).FirstOrDefault(),
                    DateTime = x.DateTime,
                    State = x.State
                }).ToList();

                States = new ObservableRangeCollection<RequestHistoryModel>(localizedHistory);
                return;
            }

            States = new ObservableRangeCollection<RequestHistoryModel>(history);
            
        }
        private void History_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
        }


    }


}
