/*
 * Decides whether a file holds text by decoding a sample of characters from its start and, if that
 * passes, from its end. It then compares the share of control characters with the configured
 * percent limit. Results are also averaged per extension in a concurrent dictionary; after five
 * files of one extension, the average alone decides, without opening the file. Read failures are
 * reported through the event publisher and count as not text.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Text;
using VelteNor.Common;
using VelteNor.Common.Interfaces;
using VelteNor.Common.Types;
using VelteNor.Model.Interfaces;

namespace VelteNor.Model
{
    public class FileAnalyzer : IFileAnalyzer, IDisposable
    {
        private enum Chars
        {
            Tab = 9,
            LineFeed = 10,
            CarriageReturn = 13,
            Space = 32,
            Copyright = 169,
            À = 192
        }

        private struct FileStatistics
        {
            public int Count { get; set; }

            public decimal TotalPercent { get; set; }

            public FileStatistics(int count, decimal totalPercent) : this()
            {
                Count = count;
                TotalPercent = totalPercent;
            }
        }

        private IConfiguration _configuration;
        private IEventPublisher _eventPublisher;
        /// <summary>
        /// Keyed by extension; ConcurrentDictionary lets calls on several threads update it without
        /// extra locking.
        /// </summary>
        private ConcurrentDictionary<string, FileStatistics> _filesStatistics = new ConcurrentDictionary<string, FileStatistics>();

        public FileAnalyzer(IServiceProvider serviceProvider)
        {
            _configuration = serviceProvider.GetService<IConfiguration>();
            _eventPublisher = serviceProvider.GetService<IEventPublisher>();
        }

        public bool IsTextFile(string file, string extension)
        {
            if (!string.IsNullOrEmpty(extension))
            {
                FileStatistics statistics;
                if (_filesStatistics.TryGetValue(extension, out statistics))
                {
                    // For example, five samples totalling 12 percent average 2.4, which is below a
                    // limit of 5, so the file counts as text.
                    if (statistics.Count >= 5)
                    {
                        return (statistics.TotalPercent / statistics.Count) < _configuration.TxtFilePercent;
                    }
                }
            }
            int charsRead = 0;
            int tailCharsRead = 0;
            int numInvalidChars = 0;
            decimal percent = 0;
            // Both buffers hold TxtFileNumBytes characters, which is also the seek distance in
            // bytes below.
            char[] headChars = new char[_configuration.TxtFileNumBytes];
            char[] tailChars = new char[_configuration.TxtFileNumBytes];

            try
            {
                using (var fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    using (var sr = new StreamReader(fs, Encoding.Default, true, _configuration.TxtFileNumBytes))
                    {
                        charsRead = sr.Read(headChars, 0, headChars.Length);

                        // An empty file is not text and is not added to the statistics.
                        if (charsRead <= 0)
                            return false;

                        for (int i = 0; i < charsRead; i++)
                        {
                            if (IsInvalidChar(headChars[i]))
                                numInvalidChars++;
                        }

                        percent = ((decimal)numInvalidChars / charsRead) * 100;
                        if (percent < _configuration.TxtFilePercent)
                        {
                            // The tail is read only when the file is longer than one sample. If
                            // the head already reaches the limit, the tail is skipped and percent
                            // stays the head-only value.
                            if (fs.Length > _configuration.TxtFileNumBytes)
                            {
                                // Seeking back at most Length minus the sample size keeps the tail
                                // from re-reading the head: with 128 and a 200-byte file, it seeks
                                // 72 bytes back from the end.
                                var numToSeek = Math.Min(_configuration.TxtFileNumBytes, fs.Length - _configuration.TxtFileNumBytes);
                                fs.Seek(numToSeek * -1, SeekOrigin.End);
                                // The reader may still hold decoded characters of the head.
                                sr.DiscardBufferedData();
                                tailCharsRead = sr.Read(tailChars, 0, tailChars.Length);

                            }
                            for (int i = 0; i < tailCharsRead; i++)
                            {
                                if (IsInvalidChar(tailChars[i]))
                                    numInvalidChars++;
                            }

                            percent = ((decimal)numInvalidChars / (charsRead + tailCharsRead)) * 100;
                        }
                    }
                }
            }
            catch (IOException err)
            {
                _eventPublisher.SearchFailed(this, new SearchFailedEventArgs(file, err.Message));
                return false;
            }
            catch (UnauthorizedAccessException err)
            {
                _eventPublisher.SearchFailed(this, new SearchFailedEventArgs(file, err.Message));
                return false;
            }
            if (!string.IsNullOrEmpty(extension))
            {
                // Only files that were read successfully are recorded. FileStatistics is a struct,
                // so the update lambda changes its own copy and returns it to be stored.
                _filesStatistics.AddOrUpdate(extension, new FileStatistics(1, percent), (key, oldStat) =>
                    {
                        oldStat.Count = oldStat.Count + 1;
                        oldStat.TotalPercent = oldStat.TotalPercent + percent;
                        return oldStat;
                    }
                    );
            }
            return percent < _configuration.TxtFilePercent;
        }

        /// <summary>
        /// Flags characters below space other than tab, line feed and carriage return, plus codes
        /// 170 through 191. For example, char 0 and char 180 count, while 'A' and a tab do not.
        /// </summary>
        private bool IsInvalidChar(char ch)
        {
            return (ch < (char)Chars.Space
                    || (ch > (char)Chars.Copyright && ch < (char)Chars.À))
                   && (ch != (char)Chars.Tab && ch != (char)Chars.LineFeed
                       && ch != (char)Chars.CarriageReturn);
        }

        /// <summary>
        /// Drops the references, so IsTextFile must not be called after Dispose.
        /// </summary>
        public void Dispose()
        {
            _configuration = null;
            _eventPublisher = null;
            _filesStatistics = null;
        }
    }
}
