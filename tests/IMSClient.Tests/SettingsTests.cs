/*
 * Exercises the settings page that Add opens from login or that the home menu opens. It covers the
 * stored server address and port, the connection test, the local label server switch, clearing
 * data, the update and download links, and the About page. Results are read from the preferences
 * file under AppData and from the host log.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace IMSClient.Tests
{
    public class SettingsTests
    {
        /// <summary>
        /// The file is read again on every call, since each change is written to it.
        /// </summary>
        static string Prefs(TestApp app) => File.ReadAllText(Path.Combine(app.AppData, "essentials.json"));

        [Fact]
        public async Task AddressAndPortAreStoredTestConnectsToThemAndLocalServerSwitchIsStored()
        {
            // The starting address is replaced by typing, and the stored value shows the typed
            // one.
            await using var app = await TestApp.StartAsync(prefs: "ServerIP=10.0.0.1");
            app.Run("tap Add");

            app.Run("type IP 127.0.0.1", "type Port 9");
            Assert.Contains("\"ServerIP\": \"127.0.0.1\"", Prefs(app));
            Assert.Contains("\"ServerPort\": 9", Prefs(app));
            // Port 9 gives no OK; only the server's real port does.
            Assert.DoesNotContain("label: OK", app.Run("tap TEST"));
            app.Run("type Port " + app.Server.Port);
            Assert.Contains("label: OK", app.Run("tap TEST"));

            // The switch starts checked, and one tap clears it.
            Assert.Contains("check: [ ] Usa server locale", app.Run("tap Usa server locale per le etichette"));
            Assert.Contains("\"LocalSrvEtiEnabled\": false", Prefs(app));
        }

        [Fact]
        public async Task ClearDataForgetsTheSessionAndTheDepot()
        {
            await using var app = await TestApp.AtHomeAsync();
            app.Run("menu", "tap Impostazioni");

            Assert.Contains("label: Dati cancellati!", app.Run("tap CANCELLA DATI"));
            Assert.StartsWith("page: LoginPage", app.Run("tap OK"));
            // Both the chosen depot and the last session are gone from the stored preferences.
            Assert.DoesNotContain("IDDeposito", Prefs(app));
            Assert.DoesNotContain("UserLastSession", Prefs(app));
        }

        [Fact]
        public async Task UpdateAsksStorageAndOpensThePackageAddressAndDownloadPageOpensTheIndex()
        {
            await using var app = await TestApp.StartAsync(server: false);
            app.Run("tap Add", "tap AGGIORNA APP");

            // The update asks for storage write permission before it opens the package address.
            Assert.Contains("Permissions: StorageWrite asked, granted", app.Log);
            Assert.Contains(app.Log, l => l.StartsWith("activity: Intent { act=android.intent.action.VIEW dat=https://www.downloads.example/com.companyname.imsclient.apk typ=application/vnd.android.package-archive"));
            app.Run("tap PAG.DOWNLOAD");
            Assert.Contains("Launcher: open https://www.downloads.example/index_app.php?app=com.companyname.imsclient.apk", app.Log);
        }

        [Fact]
        public async Task AboutOpensTheWebAddress()
        {
            await using var app = await TestApp.StartAsync();
            app.SignIn();

            app.Run("menu", "tap About", "tap VAI A");
            Assert.Contains(app.Log, l => l.StartsWith("Launcher: open https://www.obteren.it"));
        }
    }
}
