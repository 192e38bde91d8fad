/*
 * Draws one line of text in a fixed font, with the ranges listed in LineStats shown in bold.
 * Setting Text or LineStats stores the value in a private field and rebuilds a FormattedText. The
 * rebuild happens only once the text is non-empty and a stats list is present. Leading spaces and
 * tabs are trimmed, and the bold offsets are shifted to match. Each rebuild asks for a new measure
 * and render: MeasureOverride sizes the control to the text plus 4 pixels, and OnRender draws it 2
 * pixels down.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using VelteNor.Common.Types;
using System.Windows.Documents;
using System.Windows.Controls;

namespace CalnoLor.Controls
{
    /// <summary>
    /// Draws a formatted text line where parts can be individually formatted.
    /// </summary>
    public class FormattedLine : FrameworkElement
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text",
                typeof(string), typeof(FormattedLine), new UIPropertyMetadata(TextPropertyChangedCallback));
        /// <summary>
        /// Copy of Text used by CreateFormattedText, set only by the change callback.
        /// </summary>
        private string _text;

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public static void TextPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FormattedLine fl = (FormattedLine)d;
            fl._text = (string)e.NewValue;
            fl.CreateFormattedText();
        }

        /// <summary>
        /// Ident of the parts that should be highlighted
        /// </summary>
        public static readonly DependencyProperty LineStatsProperty = DependencyProperty.Register("LineStats",
                typeof(List<LineStat>), typeof(FormattedLine), new UIPropertyMetadata(LineStatsPropertyChangedCallback));

        private List<LineStat> _lineStats;

        public List<LineStat> LineStats
        {
            get { return (List<LineStat>)GetValue(LineStatsProperty); }
            set { SetValue(LineStatsProperty, value); }
        }

        public static void LineStatsPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                FormattedLine fl = (FormattedLine)d;
                // A null value is ignored, so the previous stats stay in use. The list is copied,
                // so later edits to the caller's list are not seen here.
                fl._lineStats = new List<LineStat>((List<LineStat>)e.NewValue);
                fl.CreateFormattedText();
            }
        }

        /// <summary>
        /// Contains the text to be displayed.
        /// </summary>
        private FormattedText _formattedText;

        private void CreateFormattedText()
        {
            if (!string.IsNullOrEmpty(_text) && _lineStats != null)
            {
                // remove the leading tabs and correct the offsets as well
                int leadingTabs = _text.TakeWhile(x => x == ' ' || x == '\t').Count();
                // With no stats, all the leading whitespace goes.
                if (leadingTabs > 0 && _lineStats.Count > 0)
                {
                    // Leading whitespace is trimmed only up to the first bold range. E.g. text
                    // "\t\tfoo bar" with a stat at offset 2, length 3: leadingTabs is 2 and
                    // firstIndex is 2, so both tabs go and "foo" is bolded at 0..3. With a stat at
                    // offset 1, only one tab goes.
                    int firstIndex = _lineStats.Min(lineStat => lineStat.Offset);
                    if (firstIndex == 0)
                    {
                        leadingTabs = 0;
                    }
                    else if (firstIndex < leadingTabs)
                    {
                        leadingTabs = firstIndex;
                    }
                }

                _formattedText = new FormattedText(
                    _text.Remove(0, leadingTabs),
                    CultureInfo.CurrentUICulture,
                    FlowDirection.LeftToRight,
                    new Typeface("Verdana"), // HARDCODED
                    11, // HARDCODED
                    Brushes.Black);

                foreach (LineStat lineStat in _lineStats)
                {
                    // Offsets were counted on the untrimmed text, so each is moved left by the
                    // number of characters removed.
                    _formattedText.SetFontWeight(FontWeights.Bold, lineStat.Offset - leadingTabs, lineStat.Length);
                }

                // A control already laid out shows the new text at its new size.
                InvalidateMeasure();
                InvalidateVisual();
            }
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            if (_formattedText != null)
            {
                // return formatted text size & image size
                return new Size(_formattedText.Width + 4, _formattedText.Height + 4);
            }
            else
            {
                // With no text built yet, the control takes the base size.
                return base.MeasureOverride(availableSize);
            }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            if (_formattedText != null)
            {
                // The 2-pixel top offset centers the text in the 4 extra pixels of height added in
                // MeasureOverride.
                drawingContext.DrawText(_formattedText, new Point(0, 2));
            }
        }
    }
}
