/*
 * Shows a popup that lists documents and lets the user remove them one at a time. The page builds
 * its view model from the passed collection and binds to it. Deleting an entry removes it from the
 * view model's own list, reports it through OnDeleteEvent, and closes the popup once the list is
 * empty.
 */
using PriviRex.Basics;
using PriviRex.Helpers;
using DTO;
using DTO.Constants;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriviRex.Views.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class DocumentListPopup : Rg.Plugins.Popup.Pages.PopupPage
    {
        public DocumentListPopupViewModel ViewModel { get; set; }
        public DocumentListPopup(ObservableRangeCollection<Document> documents)
        {
            InitializeComponent();
            // The same instance is both the binding context and the public ViewModel, so callers
            // subscribe to OnDeleteEvent through this property.
            BindingContext = ViewModel = new DocumentListPopupViewModel(documents, Navigation, new DisplayAlertNotifier(this));
        }

    }

    public class DocumentListPopupViewModel : BaseViewModel
    {
        public ObservableRangeCollection<Document> Documents { get; set; }

        public string Title { get; set; }
        public event OnDeleteEventDelegate OnDeleteEvent;
        public DocumentListPopupViewModel(ObservableRangeCollection<Document> documents, INavigation navigation, INotifier notifier) : base(navigation, notifier)
        {
            Title = documents.Title;
            // Title comes from the incoming collection, while the bound list is a new collection
            // built from it.
            Documents = new ObservableRangeCollection<Document>(documents);
        }

        public ICommand DeleteDocument
        {
            get
            {
                // Each read of this property returns a new Command, and its Document parameter is
                // the item to remove.
                return new Command<Document>(async (document) =>
                {
                    await BusyExecute(async () =>
                    {
                        Documents.Remove(document);
                        OnDeleteEvent.Invoke(this, document);
                        // When the last document is removed, the popup closes itself.
                        if (!Documents.Any())
                        {
                            await PopupNavigation.Instance.PopAsync();

                        }
                    });
                });
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await BusyExecute(async () =>
                    {
                        await PopupNavigation.Instance.PopAsync();
                    });
                });
            }
        }


    }

    public class OnDeleteEventDelegateArgs
    {
        public Document Document { get; set; }
        public DocumentTypeEnum DocumentType { get; set; }
    }
}
