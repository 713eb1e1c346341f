/*
 * Shows a popup message with a question and configurable buttons, and lets the caller await which
 * button was pressed. The constructor fills the properties and binds the page to itself. A caller
 * reads Result to get a task, and OkCommand or CancelCommand close the popup and then complete
 * that task with true or false. Each setter raises a change notification with a null name, which
 * refreshes every binding.
 */
using Rg.Plugins.Popup.Extensions;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IMSClient
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopUpMsg : Rg.Plugins.Popup.Pages.PopupPage
    {
        private TaskCompletionSource<bool> _taskCompletionSource;
        public string _Question;
        public string _OkText = "Si";
        public string _CancelText = "No";
        public bool _OkCancel;
        public bool _Warning;
        public bool _Ok;
        /// <summary>
        /// The initializer requires this hex-colour resource in the application's resources.
        /// </summary>
        public Color _BorderColor = Color.FromHex(Application.Current.Resources["popUpAskBorderColorHexString"].ToString());
        public string Question { get => _Question; set { _Question = value; OnPropertyChanged(null); } }
        public string OkText { get => _OkText; set { _OkText = value; OnPropertyChanged(null); } }
        public string CancelText { get => _CancelText; set { _CancelText = value; OnPropertyChanged(null); } }
        /// <summary>
        /// Setting true gives OkText "Si" and false gives "Ok", overwriting any text set earlier.
        /// </summary>
        public bool OkCancel { get => _OkCancel; set { _OkCancel = value; OnPropertyChanged(null); OkText = value ? "Si" : "Ok"; } }
        public bool Warning { get => _Warning; set { _Warning = value; OnPropertyChanged(null); } }
        public bool Ok { get => _Ok; set { _Ok = value; OnPropertyChanged(null); } }
        public Color BorderColor { get => _BorderColor; set { _BorderColor = value; OnPropertyChanged(null); } }
        public Task<bool> Result
        {
            get
            {
                // Each read replaces the stored source, so only the task from the latest read is
                // completed.
                _taskCompletionSource = new TaskCompletionSource<bool>();
                return _taskCompletionSource.Task;
            }
        }
        public System.Windows.Input.ICommand OkCommand => new Command(async () => {
            await Navigation.PopPopupAsync();
            // Clearing the field after completing it makes later taps skip SetResult.
            if (_taskCompletionSource != null)
            {
                _taskCompletionSource.SetResult(true);
                _taskCompletionSource = null;
            }
        });
        public System.Windows.Input.ICommand CancelCommand => new Command(async () => {
            await Navigation.PopPopupAsync();
            if (_taskCompletionSource != null)
            {
                _taskCompletionSource.SetResult(false);
                _taskCompletionSource = null;
            }
        });

        public PopUpMsg(string message, bool okCancel = false, bool warning = false, bool ok = false)
        {
            InitializeComponent();
            MainFrame.Margin = new Thickness { Left = 10, Right = 10 };
            Question = message;
            OkCancel = okCancel;
            Ok = ok;
            Warning = warning;
            // Warning wins over ok; with neither, the resource border colour stays.
            if (warning) BorderColor = Color.Red;
            else if (ok) BorderColor = Color.Green;

            BindingContext = this;
        }
    }
}
