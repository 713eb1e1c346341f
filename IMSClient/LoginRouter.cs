/*
 * Turns login outcomes into alerts on the login page and into Shell navigation. The exception
 * overload picks a title and message from the error type. The string overload shows the message as
 * given, except that a closed-socket text becomes a connection message.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace IMSClient
{
    public class LoginRouter : ILoginRouter
    {
        private ILoginView _view;

        public LoginRouter(ILoginView view)
        {
            this._view = view;
        }

        public async Task LoginErrorMessage(string message)
        {
            // The match ignores case, so "Socket closed" is replaced as well; a null message stays
            // null.
            if (message?.ToUpper() == "SOCKET CLOSED") message = "Impossibile connettersi";
            await _view.CurrentPage.DisplayAlert("ERRORE", message, "OK");
        }

        public async Task LoginErrorMessage(LoginException error)
        {
            switch (error.Type)
            {
                case LoginException.Types.authFailed:
                    await _view.CurrentPage.DisplayAlert("Autenticazione fallita", "Autenticazione fallita. Riprovare.", "Ok");
                    break;

                case LoginException.Types.invalidUser:
                    await _view.CurrentPage.DisplayAlert("Credeziali errate", "Le credenziali inserite sono errate. Riprovare.", "Ok");
                    break;

                case LoginException.Types.nointernet:
                    await _view.CurrentPage.DisplayAlert("Problema di connessione", "La connessione internet non sta funzionando correttamente. Riprovare", "Ok");
                    break;
                case LoginException.Types.invalidEndPoint:
                    await _view.CurrentPage.DisplayAlert("Problema di connessione", "Server RAF non configurato!", "Ok");
                    break;

                // Generic, canceled and any other unlisted types all get the general error alert.
                default:
                    await _view.CurrentPage.DisplayAlert("Errore generale", "Si è verificato un errore sconosciuto. Riprovare.", "Ok");
                    break;
            }
        }

        public async Task UserKeyMessage(string message)
        {
            await _view.CurrentPage.DisplayAlert("Chiave utente", message, "Ok");
        }

        public async Task<bool> LoginErrorQuestion(string message)
        {
            // Returns true when the user picks "Si", the accept button.
            return await _view.CurrentPage.DisplayAlert("Attenzione", message, "Si", "No");
        }
        public void GoToHomePage()
        {
            try
            {
                App.GoHome();


            }
            catch (Exception)
            {
            }
        }

        public async void GoToSettingsPage()
        {
        }

        public void LoginSuccessMessage()
        {
            _view.CurrentPage.DisplayAlert("Successo", "Login effettuato con successo", "Ok");
        }

        public async void GoBack()
        {
            // Pops one level off the Shell navigation stack.
            await Shell.Current.GoToAsync("..");
        }
    }
}
