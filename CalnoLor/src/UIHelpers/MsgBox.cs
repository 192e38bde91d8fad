/*
 * Static helpers that format a message with string.Format and show a WPF MessageBox with a
 * localized caption and the matching icon. Only ShowConfirmation returns the user's Yes/No choice.
 */
using CalnoLor.Resources;
using System.Windows;

namespace CalnoLor.UIHelpers
{
    public static class MsgBox
    {
        public static void ShowError(string message, params object[] args)
        {
            // message is a composite format string, so literal braces in it must be doubled or
            // string.Format throws a FormatException.
            MessageBox.Show(string.Format(message, args), GlobalResources.Error, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        public static void ShowWarning(string message, params object[] args)
        {
            MessageBox.Show(string.Format(message, args), GlobalResources.Warning, MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        public static void ShowInformation(string message, params object[] args)
        {
            MessageBox.Show(string.Format(message, args), GlobalResources.Information, MessageBoxButton.OK, MessageBoxImage.Information);
        }

        public static MessageBoxResult ShowConfirmation(string message, params object[] args)
        {
            return MessageBox.Show(string.Format(message, args), GlobalResources.Confirm, MessageBoxButton.YesNo, MessageBoxImage.Question);
        }
    }
}
