// Stand-in for the AvalonEdit text editor (ICSharpCode.AvalonEdit), which no package registry
// serves here. It holds only the members that CalnoLor's FilePreviewView, TextEditorEx and
// HighlightWordTransformer use: a read-only RichTextBox that shows the text one paragraph a line,
// with its encoding, the caret's line and column, scrolling to a line, and the line transformers
// applied to every line each time the view is redrawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Rendering;

namespace ICSharpCode.AvalonEdit
{
    /// <summary>
    /// The editor: its text, the encoding it was read with, and the TextArea that shows it.
    /// </summary>
    public class TextEditor : ContentControl
    {
        private string _text = string.Empty;

        public TextEditor()
        {
            TextArea = new TextArea(this);
            Content = TextArea;
        }

        public TextArea TextArea { get; private set; }

        public Encoding Encoding { get; set; }

        public bool IsReadOnly
        {
            get { return TextArea.IsReadOnly; }
            set { TextArea.IsReadOnly = value; }
        }

        public string Text
        {
            get { return _text; }
            set
            {
                _text = value ?? string.Empty;
                TextArea.TextView.Redraw();
            }
        }

        public void Clear()
        {
            Text = string.Empty;
        }

        /// <summary>
        /// Brings the line (1-based) into view once layout has run, so also right after a new
        /// text; throws ArgumentOutOfRangeException past the text.
        /// </summary>
        public void ScrollTo(int line, int column)
        {
            var paragraph = TextArea.TextView.GetParagraph(line);
            Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(paragraph.BringIntoView));
        }

