/*
 * Message data for the shared message box: each static Show builds one through the matching
 * chained private constructor and hands it to MessageBoxViewModel.Show, which replaces any message
 * already showing. With the shorter overloads Caption, Icon and OkCommand keep their defaults, and
 * the view model derives a caption from the text when none is given.
 */
using System;

namespace QUAREFEN.Funkspiel.ViewModel
{
    class MessageBox
    {
        public string Text { get; private set; }
        public string Caption { get; private set; }
        public MessageBoxIcon Icon { get; private set; }
        /// <summary>
        /// Run by MessageBoxViewModel after the box has been hidden; null means OK only closes the
        /// box.
        /// </summary>
        public Action OkCommand { get; private set; }

        private MessageBox(string text)
        {
            Text = text;
        }

        private MessageBox(string text, string caption)
            : this(text)
        {
            Caption = caption;
        }

        private MessageBox(string text, string caption, MessageBoxIcon icon)
            : this(text, caption)
        {
            Icon = icon;
        }

        private MessageBox(string text, string caption, MessageBoxIcon icon, Action okCommand)
            : this(text, caption, icon)
        {
            OkCommand = okCommand;
        }

        public static void Show(string messageBoxText)
        {
            MessageBoxViewModel.Show(new MessageBox(messageBoxText));
        }

        public static void Show(string messageBoxText, string caption)
        {
            MessageBoxViewModel.Show(new MessageBox(messageBoxText, caption));
        }

        public static void Show(string messageBoxText, string caption, MessageBoxIcon icon)
        {
            MessageBoxViewModel.Show(new MessageBox(messageBoxText, caption, icon));
        }

        public static void Show(string messageBoxText, string caption, MessageBoxIcon icon, Action okCommand)
        {
            MessageBoxViewModel.Show(new MessageBox(messageBoxText, caption, icon, okCommand));
        }
    }
}
