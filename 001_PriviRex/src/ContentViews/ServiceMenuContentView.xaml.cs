/*
 * A menu ContentView whose code-behind only declares bindable properties for a host to bind, and
 * loads its XAML layout. These are three commands for apply, show-journal and search-queue
 * actions, plus an IsKindergarten flag.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace PriviRex.ContentViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ServiceMenu : ContentView
    {
        /// <summary>
        /// Registered TwoWay with a null default, so no action is available until the host binds a
        /// command.
        /// </summary>
        public static readonly BindableProperty ApplyCommandProperty = BindableProperty.Create("ApplyCommand",
            typeof(Command),
            typeof(ServiceMenu),
            null,
            BindingMode.TwoWay);

        public Command ApplyCommand
        {
            get { return (Command)GetValue(ApplyCommandProperty); }
            set { SetValue(ApplyCommandProperty, value); }
        }


        public static readonly BindableProperty ShowJournalCommandProperty = BindableProperty.Create("ShowJournalCommand",
            typeof(Command),
            typeof(ServiceMenu),
            null,
            BindingMode.TwoWay);

        public Command ShowJournalCommand
        {
            get { return (Command)GetValue(ShowJournalCommandProperty); }
            set { SetValue(ShowJournalCommandProperty, value); }
        }

        public static readonly BindableProperty SearchQueueCommandProperty = BindableProperty.Create("SearchQueueCommand",
            typeof(Command),
            typeof(ServiceMenu),
            null,
            BindingMode.TwoWay);

        public Command SearchQueueCommand
        {
            get { return (Command)GetValue(SearchQueueCommandProperty); }
            set { SetValue(SearchQueueCommandProperty, value); }
        }


        /// <summary>
        /// The code-behind stores this flag but never reads it; anything it affects has to come
        /// from bindings in the XAML.
        /// </summary>
        public static readonly BindableProperty IsKindergartenProperty = BindableProperty.Create("IsKindergarten",
            typeof(bool),
            typeof(ServiceMenu),
            null,
            BindingMode.TwoWay);

        public bool IsKindergarten
        {
            get { return (bool)GetValue(IsKindergartenProperty); }
            set { SetValue(IsKindergartenProperty, value); }
        }


        public ServiceMenu ()
		{
			// Builds the XAML visual tree; the XamlCompilation attribute has that XAML compiled at
			// build time rather than parsed at run time.
			InitializeComponent ();
		}
    }
}