        /// <summary>
        /// The keyboard focus that the editor itself gets goes on to the text.
        /// </summary>
        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            if (e.NewFocus == this)
            {
                e.Handled = true;
                TextArea.Focus();
            }
        }
    }

    /// <summary>
    /// The read-only box that shows the document, with its caret and its view.
    /// </summary>
    public class TextArea : RichTextBox
    {
        public TextArea(TextEditor editor)
        {
            IsReadOnly = true;
            IsReadOnlyCaretVisible = true;
            HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            TextView = new TextView(editor, this);
            Caret = new Caret(this);
        }

        public TextView TextView { get; private set; }

        public Caret Caret { get; private set; }
    }

    /// <summary>
    /// The caret's line and column, both 1-based; a value past the text throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public class Caret
    {
        private readonly TextArea _textArea;
        private int _line = 1;
        private int _column = 1;

        public Caret(TextArea textArea)
        {
            _textArea = textArea;
        }

        public int Line
        {
            get { return _line; }
            set { Move(value, 1); }
        }

        public int Column
        {
            get { return _column; }
            set { Move(_line, value); }
        }

        /// <summary>
        /// Puts the caret back where it was after its line has been restyled.
        /// </summary>
        internal void Restore()
        {
            Move(_line, _column);
        }

        private void Move(int line, int column)
        {
            var paragraph = _textArea.TextView.GetParagraph(line);
            var remaining = column - 1;
            foreach (var run in paragraph.Inlines.OfType<Run>())
            {
                if (remaining <= run.Text.Length)
                {
                    _line = line;
                    _column = column;
                    _textArea.CaretPosition = run.ContentStart.GetPositionAtOffset(remaining);
                    return;
                }
                remaining -= run.Text.Length;
            }
            if (remaining > 0) throw new ArgumentOutOfRangeException("column");
            _line = line;
            _column = column;
            _textArea.CaretPosition = paragraph.ContentStart;
        }
    }

    namespace Utils
    {
        public static class FileReader
        {
            /// <summary>
            /// A reader that takes the encoding from a byte order mark; else UTF-8 when the bytes
            /// are valid UTF-8, else the given encoding, but never UTF-16 or UTF-32 without a mark
            /// (Encoding.Default instead).
            /// </summary>
            public static StreamReader OpenStream(Stream stream, Encoding defaultEncoding)
            {
                var bytes = new MemoryStream();
                stream.CopyTo(bytes);
                var buffer = bytes.ToArray();
                bytes.Position = 0;
                var encoding = defaultEncoding;
                if (!HasByteOrderMark(buffer))
                {
                    if (IsUtf8(buffer))
                    {
                        encoding = Encoding.UTF8;
                    }
                    else if (encoding is UnicodeEncoding || encoding is UTF32Encoding)
                    {
                        encoding = Encoding.Default;
                    }
                }
                return new StreamReader(bytes, encoding, true);
            }

            private static bool HasByteOrderMark(byte[] bytes)
            {
                return StartsWith(bytes, 0xEF, 0xBB, 0xBF) || StartsWith(bytes, 0xFF, 0xFE) || StartsWith(bytes, 0xFE, 0xFF)
                       || StartsWith(bytes, 0x00, 0x00, 0xFE, 0xFF);
            }

            private static bool StartsWith(byte[] bytes, params byte[] mark)
            {
                return bytes.Length >= mark.Length && mark.Select((x, i) => bytes[i] == x).All(x => x);
            }

            private static bool IsUtf8(byte[] bytes)
            {
                try
                {
                    new UTF8Encoding(false, true).GetCharCount(bytes);
                    return true;
                }
                catch (DecoderFallbackException)
                {
                    return false;
                }
            }
        }
    }

    namespace Document
    {
        /// <summary>
        /// One line of the document: its 1-based number, and where it starts in the text.
        /// </summary>
        public class DocumentLine
        {
            public DocumentLine(int lineNumber, int offset, int length)
            {
                LineNumber = lineNumber;
                Offset = offset;
                Length = length;
            }

            public int LineNumber { get; private set; }
            public int Offset { get; private set; }
            public int Length { get; private set; }
            public int EndOffset { get { return Offset + Length; } }
        }
    }

    namespace Rendering
    {
        /// <summary>
        /// Builds the document from the editor's text, a paragraph a line, and lets each line
        /// transformer change the look of parts of each line.
        /// </summary>
        public class TextView
        {
            private static readonly char[] LineBreaks = { '\r', '\n' };
            private readonly TextEditor _editor;
            private readonly TextArea _textArea;
            private string _shownText; // the text of the current document
            private readonly List<DocumentLine> _lines = new List<DocumentLine>(); // its lines, a paragraph each

            public TextView(TextEditor editor, TextArea textArea)
            {
                _editor = editor;
                _textArea = textArea;
                LineTransformers = new List<DocumentColorizingTransformer>();
            }

            public IList<DocumentColorizingTransformer> LineTransformers { get; private set; }

            internal Paragraph GetParagraph(int line)
            {
                var blocks = _textArea.Document.Blocks;
                if (line < 1 || line > blocks.Count) throw new ArgumentOutOfRangeException("line");
                return (Paragraph)blocks.ElementAt(line - 1);
            }

            /// <summary>
            /// A new text gets a new document, with the caret at its start. The same text keeps its
            /// document: the lines whose look changes are restyled in place, so the caret and the
            /// scrolled position stay.
            /// </summary>
            public void Redraw()
            {
                var text = _editor.Text;
                if (text == _shownText)
                {
                    int index = 0;
                    foreach (Paragraph paragraph in _textArea.Document.Blocks)
                    {
                        var line = _lines[index++];
                        var parts = Colorize(line);
                        // A plain line is one run, before and after.
                        if (parts.Count == 0 && paragraph.Inlines.Count == 1) continue;
                        paragraph.Inlines.Clear();
                        AddInlines(paragraph, text, line, parts);
                    }
                    _textArea.Caret.Restore();
                    return;
                }

                var document = new FlowDocument { PagePadding = new Thickness(2), FontFamily = _editor.FontFamily, FontSize = _editor.FontSize };
                _lines.Clear();
                int offset = 0;
                int lineNumber = 0;
                while (offset <= text.Length)
                {
                    int end = text.IndexOfAny(LineBreaks, offset);
                    if (end < 0) end = text.Length;
                    var line = new DocumentLine(++lineNumber, offset, end - offset);
                    _lines.Add(line);
                    var paragraph = new Paragraph { Margin = new Thickness(0) };
                    AddInlines(paragraph, text, line, Colorize(line));
                    document.Blocks.Add(paragraph);
                    if (end == text.Length) break;
                    offset = end + (text[end] == '\r' && end + 1 < text.Length && text[end + 1] == '\n' ? 2 : 1);
                }
                _textArea.Document = document;
                _shownText = text;
                _textArea.Caret.Line = 1;
            }

            private List<VisualLineElement> Colorize(DocumentLine line)
            {
                var parts = new List<VisualLineElement>();
                var typeface = new Typeface(_editor.FontFamily, _editor.FontStyle, _editor.FontWeight, _editor.FontStretch);
                foreach (var transformer in LineTransformers)
                {
                    transformer.Colorize(line, typeface, parts);
                }
                return parts;
            }

            private static void AddInlines(Paragraph paragraph, string text, DocumentLine line, List<VisualLineElement> parts)
            {
                int position = line.Offset;
                foreach (var part in parts.Where(x => x.EndOffset > x.StartOffset).OrderBy(x => x.StartOffset))
                {
                    if (part.StartOffset < position) continue;
                    if (part.StartOffset > position)
                    {
                        paragraph.Inlines.Add(new Run(text.Substring(position, part.StartOffset - position)));
                    }
                    paragraph.Inlines.Add(part.TextRunProperties.CreateRun(text.Substring(part.StartOffset, part.EndOffset - part.StartOffset)));
                    position = part.EndOffset;
                }
                paragraph.Inlines.Add(new Run(text.Substring(position, line.EndOffset - position)));
            }
        }

        /// <summary>
        /// Base of the transformers that change the look of parts of a line.
        /// </summary>
        public abstract class DocumentColorizingTransformer
        {
            private DocumentLine _line;
            private Typeface _typeface;
            private List<VisualLineElement> _parts;

            internal void Colorize(DocumentLine line, Typeface typeface, List<VisualLineElement> parts)
            {
                _line = line;
                _typeface = typeface;
                _parts = parts;
                ColorizeLine(line);
            }

            protected abstract void ColorizeLine(DocumentLine line);

            /// <summary>
            /// Offsets are document offsets within the current line; outside it this throws
            /// ArgumentOutOfRangeException.
            /// </summary>
            protected void ChangeLinePart(int startOffset, int endOffset, Action<VisualLineElement> action)
            {
                if (startOffset < _line.Offset || endOffset > _line.EndOffset || startOffset > endOffset)
                {
                    throw new ArgumentOutOfRangeException("startOffset");
                }
                var element = new VisualLineElement(startOffset, endOffset, new LinePartProperties(_typeface));
                action(element);
                _parts.Add(element);
            }
        }

        /// <summary>
        /// One part of a line, and the look that a transformer gives it.
        /// </summary>
        public class VisualLineElement
        {
            internal VisualLineElement(int startOffset, int endOffset, LinePartProperties properties)
            {
                StartOffset = startOffset;
                EndOffset = endOffset;
                TextRunProperties = properties;
            }

            internal int StartOffset { get; private set; }
            internal int EndOffset { get; private set; }

            public LinePartProperties TextRunProperties { get; private set; }
        }

        public class LinePartProperties
        {
            private Brush _foreground;
            private Brush _background;

            internal LinePartProperties(Typeface typeface)
            {
                Typeface = typeface;
            }

            public Typeface Typeface { get; private set; }

            public void SetTypeface(Typeface typeface)
            {
                Typeface = typeface;
            }

            public void SetForegroundBrush(Brush brush)
            {
                _foreground = brush;
            }

            public void SetBackgroundBrush(Brush brush)
            {
                _background = brush;
            }

            internal Run CreateRun(string text)
            {
                var run = new Run(text)
                {
                    FontFamily = Typeface.FontFamily,
                    FontStyle = Typeface.Style,
                    FontWeight = Typeface.Weight,
                    FontStretch = Typeface.Stretch
                };
                if (_foreground != null) run.Foreground = _foreground;
                if (_background != null) run.Background = _background;
                return run;
            }
        }
    }
}
