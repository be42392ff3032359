/*
 * Fills an existing request detail view model from a request detail DTO. Applicant, child and
 * request fields are written into the view model's value wrappers, and localized names are picked
 * by the current culture. Dates become day.month.year strings, and the state history and both
 * document lists are appended. The destination's nested info objects must already exist.
 * Attachments are cleared first, while history entries are added to whatever list the states
 * wrapper already holds.
 */
namespace PriviRex.Converters
{
    using PriviRex.Basics;
    using PriviRex.Helpers;
    using PriviRex.ViewModels;
    using DTO;
    using System;

    public class RequestDtoToViewModelConverter : IMapConverter<RequestDetailDto, RequestDetailViewModel>
    {
        public void Convert(RequestDetailDto source, RequestDetailViewModel dest)
        {
            dest.ApplicantInfo.Address.Value = source.Applicant.Address;
            dest.ApplicantInfo.Name.Value = source.Applicant.Name;
            dest.ApplicantInfo.Xin.Value = source.Applicant.Xin;
            dest.ApplicantInfo.BirthDate.Value = source.Applicant.BirthDate;
            dest.ApplicantInfo.Email.Value = source.Applicant.Email;
            dest.ApplicantInfo.Phone.Value = source.Applicant.Phone;

            dest.ChildInfo.Name.Value = source.Child.Name;
            dest.ChildInfo.Xin.Value = source.Child.Xin;
            dest.ChildInfo.BirthDate.Value = source.Child.BirthDate;
            dest.ChildInfo.PrivilageQueueNumber.Value = source.Child.PrivilageQueueNumber;
            dest.ChildInfo.ActualQueueNumber.Value = source.Child.ActualQueueNumber;
            // Only the exact string "ru-Ru" selects the Ru name, because string equality is
            // ordinal and case-sensitive; any other culture value, including "ru-RU", falls back
            // to the Kk name.
            dest.ChildInfo.PrivilageType.Value = GlobalSettingsHelper.Instance.CurrentCulture == "ru-Ru" ? source.Child.Privilage.Ru : source.Child.Privilage.Kk;

            dest.RequestInfo.AddittionalEmail.Value = source.Request.AddittionalEmail;
            dest.RequestInfo.AddittionalPhone.Value = source.Request.AddittionalPhone;
            dest.RequestInfo.ConNumber.Value = source.Request.ConNumber;
            // The custom pattern drops the time of day, leaving a two-digit day, two-digit month
            // and four-digit year separated by dots.
            dest.RequestInfo.CreationDateTime.Value = source.Request.CreationDateTime.ToString("dd.MM.yyyy");
            dest.RequestInfo.PepNumber.Value = source.Request.PepNumber;
            dest.RequestInfo.RequestNumber.Value = source.Request.RequestNumber;
            dest.RequestInfo.State.Value = GlobalSettingsHelper.Instance.CurrentCulture == "ru-Ru" ? source.Request.State.Ru : source.Request.State.Kk;
            dest.RequestInfo.Status.Value = GlobalSettingsHelper.Instance.CurrentCulture == "ru-Ru" ? source.Request.StateInQueue.Ru : source.Request.StateInQueue.Kk;
            dest.RequestInfo.StateDateTime.Value = source.Request.StateDateTime.ToString("dd.MM.yyyy");
            foreach(var state in source.States.History)
            {
                // The states wrapper is created on the first history entry, so an empty history
                // leaves it untouched, possibly null.
                if (dest.RequestInfo.States.Value == null)
                {
                    dest.RequestInfo.States.Value = new StateInfoViewModel();
                }
                dest.RequestInfo.States.Value.States.Add(new RequestHistoryModel()
                {
                    DateTime = state.DateTime,
                    State = state.State,
                    StepName = state.State
                });
            }

            // Clearing first means that filling the same view model again does not duplicate
            // documents.
            dest.Attachments.Clear();

            // Common documents are marked IsOutput = true and additional ones false; in the merged
            // list this flag is the only field that tells the two kinds apart.
            foreach(RequestDocument item in source.Documents.CommonDocuments)
            {
                dest.Attachments.Add(new Attachment()
                {
                    Id = item.Id,
                    Title = item.Title,
                    RequestNumber = item.RequestNumber,
                    CreationDate = item.CreationDate,
                    Service = item.Service,
                    IsOutput = true
                });
            }

            foreach (RequestAttachmentModel item in source.Documents.AddittionalDocuments)
            {
                dest.Attachments.Add(new Attachment()
                {
                    Id = item.Id,
                    Title = item.Title,
                    RequestNumber = item.RequestNumber,
                    CreationDate = item.CreationDate,
                    Service = item.Service,
                    IsOutput = false
                });
            }
        }
    }
}
