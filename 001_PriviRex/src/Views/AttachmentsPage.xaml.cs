/*
 * Shows a list of attachments and opens the tapped one in a popup. The constructor that takes
 * attachments builds an AttachmentViewModel first. In kindergarten mode it may replace each
 * Russian title with its Kazakh equivalent before handing the list to the view model and loading
 * the XAML. Tapping an item asks the view model for a file path, then pushes a ShowFileModal popup
 * with it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PriviRex.Basics;
using PriviRex.Helpers;
using PriviRex.ViewModels;
using PriviRex.Views.Dialogs;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace PriviRex.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AttachmentsPage {
        /// <summary>
        /// Set only by the constructor that takes attachments, so it stays null after the
        /// parameterless one.
        /// </summary>
        public AttachmentViewModel viewModel;
        
        public AttachmentsPage() { InitializeComponent(); }
        public AttachmentsPage(ObservableCollection<Attachment> attachments) {
            var notifier = new DisplayAlertNotifier(this);
            // The notifier receives this page, and the view model becomes the binding context
            // before InitializeComponent runs.
            BindingContext = viewModel=new AttachmentViewModel(Navigation, notifier);
            if (GlobalSettingsHelper.Instance.IsKindergarten) {
                var isRu = GlobalSettingsHelper.Instance.CurrentCulture == "ru-Ru";
                var dictionary = new Dictionary<string, string> {
                    { "Направление в мини-центры", "Миниорталықтарға жолдама" },
                    { "Карточка ребёнка", "Баланың карточкасы" },
                    { "Направление в ДДО", "БМҰ-ға жолдама" },
                    { "Направление в частный ДДО", "Жеке БМҰ-ға жолдама" },
                    { "Регистрация ребенка в книге учета", "Баланы есепке алу кітабында тіркеу" },
                    { "Извещение о снятии с очереди", "Кезектен алу туралы хабарлама" },
                    { "Заявление о снятии с очереди", "Кезектен алуға өтініш" },
                    { "Направление в детский сад поселкового типа", "Ауылдық үлгідегі балабақшаға жолдама" },
                    { "Уведомление об отказе", "Бас тарту туралы хабарлама" },
                    { "Извещение о приеме документов", "Құжаттарды қабылдау туралы хабарлама" },
                    { "Уведомление об ошибке", "Қате туралы хабарлама" },
                    { "Мотивированный отказ", "Дәлелді бас тарту" },
                    { "Постановка в очередь", "Кезекке қою" },
                    { "Уведомление о регистрации", "Тіркеу туралы хабарлама" },
                    { "Извещение о завершении оказания услуги", "Қызмет көрсетудің аяқталғандығы туралы xабарлама" },
                    { "Направление в детский сад корреционного типа", "Түзету типіндегі балабақшаға жолдама" },
                    { "Извещение об убытии", "Кетуі туралы хабарлама" },
                };
                // Titles are translated only when the culture string is not exactly "ru-Ru".
                if (!isRu)
                    try {
                        // Titles are replaced in list order. The first title missing from the
                        // dictionary throws KeyNotFoundException, which stops the loop. Earlier
                        // items stay translated and that item and later ones keep their Russian
                        // titles.
                        attachments.ForEach(o => o.Title = dictionary[o.Title]);
                    }
                    catch (Exception) {
                        // ignored
                    }
            }
            viewModel.Attachments = attachments;
            InitializeComponent();
        }
        
        private async void ApplicationLogListView_OnItemTapped(object sender, ItemTappedEventArgs e) {
            var item = e.Item as Attachment;
            if (item != null) {
                // The item's IsOutput flag is passed to the modal along with the path. Taps on
                // items that are not an Attachment do nothing.
                var filePath = await viewModel.GetFile(item);
                await PopupNavigation.Instance.PushAsync(new ShowFileModal(filePath, item.IsOutput));
            }
        }
    }
}
