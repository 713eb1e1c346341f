using IMSClient.Statics;
using IMSClient.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IMSClient
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [QueryProperty("IDViaggio", "IDViaggio")]
    [QueryProperty("IDDettViaggio", "IDDettViaggio")]
    [QueryProperty("Label", "Label")]
    [QueryProperty("StrArrDep", "ArrDep")]
    public partial class TravelPage : ContentBasePage
    {

    }
}
