/*
 * Forwards the login view model unchanged to the injected ILoginDataService and returns its
 * pending Outcome; after the parameterless constructor there is no service to call.
 */
using System.Threading.Tasks;
using IMSCoreLib.ModelsReq;

namespace IMSClient
{
    public class LoginDataService
    {
        ILoginDataService _loginService;

        public LoginDataService() { }

        public LoginDataService(ILoginDataService loginService)
        {
            _loginService = loginService;
        }

        public Task<Outcome<LoginModelResponse, LoginException>> DoLogin(LoginViewModel loginAuthModel)
        {
            return _loginService.DoLogin(loginAuthModel);
        }
    }
}
