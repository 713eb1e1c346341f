using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using IMSClient.Resources.Strings;

using IMSCoreLib;
using IMSCoreLib.Models;

using xColors = Xamarin.Forms.Color;
using ORM = IMSCoreLib.Controllers.OnlineRequestsManager;
using RENVEVIAResolvers = IMSClient.MobileFunctions.RENVEVIA;
using RENVEVIAOutModels = DalraRel.OutModels;
using AppLib = IMSClient.MobileFunctions.AppLib;
using SIGEILib = IMSClient.MobileFunctions.DALDARENIntermodale;

using IMSClient.MobileFunctions.Garvevia;

namespace IMSClient
{
    [QueryProperty(nameof(IDViaggio), "IDViaggio")]
    [QueryProperty(nameof(IDDettViaggio), "IDDettViaggio")]
    [QueryProperty(nameof(Label), "Label")]
    [QueryProperty(nameof(StrArrDep), "ArrDep")]

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TravelPage : ContentBasePage
    {}
}
