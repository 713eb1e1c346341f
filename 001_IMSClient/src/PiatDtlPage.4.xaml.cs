using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using IMSCoreLib;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IMSClient.Logic.RigheCar.ViewModel;


namespace IMSClient
{
 [QueryProperty(nameof(IDMandante), nameof(IDMandante))]
 [QueryProperty(nameof(DateRif), nameof(DateRif))]
 [XamlCompilation(XamlCompilationOptions.Compile)]
 public partial class PiatDtlPage : ContentBasePage
 {
 }
}
