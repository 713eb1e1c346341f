/*
 * Empty view model; the presenter creates one but keeps its screen state on itself.
 */
namespace IMSClient
{
    public class ArrDepViewModel
    {
        public ArrDepViewModel()
        {

        }
    }
}
