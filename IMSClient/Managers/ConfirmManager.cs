/*
 * Confirms a scanned label against the remote service and, when that scan completes its document,
 * confirms the document as well. ConfirmLabel strips line breaks from the barcode and asks
 * LabelsManager to set the label to CON for the current depot. It then uses the returned previous
 * state and list of label states to choose a sound, an optional prompt, a MessagingCenter notice
 * and an EN_CONFIRM_RESPONSE. The document step goes through ConfirmDoc, which maps the
 * DocDataService outcome to true, false or a DataException.
 */
using IMSClient.Helpers;
using IMSCoreLib.Models;
using IMSCoreLib.ModelsReq;
using DalraRel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace IMSClient.Managers
{
    public class ConfirmManager
    {
        /// <summary>
        /// Created lazily on the first read of Instance and replaced by NewInstance; the class has
        /// no other fields, so nothing carries over.
        /// </summary>
        static private ConfirmManager _Instance = null;
        static public ConfirmManager Instance
        {
            get
            {
                if (_Instance != null)
                    return _Instance;

                _Instance = new ConfirmManager();
                return _Instance;
            }
        }

        static public void NewInstance()
        {
            _Instance = new ConfirmManager();
        }

        

        private ConfirmManager()
        {
        }
        
        /// <summary>
        /// Conferma un'etichetta
        /// </summary>
        /// <param name="label">Barcode dell'etichetta</param>
        /// <returns>EN_CONFIRM_RESPONSE</returns>
        public async Task<Outcome<EN_CONFIRM_RESPONSE, DataException>> ConfirmLabel(string label, IMSCoreLib.EN_ARRDEP arrDep, long idDocumento, bool askToConfirmDoc = false)          
        {
            try
            {
                //<Remove CR and LF>
                label = label.Replace("\r", "").Replace("\n", "");

                // Requests state CON for this label in the current depot; the reply carries the
                // label's previous state and the label states used below to judge completion.
                var respLabelState = await LabelsManager.Instance.SetLabelState(label, SessionManager.Instance.CurrentMag.IDDeposito, arrDep.GetRenveviaARRDEP(), DalraRel.EN_LABEL_STATE.CON);
                if (respLabelState.Event == OutcomeEvents.success)
                {
                    if (respLabelState.Element.Success)
                    {
                        var labelStates = respLabelState.Element.LabelStates;
                        int total = 0, confirmed = 0;
                        // A label that was already CON before this call counts as a repeat scan:
                        // it still succeeds but never triggers document confirmation.
                        bool confirmedNow = respLabelState.Element.LabelStateBefore != DalraRel.EN_LABEL_STATE.CON;

                        // Completion test: with 4 states of which 4 are CON, total equals
                        // confirmed. If the list is null both stay 0, so the counts also compare
                        // equal.
                        if (labelStates != null)
                        {
                            total = labelStates.Count();
                            confirmed = labelStates.Where((l) => l.State == DalraRel.EN_LABEL_STATE.CON).Count();
                        }

                        //si mette qui perchè errore sul metodo di estensione nel where                        
                        var states = new List<LabelStateModel>();
                        labelStates?.ForEach((l) => states.Add(new LabelStateModel() { IDLabel = l.IDLabel, IDRif = l.IDRif, State = l.State.GetImsLblState() }));


                        // Full sound when this scan made every listed label CON, normal for a
                        // fresh confirm with others still open, low for a repeat scan.
                        if (confirmedNow && total == confirmed)
                            App.PlayFullSuccess();
                        else if (confirmedNow)
                            App.PlaySuccess();
                        else
                            App.PlayLowSuccess();
                            

                        //se confermato adesso, siamo l'ultima etichetta e ci chiede di confermare il documento BL
                        if (confirmedNow && total == confirmed  && (!askToConfirmDoc || await App.PopUpAskMsg($"Confermare il documento?", false)))
                        {
                            //confermo il documento
                            var confRes = await this.ConfirmDoc(idDocumento, arrDep);
                            // Only a success outcome holding true counts; an error or cancellation
                            // from ConfirmDoc is not returned and falls through to the label-only
                            // result.
                            if (confRes.Event == OutcomeEvents.success && confRes.Element == true)
                            {                                                                
                                    MessagingCenter.Send(idDocumento.ToString(), "DOCCONFIRMED");
                                    return new Outcome<EN_CONFIRM_RESPONSE, DataException>(EN_CONFIRM_RESPONSE.LABEL_DOC_CONFIRMED);             
                            }

                            //abbiamo confermato solo l'ultima etichetta
                            MessagingCenter.Send(idDocumento.ToString(), "LABELCONFIRMED");
                            // Reached when the document call failed or, with askToConfirmDoc set,
                            // the user declined the prompt.
                            return new Outcome<EN_CONFIRM_RESPONSE, DataException>(EN_CONFIRM_RESPONSE.LABEL_CONFIRMED_DOC_NOT_CONFIRMED);
                        }

                        if (confirmedNow)
                        {
                            MessagingCenter.Send(idDocumento.ToString(), "LABELCONFIRMED");
                            return new Outcome<EN_CONFIRM_RESPONSE, DataException>(EN_CONFIRM_RESPONSE.LABEL_CONFIRMED);                            
                        }

                        // confirmedNow is false here, so the label was already CON and no message
                        // is sent.
                        return new Outcome<EN_CONFIRM_RESPONSE, DataException>(EN_CONFIRM_RESPONSE.LABEL_ALREADY_CONFIRMED);
                    }

                    // The service answered but refused the change; its message, if any, is
                    // appended to the error text.
                    return new Outcome<EN_CONFIRM_RESPONSE, DataException>(new DataException(DataException.Types.generic, "Errore conferma! " + respLabelState.Element?.Message));
                }

                return new Outcome<EN_CONFIRM_RESPONSE, DataException>(respLabelState.Error);
            }
            catch (Exception e)
            {
                // Any exception, including one from the prompt, is logged and reduced to a generic
                // error.
                App.TrackError(e);
                return new Outcome<EN_CONFIRM_RESPONSE, DataException>(new DataException(DataException.Types.generic, "Errore"));
            }
        }

        public async Task<Outcome<bool, DataException>> ConfirmDoc(long idDocumento, IMSCoreLib.EN_ARRDEP arrdep)
        {
            // Fails fast without calling the service when the device reports no network access.
            if (Connectivity.NetworkAccess == NetworkAccess.None)
            {
                return new Outcome<bool, DataException>(new DataException(DataException.Types.nointernet));
            }

            try
            {

                var respDoc = await RemoteDataManager.Instance.DocDataService.ConfirmDoc(idDocumento, arrdep);
                switch (respDoc.Event)
                {
                    case OutcomeEvents.success:
                        {
                            // A success with no payload is treated as invalid data rather than as
                            // a confirmation.
                            if (respDoc.Element == null)
                                return new Outcome<bool, DataException>(new DataException(DataException.Types.invalidData));

                            return new Outcome<bool, DataException>(true);
                        }
                    case OutcomeEvents.error:
                        {
                            // A cancellation is neither logged nor reported as an error; it breaks
                            // out and yields false, as does any other event value.
                            if (respDoc.Error.Type != DataException.Types.canceled)
                            {
                                App.TrackError(respDoc.Error);
                                return new Outcome<bool, DataException>(respDoc.Error);
                            }

                            break;
                        }
                }

                return new Outcome<bool, DataException>(false);
            }
            catch (Exception e)
            {
                return new Outcome<bool, DataException>(new DataException(DataException.Types.generic, e.Message));
            }
        }

        
    }
}
