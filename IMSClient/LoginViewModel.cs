/*
 * Holds the credentials typed on the login form and builds the request from them, adding the
 * device id and device info from SessionManager.
 */
using IMSClient.Managers;
using IMSCoreLib.Models;
using IMSCoreLib.ModelsReq;

namespace IMSClient
{
    public class LoginViewModel
    {
        public string Pin { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }

        public string Token { get; set; }
        /// <summary>
        /// Only the user name and password go into the request; Token is not sent.
        /// </summary>
        public LoginModelRequest GenerateLoginRequest()
        {
            return new LoginModelRequest { UserName = this.UserName, Password = this.Password, DeviceID = SessionManager.DeviceID, DeviceInfo = SessionManager.DeviceInfo };
        }

    }
}
