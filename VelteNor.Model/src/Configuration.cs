/*
 * Holds the application's settings and history lists and persists them as XML with XmlSerializer,
 * in one fixed file under the common application data folder. The constructor sets defaults and
 * Save writes the whole object out. Load reads a stored copy and transfers its values onto this
 * instance, so code already holding this object sees the loaded settings. When no file exists,
 * Load keeps the constructor defaults and fills the two extension lists with built-in sets
 * instead.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using VelteNor.Model.Interfaces;
using VelteNor.Model.Types;

namespace VelteNor.Model
{
    [Serializable]
    public class Configuration : IConfiguration
    {
        private int _version;
        private Guid _id;
        private List<string> _validTextExtensions;
        private List<string> _invalidTextExtensions;
        private List<string> _searchStringHistory;
        private List<string> _searchPathHistory;
        private List<string> _incMasksHistory;
        private List<string> _excMasksHistory;
        private int _txtFileNumBytes;
        private int _txtFilePercent;
        private int _searchHistoryCount;
        private string _externalViewer;
        private string _externalViewerArgs;
        private string _lastSearchString;
        private string _lastSearchPath;
        private string _lastIncludeMasks;
        private string _lastExcludeMasks;
        private bool _useRegEx;
        private bool _caseSensitive;
        private bool _subFolders;
        private bool _wholeWord;
        private bool _trimContent;
        private int _trimLength;
        private bool _singleInstance;
        private DateTime _lastUpdateCheck;
        private WindowState _windowState;
        private double _top;
        private double _left;
        private double _height;
        private double _width;

        /// <summary>
        /// This is a private field, so XmlSerializer does not write it; the path is recomputed at
        /// each construction rather than read from the file.
        /// </summary>
        private string _configFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"VelteNor\Configuration.xml");

        /// <summary>
        /// XmlSerializer also runs this constructor when it reads the file, so any setting absent
        /// from the stored XML keeps the default given here; for example, a file without TrimLength
        /// yields 75.
        /// </summary>
        public Configuration()
        {
            Version = 1;
            Id = Guid.NewGuid();
            _validTextExtensions = new List<string>();
            _invalidTextExtensions = new List<string>();
            _searchStringHistory = new List<string>();
            _searchPathHistory = new List<string>();
            _incMasksHistory = new List<string>();
            _excMasksHistory = new List<string>();

            // FileAnalyzer reads these two values through IConfiguration as the sample length in
            // characters and the percent limit for control characters.
            TxtFileNumBytes = 128;
            TxtFilePercent = 5;
            ExternalViewer = "";
            ExternalViewerArgs = "";
            SearchHistoryCount = 20;
            SubFolders = true;
            SingleInstance = true;
            // Set one month in the past rather than left at the default DateTime value.
            LastUpdateCheck = DateTime.Now.AddMonths(-1);
            TrimLength = 75;
        }

        public int Version
        {
            get { return _version; }
            set { _version = value; }
        }

        public Guid Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// The lists have getters only, so callers change their contents in place. XmlSerializer
        /// still reads them back by adding items to the list the constructor created.
        /// </summary>
        public List<string> ValidTextExtensions
        {
            get { return _validTextExtensions; }
        }

        public List<string> InvalidTextExtensions
        {
            get { return _invalidTextExtensions; }
        }

        public List<string> SearchStringHistory
        {
            get { return _searchStringHistory; }
        }

        public List<string> SearchPathHistory
        {
            get { return _searchPathHistory; }
        }

        public List<string> IncMasksHistory
        {
            get { return _incMasksHistory; }
        }

        public List<string> ExcMasksHistory
        {
            get { return _excMasksHistory; }
        }

        public int TxtFileNumBytes
        {
            get { return _txtFileNumBytes; }
            set { _txtFileNumBytes = value; }
        }

        public int TxtFilePercent
        {
            get { return _txtFilePercent; }
            set { _txtFilePercent = value; }
        }

        public int SearchHistoryCount
        {
            get { return _searchHistoryCount; }
            set { _searchHistoryCount = value; }
        }

        public string ExternalViewer
        {
            get { return _externalViewer; }
            set { _externalViewer = value; }
        }

        public string ExternalViewerArgs
        {
            get { return _externalViewerArgs; }
            set { _externalViewerArgs = value; }
        }

        public string LastSearchString
        {
            get { return _lastSearchString; }
            set { _lastSearchString = value; }
        }

        public string LastSearchPath
        {
            get { return _lastSearchPath; }
            set { _lastSearchPath = value; }
        }

        public string LastIncludeMasks
        {
            get { return _lastIncludeMasks; }
            set { _lastIncludeMasks = value; }
        }

        public string LastExcludeMasks
        {
            get { return _lastExcludeMasks; }
            set { _lastExcludeMasks = value; }
        }

        public bool UseRegEx
        {
            get { return _useRegEx; }
            set { _useRegEx = value; }
        }

        public bool CaseSensitive
        {
            get { return _caseSensitive; }
            set { _caseSensitive = value; }
        }

        public bool SubFolders
        {
            get { return _subFolders; }
            set { _subFolders = value; }
        }

        public bool WholeWord
        {
            get { return _wholeWord; }
            set { _wholeWord = value; }
        }

        public bool TrimContent
        {
            get { return _trimContent; }
            set { _trimContent = value; }
        }

        public int TrimLength
        {
            get { return _trimLength; }
            set { _trimLength = value; }
        }

        public bool SingleInstance
        {
            get { return _singleInstance; }
            set { _singleInstance = value; }
        }

        public DateTime LastUpdateCheck
        {
            get { return _lastUpdateCheck; }
            set { _lastUpdateCheck = value; }
        }

        public WindowState WindowState
        {
            get { return _windowState; }
            set { _windowState = value; }
        }
        public double Top
        {
            get { return _top; }
            set { _top = value; }
        }

        public double Left
        {
            get { return _left; }
            set { _left = value; }
        }

        public double Height
        {
            get { return _height; }
            set { _height = value; }
        }

        public double Width
        {
            get { return _width; }
            set { _width = value; }
        }

        public void Save()
        {
            // File.CreateText cannot create missing folders, so the directory is made first;
            // CreateDirectory does nothing when the folder already exists.
            Directory.CreateDirectory(Path.GetDirectoryName(_configFile));   
            var serializer = new XmlSerializer(typeof (Configuration));
            // File.CreateText replaces an existing file, so each save writes the complete
            // configuration from scratch.
            using (var writer = File.CreateText(_configFile))
            {
                serializer.Serialize(writer, this);
                writer.Flush();
                writer.Close();
            }
        }

        /// <summary>
        /// Exceptions from opening or deserializing the file, such as malformed XML, are not caught
        /// here and reach the caller. They occur before any value is copied, so this instance stays
        /// unchanged.
        /// </summary>
        public void Load()
        {
            if (File.Exists(_configFile))
            {
                var serializer = new XmlSerializer(typeof (Configuration));
                using (var reader = File.OpenText(_configFile))
                {
                    // Deserialize returns a new object, so its values are copied onto this one
                    // property by property. Version is not among them and keeps the value from the
                    // constructor.
                    var stored = (Configuration) serializer.Deserialize(reader);
                    reader.Close();
                    ExternalViewer = stored.ExternalViewer;
                    ExternalViewerArgs = stored.ExternalViewerArgs;
                    TxtFileNumBytes = stored.TxtFileNumBytes;
                    TxtFilePercent = stored.TxtFilePercent;
                    SearchHistoryCount = stored.SearchHistoryCount;
                    LastSearchString = stored.LastSearchString;
                    LastSearchPath = stored.LastSearchPath;
                    LastIncludeMasks = stored.LastIncludeMasks;
                    LastExcludeMasks = stored.LastExcludeMasks;
                    UseRegEx = stored.UseRegEx;
                    CaseSensitive = stored.CaseSensitive;
                    SubFolders = stored.SubFolders;
                    WholeWord = stored.WholeWord;
                    TrimContent = stored.TrimContent;
                    TrimLength = stored.TrimLength;
                    SingleInstance = stored.SingleInstance;
                    LastUpdateCheck = stored.LastUpdateCheck;
                    // The stored instance got a new Guid from its own constructor, which the
                    // file's Id element overwrites when present; that value then replaces this
                    // instance's Guid.
                    Id = stored.Id;
                    WindowState = stored.WindowState;
                    Left = stored.Left;
                    Top = stored.Top;
                    Height = stored.Height;
                    Width = stored.Width;

                    // The lists are cleared and refilled rather than replaced, so a list reference
                    // obtained from these properties before Load stays the one in use.
                    InvalidTextExtensions.Clear();
                    InvalidTextExtensions.AddRange(stored.InvalidTextExtensions);
                    ValidTextExtensions.Clear();
                    ValidTextExtensions.AddRange(stored.ValidTextExtensions);
                    SearchStringHistory.Clear();
                    SearchStringHistory.AddRange(stored.SearchStringHistory);
                    SearchPathHistory.Clear();
                    SearchPathHistory.AddRange(stored.SearchPathHistory);
                    IncMasksHistory.Clear();
                    IncMasksHistory.AddRange(stored.IncMasksHistory);
                    ExcMasksHistory.Clear();
                    ExcMasksHistory.AddRange(stored.ExcMasksHistory);
                }
            }
            else
            {
                // Without a file, only these two lists change. They are assigned as new List
                // instances, so a reference taken from ValidTextExtensions or
                // InvalidTextExtensions before Load still points at the empty list the constructor
                // made.
                _validTextExtensions = new List<string> { "c", "cmd", "config", "cpp", "cs", "csproj", "dfm", "dpr", "h", "htm", "html", "ini", "pas", "proj", "sln", "sql", "txt", "xml" };
                _invalidTextExtensions = new List<string> { "bmp", "chm", "dcu", "dll", "doc", "docx", "exe", "ico", "jpg", "gif", "ocx", "pdb", "pdf", "png", "rar", "res", "tif", "wixobj", "xls", "xlsx", "zip" };
            }
        }
    }
}
