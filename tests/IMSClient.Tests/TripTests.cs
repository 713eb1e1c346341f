/*
 * Drives depot 1's arrivals and departures list and the trip page it opens, against the in-process
 * server whose data TestApp moves to today and tomorrow. Tests reach the list through
 * ArrivalsAsync and read it with Rows. Scans and other devices' changes are checked both on screen
 * and in the server's document, trip and label states. Documents use side A, label states at depot
 * 1 use side 1, and departures are a second tab of the same page.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

namespace IMSClient.Tests
{
    /// <summary>Arrivals and departures of depot 1, and a trip's documents confirmed by scanning
    /// their labels (trip 501 arrives with documents 1001 (labels 70001.1-3), 1002 and 1003; trip
    /// 505 arrives tomorrow).</summary>
    public class TripTests
    {
        /// <summary>
        /// The toolbar and messages show dates as dd/MM/yy, while the date dialog is typed as
        /// dd/MM/yyyy.
        /// </summary>
        static readonly string Today = DateTime.Today.ToString("dd/MM/yy");
        static readonly string Tomorrow = DateTime.Today.AddDays(1).ToString("dd/MM/yy");

        /// <summary>Signs in, chooses depot 1 and opens ARRIVI/PARTENZE from home.</summary>
        internal static async Task<TestApp> ArrivalsAsync(Func<string, string> data = null)
        {
            // The optional data edit reaches the server before it starts.
            var app = await TestApp.AtHomeAsync(data);
            app.Run("tap ARRIVI/PARTENZE");
            return app;
        }

        /// <summary>The list rows shown, each with its spaces collapsed.</summary>
        static string[] Rows(string screen) =>
            screen.Split('\n').Where(l => l.StartsWith("row: ")).Select(l => Regex.Replace(l, " +", " ")).ToArray();

        [Fact]
        public async Task ListShowsTheDaysTripsAndTheFiltersNarrowIt()
        {
            await using var app = await ArrivalsAsync();

            string list = app.Screen;
            Assert.Contains("title: Arrivi", list);
            Assert.Contains("toolbar: " + Today, list);
            // Today's four arrivals appear in this order, and the note column appears only on rows
            // that have a note.
            Assert.Equal(new[]
            {
                "row: (Red) | Neri Paolo | Scarico in baia 3 | BO123AB | 0 | /3 | 501",
                "row: (Yellow) | Blu Sara | Merce in contestazione | TO789EF | 0 | /1 | 503",
                "row: (Green) | Viola Anna | GE555LM | 1 | /1 | 504",
                "row: (Blue) | Grigi Luca | VR246NP | 1 | /2 | 506",
            }, Rows(list));
            Assert.Contains("button: ARRIVI (4)", list);

            // the state boxes: completed trips left out
            app.Run("tap FILTRO", "tap Completati");
            // The panel's changes apply on its check button, and trip 504 is the one left out with
            // Completati cleared.
            Assert.DoesNotContain("504", string.Join("\n", Rows(app.Run("tap [check]"))));
            Assert.Equal(3, Rows(app.Screen).Length);

            // the search on plate or driver, then cleared
            Assert.Equal(new[] { "row: (Red) | Neri Paolo | Scarico in baia 3 | BO123AB | 0 | /3 | 501" }, Rows(app.Run("type search neri")));
            Assert.Equal(new[] { "row: (Yellow) | Blu Sara | Merce in contestazione | TO789EF | 0 | /1 | 503" }, Rows(app.Run("type search to789")));
            // CLR clears only the search; the Completati filter still holds, so three rows remain.
            Assert.Equal(3, Rows(app.Run("tap CLR")).Length);

            // the trip id, then every filter cleared
            app.Run("tap FILTRO", "tap Completati", "type ID: 504");
            // The second Completati tap brings completed trips back, and the ID filter then leaves
            // only trip 504.
            Assert.Equal(new[] { "row: (Green) | Viola Anna | GE555LM | 1 | /1 | 504" }, Rows(app.Run("type ID:")));
            app.Run("tap FILTRO");
            // The eraser clears every filter, so all four trips return.
            Assert.Equal(4, Rows(app.Run("tap [eraser]")).Length);

            // a filter set again after the clear, applied by closing the panel
            app.Run("tap FILTRO", "tap Completati", "tap FILTRO", "tap FILTRO", "tap [eraser]", "tap FILTRO", "tap Completati");
            // Closing the panel with FILTRO also applies what it holds, so the filter set after
            // the clear takes effect.
            Assert.Equal(3, Rows(app.Run("tap FILTRO")).Length);

            // departures
            string departures = app.Run("tap PARTENZE");
            Assert.Contains("title: Partenze", departures);
            // Departures keep a count of their own, and the arrivals button still shows 4.
            Assert.Equal(new[] { "row: (Red) | Gialli Marco | Consegne Como e Varese | MI456CD | 0 | /2 | 502" }, Rows(departures));
            Assert.Contains("button: PARTENZE (1)", departures);
            Assert.Contains("button: ARRIVI (4)", departures);
        }

        [Fact]
        public async Task DatePickerAndDayStepsReloadTheList()
        {
            await using var app = await ArrivalsAsync();

            // Tapping the toolbar date opens the date dialog.
            Assert.Contains("dialog: date", app.Run("tap " + Today));
            string tomorrow = app.Run("type date " + DateTime.Today.AddDays(1).ToString("dd/MM/yyyy"));
            Assert.Contains("toolbar: " + Tomorrow, tomorrow);
            // Only trip 505 arrives tomorrow.
            Assert.Equal(new[] { "row: (Red) | Rosa Elena | PD135RS | 0 | /1 | 505" }, Rows(tomorrow));
            Assert.Contains("button: ARRIVI (1)", tomorrow);

            // a day with no trip: the empty list with its day steps
            app.Run("tap " + Tomorrow);
            string empty = app.Run("type date " + DateTime.Today.AddDays(2).ToString("dd/MM/yyyy"));
            Assert.Contains("label: LISTA VUOTA", empty);
            Assert.Contains("button: ARRIVI (0)", empty);
            // [Back] steps one day back, from the empty day to tomorrow.
            Assert.Single(Rows(app.Run("tap [Back]")));
            Assert.Contains("toolbar: " + Tomorrow, app.Screen);
            app.Run("tap " + Tomorrow, "type date " + DateTime.Today.AddDays(-1).ToString("dd/MM/yyyy"));
            // From yesterday, the turned [Back] steps a day forward, back to today's four trips.
            Assert.Equal(4, Rows(app.Run("tap [Back] turned 180")).Length);
            Assert.Contains("toolbar: " + Today, app.Screen);
        }

        [Fact]
        public async Task ScannedLabelOpensItsTripOrSaysWhereItIs()
        {
            await using var app = await ArrivalsAsync();

            // on another day, unknown to any trip of the depot, unknown at all
            Assert.Contains($"label: Viaggio non valido! Data scarico {Tomorrow} TARGA: PD135RS AUT: Rosa Elena", app.Run("scan 70051.1"));
            // 60001.1 matches no trip of this depot, and 99999.1 is unknown to the server; each
            // message is dismissed with Ok before the next scan.
            Assert.Contains("label: Nessun viaggio trovato!", app.Run("tap Ok", "scan 60001.1"));
            Assert.Contains("label: Errore dati non validi", app.Run("tap Ok", "scan 99999.1"));
            Assert.StartsWith("page: ArrDepPage", app.Run("tap Ok"));

            // A label of a trip on the list opens that trip's page.
            string trip = app.Run("scan 70001.2");
            Assert.StartsWith("page: TravelPage", trip);
            Assert.Contains("title: Viaggio: 501", trip);
            Assert.Contains("label: Neri Paolo", trip);
            // The third row has no label count, as its labels exist only once printed, which
            // RowPopupTests shows.
            Assert.Equal(new[]
            {
                "row: (Red) | Alimentari Rossi S.p.A. | ...001 | 0/3 | CI Alimentari Rossi S.p.A. Firenze | Cr Deposito 2 Bologna > Sc Deposito 1 Milano | DF Supermercato Stella Como | ped:2 cl:3",
                "row: (Red) | Dolciaria Bianchi S.r.l. | ...002 | 0/2 | CI Dolciaria Bianchi S.r.l. Torino | Cr Deposito 2 Bologna > Sc Deposito 1 Milano | DF Market Aurora Varese | eu:2",
                "row: (Red) | Cartiere Verdi S.n.c. | CI Cartiere Verdi S.n.c. Lucca | Cr Deposito 2 Bologna > Sc Deposito 1 Milano | DF Emporio Sole Bergamo | ped:1 cl:4",
            }, Rows(trip));

            // departures: the same label opens the departing trip
            app.Run("back", "tap PARTENZE");
            // On the departures tab, the same label opens the departing trip.
            Assert.Contains("title: Viaggio: 502", app.Run("scan 70001.2"));
        }

        [Fact]
        public async Task ScanningAllADocumentsLabelsConfirmsIt()
        {
            await using var app = await ArrivalsAsync();
            app.Run("tap Neri Paolo");

            // Each scan confirms one label at depot 1 on side 1 and moves the count on, while the
            // document stays DACON until all are scanned.
            Assert.Contains("row: (Red) | Alimentari Rossi S.p.A. | ...001 | 1/3", app.Run("scan 70001.1"));
            Assert.Equal(1, app.Server.LabelState("70001.1", "1", 1));
            Assert.Equal("DACON", app.Server.DocumentState(1001, "A"));
            app.Run("scan 70001.2");
            string confirmed = app.Run("scan 70001.3");

            Assert.Contains("row: (Green) | Alimentari Rossi S.p.A. | ...001 | 3/3", confirmed);
            // The last label confirms the document on the server and puts trip 501 in PRO.
            Assert.Equal("CON", app.Server.DocumentState(1001, "A"));
            Assert.Equal("PRO", app.Server.TripState(501, "A"));
            Assert.Contains("button: Blue", confirmed);

            // back on the list, the trip shows it
            Assert.Contains("row: (Blue) | Neri Paolo | Scarico in baia 3 | BO123AB | 1 | /3 | 501", app.Run("back"));
        }

        [Fact]
        public async Task LabelOfAnotherTripOrAlreadyConfirmedConfirmsNothing()
        {
            await using var app = await ArrivalsAsync();
            app.Run("tap Neri Paolo", "scan 70001.1");
            // Each sound adds to the log, so its length marks where this scan's entries start.
            int sounds = app.Log.Length;

            // trip 506's label: the error tone
            Assert.Contains("row: (Red) | Alimentari Rossi S.p.A. | ...001 | 1/3", app.Run("scan 70042.1"));
            // A label of another trip confirms nothing and plays error1.
            Assert.Contains("sound: error1", app.Log.Skip(sounds));
            Assert.Equal(0, app.Server.LabelState("70042.1", "1", 1));
            Assert.Equal("DACON", app.Server.DocumentState(1042, "A"));

            // a label confirmed already: no new confirmation, the low tone
            sounds = app.Log.Length;
            Assert.Contains("row: (Red) | Alimentari Rossi S.p.A. | ...001 | 1/3", app.Run("scan 70001.1"));
            // Rescanning a confirmed label plays notify6 and leaves the document DACON.
            Assert.Contains("sound: notify6", app.Log.Skip(sounds));
            Assert.Equal("DACON", app.Server.DocumentState(1001, "A"));

            // trip 504's document confirmed already: the notification, nothing sent
            app.Run("back", "tap Viola Anna");
            sounds = app.Log.Length;
            Assert.Contains("row: (Green)", app.Run("scan 70031.1"));
            // On a trip whose document is confirmed already, the scan brings a ringtone and the
            // row stays Green.
            Assert.Contains(app.Log.Skip(sounds), l => l.StartsWith("ringtone:"));
        }

        [Fact]
        public async Task TripReloadsAndThePrinterIsChosenFromTheToolbar()
        {
            await using var app = await ArrivalsAsync();
            Assert.Contains("toolbar: PRT01 [printer.png]", app.Run("tap Neri Paolo"));

            // another handheld confirms document 1002: the pulled trip shows it
            await app.OtherDeviceAsync("{\"action\":\"confermaDocumento\",\"IDDocumento\":1002,\"tipoViaggio\":\"A\",\"IDDeposito\":\"1\",\"userName\":\"luca\"}");
            Assert.Contains("row: (Red) | Dolciaria Bianchi", app.Screen);
            Assert.Contains("row: (Green) | Dolciaria Bianchi", app.Run("pull"));

            Assert.Contains("sheet: STAMPANTI", app.Run("tap PRT01"));
            Assert.Contains("toolbar: PRT02 [printer.png]", app.Run("answer PRT02"));
            // The toolbar choice is stored on the server, just like the one made on the home page.
            Assert.Equal("PRT02", app.Server.SelectedPrinter("100003"));
        }
    }
}
