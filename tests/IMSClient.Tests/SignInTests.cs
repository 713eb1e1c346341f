/*
 * Signs in through the login page with a right password, a wrong one and no server, and logs out
 * from the menu, checking which page or alert each case leaves.
 */
using System.Threading.Tasks;
using Xunit;

namespace IMSClient.Tests
{
    public class SignInTests
    {
        [Fact]
        public async Task RightPasswordOpensHomeWithTheUserName()
        {
            await using var app = await TestApp.StartAsync();

            string home = app.SignIn();

            Assert.StartsWith("page: HomePage", home);
            Assert.Contains("title: RENVEVIA - mario", home);
        }

        [Fact]
        public async Task WrongPasswordSaysTheCredentialsAreWrongAndStaysOnLogin()
        {
            await using var app = await TestApp.StartAsync();

            // A wrong password raises an alert that must be answered before the login page shows
            // again.
            Assert.Contains("alert: Credeziali errate", app.SignIn(password: "9999"));
            Assert.StartsWith("page: LoginPage", app.Run("answer Ok"));
        }

        [Fact]
        public async Task NoServerAnswerSaysTheConnectionIsNotWorking()
        {
            // With no server and a BaseApi on a local port where nothing answers, the connection
            // alert shows instead of the credentials one.
            await using var app = await TestApp.StartAsync(server: false, prefs: "BaseApi=http://127.0.0.1:9/api/ims");

            Assert.Contains("alert: Problema di connessione", app.SignIn());
        }

        [Fact]
        public async Task LogoutFromTheMenuAsksThenReturnsToLogin()
        {
            await using var app = await TestApp.StartAsync();
            app.SignIn();

            Assert.Contains("message: Continuare con il logout?", app.Run("menu", "tap Logout"));
            Assert.StartsWith("page: LoginPage", app.Run("answer Si"));
            // Resuming after logout keeps the login page.
            Assert.StartsWith("page: LoginPage", app.Run("resume"));
        }
    }
}
