/*
 * Coordinates the detail screen and holds the loaded rows, the header view model and the label
 * states. It forwards user actions to `PiatDtlInteractor`, and the interactor calls back into this
 * same object. Callbacks clear the page's busy flag, show errors through the router, and refresh
 * the view. The date and client from the last load are kept, so each confirmation success or
 * completed row popup reloads the same detail. A document id set by a label-and-document
 * confirmation rides along to the next successful load, where it becomes the view's scroll target.
 */
using IMSClient.Managers;
using IMSCoreLib;
using IMSCoreLib.Models;
using DalraRel;
using System.Collections.Generic;
using System.Linq;

namespace IMSClient
{
    public class PiatDtlPresenter : IPiatDtlDataPresenter, IPiatDtlInputActionPresenter, IPiatDtlOutputActionPresenter
    {
        private IPiatDtlView _view;
        private IPiatDtlRouter _router;
        public IPiatDtlInteractor Interactor;

        /// <summary>
        /// 0 means no scroll target. Only `ActionConfirmLabelAndDocEndedWithSuccess` sets it, and
        /// the next successful load consumes and clears it.
        /// </summary>
        private long idDocScrollTo = 0;

        /// <summary>
        /// `DateRif` and `IDCliente` are stored on each load and reused by every reload path; they
        /// are 0 before the first load.
        /// </summary>
        private int DateRif;
        private int IDCliente;

        public IMSCoreLib.EN_DOC_TYPE DocType { get; set; }
        public List<ManDocModel> PiatDtlRows { get; set; }
        public PiatDtlViewModel PiatDtl { get; set; }
        public List<LabelState> Labels { get; set; }


        public PiatDtlPresenter(IPiatDtlView view)
        {
            _view = view;
            _router = new PiatDtlRouter(_view);
            // The interactor receives this presenter as its output, so its results come back to
            // the Ended methods below.
            Interactor = new PiatDtlInteractor(this);
        }


        public void ActionLoadPiatDetail(int dateRif, int idMandante)
        {
            DateRif = dateRif;
            IDCliente = idMandante;
            // The page is marked busy before the async load starts, and both load callbacks clear
            // it.
            _view.CurrentPage.IsBusy = true;
            Interactor?.LoadPiatDetail(dateRif, idMandante);
        }
        public void ActionLoadPiatDetailEndedWithSuccess(ManDocHeadModel man, List<ManDocModel> rows, List<LabelState> labels)
        {
            _view.CurrentPage.IsBusy = false;
            PiatDtlRows = rows;
            PiatDtl = new PiatDtlViewModel(man);
            Labels = labels;
            // For example, confirming document 812 sets the target to 812. The reload refreshes
            // with 812 and then resets it to 0, so later reloads do not scroll.
            _view.Refresh(this.idDocScrollTo);
            this.idDocScrollTo = 0;
        }
        public void ActionLoadPiatDetailEndedWithError(DataException exception)
        {
            _view.CurrentPage.IsBusy = false;

            // Canceled and empty errors show nothing, other typed errors show a generic data
            // message, and a null exception gets its own text. The view is refreshed with no
            // scroll target in every case.
            if (exception is not null)
            {
                if (exception.Type == DataException.Types.canceled)
                {
                    // operazione annullata
                }
                else if(exception.Type == DataException.Types.nointernet)
                {
                    _router.ShowMessageError("Errore di connessione");
                }
                else if (exception.Type != DataException.Types.empty) _router.ShowMessageError("Errore nei dati");
            }
            else _router.ShowMessageError("Errore caricamento arrivi");

            _view.Refresh(0);
        }

        public void ActionGoBack()
        {
            _router.GoBack();
        }

        public void GoToSettingsPage()
        {
            _router.GoToSettingsPage();
        }

        public async void ActionGoToRowConfirmPage(PiatDtlRowViewModel row)
        {
            // Reloads only if the popup opened and then completed. The popup accepts only this
            // row's labels.
            if(await _router.GoToRowConfirmPage(row, Labels?.Where(l => l.IDRif == row.IDEtichetta).Select(l => l.IDLabel)?.ToList()))
            {
                // The reload reuses the stored date and client.
                ActionLoadPiatDetail(this.DateRif, this.IDCliente);
            }
        }

        public void ActionConfirmLabelAndDoc(string label)
        {
            _view.CurrentPage.IsBusy = true;
            if (label is null) return;
            Interactor.ConfirmLabelAndDoc(label, PiatDtlRows);
        }
        public void ActionConfirmLabelAndDocEndedWithSuccess(
                    EN_CONFIRM_RESPONSE conresponse,
                    long idDocumento
                    )
        {
            // Only these three responses set a scroll target; any other response still reloads,
            // just without scrolling.
            switch (conresponse)
            {
                case EN_CONFIRM_RESPONSE.LABEL_CONFIRMED:
                case EN_CONFIRM_RESPONSE.LABEL_CONFIRMED_DOC_NOT_CONFIRMED:
                case EN_CONFIRM_RESPONSE.LABEL_DOC_CONFIRMED:
                    this.idDocScrollTo = idDocumento;
                    break;
            }
            ActionLoadPiatDetail(this.DateRif, this.IDCliente);
        }
        public void ActionConfirmLabel(string label)
        {
            _view.CurrentPage.IsBusy = true;
            if (label is null) return;
            Interactor.ConfirmLabel(label, PiatDtlRows);
        }
        public void ActionConfirmLabelEndedWithSuccess(long idDocumento, int tot, int totDone, bool confirmedNow)
        {
            try
            {
                _view.CurrentPage.IsBusy = false;
                if (confirmedNow)
                {
                    App.PlaySuccess();
                }
                // The reload marks the page busy again until its own callback arrives.
                ActionLoadPiatDetail(this.DateRif, this.IDCliente);
            }
            catch (System.Exception ex)
            {
                // Exceptions from the sound or from starting the reload are tracked and not
                // rethrown.
                App.TrackError(ex);
            }
        }
        public void ActionConfirmLabelEndedWithError(DataException exception)
        {
            _view.CurrentPage.IsBusy = false;
            if(exception is not null)
            {
                if (exception.Type == DataException.Types.canceled)
                {
                    // A canceled confirmation reloads the list and returns before the `Refresh(0)`
                    // below.
                    ActionLoadPiatDetail(this.DateRif, this.IDCliente);
                    return;
                }
                else if(exception.Type == DataException.Types.nointernet)
                {
                    _router.ShowMessageError("Errore di connessione");
                }
                else if (exception.Type == DataException.Types.generic) _router.ShowMessageError(exception.Message);
                else if (exception.Type != DataException.Types.empty) _router.ShowMessageError("Errore nei dati");
            }
            else _router.ShowMessageError("Errore caricamento arrivi");
            _view.Refresh(0);
        }
    }
}
