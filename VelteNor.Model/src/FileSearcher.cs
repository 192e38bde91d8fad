using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using VelteNor.Common;
using VelteNor.Common.Interfaces;
using VelteNor.Common.Types;
using VelteNor.Model.Interfaces;

namespace VelteNor.Model
{
    /// <summary>
    /// Walks SearchPath on its own thread and hands the matching files of each folder on through
    /// FilesFound. FileSearchCompleted is raised once at the end, also after Stop.
    /// </summary>
    public class FileSearcher : IFileSearcher, IDisposable
    {
        private readonly IEventPublisher _eventPublisher;
        private readonly IConfiguration _configuration;
        private volatile bool _stopped;
        private long _searchIndex;
        private List<SearchPattern> _includePatterns;
        private List<SearchPattern> _excludePatterns;

        public FileSearcher(IServiceProvider serviceProvider)
        {
            _eventPublisher = serviceProvider.GetService<IEventPublisher>();
            _configuration = serviceProvider.GetService<IConfiguration>();
        }

        public string SearchPath { get; set; }
        public bool SubFolders { get; set; }
        public bool AllTextFiles { get; set; }
        public string IncludeMasks { get; set; }
        public string ExcludeMasks { get; set; }
        public IFileAnalyzer FileAnalyzer { get; set; }

        /// <summary>
        /// Returns at once; the walk runs on a background thread.
        /// </summary>
        public void Start()
        {
            _stopped = false;
            _searchIndex = 0;
            _includePatterns = ToPatterns(IncludeMasks);
            _excludePatterns = ToPatterns(ExcludeMasks);
            new Thread(Search) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            _stopped = true;
        }

        private void Search()
        {
            try
            {
                SearchFolder(SearchPath);
            }
            catch (Exception err)
            {
                _eventPublisher.HandleException(this, new UnhandledExceptionEventArgs(err, false));
            }
            finally
            {
                _eventPublisher.FileSearchCompleted(this);
            }
        }

        private void SearchFolder(string folder)
        {
            if (_stopped) return;
            _eventPublisher.FolderChanged(this, new FolderChangedEventArgs(folder));

            string[] files;
            string[] subFolders;
            try
            {
                files = Directory.GetFiles(folder);
                subFolders = SubFolders ? Directory.GetDirectories(folder) : new string[0];
            }
            catch (Exception err) when (err is IOException || err is UnauthorizedAccessException)
            {
                // An unreadable folder is reported and the walk goes on with the next one.
                _eventPublisher.SearchFailed(this, new SearchFailedEventArgs(folder, err.Message));
                return;
            }

            var found = new List<FileToSearch>();
            foreach (var file in files)
            {
                if (_stopped) return;
                if (IsMatch(file))
                {
                    found.Add(new FileToSearch { SearchIndex = ++_searchIndex, FileName = file });
                }
            }
            if (found.Count > 0)
            {
                _eventPublisher.FilesFound(this, new FilesFoundEventArgs(found));
            }

            foreach (var subFolder in subFolders)
            {
                SearchFolder(subFolder);
            }
        }

        /// <summary>
        /// A file is listed when it fits an include mask, or is a text file while AllTextFiles is
        /// set, and fits no exclude mask. With neither, every file is listed.
        /// </summary>
        private bool IsMatch(string file)
        {
            var name = Path.GetFileName(file);
            if (_excludePatterns.Any(x => x.IsMatch(name)))
            {
                return false;
            }
            if (_includePatterns.Count == 0 && !AllTextFiles)
            {
                return true;
            }
            return _includePatterns.Any(x => x.IsMatch(name)) || (AllTextFiles && IsTextFile(file));
        }

        private bool IsTextFile(string file)
        {
            var extension = Path.GetExtension(file).TrimStart('.').ToLowerInvariant();
            Func<List<string>, bool> listed = list => list.Any(x => string.Equals(x, extension, StringComparison.OrdinalIgnoreCase));
            if (listed(_configuration.ValidTextExtensions))
            {
                return true;
            }
            return !listed(_configuration.InvalidTextExtensions) && FileAnalyzer.IsTextFile(file, extension);
        }

        private static List<SearchPattern> ToPatterns(string masks)
        {
            return (masks ?? string.Empty).Split(';')
                .Where(x => !string.IsNullOrWhiteSpace(x))
                .Select(x => new SearchPattern(x.Trim(), true))
                .ToList();
        }

        /// <summary>
        /// Only stops: a walk that is still running goes on using the services until it ends.
        /// </summary>
        public void Dispose()
        {
            Stop();
        }
    }
}
