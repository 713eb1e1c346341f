/*
 * Declares an empty view model class with only a parameterless constructor.
 */
namespace IMSClient
{
    public class DirArrViewModel
    {

        public DirArrViewModel()
        {
        }
    }
}
