/*
 * Contracts for the settings screen. The input presenter handles the server check, data deletion,
 * barcode reset, app update and the download page, and the interactor performs the check, delete
 * and reset. Only the server check reports back through the output presenter; ResetBarcode returns
 * its Outcome directly to the caller.
 */
using System;

namespace IMSClient
{

    public interface ISettingsDataPresenter
    {
    }

    public interface ISettingsInputActionPresenter
    {
        void ActionCheckServerStarted();
        void DeleteData();
        void ResetBarcode();
        void GoBack();
        void ActionUpdateApp();

        void ActionOpenDownloadPage();

    }
    public interface ISettingsInteractor
    {
        /// <summary>
        /// serverPort is nullable, so a check can be requested without a port.
        /// </summary>
        void CheckServer(string serverIP, int? serverPort);
        void DeleteData();

        System.Threading.Tasks.Task<Outcome<bool, Exception>> ResetBarcode();
    }

    public interface ISettingsOutputActionPresenter
    {
        
        void ActionCheckServerEndedWithError(Exception e);

        void ActionCheckServerEndedWithSuccess();
    }

    public interface ISettingsRouter
    {
        void GoBack();

        void UpdateApp();
        void OpenDownloadPage();
    }
    public interface ISettingsView
    {
        SettingsPage CurrentPage { get; }
        /// <summary>
        /// The view receives the check result as a ready-made message string.
        /// </summary>
        void CheckServerEnded(string msg);
    }
}
