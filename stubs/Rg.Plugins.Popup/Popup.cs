// Stand-in for the Rg.Plugins.Popup package (not served here): popup pages shown over the
// current page, kept on a real stack. Only the members IMSClient and its Android head call.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Rg.Plugins.Popup
{
    public static class Popup
    {
        public static void Init(object context)
        {
        }

        /// <summary>Android back key: the top popup handles it, or is closed; with no popup the
        /// activity's own back action runs. Returns true when a popup took the key.</summary>
        public static bool SendBackPressed(Action backPressedHandler = null)
        {
            var stack = PopupNavigation.Instance.PopupStack;
            if (stack.Count == 0)
            {
                backPressedHandler?.Invoke();
                return false;
            }
            var top = stack[stack.Count - 1];
            if (!top.SendBackButtonPressed())
                PopupNavigation.Instance.RemovePageAsync(top);
            return true;
        }
    }
}

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public bool CloseWhenBackgroundIsClicked { get; set; } = true;

        /// <summary>The back key closes a popup unless the popup handles it.</summary>
        protected override bool OnBackButtonPressed() => false;

        /// <summary>A tap outside the popup's content.</summary>
        public void SendBackgroundClick()
        {
            if (CloseWhenBackgroundIsClicked)
                PopupNavigation.Instance.RemovePageAsync(this);
        }
    }
}

namespace Rg.Plugins.Popup.Services
{
    public interface IPopupNavigation
    {
        IReadOnlyList<PopupPage> PopupStack { get; }
        Task PushAsync(PopupPage page, bool animate = true);
        Task PopAsync(bool animate = true);
        Task RemovePageAsync(PopupPage page, bool animate = true);
    }

    public class PopupNavigation : IPopupNavigation
    {
        static readonly PopupNavigation instance = new PopupNavigation();
        readonly List<PopupPage> stack = new List<PopupPage>();

        public static IPopupNavigation Instance => instance;

        /// <summary>Raised after the stack changed, for the platform that shows it.</summary>
        public static event EventHandler StackChanged;

        public IReadOnlyList<PopupPage> PopupStack => stack.AsReadOnly();

        public Task PushAsync(PopupPage page, bool animate = true)
        {
            if (page.Parent == null && Application.Current != null)
                page.Parent = Application.Current;
            stack.Add(page);
            page.SendAppearing();
            StackChanged?.Invoke(this, EventArgs.Empty);
            return Task.CompletedTask;
        }

        public Task PopAsync(bool animate = true)
        {
            if (stack.Count == 0)
                throw new InvalidOperationException("No Page in PopupStack");
            return RemovePageAsync(stack[stack.Count - 1], animate);
        }

        public Task RemovePageAsync(PopupPage page, bool animate = true)
        {
            if (stack.Remove(page))
            {
                page.SendDisappearing();
                StackChanged?.Invoke(this, EventArgs.Empty);
            }
            return Task.CompletedTask;
        }
    }
}

namespace Rg.Plugins.Popup.Extensions
{
    public static class NavigationExtensions
    {
        public static Task PushPopupAsync(this INavigation sender, PopupPage page, bool animate = true)
        {
            return PopupNavigation.Instance.PushAsync(page, animate);
        }

        public static Task PopPopupAsync(this INavigation sender, bool animate = true)
        {
            return PopupNavigation.Instance.PopAsync(animate);
        }
    }
}
