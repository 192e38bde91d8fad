/*
 * Bindable description of a tab. Header and SearchResult raise PropertyChanged on every set, even
 * an unchanged one, while Index is a plain property with no notification.
 */
using CalnoLor.Presenters;

namespace CalnoLor.Types
{
    public class TabInfo : BasePresenter
    {
        private string _header;
        private string _searchResult;

        public string Header
        {
            get { return _header; }
            set
            {
                _header = value;
                OnPropertyChanged("Header");
            }
        }
        public string SearchResult
        {
            get { return _searchResult; }
            set
            {
                _searchResult = value;
                OnPropertyChanged("SearchResult");
            }
        }
        public int Index { get; set; }
    }
}
