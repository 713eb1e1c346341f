/*
 * Login screen that binds itself to a LoginPageViewBinder, starts the login when PIN entry
 * completes, and refreshes the binder and refocuses the PIN field every time the page appears.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IMSClient
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentBasePage
    {
        private LoginPageViewBinder _viewBinder;

        public bool FromLogout { get; private set; }
        
        public System.Windows.Input.ICommand StopLoadingCommand
        {
            get
            {
                // Each read of this property builds a new Command, which calls DismissAll on the
                // shared RemoteDataManager instance.
                return new Command(() => {
                    RemoteDataManager.Instance.DismissAll();
                });
            }
        }

        public LoginPage() : base(EN_PAGE.LOGIN)
        {
            InitializeComponent();

            _viewBinder = new LoginPageViewBinder(this);
            // The same binder instance serves the XAML bindings and the Completed handler below.
            BindingContext = _viewBinder;

            // Finishing the PIN entry starts the login, as the LOGIN button's bound command does,
            // unless a login is already running.
            LoginPinEntry.Completed += (sender, e) => {
                if (_viewBinder.LoginEnabled)
                    _viewBinder.ExecuteLogin();
            };

            Title = "Login";
            this.SetUseSafeArea(true);
        }

        public void Focus()
        {
            LoginPinEntry.Focus();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            
            // This runs on every appearance, not only the first, so returning to the page also
            // calls the binder's Refresh again.
            _viewBinder.Refresh();
            LoginPinEntry.Focus();
        }
    }
}
