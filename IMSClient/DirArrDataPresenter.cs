/*
 * Contracts for the direct-arrivals screen, split into view, data presenter, input presenter,
 * output presenter, interactor and router roles. Interactor calls return void and deliver results
 * through the output presenter's success and error callbacks. A label lookup resolves to a
 * ManLoadModel, while detail navigation works with a reference date and an idMandante.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using IMSCoreLib.Models;

namespace IMSClient
{
    public interface IDirArrDataPresenter
    {
        ObservableCollection<ManDocHeadModel> DirArr { get; set; }
    }

    public interface IDirArrInputActionPresenter
    {
        void ActionGetArrivals(int data);
        void ActionGoBack();
        void GoToSettingsPage();
        void ActionGoToPiatDetail(int dateRif, int idMandante);
        void ActionGoToPiatDetailByLabel(string label);
    }
    public interface IDirArrInteractor
    {
        /// <summary>
        /// Takes only a date, unlike the arrivals/departures interactor, which also takes idMag.
        /// </summary>
        void GetArrivals(int data);
        void GetMandanteByLabel(string label);
    }

    public interface IDirArrOutputActionPresenter
    {
        void ActionGetArrivalsEndedWithSuccess(List<ManDocHeadModel> arrivals);
        void ActionGetArrivalsEndedWithError(DataException e);
        void ActionGetMandanteByLabelEndedWithSuccess(IMSCoreLib.Models.ManLoadModel mandante);
        void ActionGetMandanteByLabelEndedWithError(DataException e);

    }

    public interface IDirArrRouter
    {
        void ShowMessageError(string message);
        void ShowMessage(string message);
        void GoToHomePage();
        void GoToSettingsPage();
        /// <summary>
        /// Receives the same dateRif and idMandante pair as ActionGoToPiatDetail.
        /// </summary>
        void GoToPiatDetaill(int dateRif, int idMandante);
        void GoBack();
    }

    public interface IDirArrView
    {
        DirArrPage CurrentPage { get; }
        void Refresh();
    }
}
