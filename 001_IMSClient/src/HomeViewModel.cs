using IMSClient.Logic;

using IMSCoreLib;
using IMSCoreLib.Interaction;

namespace IMSClient
{
    /// <summary>
    /// Holds no state.
    /// </summary>
    public class HomeViewModel
    {

        public HomeViewModel()
        {
        }

    }
}
