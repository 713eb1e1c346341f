/*
 * Backs a Xamarin.Forms page whose constructor builds its XAML-declared layout.
 */
using Xamarin.Forms;

using IMSClient.ViewModels;

namespace IMSClient.Views
{
    public partial class AboutPage : ContentPage
    {
        public AboutPage()
        {
            InitializeComponent();
        }
    }
}
