/*
 * Covers the label-information popup that home's INFO SUPPORTO opens. A typed or scanned label
 * shows its reference, its sibling supports, the legs of its trip and the arrival and departure
 * times per depot. An unknown label or a lost network shows an error instead, and closing the
 * popup ends the pending OpenScanPage task. StartOnInfoAsync takes each test from the home page,
 * with depot 1 chosen, to the popup.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

namespace IMSClient.Tests
{
    public class LabelInfoTests
    {
        /// <summary>
        /// Screens show dates as dd/MM/yy, and TestApp moves the server data to today, so the
        /// expected state rows carry today's date.
        /// </summary>
        static readonly string Today = DateTime.Today.ToString("dd/MM/yy");

        static async Task<TestApp> StartOnInfoAsync()
        {
            var app = await TestApp.AtHomeAsync();
            // The popup must be up before the helper returns, because every test types or taps
            // inside it.
            Assert.StartsWith("popup: PopUpScanOpe", app.Run("tap INFO SUPPORTO"));
            return app;
        }

        [Fact]
        public async Task TypedKnownLabelShowsItsReferenceSiblingsDocumentsAndStates()
        {
            await using var app = await StartOnInfoAsync();

            app.Run("type RICERCA BARCODE: 70001.2");
            // The second, empty type is what brings the lookup result on screen here; afterwards
            // the entry is empty, as the last assert checks.
            string info = app.Run("type RICERCA BARCODE:");

            // ID RIF is the part of the label id before its dot, the same split
            // LabelModel.GetIDRiferimento makes.
            Assert.Contains("label: Eti.Trovata:\nlabel: 70001.2\nlabel: ID RIF:\nlabel: 70001\n", info);
            Assert.Contains("label: 70001.1\nlabel: (PEDANA)\nlabel: 70001.2\nlabel: (PEDANA)\nlabel: 70001.3\nlabel: (COLLO)\n", info);
            // the legs in order, each plate taken from the leg before
            Assert.Contains("label: DA:\nlabel: Alimentari Rossi S.p.A.\nlabel: A:\nlabel: Deposito 2\n"
                + "label: BO123AB\nlabel: doc: 1\nlabel: sup: 2\nlabel: DA:\nlabel: Deposito 2\nlabel: A:\nlabel: Deposito 1\n"
                + "label: MI456CD\nlabel: doc: 1\nlabel: sup: 2\nlabel: DA:\nlabel: Deposito 1\nlabel: A:\nlabel: Supermercato Stella\n", info);
            // The depot 2 block gives its Arrivo and Partenza heading, then each sibling label
            // with the date and time the server holds for it.
            Assert.Contains($"label: 2\nlabel: Arrivo\nlabel: Partenza\nlabel: 70001.1\nlabel: {Today}\nlabel: 07:05\n"
                + $"label: 70001.2\nlabel: {Today}\nlabel: 07:06\nlabel: 70001.3\nlabel: {Today}\nlabel: 07:07", info);
            Assert.Contains("entry: RICERCA BARCODE: []", info);
        }

        [Fact]
        public async Task ScannedLabelShowsArrivalBeforeDepartureOfItsDepot()
        {
            await using var app = await StartOnInfoAsync();
            // another device confirms 70001.1 on arrival at depot 2
            await app.OtherDeviceAsync("{\"IDLabel\":\"70001.1\",\"State\":1,\"magId\":\"2\",\"ArrDep\":1,\"idUser\":\"100004\",\"ACTION_REQ_CODE\":21}", labelServer: true);
            Assert.Equal(1, app.Server.LabelState("70001.1", "2", 1));

            string info = app.Run("scan 70001.3");

            Assert.Contains("label: Eti.Trovata:\nlabel: 70001.3\n", info);
            // The fresh arrival carries the current time, so only its shape is matched; it comes
            // before the shipped 07:05 entry of the same label.
            Assert.Matches(new Regex($"label: 2\nlabel: Arrivo\nlabel: Partenza\nlabel: 70001.1\nlabel: {Today}\nlabel: \\d\\d:\\d\\d\n"
                + $"label: {Today}\nlabel: 07:05\nlabel: 70001.2\n"), info);
        }

        [Fact]
        public async Task UnknownLabelOrNoNetworkShowsTheErrorAndNoStates()
        {
            await using var app = await StartOnInfoAsync();
            // A known label is looked up first so that the error case below can prove the earlier
            // result gets cleared.
            Assert.Contains("label: 70031.1\nlabel: (ROLL)", app.Run("type RICERCA BARCODE: 70031.1", "tap [check.png]"));

            app.Run("type RICERCA BARCODE: 99999.1");
            string error = app.Run("tap [check.png]");
            Assert.StartsWith("popup: PopUpMsg", error);
            Assert.Contains("label: Errore: Errore dati non validi", error);
            string after = app.Run("tap Ok");
            Assert.StartsWith("popup: PopUpScanOpe", after);
            Assert.DoesNotContain("Eti.Trovata", after);
            // After the error popup is closed, nothing of the earlier 70031.1 lookup remains on
            // screen.
            Assert.DoesNotContain("70031", after);

            // This changes the connectivity the app reads, on its own main thread; afterwards the
            // lookup shows the no-connection label and keeps the typed code.
            app.OnMainThread("Xamarin.Essentials", "Xamarin.Essentials.Connectivity", "set_NetworkAccess", 1);
            app.Run("type RICERCA BARCODE: 70031.1");
            Assert.Contains("entry: RICERCA BARCODE: [70031.1]\nbutton: [check.png]\nlabel: Connessione assente!", app.Run("type RICERCA BARCODE:"));
        }

        [Fact]
        public async Task ClosingThePopupReturnsFromOpenScanPage()
        {
            await using var app = await TestApp.AtHomeAsync();

            // OpenScanPage is called directly, and its task stays pending while the popup is open;
            // it completes only once the popup closes, by cancel or by a tap outside.
            var open = (Task)app.OnMainThread("IMSClient", "IMSClient.App", "OpenScanPage", false, null);
            Assert.StartsWith("popup: PopUpScanOpe", app.Run(""));
            Assert.False(open.IsCompleted);
            Assert.StartsWith("page: HomePage", app.Run("tap [cancel.png]"));
            Assert.True(open.IsCompleted);

            open = (Task)app.OnMainThread("IMSClient", "IMSClient.App", "OpenScanPage", false, null);
            Assert.StartsWith("page: HomePage", app.Run("tap outside"));
            Assert.True(open.IsCompleted);
        }
    }
}
