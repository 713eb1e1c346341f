/*
 * Contracts for the login screen. The user, password and PIN entered live on the data presenter,
 * and the input presenter starts a login with or without biometrics. The interactor's DoLogin
 * returns void, and its result arrives through the output presenter as a UserModel or a
 * LoginException; ILoginDataService instead returns the server outcome directly. Router messages
 * return Tasks so callers can await the dialogs, and LoginErrorQuestion yields a bool answer.
 */
using IMSCoreLib.ModelsReq;
using IMSCoreLib.Models;
using System.Threading.Tasks;

namespace IMSClient
{
    public interface ILoginDataPresenter
    {
        string LoginUserText { get; set; }
        string LoginPasswordText { get; set; }
        string PinText { get; set; }
    }

    public interface ILoginDataService
    {
        Task<Outcome<LoginModelResponse, LoginException>> DoLogin(LoginViewModel loginAuthModel);
    }

    public interface ILoginInputActionPresenter
    {
        void ActionLoginStarted(bool biometric);
        void ActionGoBack();
    }
    public interface ILoginInteractor
    {
        void DoLogin(LoginViewModel loginVM);
        /// <summary>
        /// Returns a Task, unlike DoLogin, so saving can be awaited.
        /// </summary>
        Task SaveSecureData(LoginViewModel viewModel);
    }

    public interface ILoginOutputActionPresenter
    {
        void ActionLoginEndedWithSuccess(UserModel user);
        
        void ActionLoginEndedWithError(LoginException exception);
    }

    public interface ILoginRouter
    {
        Task LoginErrorMessage(LoginException error);
       
        Task LoginErrorMessage(string message);

        Task UserKeyMessage(string message);

        Task<bool> LoginErrorQuestion(string message);

        void LoginSuccessMessage();

        void GoToHomePage();

        void GoToSettingsPage();
        void GoBack();

    }
    public interface ILoginView
    {
        LoginPage CurrentPage { get; }
        void EnableLogin();
    }
}
