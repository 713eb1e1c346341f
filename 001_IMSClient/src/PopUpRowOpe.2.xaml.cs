using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Animations;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IMSClient
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopUpRowOpe : PopupPage
    {
        /// <summary>
        /// Code-behind for a PopupPage; opens as an overlay above the current page.
        /// </summary>
        public PopUpRowOpe()
        {
            // Builds the controls from the XAML markup; call before touching named elements.
            InitializeComponent();
        }
    }
}
