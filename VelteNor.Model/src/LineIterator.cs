using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using VelteNor.Common;
using VelteNor.Common.Interfaces;
using VelteNor.Common.Types;
using VelteNor.Model.Interfaces;

namespace VelteNor.Model
{
    /// <summary>
    /// Takes files from FilesToSearch on its own thread until the queue is complete or Stop is
    /// called, and raises LinesFound for each file that has matches. TextSearchCompleted is raised
    /// once when the thread ends.
    /// </summary>
    public class LineIterator : ILineIterator, IDisposable
    {
        private readonly IEventPublisher _eventPublisher;
        private CancellationTokenSource _cancel;

        public LineIterator(IServiceProvider serviceProvider)
        {
            _eventPublisher = serviceProvider.GetService<IEventPublisher>();
        }

        public ITextSearcher TextSearcher { get; set; }
        public BlockingCollection<FileToSearch> FilesToSearch { get; set; }

        public void Start()
        {
            // Each run keeps its own queue and token, so a new search never shares them with the
            // thread of the one before.
            var files = FilesToSearch;
            var cancel = new CancellationTokenSource();
            _cancel = cancel;
            new Thread(() => Run(files, cancel.Token)) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            var cancel = _cancel;
            if (cancel != null) cancel.Cancel();
        }

        private void Run(BlockingCollection<FileToSearch> files, CancellationToken token)
        {
            try
            {
                FileToSearch file;
                while (!token.IsCancellationRequested && !files.IsCompleted)
                {
                    // A short wait without the token: a take that is cancelled holds an item back
                    // for a moment, and the controller's drain of the queue would miss it.
                    if (files.TryTake(out file, 100) && !token.IsCancellationRequested)
                    {
                        SearchFile(file, token);
                    }
                }
            }
            catch (Exception err)
            {
                _eventPublisher.HandleException(this, new UnhandledExceptionEventArgs(err, false));
            }
            finally
            {
                _eventPublisher.TextSearchCompleted(this);
            }
        }

        private void SearchFile(FileToSearch file, CancellationToken token)
        {
            var lines = new List<Line>();
            try
            {
                using (var reader = new StreamReader(new FileStream(file.FileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite), Encoding.Default, true))
                {
                    string content;
                    int lineNumber = 0;
                    while ((content = reader.ReadLine()) != null && !token.IsCancellationRequested)
                    {
                        lineNumber++;
                        var lineStats = TextSearcher.Search(content);
                        if (lineStats.Count > 0)
                        {
                            lines.Add(new Line { Content = content, LineNumber = lineNumber, LineStats = lineStats, TrimmedLength = content.Trim().Length });
                        }
                    }
                }
            }
            catch (Exception err) when (err is IOException || err is UnauthorizedAccessException)
            {
                _eventPublisher.SearchFailed(this, new SearchFailedEventArgs(file.FileName, err.Message));
                return;
            }
            if (lines.Count > 0 && !token.IsCancellationRequested)
            {
                _eventPublisher.LinesFound(this, new LinesFoundEventArgs(file.SearchIndex, file.FileName, lines));
            }
        }

        public void Dispose()
        {
            Stop();
        }
    }
}
