/*
 * Shows a view in an overlay host above a page's content, swaps the application bar menu items for
 * popup-specific ones and hides the content beneath by setting its opacity to zero. The page's
 * next back-key press is cancelled and used to close the popup. That press restores the saved menu
 * items, detaches the view and its data context, collapses the overlay and makes the underlying
 * content fully opaque again.
 */
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Client.Controls
{
    public class PopupControlHelper
    {
        public static void ShowPopup(PhoneApplicationPage page, Border overlayHost, 
            FrameworkElement view, object viewModel, IApplicationBarMenuItem[] menuItems,
            UIElement underlayingContentHost)
        {
            // The current items are copied into an array now because the collection is cleared
            // below, and the closing handler needs them to restore the bar.
            var currentMenuItems = page.ApplicationBar.MenuItems.Cast<IApplicationBarMenuItem>().ToArray();

            // Declared as null first so the lambda can refer to itself and unsubscribe, which
            // makes it run for only one back press.
            EventHandler<CancelEventArgs> backKeyHandler = null;
            backKeyHandler = (s, e) =>
            {
                e.Cancel = true;

                page.BackKeyPress -= backKeyHandler;
                page.ApplicationBar.MenuItems.Clear();
                foreach (var item in currentMenuItems)
                {
                    page.ApplicationBar.MenuItems.Add(item);
                }
                view.DataContext = null;
                overlayHost.Child = null;
                overlayHost.Visibility = Visibility.Collapsed;
                underlayingContentHost.Opacity = 1.0;
            };

            page.BackKeyPress += backKeyHandler;

            view.DataContext = viewModel;
            page.ApplicationBar.MenuItems.Clear();
            foreach (var item in menuItems)
            {
                page.ApplicationBar.MenuItems.Add(item);
            }
            overlayHost.Child = view;
            overlayHost.Visibility = Visibility.Visible;
            underlayingContentHost.Opacity = 0.0;
        }
    }
}
