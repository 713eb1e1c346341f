/*
 * Binds a PiatDtlPage to one PiatDtlPresenter that serves as both the data presenter and the
 * action presenter. PiatDtlRows, PiatDtl and Labels read and write that presenter's storage, so
 * the presenter and this binder share the same data. Refresh turns the rows and labels into view
 * rows and then calls ApplyFilter, which keeps only the document states whose check flags are on.
 * Commands and confirmation calls are forwarded to the presenter, but confirmations are checked
 * here first: an empty row list raises an error popup, and an unknown label plays an error sound.
 */
using IMSClient.Utilities;
using IMSCoreLib;
using IMSCoreLib.Models;
using DalraRel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace IMSClient
{
	public class PiatDtlPageViewBinder : BaseViewModel, IPiatDtlView
	{
		PiatDtlPage _currentPage;
		public PiatDtlPage CurrentPage {
			get { return _currentPage; }
		}

		IPiatDtlDataPresenter _dataPresenter;
		IPiatDtlInputActionPresenter _presenter;
		private ObservableCollection<PiatDtlRowViewModel> _PiatDtlToShow;
		private bool _MovsAreRefreshing;
		private string _IDViaggioToFilter;
		/// <summary>
		/// This field is static, so every instance of this binder shares the last filter signature
		/// instead of keeping one per page; ApplyFilter compares against it only when force is
		/// false.
		/// </summary>
		private static string oldfilter;

		public ObservableCollection<PiatDtlRowViewModel> PiatDtlToShow {
			get { return _PiatDtlToShow; }
			set { _PiatDtlToShow = value; OnPropertyChanged("PiatDtlToShow"); }
		}

		public bool MovsAreRefreshing {
			get { return _MovsAreRefreshing; }
			set { _MovsAreRefreshing = value; OnPropertyChanged("MovsAreRefreshing"); }
		}

		#region Commands

		public ICommand SettingsCommand { private set; get; }

		public ICommand ChangeViewCommand { private set; get; }
		public ICommand ToDoCommand { private set; get; }
		public ICommand DoneCommand { private set; get; }
		public ICommand DateCommand { private set; get; }

		
		/// <summary>
		/// Each read builds a new Command that calls GoBack.
		/// </summary>
		public ICommand CancelCommand
		{
			get { return new Command(() => this.GoBack()); }
		}

		public ICommand ReloadCommand { private set; get; }


		/// <summary>
		/// Both values are parsed from the page's text properties on each read; text that is not a
		/// whole number gives 0.
		/// </summary>
		private int IDMandante { get { return this.CurrentPage.IDMandante.ToInt(checkNumeric: true); } }
		private int DateRif { get { return this.CurrentPage.DateRif.ToInt(checkNumeric: true); } }
		/// <summary>
		/// The value is recomputed on each read from the page's DateRif text, and this class raises
		/// its change notification only in Refresh.
		/// </summary>
		public string CurrentDateOut => DateRif.ToDateString();

		#endregion Commands

		#region ViewModels

		/// <summary>
		/// The value is stored in the data presenter. Setting it raises PiatDtlRows but does not
		/// rebuild PiatDtlToShow; only Refresh, ApplyFilter and ClearFilter do that.
		/// </summary>
		public List<ManDocModel> PiatDtlRows {
			get { return _dataPresenter.PiatDtlRows; }
			set {
				_dataPresenter.PiatDtlRows = value;
				OnPropertyChanged("PiatDtlRows");
			}
		}

		public PiatDtlViewModel PiatDtl {
			get { return _dataPresenter.PiatDtl; }
			set {
				_dataPresenter.PiatDtl = value;
				OnPropertyChanged("PiatDtl");
			}
		}

		public List<LabelState> Labels {
			get { return _dataPresenter.Labels; }
			set {
				_dataPresenter.Labels = value;
				OnPropertyChanged("Labels");
			}
		}

		public string IDViaggioToFilter {
			get { return _IDViaggioToFilter; }
			set { _IDViaggioToFilter = value; OnPropertyChanged("IDViaggioToFilter"); }
		}

		/// <summary>
		/// All three state flags start as true, which ApplyFilter treats as no filter while
		/// IDViaggioToFilter is blank.
		/// </summary>
		private bool _ChkDocEnd = true;
		public bool ChkDocEnd {
			get { return _ChkDocEnd; }
			set { _ChkDocEnd = value; OnPropertyChanged("ChkDocEnd"); }
		}

		private bool _ChkDocLock = true;
		public bool ChkDocLock {
			get { return _ChkDocLock; }
			set { _ChkDocLock = value; OnPropertyChanged("ChkDocLock"); }
		}

		private bool _ChkDocToDo = true;
		public bool ChkDocToDo {
			get { return _ChkDocToDo; }
			set { _ChkDocToDo = value; OnPropertyChanged("ChkDocToDo"); }
		}
		#endregion ViewModels

		#region Constructors

		/// <summary>
		/// One PiatDtlPresenter fills both presenter roles, so action calls and data properties
		/// reach the same object, and it receives this binder as its view. Only SettingsCommand and
		/// ReloadCommand are created here.
		/// </summary>
		public PiatDtlPageViewBinder(PiatDtlPage currentPage)
		{
			_currentPage = currentPage;
			PiatDtlPresenter p = new PiatDtlPresenter(this);
			this._presenter = p;
			this._dataPresenter = p;
			this.SettingsCommand = new Command(GoToSettingsPage);
			this.ReloadCommand = new Command(ExecuteLoadPiatDtl);

		}

		#endregion Constructors

		#region ViewBinder

		/// <summary>
		/// Refresh this instance.
		/// </summary>
		public void Refresh(long idDocScrollTo = 0)
		{
			try
			{
				// A null row list gives a null PiatDtlToShow rather than an empty collection; the
				// forced ApplyFilter below then rebuilds the list from the current flags.
				this.PiatDtlToShow = PiatDtlRows != null ? new ObservableCollection<PiatDtlRowViewModel>(PiatDtlRowViewModel.GetViewRows(this.PiatDtlRows, this.Labels)) : null;
				this.ApplyFilter(true);
				// The list scrolls to the document just confirmed, when it is shown.
				int idx = PiatDtlToShow?.ToList().FindIndex(r => r.IDDocumento == idDocScrollTo) ?? -1;
				// With the default idDocScrollTo of 0 the list does not scroll. FindIndex returns
				// -1 for a document that the filter removed, so that case does not scroll either.
				if (idDocScrollTo > 0 && idx >= 0)
					this.CurrentPage.ScrollTo(idx);
				this.OnPropertyChanged("PiatDtl");
				this.OnPropertyChanged("CurrentDateOut");
				this.OnPropertyChanged("ChangeListButtonText");
				// The refreshing flag is cleared only after the list and notifications are
				// updated.
				this.MovsAreRefreshing = false;
			}
			catch (Exception ex)
			{
				// Errors are only tracked; a failure before the last step leaves MovsAreRefreshing
				// unchanged.
				App.TrackError(ex);
			}
		}

		public void ApplyFilter(bool force = true)
		{
			try
			{
				// The signature joins the three flags and the ID as text; for example, all flags
				// true with ID 12 gives TrueTrueTrue12.
				string filterKey = ("" + 
							ChkDocEnd.ToString() +
							ChkDocLock.ToString() + 
							ChkDocToDo.ToString() + 
							IDViaggioToFilter);
				// All states shown with no ID is the unfiltered case: the full row list is rebuilt
				// and the method returns before oldfilter is updated.
				if (ChkDocEnd && ChkDocLock && ChkDocToDo && string.IsNullOrWhiteSpace(IDViaggioToFilter))
				{
					PiatDtlToShow = PiatDtlRows != null ? new ObservableCollection<PiatDtlRowViewModel>(PiatDtlRowViewModel.GetViewRows(this.PiatDtlRows, this.Labels)) : null;
					return;
				}
				// With force false and an unchanged signature, the current PiatDtlToShow is kept
				// as it is.
				if (force || filterKey != oldfilter)
				{
					// IDViaggioToFilter changes the signature but never narrows the rows here.
					List<EN_MANDOC_STATE> states = new List<EN_MANDOC_STATE>();
					if (ChkDocEnd)
						states.Add(EN_MANDOC_STATE.CON);
					if (ChkDocLock)
						states.Add(EN_MANDOC_STATE.BLO);
					if (ChkDocToDo)
						states.Add(EN_MANDOC_STATE.DACON);
					// Rows whose state is not among the checked ones are dropped; with all three
					// flags off, the list comes out empty.
					var docs = this.PiatDtlRows.Where(p => states.Contains(p.State));
					PiatDtlToShow = docs != null ? new ObservableCollection<PiatDtlRowViewModel>(PiatDtlRowViewModel.GetViewRows(docs, this.Labels)) : null;
				}
				// The signature is recorded after filtering, so the next unforced call with the
				// same flags skips the rebuild.
				oldfilter = (
							ChkDocEnd.ToString() +
							ChkDocLock.ToString() +
							ChkDocToDo.ToString() +
							IDViaggioToFilter);
			}
			catch (Exception ex)
			{
				App.TrackError(ex);
			}
		}


		/// <summary>
		/// Each setter raises its own change notification before the single forced ApplyFilter
		/// rebuilds the full list.
		/// </summary>
		public void ClearFilter()
		{
			this.ChkDocEnd = true;
			this.ChkDocLock = true;
			this.ChkDocToDo = true;
			this.IDViaggioToFilter = null;
			ApplyFilter(true);
		}

		#endregion ViewBinder

		#region Action Methods

		public void GoBack()
		{
			this._presenter.ActionGoBack();
		}

		public void GoToSettingsPage() {
			this._presenter.GoToSettingsPage();
		}

		#endregion Action Methods

		#region Execute methods

		/// <summary>
		/// Resets the refreshing flag, then asks the presenter to load the details for DateRif and
		/// IDMandante; both are 0 when the page text is not numeric.
		/// </summary>
		public void ExecuteLoadPiatDtl()
		{
			MovsAreRefreshing = false;
			this._presenter.ActionLoadPiatDetail(DateRif, IDMandante);
		}

		public void ExecuteGoToRowConfirmPage(PiatDtlRowViewModel row)
		{
			this._presenter.ActionGoToRowConfirmPage(row);
		}

		public async void ExecuteConfirmLabelAndDoc(string label)
		{
			// A missing or empty row list stops the confirmation with an error popup before the
			// presenter is called.
			if (this.PiatDtlRows == null || this.PiatDtlRows.Count == 0)
			{
				await App.PopUpErrMsg("Niente da confermare!");
				return;
			}
			// The label must match one of the loaded labels; otherwise an error sound plays and
			// nothing is confirmed.
			if (this.Labels != null && this.Labels.Any(l => l.IDLabel == label))
			{
				var idrif = this.Labels.First(l => l.IDLabel == label).IDRif;
				// FirstOrDefault gives null when no row has this label's reference, and so does
				// docState, which then only sounds the notification.
				var docState = this.PiatDtlRows.FirstOrDefault(d => d.IDRifEtichetta == idrif)?.State;

				// Confirmation goes ahead only when the header state is not BLO and the matching
				// document is still DACON. A BLO header, or a document in any other state, only
				// plays a notification.
				if(this.PiatDtl.State != EN_MAN_STATE.BLO && docState == (EN_MANDOC_STATE.DACON))
				{
					this._presenter.ActionConfirmLabelAndDoc(label);
				}
				else
				{
					App.PlayNotification();
				}
			}
			else
			{
				App.PlayError();
			}

		}

		/// <summary>
		/// Unlike ExecuteConfirmLabelAndDoc, this method does not check the label: any label goes
		/// to the presenter once rows exist.
		/// </summary>
		public async void ExecuteConfirmLabel(string label)
		{
			if (this.PiatDtlRows == null || this.PiatDtlRows.Count == 0)
			{
				await App.PopUpErrMsg("Niente da confermare!");
				return;
			}
			this._presenter.ActionConfirmLabel(label);
		}

		#endregion Execute methods

	}
}
