/*
 * Colors the matched ranges of one chosen line in an AvalonEdit view bold crimson on yellow.
 * AvalonEdit calls ColorizeLine for each line it draws, and lines other than SelectedLine's number
 * are left alone. Each of the chosen line's stats becomes a range that starts at its ActualOffset
 * and runs for Length characters.
 */
using System;
using System.Windows;
using System.Windows.Media;
using ICSharpCode.AvalonEdit.Rendering;
using ICSharpCode.AvalonEdit.Document;
using VelteNor.Common.Types;

namespace CalnoLor.Controls
{
    /// <summary>
    /// Highlights the matched parts of the selected line.
    /// </summary>
    public class HighlightWordTransformer : DocumentColorizingTransformer
    {
        private Typeface _typeface;
        private TextView _textView;

        /// <summary>
        /// Setting this does not itself redraw the view.
        /// </summary>
        public Line SelectedLine { get; set; }

        public HighlightWordTransformer(TextView textView)
        {
            this._textView = textView;
        }

        protected override void ColorizeLine(ICSharpCode.AvalonEdit.Document.DocumentLine line)
        {
            if (SelectedLine == null)
            {
                return;
            }

            if (line.LineNumber != SelectedLine.LineNumber)
            {
                return;
            }

            // A range outside the line throws ArgumentOutOfRangeException, which silently ends the
            // loop; ranges already changed keep their colors.
            try
            {
                foreach (var lineStat in SelectedLine.LineStats)
                {
                    int firstIndex = line.Offset + lineStat.ActualOffset;
                    int lastIndex = line.Offset + lineStat.ActualOffset + lineStat.Length;
                    ChangeLinePart(firstIndex, lastIndex, element =>
                    {
                        var typeface = element.TextRunProperties.Typeface;
                        if (_typeface == null)
                        {
                            // Built once from the first element's family and stretch, then reused
                            // for every later range and line.
                            _typeface = new Typeface(typeface.FontFamily, FontStyles.Normal, FontWeights.Bold, typeface.Stretch);
                        }

                        element.TextRunProperties.SetTypeface(_typeface);
                        element.TextRunProperties.SetForegroundBrush(Brushes.Crimson);
                        element.TextRunProperties.SetBackgroundBrush(Brushes.Yellow);
                    });
                }
            }
            catch (ArgumentOutOfRangeException)
            {

            }
        }
    }
}
