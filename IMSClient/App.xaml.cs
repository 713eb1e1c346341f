/*
 * The App class is the application root. Its constructor applies theme resources and registers a
 * data store. It then tries to restore the last session, picks a resolution class, detects the
 * device maker, installs the shell page, creates the barcode manager and subscribes to a
 * printer-set message. The lifecycle hooks start, pause and resume that barcode manager. Static
 * helpers push popups and await their Result tasks, and they let the user pick a printer or
 * warehouse from action sheets. Others play sounds through a platform sound service or send
 * exceptions to App Center when TRACK_ERROR is on. Shared state lives in static fields and in the
 * SessionManager, PrintManager and BarcodeManager singletons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IMSClient.BarcodeReaders;
using IMSClient.Services;
using IMSClient.Views;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Crashes;
using Xamarin.Essentials;
using Xamarin.Forms;
using IMSClient.Managers;
using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Extensions;
using IMSCoreLib.Models;
using IMSCoreLib;
using IMSClient.Models;
using EN_PRINT_SUP_CHOICE = DalraRel.EN_PRINT_SUP_CHOICE;
using QtaSupporti = IMSCoreLib.Models.QtaSupporti;
using DalraRel;
using System.Runtime.CompilerServices;

namespace IMSClient
{
    public partial class App : Application
    {
        /// <summary>
        /// Passed as the animate flag to PushPopupAsync by each PopUp* helper below, so while false
        /// those popups appear without animation. OpenScanPage passes true of its own.
        /// </summary>
        public static bool ANIMATE_NAV = false;
        /// <summary>
        /// Gates TrackError. While false, every TrackError call returns at once and nothing reaches
        /// App Center, even though the catch blocks across this class call it.
        /// </summary>
        public static bool TRACK_ERROR = false;

        public static bool COLLILABEL_ALL = false;

        /// <summary>
        /// These strings are matched case-insensitively against DeviceInfo.Manufacturer in
        /// GetManufactorer.
        /// </summary>
        public const string ZebraManufactorer = "Zebra Technologies";
        public const string HoneywellManufactorer = "Honeywell";
        public const string YesManufactorer = "Alps";
        public const string ArchosManufactorer = "Archos";
        public const string OpticonManufactorer = "Opticon";
        public const int LBL_CHARLIMIT = 50;

        public static readonly int DefaultServerPort = 17000;
        /// <summary>
        /// NULL doubles as "not yet detected". The getter re-runs detection whenever the cached
        /// value is NULL, so on an unrecognised device every read calls GetManufactorer again.
        /// </summary>
        static EN_MANUFACTORER _MANUFACTORER = EN_MANUFACTORER.NULL;
        public static EN_MANUFACTORER MANUFACTORER
        {
            get
            {
                if (_MANUFACTORER == EN_MANUFACTORER.NULL)
                    _MANUFACTORER = App.GetManufactorer();
                return _MANUFACTORER;
            }
            set
            {
                _MANUFACTORER = value;
            }
        }
        /// <summary>
        /// IsTablet and IsPhone read Device.Idiom, so on other idioms, such as desktop, both are
        /// false.
        /// </summary>
        public static bool IsTablet
        {
            get
            {
                return (Xamarin.Forms.Device.Idiom == TargetIdiom.Tablet);
            }
        }
        public static bool IsPhone
        {
            get
            {
                return (Xamarin.Forms.Device.Idiom == TargetIdiom.Phone);
            }
        }

        /// <summary>
        /// A fixed value of 60 that does not depend on idiom or resolution.
        /// </summary>
        public static double BottomBarHeight
        {
            get { return 60; }
        }

        /// <summary>
        /// Starts as HIGH and is replaced in the constructor once the display width is known.
        /// </summary>
        public static EN_RESOLUTION RES = EN_RESOLUTION.HIGH;

        public App()
        {
            // The theme is applied after InitializeComponent, so its Resources entries replace any
            // XAML resources that use the same keys.
            InitializeComponent();

            InitializeTheme();

            // Lets later DependencyService.Get calls resolve MockDataStore.
            DependencyService.Register<MockDataStore>();

            // This async void method has no await, so it runs to completion before the constructor
            // moves on.
            RestoreLastSessionIfAvailable();

            var disp = DeviceDisplay.MainDisplayInfo;

            // Divides pixel width by density to get a density-independent width. For example, 1080
            // px at density 3 gives 360, which is HIGH, while 480 px at density 1.5 gives 320,
            // which is LOW.
            if ((disp.Width / disp.Density) > 350)
                RES = EN_RESOLUTION.HIGH;
            else
                RES = EN_RESOLUTION.LOW;

            // Stores the detected value through the setter. A NULL result is still detected again
            // on the next getter read.
            MANUFACTORER = App.GetManufactorer();
            MainPage = new AppShell();
            // Creates the barcode manager singleton here; OnStart later calls Start on this
            // instance.
            BarcodeManager.NewInstance();

            // Listens for the message named by EN_BC_EVENTS.SETPRINTER with a
            // PrintersModelResponse sender. The body is moved to the main thread because it plays
            // a sound and shows an alert on the current MainPage.
            MessagingCenter.Subscribe<PrintersModelResponse>(this, EN_BC_EVENTS.SETPRINTER.ToString(), (sender) =>
            {
                try
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        PlaySuccess();
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("", "Stampante associata!", "OK");
                    });

                }
                catch (Exception ex)
                {
                    App.TrackError(ex);
                }

            });

        }

        /// <summary>
        /// Pushes a scan popup with EN_ARRDEP.NULL and animation on. Awaiting pop.Result makes this
        /// task complete only when the popup delivers its result, and that value is then discarded.
        /// </summary>
        public static async Task OpenScanPage(bool confirmationEnabled, string bc = null)
        {
            PopUpScanOpe pop = new PopUpScanOpe(IMSCoreLib.EN_ARRDEP.NULL, confirmationEnabled, bc);
            await PopupNavigation.Instance.PushAsync(pop, true);
            await pop.Result;
        }

        protected override async void OnStart()
        {
            // Handle when your app starts
            AppCenter.Start("<APPCENTER_APP_SECRET>",
            typeof(Crashes));

            // Starts barcode handling only after App Center is running, so crash reporting is
            // active while the manager starts.
            await BarcodeManager.Instance.Start();

        }

        /// <summary>
        /// Pause here pairs with Resume in OnResume, so the barcode manager is halted while the app
        /// is in the background.
        /// </summary>
        protected override void OnSleep()
        {
            // Handle when your app sleeps
            BarcodeManager.Instance.Pause();
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
            BarcodeManager.Instance.Resume();
        }

        /// <summary>
        /// Does nothing when no user is logged in. Otherwise it asks for confirmation on
        /// Shell.Current, and only on "Si" does it clear the user data and rebuild the shell. Being
        /// async void, callers cannot await the outcome.
        /// </summary>
        public static async void Logout()
        {
            try
            {

                if (!SessionManager.Instance.IsUserLogged)
                    return;

                if (!await Xamarin.Forms.Shell.Current.DisplayAlert("Logout", "Continuare con il logout?", "Si", "No"))
                    return;

                SessionManager.Instance.CleanUserData();
                GoHome();

            }
            catch (Exception ex)
            {
                App.TrackError(ex);
            }
        }

        public static void GoHome()
        {
            try
            {

                // Replacing MainPage with a new AppShell drops the whole current navigation stack
                // instead of popping back through it.
                Current.MainPage = new AppShell();

            }
            catch (Exception ex)
            {
                App.TrackError(ex);
            }
        }

        /// <summary>
        /// Exact matches are tried first and the substring test comes after them. For example,
        /// "zebra inc" fails the exact Zebra check but matches "ZEBRA" in the fallback. An
        /// unmatched name returns NULL. A null Manufacturer makes Equals throw, and the catch turns
        /// that into NULL.
        /// </summary>
        static EN_MANUFACTORER GetManufactorer()
        {
            try
            {
                string manufactorer = Xamarin.Essentials.DeviceInfo.Manufacturer;

                if (manufactorer.Equals(ZebraManufactorer, StringComparison.CurrentCultureIgnoreCase))
                    return EN_MANUFACTORER.ZEBRA;
                else if (manufactorer.Equals(HoneywellManufactorer, StringComparison.CurrentCultureIgnoreCase))
                    return EN_MANUFACTORER.HONEYWELL;
                else if (manufactorer.Equals(ArchosManufactorer, StringComparison.CurrentCultureIgnoreCase))
                    return EN_MANUFACTORER.ARCHOS;
                else if (manufactorer.Equals(OpticonManufactorer, StringComparison.CurrentCultureIgnoreCase))
                    return EN_MANUFACTORER.OPTICON;

                else if (manufactorer.ToUpper().Contains("ZEBRA"))
                    return EN_MANUFACTORER.ZEBRA;

                else if (manufactorer.Equals(YesManufactorer, StringComparison.CurrentCultureIgnoreCase))
                    return EN_MANUFACTORER.ALPS;
                else
                    return EN_MANUFACTORER.NULL;
            }
            catch (Exception ex)
            {
                App.TrackError(ex);
                return EN_MANUFACTORER.NULL;
            }
        }

        public async void RestoreLastSessionIfAvailable()
        {
            try
            {
                // Only when GetLastSession reports a stored session is the remote data manager's
                // UtlDataService read. Exceptions are tracked and not rethrown, so construction
                // carries on.
                if (SessionManager.Instance.GetLastSession())
                {
                    var utlServ = RemoteDataManager.Instance.UtlDataService;
                }


            }
            catch (Exception ex)
            {
                App.TrackError(ex);
            }
        }

        /// <summary>
        /// Uses raw pixel sizes, not density-scaled ones, so the result depends on the panel
        /// resolution rather than the physical size. The check is height &lt;= 2000 and width
        /// &lt;= 1000.
        /// </summary>
        public static bool IsASmallDevice()
        {
            var disp = DeviceDisplay.MainDisplayInfo;

            var h = disp.Height;
            var w = disp.Width;
            // For example, 720x1280 gives true, while 1080x2160 gives false because the height is
            // over 2000.
            return (h <= 2000 && w <= 1000);

        }

        /// <summary>
        /// Values are stored under string keys that pages look up by name. Some keys differ from
        /// their variable names: buttonStyleWithBorder is "buttonStyleOpe", buttonWhiteRoundStyle
        /// is "buttonWhiteStyle" and buttonConfirmOKStyle is "buttonConfirmStyle".
        /// </summary>
        protected void InitializeTheme()
        {
            #region COLORS
            Resources["primaryColor"] = ColorUtility.PrimaryColorHex;
            Resources["primarySubColorHex"] = ColorUtility.PrimarySubColorHex;
            Resources["primaryColorBlackHex"] = ColorUtility.PrimaryColorBlackHex;
            Resources["secondaryColor"] = ColorUtility.SecondaryColorHex;
            Resources["primaryTextColor"] = ColorUtility.PrimaryTextColorHex;
            Resources["secondaryTextColor"] = ColorUtility.SecondaryTextColorHex;
            Resources["backgroundColorHexString"] = ColorUtility.BackgroundColorHexString;
            Resources["detailValueColorHexString"] = ColorUtility.DetailValueColorHexString;
            Resources["detailItemColorHexString"] = ColorUtility.DetailItemColorHexString;
            Resources["docHeadBackgroundColorHexString"] = ColorUtility.DocHeadBackgroundColorHexString;
            Resources["aziHeadBackgroundColorHexString"] = ColorUtility.AziHeadBackgroundColorHexString;
            Resources["bottomBarBackgroundColorHexString"] = ColorUtility.BottomBarBackgroundColorHexString;

            Resources["popUpAskBorderColorHexString"] = ColorUtility.PopUpAskBorderColorHexString;
            Resources["popUpAskBackgroundColorHexString"] = ColorUtility.PopUpAskBackgroundColorHexString;

            Resources["ConfirmHex"] = ColorUtility.ConfirmHex;
            Resources["UndoHex"] = ColorUtility.UndoHex;




            // The shared base has a white border, primary-colour fill, white 12-point text and
            // radius 10, with no width. buttonStyle builds on it.
            Style buttonBaseStyle = new Style(typeof(Button))
            {
                Setters ={
                    new Setter {Property = Button.BorderColorProperty,  Value = Color.White},
                    new Setter {Property =  Button.BackgroundColorProperty,  Value = ColorUtility.PrimaryColorHex },
                    new Setter {Property =  Button.TextColorProperty,  Value = Color.White },
                    new Setter {Property =  Button.FontSizeProperty,  Value = 12 },
                    new Setter {Property =  Button.CornerRadiusProperty,  Value = 10},
                    new Setter {Property =  Button.BorderWidthProperty,  Value = 1d},
                    new Setter {Property =  Button.HorizontalOptionsProperty,  Value = LayoutOptions.CenterAndExpand },
                    new Setter {Property =  Button.VerticalOptionsProperty,  Value = LayoutOptions.CenterAndExpand }
                }                     
            };

            Resources["buttonBaseStyle"] = buttonBaseStyle;

            // Based on buttonBaseStyle, so the width setter added next applies only to buttonStyle.
            Style buttonStyle = new Style(typeof(Button)) { BasedOn = buttonBaseStyle };
            buttonStyle.Setters.Add(new Setter { Property = Button.WidthRequestProperty, Value = 120d });

            Resources["buttonStyle"] = buttonStyle;

            // A standalone style, not based on buttonBaseStyle. Its border and text are black, its
            // fill is white and its border is thicker at 3, with its own fixed width of 120.
            Style buttonStyleWithBorder = new Style(typeof(Button)) {
                Setters ={
                    new Setter {Property = Button.BorderColorProperty,  Value = Color.Black},
                    new Setter {Property =  Button.BackgroundColorProperty,  Value = Color.White },
                    new Setter {Property =  Button.WidthRequestProperty,  Value = 120d },
                    new Setter {Property =  Button.TextColorProperty,  Value = Color.Black },
                    new Setter {Property =  Button.FontSizeProperty,  Value = 12 },
                    new Setter {Property =  Button.CornerRadiusProperty,  Value = 10},
                    new Setter {Property =  Button.BorderWidthProperty,  Value = 3d},
                    new Setter {Property =  Button.HorizontalOptionsProperty,  Value = LayoutOptions.CenterAndExpand },
                    new Setter {Property =  Button.VerticalOptionsProperty,  Value = LayoutOptions.CenterAndExpand }
                }
                                           
            };

            Resources["buttonStyleOpe"] = buttonStyleWithBorder;

            // Button.BackgroundColorProperty is the same bindable property that ImageButton
            // inherits from VisualElement, so this setter does make the image button background
            // transparent.
            Style imageButtonStyle = new Style(typeof(ImageButton))
            {
                Setters ={
                    new Setter {Property = ImageButton.BorderColorProperty,  Value = Color.Transparent},
                    new Setter {Property =  Button.BackgroundColorProperty,  Value = Color.Transparent },
                    new Setter {Property =  ImageButton.CornerRadiusProperty,  Value = 10},
                    new Setter {Property =  ImageButton.BorderWidthProperty,  Value = 0d},
                    new Setter {Property =  ImageButton.PaddingProperty,  Value = 2d},
                    new Setter {Property =  ImageButton.HorizontalOptionsProperty,  Value = LayoutOptions.FillAndExpand },
                    new Setter {Property =  ImageButton.VerticalOptionsProperty,  Value = LayoutOptions.FillAndExpand }
                }

            };

            Resources["imageButtonStyle"] = imageButtonStyle;

            // Same layout as buttonBaseStyle but with a transparent fill, so only the white border
            // and text show on the background behind it.
            Style buttonWhiteRoundStyle = new Style(typeof(Button))
            {
                Setters ={
                    new Setter {Property = Button.BorderColorProperty,  Value = Color.White},
                    new Setter {Property =  Button.BackgroundColorProperty,  Value = Color.Transparent },
                    new Setter {Property =  Button.TextColorProperty,  Value = Color.White },
                    new Setter {Property =  Button.FontSizeProperty,  Value = 12 },
                    new Setter {Property =  Button.CornerRadiusProperty,  Value = 10},
                    new Setter {Property =  Button.BorderWidthProperty,  Value = 1d},
                    new Setter {Property =  Button.HorizontalOptionsProperty,  Value = LayoutOptions.CenterAndExpand },
                    new Setter {Property =  Button.VerticalOptionsProperty,  Value = LayoutOptions.CenterAndExpand }
                }

            };

            Resources["buttonWhiteStyle"] = buttonWhiteRoundStyle;


            // Sets Text to "OK", so a button using this style shows OK unless it sets its own
            // Text. No background colour is set, so the button keeps its default.
            Style buttonConfirmOKStyle = new Style(typeof(Button))
            {
                Setters ={
                    new Setter {Property = Button.BorderColorProperty,  Value = Color.White},
                    new Setter {Property =  Button.TextColorProperty,  Value = Color.White },
                    new Setter {Property =  Button.FontSizeProperty,  Value = 16 },
                    new Setter {Property =  Button.TextProperty,  Value = "OK" },
                    new Setter {Property =  Button.CornerRadiusProperty,  Value = 10},
                    new Setter {Property =  Button.BorderWidthProperty,  Value = 1d},
                    new Setter {Property =  Button.HorizontalOptionsProperty,  Value = LayoutOptions.CenterAndExpand },
                    new Setter {Property =  Button.VerticalOptionsProperty,  Value = LayoutOptions.CenterAndExpand }
                }

            };

            Resources["buttonConfirmStyle"] = buttonConfirmOKStyle;

            // Rounded (20) borderless-shadow frame using the primary colour as border and the
            // secondary colour as fill, padding 10.
            Style frameStyle = new Style(typeof(Frame))
            {

                Setters ={
                    new Setter {Property = Frame.HasShadowProperty,  Value = false},
                    new Setter {Property =  Frame.BorderColorProperty,  Value = ColorUtility.PrimaryColorHex},
                    new Setter {Property =  Frame.BackgroundColorProperty,  Value = ColorUtility.SecondaryColorHex },
                    new Setter {Property =  Frame.CornerRadiusProperty,  Value = 20},
                    new Setter {Property =  Frame.PaddingProperty,  Value = 10}
                }

            };

            Resources["frameStyle"] = frameStyle;

            Style labelListStyle = new Style(typeof(Label))
            {
                Setters ={
                    new Setter {Property = Label.FontSizeProperty, Value = 14},
                }

            };
            Resources["labelListStyle"] = labelListStyle;



            // labelHInfoStyle and labelInfoStyle align to the bottom. The info style is larger
            // (16) and dark blue, while the header style is 14 and black.
            Style labelHInfoStyle = new Style(typeof(Label))
            {
                Setters ={
                    new Setter {Property = Label.FontSizeProperty,  Value = 14 },
                    new Setter {Property =  Label.TextColorProperty,  Value = Color.Black },
                    new Setter {Property =  Label.VerticalOptionsProperty,  Value = LayoutOptions.End }
                }

            };
            Resources["labelHInfoStyle"] = labelHInfoStyle;


            Style labelInfoStyle = new Style(typeof(Label))
            {
                Setters ={
                    new Setter {Property = Label.FontSizeProperty,  Value = 16 },
                    new Setter {Property =  Label.TextColorProperty,  Value = Color.DarkBlue },
                    new Setter {Property =  Label.VerticalOptionsProperty,  Value = LayoutOptions.End }
                }

            };
            Resources["labelInfoStyle"] = labelInfoStyle;

            #endregion
        }

        /// <summary>
        /// The four PopUpMsg helpers differ only in the three flags passed to PopUpMsg. Each pushes
        /// onto the navigation of MainPage as it is at call time, then awaits page.Result, so the
        /// caller resumes only when the popup resolves.
        /// </summary>
        public static async Task<bool> PopUpMsg(string message)
        {
            INavigation nav = Current.MainPage.Navigation;
            var page = new PopUpMsg(message, false, false, false);
            await nav.PushPopupAsync(page, ANIMATE_NAV);
            return await page.Result;
        }

        public static async Task<bool> PopUpOkMsg(string message)
        {
            INavigation nav = Current.MainPage.Navigation;
            var page = new PopUpMsg(message, false, false, true);
            await nav.PushPopupAsync(page, ANIMATE_NAV);
            return await page.Result;
        }

        public static async Task<bool> PopUpErrMsg(string message)
        {
            INavigation nav = Current.MainPage.Navigation;
            var page = new PopUpMsg(message, false, true, false);
            await nav.PushPopupAsync(page, ANIMATE_NAV);
            return await page.Result;
        }

        public static async Task<bool> PopUpAskMsg(string message, bool warning = false)
        {
            INavigation nav = Current.MainPage.Navigation;
            var page = new PopUpMsg(message, true, warning, false);
            await nav.PushPopupAsync(page, ANIMATE_NAV);
            return await page.Result;
        }

        /// <summary>
        /// Returns the popup's int? result unchanged. PopUpPrintSupporti reads null as dismissed
        /// and 1 as the first button.
        /// </summary>
        public static async Task<int?> PopUpAsk2Values(string message, string ok1, string ok2)
        {
            INavigation nav = Current.MainPage.Navigation;
            var page = new PopUpAsk2Values(message, ok1, ok2);
            await nav.PushPopupAsync(page, ANIMATE_NAV);
            return await page.Result;
        }

        public static async Task<AskValueDateRet> PopUpAskDate(string msgVal, string msgDate, DateTime? curDate)
        {
            INavigation nav = Current.MainPage.Navigation;
            // Passes null as the third argument and curDate as the date to show first.
            var page = new PopUpAskValueDate(msgVal, msgDate, null, curDate);


            await nav.PushPopupAsync(page, ANIMATE_NAV);
            return await page.Result;
        }

        /// <summary>
        /// Returns NONE, meaning print nothing, when there is nothing to print or the user
        /// declines. OK_NOCOLLI is returned only from the two-choice prompt.
        /// </summary>
        public static async Task<EN_PRINT_SUP_CHOICE> PopUpPrintSupporti(QtaSupporti supporti, int existingLabels)
        {
            // A null object or a zero total returns NONE without any prompt.
            if (supporti == null || supporti.TotSupporti == 0)
                return EN_PRINT_SUP_CHOICE.NONE;

            bool okBtn = false;
            int? okBtn2 = null;
            // Both counts present: the user chooses between two label counts. If either count is
            // zero, the else-if chain below asks a single yes/no question. No loose supports with
            // one collo, or with PrintAllColli not true, asks for 1 label. No loose supports
            // otherwise asks for the Colli count. Any other case asks for TotSupporti.
            if (supporti.TotSupportiNoColli > 0 && supporti.Colli > 0)
            {

                // When labels already exist, only a yes/no on reprinting them is asked, and the
                // count choice is skipped.
                if (existingLabels > 0)
                {
                    okBtn = await PopUpAskMsg(existingLabels > 1 ? "Stampare le " + existingLabels.ToString() + " etichette?" : "Stampare l'etichetta?");
                    return okBtn ? EN_PRINT_SUP_CHOICE.OK_ALL : EN_PRINT_SUP_CHOICE.NONE;
                }

                // With PrintAllColli null or false, the second button offers one more than the
                // loose count: TotSupportiNoColli 3 gives buttons "3" and "4". With PrintAllColli
                // true, it offers TotSupporti instead, for example "3" and "7" when TotSupporti is
                // 7.
                if (!SessionManager.Instance.PrintAllColli.HasValue || SessionManager.Instance.PrintAllColli == false)
                    okBtn2 = await PopUpAsk2Values("Quante etichette stampare?", supporti.TotSupportiNoColli.ToString(), (supporti.TotSupportiNoColli + 1).ToString());
                else
                    okBtn2 = await PopUpAsk2Values("Quante etichette stampare?", supporti.TotSupportiNoColli.ToString(), supporti.TotSupporti.ToString());

                // A null result means the popup was dismissed. A result of 1 is the first button,
                // whose count leaves the colli out; any other value prints them all.
                if (okBtn2 == null)
                    return EN_PRINT_SUP_CHOICE.NONE;
                else if (okBtn2 == 1)
                    return EN_PRINT_SUP_CHOICE.OK_NOCOLLI;
                else
                    return EN_PRINT_SUP_CHOICE.OK_ALL;
            }
            else if (supporti.TotSupportiNoColli == 0 && (supporti.Colli == 1 || SessionManager.Instance.PrintAllColli != true))
                okBtn = await PopUpAskMsg("Stampare 1 etichetta?");
            else if (supporti.TotSupportiNoColli == 0)
                okBtn = await PopUpAskMsg("Stampare " + supporti.Colli + " etichette?");
            else if (supporti.TotSupporti == 1)
                okBtn = await PopUpAskMsg("Stampare 1 etichetta?");
            else
                okBtn = await PopUpAskMsg("Stampare " + supporti.TotSupporti + " etichette?");


            // Every single-question branch maps yes to OK_ALL and no to NONE.
            return okBtn ? EN_PRINT_SUP_CHOICE.OK_ALL : EN_PRINT_SUP_CHOICE.NONE;
        }

        public static async Task<bool> SelectPrinter()
        {
            try
            {
                // Refreshes the list, the default printer and PrintAllColli before the sheet is
                // shown. The returned count is ignored; PrintersListNotEmpty decides.
                await LoadPrinters();
                if (PrintManager.Instance.PrintersListNotEmpty)
                {
                    // The cancel button is "CHIUDI" and the destruction button shows the current
                    // default as "(SELEZIONATA: code)". The remaining buttons are the printer
                    // codes.
                    string selprinter = await Current.MainPage.DisplayActionSheet("STAMPANTI", "CHIUDI",
                        "(SELEZIONATA:  " + PrintManager.Instance.DefaultPrinter?.Code + ")",
                        PrintManager.Instance.Printers?.Select(p => p.Code).ToArray());

                    // Blank, the cancel text and the destruction entry (prefix "(SEL") are all
                    // rejected. Only a real printer code is sent to the barcode manager, and only
                    // then is true returned.
                    if (!String.IsNullOrWhiteSpace(selprinter) && selprinter != "CHIUDI" && !selprinter.StartsWith("(SEL"))
                    {
                        await BarcodeManager.Instance.SetPrinter(selprinter);
                        return true;
                    }
                }
                else
                    await App.PopUpErrMsg("Nessuna stampante disponibile!");
                return false;
            }
            catch (Exception ex)
            {
                App.TrackError(ex);
                return false;
            }
        }

        /// <summary>
        /// Returns the number of printer codes on success, 0 when the response is unsuccessful or
        /// its code list is null, and -1 when an exception is thrown. A null Element, for example,
        /// throws and returns -1.
        /// </summary>
        public static async Task<int> LoadPrinters()
        {
            try
            {
                Outcome<GetPrintersModelResponse, DataException> printers = await PrintManager.Instance.LOC_GetPrinterList();

                if (printers.Element.Success)
                {
                    // Stores PrintAllColli for the session; PopUpPrintSupporti reads it to choose
                    // its button counts.
                    SessionManager.Instance.PrintAllColli = printers.Element.PrintAllColli;
                    PrintManager.Instance.AddUpdPrinters(printers.Element.PrintersCode);
                    PrintManager.Instance.SetDeafaultPrinter(printers.Element.DefaultPrinterCode);
                    return printers.Element.PrintersCode != null ? printers.Element.PrintersCode.Count : 0;
                }
                else
                    return 0;
            }
            catch (Exception ex)
            {
                App.TrackError(ex);
                return -1;
            }

        }

        public static async Task<bool> SelectMag()
        {
            try
            {
                // With a null or empty warehouse list no sheet is shown and false is returned.
                if (SessionManager.Instance.MagList != null && SessionManager.Instance.MagList.Count > 0)
                {
                    string selmag = await Current.MainPage.DisplayActionSheet("MAGAZZINI",
                        "CHIUDI", "(SEL:  " + SessionManager.Instance.CurrentMag?.Description + ")",
                        SessionManager.Instance.MagList.Select(m => m.Description).ToArray());
                    // Blank, "CHIUDI" and the "(SEL:" entry that shows the current warehouse are
                    // ignored.
                    if (!String.IsNullOrWhiteSpace(selmag) && selmag != "CHIUDI" && !selmag.StartsWith("(SEL:"))
                    {
                        // Sets the static IDDeposito from the first warehouse whose description
                        // matches. If two warehouses share a description, the first one wins.
                        SessionManager.IDDeposito = SessionManager.Instance.MagList.FirstOrDefault(m => (m.Description == selmag)).IDDeposito;
                        return true;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                App.TrackError(ex);
                return false;
            }
        }

        /// <summary>
        /// Plays the success sound twice, 100 ms apart. Being async void, the caller carries on at
        /// once while the second sound is still pending.
        /// </summary>
        public static async void PlayFullSuccess()
        {
            DependencyService.Get<IPlaySoundService>().PlaySuccess();
            await Task.Delay(100);
            DependencyService.Get<IPlaySoundService>().PlaySuccess();
        }

        public static void PlaySuccess()
        {
            DependencyService.Get<IPlaySoundService>().PlaySuccess();
        }

        public static void PlayLowSuccess()
        {
            DependencyService.Get<IPlaySoundService>().PlayLowSuccess();
        }

        public static void PlayError()
        {
            DependencyService.Get<IPlaySoundService>().PlayError();
        }

        public static void PlayAlarm()
        {
            DependencyService.Get<IPlaySoundService>().PlayAlarm();
        }

        public static void PlayNotification()
        {
            DependencyService.Get<IPlaySoundService>().PlayNotification();
        }

        /// <summary>
        /// The caller name, file path and line number are filled in automatically at each call site
        /// and sent to App Center as properties. A null exception is ignored. Any failure while
        /// tracking is swallowed, so calling this from a catch block never throws a new exception.
        /// </summary>
        public static void TrackError(Exception e, [CallerMemberName] string callerMethod = null, [CallerFilePath] string filePath = null, [CallerLineNumber] int lineNumber = -1)
        {
            try
            {
                if (!TRACK_ERROR || e == null)
                    return;

                var properties = new Dictionary<string, string> {
                        { "CallerMethod", callerMethod },
                        { "CallerFilePath", filePath },
                        { "CallerLineNumber", lineNumber.ToString() }
                };

                Microsoft.AppCenter.Crashes.Crashes.TrackError(e, properties);
            }
            catch (Exception)
            {
            }
        }

    }
}
