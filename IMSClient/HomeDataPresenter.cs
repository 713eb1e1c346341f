/*
 * Declares the home screen's contracts. User actions come in through the input presenter, printer
 * and magazine-list fetches run in the interactor, and page changes and messages go through the
 * router. The output presenter has a success callback and an error callback for each of the two
 * interactor fetches.
 */
using System.Collections.Generic;
using IMSCoreLib.ModelsReq;

namespace IMSClient
{
    /// <summary>
    /// Home menu actions; navigation goes through IHomeRouter.
    /// </summary>
    public interface IHomeInputActionPresenter
    {
        void Logout();
        void GoToLoginPage();
        void GoToSettingsPage();
        void GoToArrParPage();
        void GoToDirArrPage();
        void ActionGetPrinter();
        void ActionGetMagList();
    }

    public interface IHomeDataPresenter
    {
    }
    /// <summary>
    /// Results come back through IHomeOutputActionPresenter.
    /// </summary>
    public interface IHomeInteractor
    {
        /// <summary>
        /// Returns void, so the result and any DataException must arrive through the matching
        /// ActionGetPrinter callbacks.
        /// </summary>
        void GetPrinter();
        void GetMagList();
        
    }

    public interface IHomeOutputActionPresenter
    {
        void ActionGetPrinterEndedWithSuccess(PrintersModelResponse printerInfo);
        void ActionGetPrinterEndedWithError(DataException e);
        void ActionGetMagListEndedWithSuccess(List<string> magList);
        void ActionGetMagListEndedWithError(DataException e);
    }

    public interface IHomeRouter
    {
        void GoToLoginPage();
        /// <summary>
        /// Message is optional.
        /// </summary>
        void ShowErrorMessage(string message=null);
        void ShowMessage(string message);
        void GoToArrParPage();
        void GoToPickPage();
        void GoToDirArrPage();
        void GoToSettingsPage();

    }
  
    public interface IHomeView
    {
        HomePage CurrentPage { get; }
        /// <summary>
        /// Set-only, so callers can switch the busy state but not read it back.
        /// </summary>
        bool IsBusy { set; }
        void Refresh();
    }
}
