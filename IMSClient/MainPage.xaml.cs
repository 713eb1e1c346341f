/*
 * Main content page whose constructor only loads its XAML-defined layout.
 */
using Xamarin.Forms;
using Xamarin.Essentials;

namespace IMSClient
{
    public partial class MainPage : ContentPage
    {
        public MainPage()
        {
			InitializeComponent();
        }
    }
}
