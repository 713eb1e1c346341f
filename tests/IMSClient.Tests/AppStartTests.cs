/*
 * Starts the app without a server, checks it opens on the login page, and checks that playing the
 * success sound on the main thread is logged.
 */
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
    }
}
