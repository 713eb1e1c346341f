/*
 * Wraps an injected IUtlDataService whose interface declares no members; the parameterless
 * constructor leaves it null.
 */
namespace IMSClient
{
    public interface IUtlDataService
    {
    }

    public class UtlDataService
    {
        IUtlDataService _utlService;

        public UtlDataService() { }

        public UtlDataService(IUtlDataService UtlService)
        {
            _utlService = UtlService;
        }
    }
}
