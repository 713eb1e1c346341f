
/*
 * Model class with no state, created by HomePresenter.
 */
using IMSCoreLib;

namespace IMSClient
{
    public class HomeViewModel
    {

        public HomeViewModel()
        {
        }

    }
}
