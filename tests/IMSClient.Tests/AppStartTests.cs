using System.IO;
using System.Threading.Tasks;
using Xunit;

namespace IMSClient.Tests
{
    public class AppStartTests
    {
        [Fact]
        public async Task MainActivityBringsUpTheAppOnLoginWithThePlatformServices()
        {
            await using var app = await TestApp.StartAsync(server: false);

            Assert.StartsWith("page: LoginPage", app.Screen);
            app.OnMainThread("IMSClient", "IMSClient.App", "PlaySuccess");
            Assert.Contains("sound: success1", app.Log);
        }

        [Fact]
        public async Task SettingsToolbarItemOpensSettingsWhereTypedAddressIsKept()
        {
            await using var app = await TestApp.StartAsync(server: false);

            Assert.Contains("page: SettingsPage", app.Run("tap Add"));
            app.Run("type IP 10.1.2.3", "type Port 17005");
            string prefs = File.ReadAllText(Path.Combine(app.AppData, "essentials.json"));
            Assert.Contains("\"ServerIP\": \"10.1.2.3\"", prefs);
            Assert.Contains("\"ServerPort\": 17005", prefs);
        }
    }
}
