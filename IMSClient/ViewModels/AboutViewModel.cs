/*
 * About page's model: it sets the title and a command that opens a fixed web address through
 * Launcher.TryOpenAsync, ignoring whether that succeeded.
 */
using System;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace IMSClient.ViewModels
{
    public class AboutViewModel : BaseViewModel
    {
        public AboutViewModel()
        {
            Title = "About";
            OpenWebCommand = new Command(async () => await Launcher.TryOpenAsync(new Uri("https://www.obteren.it")));
        }

        public ICommand OpenWebCommand { get; }
    }
}
