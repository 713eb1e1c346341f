#region Importazione namespace di riferimento

using IMSCore.Domain;
using IMSCore.Statics;
using IMSCore.Statics.Mvvm;
using IMSClient.Services;
using IMSClient.UserControls.Views;
using IMSClient.UserControls.ViewModel;
using IMSClient.Logic.Kart.Views;

using Xamarin.Forms;
using Rg.Plugins.Popup.Services; // https://github.com/rotorgames/Rg.Plugins.Popup
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

#endregion

namespace IMSClient.ViewModel
{
    /// <summary>
    /// View model for the storage rack details screen, which refreshes its display when a barcode
    /// is scanned on the details tab.
    /// </summary>
    public class RackDetailViewModel : ViewModelBase, ISimpleMessenger
    {
        #region Interface ISimpleMessenger implementation

        public void SendMessage(ViewModelBase invoker, MessageCommandEventArgs e)
        {
            
        }

        #endregion


        #region Sender fields

        #endregion

        #region Costructor


        public RackDetailViewModel()
        {
           
        }


        #endregion


        #region Methods

        /// <summary>
        /// Only a scan while the details tab is selected notifies the view; on the None, None1 or
        /// any other tab the scan is ignored.
        /// </summary>
        private void ManageBarcode(object sender, object ClassName)
        {
            switch (TabPanelSelected)
            {
                case Pages.None:
                    break;
                case Pages.Details:

                    // notifico la view.
                    OnPropertyChanged();

                    break;
                case Pages.None1:
                    break;
                default:
                    break;
            }
        }


        public override void Refresh()
        {
        }


        #endregion

        #region Properties


        #endregion
    }
}
