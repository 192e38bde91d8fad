/*
 * Shows a file's text in an AvalonEdit editor and highlights the presenter's selected line. A
 * bound TextBlock holding the file path raises TargetUpdated. The handler reloads the file only
 * when the path differs from _currentFileName, then hands the selected line to the
 * HighlightWordTransformer and moves the scroll position and caret to it. Load failures clear the
 * editor through Reset and report a message through the presenter's FileLoadError. Tab keys move
 * focus out of the editor.
 */
namespace CalnoLor.Views
{
    using System;
    using System.IO;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using ICSharpCode.AvalonEdit.Utils;
    using VelteNor.Common.Types;
    using CalnoLor.Controls;
    using CalnoLor.Presenters;
    using CalnoLor.Resources;

    public partial class FilePreviewView : UserControl
    {
        /// <summary>
        /// Path of the text now in the editor; null after Reset, so the next non-empty path is
        /// always loaded.
        /// </summary>
        private string _currentFileName;

        private HighlightWordTransformer _wordTransformer;

        public FilePreviewView()
        {
            this.InitializeComponent();
            // The transformer affects rendering only once it is in the text view's line
            // transformers; later updates go through its SelectedLine.
            this._wordTransformer = new HighlightWordTransformer(this.txtEditor.TextArea.TextView);
            this.txtEditor.TextArea.TextView.LineTransformers.Add(this._wordTransformer);
        }

        private void TextBlock_TargetUpdated(object sender, DataTransferEventArgs e)
        {
            FilePreviewPresenter p = (FilePreviewPresenter)this.DataContext;
            string targetValue = (string)e.TargetObject.GetValue(TextBlock.TextProperty);

            // Stays true for an unchanged path, so choosing another line in the same file only
            // moves the highlight without reading the file again.
            bool updateTransformer = true;
            if (string.IsNullOrWhiteSpace(targetValue))
            {
                this.Reset();
                updateTransformer = false;
            }
            else if (this._currentFileName != targetValue)
            {
                if (File.Exists(targetValue))
                {
                    try
                    {
                        // FileShare.Read lets other readers keep the file open while it is read
                        // here.
                        using (FileStream stream = new FileStream(targetValue, FileMode.Open, FileAccess.Read, FileShare.Read))
                        using (StreamReader reader = FileReader.OpenStream(stream, this.txtEditor.Encoding ?? Encoding.UTF8))
                        {
                            // Trailing NUL characters are trimmed from the loaded text.
                            this.txtEditor.Text = reader.ReadToEnd().TrimEnd(new[] { '\0' });
                            this.txtEditor.Encoding = reader.CurrentEncoding; // assign encoding after ReadToEnd() so that the StreamReader can autodetect the encoding
                        }
                    }
                    catch (IOException ex)
                    {
                        this.Reset();
                        // Reset left _currentFileName null, so the same path is tried again on the
                        // next update.
                        p.FileLoadError = ex.Message;
                        return;
                    }
                    catch (UnauthorizedAccessException ex)
                    {
                        this.Reset();
                        p.FileLoadError = ex.Message;
                        return;
                    }

                    // The path is recorded only after a successful read.
                    this._currentFileName = targetValue;
                }
                else
                {
                    this.Reset();
                    p.FileLoadError = string.Format(FilePreviewRes.CannotFindFile, targetValue);
                    return;
                }
            }

            // Scroll and caret are placed using the offset of the line's first LineStats entry.
            if (updateTransformer && p.SelectedLine != null)
            {
                try
                {
                    Line line = p.SelectedLine;
                    this._wordTransformer.SelectedLine = line;
                    this.txtEditor.ScrollTo(line.LineNumber, line.LineStats[0].ActualOffset);
                    this.txtEditor.TextArea.Caret.Line = line.LineNumber;
                    // The caret column is one more than the offset, e.g. offset 4 puts the caret
                    // in column 5.
                    this.txtEditor.TextArea.Caret.Column = line.LineStats[0].ActualOffset + 1;
                    // Redraw makes the transformer's new SelectedLine show.
                    this.txtEditor.TextArea.TextView.Redraw();
                }
                catch (ArgumentOutOfRangeException)
                {
                    // A line number or offset outside the loaded text throws, for example when the
                    // file no longer matches the search results.
                    p.FileLoadError = "Unable to highlight the line. The file might have changed after the search.";
                }
            }
        }

        /// <summary>
        /// Clears the text, the highlight and the remembered path together.
        /// </summary>
        private void Reset()
        {
            this.txtEditor.Clear();
            this._wordTransformer.SelectedLine = null;
            this._currentFileName = null;
        }

        private void txtEditor_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Tab)
            {
                // Tab functionality. Avalon edit doesn't handle Tab by default apparently?
                if (Keyboard.Modifiers == ModifierKeys.Shift)
                {
                    // Shift+Tab moves to the previous element; plain Tab moves on from the text
                    // area.
                    this.txtEditor.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
                }
                else
                {
                    this.txtEditor.TextArea.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
                // Marking the key handled keeps it from going further.
                e.Handled = true;
            }
        }
    }
}
