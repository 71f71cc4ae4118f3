// Stand-in for Rg.Plugins.Popup's PopupNavigation: a stack of open popups.
// Every call changes the stack at once and returns a completed task; the host reads
// PopupStack to show the top popup above the page.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Services
{
    /// <summary>
    /// Opens and closes popups. A popup is parented to Application.Current while it is open,
    /// so its DynamicResources and alerts work.
    /// </summary>
    public static class PopupNavigation
    {
        private static readonly object _lock = new object();
        private static readonly List<PopupPage> _stack = new List<PopupPage>();

        /// <summary>
        /// The open popups, bottom first: the top one is the last. A copy, safe to read while
        /// popups open and close.
        /// </summary>
        public static IReadOnlyList<PopupPage> PopupStack
        {
            get
            {
                lock (_lock)
                {
                    return _stack.ToArray();
                }
            }
        }

        public static Task PushAsync(PopupPage page, bool animate = true)
        {
            if (page == null)
            {
                throw new ArgumentNullException(nameof(page));
            }

            lock (_lock)
            {
                if (_stack.Contains(page))
                {
                    throw new InvalidOperationException("The popup is open already.");
                }
                _stack.Add(page);
            }

            page.Parent = Application.Current;
            page.SendAppearing();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Closes every open popup, top first.
        /// </summary>
        public static Task PopAllAsync(bool animate = true)
        {
            PopupPage[] pages;
            lock (_lock)
            {
                pages = _stack.ToArray();
                _stack.Clear();
            }

            for (int i = pages.Length - 1; i >= 0; i--)
            {
                Close(pages[i]);
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Closes the given popup; throws when it is not open.
        /// </summary>
        public static Task RemovePageAsync(PopupPage page, bool animate = true)
        {
            lock (_lock)
            {
                if (page == null || !_stack.Remove(page))
                {
                    throw new InvalidOperationException("The popup is not open.");
                }
            }

            Close(page);
            return Task.CompletedTask;
        }

        private static void Close(PopupPage page)
        {
            page.SendDisappearing();
            page.Parent = null;
        }
    }
}
