/*
 * Focuses the search string combo box on load, and again whenever the control itself gets keyboard
 * focus. Clicking txtSearchString or txtIncMasks focuses the matching combo box. When the stop
 * button becomes visible, a stop-image storyboard starts and focus moves to the button. When the
 * button is hidden again, the storyboard stops. The custom button opens a RegExTester dialog.
 */
namespace CalnoLor.Views
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Media.Animation;
    using System.Windows.Threading;
    using CalnoLor.Dialogs;

    public partial class SearchOptionsView : UserControl
    {
        /// <summary>
        /// Keyboard focus at the moment the stop button appeared.
        /// </summary>
        private IInputElement _lastFocused;

        private Storyboard _stopImageStoryboard;

        public SearchOptionsView()
        {
            this.InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                this.cmbSearchString.Focus();
            }
        }

        private void Button_TargetUpdated(object sender, DataTransferEventArgs e)
        {
            // Bindings can update before load; storyboard and focus work waits until the control
            // is loaded.
            if (!this.IsLoaded)
            {
                return;
            }

            if (e.Property == UIElement.VisibilityProperty)
            {
                // The storyboard is looked up in resources once and then reused.
                this._stopImageStoryboard = this._stopImageStoryboard ?? this.Resources["stopImageStoryboard"] as Storyboard;
                if (this.btnStopSearch.Visibility == Visibility.Visible)
                {
                    this._stopImageStoryboard.Begin();

                    UIElement toFocus = this.btnStopSearch;
                    this._lastFocused = Keyboard.FocusedElement;
                    // Focus moves at Background priority, after pending layout and input, and only
                    // if the button is still visible by then.
                    this.Dispatcher.BeginInvoke(
                        new Action(() =>
                        {
                            // but then user could already have pressed Esc
                            if (toFocus.Visibility == Visibility.Visible)
                            {
                                toFocus.Focus();
                            }
                        }),
                        DispatcherPriority.Background);
                    return;
                }

                this._stopImageStoryboard.Stop();
            }
        }

        private void txtSearchString_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.cmbSearchString.Focus();
        }

        private void txtIncMasks_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.cmbIncMasks.Focus();
        }

        private void PART_CustomButton_Click(object sender, RoutedEventArgs e)
        {
            RegExTester tester = new RegExTester();
            tester.ShowDialog();
        }

        private void UserControl_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Focus is passed on only when the control itself holds it, not one of its children.
            if (this.IsKeyboardFocused)
            {
                if (this.cmbSearchString.Focusable)
                {
                    this.cmbSearchString.Focus();
                }
            }
        }
    }
}
