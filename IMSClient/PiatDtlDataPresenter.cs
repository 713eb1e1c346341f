/*
 * Contracts for the detail screen of one mandante on a reference date. Loading reports the header,
 * rows and label states together through the output presenter. Confirming a label alone, or
 * together with its document, takes the row list held by the data presenter. Confirm results carry
 * an idDocumento, and the view's Refresh accepts a document id to scroll to.
 */
using IMSCoreLib.Models;
using DalraRel;
using System;
using System.Collections.Generic;

namespace IMSClient
{
    public interface IPiatDtlDataPresenter
    {
        List<ManDocModel> PiatDtlRows { get; set; }
        PiatDtlViewModel PiatDtl { get; set; }
        List<LabelState> Labels { get; set; }
    }

    public interface IPiatDtlInputActionPresenter
    {
        void ActionGoBack();
        void GoToSettingsPage();
        void ActionLoadPiatDetail(int dateRif, int idMandante);
        void ActionGoToRowConfirmPage(PiatDtlRowViewModel row);
        void ActionConfirmLabelAndDoc(string label);
        void ActionConfirmLabel(string label);
    }
    public interface IPiatDtlInteractor
    {
        void LoadPiatDetail(int dateRif, int idMandante);
        void ConfirmLabelAndDoc(string label, List<ManDocModel> PiatDtlRows);
        void ConfirmLabel(string label, List<ManDocModel> PiatDtlRows);
    }

    public interface IPiatDtlOutputActionPresenter
    {
        void ActionLoadPiatDetailEndedWithSuccess(ManDocHeadModel man, List<ManDocModel> rows, List<LabelState> labels);
        void ActionLoadPiatDetailEndedWithError(DataException e);
        /// <summary>
        /// Reports an EN_CONFIRM_RESPONSE, so a partial result such as
        /// LABEL_CONFIRMED_DOC_NOT_CONFIRMED reaches the presenter through this success callback.
        /// </summary>
        void ActionConfirmLabelAndDocEndedWithSuccess(Managers.EN_CONFIRM_RESPONSE conresponse, long idDocumento);
        void ActionConfirmLabelEndedWithSuccess(long idDocumento, int tot, int totDone, bool confirmedNow);
        void ActionConfirmLabelEndedWithError(DataException e);

    }

    public interface IPiatDtlRouter
    {
        void ShowMessageError(string message);
        void ShowMessage(string message);
        void GoToHomePage();
        void GoToSettingsPage();
        /// <summary>
        /// Receives the available labels and returns a Task of bool.
        /// </summary>
        System.Threading.Tasks.Task<bool> GoToRowConfirmPage(PiatDtlRowViewModel row, IEnumerable<String> labels);
        void GoBack();
    }

    public interface IPiatDtlView
    {
        PiatDtlPage CurrentPage { get; }
        /// <summary>
        /// Optional; callers that omit the id pass 0.
        /// </summary>
        void Refresh(long idDocScrollTo = 0);
    }
}
