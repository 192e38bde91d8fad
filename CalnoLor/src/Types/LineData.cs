/*
 * View-model attached to each result line. It links the line back to its owning SearchedFile and
 * exposes a bookmark flag that notifies bindings.
 */
using CalnoLor.Presenters;

namespace CalnoLor.Types
{
    public class LineData : BasePresenter
    {
        private bool _isBookmarked;

        /// <summary>
        /// Assigned by SearchedFile's constructor to the file that owns the line.
        /// </summary>
        public SearchedFile File { get; set; }

        public LineData(SearchedFile file)
        {
            File = file;
        }

        #region Public properties
        /// <summary>
        /// Gets or sets if this line is bookmarked
        /// </summary>
        public bool IsBookmarked
        {
            get { return _isBookmarked; }
            set
            {
                // Notifies only on a real change, so toggling to the same value raises nothing.
                if (_isBookmarked != value)
                {
                    _isBookmarked = value;
                    OnPropertyChanged("IsBookmarked");
                }
            }
        }
        #endregion

    }
}
