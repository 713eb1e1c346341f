/*
 * Fetches data for the home screen and reports each outcome through callbacks on the output
 * presenter instead of return values. Each method first checks network access; with none, it
 * reports a nointernet DataException and stops. GetPrinter asks PrintManager for the printer list
 * and maps the result into a PrintersModelResponse for the presenter. Exceptions in either method
 * become a generic DataException carrying the exception message.
 */
using System;
using System.Threading;


//usato per avere gli exception logic
using IMSCoreLib;
using DalraRel;

namespace IMSClient
{
    public class HomeInteractor : IHomeInteractor
    {
        IHomeOutputActionPresenter _presenter;
        private CancellationTokenSource cts;

        public HomeInteractor(IHomeOutputActionPresenter presenter)
        {
            this._presenter = presenter;

            this.cts = new CancellationTokenSource();
        }
        /// <summary>
        /// This is async void, so the caller cannot observe failures. Exceptions from the awaited
        /// call are therefore caught inside and turned into error callbacks.
        /// </summary>
        public async void GetPrinter()
        {
            if(Xamarin.Essentials.Connectivity.NetworkAccess == Xamarin.Essentials.NetworkAccess.None)
            {
                this._presenter.ActionGetPrinterEndedWithError(new DataException(DataException.Types.nointernet));
                return;
            }
            try
            {
                var docService = RemoteDataManager.Instance.UtlDataService;
               var response = await Managers.PrintManager.Instance.LOC_GetPrinterList();
               
                // Success needs a success event, a non-null element and its own Success flag;
                // anything else forwards response.Error, which may be null.
                if (response.Event == OutcomeEvents.success &&  response.Element !=null && response.Element.Success)
                {
                    // DefaultPrinterCode becomes SelectedPrinterCode, PrintersCode becomes
                    // PrintersList, and PrintAllColli is passed through.
                    this._presenter.ActionGetPrinterEndedWithSuccess(new IMSCoreLib.ModelsReq.PrintersModelResponse()
                    {
                        SelectedPrinterCode = response.Element.DefaultPrinterCode,
                        PrintersList = response.Element.PrintersCode,
                        PrintAllColli = response.Element.PrintAllColli
                    });
                }
                else
                {
                    this._presenter.ActionGetPrinterEndedWithError(response.Error);
                }
            }
            catch (Exception e)
            {
                // Only the message of the exception is kept; its type and stack are not passed on.
                this._presenter.ActionGetPrinterEndedWithError(new DataException(DataException.Types.generic, e.Message));
            }
        }

        public async void GetMagList()
        {
            if (Xamarin.Essentials.Connectivity.NetworkAccess == Xamarin.Essentials.NetworkAccess.None)
            {
                this._presenter.ActionGetMagListEndedWithError(new DataException(DataException.Types.nointernet));
                return;
            }
            try
            {
                var docService = RemoteDataManager.Instance.DocDataService;
            }
            catch (Exception e)
            {
                this._presenter.ActionGetMagListEndedWithError(new DataException(DataException.Types.generic, e.Message));
            }
        }
    }
}
