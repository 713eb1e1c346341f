/*
 * Drives the signed-in home page through TestApp. It checks the labels the home page shows, the
 * depot and printer sheets it opens, and where a chosen value ends up: on the server or in the
 * app's stored preferences. Each test starts its own app and server and disposes of both through
 * await using.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace IMSClient.Tests
{
    public class HomeTests
    {
        [Fact]
        public async Task HomeShowsUserPrinterVersionAndBatteryAndOpensTheWorkPages()
        {
            await using var app = await TestApp.StartAsync();

            string home = app.SignIn();
            Assert.Contains("label: mario", home);
            Assert.Contains("label: PRT01", home);
            Assert.Contains("label: 1.0(1)", home);
            Assert.Contains("label: Liv.Batteria: 56%", home);
            // The work buttons stay hidden until a depot is chosen, which the next command does
            // before ARRIVI/PARTENZE is tapped.
            Assert.DoesNotContain("ARRIVI/PARTENZE", home);

            Assert.Contains("page: ArrDepPage", app.Run("tap SELEZIONARE MAG", "answer 1", "tap ARRIVI/PARTENZE"));
            // The menu's Home leads back to the home page, from which the second work page opens
            // as well.
            Assert.Contains("page: DirArrPage", app.Run("menu", "tap Home", "tap ARRIVI DA CLIENTE"));
        }

        [Fact]
        public async Task PrinterTapListsTheServersPrintersAndSetsTheChosenOne()
        {
            await using var app = await TestApp.StartAsync();
            app.SignIn();

            string sheet = app.Run("tap PRT01");
            Assert.Contains("sheet: STAMPANTI", sheet);
            Assert.Contains("button: PRT02", sheet);
            Assert.Contains("label: PRT02", app.Run("answer PRT02"));
            // SelectedPrinter reads the printer the server recorded under user id 100003, so the
            // choice is checked server-side and not only on screen.
            Assert.Equal("PRT02", app.Server.SelectedPrinter("100003"));
        }

        [Fact]
        public async Task WithoutPrintersThePrinterTapSaysNoneIsAvailable()
        {
            // ServerPort=9 comes after the server's own prefs, and the printer list then comes
            // back empty, although sign-in still goes through BaseApi.
            await using var app = await TestApp.StartAsync(prefs: "ServerPort=9");
            Assert.Contains("label: non associata", app.SignIn());

            // With no printer shown, the tap target is the text that stands in its place.
            Assert.Contains("Nessuna stampante disponibile!", app.Run("tap non associata"));
        }

        [Fact]
        public async Task DepotButtonListsTheUsersDepotsAndKeepsTheChoice()
        {
            await using var app = await TestApp.StartAsync();
            app.SignIn();

            string sheet = app.Run("tap SELEZIONARE MAG");
            Assert.Contains("sheet: MAGAZZINI", sheet);
            Assert.Contains("button: 1", sheet);
            Assert.Contains("button: 2", sheet);
            string home = app.Run("answer 2");
            Assert.Contains("button: 2", home);
            Assert.Contains("label: ARRIVI/PARTENZE", home);
            // The chosen depot is kept in essentials.json under AppData, not only shown on screen.
            Assert.Contains("\"IDDeposito\": \"2\"", File.ReadAllText(Path.Combine(app.AppData, "essentials.json")));
        }
    }
}
