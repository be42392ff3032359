/*
 * Content page whose constructor only loads its compiled XAML layout, with no other code-behind
 * logic.
 */
using Xamarin.Forms.Xaml;

namespace PriviRex.Views.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectSchool : Xamarin.Forms.ContentPage
    {
        public SelectSchool()
        {
            InitializeComponent();
        }
    }
}
