/*
 * Checks scanned codes read through the different reader makers that TestApp.StartAsync passes to
 * the device. A printer code is scanned on the home page, and a barcode must reach the page shown,
 * with the server started or not.
 */
using System.Threading.Tasks;
using Xunit;

namespace IMSClient.Tests
{
    public class ScanTests
    {
        [Fact]
        public async Task PrinterCodeScannedOnHomeAssociatesOnlyAPrinterTheServerKnows()
        {
            await using var app = await TestApp.StartAsync("Zebra Technologies");
            Assert.Contains("label: PRT01", app.SignIn());

            // @PR in front of a name marks a printer code; a name the server knows is associated,
            // and a message confirms it.
            Assert.Contains("message: Stampante associata!", app.Run("scan @PRPRT02"));
            Assert.Contains("label: PRT02", app.Run("answer OK"));
            Assert.Equal("PRT02", app.Server.SelectedPrinter("100003"));

            // A name the server does not know changes nothing and raises no alert.
            string home = app.Run("scan @PRNOPE");
            Assert.DoesNotContain("alert:", home);
            Assert.Contains("label: PRT02", home);
            Assert.Equal("PRT02", app.Server.SelectedPrinter("100003"));
        }

        [Fact]
        public async Task HoneywellReaderScanReachesTheShownPage()
        {
            await using var app = await TestApp.StartAsync("Honeywell", server: false);
            // Add on the login page opens the settings page, whose test barcode entry shows each
            // delivered scan.
            app.Run("tap Add");

            Assert.Contains("entry: test barcode: [70001.1]", app.Run("scan 70001.1"));
        }

        [Fact]
        public async Task OpticonScanReachesTheShownPageUnlessTheAppSleeps()
        {
            await using var app = await TestApp.StartAsync("Opticon", server: false);
            app.Run("tap Add");

            Assert.Contains("entry: test barcode: [70001.1]", app.Run("scan 70001.1"));
            app.Run("sleep");
            // While the app sleeps, the scanner service has no listener and the scan is refused;
            // as the last command, it does not fail Run.
            Assert.StartsWith("! the scanner service has no listener", app.Run("scan 70002.1"));
            app.Run("resume");
            Assert.Contains("entry: test barcode: [70002.1]", app.Run("scan 70002.1"));
        }
    }
}
