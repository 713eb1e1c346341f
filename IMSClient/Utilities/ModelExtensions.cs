using IMSCoreLib.ModelsReq;

namespace IMSClient.Utilities
{
    public static class ModelExtensions
    {
        /// <summary>
        /// Stamps the request with the current depot, user id and username from the session;
        /// returns the same instance for chaining.
        /// </summary>
        public static BaseActionModelRequest Init(this BaseActionModelRequest req)
        {
            req.IDDeposito = SessionManager.Instance.CurrentMag.IDDeposito;
            req.IDUser = SessionManager.Instance.UserId;
            req.Username = SessionManager.Instance.Username;

            return req;
        }


        /// <summary>
        /// The DalraRel request carries no depot, so only the user fields are set here.
        /// </summary>
        public static DalraRel.BaseActionModelRequest Init(this DalraRel.BaseActionModelRequest req)
        {
            req.IdUser = SessionManager.Instance.UserId;
            req.Username = SessionManager.Instance.Username;

            return req;
        }

    }
}
