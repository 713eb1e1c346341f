/*
 * Holds one HTTP Client per remote area, and the data services built on them, behind a lazily
 * created singleton. Each service owns its own Client, so cancelling one service's request leaves
 * the others running.
 */
using IMSClient.Server.Client;

namespace IMSClient
{
    public class RemoteDataManager
    {
        private static RemoteDataManager instance;
        public LoginDataService LoginDataService { get; private set; }
        public DocDataService DocDataService { get; private set; }
        public UtlDataService UtlDataService { get; private set; }
        Client lc { get; set; }
        Client dc { get; set; }
        Client ac { get; set; }
        Client uc { get; set; }


        /// <summary>
        /// Cancels the current token of each of the four clients, including ac, which no service
        /// here is built on.
        /// </summary>
        public void DismissAll()
        {
            lc.DismissRequest();
            dc.DismissRequest();
            ac.DismissRequest();
            uc.DismissRequest();
        }

        /// <summary>
        /// Cancels only the document service's pending request.
        /// </summary>
        public void DismissDocService()
        {
            dc.DismissRequest();
        }


        private RemoteDataManager()
        {
            lc = new Client();
            dc = new Client();
            ac = new Client();
            uc = new Client();

            LoginDataService = new LoginDataService(new LoginRemote(lc));
            DocDataService = new DocDataService(new DocRemote(dc));
            UtlDataService = new UtlDataService(new UtlRemote(uc));
        }

        /// <summary>
        /// Replaces the singleton with new clients and services, without cancelling requests still
        /// running on the old ones.
        /// </summary>
        public static void NewInstance()
        {
            instance = new RemoteDataManager();
        }

        #region Singleton implementation
        public static RemoteDataManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new RemoteDataManager();
                }
                return instance;
            }
        }
        #endregion
    }
}
