/*
 * Shows a popup with a question and two choice buttons, then reports which one the user picked.
 * The caller reads Result, which makes a new TaskCompletionSource and returns its task. The two
 * choice commands and the cancel command each close the popup and complete that task with 1, 2 or
 * null. Result must be read before a command runs, or the popup closes without any task being
 * completed.
 */
using System;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System.Threading.Tasks;
using System.Windows.Input;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IMSClient
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopUpAsk2Values : PopupPage
    {

        /// <summary>
        /// Cleared after completion, so a second tap cannot set a result twice.
        /// </summary>
        TaskCompletionSource<int?> _taskCompletionSource;

        public string _Question;
        public string Question
        {
            get { return _Question; }
            // Passing null as the property name tells bindings that every property changed.
            set { _Question = value; OnPropertyChanged(null); }
        }
        public string _Ok1;
        public string Ok1
        {
            get { return _Ok1; }
            set { _Ok1 = value; OnPropertyChanged(null); }
        }
        public string _Ok2;
        public string Ok2
        {
            get { return _Ok2; }
            set { _Ok2 = value; OnPropertyChanged(null); }
        }
        /// <summary>
        /// Read from the application's resources when the page is created.
        /// </summary>
        public Color _BorderColor = Color.FromHex(Application.Current.Resources["popUpAskBorderColorHexString"].ToString());
        public Color BorderColor
        {
            get { return _BorderColor; }
            set { _BorderColor = value; OnPropertyChanged(null); }
        }

        public Task<int?> Result
        {
            get
            {
                // Each read makes a new source, and only the task from the latest read is
                // completed.
                _taskCompletionSource = new TaskCompletionSource<int?>();
                return _taskCompletionSource.Task;
            }
        }

        public ICommand OkCommand1
        {
            get
            {
                return new Command(async () =>
                {
                    // The popup is removed before the result is set, so the awaiting caller
                    // resumes after the page is gone.
                    await Navigation.PopPopupAsync();
                    if (_taskCompletionSource != null)
                    {
                        _taskCompletionSource.SetResult(1);
                        _taskCompletionSource = null;
                    }
                });
            }
        }

        public ICommand OkCommand2
        {
            get
            {
                return new Command(async () =>
                {
                    await Navigation.PopPopupAsync();
                    if (_taskCompletionSource != null)
                    {
                        _taskCompletionSource.SetResult(2);
                        _taskCompletionSource = null;
                    }
                });
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await Navigation.PopPopupAsync();
                    if (_taskCompletionSource != null)
                    {
                        // Null marks a cancel, kept apart from the choices 1 and 2.
                        _taskCompletionSource.SetResult(null);
                        _taskCompletionSource = null;
                    }
                });
            }
        }

        public PopUpAsk2Values(string message, string ok1, string ok2)
        {
            InitializeComponent();

            MainFrame.Margin = new Thickness { Left = 10, Right = 10 };
            Question = message;
            Ok1 = ok1;
            Ok2 = ok2;
            // The page binds to itself, so the XAML can reach the texts and commands.
            BindingContext = this;
        }
    }
}
