/*
 * Drives the customer-arrivals screens of a started test app through text commands such as tap,
 * scan, type, pull and back. It then asserts on the returned screen text, the app log and the test
 * server's label, document and print state. Every test gets its own app from CustomersAsync,
 * already on the customer list, and disposes it with await using. Changes from outside come
 * through OtherDeviceAsync or by disposing the server, and later steps in the same test observe
 * them.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace IMSClient.Tests
{
    /// <summary>ARRIVI DA CLIENTE: the customers of the day in depot 1 (Alimentari Rossi: documents
    /// 801 with labels 60001.1-2 and 802 without labels; Dolciaria Bianchi: 811, confirmed, label
    /// 60011.1; Cartiere Verdi: 821, blocked), their pallet detail and its document popup.</summary>
    public class ArrivalsFromCustomerTests
    {
        /// <summary>
        /// The toolbar and rows show the day with a two-digit year, while the date dialog is typed
        /// with a four-digit year.
        /// </summary>
        static readonly string Today = DateTime.Today.ToString("dd/MM/yy");

        /// <summary>
        /// The caller owns the returned app and must dispose it.
        /// </summary>
        static async Task<TestApp> CustomersAsync()
        {
            var app = await TestApp.AtHomeAsync();
            app.Run("tap ARRIVI DA CLIENTE");
            return app;
        }

        [Fact]
        public async Task CustomerTappedOrScannedOpensItsPalletDetailOfThatDate()
        {
            await using var app = await CustomersAsync();
            Assert.Contains("row: Alimentari Rossi S.p.A. | 2 | 2 | 0 | / | 2", app.Screen);
            Assert.Contains("row: Dolciaria Bianchi S.r.l. | 3 | 0 | 1 | / | 1", app.Screen);

            string detail = app.Run("tap Alimentari");
            Assert.StartsWith("page: PiatDtlPage", detail);
            Assert.Contains("toolbar: " + Today, detail);
            Assert.Contains("label: Alimentari Rossi S.p.A.", detail);
            Assert.Contains("row: Deposito 1 Milano | Supermercato Stella Como | part: | " + Today, detail);
            // Document 801 starts with none of its two labels scanned; the scan test moves this
            // count to 1 and then to 2.
            Assert.Contains("| 001 | 0 | / | 2 |", detail);
            Assert.Contains("label: doc: 2", detail);

            app.Run("back");
            // Scanning a label on the customer list goes straight to the detail of the customer
            // whose document carries it, here Dolciaria through document 811.
            detail = app.Run("scan 60011.1");
            Assert.StartsWith("page: PiatDtlPage", detail);
            Assert.Contains("label: Dolciaria Bianchi S.r.l.", detail);
            // Document 811 is already confirmed, so its one label already counts.
            Assert.Contains("| 011 | 1 | / | 1 |", detail);
        }

        [Fact]
        public async Task CustomerListFollowsTheDateTheFilterAndAReload()
        {
            await using var app = await CustomersAsync();

            string tomorrow = DateTime.Today.AddDays(1).ToString("dd/MM/yyyy");
            Assert.Contains("dialog: date", app.Run("tap " + Today));
            // No documents exist for tomorrow, so the list empties.
            Assert.Contains("label: LISTA VUOTA", app.Run("type date " + tomorrow));
            // The toolbar now shows tomorrow, so that is the text to tap to reopen the date
            // dialog.
            app.Run("tap " + DateTime.Today.AddDays(1).ToString("dd/MM/yy"));
            Assert.Contains("label: doc: 3", app.Run("type date " + DateTime.Today.ToString("dd/MM/yyyy")));

            // Completati leaves out Dolciaria, whose only document is confirmed, so the count
            // drops from 3 to 2.
            string list = app.Run("tap FILTRO", "tap Completati", "tap FILTRO");
            Assert.DoesNotContain("Dolciaria", list);
            Assert.Contains("label: doc: 2", list);

            // another handheld confirms document 802; pulling the list down shows it
            await app.OtherDeviceAsync("{\"action\":\"confermaDocumento\",\"IDDocumento\":802,\"tipoViaggio\":\"P\",\"IDDeposito\":\"1\",\"idUser\":\"100004\"}");
            // When 802 is done, one moves from the second figure to the third, and the totals stay
            // at 2.
            Assert.Contains("row: Alimentari Rossi S.p.A. | 2 | 1 | 1 | / | 2", app.Run("pull"));
        }

        [Fact]
        public async Task ScanningTheLabelsConfirmsThemAndTheDocumentWithTheLast()
        {
            await using var app = await CustomersAsync();
            app.Run("tap Alimentari");

            // The first of 801's two labels is recorded on the server and moves the document to
            // DACON, not yet CON.
            Assert.Contains("| 001 | 1 | / | 2 |", app.Run("scan 60001.1"));
            Assert.Equal(1, app.Server.LabelState("60001.1", "1", 2));
            Assert.Equal("DACON", app.Server.DocumentState(801, "P"));

            // The second scan covers every label of 801, which confirms the whole document.
            Assert.Contains("| 001 | 2 | / | 2 |", app.Run("scan 60001.2"));
            Assert.Equal("CON", app.Server.DocumentState(801, "P"));
        }

        [Fact]
        public async Task PalletDetailFilterHidesTheDoneDocumentsAfterAReload()
        {
            await using var app = await CustomersAsync();
            app.Run("tap Alimentari");

            await app.OtherDeviceAsync("{\"action\":\"confermaDocumento\",\"IDDocumento\":802,\"tipoViaggio\":\"P\",\"IDDeposito\":\"1\",\"idUser\":\"100004\"}");
            // The list is pulled first so it has the confirmation before the filter is set.
            app.Run("pull", "tap FILTRO", "tap Completati");
            // With done documents hidden, only 801 for Supermercato Stella remains, and Market
            // Aurora, the destination of the confirmed 802, drops out.
            string list = app.Run("tap [check]");
            Assert.Contains("Supermercato Stella", list);
            Assert.DoesNotContain("Market Aurora", list);
            Assert.Contains("label: doc: 1", list);

            // The eraser clears the filter, and both documents come back.
            Assert.Contains("label: doc: 2", app.Run("tap FILTRO", "tap [eraser]"));

            // a blocked document stays when only the done ones are left out
            app.Run("back", "tap Cartiere", "tap FILTRO", "tap Completati");
            Assert.Contains("label: doc: 1", app.Run("tap [check]"));
        }

        [Fact]
        public async Task ScannedLabelOfAnotherCustomerOrOfADoneDocumentConfirmsNothing()
        {
            await using var app = await CustomersAsync();
            app.Run("tap Dolciaria");

            // The log keeps every earlier entry, so only lines after this mark belong to the next
            // scan.
            int seen = app.Log.Length;
            // This label belongs to Alimentari while Dolciaria's detail is open, so the scan plays
            // the error sound and leaves the label unscanned.
            app.Run("scan 60001.1");
            Assert.Contains("sound: error1", app.Log.Skip(seen));
            Assert.Equal(0, app.Server.LabelState("60001.1", "1", 2));

            seen = app.Log.Length;
            // Scanning the label of the already confirmed 811 rings a ringtone instead of playing
            // a sound.
            app.Run("scan 60011.1");
            Assert.Contains(app.Log.Skip(seen), l => l.StartsWith("ringtone:"));
            Assert.DoesNotContain(app.Log.Skip(seen), l => l.StartsWith("sound:"));
        }

        [Fact]
        public async Task LabelThatCannotBeLookedUpSaysBarcodeNonValido()
        {
            await using var app = await CustomersAsync();
            app.Run("tap Alimentari");

            // Without the server the label lookup fails, and that failure must show the invalid
            // barcode message, not the generic data error.
            await app.Server.DisposeAsync();
            string screen = app.Run("scan 60001.1");
            Assert.Contains("label: Barcode non valido!", screen);
            Assert.DoesNotContain("Errore nei dati", screen);
        }

        [Fact]
        public async Task DocumentPopupConfirmsUndoesWithTheLabelsResetAndPrints()
        {
            await using var app = await CustomersAsync();
            // One of two labels scanned leaves 801 incomplete, so confirming it from the popup
            // asks whether to force it.
            app.Run("tap Alimentari", "scan 60001.1");

            Assert.Contains("popup: PopUpPiatRowOpe", app.Run("tap Supermercato"));
            Assert.Contains("label: La merce non è stata confermata tutta, continuare lo stesso?", app.Run("tap FORZA CONFERMA"));
            Assert.Contains("label: Confermato!", app.Run("tap Si"));
            Assert.Equal("CON", app.Server.DocumentState(801, "P"));

            Assert.StartsWith("page: PiatDtlPage", app.Run("tap CHIUDI"));
            Assert.Contains("button: ANNULLA", app.Run("tap Supermercato"));
            Assert.Contains("label: Annullare la conferma?", app.Run("tap ANNULLA"));
            Assert.Contains("label: Annullato!", app.Run("tap Si"));
            Assert.Equal("DACON", app.Server.DocumentState(801, "P"));
            // Undoing the confirmation also resets the scanned label to 0.
            Assert.Equal(0, app.Server.LabelState("60001.1", "1", 2));

            // The prompt counts both labels of 801.
            Assert.Contains("label: Stampare le 2 etichette?", app.Run("tap STAMPA"));
            app.Run("tap Si");
            // Printing reaches the server asynchronously, so the test waits up to ten seconds for
            // the print.
            Assert.True(await app.Server.WaitForPrintsAsync(1, TimeSpan.FromSeconds(10)));
            // Jobs are joined because the two labels may arrive in one job or in several; each ZPL
            // field carries a label id.
            string zpl = string.Concat(app.Server.Prints.Select(p => p.Data));
            Assert.Contains("^FD60001.1^FS", zpl);
            Assert.Contains("^FD60001.2^FS", zpl);

            // with the label server gone, printing says so
            await app.Server.DisposeAsync();
            app.Run("tap STAMPA");
            Assert.Contains("label: Errore stampa.", app.Run("tap Si"));
        }

        [Fact]
        public async Task PopupClosedOutsideReloadsTheListAndTakesOnlyItsDocumentsLabels()
        {
            await using var app = await CustomersAsync();
            app.Run("tap Alimentari", "tap Market", "tap STAMPA", "tap Si");
            // Document 802 had no labels, so printing for it creates exactly one, 60002.1.
            Assert.Equal(new[] { "60002.1" }, app.Server.LabelIds("60002"));
            Assert.StartsWith("page: PiatDtlPage", app.Run("tap outside"));

            // the list reloaded with the printed label, so scanning it confirms its document
            Assert.Contains("| 002 | 1 | / | 1 |", app.Run("scan 60002.1"));
            // That single new label is all 802 has, so scanning it confirms the document.
            Assert.Equal("CON", app.Server.DocumentState(802, "P"));

            // Entering 802's label into 801's popup is rejected, which leaves 801 unconfirmed.
            app.Run("tap Supermercato", "type Etichetta 60002", "type N. 1");
            Assert.Contains("label: Etichetta non valida!", app.Run("tap OK"));
            Assert.Equal("DACON", app.Server.DocumentState(801, "P"));
        }
    }
}
