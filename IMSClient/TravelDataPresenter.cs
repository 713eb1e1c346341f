/*
 * Contracts for the travel screen. A travel can be fetched by travel id, by detail id with
 * onlyDett, or by label, always for one direction, and each interactor variant adds an idMag.
 * Results come back through the output presenter with header, rows and label states, and each
 * confirmation callback also carries the direction.
 */
using IMSCoreLib;
using IMSCoreLib.Models;
using System.Collections.Generic;

namespace IMSClient
{
    public interface ITravelDataPresenter
    {
        TravelViewModel Travel { get; set; }
       
    }

    public interface ITravelInputActionPresenter
    {
        void ActionGetTravel(long idViaggio, EN_ARRDEP arrDep);
        /// <summary>
        /// In this overload the long is a detail id, not the idViaggio of the two-parameter form.
        /// </summary>
        void ActionGetTravel(long idDettViaggio, bool onlyDett, EN_ARRDEP arrDep);
        void ActionGetTravel(string label, bool onlyDett, EN_ARRDEP arrDep);
        /// <summary>
        /// Returns a Task, unlike the other actions, and the router's GoToRowOpePage for it yields
        /// a bool.
        /// </summary>
        System.Threading.Tasks.Task ActionGoToRowConfirmPage(TravelRowViewModel travelRow);
        void ActionGoBack();
        void ActionConfirmLabelAndDoc(string label, EN_ARRDEP arrDep);
        void ActionConfirmLabel(string label, EN_ARRDEP arrDep);

    }
    public interface ITravelInteractor
    {
        void GetTravel(long idViaggio, EN_ARRDEP arrDep, string idMag);
        void GetTravel(long idDettViaggio, bool onlyDett, EN_ARRDEP arrDep, string idMag);
        void GetTravel(string label, bool onlyDett, EN_ARRDEP arrDep, string idMag);
        void ConfirmLabelAndDoc(string label, TravelViewModel travel, EN_ARRDEP arrDep);
        void ConfirmLabel(string label, TravelViewModel travel, EN_ARRDEP arrDep);
        /// <summary>
        /// Confirms a document by id alone, without a label; the result arrives through
        /// ActionConfirmDocEndedWithSuccess or ActionConfirmDocEndedWithError.
        /// </summary>
        void ConfirmDoc(long idDocumento, EN_ARRDEP arrDep);
    }

    public interface ITravelOutputActionPresenter
    {
        void ActionGetTravelEndedWithSuccess(TravelDocHeadModel travel, List<TravelDocModel> travelRows, List<DalraRel.LabelState> labels, EN_ARRDEP arrdep);
        void ActionGetTravelEndedWithError(DataException e);
        void ActionConfirmLabelAndDocEndedWithSuccess(EN_ARRDEP arrdep);
        /// <summary>
        /// Carries the updated label states together with the tot and totDone counts and the
        /// confirmedNow flag.
        /// </summary>
        void ActionConfirmLabelEndedWithSuccess(string idRifEtichetta, int tot, int totDone, List<LabelStateModel> labelStates, EN_ARRDEP arrDep, bool confirmedNow);
        void ActionConfirmLabelEndedWithError(DataException e, EN_ARRDEP arrDep);
        void ActionConfirmDocEndedWithSuccess(EN_ARRDEP arrDep);
        void ActionConfirmDocEndedWithError(DataException e, EN_ARRDEP arrdep);
    }

    public interface ITravelRouter
    {
        void ShowMessageError(string message);
        void GoToHomePage();
        void GoToSettingsPage();
        System.Threading.Tasks.Task<bool> GoToRowOpePage(TravelRowViewModel travelRow, TravelViewModel travel);
        void GoBack();
    }

    public interface ITravelView
    {
        TravelPage CurrentPage { get; }
        void Refresh();
        void ReloadTravel();
    }
}
