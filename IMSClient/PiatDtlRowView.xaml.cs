using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IMSClient
{
    /// <summary>
    /// One document row of the pallet detail list.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PiatDtlRowView : ContentView
    {
        public PiatDtlRowView()
        {
            InitializeComponent();
        }
    }
}
