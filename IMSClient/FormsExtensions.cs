/*
 * Navigation helpers that avoid stacking duplicate pages by comparing page types, treating a
 * NavigationPage as the type of its RootPage. PushSingleAsync and PushModalSingleAsync skip a push
 * when the top page already has that type, and OpenExistingOrPushSingleAsync uses StackFindIndex
 * to pop back to an existing page, falling back to PushSingleAsync.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace IMSClient
{
    public static class FormsExtensions
    {
        /// <summary>
        /// Pushes page unless the top of the navigation stack shows the same type; for example, if
        /// the top is a NavigationPage whose RootPage is of type X, pushing an X is skipped. An
        /// empty stack always pushes.
        /// </summary>
        public static async Task PushSingleAsync(this INavigation nav, Page page)
        {
            if (nav.NavigationStack.Count > 0)
            {
                Type topType = nav.NavigationStack[nav.NavigationStack.Count - 1].GetType();
                Type toTipe = page.GetType();
                if (toTipe == typeof(NavigationPage))
                {
                    toTipe = ((NavigationPage)page)?.RootPage?.GetType();
                }
                if (topType == typeof(NavigationPage))
                {
                    topType = ((NavigationPage)nav.NavigationStack[nav.NavigationStack.Count - 1])?.RootPage?.GetType();
                }
                if (toTipe == topType)
                    return;
            }
            await nav.PushAsync(page, App.ANIMATE_NAV);
        }



        /// <summary>
        /// Pushes the modal unless the top of the modal stack already shows the same page type.
        /// </summary>
        public static async Task PushModalSingleAsync(this INavigation nav, Page page)
        {
            if (nav.ModalStack.Count > 0)
            {
                Type topType = nav.ModalStack[nav.ModalStack.Count - 1].GetType();
                Type toTipe = page.GetType();
                if (toTipe == typeof(NavigationPage))
                {
                    toTipe = ((NavigationPage)page)?.RootPage?.GetType();

                }
                if (topType == typeof(NavigationPage))
                {
                    topType = ((NavigationPage)nav.ModalStack[nav.ModalStack.Count - 1])?.RootPage?.GetType();
                }
                if (toTipe == topType)
                    return;
            }
            await nav.PushModalAsync(page);
        }





        /// <summary>
        /// Returns the index of the last stack entry whose type, unwrapped from NavigationPage,
        /// matches page's type, or null if none does; only types are compared, never instances.
        /// </summary>
        public static int? StackFindIndex(this INavigation nav, Page page)
        {
            Type pagetipe = page.GetType();
            int? index = null;
            for (int i = 0; i < nav.NavigationStack.Count; i++)
            {
                Type navTipe = nav.NavigationStack[i].GetType();
                if (navTipe == typeof(NavigationPage))
                {
                    navTipe = ((NavigationPage)nav.NavigationStack[i])?.RootPage?.GetType();
                }
                if (pagetipe == typeof(NavigationPage))
                {
                    pagetipe = ((NavigationPage)page)?.RootPage?.GetType();
                }

                if (pagetipe == navTipe)
                    index = i;
            }
            return index;
        }


        /// <summary>
        /// Reports whether typePage is the type of the top page, unwrapping a NavigationPage; a
        /// null or empty stack, a null first entry, or any exception all yield true, the exception
        /// being tracked first.
        /// </summary>
        public static bool IsTheLastPage(this INavigation nav, Type typePage)
        {
            try
            {
                Page topPage;
                if (nav.NavigationStack != null && nav.NavigationStack.Count > 0)
                {
                    if (nav.NavigationStack[0] == null)
                    {
                        return true;
                    }
                    topPage = nav.NavigationStack[nav.NavigationStack.Count - 1];
                    Type topType = topPage.GetType();
                    if (topType == typeof(NavigationPage))
                    {
                        topType = ((NavigationPage)topPage).RootPage?.GetType();
                    }
                    return typePage == topType;
                }
                return true;
            }
            catch (Exception e)
            {
                App.TrackError(e);
                return true;
            }
        }


        /// <summary>
        /// When the page type is already in the stack at index i, pops Count - (i + 1) pages so
        /// that entry becomes the top, and the given page instance is not pushed; e.g. with 5 pages
        /// and a match at index 2, two pops run, and a match at the top pops nothing.
        /// </summary>
        public static async Task OpenExistingOrPushSingleAsync(this INavigation nav, Page page)
        {
            var pagesIndex = nav.StackFindIndex(page);
            if (pagesIndex != null)
            {
                var pagesToRemove = nav.NavigationStack.Count - (pagesIndex.Value + 1);
                for (int i = 0; i < pagesToRemove; i++)
                {
                    await nav.PopAsync(App.ANIMATE_NAV);
                }
            }
            else
            {
                await nav.PushSingleAsync(page);
            }
        }
    }


}
