/*
 * Contracts for the arrivals and departures screen, split into view, data presenter, input
 * presenter, output presenter, interactor and router roles. Interactor methods return void, so
 * their results can only come back through the output presenter's EndedWithSuccess and
 * EndedWithError callbacks, which carry either models or a DataException. The data presenter holds
 * the observable list of travel headers that the view shows.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using IMSCoreLib;
using IMSCoreLib.Models;

namespace IMSClient
{
    public interface IArrDepDataPresenter
    {
        ObservableCollection<TravelDocHeadModel> ArrDep { get; set; }
    }

    public interface IArrDepInputActionPresenter
    {
        void ActionGetArrivals(int data);
        void ActionGetDepartures(int data);
        void ActionGoBack();
        void GoToSettingsPage();
        void ActionGoToTravel(long idViaggio, EN_ARRDEP arrDep);
        void ActionGoToTravelPageByLabel(string label);
    }
    public interface IArrDepInteractor
    {
        /// <summary>
        /// Unlike the input actions, the interactor calls take an idMag value alongside the date.
        /// </summary>
        void GetArrivals(int data, string idMag);
        void GetDepartures(int data, string idMag);
        /// <summary>
        /// Takes the arrival/departure direction explicitly, whereas ActionGoToTravelPageByLabel
        /// passes only the label.
        /// </summary>
        void GetTravelByLabel(string label, EN_ARRDEP arrdep);
    }

    public interface IArrDepOutputActionPresenter
    {
        void ActionGetArrivalsEndedWithSuccess(List<TravelDocHeadModel> arrivals);
        void ActionGetDeparturesEndedWithSuccess(List<TravelDocHeadModel> departures);
        void ActionGetArrivalsEndedWithError(DataException e);
        void ActionGetDeparturesEndedWithError(DataException e);
        void ActionGetTravelByLabelEndedWithSuccess(TravelDocHeadModel travelHead);
        void ActionGetTravelByLabelEndedWithError(DataException e);
    }

    public interface IArrDepRouter
    {
        void ShowMessageError(string message);
        void ShowMessage(string message);
        void GoToHomePage();
        void GoToSettingsPage();
        void ActionGoToTravel(long idViaggio, EN_ARRDEP arrDep);
        void GoBack();
    }

    public interface IArrDepView
    {
        ArrDepPage CurrentPage { get; }
        void Refresh();
    }
}
