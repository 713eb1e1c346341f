/*
 * Platform hook that downloads an APK from the given URL.
 */
namespace IMSClient.Utilities.DependencyServices
{
    public interface IDownloadAppService
    {
        void DownloadApk(string url);
    }
}
