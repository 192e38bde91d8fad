/*
 * Represents one file in the search results. It derives a display name, shell file type and match
 * count from its constructor arguments and holds the matched lines in an observable collection.
 * The constructor stamps each line with the file's index and a new LineData that points back here,
 * so any line can reach its file. The four UI state flags raise PropertyChanged only when their
 * value actually changes.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using VelteNor.Common.Types;
using CalnoLor.Presenters;
using CalnoLor.UIHelpers;
using System.IO;

namespace CalnoLor.Types
{
    public class SearchedFile : BasePresenter
    {
        private bool _isSelected;
        private bool _isExpanded;
        private bool _isChecked;
        private bool _isBookmarked;

        public string FileName { get; private set; }
        public string FullFileName { get; private set; }
        public string Folder { get; private set; }
        public string FileType { get; private set; }
        public int Matches { get; private set; }
        public long Index { get; private set; }
        public ObservableCollection<Line> Lines { get; private set; }

        /// <summary>
        /// When lines is null, Lines stays null and Matches stays 0, so consumers must handle a
        /// null collection.
        /// </summary>
        public SearchedFile(long index, string fileName, string folder, List<Line> lines)
        {
            Index = index;
            // Strips the directory, so C:\src\a.cs gives FileName a.cs while FullFileName keeps
            // the whole path.
            FileName = Path.GetFileName(fileName);
            FullFileName = fileName;
            Folder = folder;
            // The shell lookup is cached per extension inside FileHelper, so many files of one
            // type cost a single shell call.
            FileType = FileHelper.GetFileType(fileName);

            if (lines != null)
            {
                // The collection is built as a copy of the list's elements, so later adds or
                // removes on the passed list are not reflected here.
                Lines = new ObservableCollection<Line>(lines);

                // Set data object for each line in this file
                foreach (var line in Lines)
                {
                    // Every line takes the file's index, so all lines of one file share the same
                    // Index value.
                    line.Index = index;
                    line.Data = new LineData(this);
                }
                // Sums the per-line stat counts. For example, three lines with 2, 1 and 4 entries
                // give Matches = 7.
                Matches = Lines.Sum(x => x.LineStats.Count);
            }
        }

        #region Public properies

        /// <summary>
        /// Gets or sets if this group is selected
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            }
        }

        /// <summary>
        /// Gets or sets if this group is expanded
        /// </summary>
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    OnPropertyChanged("IsExpanded");
                }
            }
        }

        /// <summary>
        /// Gets or sets if this file is checked
        /// </summary>
        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                if (_isChecked != value)
                {
                    _isChecked = value;
                    OnPropertyChanged("IsChecked");
                }
            }
        }

        /// <summary>
        /// Gets or sets if this file contains a bookmarked line
        /// </summary>
        public bool IsBookmarked
        {
            get { return _isBookmarked; }
            set
            {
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
