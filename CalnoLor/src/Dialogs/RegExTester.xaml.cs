/*
 * Shows every match of the entered regular expression in the input text with its index, or the
 * error message when the pattern does not parse.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;

namespace CalnoLor.Dialogs
{
    /// <summary>
    /// Interaction logic for RegExTester.xaml
    /// </summary>
    public partial class RegExTester : Window
    {
        public RegExTester()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Lists the matches of the pattern in the text, or the pattern's error.
        /// </summary>
        private void Input_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The handler can run while InitializeComponent is still creating the named controls.
            if (lstMatches == null || txtResult == null)
            {
                return;
            }
            lstMatches.Items.Clear();
            if (string.IsNullOrEmpty(txtPattern.Text))
            {
                txtResult.Text = string.Empty;
                return;
            }
            try
            {
                // E.g. pattern "a+" on "baaa ca" lists "1: aaa" and "6: a" and reports 2 matches.
                // An invalid pattern throws ArgumentException here.
                var matches = new Regex(txtPattern.Text).Matches(txtInput.Text).Cast<Match>().ToList();
                matches.ForEach(m => lstMatches.Items.Add(string.Format("{0}: {1}", m.Index, m.Value)));
                txtResult.Text = matches.Count + " matches";
            }
            catch (ArgumentException err)
            {
                txtResult.Text = err.Message;
            }
        }
    }
}
