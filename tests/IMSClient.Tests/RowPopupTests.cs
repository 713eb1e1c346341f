/*
 * Opens one document's popup on a trip and checks each of its actions against the in-process
 * server: forcing or undoing a confirmation, choosing a printer, and printing new or existing
 * labels. Each test reaches the trip through TripTests.ArrivalsAsync, taps the trip's driver row
 * and then a document row. Results are read back both from the screen and from the server's
 * document states, label states and recorded print jobs.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

namespace IMSClient.Tests
{
    /// <summary>A trip document's popup (trip 501 on arrival at depot 1): confirm, undo, print its
    /// labels, however it closes.</summary>
    public class RowPopupTests
    {
        /// <summary>
        /// Every way of closing the popup must reload the trip so that the document's new state
        /// reaches the list.
        /// </summary>
        [Theory]
        [InlineData("tap CHIUDI")]
        [InlineData("tap outside")]
        [InlineData("back")]
        public async Task ConfirmShowsTheDocumentConfirmedAndTheTripShowsItWhenThePopupCloses(string close)
        {
            await using var app = await TripTests.ArrivalsAsync();
            app.Run("tap Neri Paolo");

            string popup = app.Run("tap Dolciaria");
            Assert.StartsWith("popup: PopUpRowOpe", popup);
            Assert.Contains("button: FORZA CONFERMA", popup);
            Assert.Contains("label: Dolciaria Bianchi S.r.l.", popup);
            // Forcing asks first, because none of the document's labels were scanned.
            Assert.Contains("label: La merce non è stata confermata tutta, continuare lo stesso?", app.Run("tap FORZA CONFERMA"));
            string confirmed = app.Run("tap Si");
            Assert.Contains("label: Confermato!", confirmed);
            Assert.Contains("button: ANNULLA CONFERMA", confirmed);
            // The server now holds CON for document 1002 on side A, the arrival flag.
            Assert.Equal("CON", app.Server.DocumentState(1002, "A"));

            // the trip reloaded: partly confirmed now
            string trip = app.Run(close);
            // With a document confirmed, the trip's state button turns Blue.
            Assert.StartsWith("page: TravelPage\ntitle: Viaggio: 501\ntoolbar: PRT01 [printer.png]\nbutton: Blue", trip);
            // The row turns Green at 0/2: the forced confirmation sets the document's state, not
            // its labels.
            Assert.Contains("row: (Green) | Dolciaria Bianchi S.r.l. | ...002 | 0/2", trip);
        }

        [Fact]
        public async Task UndoPutsTheDocumentBackToBeConfirmedAndResetsItsLabelsHere()
        {
            await using var app = await TripTests.ArrivalsAsync();
            // Scanning all three labels confirms document 1001 before its popup is opened.
            app.Run("tap Neri Paolo", "scan 70001.1", "scan 70001.2", "scan 70001.3");
            Assert.Equal("CON", app.Server.DocumentState(1001, "A"));

            Assert.Contains("button: ANNULLA CONFERMA", app.Run("tap Alimentari"));
            Assert.Contains("label: Annullare la conferma?", app.Run("tap ANNULLA CONFERMA"));
            string undone = app.Run("tap Si");
            Assert.Contains("label: Annullato!", undone);
            Assert.Contains("button: FORZA CONFERMA", undone);
            Assert.Equal("DACON", app.Server.DocumentState(1001, "A"));
            // Undo resets the labels recorded at depot 1 on side 1, the scans made above.
            Assert.Equal(0, app.Server.LabelState("70001.1", "1", 1));
            Assert.Equal(0, app.Server.LabelState("70001.3", "1", 1));
            // the departure from depot 2 keeps its labels
            Assert.Equal(1, app.Server.LabelState("70001.1", "2", 2));

            // The row goes back to Red at 0/3, so the scans are gone from the list too.
            Assert.Contains("row: (Red) | Alimentari Rossi S.p.A. | ...001 | 0/3", app.Run("tap CHIUDI"));
        }

        /// <summary>
        /// Asking for 1 label prints a PEDANA label; asking for 2 prints PEDANA and then COLLO, in
        /// the order the supports array gives.
        /// </summary>
        [Theory]
        [InlineData("1", new[] { "PEDANA" })]
        [InlineData("2", new[] { "PEDANA", "COLLO" })]
        public async Task PrintSendsTheChosenCountOfLabelsFilledToTheChosenPrinter(string count, string[] supports)
        {
            await using var app = await TripTests.ArrivalsAsync();
            app.Run("tap Neri Paolo", "tap Cartiere");

            // the printer chosen in the popup
            Assert.Contains("sheet: STAMPANTI", app.Run("tap STAMPANTE: PRT01"));
            // This is the popup's own printer choice, and the job below must go to PRT02.
            Assert.Contains("button: STAMPANTE: PRT02", app.Run("answer PRT02"));

            string ask = app.Run("tap STAMPA");
            Assert.Contains("label: Quante etichette stampare?", ask);
            Assert.Contains("button: 1", ask);
            Assert.Contains("button: 2", ask);
            string popup = app.Run("tap " + count);
            // The scanned-of-total part of the popup now counts the new labels.
            Assert.Contains("label: /" + supports.Length, popup);

            Assert.True(await app.Server.WaitForPrintsAsync(1, TimeSpan.FromSeconds(10)));
            var job = Assert.Single(app.Server.Prints);
            Assert.Equal("PRT02", job.Printer);
            // Splits the ZPL job at each ^XZ end and keeps the parts that hold a ^XA start, one
            // per label.
            string[] labels = Regex.Split(job.Data, @"\^XZ").Where(l => l.Contains("^XA")).ToArray();
            Assert.Equal(supports.Length, labels.Length);
            for (int i = 0; i < labels.Length; i++)
            {
                Assert.Contains($"^FD70003.{i + 1}^FS", labels[i]);
                Assert.Contains("^FDCartiere Verdi S.n.c.^FS", labels[i]);
                Assert.Contains("^FDEmporio Sole Bergamo^FS", labels[i]);
                Assert.Contains($"^FD{supports[i]}^FS", labels[i]);
                Assert.Contains("^FD[003]^FS", labels[i]);
                // A leftover $ would mean a template field was left unfilled.
                Assert.DoesNotContain("$", labels[i]);
            }
            // The server now holds one label id per printed label under reference 70003.
            Assert.Equal(supports.Length, app.Server.LabelIds("70003").Count);

            Assert.Contains($"row: (Red) | Cartiere Verdi S.n.c. | ...003 | 0/{supports.Length}", app.Run("tap CHIUDI"));
        }

        [Fact]
        public async Task ExistingLabelsAreReprintedWithTheServersTemplate()
        {
            // The $NAME# fields are filled per label: barcode, support kind, its position, the
            // total and the customer.
            const string template = "^XA^FD$BARCODE#|$SUPPORTO#|$NSUPPORTO# di $TOTSUPPORTI#|$CLIENTE#^FS^XZ";
            // The data edit swaps the empty templates list for this one before the server starts.
            await using var app = await TripTests.ArrivalsAsync(data => data.Replace("\"templates\": []",
                "\"templates\": [ { \"EtiModel\": 1, \"EtiType\": 1, \"Zpl\": \"" + template + "\" } ]"));
            app.Run("tap Neri Paolo", "tap Alimentari");

            // The document already has 3 labels, so the popup asks to reprint them instead of
            // asking for a count.
            Assert.Contains("label: Stampare le 3 etichette?", app.Run("tap STAMPA"));
            app.Run("tap Si");

            Assert.True(await app.Server.WaitForPrintsAsync(1, TimeSpan.FromSeconds(10)));
            var job = Assert.Single(app.Server.Prints);
            // No printer was chosen in the popup, so the job goes to PRT01, the printer shown at
            // sign-in.
            Assert.Equal("PRT01", job.Printer);
            Assert.Equal(
                "^XA^FD70001.1|PEDANA|1 di 3|Alimentari Rossi S.p.A.^FS^XZ" +
                "^XA^FD70001.2|PEDANA|2 di 3|Alimentari Rossi S.p.A.^FS^XZ" +
                "^XA^FD70001.3|COLLO|3 di 3|Alimentari Rossi S.p.A.^FS^XZ", job.Data);
        }
    }
}
