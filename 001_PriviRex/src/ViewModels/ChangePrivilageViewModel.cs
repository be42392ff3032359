/*
 * Drives a screen where the user picks a new privilege category for an existing request and
 * attaches photos from the gallery, then sends the change to the server. Construction starts
 * loading the categories the server allows for changing and names each one in Russian or Kazakh.
 * Picked photos are kept as open streams in Attachments. On submit each stream is read whole,
 * Base64-encoded and sent with the chosen value and RequestId in a PUT. The streams are disposed
 * when a photo is removed or after a successful send.
 */
using Plugin.Media;
using PriviRex.Basics;
using PriviRex.Helpers;
using PriviRex.Models;
using PriviRex.Requests;
using PriviRex.Resources;
using PriviRex.Validation;
using PriviRex.Validation.Rules;
using DTO;
using DTO.Constants;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace PriviRex.ViewModels
{
    public class ChangePrivilageViewModel : BaseViewModel
    {
        private readonly INavigation _navigation;
        public ValidatableObject<string> CurrentPrivilage { get; set; }
        public ObservableCollection<BasicPickerModel> Privilages { get; set; }
        public ValidatableObject<BasicPickerModel> SelectedPrivilage { get; set; }
        public ValidatableObject<ObservableCollection<ImageModel>> Attachments { get; set; }

        public long RequestId { get; set; }

        /// <summary>
        /// Field initializers run as the instance is created, so the token and region sent with
        /// every call here are the values held at that moment, not at the time of each request.
        /// </summary>
        private Dictionary<string, string> _defaultHeaders = new Dictionary<string, string>
        {
            {"Authorization", $"Bearer {GlobalSettingsHelper.Instance.AuthToken}"},
            {"Region", GlobalSettingsHelper.Instance.ApplicantRegionId.ToString()}
        };

        public ChangePrivilageViewModel(INavigation navigation, INotifier notifier) : base(navigation, notifier)
        {
            _navigation = navigation;
            SelectedPrivilage = new ValidatableObject<BasicPickerModel>();
            Privilages = new ObservableCollection<BasicPickerModel>();
            Attachments = new ValidatableObject<ObservableCollection<ImageModel>>(new ObservableCollection<ImageModel>());
            // Flags a null selection with the SelectPrivilage message; ValidatePrivilageCommand is
            // what runs this rule from the view.
            SelectedPrivilage.Validations.Add(new AbstractValidationRule<BasicPickerModel>(item => item != null, Resource.SelectPrivilage));
            Attachments.PropertyChanged += (sender, args) =>
            {
                Attachments.Validate();
            };
           
            // The returned task is not awaited, so the constructor returns while the category list
            // is still loading and Privilages fills in later.
            GetAvailablePrivilages();
        }
        /// <summary>
        /// Each read of these expression-bodied properties builds a new Command instance.
        /// </summary>
        public ICommand SelectFilesCommad => new Command(async () => await OpenGallery());
        public ICommand ExecuteChangePrivilageCommand => new Command(async () => await ExecuteChangePrivilage());
        public ICommand CancelDocumentCommand => new Command<ImageModel>(CancelDocument);
        public ICommand ValidatePrivilageCommand => new Command(() => { SelectedPrivilage.Validate(); });


        private async Task OpenGallery()
        {
            if (!CrossMedia.Current.IsPickPhotoSupported)
            {
                Alert(Resource.Error, Resource.GalleryNotAvailable);
                return;
            }
            try
            {
                // A cancelled pick gives null, which is skipped below without an alert; any
                // exception from the picker is shown as the same gallery error.
                var result = await CrossMedia.Current.PickPhotoAsync(new Plugin.Media.Abstractions.PickMediaOptions
                {
                    PhotoSize = Plugin.Media.Abstractions.PhotoSize.Medium
                });
                if (result != null)
                {
                    // The picked stream stays open inside ImageModel until the photo is removed or
                    // the request is sent. It is only read when the request is sent.
                    var image = new ImageModel(result.Path, result.GetStream());
                    Attachments.Value.Add(image);
                }
            }
            catch (Exception)
            {
                Alert(Resource.Error, Resource.GalleryNotAvailable);
            }
        }
        private async Task ExecuteChangePrivilage()
        {
            await BusyExecute(async () =>
            {
                // A missing selection or a negative value is rejected before any request is built.
                if (SelectedPrivilage.Value == null || SelectedPrivilage.Value.Value < 0)
                {
                    Alert(Resource.Error, Resource.NotAllFiledPrivilageFill);
                    return;
                }
                // Value 0 may be sent with no photos, while any other value needs at least one;
                // for example, value 3 with an empty list shows the same alert and stops.
                if (SelectedPrivilage.Value.Value != 0 && Attachments.Value.Count<1)
                {
                    Alert(Resource.Error, Resource.NotAllFiledPrivilageFill);
                    return;
                }
                var restClient = DependencyService.Resolve<IRestClient>();
                // Reads every attached stream now, so all image bytes are held in memory as Base64
                // text inside the request.
                Files[] attachments = ConvertAttachmentToFile();
                ChangePrivilegeRequest request = new ChangePrivilegeRequest
                {
                    Id = RequestId,
                    Privilage = SelectedPrivilage.Value.Value,
                    Files = attachments
                };
                var result = await restClient.SendAsync<SimpleResponse>(API_URL.ChangePrivilage_Uri, HttpMethod.Put, () => request, _defaultHeaders);
                if (!result.IsSuccess)
                {
                    Alert(Resource.Error, result.ErrorText);
                }
                else
                {
                    Alert(Resource.Message, Resource.PrivilageTypeChanged);
                    // Tells subscribers to the OnPrivelegeChanged message, with the current App as
                    // sender, that the change went through.
                    MessagingCenter.Send<App>((App)Application.Current, "OnPrivelegeChanged");
                    // Streams are disposed only on success; after a failed send they stay open and
                    // can be read again on retry, because ReadToEnd puts the stream position back.
                    foreach (var image in Attachments.Value)
                        image.Stream.Dispose();
                    await _navigation.PopAsync();
                }
            });
        }
        /// <summary>
        /// Removes the photo from the list and then disposes its stream, so the image cannot be
        /// sent afterwards.
        /// </summary>
        private void CancelDocument(ImageModel image)
        {
            Attachments.Value.Remove(image);
            image.Stream.Dispose();
        }
        /// <summary>
        /// Builds an array in the same order as Attachments, with each image's whole stream encoded
        /// as Base64 and the fixed MIME type "image".
        /// </summary>
        private Files[] ConvertAttachmentToFile()
        {
            Files[] files = new Files[Attachments.Value.Count];

            for (int i = 0; i < Attachments.Value.Count; i++)
            {
                files[i] = new Files()
                {
                    Content = Convert.ToBase64String(ReadToEnd(Attachments.Value[i].Stream)),
                    Name = Attachments.Value[i].Name,
                    MimeType = "image"
                };
            }

            return files;
        }
        /// <summary>
        /// Reads a stream from its start into one byte array of its exact length, starting with a
        /// 4096-byte buffer and doubling it whenever the buffer fills and at least one more byte
        /// exists.
        /// </summary>
        private static byte[] ReadToEnd(Stream stream)
        {
            long originalPosition = 0;

            // A seekable stream is rewound to 0 so the whole content is read even if it was read
            // before; a stream that cannot seek is read from wherever it currently is.
            if (stream.CanSeek)
            {
                originalPosition = stream.Position;
                stream.Position = 0;
            }

            try
            {
                byte[] readBuffer = new byte[4096];

                int totalBytesRead = 0;
                int bytesRead;

                while ((bytesRead = stream.Read(readBuffer, totalBytesRead, readBuffer.Length - totalBytesRead)) > 0)
                {
                    totalBytesRead += bytesRead;

                    // A full buffer is probed with ReadByte; -1 means the stream ended at exactly
                    // the buffer size, and the next Read, with a count of 0, returns 0 and ends
                    // the loop.
                    if (totalBytesRead == readBuffer.Length)
                    {
                        int nextByte = stream.ReadByte();
                        if (nextByte != -1)
                        {
                            // For a 5000-byte stream, the first 4096 bytes fill the buffer, byte
                            // 4097 comes from ReadByte and goes into a new 8192-byte buffer, and
                            // the next reads add the last 903 bytes.
                            byte[] temp = new byte[readBuffer.Length * 2];
                            Buffer.BlockCopy(readBuffer, 0, temp, 0, readBuffer.Length);
                            Buffer.SetByte(temp, totalBytesRead, (byte)nextByte);
                            readBuffer = temp;
                            totalBytesRead++;
                        }
                    }
                }

                byte[] buffer = readBuffer;
                // Trims the spare space, so the 5000-byte example returns 5000 bytes; an empty
                // stream returns an empty array.
                if (readBuffer.Length != totalBytesRead)
                {
                    buffer = new byte[totalBytesRead];
                    Buffer.BlockCopy(readBuffer, 0, buffer, 0, totalBytesRead);
                }
                return buffer;
            }
            finally
            {
                if (stream.CanSeek)
                {
                    // Restores the earlier position even when reading throws.
                    stream.Position = originalPosition;
                }
            }
        }
        public async Task GetAvailablePrivilages()
        {
            await BusyExecute(async () =>
            {
                // Only the exact culture string "ru-Ru" selects the Ru names; any other culture
                // gets the Kk names.
                bool isRu = GlobalSettingsHelper.Instance.CurrentCulture == "ru-Ru";
                // Only server values among the keys 0 to 4, 6 and 7 have names here; any other
                // value makes the indexer below throw KeyNotFoundException.
                Dictionary<int, LocalizedString> dictionary = new Dictionary<int, LocalizedString>();
                dictionary.Add(0, new LocalizedString { En = "", Ru = "Без льгот", Kk = "Жеңілдіксіз" });
                dictionary.Add(1, new LocalizedString { En = "", Ru = "Льготник", Kk = "Жеңілдік берілген адам" });
                dictionary.Add(2, new LocalizedString { En = "", Ru = "Дети из многодетных семей", Kk = "Көпбалалы отбасы" });
                dictionary.Add(3, new LocalizedString { En = "", Ru = "Дети, законные представители которых являются инвалидами", Kk = "Мүгедектер" });
                dictionary.Add(4, new LocalizedString { En = "", Ru = "Дети военнослужащих или сотрудников специальных государственных органов", Kk = "Әскери қызметкерлердің және арнайы мемлекеттік органдардың қызметкерлерінің балалары" });
                dictionary.Add(6, new LocalizedString { En = "", Ru = "Дети, оставшиеся без попечения родителей и дети-сироты", Kk = "Жетім балалар" });
                dictionary.Add(7, new LocalizedString { En = "", Ru = "Дети с особыми образовательными потребностями", Kk = "Ерекше білім қажеттіліктері бар балалар" });
                var restClient = DependencyService.Resolve<IRestClient>();
                // Asks only for the categories offered for changing an existing privilege.
                var url = string.Format(API_URL.AwaliablePrivilages_Uri, PrivilagePurpose.Changing);
                var result = await restClient.SendAsync<SimpleResponse<DTO.Responses.PrivilageDto[]>>(url, HttpMethod.Get, _defaultHeaders); 
                if (result.IsSuccess)
                {
                    foreach (var item in result.Data)
                    {
                        Privilages.Add(new BasicPickerModel
                        {
                            Value = item.Value,
                            Name = isRu ? dictionary[item.Value].Ru : dictionary[item.Value].Kk
                        });
                    }
                }
                else
                {
                    Alert(Resource.Attention, Resource.NotAwailableYet);
                    // If the categories cannot be loaded, the user is shown a notice and the
                    // screen, pushed on the navigation stack, is popped.
                    await _navigation.PopAsync();
                }
            });
        }
    }
}
