using System.Windows.Controls;
using ICSharpCode.AvalonEdit;
using System.Linq;

namespace CalnoLor.Controls
{
    /// <summary>
    /// Because the built-in AvalonEdit doesn't give notification of SelectedText, we derive from it and
    /// add a SelectedText property.
    /// </summary>
    public class TextEditorEx : TextEditor
    {
        private string _selectedText;
        /// <summary>
        /// This is a plain field-backed property. It raises no change notification and is never
        /// updated from the editor's selection.
        /// </summary>
        public string SelectedText
        {
            get
            {
                return _selectedText;
            }
            set
            {
                _selectedText = value;
            }
        }
    }
}
