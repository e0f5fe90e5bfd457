/*
 * Helpers that build application bar icon buttons and menu items from text and a relative icon
 * path, either attaching them to a bar or returning them for the caller to add later.
 * BindToCommand wires a menu item to an ICommand so that clicks run the command and the item's
 * enabled state follows CanExecute.
 */
using System;
using System.Windows.Input;
using Microsoft.Phone.Shell;

namespace Client
{
    public static class ApplicationBarEx
    {
        /// <summary>
        /// The button is appended to the bar's Buttons collection before it is returned, so it
        /// shows up at the end of the bar.
        /// </summary>
        public static IApplicationBarIconButton CreateButton(this IApplicationBar appBar, string text, string iconUrl)
        {
            // UriKind.Relative makes the constructor throw UriFormatException when iconUrl is an
            // absolute URI.
            var uri = new Uri(iconUrl, UriKind.Relative);

            var button = new ApplicationBarIconButton(uri) { Text = text };
            appBar.Buttons.Add(button);

            return button;
        }

        /// <summary>
        /// Builds an unattached button, so the caller chooses when and where it is added.
        /// </summary>
        public static IApplicationBarIconButton CreateButton(string text, string iconUrl)
        {
            var uri = new Uri(iconUrl, UriKind.Relative);

            var button = new ApplicationBarIconButton(uri) { Text = text };

            return button;
        }

        public static IApplicationBarMenuItem CreateMenuItem(this IApplicationBar appBar, string text)
        {
            var menuItem = new ApplicationBarMenuItem(text);
            appBar.MenuItems.Add(menuItem);

            return menuItem;
        }

        public static IApplicationBarMenuItem CreateMenuItem(string text)
        {
            return new ApplicationBarMenuItem(text);
        }

        public static void BindToCommand(this IApplicationBarMenuItem item, ICommand command, object commandParameter = null)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            // Sets the initial enabled state once at bind time, before any CanExecuteChanged event
            // has fired.
            item.IsEnabled = command.CanExecute(commandParameter);

            item.Click += (s, e) =>
            {
                // CanExecute is checked again on click, because the state may have changed since
                // IsEnabled was last updated.
                if (command.CanExecute(commandParameter))
                {
                    command.Execute(commandParameter);
                }
            };

            command.CanExecuteChanged += (s, e) =>
            {
                item.IsEnabled = command.CanExecute(commandParameter);
            };
        }
    }
}
