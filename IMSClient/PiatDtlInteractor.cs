/*
 * Loads the documents of one mandante for a load date and confirms scanned labels against them.
 * Each outcome goes back through `IPiatDtlOutputActionPresenter` as a success or error callback.
 * Loading checks network access, calls the remote document service, then asks `LabelsManager` for
 * the label states of all rows in one call. Both confirm methods search the rows in order and pick
 * the first row whose labels contain the scanned code. `ConfirmLabelAndDoc` then confirms through
 * `ConfirmManager`, while `ConfirmLabel` sets the label state to CON and reports counts. The
 * methods are async void, so callers learn results only through the presenter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IMSClient.Managers;
using IMSCoreLib;
using IMSCoreLib.Models;
using DalraRel;
using EN_LABEL_STATE = DalraRel.EN_LABEL_STATE;
using Xamarin.Essentials;

namespace IMSClient
{
    public class PiatDtlInteractor : IPiatDtlInteractor
    {
        private IPiatDtlOutputActionPresenter _presenter;

        private LabelsManager LBL => LabelsManager.Instance;

        public PiatDtlInteractor(IPiatDtlOutputActionPresenter presenter)
        {
            _presenter = presenter;
        }

        /// <summary>
        /// `dataCarico` and `idMandante` are passed to the service in swapped order, with the
        /// mandante first.
        /// </summary>
        public async void LoadPiatDetail(int dataCarico, int idMandante)
        {
            // Offline devices get a `nointernet` error without any remote call. The presenter maps
            // that to a connection message.
            if (Connectivity.NetworkAccess == NetworkAccess.None)
            {
                _presenter.ActionLoadPiatDetailEndedWithError(new DataException(DataException.Types.nointernet));
                return;
            }
            try
            {
                var result = await RemoteDataManager.Instance.DocDataService.GetDocumentiMandante(idMandante, dataCarico);
                switch (result.Event)
                {
                    case OutcomeEvents.success:
                        // A success event with no element is still reported as an error.
                        if (result.Element == null)
                        {
                            _presenter.ActionLoadPiatDetailEndedWithError(new DataException(DataException.Types.generic, "Dati errati!"));
                            return;
                        }
                        // `labels` stays null when there are no rows, when the label call returns
                        // null, or when its event is not success. The load still reports success
                        // in those cases, so the rows show without label counts.
                        List<LabelState> labels = null;
                        if (result.Element.Rows != null && result.Element.Rows.Count > 0)
                        {
                            // All rows are sent in one request, and a row with a null
                            // `IDRifEtichetta` adds a null entry to the list.
                            var lbls = await LBL.GetLabels(result.Element.Rows.Select(p => p.IDRifEtichetta?.ToString()).ToList(), DalraRel.EN_ARRDEP.DEP);
                            if(lbls is not null)
                            {
                                switch (lbls.Event)
                                {
                                    case OutcomeEvents.success:
                                        labels = lbls.Element.Labels; 
                                        break;
                                }
                            }                           
                        }
                        _presenter.ActionLoadPiatDetailEndedWithSuccess(result.Element.Mandante, result.Element.Rows, labels);
                        break;
                    case OutcomeEvents.error:
                        // Canceled errors are not tracked but are still forwarded; the presenter
                        // ignores them without showing a message.
                        if (result.Error.Type != DataException.Types.canceled) App.TrackError(result.Error);
                        _presenter.ActionLoadPiatDetailEndedWithError(result.Error);
                        break;
                    default:
                        // Any event other than success or error reaches the success callback with
                        // all three values null.
                        _presenter.ActionLoadPiatDetailEndedWithSuccess(null, null, null);
                        break;
                }
            }
            catch (Exception ex)
            {
                // The exception is tracked, and the presenter gets a generic error carrying a
                // fixed text instead of the exception.
                App.TrackError(ex);
                _presenter.ActionLoadPiatDetailEndedWithError(new DataException(DataException.Types.generic, "Errore caricamento dati"));
            }            
        }
        public async void ConfirmLabelAndDoc(string label, List<ManDocModel> PiatDtlRows)
        {
            try
            {
                ManDocModel next = null;
                // Rows without a label reference are skipped, and so is any row whose label lookup
                // does not succeed. Each checked row costs one `GetLabels` call, and the loop
                // stops at the first match, so a match on the third row makes at most 3 calls. A
                // null list throws and ends in the catch below.
                foreach (var piat in PiatDtlRows)
                {
                    if (piat.IDRifEtichetta is not null)
                    {
                        var lbls = await LabelsManager.Instance.GetLabels(piat.IDRifEtichetta.ToString(), DalraRel.EN_ARRDEP.DEP);
                        if(lbls.Event == OutcomeEvents.success)
                        {
                            // The comparison uses the scanned string as is; only `ConfirmLabel`
                            // strips line breaks first.
                            if (lbls.Element.Labels.Select(l => l.IDLabel).Contains(label))
                            {
                                next = piat;
                                break;
                            }
                        }
                    }
                }
                if (next is not null)
                {
                    var cresponse = await ConfirmManager.Instance.ConfirmLabel(label, IMSCoreLib.EN_ARRDEP.DEP, next.IDDocumento, false);
                    if (cresponse.Event == OutcomeEvents.success)
                    {
                        // These two responses count as failure even though the call succeeded. Any
                        // other response goes to success with the document id, which the presenter
                        // uses as a scroll target.
                        if (cresponse.Element == EN_CONFIRM_RESPONSE.LABEL_CONFIRMED_DOC_NOT_CONFIRMED || cresponse.Element == EN_CONFIRM_RESPONSE.NOT_CONFIRMED)
                        {
                            _presenter.ActionConfirmLabelEndedWithError(new DataException(DataException.Types.generic, "Problema nella conferma, riprovare!"));
                            return;
                        }
                        _presenter.ActionConfirmLabelAndDocEndedWithSuccess(cresponse.Element, next.IDDocumento);
                        return;
                    }
                    // The service's own error is replaced by a fixed message here, whereas
                    // `ConfirmLabel` forwards it unchanged.
                    _presenter.ActionConfirmLabelEndedWithError(new DataException(DataException.Types.generic, "Errore conferma!"));
                }
                else
                    _presenter.ActionConfirmLabelEndedWithError(new DataException(DataException.Types.generic, "Barcode non valido!"));
            }
            catch (Exception ex)
            {
                // The presenter is told first, and the exception is tracked afterwards.
                _presenter.ActionConfirmLabelEndedWithError(new DataException(DataException.Types.generic, "Errore"));
                App.TrackError(ex);
            }            
        }

        /// <summary>
        /// Marks only the scanned label as CON, using the row found by the same search as
        /// ConfirmLabelAndDoc.
        /// </summary>
        public async void ConfirmLabel(string label, List<ManDocModel> PiatDtlRows)
        {
            try
            {
                ManDocModel next = null;
                // Line breaks from the scanner are stripped before matching, so a code with a
                // trailing CR/LF matches its row.
                label = label.Replace("\r", "").Replace("\n", "");
                foreach (var piat in PiatDtlRows)
                {
                    if (piat.IDRifEtichetta is not null)
                    {
                        var lbls = await LabelsManager.Instance.GetLabels(piat.IDRifEtichetta.ToString(), DalraRel.EN_ARRDEP.DEP);
                        if (lbls.Event == OutcomeEvents.success)
                        {
                            if (lbls.Element.Labels.Select(l => l.IDLabel).Contains(label))
                            {
                                next = piat;
                                break;
                            }
                        }
                    }
                }
                if (next is not null)
                {
                    // The state is set for the deposit of the current session's warehouse. If
                    // `CurrentMag` is null, the access throws and ends in the catch below.
                    var cresponse = await LabelsManager.Instance.SetLabelState(label, SessionManager.Instance.CurrentMag.IDDeposito, DalraRel.EN_ARRDEP.DEP, EN_LABEL_STATE.CON);
                    if (cresponse.Event == OutcomeEvents.success)
                    {
                        // When `Success` is false, the server's message, if any, is appended to
                        // the fixed error text.
                        if (cresponse.Element.Success)
                        {
                            var labels = cresponse.Element.LabelStates;
                            int total = 0;
                            int totalDone = 0;
                            if (labels != null)
                            {
                                // Counts cover the label states returned by the server, e.g. 5
                                // states with 3 CON give total 5 and totalDone 3.
                                total = labels.Count();
                                totalDone = labels.Where(l => l.State == EN_LABEL_STATE.CON).Count();
                            }
                            // The last argument is true only if the label was not CON before, so
                            // scanning it again gives no success sound.
                            _presenter.ActionConfirmLabelEndedWithSuccess(next is not null ? next.IDDocumento : 0, total, totalDone, cresponse.Element.LabelStateBefore != EN_LABEL_STATE.CON);
                            return;
                        }
                        _presenter.ActionConfirmLabelEndedWithError(new DataException(DataException.Types.generic, "Errore conferma! " + cresponse.Element?.Message));
                        return;
                    }
                    // The service error is forwarded unchanged, so its type decides the
                    // presenter's reaction; for example, canceled triggers a reload.
                    _presenter.ActionConfirmLabelEndedWithError(cresponse.Error);
                }
                else
                    _presenter.ActionConfirmLabelEndedWithError(new DataException(DataException.Types.generic, "Barcode non valido!"));
            }
            catch (Exception ex)
            {
                _presenter.ActionConfirmLabelEndedWithError(new DataException(DataException.Types.generic, "Errore"));
                App.TrackError(ex);
            }

        }

    }
}
