/*
 * Holds a request's attachments for a list and fetches one attachment's content as a string.
 * GetFile picks one of four URL templates from the global kindergarten flag and the attachment's
 * IsOutput flag. It fills the template with the attachment Id and RequestId, then sends a GET with
 * auth and region headers through the IRestClient from DependencyService. RequestId must be set
 * before GetFile is called. Attachment is the plain data shape of each entry.
 */
using PriviRex.Basics;
using PriviRex.Helpers;
using PriviRex.Services;
using DTO;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace PriviRex.ViewModels
{
    public class AttachmentViewModel : BaseViewModel
    {
        public ObservableCollection<Attachment> Attachments { get; set; }
        public long RequestId { get; set; }

        /// <summary>
        /// Built once when the view model is created, so these headers keep the token and region id
        /// current at that moment.
        /// </summary>
        private Dictionary<string, string> _defaultHeaders = new Dictionary<string, string>
        {
            { "Authorization", $"Bearer {GlobalSettingsHelper.Instance.AuthToken}" },
            { "Region", $"{GlobalSettingsHelper.Instance.ApplicantRegionId}" }
        };

        public AttachmentViewModel(INavigation navigation, INotifier notifier)
            : base(navigation, notifier)
        {
            Attachments = new ObservableCollection<Attachment>();
        }

        public void SetAttachments(ObservableCollection<Attachment> attachments)
        {
            // Items are appended without clearing, so calling this twice lists every attachment
            // twice.
            attachments.ForEach(item =>
            {
                Attachments.Add(item);
            });
        }

        public async Task<string> GetFile(Attachment attachment)
        {
            string api;
            if (GlobalSettingsHelper.Instance.IsKindergarten)
            {
                // Kindergarten requests use the _Kindergarden endpoints and all others the _School
                // ones, each split into output and input documents.
                api = attachment.IsOutput ? API_URL.GetOutputDocuments_Kindergarden : API_URL.GetInputDocuments_Kindergarden;
            }
            else
            {
                api = attachment.IsOutput ? API_URL.GetOutputDocuments_School : API_URL.GetInputDocuments_School;
            }
            
            // string.Format puts attachment.Id into placeholder {0} and RequestId into {1} of the
            // chosen template.
            string url = string.Format(api, attachment.Id, RequestId);

            SimpleResponse<string> json = await Xamarin.Forms.DependencyService.Resolve<IRestClient>()
                .SendAsync<SimpleResponse<string>>(url, HttpMethod.Get, _defaultHeaders);
            
            // An empty Data string is turned into null, so callers only need to check for null.
            if (!string.IsNullOrEmpty(json.Data)) {
                return json.Data;
            }
            return null;
        }
    }

    /// <summary>
    /// Flat data shape for one attachment entry; CreationDate is kept as a string, not a date.
    /// </summary>
    public class Attachment
    {
        public Int64 Id { get; set; }
        public string RequestNumber { get; set; }
        public Int64 Type { get; set; }
        public bool IsOutput { get; set; }
        public bool Generated { get; set; }
        public string Title { get; set; }
        public string Service { get; set; }
        public string CreationDate { get; set; }
    }
}
