#define __OnlyOne_Row__
using System;
using System.Runtime.CompilerServices;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace IMSClient
{
    public partial class TravelPage : ContentPage
    {
		private IMSCoreLib.EN_ARRDEP _ArrDep;

        public TravelPageViewBinder Presenter { get => BindingContext as TravelPageViewBinder; }
        public TravelPage()
        {
            InitializeComponent();
            _ArrDep = IMSCoreLib.EN_ARRDEP.DEP;
			ShowAll();
            BindingContext = new TravelPageViewBinder(this, 0);
		}
		public TravelPage(long IDViaggio, IMSCoreLib.EN_ARRDEP _arrDep): this()
		{
            _ArrDep = _arrDep;
			BindingContext = new TravelPageViewBinder(this, IDViaggio);
        }

        public IMSCoreLib.EN_ARRDEP ArrDep => _ArrDep;

#if __OnlyOne_Row__
        public async void ScanLabel()
        {
            await App.ScanLabel((label) =>
            {
                if (ArrDep != IMSCoreLib.EN_ARRDEP.NULL)
                {
                    Presenter.ExecuteConfirmLabelAndDoc(label);
                }
                else
                {
                    Presenter.ExecuteLoadTravel(label, false, ArrDep);
                }
            });
        }
#endif
        void TapCurrDocInfo_Tapped(object sender, EventArgs e)
        {
            Presenter.DocInfoTappedCommand.Execute(Presenter.CurrentPage);
        }
        void ShowAll()
        {
            FillSelectorLay.IsVisible = true;
            FillSelectorLay.OnIdiom<View>(() => { FillSelectorLay.IsVisible = false; return FillSelectorLay; });
            RowScanLay.IsVisible = true;
            RowScanLay.IsVisible = false;
            ShowHeader.IsVisible = true;
            ShowHeader.OnIdiom<View>(() => { ShowHeader.IsVisible = false; return ShowHeader; });
        }
        void Header_Tapped(object sender, EventArgs e)
        {
            Presenter.DocDettVisible = !Presenter.DocDettVisible;
        }
        void ReloadTapped(object sender, EventArgs e)
        {
            Presenter.ReloadTravel();
        }
        void DoneButtonTapped(object sender, EventArgs e)
        {
        }
        void ToDoButtonTapped(object sender, EventArgs e)
        {
        }
        void Header_Tapped_1(object sender, System.EventArgs e)
        {
            Presenter.DocDettVisible = !Presenter.DocDettVisible;
        }
        void LabelsListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            Presenter.SelectedTravelRow = e.Item as TravelRowViewModel;
            OptionsTapped(sender, e);
        }
        async void OptionsTapped(object sender, EventArgs e)
        {
            string action = await DisplayActionSheet("Azioni", "Log", null, "Stampa", "Controlra", "Crea CQ", "Crea NC");
			switch (action)
			{
				case "Stampa":
					{
						var res = await App.PrintLabel(Presenter.SelectedTravelRow.Label, Presenter.SelectedTravelRow.BarCode);
						thisPage.DisplayToastAsync(res.message, 2600);
					}
					break;
				case "Controlra":
					{
                        var res = await App.PrintLabel(Presenter.SelectedTravelRow.Label, Presenter.SelectedTravelRow.BarCode);
                        if (res.result)
                        {
                            await App.PlaySuccess();
                        }
                        else
                        {
                            await App.PlayError();
                        }
                        thisPage.DisplayToastAsync(res.message, 2600);
					}
					break;
				case "Elimina":
					break;
				case "Crea CQ":
					break;
				case "Crea NC":
					break;
			}

		}
		void BarCodeReceived(object sender, Honeywell.AIDC.CrossPlatform.BarcodeDataReceivedEventArgs e)
        {
            if (ArrDep != IMSCoreLib.EN_ARRDEP.NULL)
            {
                Presenter.ExecuteConfirmLabelAndDoc(e.Data);
            }
            else
            {
                Presenter.ExecuteLoadTravel(e.Data, false, ArrDep);
            }
        }
    }
}
