/*
 * Loads a travel (a header plus document rows) from the remote document service and confirms
 * labels and documents on it. Every result goes only to the ITravelOutputActionPresenter given to
 * the constructor. The public methods are async void, so callers cannot await them and learn of
 * the result only through the presenter's Ended callbacks. A travel is looked up by id or by a
 * scanned label, then given label states fetched through the labels manager. ConfirmLabel marks
 * one label CON and reports the counts of confirmed labels; the presenter uses these counts to
 * decide whether to call ConfirmDoc next.
 */
namespace IMSClient
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using IMSClient.Helpers;
    using IMSClient.Managers;
    using IMSCoreLib;
    using IMSCoreLib.Models;
    using IMSCoreLib.ModelsReq;
    using Xamarin.Essentials;

    public class TravelInteractor : ITravelInteractor
    {
        ITravelOutputActionPresenter _presenter;

        /// <summary>
        /// Read again on each use, so it always returns the current LabelsManager.Instance.
        /// </summary>
        private LabelsManager LBL { get => LabelsManager.Instance; }

        public TravelInteractor(ITravelOutputActionPresenter presenter)
        {
            _presenter = presenter;
        }

        public async void GetTravel(long idViaggio, EN_ARRDEP arrDep, string idMag)
        {
            await GetTravel(idViaggio, null, null, false, arrDep, idMag);
        }

        public async void GetTravel(long idDettViaggio, bool onlyDett, EN_ARRDEP arrDep, string idMag)
        {
            await GetTravel(null, idDettViaggio, null, onlyDett, arrDep, idMag);
        }

        public async void GetTravel(string label, bool onlyDett, EN_ARRDEP arrDep, string idMag)
        {
            await GetTravel(null, null, label, onlyDett, arrDep, idMag);
        }

        /// <summary>
        /// Checks the network first, then looks up by idViaggio; a label is used only when no id is
        /// given, so the id wins when both are set.
        /// </summary>
        private async Task GetTravel(long? idViaggio, long? idDettViaggio, string label, bool onlyDett, EN_ARRDEP arrDep, string idMag)
        {
            if (Connectivity.NetworkAccess == NetworkAccess.None) {
                // With no network the service is never called and a nointernet error is reported.
                _presenter.ActionGetTravelEndedWithError(new DataException(DataException.Types.nointernet));
            }
            else {
                try {
                    var docDataService = RemoteDataManager.Instance.DocDataService;
                    Outcome<TravelModelResponse, DataException> result = null;
                    if (idViaggio != null) {
                        result = await docDataService.GetTravel((long)idViaggio, arrDep);
                    }
                    else if (!string.IsNullOrWhiteSpace(label)) {
                        // The scanned label is turned into a reference id. When it has none,
                        // result stays null and the method ends in the invalidData report below.
                        string idRif = LabelModel.GetIDRiferimento(label);
                        if (idRif != null) {
                            result = await docDataService.GetTravel(idRif.ToLong(true), arrDep);
                        }
                    }
                    if (result != null) {
                        switch (result.Event) {
                            case OutcomeEvents.success:
                                // A success that carries no element is still reported as an error.
                                if (result.Element == null) {
                                    _presenter.ActionGetTravelEndedWithError(new DataException(DataException.Types.generic, "Dati errati!"));
                                }
                                else {
                                    // Stays null when the travel has no rows or the label request
                                    // does not succeed. The travel is still reported as a success,
                                    // because label states are optional.
                                    List<DalraRel.LabelState> labels = null;
                                    if (result.Element.TravelRows != null && result.Element.TravelRows.Count > 0) {
                                        // One request carries the reference ids of all rows as
                                        // strings, null for rows without one, and arrDep is
                                        // converted with GetRenveviaARRDEP.
                                        var labelsResp = await LBL.GetLabels(result.Element.TravelRows.Select(p => p.IDRifEtichetta?.ToString()).ToList(), arrDep.GetRenveviaARRDEP());
                                        if (labelsResp != null && labelsResp.Event == OutcomeEvents.success) {
                                            labels = labelsResp.Element.Labels;
                                        }
                                    }
                                    _presenter.ActionGetTravelEndedWithSuccess(result.Element.Travel, result.Element.TravelRows, labels, arrDep);
                                }
                                break;
                            case OutcomeEvents.error:
                                // Canceled errors are not tracked, but they still go to the
                                // presenter, which decides how to handle them.
                                if (result.Error.Type != DataException.Types.canceled) {
                                    App.TrackError(result.Error, nameof(GetTravel));
                                }
                                _presenter.ActionGetTravelEndedWithError(result.Error);
                                break;
                        }
                    }
                    else {
                        // Reached when there is no id and no label that yields a reference id.
                        _presenter.ActionGetTravelEndedWithError(new DataException(DataException.Types.invalidData));
                    }
                }
                catch (Exception ex) {
                    // Any exception, including one thrown by the label lookup, becomes a generic
                    // error that carries the exception message.
                    _presenter.ActionGetTravelEndedWithError(new DataException(DataException.Types.generic, ex.Message));
                }
            }
        }

        /// <summary>
        /// Uses the first row whose labels contain the scanned code exactly, with no CR/LF
        /// stripping, and confirms the label together with that row's document through
        /// ConfirmManager. Every success other than LABEL_CONFIRMED_DOC_NOT_CONFIRMED counts as
        /// full success.
        /// </summary>
        public async void ConfirmLabelAndDoc(string label, TravelViewModel travel, EN_ARRDEP arrDep)
        {
            try {
                TravelRowViewModel row = null;
                // Rows and Labels are read without null checks; a null throws and is reported as
                // "Errore" by the catch.
                foreach (var trv in travel.Rows) {
                    if (trv.Labels.Select(p => p.IDLabel).Contains(label)) {
                        row = trv;
                        break;
                    }
                }
                if (row != null) {
                    var resp = await ConfirmManager.Instance.ConfirmLabel(label, arrDep, row.IDDocumento, false);
                    if (resp.Event == OutcomeEvents.success) {
                        if (resp.Element == EN_CONFIRM_RESPONSE.LABEL_CONFIRMED_DOC_NOT_CONFIRMED) {
                            _presenter.ActionConfirmLabelEndedWithError(new DataException(DataException.Types.generic, "Problema nella conferma, riprovare!"), arrDep);
                        }
                        else {
                            _presenter.ActionConfirmLabelAndDocEndedWithSuccess(arrDep);
                        }
                    }
                    else {
                        // Any outcome that is not success is replaced by a generic message, so the
                        // original error type, including canceled, does not reach the presenter.
                        _presenter.ActionConfirmLabelEndedWithError(new DataException(DataException.Types.generic, "Errore conferma!"), arrDep);
                    }
                }
                else {
                    _presenter.ActionConfirmLabelEndedWithError(new DataException(DataException.Types.generic, "Barcode non valido!"), arrDep);
                }
            }
            catch (Exception e) {
                // The presenter is told before the error is tracked, so the page leaves its busy
                // state even if tracking fails.
                _presenter.ActionConfirmLabelEndedWithError(new DataException(DataException.Types.generic, "Errore"), arrDep);
                App.TrackError(e, nameof(ConfirmLabelAndDoc));
            }
        }

        public async void ConfirmLabel(string label, TravelViewModel travel, EN_ARRDEP arrDep)
        {
            try {
                TravelRowViewModel row = null;
                // Scanners may append CR/LF; they are stripped before the match against the row
                // labels.
                label = label.Replace("\r", "").Replace("\n", "");
                foreach (var trv in travel.Rows) {
                    if (trv.Labels.Select(p => p.IDLabel).Contains(label)) {
                        row = trv;
                        break;
                    }
                }
                if (row != null) {
                    // Sets the label to CON on the server for the current session deposit, with
                    // the direction converted with GetRenveviaARRDEP.
                    var resp = await LabelsManager.Instance.SetLabelState(label, SessionManager.Instance.CurrentMag.IDDeposito, arrDep.GetRenveviaARRDEP(), DalraRel.EN_LABEL_STATE.CON);
                    if (resp.Event == OutcomeEvents.success) {
                        // The call went through but the server refused; its message, if any, is
                        // appended to the error text.
                        if (resp.Element.Success) {
                            var labelStatesResp = resp.Element.LabelStates;
                            var tot = 0;
                            var done = 0;
                            if (labelStatesResp != null) {
                                // tot and done count every label state returned by the server,
                                // e.g. 4 returned with 3 CON gives tot 4 and done 3.
                                tot = labelStatesResp.Count();
                                done = labelStatesResp.Where(l => l.State == DalraRel.EN_LABEL_STATE.CON).Count();
                            }
                            // Converted with the same GetImsLblState mapping the presenter uses
                            // when loading; when no states come back, the list stays empty and tot
                            // and done stay 0.
                            var labelStates = new List<LabelStateModel>();
                            labelStatesResp?.ForEach(l =>
                           {
                               labelStates.Add(new LabelStateModel()
                               {
                                   IDLabel = l.IDLabel,
                                   IDRif = l.IDRif,
                                   State = l.State.GetImsLblState()
                               });
                           });
                            // The last flag is true only when the label was not already CON
                            // before this call, which the presenter uses to tell a new
                            // confirmation from a repeated scan.
                            _presenter.ActionConfirmLabelEndedWithSuccess(resp.Element.IDRifEtichetta, tot, done, labelStates, arrDep, resp.Element.LabelStateBefore != DalraRel.EN_LABEL_STATE.CON);
                        }
                        else {
                            _presenter.ActionConfirmLabelEndedWithError(new DataException(DataException.Types.generic, "Errore conferma! " + resp.Element?.Message), arrDep);
                        }
                    }
                    else {
                        // The transport error is passed on unchanged, so a canceled error reaches
                        // the presenter, which reloads the travel.
                        _presenter.ActionConfirmLabelEndedWithError(resp.Error, arrDep);
                    }
                }
                else {
                    _presenter.ActionConfirmLabelEndedWithError(new DataException(DataException.Types.generic, "Barcode non valido!"), arrDep);
                }
            }
            catch (Exception e) {
                _presenter.ActionConfirmLabelEndedWithError(new DataException(DataException.Types.generic, "Errore"), arrDep);
                App.TrackError(e, nameof(ConfirmLabel));
            }

        }

        /// <summary>
        /// Confirms the whole document once its labels are done; it follows the same network check
        /// and outcome handling as the travel load.
        /// </summary>
        public async void ConfirmDoc(long idDocumento, EN_ARRDEP arrdep)
        {
            if (Connectivity.NetworkAccess == NetworkAccess.None) {
                _presenter.ActionConfirmDocEndedWithError(new DataException(DataException.Types.nointernet), arrdep);
            }
            else {
                try {
                    var result = await RemoteDataManager.Instance.DocDataService.ConfirmDoc(idDocumento, arrdep);
                    switch (result.Event) {
                        case OutcomeEvents.success:
                            if (result.Element == null) {
                                // A success with no element is reported as invalid data.
                                _presenter.ActionConfirmDocEndedWithError(new DataException(DataException.Types.invalidData), arrdep);
                            }
                            else {
                                _presenter.ActionConfirmDocEndedWithSuccess(arrdep);
                            }
                            break;
                        case OutcomeEvents.error:
                            // A canceled error is neither tracked nor reported, so the presenter
                            // gets no callback in that case.
                            if (result.Error.Type != DataException.Types.canceled) {
                                App.TrackError(result.Error, nameof(ConfirmDoc));
                                _presenter.ActionConfirmDocEndedWithError(result.Error, arrdep);
                            }
                            break;
                    }
                }
                catch (Exception e) {
                    _presenter.ActionConfirmDocEndedWithError(new DataException(DataException.Types.generic, e.Message), arrdep);
                }
            }
        }
    }
}
