/*
 * Shows a popup that asks for a value and, optionally, a date, and returns the answer through an
 * awaitable task. A caller reads Result, which creates a fresh completion source, and awaits it;
 * OkCommand or CancelCommand then close the popup and complete that source once. OK returns the
 * value, plus the date only when the toggle is on, while cancel returns null. Each setter raises
 * change notification for all bindings, since the page is its own binding context.
 */
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IMSClient
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopUpAskValueDate : PopupPage
    {
        /// <summary>
        /// Non-null only while a caller awaits Result; it is cleared after completion so a second
        /// tap cannot set the result twice.
        /// </summary>
        TaskCompletionSource<AskValueDateRet> _taskCompletionSource;
        public string _messageVal;
        public string _messageDate;
        public bool _SectionValVisible = true;
        public bool _Ok = false;
        public object _Val;
        public DateTime _data;
        public bool _IsToggled = false;
        public bool _DateIsVisible = false;

        public string MessageVal { get => _messageVal; set { _messageVal = value; OnPropertyChanged(null); } }
        public string MessageDate { get => _messageDate; set { _messageDate = value; OnPropertyChanged(null); } }
        public bool Ok { get => _Ok; set { _Ok = value; OnPropertyChanged(null);  } }
        public bool SectionValVisible { get => _SectionValVisible; set { _SectionValVisible = value; OnPropertyChanged(null); } }
        public object Val { get => _Val; set { _Val = value; OnPropertyChanged(null); } }
        public DateTime Data { get => _data; set { _data = value; OnPropertyChanged(null); } }
        /// <summary>
        /// DateIsVisible follows IsToggled, so switching the toggle shows or hides the date
        /// section.
        /// </summary>
        public bool IsToggled { get => _IsToggled; set { _IsToggled = value; OnPropertyChanged(null); DateIsVisible = value; } }
        public bool DateIsVisible { get => _DateIsVisible; set { _DateIsVisible = value; OnPropertyChanged(null); } }

        public PopUpAskValueDate(string messageVal, string messageDate=null, object startValue=null, DateTime? startDate = null)
        {
            InitializeComponent();
            this.MessageVal = messageVal;
            this.MessageDate = messageDate;
            // A blank value message hides the value section, leaving only the date prompt.
            if (string.IsNullOrWhiteSpace(messageVal)) this.SectionValVisible = false;
            if (startValue != null) this.Val = startValue;
            if (startDate != null) this.Data = startDate.Value;
            // A start date turns the toggle on, so OK returns that date unless the user switches
            // it off.
            if (startDate != null) this.IsToggled = true;
            BindingContext = this;
        }

        public Task<AskValueDateRet> Result
        {
            get
            {
                // Each read replaces the source, and a task handed out by an earlier read never
                // completes.
                _taskCompletionSource = new TaskCompletionSource<AskValueDateRet>();
                return _taskCompletionSource.Task;
            }
        }

        public ICommand OkCommand
        {
            get => new Xamarin.Forms.Command(async () =>
            {
                // The popup is closed before the result is set, so the awaiting caller resumes
                // after it is gone.
                await Navigation.PopPopupAsync();

                if (_taskCompletionSource != null)
                {
                    // Date is null whenever the toggle is off, even though Data still holds a
                    // value.
                    AskValueDateRet result = new AskValueDateRet() { Value = this.Val, Date= IsToggled?Data:(DateTime?)null };
                    _taskCompletionSource.SetResult(result);
                    _taskCompletionSource = null;
                }
            });
        }


        public ICommand CancelCommand
        {
            get => new Xamarin.Forms.Command(async () => { await Exit(); });
        }
        
        private async Task Exit()
        {
            await Navigation.PopPopupAsync();

            if (_taskCompletionSource != null)
            {
                // Cancel completes with null rather than an AskValueDateRet, so callers must check
                // for null.
                this._taskCompletionSource.SetResult(null);
                _taskCompletionSource = null;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            this.EntryVal.Focus();
        }
    }


}
